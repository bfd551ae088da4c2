/*
 * Flies a sprite from its spawn point to the scene's ColdWeapon along two curves. OnEnable builds
 * the x curve and a y curve with random offsets. Update runs t from 1 down to 0, keeping each
 * curve's start pinned to the moving target, then fades the sprite and hides the object.
 */
using UnityEngine;

public class Spirit : MonoBehaviour
{
    [SerializeField] private AnimationCurve ax;
    [SerializeField] private AnimationCurve ay;

    [SerializeField]private float[] timeKeys;
    [SerializeField] private float[] valueKeys;
    [SerializeField] private float[] timeKeys2;
    [SerializeField] private float[] valueKeys2;
    private float dist, t, speed;

    Transform target;

    void OnEnable()
    {
        t = 1f;
        ax.keys = new Keyframe[0];
        ay.keys = new Keyframe[0];

        GetComponent<SpriteRenderer>().color += new Color(0, 0, 0, 1);

        target = FindObjectOfType<ColdWeapon>().transform;

        dist = Vector3.Distance(target.position, transform.position);
        // The trip takes about dist/11 seconds, so at distance 5.5 it lasts about 0.5 s.
        speed = 11f / dist;

        ax.AddKey(0f, target.position.x);
        ax.AddKey(1f, transform.position.x);

        float[] values = valueKeys;
        // Random.Range excludes the upper bound, so values 0 to 4 of 0 to 7 pick the second offset
        // set, 5 times in 8.
        if (Random.Range(0,8) < 5)
        {
            values = valueKeys2;
        }

        for (int i = 0; i < timeKeys.Length; i++)
        {
            float value = Mathf.Lerp(target.position.y, transform.position.y, timeKeys[i]) + values[i];
            value += Random.Range(-0.8f, 0.8f);
            ay.AddKey(new Keyframe(timeKeys[i], value));
        }
    }
    
    void Update()
    {
        if (t < 0.1f)
        {
            GetComponent<SpriteRenderer>().color -= new Color(0, 0, 0, .05f);
            Invoke("Hide", .3f);
        }

        // Key 0 is moved every frame so the path ends at the target's current position.
        ax.MoveKey(0, new Keyframe(0, target.position.x));
        ay.MoveKey(0, new Keyframe(0, target.position.y));


        t -= speed * Time.deltaTime;
        transform.position = new Vector3( ax.Evaluate(t), ay.Evaluate(t));
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
