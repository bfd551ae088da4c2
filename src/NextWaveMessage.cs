/*
 * Shows the current wave number. Awake caches the NextWave child and its text in static fields, so
 * SayNextWave works only after an instance has woken; each call replays the animation.
 */
using TMPro;
using UnityEngine;

public class NextWaveMessage : MonoBehaviour {

    static GameObject mesageObj;
    static TextMeshProUGUI text;
    static string _NextWaveMessage;

    void Awake () {
        mesageObj = transform.Find ("NextWave").gameObject;
        text = mesageObj.GetComponentInChildren<TextMeshProUGUI> ();
    }
    public static void SayNextWave () {
        _NextWaveMessage = "Wave " + InfinitySpawnerController.currentWave;
        mesageObj.GetComponent<Animator> ().Play ("NextWaveMessage");
        text.text = _NextWaveMessage;
    }
}
