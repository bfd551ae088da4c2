/*
 * Sets the time scale to 0.8 and the fixed step to 0.02 in Start and again on disable. While
 * enableTimeScale is set, Update overwrites the time scale with time every frame and leaves the
 * fixed step unchanged.
 */
using UnityEngine;

public class TimeScaleHelper : MonoBehaviour
{
    [SerializeField] private float time;
    public bool enableTimeScale;
    private void Start()
    {
        Time.timeScale = 0.8f;
        Time.fixedDeltaTime = 0.02f;
    }

    private void Update()
    {
        if (this.enableTimeScale)
        {
            Time.timeScale = this.time;
        }
    }

    private void OnDisable() {
        
        Time.timeScale = 0.8f;
        Time.fixedDeltaTime = 0.02f;
    }
}
