/*
 * Drives one level's lifetime. Awake loads saves, records the normal time scale and starts
 * AlterUpdate, which checks every 0.5 seconds whether the enemies are gone. On timed levels Update
 * counts the timer down: reaching zero shows Defeat and raises GameOver, while clearing every
 * enemy raises LevelCompleted. On infinity levels the timer counts up, and each cleared wave
 * schedules NextWave, which fires the event InfinitySpawnerController listens for. Static fields
 * hold the level's counters and state shared with other classes such as Player, and each new Map
 * overwrites instance.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Map : MonoBehaviour
{
    /// <summary>
    /// Maps per location, used to flatten a (location, number) pair into one save-array index.
    /// </summary>
    public readonly static int countMapsOnLocation = 8;

    [SerializeField]
    [Header("--  Уровень Бесконечный???   --")]
    private bool isInfinity;

    [HideInInspector]
    public GameTime2 timer;
    private Text Timer;

    [Header("--    Продолжительноость Уровня   --")]
    public int minute;
    public int second;

    [SerializeField]
    [Header("--    Номер локации и Номер Карты  --")]
    [Header("--_________________________--")]
    public int location;
    [SerializeField]
    public int number;

    [Header("-- Бонус за уровень --")]
    [SerializeField]
    private int BonusExp;

    [Space(8)]
    public static int Location;
    public static bool lvlActive;
    public static int coinsOnMap;
    /// <summary>
    /// Reward added on each cleared endless wave after the first.
    /// </summary>
    public static int fearterOnMap;
    public static int bonus_exp;
    public static int expOnMap;
    public static float normalTimeScale;
    public static float normalFixedDeltaTime;
    [HideInInspector]
    public static bool isFinished;
    public static Map instance;
    Coroutine nextwave;

    void Awake()
    {
        SaveController.LoadData();
        instance = this;

        // Captured before any slow motion runs, so Player can restore these exact values
        // afterwards.
        normalTimeScale = Time.timeScale;
        normalFixedDeltaTime = Time.fixedDeltaTime;

        lvlActive = true;

        if (isInfinity)
        {
            // Endless levels are always treated as location 1, whatever the inspector says.
            Location = location = 1;

            StartCoroutine(AlterUpdate());

        }
        else
        {
            SaveController.LoadData();
            // Looked up by flattened index, so location and number must already be set on this
            // object.
            isFinished = SaveController.completedMaps[GetMapIndex()];
            bonus_exp = BonusExp;
            Location = location;
            StartCoroutine(AlterUpdate());
        }
    }

    public int GetMapIndex()
    {
        // One-based location and number map to a zero-based index, for example location 2, map 3
        // gives 8 * 1 + 3 - 1 = 10. The number is read from the static instance.
        return countMapsOnLocation * (location-1) + instance.number - 1;
    }

    void Start()
    {
        Timer = GameObject.Find("TimerObject").GetComponent<Text>();

        if (isInfinity)
        {
            timer = new GameTime2();
        }
        else
        {
            timer = new GameTime2
            {
                Second = second,
                Minute = minute,
                Millisecond = 100
            };
        }
    }

    void OnEnable()
    {
        // Counters restart whenever the map is enabled, so rewards never carry over from a
        // previous level.
        coinsOnMap = 0;
        expOnMap = 0;
        fearterOnMap = 0;
    }

    void Defeat()
    {
        Timer.text = "Defeat";
    }

    public void OpenNextMap()
    {

        if (!isInfinity)
        {
            // Same flattening as GetMapIndex. The next index is one past it, and the last map
            // unlocks nothing because of the length check.
            int currentMapIndex = number - 1;
            currentMapIndex += (location - 1)*countMapsOnLocation;
            int nextMapIndex = currentMapIndex + 1;
            try
            {
                if (nextMapIndex < SaveController.accessToMaps.Length)
                {
                    SaveController.accessToMaps[nextMapIndex] = true;
                    SaveController.SaveData();
                }
            }
            catch (System.Exception)
            {
            }

        }

    }

    void Update()
    {
        if (Map.lvlActive)
        {
            if (isInfinity)
            {
                if (Time.timeScale > 0)
                {
                    // Dividing by timeScale turns scaled delta back into real time, so slow motion
                    // does not slow the clock. The timeScale > 0 guard also avoids division by
                    // zero while paused.
                    timer.AddTime(Time.deltaTime / Time.timeScale);
                    Timer.text = timer.FormattedTime();
                }
            }
            else
            {
                if (Time.timeScale > 0)
                {
                    timer.DeleteTime(Time.deltaTime / Time.timeScale);
                    Timer.text = timer.FormattedTime();
                }
                // Clearing lvlActive stops both Update and AlterUpdate from repeating this, so
                // Defeat and GameOver are scheduled only once.
                if ((timer.Minute == 0) && (timer.Second == 0) && (timer.Millisecond == 0))
                {
                    Invoke("Defeat", 1.0f);
                    lvlActive = false;
                    Invoke("GameOver", 2.0f);
                }
            }
        }
    }

    IEnumerator AlterUpdate()
    {
        while (lvlActive)
        {
            // Проверка - все ли враги уничтожены?
            yield return new WaitForSeconds(0.5f);
            if (!isInfinity)
            {
                // A timed level ends only when the spawner has nothing left to release and
                // Battleground has no live children.
                if ((NewSpawnerController.AllCurrentEnemies == 0) &&
                     (Battleground.instance.transform.childCount == 0))
                {
                    Invoke("LevelCompleted", 1.0f);
                    lvlActive = false;
                }
            }
            else
            {
                // This check repeats every 0.5 seconds while NextWave waits 2.5 seconds, so the
                // nextwave handle keeps a second wave from being scheduled in the meantime.
                if ((InfinitySpawnerController.instance.AllCurrentEnemies == 0) && (Battleground.Child == 0))
                    if (nextwave == null)
                    {
                        nextwave = StartCoroutine(NextWave(2.0f));

                        // с первой волной опыт не нужно начислять
                        if (!InfinitySpawnerController.startEndlessMap)
                        {
                            // Skipped for the very first wave, because startEndlessMap stays true
                            // until NextWave has fired once.
                            fearterOnMap += 3;

                        }
                    }
            }
        }
    }

    /// <summary>
    /// Shows the wave message after t seconds, then fires NextWave half a second later and clears
    /// the handle so the next empty field can schedule again.
    /// </summary>
    IEnumerator NextWave(float t)
    {
        yield return new WaitForSeconds(t);
        NextWaveMessage.SayNextWave();
        yield return new WaitForSeconds(0.5f);
        EventSystem.TriggerEvent(EventKey.NextWave);
        InfinitySpawnerController.startEndlessMap = false;
        nextwave = null;
    }

    void LevelCompleted()
    {
        EventSystem.TriggerEvent(EventKey.LevelCompleted);
    }

    void GameOver()
    {
        EventSystem.TriggerEvent(EventKey.GameOver);
        // Raised twice: once without data and once with the reason text.
        EventSystem.TriggerEvent<string>(EventKey.GameOver, "TIME OVER");
    }

    public static bool IsInfinity(){

        // Reads the last Map to wake, so it needs a Map in the scene.
        return instance.isInfinity;

    }
}
