/*
 * A behaviour with empty Start and Update.
 */
using UnityEngine;

public class InfinityPullOfDeayh : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
