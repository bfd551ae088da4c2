/*
 * Switches its object off in Awake and then removes itself, so the object starts the scene
 * inactive.
 */
using UnityEngine;

//предварительное отключение объекта
public class FitterEnableGameobjekt : MonoBehaviour {

	// Use this for initialization
	void Awake () {

        this.gameObject.SetActive(false);
        Destroy(this);
    }
}
