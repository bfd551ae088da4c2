/*
 * Removes its own game object 0.1 seconds after Start and exposes a damge value.
 */
using UnityEngine;

public class ExplosionScript : MonoBehaviour {

    public float damge = 1f;

    void Start () {
        Destroy(gameObject, 0.1f);
    }
}
