/*
 * An ordinary enemy that takes full weapon damage on each hit, with splash and blood effects at
 * the contact point, and goes to sleep when the level ends.
 */
using UnityEngine;

public class Boss1Minion : Enemy
{
    public override void OnCollisionEnter2D(Collision2D col)
    {
        // Hits are skipped while DamageHelper already marks this enemy as damaged.
        if (col.collider.tag == "weapon" && !DamageHelper.IsDamaged(this))
        {
            DamageHelper.AddDamaged(this);
            Vector2 pos = transform.position;
            if (col.contacts.Length > 0)
            {
                // The last contact point places the effects; with no contacts they appear at the
                // enemy's own position.
                pos = col.contacts[col.contacts.Length - 1].point;
            }

            PoolObjects.Spawn(Poolable.SplashHitWave, pos, 1f);
            PoolObjects.Spawn(GetRandomSplah(), pos, 5f);
            Blood.Spawn(transform, pos);
            Damage(col.collider.GetComponent<Weapon>().damage);
        }
    }


    public override void LevelEnd()
    {
        base.LevelEnd();
        Sleep();
    }

}
