/*
 * Runs cinematic finishing moves and counts rage points. Each EnemyDestroyed event raises
 * ragePoint up to countSoulToRage, and reaching that cap sets enableStunningAttack. FinishHim
 * clears stunned marks, looks up an animator pair for the player and enemy, and puts every enemy
 * to sleep. It then frames both fighters with the cinematic camera, places them a set distance
 * apart facing each other, swaps their animator controllers, and installs per-frame delegates that
 * keep the finishing render on the main camera and apply slow motion. EndFinishing undoes all of
 * this. Almost all state is static and is filled in Start, so Start must run before either call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;

public class FinishingSystem : MonoBehaviour
{
    /// <summary>
    /// A named group of animator pairs; GetAnimators picks a group when its name occurs anywhere in
    /// the player's animatorName.
    /// </summary>
    [System.Serializable]
    public struct FinishingAnimators
    {
        public String name;
        public List<AnimatorsPair> pairsAnimators;
    }

    /// <summary>
    /// Holds the controllers swapped onto the player and the enemy, the horizontal gap placed
    /// between them, and the enemy types this pair applies to; a default instance with null
    /// controllers means no match.
    /// </summary>
    [System.Serializable]
    public struct AnimatorsPair
    {
        public RuntimeAnimatorController playerAnimator;
        public RuntimeAnimatorController enemyAnimator;
        public float distanceToEnemy;
        public Wrag[] enemyTypes;
    }


    [SerializeField]
    public int countSoulToRage;
    [SerializeField]
    private List<FinishingAnimators> finishingAnimators;
    [SerializeField, Range(0.1f, 0.8f)] private float timeScale = 0.8f;
    private Wrag enemyTypes;
    /// <summary>
    /// Runs from 0 to countSoulToRage and is reset to 0 by Start and by EndFinishing.
    /// </summary>
    public static int ragePoint;
    public static List<Enemy> stunnedEnemies = new List<Enemy>();
    public static bool globalEpic;
    public static bool enableStunningAttack;

    private static float oldTimeScale;
    private static float oldFixedTime;
    private static GameObject finishingRender;
    private static Camera main;
    private static Camera cameraFinishingRender;
    private static FinishingSystem instance;
    private static Player player;
    private static GameObject targetGroup;
    private static GameObject HUD;
    private static CinemachineTargetGroup.Target[] targets;
    private static CinemachineVirtualCameraBase vcam;
    private static CinemachineVirtualCameraBase vcamNoise;
    private static RuntimeAnimatorController oldPlayerAnimator;
    /// <summary>
    /// Ratio of time scale to fixed step taken in Start, used so that slow motion scales the
    /// physics step by the same factor.
    /// </summary>
    private float divAmount;
    /// <summary>
    /// These are no-ops by default; FinishHim swaps in real bodies, EndFinishing puts the no-ops
    /// back, and Update calls both every frame.
    /// </summary>
    private static Action updateRenderPosition = () => { };
    private static Action timeScaleHandler = () => { };


    void Start()
    {
        finishingRender = GameObject.Find("Finishing Render");
        HUD = GameObject.Find("HUD");
        targetGroup = GameObject.Find("Target Group");
        vcam = GameObject.Find("CM vcam2 Near Cinematic")
        .GetComponent<CinemachineVirtualCameraBase>();
        vcamNoise = GameObject.Find("CM vcam2 Noise")
       .GetComponent<CinemachineVirtualCameraBase>();
        cameraFinishingRender = finishingRender
        .transform
        .Find("Camera")
        .GetComponent<Camera>();
        if (!finishingRender)
        {
            Debug.LogError("Где блять - [Finishing Render] ???");
        }

        player = GetComponent<Player>();
        main = Camera.main;
        instance = this;
        enableStunningAttack = false;
        finishingRender.SetActive(false);
        // For example, a time scale of 0.8 with a fixed step of 0.02 gives 40, so at a time scale
        // of 0.4 the step becomes 0.01.
        divAmount = Time.timeScale / Time.fixedDeltaTime;
        FinishingSystem.ragePoint = 0;
    }

    private void Update()
    {
        updateRenderPosition();
        timeScaleHandler();
    }

    public static void FinishHim(Enemy enemy)
    {
        // Drops every stunned mark before the finish starts, so only the chosen enemy takes part.
        ClearStunned();

        oldTimeScale = Time.timeScale;
        oldFixedTime = Time.fixedDeltaTime;
        oldPlayerAnimator = player.GetComponent<Animator>().runtimeAnimatorController;

        AnimatorsPair finishingData = GetAnimators(enemy);

        // A default pair means no group and type matched, so the finish is ended at once through
        // the normal clean-up path.
        if (!finishingData.playerAnimator)
        {
            Debug.Log("-=| НЕТ АНИМАТОРОВ! |=-");
            instance.EndFinishing();
            return;
        }

        foreach (var collider in enemy.collidersPart)
        {
            collider.attachedRigidbody.simulated = true;
        }

        // Every enemy is put to sleep, the target included; the target's own animator is swapped
        // afterwards.
        var list = FindObjectsOfType<Enemy>();
        foreach (var item in list)
        {
            item.Sleep();
        }

        targets = targetGroup.GetComponent<CinemachineTargetGroup>().m_Targets;
        // The group is rebuilt with exactly two members, the player and the enemy, each with
        // weight 1 and radius 4.1.
        targets = new CinemachineTargetGroup.Target[2];
        targets[0].target = player.transform;
        targets[0].weight = 1;
        targets[0].radius = 4.1f;
        targets[1].target = enemy.transform;
        targets[1].weight = 1;
        targets[1].radius = 4.1f;
        targetGroup.GetComponent<CinemachineTargetGroup>().m_Targets = targets;

        // Priority 15 lifts this camera above the value of 9 that EndFinishing restores, so
        // Cinemachine switches to it.
        vcam.m_Priority = 15;

        // зададимся вопросом - с какой стороны?
        float sign = (Mathf.Sign(player.transform.position.x - enemy.transform.position.x));

        player.transform.position = enemy.transform.position
                + new Vector3(sign * finishingData.distanceToEnemy, 0, 0);

        Vector3 faceToLeft = new Vector3(0, 0, 0);
        Vector3 faceToRight = new Vector3(0, 180, 0);
        // Rotation (0,0,0) counts as facing left and (0,180,0) as facing right; when the player
        // faces the wrong way, both fighters are flipped together.
        if (sign < 0 && player.transform.eulerAngles != faceToLeft)
        {
            player.Flip();
            enemy.Flip();
        }
        if (sign > 0 && player.transform.eulerAngles != faceToRight)
        {
            player.Flip();
            enemy.Flip();
        }

        // A second check makes the enemy face the player's side whatever the flips above did.
        if (sign > 0 && !enemy.IsRightFace())
        {
            enemy.Flip();
        }
        else if (sign < 0 && enemy.IsRightFace())
        {
            enemy.Flip();
        }
        player.Action = false;
        player.ForbidMove();
        player.GetComponent<Animator>().runtimeAnimatorController
             = finishingData.playerAnimator;

        // Root motion lets the finishing animation itself move the enemy.
        enemy.GetComponent<Animator>().applyRootMotion = true;
        enemy.GetComponent<Animator>().runtimeAnimatorController
            = finishingData.enemyAnimator;

        enemy.MoveToFinishingLayer();
        DamageHelper.AddDamaged(enemy);

        finishingRender.SetActive(true);
        HUD.SetActive(false);

        // Each frame the finishing render copies the main camera's position, rotation and
        // orthographic size, so its overlay stays aligned.
        updateRenderPosition = () =>
        {
            finishingRender.transform.position = main.transform.position;
            finishingRender.transform.localRotation = main.transform.localRotation;
            cameraFinishingRender.orthographicSize = main.orthographicSize;
        };

        // Slow motion is applied again every frame for as long as the finish runs.
        timeScaleHandler = () =>
        {
            Time.timeScale = instance.timeScale;
            Time.fixedDeltaTime = instance.timeScale / instance.divAmount;
        };

        globalEpic = true;
        instance.StartExecution(enemy);

        instance.StartCoroutine(CheckPosEnemy(enemy, finishingData));
    }

    private static IEnumerator CheckPosEnemy(Enemy enemy, AnimatorsPair finishingData)
    {
        // WaitForSeconds counts scaled time, so at a time scale of 0.8 this waits about 0.375 real
        // seconds before placing the player against the enemy's position again.
        yield return new WaitForSeconds(0.3f);

        // зададимся вопросом - с какой стороны?
        float sign = (Mathf.Sign(player.transform.position.x - enemy.transform.position.x));

        player.transform.position = enemy.transform.position
                + new Vector3(sign * finishingData.distanceToEnemy, 0, 0);
    }

    /// <summary>
    /// Priority 16 puts the noise camera above the cinematic one at 15, and after the given number
    /// of scaled seconds it drops back to 9.
    /// </summary>
    public void SwitchNoiseCamera(float time)
    {
        vcamNoise.m_Priority = 16;
        // Invoke finds the method by name, so renaming ReturnFinishingVcam stops the camera from
        // switching back.
        Invoke("ReturnFinishingVcam", time);
    }
    public void ReturnFinishingVcam()
    {
        vcamNoise.m_Priority = 9;
    }

    /// <summary>
    /// Resets rage and the stunning flag, restores the HUD, the camera, the player's controller and
    /// normal time, clears stunningAttack on every weapon, wakes all enemies, and publishes the
    /// rage change.
    /// </summary>
    public void EndFinishing()
    {
        vcam.m_Priority = 9;
        ragePoint = 0;
        finishingRender.SetActive(false);
        globalEpic = false;
        enableStunningAttack = false;
        HUD.SetActive(true);

        player.GetComponent<Animator>().runtimeAnimatorController =
        oldPlayerAnimator;

        updateRenderPosition = () => { };
        timeScaleHandler = () => { };

        foreach (var item in FindObjectsOfType<Weapon>())
        {
            item.stunningAttack = false;
        }

        foreach (var enemy in FindObjectsOfType<Enemy>())
        {
            enemy.WakeUp();
        }
        EventSystem.TriggerEvent(EventKey.UpdateRagePoint);
        Time.timeScale = Map.normalTimeScale;
        Time.fixedDeltaTime = Map.normalFixedDeltaTime;
    }

    private void StartExecution(Enemy enemy)
    {
    }

    public static int GetCountStunned()
    {
        return stunnedEnemies.Count;
    }

    /// <summary>
    /// Adds without checking for duplicates; RemoveStunned removes only the first occurrence.
    /// </summary>
    public static void AddStunned(Enemy enemy)
    {
        stunnedEnemies.Add(enemy);
    }

    public static void RemoveStunned(Enemy enemy)
    {
        stunnedEnemies.Remove(enemy);
    }

    /// <summary>
    /// Clears the stunned flag and removes each enemy's child named "Stunned Label(Clone)" before
    /// emptying the list.
    /// </summary>
    public static void ClearStunned()
    {
        foreach (var item in stunnedEnemies)
        {
            item.isStunned = false;
            Transform stun = item.transform.Find("Stunned Label(Clone)");
            if (stun)
            {
                Destroy(stun.gameObject);
            }
        }
        stunnedEnemies.Clear();
    }

    /// <summary>
    /// With countSoulToRage 3, kills take the count 0→1→2 with the flag false and 2→3 with the flag
    /// true; further kills change nothing and publish no event.
    /// </summary>
    private void OnDestroyEnemy()
    {
        if (ragePoint < countSoulToRage)
        {
            ragePoint++;

            if (ragePoint >= countSoulToRage)
            {
                enableStunningAttack = true;
            }
            else
            {
                enableStunningAttack = false;
            }
            EventSystem.TriggerEvent(EventKey.UpdateRagePoint);
        }

    }

    /// <summary>
    /// Returns the first pair from the first name-matching group that lists the enemy's type; later
    /// groups are never searched once a pair is found.
    /// </summary>
    public static AnimatorsPair GetAnimators(Enemy enemy)
    {
        foreach (var item in instance.finishingAnimators)
        {
            if (player.animatorName.IndexOf(item.name) >= 0)
            {
                foreach (var animatorPair in item.pairsAnimators)
                {
                    var enemyType = enemy.GetEnemyType();
                    foreach (var type in animatorPair.enemyTypes)
                    {
                        if (type == enemyType)
                        {
                            return animatorPair;
                        }
                    }
                }
            }
        }

        return new AnimatorsPair();
    }


    /// <summary>
    /// Subscribes in OnEnable, which runs before Start, so the event bus component must already be
    /// in the scene.
    /// </summary>
    private void OnEnable()
    {
        EventSystem.StartListening(EventKey.EnemyDestroyed, OnDestroyEnemy);
    }

    private void OnDisable()
    {
        EventSystem.StopListening(EventKey.EnemyDestroyed, OnDestroyEnemy);
    }
}
