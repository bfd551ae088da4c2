/*
 * An enemy variant that charges the player. Inside its trigger beyond attack distance it sets the
 * "Charge" animator flag and speeds up to 1.5 times its starting speed. Within attack distance it
 * eats and stops charging, and leaving the trigger ends both. Death stops its child particle
 * systems, Sleep clears the charge, and FixedUpdate clears the charge flag while stunned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StrongEnemy : Enemy //гигант

{
    private ParticleSystem[] flame;
    public float current_Speed;

    public override void Awake()
    {
        base.Awake();
        flame = gameObject.GetComponentsInChildren<ParticleSystem>();
    }

    public override void Destroy(Vector3 direction = new Vector3())
    {
        if (flame.Length > 0)
        {
            for (int i = 0; i < flame.Length; i++)
            {
                // Destroyed particle systems are skipped.
                if (flame[i])
                    flame[i].Stop();
            }
        }
        
        base.Destroy(direction);
    }

    public override IEnumerator Stun()
    {
        return base.Stun();
    }

    public override void Sleep()
    {
        base.Sleep();
        this.Charge(false);
        this.m_Anim.SetBool("Charge", false);
    }

    public override void Start()
    {
        base.Start();

        // The base speed is saved after base Start because Charge derives speed from it. A base of
        // 4 becomes 6 while charging.
        current_Speed = speed;
    }

    public virtual void Charge(bool charge)
    {
        if (m_Anim)
            m_Anim.SetBool("Charge", charge);

        if (m_Anim)
        {
            m_Anim.SetBool("Charge", charge);

            // Speed changes only when an animator exists.
            if (charge)
                speed = current_Speed * 1.5f;
            else
                speed = current_Speed;
        }
    }

    public override void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject == player.gameObject)
        {
           this.Eating(false);
            Charge(true);
        }

    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();

        if (this.isStunned && m_Anim.GetBool("Charge"))
        {
            m_Anim.SetBool("Charge", false);
        }
    }

    public override void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.gameObject == player.gameObject)
        {
            this.Eating(false);
            Charge(false);
        }
    }

    void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.gameObject == player.gameObject)
        {
            // Distance is measured to playerPos, not to the collider's position.
            if (Vector3.Distance(playerPos, transform.position) < distanceToAttack)
            {
                this.Eating(true);
                Charge(false);
            }

            else if (Vector3.Distance(playerPos, transform.position) >= distanceToAttack)
            {
                Charge(true);
                Eating(false);
            }

            else
            {
                Charge(false);
                this.Eating(false);
            }
        }
    }
}
