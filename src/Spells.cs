/*
 * A weapon that also disables a child edge collider on wake. Each frame it sets stunningAttack
 * while either collider is on and FinishingSystem allows it, and clears the flag once both
 * colliders are off.
 */
using UnityEngine;

public class Spells : Weapon
{

    [HideInInspector] public EdgeCollider2D coll2;



    public override void Awake()
    {
        base.Awake();
        coll2 = GetComponentInChildren<EdgeCollider2D>();
        if (coll2)
        {
            coll2.enabled = false;
        }
       
    }


    // Update is called once per frame
    void Update()
    {
        if (this.coll.enabled == true || coll2 && coll2.enabled == true)
        {
            if (FinishingSystem.enableStunningAttack)
                stunningAttack = true;
        }
        else { stunningAttack = false; }
    }
}
