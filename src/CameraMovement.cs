/*
 * Pans the object sideways at 10 units per second while an arrow key is held; holding both keys
 * cancels out.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour {
    void Start()
    {
        
    }
    void Update() {
        if (Input.GetKey(KeyCode.LeftArrow))
            transform.position -= new Vector3(10f * Time.deltaTime, 0, 0);
        if (Input.GetKey(KeyCode.RightArrow))
            transform.position += new Vector3(10f * Time.deltaTime, 0, 0);
    }
}
