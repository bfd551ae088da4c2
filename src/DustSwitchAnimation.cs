/*
 * Swaps the clip behind the "Dust" entry of dustObj's Animator. Start wraps the existing
 * controller in the override and assigns anim, and OnEnable assigns it again whenever the object
 * is re-enabled.
 */
using UnityEngine;

public class DustSwitchAnimation : MonoBehaviour {

    [SerializeField]
    GameObject dustObj;
    Animator animator;
    [SerializeField]
    AnimatorOverrideController animatorOverrideController;
    [SerializeField]
    AnimationClip anim;
    void Awake () {     
        
    }
    void Start()
    {
        animator = dustObj.GetComponent<Animator>();
        animatorOverrideController.runtimeAnimatorController = animator.runtimeAnimatorController;
        animator.runtimeAnimatorController = animatorOverrideController;
        animatorOverrideController["Dust"] = anim;
    }
    void OnEnable () {       
        animatorOverrideController["Dust"] = anim;
    }

    
    void Update () {
    }
}
