/*
 * Abstract base for walking enemies. On enable it starts a detection coroutine that picks a
 * walking direction toward the player's last known x position, and FixedUpdate passes that
 * direction to Move on every physics step. Trigger callbacks switch an eating/attack state by
 * distance, stopping and restarting the detector. Weapon collisions apply knockback, damage, hit
 * effects and possibly a stun registered with FinishingSystem. Destroy turns the body into a
 * ragdoll, reports the reward by event and removes the Enemy and Stats components. The parts share
 * state through direcionX, playerPos, isStunned, playerDetectorCorout and
 * playerDetectorCorutineStopped.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Anima2D;
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(Stats))]
///Класс скрипта описывает поведение врага
public abstract class Enemy : MonoBehaviour, IDestroyable
{
	public GameObject Eye;
	public Rank ranked;
	[Range(0, 10)]
	public float animationSpeed;

	public float speed = 10f;
	public bool facingRight = true;
	public LayerMask m_WhatIsGround;
	public Transform m_GroundCheck;
	[SerializeField] bool randomSpeed;
	[Header("Ссылки на внутренние объекты")][Space(5)]
	public Transform hip;
	[SerializeField] List<SpriteMeshInstance> meshes;
	[SerializeField] public List<Collider2D> collidersPart;
	[HideInInspector] public Animator m_Anim;
	[HideInInspector] public Vector3 playerPos;
	[HideInInspector] public Transform player;
	[HideInInspector] public bool isStunned;
	[HideInInspector] public Coroutine playerDetectorCorout;
	Transform _PullOfDeath;
	[HideInInspector] public PullOfDeath dedpull;
	Rigidbody2D m_Rigidbody2D;
	[HideInInspector] public Stats stat;
	public static GameObject soul;
	public static GameObject stunedLabel;
	private const float k_GroundedRadius = .2f;
	[HideInInspector] public float delayDetect;
	[Range(0.8f, 10f)]
	public float distanceToAttack = 1.7f;
	public float timeStun = 1.8f;
	float randomCoefficient;
	[HideInInspector] public float direcionX;
	private Vector3 v_faceRight = new Vector3(0f, 0f, 0f);
	private Vector3 v_faceLeft = new Vector3(0f, 180f, 0f);
	[Header("Рандомное хп")]
	[Tooltip("если тру хп рандоиное")]
	public bool randomhp;
	[Tooltip("Множетель максимального здоровья, минимальное здоровье берется из статсиумножается на множетель получаем максимальное значение хп")]
	[Range(1, 10)] public int HpMultipler = 3;
	public float StartHp;
	Vector3 vecRight;
	Vector3 vecLeft;
	[HideInInspector] public bool playerDetectorCorutineStopped;
	[SerializeField]int corutinecount;
	/// <summary>
	/// Scales Stats.healtPoint by Map.Location, and when randomhp is set also by a whole number
	/// from 1 to HpMultipler (the +1 is needed because the integer Random.Range excludes its
	/// maximum); with 10 hp, HpMultipler 3 and Location 2 the result is 20, 40 or 60.
	/// </summary>
	void HpRandomColculator()
	{
		int min = 1;
		if (randomhp)
		{
			float newHp = Random.Range(min, HpMultipler + 1);
			gameObject.GetComponent<Stats>().healtPoint = gameObject.GetComponent<Stats>().healtPoint * (newHp * Map.Location);
		}
		else
		{
			gameObject.GetComponent<Stats>().healtPoint = gameObject.GetComponent<Stats>().healtPoint * (Map.Location);
		}
	}
	public virtual void Awake()
	{
		// The scale read here is put back by Flip whenever facingRight becomes true, and its
		// x-mirrored copy is used when it becomes false.
		vecRight = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
		vecLeft = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);

		// dedpull is left unset when no PullOfDeath object exists; Destroy hands the body to it.
		if (GameObject.Find("PullOfDeath"))
		{
			_PullOfDeath = GameObject.Find("PullOfDeath").transform;
			dedpull = _PullOfDeath.GetComponent<PullOfDeath>();
		}

		// With no Player-tagged object the .transform access throws, the message is printed and
		// player stays null; FixedUpdate checks for that before reading its position.
		try
		{ player = GameObject.FindGameObjectWithTag("Player").transform; }
		catch (System.Exception)
		{
			print("плеер сдох !!!!");
		}
		stat = GetComponent<Stats>();
		m_Anim = GetComponent<Animator>();
		m_Rigidbody2D = GetComponent<Rigidbody2D>();
		randomCoefficient = Random.Range(1f, 1.2f);
		m_GroundCheck = transform.Find("GroundCheck");
		// soul and stunedLabel are static, so all enemies share one reference, and every Awake
		// loads it again.
		soul = Resources.Load<GameObject>("Soul");
		stunedLabel = Resources.Load<GameObject>("Stunned Label");
	}
	public virtual void Start()
	{
		// Order matters: the location and random multiplier come first, then GlobalPower, and
		// StartHp records the product; for example 10 hp, Location 1, no random and GlobalPower
		// 1.5 give 15.
		HpRandomColculator();
		stat.healtPoint = stat.healtPoint * Battleground.GlobalPower;
		stat.damage = stat.damage * Battleground.GlobalPower;
		StartHp = stat.healtPoint;
	}

	public virtual void FixedUpdate()
	{
		// While FinishingSystem.globalEpic is set, enemies neither track the player nor move.
		if (!FinishingSystem.globalEpic)
		{
			if (player)
				playerPos = player.position;
			animationSpeed = Mathf.Clamp(animationSpeed, 0, 10);

			Move(direcionX);
		}
	}

	public virtual void Attack()
	{
		EventSystem.TriggerEvent(EventKey.DamageOnPlayer, stat.damage);
	}
	///метод получения урона
	public virtual void Damage(float value)
	{
		// Clearing direcionX halts walking until the next detector tick. The impulse pushes away
		// from the player with 25 to 38 times the body's mass, because the integer range excludes
		// 39.
		direcionX = 0;
		Vector3 direction = (transform.position - player.position).normalized;
		float force = Random.Range(25, 39) * m_Rigidbody2D.mass;
		m_Rigidbody2D.AddForce(direction * force, ForceMode2D.Impulse);

		stat.OnDamage(value);
	}
	public Wrag GetEnemyType()
	{
		// The first Wrag member whose name occurs anywhere in the object name wins, so declaration
		// order decides overlapping names; Enemy1 is returned when nothing matches.
		string enemyName = gameObject.name.Replace("(Clone)", string.Empty);
		System.Array enumValues = System.Enum.GetValues(typeof(Wrag));
		foreach (var _enum in enumValues)
		{

			if (enemyName.IndexOf(_enum.ToString()) >= 0)
				return (Wrag)_enum;
		}
		return Wrag.Enemy1;
	}
	void Update()
	{
		// K freezes this enemy by stopping its detector, and a missing Eye is caught there; Q
		// shows Eye and starts another detector.
		if (Input.GetKeyDown(KeyCode.K))
		{
			StopCoroutine(playerDetectorCorout);
			direcionX = 0;
			try
			{
				Eye.SetActive(false);
			}
			catch (System.Exception)
			{
				print(string.Empty);
			}
			Move(0);
		}
		if (Input.GetKeyDown(KeyCode.Q))
		{
			Eye.SetActive(true);
			playerDetectorCorout = StartCoroutine(PlayerDetector());
		}
	}
	///метод перемещения врага
	public void Move(float move)
	{
		if (m_Anim)
			m_Anim.SetFloat("Speed", Mathf.Abs(move));

		// если идет вправо и не смотрит вправо - поворачиваем
		if (move > 0 && !facingRight)
			Flip();
		// иначе если идет влево и смотрит вправо - поворачиваем
		else if (move < 0 && facingRight)
			Flip();

		// Distance per call is move × speed × randomCoefficient × deltaTime; from FixedUpdate with
		// move 0.5, speed 10, coefficient 1.1 and a 0.02 s step that is 0.11 units.
		transform.Translate(new Vector3((move * speed * randomCoefficient) * Time.deltaTime, 0, 0));
	}
	///метод поворота спрайта
	public void Flip()
	{
		// меняем направление движения персонажа
		facingRight = !facingRight;

		if (facingRight)
			transform.localScale = vecLeft;
		else
			transform.localScale = vecRight;
	}
	///геттер для определения направления
	public bool IsRightFace()
	{
		return facingRight;
	}
	///Корутина, которая просчитывает когда игрок станет в зону видимость врага
	public virtual IEnumerator PlayerDetector()
	{
		// The first check waits 0.6 to 2 seconds and later ones 0.1 to 2 seconds of real time, so
		// timeScale does not slow detection.
		delayDetect = Random.Range(.6f,2f);
		while (true)
		{
			yield return new WaitForSecondsRealtime(delayDetect);
		
			if(transform.position.y < -20)
				Destroy();
			delayDetect = Random.Range(.1f, 2f);

			if (isStunned == false)
			{

				if (playerPos.x < transform.position.x)
				{
					// The magnitude is animationSpeed / 10, so 7 gives 0.7; when the x positions
					// are equal, or while stunned, the previous direction is kept.
					direcionX = -1 * animationSpeed / 10;
				}
				else if (playerPos.x > transform.position.x)
				{
					direcionX = 1 * animationSpeed / 10;
				}
			}
		}
	}
	///метод атаки и установки анимации
	public virtual void Eating(bool eat)
	{
		if (m_Anim)
		{
			m_Anim.SetBool("Eating", eat);

			if (eat)
			{
				// The flag pairs each stop with exactly one restart, so repeated OnTriggerStay2D
				// calls cannot stop the detector twice or start duplicate detectors; corutinecount
				// shows the net result in the Inspector.
				if (playerDetectorCorutineStopped == false)
				{
					StopCoroutine(playerDetectorCorout);
					corutinecount--;
					playerDetectorCorutineStopped = true;
				}
				direcionX = 0;
			}
			else if (playerDetectorCorutineStopped == true)
			{
				playerDetectorCorutineStopped = false;
				playerDetectorCorout = StartCoroutine(PlayerDetector());
				corutinecount++;
			}
		}
	}
	public virtual void OnTriggerEnter2D(Collider2D collider)
	{
	}
	///метод прекращает атаку, как только игрок выходит из зоны видимости
	public virtual void OnTriggerExit2D(Collider2D collider)
	{
		if (collider.gameObject == player.gameObject)
			Eating(false);
	}
	///метод включает или выключает атаку в зависимости от дистанции до игрока, если он в зоне видимости
	public virtual void OnTriggerStay2D(Collider2D collider)
	{
		try
		{
			if (collider.gameObject == player.gameObject)
			{
				// Below distanceToAttack the enemy eats; at or beyond it, eating stops. Any
				// exception, such as a destroyed player, is caught and printed.
				if (Vector3.Distance(playerPos, transform.position) < distanceToAttack)
				{
					Eating(true);
				}
				else if (Vector3.Distance(playerPos, transform.position) >= distanceToAttack)
					Eating(false);
				else Eating(false);
			}
		}
		catch (System.Exception)
		{
			print("pleer is ded");
		}
	}
	///метод просчета скорости
	IEnumerator RandomSpeed()
	{
		yield return new WaitForSeconds(.5f);
		if (randomSpeed == true)
		{
			randomCoefficient = Random.Range(1f, 1.2f);
		}
	}
	///метод нанесения урона, отображениея крови и эфеккта появления блеска на клинке и эпика
	public virtual void OnCollisionEnter2D(Collision2D col)
	{
		// The enemy is registered with DamageHelper before damage is applied, so later weapon
		// contacts are skipped while DamageHelper still reports it as damaged.
		if (col.collider.tag == "weapon" && !DamageHelper.IsDamaged(this))
		{
			if (isStunned == false)
			{
				DamageHelper.AddDamaged(this);
				Vector2 hitPoint = transform.position;
				// Effects appear at the last contact point, or at the enemy's position when the
				// collision reports no contacts.
				if (col.contacts.Length > 0)
				{
					hitPoint = col.contacts[col.contacts.Length - 1].point;
				}
				PoolObjects.Spawn(Poolable.SplashHitWave, hitPoint, 1);
				PoolObjects.Spawn(GetRandomSplah(), hitPoint, 5);
				Blood.Spawn(transform, hitPoint);



				Damage(col.collider.GetComponent<Weapon>().damage);
				// A stun starts only if the enemy survived the hit, the weapon is a stunning one,
				// and fewer than five enemies are currently stunned.
				if (stat.healtPoint > 0 && col.collider.GetComponent<Weapon>().stunningAttack && FinishingSystem.GetCountStunned() < 5)
				{
					StartCoroutine(Stun());
				}

			}
			else
			{
				// An already stunned enemy is not damaged again; a ColdWeapon hit hands it to the
				// finisher instead.
				if (col.collider.GetComponent<ColdWeapon>())
				{
					print("Еби меня жарко   хеш-кеш-беш > " + transform.GetHashCode());
					FinishingSystem.FinishHim(this);
				}
			}
		}
	}
	///корутина, вводящая врага в состояние оглушения
	public virtual IEnumerator Stun()
	{
		// Sleep stops the detector before the wait and WakeUp restarts it afterwards. If the
		// object is destroyed mid-stun, OnDestroy unregisters it and removes the label, which it
		// finds by its clone name.
		isStunned = true;

		Sleep();

		GameObject label = Instantiate(stunedLabel, transform, true);
		label.transform.localPosition = new Vector3(0, 0, -1);

		FinishingSystem.AddStunned(this);

		yield return new WaitForSeconds(timeStun);

		WakeUp();

		FinishingSystem.RemoveStunned(this);

		Destroy(label);
		isStunned = false;
	}

	public void SpawnBlood(float angleZ)
	{
		Collider2D hittedColl = null;

		List<float> hitPosX = new List<float>();
		List<float> hitPosY = new List<float>();

		// Each body part that has a ColdWeapon collider within 1.1 units adds its position, once
		// per such collider, and the hit point is their average; parts at x 1 and x 3 give x 2.
		// The last part collider within 0.3 of that point becomes the blood parent.
		foreach (var coll in collidersPart)
		{
			Collider2D[] hitColls = Physics2D.OverlapCircleAll(coll.transform.position, 1.1f);
			foreach (var hittedC in hitColls)
			{

				if (hittedC.GetComponent<ColdWeapon>())
				{
					hitPosX.Add(coll.transform.position.x);
					hitPosY.Add(coll.transform.position.y);
					hittedColl = hittedC;
				}
			}
		}
		if (hitPosX.Count > 0)
		{
			Vector3 hitPoint = new Vector3(hitPosX.Average(), hitPosY.Average(), 0);
			Collider2D[] cols = Physics2D.OverlapCircleAll(hitPoint, .3f);
			Transform findedColl = null;
			foreach (var c in cols)
			{
				foreach (var findedCollider in collidersPart)
				{
					if (c == findedCollider)
					{
						findedColl = c.transform;
					}
				}
			}
			// The sign of angleZ follows which side of the enemy the weapon is on.
			angleZ *= Mathf.Sign(transform.position.x - hittedColl.transform.position.x);
			Blood.Spawn(findedColl, hitPoint, angleZ, BloodType.Burst);
			PoolObjects.Spawn(GetRandomSplah(), findedColl, hitPoint, 5);

		}



	}

	public void MoveToFinishingLayer()
	{

		foreach (var mesh in meshes)
		{
			mesh.gameObject.layer = 15;
		}
	}

	/// <summary>
	/// Sets layer 12 on every mesh, not the layer each mesh had before MoveToFinishingLayer.
	/// </summary>
	public void ReturnOriginLayer()
	{
		foreach (var mesh in meshes)
		{
			mesh.gameObject.layer = 12;
		}
	}
	///метод усыпления врага
	public virtual void Sleep()
	{
		try
		{
			// A failure to stop the detector is caught and printed, so the rest of the shutdown
			// still runs.
			StopCoroutine(playerDetectorCorout);

		}
		catch (System.Exception)
		{
			print("Карутина не запущена");
		}
		direcionX = 0;
		Move(0);
		if (Eye)
			Eye.SetActive(false);
		m_Anim.SetBool("Eating", false);
	}
	///метод пробуждения врага
	public void WakeUp()
	{
		if (Eye)
			Eye.SetActive(true);
		// The detector restarts only if playerDetectorCorout already holds a handle; StopCoroutine
		// does not clear it.
		if (playerDetectorCorout != null)
		{
			playerDetectorCorout = StartCoroutine(PlayerDetector());
			print("I work" + gameObject.name);
		}
	}
	///метод срабатывает на затухаение игрока
	public void OnPlayerDestroy()
	{
		Sleep();
	}
	///метод сработает когда геймовер
	void GameOver()
	{
		Sleep();
	}
	///метод сработает на конец уровня
	public virtual void LevelEnd()
	{

	}
	///враг, уничтоженный в оглушении, снимается с учета и теряет метку
	void OnDestroy()
	{
		FinishingSystem.RemoveStunned(this);
		Transform label = transform.Find("Stunned Label(Clone)");
		if (label)
			Destroy(label.gameObject);
	}
	///метод подписки на ивенты
	public void OnEnable()
	{
		playerDetectorCorout = StartCoroutine(PlayerDetector());
		EventSystem.StartListening(EventKey.PlayerDestroy, OnPlayerDestroy);
		EventSystem.StartListening(EventKey.GameOver, GameOver);
		EventSystem.StartListening(EventKey.LevelCompleted, LevelEnd);

	}
	///метод отписки от ивентов, иначе вылезет ошибка type mismach
	public void OnDisable()
	{
		EventSystem.StopListening(EventKey.PlayerDestroy, OnPlayerDestroy);
		EventSystem.StopListening(EventKey.GameOver, GameOver);
		EventSystem.StopListening(EventKey.LevelCompleted, LevelEnd);
		// StopAllCoroutines also ends a running Stun before WakeUp or RemoveStunned are reached.
		StopAllCoroutines();
	}
	///метода убийства врага
	public virtual void Destroy(Vector3 direction = default(Vector3))
	{
		if (SoundManager.instance)
			SoundManager.instance.RandomEffect(SoundHelper.Instance.EnemyScream);

		// The death sequence runs in this order: the body goes to the pull, the ragdoll is
		// enabled, the Animator and Rigidbody2D are removed, colliders are disabled, the reward
		// event is sent, a soul is spawned, and finally this script and Stats are removed.
		dedpull.GetBody(this.gameObject);
		direcionX = 0;
		hip.GetComponent<Rigidbody2D>().simulated = true;
		// The ragdoll reaches only three levels below hip, and it goes down a branch only through
		// children that have a Rigidbody2D.
		for (int i = 0; i < hip.childCount; i++)
		{
			if (hip.GetChild(i).GetComponent<Rigidbody2D>())
			{
				RagdollEnabled(hip.GetChild(i), direction);
				for (int j = 0; j < hip.GetChild(i).childCount; j++)
				{
					if (hip.GetChild(i).GetChild(j).GetComponent<Rigidbody2D>())
					{
						RagdollEnabled(hip.GetChild(i).GetChild(j), direction);
						for (int k = 0; k < hip.GetChild(i).GetChild(j).childCount; k++)
						{
							if (hip.GetChild(i).GetChild(j).GetChild(k).GetComponent<Rigidbody2D>())
							{
								RagdollEnabled(hip.GetChild(i).GetChild(j).GetChild(k), direction);
							}
						}
					}
				}
			}
		}
		Destroy(GetComponent<Animator>());
		Destroy(GetComponent<Rigidbody2D>());
		if (GetComponent<BoxCollider2D>())
			GetComponent<BoxCollider2D>().enabled = false;
		GetComponent<CircleCollider2D>().enabled = false;

		// Experience is a whole number from MinExpPoint to MaxExpPoint inclusive. EnemyDestroyed
		// is raised twice, once with the data and once without.
		int exp = Random.Range(stat.MinExpPoint, stat.MaxExpPoint + 1);
		EventSystem.TriggerEvent(EventKey.EnemyDestroyed, new EnemyDestroyedEventData(exp, stat.coins));
		EventSystem.TriggerEvent(EventKey.EnemyDestroyed);
		PoolObjects.Spawn(soul, this.transform.position, Random.Range(0, 0.5f));
		Destroy(this.GetComponent<Enemy>());
		Destroy(this.GetComponent<Stats>());
	}
	///метод отображения пошатывания ragdoll
	public void RagdollEnabled(Transform part, Vector3 directionForce)
	{
		Vector3 force;
		// A zero direction means the part is pushed away from the player: x 30 to 49 and y 15 to
		// 37, times 10, with x scaled by the horizontal direction. For example (40, 20) becomes
		// (400, 200), and with a direction x of −0.6 the force is (−240, 200). Any other direction
		// gets a jitter of −15 to 14 per axis and is applied as an impulse.
		if (directionForce == Vector3.zero)
		{
			directionForce = (transform.position - player.position).normalized;
			force = new Vector2(Random.Range(30, 50), Random.Range(15, 38));
			force *= 10f;
			force.x *= directionForce.x;
			part.GetComponent<Rigidbody2D>().AddForce(force, ForceMode2D.Force);
		}
		else
		{
			force = directionForce;
			force += new Vector3(Random.Range(-15, 15), Random.Range(-15, 15));
			part.GetComponent<Rigidbody2D>().AddForce(force, ForceMode2D.Impulse);
		}
		part.GetComponent<Rigidbody2D>().simulated = true;
		// The same force is applied a second time here, in the default Force mode.
		part.GetComponent<Rigidbody2D>().AddForce(force);
		// A part tagged DETACHABLE loses its hinge 4 times in 10 (a roll of 6 to 9). Of those, 8
		// in 10 also get flowing blood.
		if (part.tag == "DETACHABLE")
			if (Random.Range(0, 10) > 5)
			{
				if (Random.Range(0, 10) < 8)
				{
					Blood.Spawn(part, part.position, 0, BloodType.Flows);
				}
				Destroy(part.GetComponent<HingeJoint2D>());
			}
	}
	///метода запуска ragdoll из финишера и направления падения 
	public void DestroyFromFinishing(DirectionRagdoll dirType)
	{
		Vector3 vec = Vector3.zero;
		switch (dirType)
		{
			case DirectionRagdoll.Up:
				vec = new Vector3(0, 15);
				break;
			case DirectionRagdoll.Right:
				vec = new Vector3(15, 0);
				break;
			case DirectionRagdoll.Left:
				vec = new Vector3(-15, 0);
				break;
			// Any other direction leaves the vector at zero, which RagdollEnabled treats as a push
			// away from the player.
			default:
				break;
		}

		Destroy(vec);
	}
	public static Poolable GetRandomSplah()
	{
		Poolable[] list = {
			Poolable.SplashHit_1,
			Poolable.SplashHit_2,
			Poolable.SplashHit_3,
			Poolable.SplashHit_4,
			Poolable.SplashHit_5
		};

		int selected = Random.Range(0, list.Length);

		return list[selected];
	}
}
