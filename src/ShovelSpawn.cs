using UnityEngine;

public class ShovelSpawn : Spawn

{
    [SerializeField] Transform weapon;

    private void OnEnable()
    {
        GameObject clone = Instantiate(prefub, weapon.position, weapon.rotation);
    }
}
