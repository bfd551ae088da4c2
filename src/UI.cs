/*
 * Acts as the in-level HUD controller. It hides the result panels on load, finds the spell buttons
 * and the boss health bar, and opens the pause, completion, game-over and colour panels. It reacts
 * to events: level completion shows the completion panel, game start hides the colour button, and
 * game over shows either the regular panel or the endless-level panel. Static members let other
 * code start spell cooldowns and show the boss bar through the last UI instance.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI : MonoBehaviour
{
    [SerializeField] private GameObject panelPause;
    [SerializeField] private GameObject panelLevelCompleted;
    [SerializeField] private GameObject panelGameOver;
    [SerializeField] private GameObject panelChangeColorBlood;

    [Header("Только для бесконеного уровня")]
    [SerializeField] private GameObject panelEndlessLevelOver;

    GameObject btnColorBlood;
    GameObject bossHealthbar;

    /// <summary>
    /// These are static so that Coldown can reach them without an instance; they are filled in
    /// Start by searching for objects by name.
    /// </summary>
    private static SpellButton Btn_Weapon_Spell;
    private static SpellButton Btn_Spell1;
    private static SpellButton Btn_Spell2;

    private static UI instance;

    private void Awake()
    {
		// The panels are hidden in Awake, so their own OnEnable logic only runs when they are
		// shown later.
		panelLevelCompleted.SetActive(false);
        panelGameOver.SetActive(false);
        instance = this;
    }

    private void Start()
    {
        Btn_Weapon_Spell = GameObject.Find("Btn_Weapon_Spell").GetComponent<SpellButton>();
        Btn_Spell1 = GameObject.Find("Btn_Spell1").GetComponent<SpellButton>();
        Btn_Spell2 = GameObject.Find("Btn_Spell2").GetComponent<SpellButton>();
        btnColorBlood = GameObject.Find("btn Change Color Blood");

        bossHealthbar = transform.Find("HUD").Find("Healthbar Boss").gameObject;
    }

    /// <summary>
    /// Each state name starts the cooldown on one button: "Weapon_Spell" on Btn_Weapon_Spell,
    /// "Spell2" on Btn_Spell1 and "Spell3" on Btn_Spell2. Any other name does nothing.
    /// </summary>
    public static void Coldown(string StateNamne)
    {
        if (StateNamne == "Weapon_Spell")
        {
            Btn_Weapon_Spell.ColDown();
        }
        if (StateNamne == "Spell2")
        {
            Btn_Spell1.ColDown();
        }
        if (StateNamne == "Spell3")
        {
            Btn_Spell2.ColDown();
        }
    }

    public void OnPause()
    {
        panelPause.SetActive(true);
    }
    
    void ShowPanelLevelCompleted()
    {
        panelLevelCompleted.SetActive(true);
    }

    public void ShowPanelChangeColorBlood()
    {
        Instantiate(panelChangeColorBlood, transform);
    }

    public void ShowPanelEndlessLevelOver()
    {
        Instantiate(panelEndlessLevelOver, transform);
    }

    /// <summary>
    /// This uses the instance set in Awake.
    /// </summary>
    public static void ShowBossHealthbar()
    {
        instance.bossHealthbar.SetActive(true);
    }

    private void HideBtnColorBlood()
    {
        btnColorBlood.SetActive(false);
    }

    private void OnEnable()
    {
        EventSystem.StartListening(EventKey.LevelCompleted, ShowPanelLevelCompleted);
        EventSystem.StartListening(EventKey.StartGame, HideBtnColorBlood);

        EventSystem.StartListening<string>(EventKey.GameOver, GameOver);
    }

    private void OnDisable()
    {
        EventSystem.StopListening(EventKey.LevelCompleted, ShowPanelLevelCompleted);
        EventSystem.StopListening(EventKey.StartGame, HideBtnColorBlood);

        EventSystem.StopListening<string>(EventKey.GameOver, GameOver);
    }

    private void Update()
    {
        // Pressing E raises LevelCompleted, which opens the completion panel through the listener.
        if (Input.GetKeyDown(KeyCode.E))
        {
            EventSystem.TriggerEvent(EventKey.LevelCompleted);
        }
    }

    private void GameOver(string message)
    {
        // Endless maps use their own panel instead of the regular game-over panel.
        if (!Map.IsInfinity())
        {
            panelGameOver.GetComponent<PanelGameOver>().Show(message);
        }
        else
        {
            panelEndlessLevelOver.SetActive(true);
        }
    }
}
