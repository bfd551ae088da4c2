/*
 * Fires the "Go" trigger on every assigned animator and, one frame later, enables the time-scale
 * helper. The intro variant also runs Launch and then deactivates this object 0.3 seconds
 * afterwards.
 */
using UnityEngine;
using System.Collections;

public class AnimationsLauncher : MonoBehaviour
{
    [SerializeField]
    Animator[] animators;

    [SerializeField]
    TimeScaleHelper timeScaleHelper;

    public void Launch()
    {
        foreach (Animator anim in animators)
        {
            anim.SetTrigger("Go");
        }

        StartCoroutine(Delay());
    }

    IEnumerator Delay()
    {
        yield return null;
        timeScaleHelper.enableTimeScale = true;
    }

    public void DisableIntro()
    {
        Launch();
        Invoke("Disable", 0.3f);
    }

    void Disable()
    {
        gameObject.SetActive(false);  
    }
}
