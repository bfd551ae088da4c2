/*
 * Drives a boss that polls the player's position on a coroutine, walking toward them, charging
 * when close and low enough, and switching the animator between the Eating and Foot attacks at
 * shorter ranges. FixedUpdate pins the body in place while it touches ground. Weapon hits deal
 * damage that never takes the last hit point. Once health is at or below 2%, the next hit stuns it
 * for 9000 seconds, and only a cold weapon finishes it. Destroy ragdolls the body, raises reward
 * and death events, and completes the level a second later.
 */
using Cinemachine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossEnemy : Enemy
{
    [Header("Множитель голды за первое убийство босса")]
    [SerializeField] private int GoldMultipler;

    [Header("________________________________")]
    [SerializeField] private Transform EffectTransform;
    
    const float k_GroundedRadius = .2f; // Radius of the overlap circle to determine if grounded
    private bool m_Grounded;            // Whether or not the boss is grounded.

    [SerializeField] private Transform Hight;

    public float current_Speed;

    private Rigidbody2D body;
    private Animator animator;


    [Range(0, 10f)] public float minDistanceToAttack;
    [Range(0, 10f)] public float maxDistanceToAttack;

    [Range(0, 50)] public float VisionX;
    [Range(0, 50)] public float VisionY;

    private bool iSeeThePlayer;

    /// <summary>
    /// Noise camera whose Cinemachine priority is raised to start the shake and lowered to end it.
    /// </summary>
    private CinemachineVirtualCameraBase camNoise;
    private Transform _thisTransform;
    private float MaxHP;

    [SerializeField] private AudioClip[] punchSouds, othetSounds;
    [SerializeField] private float chargeSpeed = 1f;

    public override void Awake()
    {
        // Found by name, so the scene needs an object called CM vcam1 Noise with a Cinemachine
        // camera on it, or Awake fails.
        camNoise = GameObject.Find("CM vcam1 Noise").GetComponent<CinemachineVirtualCameraBase>();
        _thisTransform = transform;
        base.Awake();
        body = GetComponent<Rigidbody2D>();
    }

    public override void Start()
    {
        base.Start();
        // Read after base.Start, so the percentage thresholds use the starting health.
        MaxHP = stat.healtPoint;
        UI.ShowBossHealthbar();
        EnemyHB.Enemy = this;

        // Coins are scaled only while Map.isFinished is false; e.g. 10 coins with GoldMultipler 3
        // give 30, and a multiplier of 0 gives none.
        if (!Map.isFinished) stat.coins *= GoldMultipler;
    }

    private Transform target;
    private bool isDead = false;

    public override void FixedUpdate()
    {
        m_Grounded = false;

        // Any collider on m_WhatIsGround within 0.2 of m_GroundCheck, other than the boss itself,
        // counts as ground.
        Collider2D[] colliders = Physics2D.OverlapCircleAll(m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
        for (int i = 0; i < colliders.Length; i++)
        {

            if (colliders[i].gameObject != gameObject)
                m_Grounded = true;
        }

        if (m_Grounded)
        {
            try
            {
                // On the ground the body is frozen in position and rotation, so physics forces
                // cannot push it.
                body.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePosition;
            }
            catch (System.Exception)
            {
                m_Grounded = false;
            }
        }
        else
        {
            try
            {
                // In the air all constraints are lifted so the body can fall, but rotation stays
                // locked.
                body.constraints = RigidbodyConstraints2D.None;
                body.freezeRotation = true;
            }
            catch (System.Exception)
            {

                m_Grounded = false;
            }
        }

        base.FixedUpdate();
    }


    public void CameraShakeOn(float time)
    {
        // The live Cinemachine camera is the one with the highest priority, so raising the noise
        // camera starts the shake. Each call schedules its own CameraShakeOff after time seconds.
        camNoise.m_Priority = 11;
        Invoke("CameraShakeOff", time);
    }

    private void CameraShakeOff()
    {
        camNoise.m_Priority = 5;
    }

    public void PlayPunchSouds()
    {
        if (SoundManager.instance)
        {
            // The int overload of Random.Range excludes the upper bound, so r covers every clip;
            // the array needs at least one entry.
            int r = Random.Range(0, punchSouds.Length);
            SoundManager.instance.PlaySingle(punchSouds[r]);
        }
    }


    public void Effect(ParticleSystem ps)
    {
        if (ps)
            SpecialEffect3.Instance.Explosion(EffectTransform.position, ps);
    }

    /// <summary>
    /// speed is rebuilt from current_Speed each time, so repeated Charge(true) calls do not
    /// compound; e.g. current_Speed 3 and chargeSpeed 2 give 6. Nothing changes when there is no
    /// m_Anim.
    /// </summary>
    public void Charge(bool charge)
    {
        if (m_Anim)
        {
            m_Anim.SetBool("Charge", charge);
            if (charge) speed = current_Speed * chargeSpeed;
            else speed = current_Speed;
        }

    }

    /// <summary>
    /// In the editor, draws the two attack radii around m_GroundCheck and a box reaching VisionX
    /// and VisionY out on each side.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(m_GroundCheck.position, minDistanceToAttack);
        Gizmos.DrawWireSphere(m_GroundCheck.position, maxDistanceToAttack);

        Gizmos.color = new Color(1, 0, 0, k_GroundedRadius);
        Debug.DrawRay(m_GroundCheck.position, m_GroundCheck.right * VisionX, Color.blue);
        Debug.DrawRay(m_GroundCheck.position, -m_GroundCheck.right * VisionX, Color.blue);

        Debug.DrawRay(m_GroundCheck.position, m_GroundCheck.up * VisionY, Color.red);

        Gizmos.DrawCube(m_GroundCheck.position, new Vector3(VisionX * 2, VisionY * 2, 0));
    }

    public override void Damage(float value)
    {
        base.Damage(value);

        EventSystem.TriggerEvent(EventKey.DamageOnBoss);
    }

    /// <summary>
    /// Stops the boss, shows the stun label and registers the boss with FinishingSystem for
    /// timeStun seconds, then reverses all three. While isStunned is set, PlayerDetector skips its
    /// logic and weapon hits below 2% health can finish the boss.
    /// </summary>
    public override IEnumerator Stun()
    {
        isStunned = true;
        Sleep();
        print("Стан " + gameObject.name);

        // The label is parented with its world position kept, then moved to the boss's local
        // origin and offset one unit along z.
        GameObject label = Instantiate(stunedLabel, transform, true);
        label.transform.localPosition = new Vector3(0, 0, -1f);

        FinishingSystem.AddStunned(this);
        yield return new WaitForSeconds(timeStun);
        isStunned = false;
        print("СтанCнят " + gameObject.name);
        WakeUp();
        FinishingSystem.RemoveStunned(this);
        Destroy(label);
    }

    public override void Sleep()
    {
        base.Sleep();
        // Clears every attack flag and restores normal speed, so the boss wakes up idle.
        Charge(false);
        m_Anim.SetBool("Charge", false);
        m_Anim.SetBool("Foot", false);
        m_Anim.SetBool("Eating", false);

        print("Жду Пиздюлей");
    }

    public override IEnumerator PlayerDetector()
    {
        // Polls every 0.1 s of real time, so the rate ignores Time.timeScale, and keeps going
        // until Destroy sets isDead.
        delayDetect = 0.1f;

        while (!isDead)
        {
            yield return new WaitForSecondsRealtime(delayDetect);

            if (!isStunned)
            {

                // Outside attack range the boss walks toward the player; e.g. animationSpeed 10
                // gives direcionX of 1 or -1, and an exact tie in x moves right.
                if (Vector3.Distance(playerPos, m_GroundCheck.position) >= maxDistanceToAttack)
                {
                    if (playerPos.x < _thisTransform.position.x) direcionX = -1f * animationSpeed / 10f;
                    else if (playerPos.x > _thisTransform.position.x) direcionX = 1f * animationSpeed / 10f;
                    else direcionX = 1f * animationSpeed / 10f;
                }
                else
                {
                    // Inside attack range it stands still unless the player is behind it. In that
                    // case it waits 0.4 s and then creeps back at a tenth of walking speed.
                    if (facingRight)
                    {
                        if (playerPos.x < _thisTransform.position.x)
                        {
                            yield return new WaitForSeconds(0.4f);
                            direcionX = -0.1f * animationSpeed / 10f;
                        }
                        else direcionX = 0f;
                    }
                    else
                    {
                        if (playerPos.x > _thisTransform.position.x)
                        {
                            yield return new WaitForSeconds(0.4f);
                            direcionX = 0.1f * animationSpeed / 10f;
                        }
                        else direcionX = 0f;
                    }
                }

                // Attacks start only when the player is within VisionX in straight-line distance,
                // not just along x, and no higher than Hight.
                if (Vector3.Distance(playerPos, m_GroundCheck.position) <= VisionX)
                {
                    if (player.position.y <= Hight.position.y)
                    {
                        Charge(true);

                        m_Anim.SetBool("Eating", false);
                        m_Anim.SetBool("Foot", false);

                        // Nested ranges pick the attack: within maxDistanceToAttack it sets
                        // Eating, and within minDistanceToAttack it sets Foot instead. Each step
                        // cuts direcionX to a tenth; e.g. 1 becomes 0.1 and then 0.01.
                        if (Vector3.Distance(playerPos, m_GroundCheck.position) <= maxDistanceToAttack)
                        {
                            m_Anim.SetBool("Eating", true);
                            m_Anim.SetBool("Foot", false);
                            Charge(false);
                            direcionX = direcionX * 0.1f;

                            if (Vector3.Distance(playerPos, m_GroundCheck.position) <= minDistanceToAttack)
                            {
                                m_Anim.SetBool("Eating", false);
                                m_Anim.SetBool("Foot", true);
                                Charge(false);
                                direcionX = direcionX * 0.1f;
                            }
                        }
                    }
                }
            }
        }
    }



    /// <summary>
    /// Converts a percentage of the starting health to hit points; e.g. 2 with MaxHP 1000 gives 20.
    /// </summary>
    private float PercentHp(float percent)
    {
        return (percent * MaxHP) / 100;
    }


    public override void OnCollisionEnter2D(Collision2D col)
    {
        if (col.collider.tag == "weapon" && !DamageHelper.IsDamaged(this))
        {
            float weaponDamage = col.collider.GetComponent<Weapon>().damage;
            float health = stat.healtPoint;

            // Above 2% health a hit deals damage. At or below that line the hit deals none and
            // instead either stuns the boss or, if it is already stunned, may finish it.
            if (health > PercentHp(2))
            {
                DamageHelper.AddDamaged(this);


                Vector2 pos = transform.position;
                if (col.contacts.Length > 0)
                {
                    pos = col.contacts[col.contacts.Length - 1].point;
                }
                PoolObjects.Spawn(Poolable.SplashHitWave, pos, 1f);
                PoolObjects.Spawn(GetRandomSplah(), pos, 5f);
                Blood.Spawn(transform, pos);

                // Damage is capped so at least one point remains; e.g. health 50 and a weapon of
                // 80 deal 49, leaving 1, which is under the 2% line, so the next hit stuns.
                if (weaponDamage < health) Damage(weaponDamage);
                else
                    Damage(health - 1);

                // A stunning weapon starts a stun only while FinishingSystem counts fewer than
                // five stunned enemies.
                if (stat.healtPoint > 0 && col.collider.GetComponent<Weapon>().stunningAttack)
                {
                    if (FinishingSystem.GetCountStunned() < 5)
                        StartCoroutine(Stun());
                }
            }
            else if (!isStunned)
            {
                // timeStun stays at 9000 after this, so any later stun of this boss lasts as long.
                timeStun = 9000;
                StartCoroutine(Stun());
            }
            else if (col.collider.GetComponent<ColdWeapon>())
            {
                // Only a cold weapon hit on the stunned boss hands it to FinishingSystem.
                FinishingSystem.FinishHim(this);
            }

        }
    }

    public override void Destroy(Vector3 direction = default(Vector3))
    {
        // isDead ends the PlayerDetector loop; StopAllCoroutines below also halts it and any running
        // Stun.
        isDead = true;

        if (SoundManager.instance)
        {
            SoundManager.instance.RandomEffect(SoundHelper.Instance.EnemyScream);
        }

        dedpull.GetBody(gameObject);

        StopAllCoroutines();
        direcionX = 0;

        // Re-enables physics on hip and on bodies up to three levels below it. The walk only
        // descends through children that have a Rigidbody2D.
        hip.GetComponent<Rigidbody2D>().simulated = true;

        for (int i = 0; i < hip.childCount; i++)
        {
            if (hip.GetChild(i).GetComponent<Rigidbody2D>())
            {
                RagdollEnabled(hip.GetChild(i), direction);

                for (int i2 = 0; i2 < hip.GetChild(i).childCount; i2++)
                {
                    if (hip.GetChild(i).GetChild(i2).GetComponent<Rigidbody2D>())
                    {
                        RagdollEnabled(hip.GetChild(i).GetChild(i2), direction);

                        for (int i3 = 0; i3 < hip.GetChild(i).GetChild(i2).childCount; i3++)
                        {
                            if (hip.GetChild(i).GetChild(i2).GetChild(i3).GetComponent<Rigidbody2D>())
                            {
                                RagdollEnabled(hip.GetChild(i).GetChild(i2).GetChild(i3), direction);
                            }
                        }
                    }
                }
            }
        }

        // Removing the Animator and the root Rigidbody2D leaves the pose to the ragdoll. The
        // CircleCollider2D must exist, while the BoxCollider2D is optional.
        Destroy(GetComponent<Animator>());
        Destroy(GetComponent<Rigidbody2D>());
        if (GetComponent<BoxCollider2D>()) GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<CircleCollider2D>().enabled = false;

        // The reward event carries stat.coins, already scaled in Start.
        EventSystem.TriggerEvent<EnemyDestroyedEventData>(EventKey.EnemyDestroyed, new EnemyDestroyedEventData(stat.MaxExpPoint, stat.coins));

        EventSystem.TriggerEvent(EventKey.EnemyDestroyed);//событие смерти


        PoolObjects.Spawn(soul, transform.position, Random.Range(0f, 0.5f));

        Invoke("LevelCompleted", 1f);
        // The component is removed at 1.01 s, just after the 1 s Invoke, because pending Invoke
        // calls are dropped once a behaviour is destroyed.
        Destroy(this, 1.01f);
    }

    private void LevelCompleted()
    {
        EventSystem.TriggerEvent(EventKey.LevelCompleted);
    }


    /// <summary>
    /// These empty overrides keep the base class eating and trigger handling from running on the
    /// boss.
    /// </summary>
    public override void Eating(bool eat)
    {
    }

    public override void OnTriggerExit2D(Collider2D collider)
    {

    }

    public override void OnTriggerEnter2D(Collider2D collider)
    {

    }

    private void OnTriggerStay2D(Collider2D collider)
    {

    }


}
