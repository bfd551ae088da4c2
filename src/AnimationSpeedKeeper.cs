/*
 * Sets the animator speed to the inverse of the time scale every frame, so at a time scale of 0.5
 * the speed is 2 and animations keep their real-time pace.
 */
using UnityEngine;

public class AnimationSpeedKeeper : MonoBehaviour
{
    private Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        animator.speed = 1/ Time.timeScale;
    }
}
