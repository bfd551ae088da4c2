/*
 * Controls the player character. FixedUpdate tracks ground contact, Move, Jump, Flip and the
 * attack entry points are called from input and animation events, and Update pushes combo flags
 * into the Animator. Awake wires components and loads stats from saves, and Start reads the
 * animator name used to build clip names, then starts the idle monitor and health regeneration.
 * Damage, kills and death arrive through the event system. Kills add exp and coins to Map's static
 * counters and can trigger a short slow motion, which is undone with the time scale Map saved.
 */
using UnityEngine;
using System.Collections;
using Cinemachine;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
    [Header("--    Экипировка    --")]
    [SerializeField]
    private EquipmentPreset equipment;

    [Tooltip("разрешает/запрещает движение в воздухе")]
    [SerializeField]
    private bool blockMoveInAir;

    // Слой по которому определяеться земля.
    [SerializeField] LayerMask whatIsGround;

    [Header("--    сМЕРТЬ    --")]
    [SerializeField] RuntimeAnimatorController animatorDeath;

    [Header("--    Настройки    --")]
    [Space(10)]
    [SerializeField]
    private float maxSpeed = 10f;
    [SerializeField]
    private float jumpForce = 40f;
    [SerializeField]
    private bool FacingRight = true;
    [Header("--     Юзаю в анимации не переименовывать    --")]

    [Space(10)]
    [Tooltip("разрешает/запрещает перемещение")]
    [SerializeField]
    private bool isMove;
    [SerializeField]
    public ColdWeapon currentWeapon;
    [Tooltip("разрешает/запрещает поворот")]
    [SerializeField]
    private bool flip_on;
    //Переключатель анимаций 
    private bool groundeded_Action;
    [Tooltip("вкл/выкл пыль")]
    [SerializeField]
    private bool Effects_on;

    [SerializeField]
    private GameObject explosionPrefub;

    [Header("--        --")]
    Transform PullSoundInstance;

    /// <summary>
    /// Facing is done by rotating 180 degrees about Y rather than mirroring the scale, so children
    /// such as GroundCheck and effects turn with the body.
    /// </summary>
    private Vector3 v_faceRight = new Vector3(0, 0, 0);
    private Vector3 v_faceLeft = new Vector3(0, 180, 0);

    Transform GroundCheck;
    /// <summary>
    /// Radius of the circle around GroundCheck that counts as touching ground.
    /// </summary>
    const float k_GroundedRadius = 0.2f;
    bool grounded;

    bool hit1;
    bool hit2;
    bool hit3;
    bool AirAttack;

    public float currentHealthPoints;
    [HideInInspector]
    public bool attack;

    private CinemachineVirtualCameraBase vcamNoise;
    private GameObject Effects;
    AnimatorClipInfo[] clip;
    public AnimatorOverrideController animatorOverrideController;
    public string animatorName;

    int weaponSpellHash;
    int Spell1Hash;
    int Spell2Hash;
    private int AnistateHash;

    PlayerInput input;
    Rigidbody2D _Rigidbody2D;
    ColdWeapon coldWeapon;

    Animator animator;
    Stats stats;
    public string Spell;
    float iterator;
    bool slowmoEnabled;

    void Awake()
    {
        animator = GetComponent<Animator>();
        _Rigidbody2D = GetComponent<Rigidbody2D>();
        stats = GetComponent<Stats>();
        input = GetComponent<PlayerInput>();
        coldWeapon = GetComponentInChildren<ColdWeapon>();

        equipment.Equip(this);
        // Получаем здоровье из сохранения
        SaveController.LoadHP(out stats.healtPoint);
        SaveController.LoadHealthRegen(out stats.healthRegen);
        SaveController.LoadArmor(out stats.armor);
        SaveController.LoadDamageFactor(out stats.damageFactor);


        // Gives the weapon a way back to this player object.
        currentWeapon.GetPlayer = () => this;

        GroundCheck = transform.Find("GroundCheck");
        vcamNoise = GameObject.Find("CM vcam1 Noise").GetComponent<CinemachineVirtualCameraBase>();

    }

    void Start()
    {
        currentHealthPoints = stats.healtPoint;
        Effects = transform.Find("Effects").gameObject;

        // Controllers named "Custom" leave animatorName unchanged, so clip names keep being built
        // as animatorName plus "Idle", "Run" or "Atack_1".
        if (animator.runtimeAnimatorController.name != "Custom")
        {
            animatorName = animator.runtimeAnimatorController.name;
        }

        StartCoroutine(StatusMonitoring());
        StartCoroutine(RegenHP());

        weaponSpellHash = Animator.StringToHash("Weapon_Spell");
        Spell1Hash = Animator.StringToHash("Spell2");
        Spell2Hash = Animator.StringToHash("Spell3");
        AnistateHash = Animator.StringToHash("Any State");
    }

    void FixedUpdate()
    {
        grounded = false;

        // Only layers in whatIsGround are considered. The player's own colliders and objects
        // tagged "weapon" never count as ground.
        Collider2D[] colliders = Physics2D.OverlapCircleAll(GroundCheck.position, k_GroundedRadius, whatIsGround);

        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].gameObject != gameObject && colliders[i].gameObject.tag != "weapon")
            {
                grounded = true;
            }
        }

        animator.SetBool("Ground", grounded);
        animator.SetFloat("vSpeed", _Rigidbody2D.velocity.y);

        // метод ограничение для падения под каты
        if (transform.position.y < -8)
        {
            var X = transform.position.x;
            var Z = transform.position.z;
            transform.position = new Vector3(X, -5, Z);
            print("Игрок провалился!!!!!!!!!!!");
        }
    }

    public void Move(float speed)
    {
        // нет возможности повернуться в воздухе
        if (grounded || blockMoveInAir)
        {
            if (isMove)
            {
                animator.SetFloat("Speed", Mathf.Abs(speed));
                // Moves in world space so the 180-degree facing rotation does not reverse the
                // direction. An axis of 1 covers maxSpeed units per second.
                transform.Translate(new Vector3(speed * maxSpeed * Time.deltaTime, 0, 0), Space.World);
            }
            if (flip_on)
            {
                // логика обращения персонажа и камеры за ней
                if ((speed > 0) && (!FacingRight))
                {
                    Flip();
                }
                else if ((speed < 0) && (FacingRight))
                {
                    Flip();
                }
            }
        }
    }

    public void Jump(float speedAxisX)
    {
        // groundeded_Action mirrors !isMove, so no jump is possible while movement is forbidden.
        if (!groundeded_Action)
        {
            // логика для прыжка
            if (grounded && animator.GetBool("Ground"))
            {
                // Cleared at once so a second call before the next FixedUpdate cannot add another
                // impulse.
                grounded = false;
                animator.SetBool("Ground", false);
                // Impulse scaled by mass gives the same velocity change whatever the mass. With
                // jumpForce 40 and mass 2, the impulse is 80 and the upward speed gain is 40.
                float maxSpeedY = jumpForce * GetComponent<Rigidbody2D>().mass;
                _Rigidbody2D.AddForce(new Vector2(speedAxisX, maxSpeedY), ForceMode2D.Impulse);
            }
        }
    }

    /// <summary>
    /// Unconditional jump with no horizontal push, used by the air attack.
    /// </summary>
    public void Jump()
    {
        float maxSpeedY = jumpForce * GetComponent<Rigidbody2D>().mass;
        _Rigidbody2D.AddForce(new Vector2(0, maxSpeedY), ForceMode2D.Impulse);
    }

    public void Flip()
    {
        FacingRight = !FacingRight;

        if (FacingRight)
        {
            transform.eulerAngles = v_faceRight;
        }
        else
        {
           transform.eulerAngles = v_faceLeft;
        }
    }

    /// <summary>
    /// Copies the flags computed by Attack into the Animator. It runs after Attack in Update so it
    /// sends the current frame's values.
    /// </summary>
    void ForSetParameter()
    {
        animator.SetBool("h1", hit1);
        animator.SetBool("h2", hit2);
        animator.SetBool("h3", hit3);
        animator.SetBool("AirAttack", AirAttack);
    }

    public bool Action
    {
        set
        {
            attack = value;
        }
    }

    /// <summary>
    /// Name of the first clip playing on layer 0, or an empty string during a state with no clip.
    /// </summary>
    string CurrentClip()
    {
        clip = animator.GetCurrentAnimatorClipInfo(0);

        if (clip.Length > 0)
        {
            return clip[0].clip.name;
        }
        else
            return string.Empty;
    }

    /// <summary>
    /// Polls every 0.05 seconds. The Idle clip sets Idle, and Run clears it only after iterator has
    /// passed one second, counted from the last AtackRun or from Start. Seeing AtackRun resets that
    /// count, so Idle stays set through the first second of running after an attack run.
    /// </summary>
    IEnumerator StatusMonitoring()
    {
        float delay = 0.05f;
        while (true)
        {
            yield return new WaitForSeconds(delay);
            iterator += delay;
            if (CurrentClip() == animatorName + "Idle")
            {
                animator.SetBool("Idle", true);
            }
            else if (CurrentClip() == animatorName + "Run")
            {
                if (iterator > 1.0f)
                {
                    animator.SetBool("Idle", false);
                }
            }

            if (CurrentClip() == animatorName + "AtackRun")
            {
                iterator = 0;
                animator.SetBool("Idle", true);
            }
        }
    }

    void Update()
    {
        AnimationPhysicsSwich();
        Attack();
        ForSetParameter();

        // Debug keys: P pauses the editor and L kills the player through the same event as lethal
        // damage.
        if (Input.GetKeyDown(KeyCode.P))
        {
            Debug.Break();
        }
        Effects.SetActive(Effects_on);

        if (Input.GetKeyDown(KeyCode.L))
        {
            EventSystem.TriggerEvent(EventKey.PlayerDestroy);
        }
    }

    public void AiraAttack()
    {
        // Allowed only while airborne with vertical speed between -12 and 15, and only once per
        // airtime. Attack clears AirAttack on landing.
        if (!grounded)
        {
            if (animator.GetFloat("vSpeed") > -12)
            {
                if (animator.GetFloat("vSpeed") < 15)
                {
                    if (AirAttack == false)
                    {
                        Jump();
                        AirAttack = true;
                    }
                }
            }
        }
    }

    void Attack()
    {
        // hit1 is cleared every frame, but when airborne hit2 and hit3 keep their last values.
        hit1 = false;

        if (grounded)
        {
            AirAttack = false;
            if (attack)
            {
                hit1 = true;
                hit2 = false;
                hit3 = false;

                // Combo order comes from the clip now playing: during Atack_1 the next press asks
                // for hit 2, during Atack_2 for hit 3, and otherwise for hit 1.
                if (CurrentClip() == animatorName + "Atack_1")
                {
                    hit1 = false;
                    hit2 = true;
                    hit3 = false;
                }
                if (CurrentClip() == animatorName + "Atack_2")
                {
                    hit1 = false;
                    hit2 = false;
                    hit3 = true;
                }
            }
            else
            {
                hit1 = false;
                hit2 = false;
                hit3 = false;
            }
        }
    }

    void AnimationPhysicsSwich()
    {
        if (isMove)
            groundeded_Action = false;
        else
            groundeded_Action = true;
    }

    public void SpecialHit(string hit)
    {
        AnimatorStateInfo Hash = animator.GetCurrentAnimatorStateInfo(0);
        // A new special hit cannot start on the ground while the weapon spell or either spell
        // state is still playing.
        if ((grounded) && (Hash.shortNameHash != weaponSpellHash) && (Hash.shortNameHash != Spell1Hash) && (Hash.shortNameHash != Spell2Hash) && (animator))
        {
            animator.Play(hit);
            UI.Coldown(hit);
        }
    }

    public void CameraShakeOn(float time)
    {
        // Shakes by raising the noise camera's priority to 11, then dropping it back to 5 after
        // the given number of seconds.
        vcamNoise.m_Priority = 11;
        Invoke("CameraShakeOff", time);
    }

    void CameraShakeOff()
    {
        vcamNoise.m_Priority = 5;
    }

    IEnumerator RegenHP()
    {
        // healthRegen is per second, split into ten ticks of 0.1 seconds. With regen 5, each tick
        // adds 0.5. The rate is read once, so later changes to healthRegen are not picked up.
        var regenValue = stats.healthRegen / 10.0f;
        while (true)
        {
            // Real time keeps regeneration speed unchanged during slow motion.
            yield return new WaitForSecondsRealtime(0.1f);

            // A tick that would reach or pass the maximum is skipped entirely, so health stops
            // just short of full rather than being topped up.
            if (currentHealthPoints + regenValue < stats.healtPoint)
            {
                currentHealthPoints += regenValue;
                currentHealthPoints = Mathf.Clamp(currentHealthPoints, 0.0f, stats.healtPoint);

                EventSystem.TriggerEvent<float>(EventKey.RegenHP, -regenValue);
            }
        }
    }

    public void AddHp(float percent)
    {
        // Percent of max health. With max 100, health 90 and 20 percent, newVal is 110, clamping
        // gives 100, and the correction leaves HpToAdd at 10, the amount really added.
        float HpToAdd = stats.healtPoint * (percent / 100.0f);
        float newVal = currentHealthPoints + HpToAdd;
        currentHealthPoints = Mathf.Clamp(newVal, 0.0f, stats.healtPoint);
        // Расчитываем какой процент из добавленного 
        // здоровья прошел, если вблизи верхней границы
        HpToAdd += (currentHealthPoints - newVal);
        EventSystem.TriggerEvent<float>(EventKey.RegenHP, -HpToAdd);
    }

    void Damage(float damage)
    {
        // No damage is taken while the global finishing state is on, but the death check below
        // still runs.
        if (!FinishingSystem.globalEpic)
            currentHealthPoints -= Stats.CalculationArmor(stats.armor, damage);

        if (currentHealthPoints <= 0)
        {
            // Смерть
            EventSystem.TriggerEvent(EventKey.PlayerDestroy);
        }
    }

    void PlayerDestroy()
    {
        // Stops Map's timer and wave checks, clears the player's tag and switches to the death
        // animator.
        Map.lvlActive = false;
        gameObject.tag = "Untagged";
        animator.runtimeAnimatorController = animatorDeath;
        StartCoroutine(PauseBeforEnd());
    }


    IEnumerator PauseBeforEnd()
    {
        yield return new WaitForSeconds(1.5f);
        // GameOver is raised with the reason text first, then without data.
        EventSystem.TriggerEvent<string>(EventKey.GameOver, "GAME OVER");
        EventSystem.TriggerEvent(EventKey.GameOver);
    }

    void GetExp(EnemyDestroyedEventData eded)
    {
        Map.expOnMap += eded.exp;
        Map.coinsOnMap += eded.coins;
    }



    void OnEnemyDestroy(EnemyDestroyedEventData eded)
    {
        GetExp(eded);

        // Range with integers returns 0 to 9, so three values in ten, a 30 percent chance, try for
        // slow motion.
        if (Random.Range(0, 10) < 3)
        {
            // Skipped if time is already slowed or a slow motion is already running, so they never
            // stack.
            if ((Time.timeScale > 0.799f) && (!slowmoEnabled))
                StartCoroutine(SmoothEnableSlowMo());
        }
    }

    IEnumerator SmoothEnableSlowMo()
    {
        if (SoundManager.instance)
        {
            SoundManager.instance.SoundSlowmo(0.5f);
        }

        slowmoEnabled = true;

        // Divides by 1.3 over five frames: 1.3 to the fifth is about 3.71, so a time scale of 1
        // drops to about 0.27. fixedDeltaTime shrinks in step so physics stays smooth.
        for (int i = 0; i < 5; i++)
        {
            Time.timeScale /= 1.3f;
            Time.fixedDeltaTime /= 1.3f;

            yield return null;
        }

        // Waits in real time because scaled time is slowed here, then restores the values Map
        // recorded at level start.
        yield return new WaitForSecondsRealtime(0.58f);
        Time.timeScale = Map.normalTimeScale;
        Time.fixedDeltaTime = Map.normalFixedDeltaTime;

        if (SoundManager.instance)
        {
            SoundManager.instance.SoundSlowmo(1);
        }

        slowmoEnabled = false;
    }

    /// <summary>
    /// Same restore as the end of SmoothEnableSlowMo, but done at once.
    /// </summary>
    void NormalTimeScale()
    {
        Time.timeScale = Map.normalTimeScale;
        Time.fixedDeltaTime = Map.normalFixedDeltaTime;

        if (SoundManager.instance)
        {
            SoundManager.instance.SoundSlowmo(1);
        }

        slowmoEnabled = false;
    }

    void OnEnable()
    {
        // Subscriptions live only while enabled, so a disabled player takes no damage and gets no
        // kill rewards.
        EventSystem.StartListening<EnemyDestroyedEventData>(EventKey.EnemyDestroyed, OnEnemyDestroy);
        EventSystem.StartListening<float>(EventKey.DamageOnPlayer, Damage);
        EventSystem.StartListening(EventKey.PlayerDestroy, PlayerDestroy);
    }

    void OnDisable()
    {
        EventSystem.StopListening<EnemyDestroyedEventData>(EventKey.EnemyDestroyed, OnEnemyDestroy);
        EventSystem.StopListening<float>(EventKey.DamageOnPlayer, Damage);
        EventSystem.StopListening(EventKey.PlayerDestroy, PlayerDestroy);
    }

    public void Effect(ParticleSystem ps)
    {
        if(ps)
        {
            Transform push = transform.Find("EffectPosition");
            SpecialEffect3.Instance.Explosion(push.position, ps);

        }
    }

    public void WeaponAuraEffect(ParticleSystem z)
    {
        Transform push = GameObject.Find("SwordRed").transform;

        SpecialEffect3.Instance.Explosion(push, z);
    }

    public void PlayerAuraEffect(ParticleSystem z)
    {
        Transform push = transform.Find("Bones").Find("Hip");

        SpecialEffect3.Instance.Explosion(push, z);
    }

    public void DamageReset()
    {
        DamageHelper.ClearDamaged();
    }

    public void PlayWeaponSound(float pitch)
    {
        if (SoundManager.instance)
        {
            // Picks one of the equipped weapon's sounds at random for each swing.
            int rnd = Random.Range(0, equipment.weapon.SoundEffect.Length);
            SoundManager.instance.PlaySingleInEffectSound(equipment.weapon.SoundEffect[rnd], pitch);
        }
    }

    public void PlayWeaponSpellSound()
    {
        if (SoundManager.instance)
        {
            SoundManager.instance.PlaySingleInEffectSound2(equipment.weapon.WeaponSpellMainSound);
        }
    }

    public void PlaySondEffectInAnimation (AudioClip clip)
    {

        if (SoundManager.instance)
        {
            SoundManager.instance.PlaySingleInEffectSound(clip,1.0f);
        }

    }

    public EquipmentPreset GetEquipment(){
        return equipment;
    }

    public void ForbidMove(){
        isMove = false;
    }

    /// <summary>
    /// 1 freezes the body completely. Any other value frees it again but keeps rotation locked.
    /// </summary>
    public void Freeze(int f)
    {
        if (f == 1)
        {
            _Rigidbody2D.constraints = RigidbodyConstraints2D.FreezeAll;
        }
        else
        {
            _Rigidbody2D.constraints = RigidbodyConstraints2D.None;
            _Rigidbody2D.freezeRotation = true;
        }
    }
}
