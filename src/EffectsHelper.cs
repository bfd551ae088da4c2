/*
 * Runs smooth move and fade coroutines on UI images through a static instance set in Awake. The
 * returned Coroutine can be passed to BreakEffect to stop it early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EffectsHelper : MonoBehaviour
{
    static EffectsHelper instance;
    private void Awake() {
        instance = this;
    }

    public static Coroutine Move(Image img, Vector3 target, float time) {
        try
        {
            return instance.StartCoroutine(SmoothMovement(img, target, time));
        }
        catch (System.Exception)
        {
            return null;
        }
    }

    public static Coroutine SetTransparent(Image img, float start, float target, float time)
    {
        return instance.StartCoroutine(SmoothChange(img, start, target, time));
    }

    private static IEnumerator SmoothMovement(Image img, Vector3 target, float time)
    {
        Vector3 velocity = Vector3.zero;
       
         // A null image ends the coroutine without moving anything.
         if ( img )
         {
            // Stops once the image is within 0.05 units of the target.
            while (Vector2.Distance(img.rectTransform.anchoredPosition, target) > 0.05f)
            {
                // Here time is SmoothDamp's smoothing time, and velocity carries over between
                // frames; the Vector3 result becomes a Vector2 again, so z is dropped.
                img.rectTransform.anchoredPosition =  Vector3.SmoothDamp(
                                                        img.rectTransform.anchoredPosition,
                                                        target,
                                                        ref velocity,
                                                        time
                );
                yield return new WaitForEndOfFrame();
            }
         }
    }
    public static IEnumerator SmoothChange(Image img, float start, float target, float time)
    {
        // The alpha jumps to start first, then eases toward target until Mathf.Approximately
        // treats the two as equal.
        img.color = new Color(img.color.r, img.color.g, img.color.b, start);
        float velocity = 0f;

        while (!Mathf.Approximately(img.color.a, target))
        {
            yield return new WaitForEndOfFrame();
            Color color = img.color;
            color.a = Mathf.SmoothDamp(color.a, target, ref velocity, time);
            img.color = color;
        }
    }

    public static void BreakEffect(Coroutine cor) {
        // A reference check is used so the null that Move can return is ignored.
        if ( !object.ReferenceEquals(cor,null) ) {
            instance.StopCoroutine(cor);
        }
    }
}
