/*
 * Each time this object is enabled, it instantiates prefub at weapon's position and rotation.
 */
using UnityEngine;

public class ShovelSpawn : Spawn

{
    [SerializeField] Transform weapon;

    private void OnEnable()
    {
        Instantiate(prefub, weapon.position, weapon.rotation);
    }
}
