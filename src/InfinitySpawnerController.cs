/*
 * Runs endless-mode waves: each NextWave event starts a coroutine that takes the next QueueEnamies
 * entry, scales its enemy power and spawns its enemies round-robin across the child
 * InfinitySpawner components, one every 0.3 seconds. Awake restores the saved wave number and
 * keeps one static instance. Start collects the spawners, so a wave cannot begin before Start has
 * run. AllCurrentEnemies is both the loop's remaining count and public state that Map polls.
 * Nothing in this class lowers it, so a wave's spawn loop ends only when other code brings it to
 * zero.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class InfinitySpawnerController : MonoBehaviour
{
    /// <summary>
    /// Set by the first controller to wake. A later duplicate destroys its own GameObject.
    /// </summary>
    public static InfinitySpawnerController instance;

    [System.Serializable]
    public struct Queue
    {
        [Header("--    Следующая волна    --")]
        public int countEnamies;
        public float the_power_of_the_enemy;
        public Wrag[] enemyTypes;
    }

    private int waveIndex;
    /// <summary>
    /// Filled in Start with every InfinitySpawner at any depth under this object. Spawn order
    /// follows this array.
    /// </summary>
    private InfinitySpawner[] Spawners;


    [SerializeField]
    int AllEnemies;

    [SerializeField]
    int spawnerCount;
    [HideInInspector]
    public int AllCurrentEnemies;

    [Header("--    Настройка Волн    --")]
    public List<Queue> QueueEnamies = new List<Queue>();
    public static int currentWave;
    public static bool startEndlessMap = true;

    [Header("--   Информация  --")]
    [SerializeField]
    private float WavePower = 1f;


    private void Awake()
    {
        if (PlayerPrefs.HasKey("CurrentWave"))
        {
            currentWave = PlayerPrefs.GetInt("CurrentWave");
        }
        else
        {
            currentWave = 1;
        }

        // Counts direct children only, whereas Spawners counts spawner components at any depth.
        spawnerCount = gameObject.transform.childCount;

        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        // Reset on every load so Map withholds the reward for the first cleared wave until
        // NextWave has run once.
        startEndlessMap = true;
    }

    // Use this for initialization
    void Start()
    {
        Spawners = GetComponentsInChildren<InfinitySpawner>();
    }

    // При окончании волны
    IEnumerator NextWave()
    {
        // Saved before currentWave is incremented at the end, so the stored value is the number of
        // the wave now being played.
        PlayerPrefs.SetInt("CurrentWave", currentWave);

        // After the last entry the queue starts again from the first entry with more power. With
        // base power 2, the second pass spawns at 3 and the third at 4.5.
        if (waveIndex == QueueEnamies.Count)
        {
            WavePower *= 1.50f;
            waveIndex = 0;
        }

        Queue q = QueueEnamies[waveIndex];
        AllEnemies = q.countEnamies;
        Wrag[] enemy = q.enemyTypes;
        AllCurrentEnemies = AllEnemies;

        // Power passed to every spawned enemy of this wave: the entry's own multiplier times the
        // cycle multiplier.
        float power = QueueEnamies[waveIndex].the_power_of_the_enemy * WavePower;
        print("Power a enemies =x" + power);

        int CountEnemyForOneSpawner = AllEnemies / spawnerCount;
        int freeEnemy = AllEnemies % spawnerCount;


        int i = 0;
        while (AllCurrentEnemies > 0)
        {

            yield return new WaitForSeconds(0.3f);

            // Wraps on the spawner array length. With three spawners, enemies go to 0, 1, 2, 0 and
            // so on.
            if(i == Spawners.Length)
            {
                i = 0;
            }

            // Each spawn picks independently from the entry's enemy types, so the mix varies
            // between runs.
            int randomIndex = UnityEngine.Random.Range(0, enemy.Length);
            Spawners[i].Spawn(enemy[randomIndex], power);
            i++;
        }

        // Advanced only after the spawn loop exits, so a second NextWave started meanwhile would
        // reuse the same entry.
        waveIndex++;
        currentWave++;
    }


    public void StartNextWave()
    {
        StartCoroutine(NextWave());
    }


    void OnNextVave()
    {
        StartNextWave();
    }

    void OnEnable()
    {
        // Subscribed only while enabled, so a disabled controller ignores NextWave events.
        EventSystem.StartListening(EventKey.NextWave, OnNextVave);
    }

    void OnDisable()
    {
        EventSystem.StopListening(EventKey.NextWave, OnNextVave);
    }
}
