/*
 * Melee weapon that passes kill experience from the EnemyDestroyed event to its item. In the
 * callback it gives AddExp, it either swaps the sprite and animator at once or runs a slow-motion
 * level-up sequence that takes over time scale, a Cinemachine camera and an overlay. Start caches
 * the scene objects and the baseline time scale that the sequence restores afterward. Update marks
 * the third attack clip as stunning, and the player-death event drops a loose copy of the weapon
 * sprite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using Items;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class ColdWeapon : Weapon
{
    /// <summary>
    /// Must be assigned before Start runs, because Start calls it to get the player's Animator.
    /// </summary>
    public Func<Player> GetPlayer;

    private GameObject effect;
    private GameObject hud;
    private ParticleSystem sparks;
    private Animator animatorPlayer;
    private float oldTimeScale;
    private float oldFixedDeltaTime;

   

    public override void Start()
    {
        base.Start();
        animatorPlayer = GetPlayer().GetComponent<Animator>();
           hud = GameObject.Find("HUD");            
        effect = GameObject.Find("Effect Evolution Weapon");

        // Without the effect object, sparks stays unset and AddWeaponExp takes the direct equip
        // path instead of PlayEffect.
        if (effect)
            sparks = effect.transform.GetChild(1).GetChild(1).GetComponent<ParticleSystem>();
        else
            Debug.Log("(-= WARNING!!! =-) - Не работает эффект эволюции так как не найден объект |[Effect Evolution Weapon]|");
        
        // This baseline is captured once, and PlayEffect returns to it at the end, so it must be
        // the normal speed at Start.
        oldTimeScale = Time.timeScale;
        oldFixedDeltaTime = Time.fixedDeltaTime;
    }

    private void AddWeaponExp(EnemyDestroyedEventData eded)
    {
        itemWeapon.AddExp(eded.expWeapon, w =>
        {
            if (!FinishingSystem.globalEpic)
            {
                if (effect)
                {
                    hud.SetActive(false);
                    StartCoroutine(PlayEffect(w));
                }
                else
                {
                    EquipmentPreset.EquipWeaponAnimator(w, GetPlayer());
                    // evolutionLvl is one-based here: level 1 picks sprites[0].
                    SetWeaponSprite(w.sprites[w.evolutionLvl - 1]);
                }
            }
        });
    }

    public void SetWeaponSprite(Sprite sprite)
        => transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = sprite;

    public Sprite GetWeaponSprite()
        =>  transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;

    private IEnumerator PlayEffect(Items.Weapon w)
    {
        int countIteration = 50;

        //enable effect
        effect.transform.position = new Vector3(0, 0, 0);

        CinemachineVirtualCameraBase cmvc = GameObject.Find("CM vcam2 Near Weapon").GetComponent<CinemachineVirtualCameraBase>();
        Time.timeScale = oldTimeScale;
        Time.fixedDeltaTime = oldFixedDeltaTime;

        Camera cam = Camera.main;

        GameObject txtLevelUp = effect.transform.GetChild(1).GetChild(0).GetChild(0).gameObject;
        Animator animatorTexts = txtLevelUp.GetComponent<Animator>();

        SpriteRenderer weaponRenderer = transform.GetChild(0).GetComponent<SpriteRenderer>();

        // Cinemachine makes the highest-priority camera live, so 11 here and 3 at the end switch
        // to and from the close-up camera.
        cmvc.m_Priority = 11;

        // With a baseline time scale of 1, each of the 50 frames removes 0.02. The guard below
        // skips the step that would reach zero, so time ends near 0.02 rather than stopped.
        var stepTimeScale = Time.timeScale / countIteration;
        var stepFixedDeltaTime = Time.fixedDeltaTime / countIteration;

        weaponRenderer.sortingOrder = 18;

        for (int i = 0; i < countIteration; i++)
        {
            //setin pos & rot
            effect.transform.GetChild(0).position = cam.transform.position;
            // Each frame, the effect's camera copies the main camera's pose and orthographic size
            // so the overlay lines up with the current view.
            effect.transform.GetChild(0).rotation = cam.transform.rotation;
            effect.transform.GetChild(0).GetComponent<Camera>().orthographicSize = cam.orthographicSize;

            // alpha txt ++++++
            Image bg = effect.transform.GetChild(1).GetChild(0).GetComponent<Image>();
            // Alpha rises by 0.015 per frame, or 0.75 over 50 frames; the fade-out loop removes
            // the same amount.
            bg.color += new Color(0, 0, 0, 0.015f);

            if (Time.timeScale - stepTimeScale > 0.000001f)
            {
                Time.timeScale -= stepTimeScale;
                Time.fixedDeltaTime -= stepFixedDeltaTime;
            }

            yield return null;
        }

         txtLevelUp.SetActive(true);

        //Ignore Time.Scale 
        var sm = sparks.main;
        // The multiplier offsets the hundredfold slowdown set next, so the sparks run at about
        // normal speed; it is taken back when time returns to normal below.
        sm.simulationSpeed *= 100f;

        Time.timeScale = oldTimeScale / 100;
        Time.fixedDeltaTime = oldFixedDeltaTime / 100;

        sparks.transform.position = transform.GetChild(0).position;
        sparks.transform.eulerAngles = transform.GetChild(0).rotation.eulerAngles;

        sparks.Play();

        // WaitForSeconds uses scaled time. At a scale of 0.01 this wait lasts about 0.01 real
        // seconds, and the 0.025 wait below lasts about 2.5.
        yield return new WaitForSeconds(0.0001f);

        SetWeaponSprite(w.sprites[w.evolutionLvl - 1]);

        yield return new WaitForSeconds(0.025f);

        animatorTexts.SetTrigger("Hide");

        for (int i = 0; i < countIteration; i++)
        {
            Image bg = effect.transform.GetChild(1).GetChild(0).GetComponent<Image>();
            bg.color -= new Color(0, 0, 0, 0.015f);

            yield return null;
        }

        cmvc.m_Priority = 3;

        hud.SetActive(true);

        txtLevelUp.SetActive(false);
        effect.transform.position = new Vector3(0, 888, 0);

        // This restores the Start baseline rather than the scale in effect before the sequence, so
        // the 0.8 second wait below runs at normal speed.
        Time.timeScale = oldTimeScale;
        Time.fixedDeltaTime = oldFixedDeltaTime;
        sm.simulationSpeed /= 100f;

        weaponRenderer.sortingOrder = 2;

        yield return new WaitForSeconds(0.8f);

        EquipmentPreset.EquipWeaponAnimator(w, GetPlayer());
    }

    void Update()
    {
        CheckAttack();
    }

    private void CheckAttack()
    {
        if (coll.enabled)
        {
            var animsAtack = animatorPlayer.GetCurrentAnimatorClipInfo(0);
            if (animsAtack.Length > 0)
            {
                // IndexOf must be greater than zero, so a clip name that begins with "Atack_3"
                // returns 0 and takes the else branch. A match while enableStunningAttack is off
                // leaves stunningAttack unchanged.
                if (animsAtack[0].clip.name.IndexOf("Atack_3") > 0)
                {
                    if (FinishingSystem.enableStunningAttack)
                    {
                        stunningAttack = true;
                    }
                }
                else
                {
                    stunningAttack = false;
                }
            }
        }
    }

    private void OnEnable()
    {
        // These subscriptions are paired with OnDisable, so a disabled weapon receives neither
        // event.
        EventSystem.StartListening<EnemyDestroyedEventData>(EventKey.EnemyDestroyed, AddWeaponExp);
        EventSystem.StartListening(EventKey.PlayerDestroy, OnPlayerDestroy);
    }

    private void OnDisable()
    {
        EventSystem.StopListening<EnemyDestroyedEventData>(EventKey.EnemyDestroyed, AddWeaponExp);
        EventSystem.StopListening(EventKey.PlayerDestroy, OnPlayerDestroy);
    }

    private void OnPlayerDestroy()
    {
        gameObject.GetComponent<BoxCollider2D>().enabled = false;

        // The drop copy is taken from the fourth child only when exactly four children exist. Its
        // sprite is read before SetWeaponSprite clears the held one below.
        if (transform.childCount == 4)
        {
            var weapon = transform.GetChild(3).gameObject;
            weapon.SetActive(true);
            weapon.transform.parent = null;
            weapon.GetComponent<SpriteRenderer>().sprite = GetWeaponSprite();
        }

        SetWeaponSprite(null);
    }
}
