/*
 * Each frame, while this object has any children, sets every AudioSource under it to half pitch so
 * sounds parented here play slowed down.
 */
using UnityEngine;

public class OneShotPull : MonoBehaviour
{
    public int sound;
    void Start()
    {

    }

    void Update()
    {
        sound = transform.childCount;

        if (sound > 0)
        {
            SlowSound();
        }
    }

    void SlowSound()
    {
        AudioSource[] audioSource = transform.GetComponentsInChildren<AudioSource>();

        for (int i = 0; i < audioSource.Length; i++)
        {
            audioSource[i].pitch = 0.5f;
        }
    }
}
