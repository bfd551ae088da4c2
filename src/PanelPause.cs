/*
 * Pauses play by hiding the touch controls, fading in the panel and its buttons, and freezing time
 * after a short delay so the fades can finish. Resume restores the map's normal time settings and
 * sound, fades the panel out and deactivates it after the same delay. Restart puts back the time
 * settings saved when the panel opened before it reloads the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PanelPause: MonoBehaviour
{
    private Image mainPanel;
    [SerializeField] private Image holderButtons;

    [SerializeField] private GameObject joystick;
    [SerializeField] private GameObject btnAttack;

    private float oldTime;
    private float oldFixedTime;

    private void OnEnable()
    {
        mainPanel = GetComponent<Image>();
        joystick.SetActive(false);
        btnAttack.SetActive(false);

        EffectsHelper.SetTransparent(mainPanel, 0.00f, 0.63f, 0.039f);
        EffectsHelper.SetTransparent(holderButtons, 0.00f, 1.00f, 0.05f);

        // These values are saved before the delayed freeze sets them to zero, and Restart uses
        // them.
        oldTime = Time.timeScale;
        oldFixedTime = Time.fixedDeltaTime;

        // Time stops after 0.21 s so the fade-in can run first.
        StartCoroutine(Delay(delegate
        {
            Time.timeScale = 0;
            Time.fixedDeltaTime = 0;

            if (SoundManager.instance)
            {
                SoundManager.instance.StopSoundEffect();
            }
        }));
    }

    public void Resume()
    {
        // Time is restored before the delayed deactivation, because WaitForSeconds uses scaled
        // time and would never finish at time scale 0. A freeze still pending is dropped.
        StopAllCoroutines();
        Time.timeScale = Map.normalTimeScale;   //Работает на Map'e когда не колдуют
        Time.fixedDeltaTime = Map.normalFixedDeltaTime;

        if (SoundManager.instance)
        {
            SoundManager.instance.SoundSlowmo(1.0f);
        }

        joystick.SetActive(true);
        btnAttack.SetActive(true);

        EffectsHelper.SetTransparent(mainPanel, 0.63f, 0.00f, 0.05f);
        EffectsHelper.SetTransparent(holderButtons, 1.00f, 0.00f, 0.05f);

        StartCoroutine(Delay(delegate
        {
            gameObject.SetActive(false);
        }));
    }

    //Задержка эффектов
    delegate void Operation();
    /// <summary>
    /// Runs op after 0.21 s of scaled time.
    /// </summary>
    System.Collections.IEnumerator Delay (Operation op)
    {
        yield return new WaitForSeconds(0.21f);
        op();
    }

    public void Restart()
    {
        Time.timeScale = oldTime;
        Time.fixedDeltaTime = oldFixedTime;

        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void LoadMenu()
    {
        SceneManager.LoadScene("Menu");
        MainMenu.startState = "Maps";
    }
}
