/*
 * Drives an Enemy that walks toward the player and switches to a faster "Charge" when the player
 * is within VisionX and not above the Hight marker. Inside maxDistanceToAttack it stops charging
 * and plays "Eating" instead. PlayerDetector makes these decisions every 0.1 seconds of real time
 * until Destroy sets isDead. Stun puts the enemy to sleep for timeStun, shows a label, and registers
 * the enemy with FinishingSystem for that time. Destroy turns the body into a ragdoll, fires the
 * kill events, spawns a soul, and strips the enemy components.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class NewEnemy : Enemy {
    private const float k_GroundedRadius = .2f;
    private bool m_Grounded;
    [SerializeField]
    private Transform Hight;
    public float current_Speed;
    private Rigidbody2D body;
    private Animator animator;
    [Range(0, 10)]
    public float minDistanceToAttack = 0;
    [Range(0, 10)]
    public float maxDistanceToAttack = 0;
    [Range(0, 50)]
    public float VisionX = 0;
    [Range(0, 50)]
    public float VisionY = 0;
    private bool iSeeThePlayer = false; 
    private Transform _thisTransform;
    private float MaxHP;
    Transform target;
    bool isDead;
    [SerializeField] private float chargeSpeed = 1f;

    public override void Awake () {
        base.Awake ();
        body = GetComponent<Rigidbody2D> ();
        _thisTransform = transform;
    }
    public override void Start () {
        base.Start ();
        // The starting health is captured once, after base.Start has run.
        MaxHP = stat.healtPoint;
    }
    /// <summary>
    /// Speed is recomputed from current_Speed on each call, so repeated calls never compound; for
    /// example, current_Speed 2 with chargeSpeed 1.5 gives 3 while charging and 2 otherwise.
    /// Nothing changes when m_Anim is missing.
    /// </summary>
    public void Charge (bool charge) {
        if (m_Anim) {
            m_Anim.SetBool ("Charge", charge);
            if (charge) {
                speed = current_Speed * chargeSpeed;
            } else {
                speed = current_Speed;
            }
        }
    }
 
   /// <summary>
   /// Two wire circles at the ground check mark the attack ring, and the cube marks a vision area
   /// of 2·VisionX by 2·VisionY.
   /// </summary>
   private void OnDrawGizmos () {
        Gizmos.DrawWireSphere (m_GroundCheck.position, minDistanceToAttack);
        Gizmos.DrawWireSphere (m_GroundCheck.position, maxDistanceToAttack);
        Gizmos.color = new Color (1, 0, 0, k_GroundedRadius);
        Debug.DrawRay(m_GroundCheck.position, m_GroundCheck.right * VisionX, Color.blue);
        Debug.DrawRay(m_GroundCheck.position, -m_GroundCheck.right * VisionX, Color.blue);
        Debug.DrawRay(m_GroundCheck.position, m_GroundCheck.up * VisionY, Color.red);
        Gizmos.DrawCube (m_GroundCheck.position, new Vector3 (VisionX * 2, VisionY * 2, 0));
    }

    public override IEnumerator Stun () {
        isStunned = true;
        Sleep ();
        print ("Стан " + gameObject.name);

        // The label is parented to the enemy first and then placed at local z -1 so it sits in
        // front of the enemy's sprite.
        GameObject label = Instantiate (stunedLabel, transform, true);
        label.transform.localPosition = new Vector3 (0, 0, -1f);
        FinishingSystem.AddStunned (this);
        // The enemy stays listed in FinishingSystem only for the stun time; it is removed before
        // the label is destroyed.
        yield return new WaitForSeconds (timeStun);
        isStunned = false;
        print ("СтанCнят " + gameObject.name);
        WakeUp ();
        FinishingSystem.RemoveStunned (this);
        Destroy (label);
    }

    public override void Sleep() {
        base.Sleep();
        // Cancelling the charge also restores speed to current_Speed.
        Charge(false);
        m_Anim.SetBool ("Charge", false);
        m_Anim.SetBool ("Eating", false);
        print("Жду Пиздюлей");
    }
    
    public override IEnumerator PlayerDetector () {
        delayDetect = .1f;
        while (!isDead) {
            yield return new WaitForSecondsRealtime (delayDetect);
            if (!isStunned) {
                // When far from the player, the enemy heads toward them at animationSpeed/10; for
                // example, animationSpeed 10 gives ±1, and an equal x picks +1.
                if (Vector3.Distance (playerPos, m_GroundCheck.position) >= maxDistanceToAttack) {
                    if (playerPos.x < _thisTransform.position.x) {
                        direcionX = -1 * animationSpeed / 10;
                    } else if (playerPos.x > _thisTransform.position.x) {
                        direcionX = 1 * animationSpeed / 10;
                    } else {
                        direcionX = 1 * animationSpeed / 10;
                    }
                } else {
                    // When close and the player is behind the facing side, it waits 0.4 s and then
                    // creeps at a hundredth of animationSpeed (10 gives 0.1). Otherwise it stops.
                    // The wait delays the whole detection loop.
                    if (facingRight) {
                        if (playerPos.x < _thisTransform.position.x) {
                            yield return new WaitForSeconds (.4f);
                            direcionX = -.1f * animationSpeed / 10;
                        } else {
                            direcionX = 0;
                        }
                    } else {
                        if (playerPos.x > _thisTransform.position.x) {
                            yield return new WaitForSeconds (.4f);
                            direcionX = .1f * animationSpeed / 10;
                        } else {
                            direcionX = 0;
                        }
                    }
                }
                // Out of sight, or with the player above the marker, the enemy neither charges nor
                // eats; in sight, the lines below set both again.
                Charge (false);
                m_Anim.SetBool ("Eating", false);
                // The distance is tested against VisionX as a radius; VisionY is used only by the
                // gizmos.
                if (Vector3.Distance (playerPos, m_GroundCheck.position) <= VisionX) {
                    if (player.position.y <= Hight.position.y) {
                        Charge (true);                     
                        m_Anim.SetBool ("Eating", false);
                        // Within bite range, eating overrides the charge set just above and cuts
                        // the direction to a tenth, for example from 0.1 to 0.01.
                        if (Vector3.Distance (playerPos, m_GroundCheck.position) <= maxDistanceToAttack) {
                            m_Anim.SetBool ("Eating", true);
                            Charge (false);
                            direcionX = direcionX * .1f;
                        }
                    }
                }
            }
        }
    }

  public override void Destroy (Vector3 direction = new Vector3 ()) {
      // isDead ends the detector loop after its current wait.
      isDead = true;
      if (SoundManager.instance) {
          SoundManager.instance.RandomEffect (SoundHelper.Instance.EnemyScream);
      }

      dedpull.GetBody (gameObject);
      direcionX = 0;
      hip.GetComponent<Rigidbody2D> ().simulated = true;
      // The ragdoll is enabled only for bodies up to three levels below hip; deeper Rigidbody2D
      // children are not reached.
      for (int i = 0; i < hip.childCount; i++) {
          if (hip.GetChild (i).GetComponent<Rigidbody2D> ()) {
              RagdollEnabled (hip.GetChild (i), direction);
              for (int j = 0; j < hip.GetChild (i).childCount; j++) {
                  if (hip.GetChild (i).GetChild (j).GetComponent<Rigidbody2D> ()) {
                      RagdollEnabled (hip.GetChild (i).GetChild (j), direction);
                      for (int h = 0; h < hip.GetChild (i).GetChild (j).childCount; h++) {
                          if (hip.GetChild (i).GetChild (j).GetChild (h).GetComponent<Rigidbody2D> ()) {
                              RagdollEnabled (hip.GetChild (i).GetChild (j).GetChild (h), direction);
                          }
                      }
                  }
              }
          }
      }

        // The Animator and the root body are removed so they no longer drive the limbs.
        // CircleCollider2D must be present, while BoxCollider2D is optional.
        Destroy(GetComponent<Animator> ());
        Destroy(GetComponent<Rigidbody2D> ());
        if(GetComponent<BoxCollider2D>()){
        GetComponent<BoxCollider2D> ().enabled = false;
        }
        GetComponent<CircleCollider2D> ().enabled = false;
        // The event data reads stat before the Stats component is removed at the end.
        EventSystem.TriggerEvent<EnemyDestroyedEventData>(EventKey.EnemyDestroyed, new EnemyDestroyedEventData(stat.MaxExpPoint, stat.coins));
            EventSystem.TriggerEvent(EventKey.EnemyDestroyed);
        PoolObjects.Spawn(soul, transform.position, Random.Range(0f, 0.5f));
        Destroy(GetComponent<Enemy>());
        Destroy(GetComponent<Stats>());
  }

    /// <summary>
    /// The base eating and trigger behaviour is replaced with no-ops for this enemy.
    /// </summary>
    public override void Eating(bool eat){}
    public override void OnTriggerExit2D(Collider2D collider){}
    public override void OnTriggerEnter2D(Collider2D collider) {}

    void OnTriggerStay2D (Collider2D collider) {
    }
  
}
