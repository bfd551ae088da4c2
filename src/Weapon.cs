using UnityEngine;

public class Weapon : MonoBehaviour
{
    [SerializeField] private float spellDamage;

    public bool stunningAttack;

    [HideInInspector] public Collider2D coll;
    [HideInInspector] public Items.Weapon itemWeapon;
    [HideInInspector] public float weaponDamage;

    // The held weapon hits with its item's damage times the player's damage factor; a spell with its prefab's damage.
    public float damage
    {
        get { return itemWeapon ? weaponDamage * GetComponentInParent<Stats>().damageFactor : spellDamage; }
    }

    public virtual void Awake()
    {
        coll = GetComponent<Collider2D>();
    }

    public virtual void Start()
    {
    }
}
