/*
 * Links a UI slider to the SoundManager's volume, starting from the saved main volume.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundSlider : MonoBehaviour
{
    SoundManager soundManager;

    Slider slider;

    void Start()
    {
        soundManager = FindObjectOfType<SoundManager>();

        slider = GetComponent<Slider>();

        // The manager is found before this assignment, because setting the value can fire the
        // change handler.
        slider.value = SoundManager.mainVolume;
    }

    public void OnValueChanged()
    {
        if (soundManager)
        {
            soundManager.VolumeController(slider.value);
        }
        else
        {
            Debug.Log("Нет - [SoundManager] !!!");
        }
    }
}
