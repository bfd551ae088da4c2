/*
 * Holds the enemy scream and music clip arrays and exposes one scene instance. The instance is
 * looked up lazily on first access, logging an error when more than one or none exists.
 */
using UnityEngine;

public class SoundHelper : MonoBehaviour
{
    public AudioClip[] EnemyScream;
    public AudioClip[] Musics;

    static SoundHelper _instance;

    public static SoundHelper Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SoundHelper>();

                // Once an instance is cached, this duplicate check no longer runs.
                if (FindObjectsOfType(typeof(SoundHelper)).Length > 1)
                {
                    Debug.LogError("SoundHelper more than one");
                    return _instance;
                }

                if (_instance == null)
                {
                    Debug.LogError("No SoundHelper in the scene");
                }

                return _instance;
            }

            return _instance;
        }
    }
}
