/*
 * Spawns particle-effect prefabs and destroys each copy after its start lifetime multiplier in
 * seconds. The lazily found singleton logs an error when the scene holds none or more than one.
 * One Explosion overload plays every entry of effects at a position, one plays a single prefab at
 * a position, and one attaches it to a parent. The parented copy keeps its local pose, so it sits
 * at the parent's origin.
 */
using UnityEngine;

public class SpecialEffect3 : MonoBehaviour
{
    private static SpecialEffect3 _instance;

    public static SpecialEffect3 Instance
    {

        get

        {
            if (_instance == null)
            {
                // Check if it exists in the scene.
                _instance = FindObjectOfType(typeof(SpecialEffect3)) as SpecialEffect3;

                // Check if there is more than one instance
                if (FindObjectsOfType(typeof(SpecialEffect3)).Length > 1)
                {
                    Debug.LogError("SpecialEffect more than one");
                    return _instance;
                }

                if (_instance == null)
                    Debug.LogError("No SptcialEffects in the scene");

                return _instance;
            }

            return _instance;
        }
    }

    public ParticleSystem[] effects;

    public void Explosion(Vector3 pos)
    {
        for (int i = 0; i < effects.Length; i++)
        {
            Myinstantiate(effects[i], pos);
        }
    }

    public void Explosion(Vector3 pos, ParticleSystem paricle)
    {
        Myinstantiate(paricle, pos);
    }

    public void Explosion(Transform parent, ParticleSystem paricle)
    {
        Myinstantiate(paricle, parent);
    }

    private ParticleSystem Myinstantiate(ParticleSystem prefab, Vector3 pos)
    {
        ParticleSystem explosion = Instantiate(prefab, pos, Quaternion.identity);
        Destroy(explosion.gameObject, explosion.main.startLifetimeMultiplier);
        return explosion;
    }

    private ParticleSystem Myinstantiate(ParticleSystem prefab, Transform parent)
    {
        ParticleSystem explosion = Instantiate(prefab, parent, false);
        Destroy(explosion.gameObject, explosion.main.startLifetimeMultiplier);
        return explosion;
    }
}
