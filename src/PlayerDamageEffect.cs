/*
 * Triggers the "On" animation each time the player takes damage, and the damage value is not used.
 */
using UnityEngine;

public class PlayerDamageEffect: MonoBehaviour
{
    private Animator animator;

    private void EffectOn (float any)
    {
        animator.SetTrigger("On");
    }

    private void OnEnable()
    {
        // The animator is fetched before the component subscribes, so the handler always has it.
        animator = GetComponent<Animator>();
        EventSystem.StartListening<float>(EventKey.DamageOnPlayer, EffectOn);
    }

    private void OnDisable()
    {
        EventSystem.StopListening<float>(EventKey.DamageOnPlayer, EffectOn);
    }
}
