/*
 * Calls DamageHelper.ClearDamaged whenever the Animator leaves a state that carries this
 * behaviour.
 */
using UnityEngine;

public class AnimationStateTracker : StateMachineBehaviour {
    
  public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        DamageHelper.ClearDamaged();
    }
}
