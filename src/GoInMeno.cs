/*
 * goMenu loads the scene at build index 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoInMeno : MonoBehaviour
{
	public void goMenu() {
		SceneManager.LoadScene(0);
	}
}
