/*
 * Splits the enemy totals configured per rank among the child spawners whose prefab has that rank,
 * then spawns them over time under a cap on live enemies. Awake sums the configured counts into
 * the shared remaining total. Start assigns the per-spawner counts and starts StartSpawn.
 * StartSpawn walks the spawners until the Battleground locks, then hands off to StayHold. StayHold
 * polls while the level is active and restarts StartSpawn once a slot frees, so a single chain of
 * these coroutines runs at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewSpawnerController : MonoBehaviour
{

    
    [Tooltip("задает  число активных врагов")][Header("--    Максимальное число активных   --")]
    public int MaxEnemyOneTime;

    [Header("--______________________________________--")]
    GameObject _Battleground;


    [SerializeField][Tooltip("показывает число спавнеров")][Header("-- Информация--")]
    private int SpawnerCount;
    [Tooltip("показывает количество максималное количество врагов")][SerializeField]
    private int TotalEnemiesForMap;
    [Tooltip("показывает текущее количество активных врагов")]
    public int countEnemiesOneTime;


    public static int AllCurrentEnemies;
    public static int currentActiveEnemies;


    [SerializeField] private NewSpawner[] Spawners;
    
    [Header("--    Настройка количества врагов    --")]
    public List<EnemyCluster> EnamyRanked = new List<EnemyCluster>();



    private void Awake()
    {
        

        _Battleground = GameObject.Find("Battleground");

        TotalEnemiesForMap = 0;

        // This counts every direct child, not only those carrying a NewSpawner.
        SpawnerCount = gameObject.transform.childCount;


        for (int i = 0; i < EnamyRanked.Count; i++)
        {

            TotalEnemiesForMap += EnamyRanked[i].count;
        }
        // Each NewSpawner.Spawn decrements this shared total.
        AllCurrentEnemies = TotalEnemiesForMap;

    }


    void Start() //метод отвечающий за выоавление необходиического числа врагов на спавнеры
    {
        Spawners = GetComponentsInChildren<NewSpawner>();

        for (int i = 0; i < EnamyRanked.Count; i++)
        {
            int EnemyCount = 0;
            int count = EnamyRanked[i].count;
            Rank Rank = EnamyRanked[i].ranked;
            int remainder;

            // The first pass counts the spawners whose prefab's Enemy rank matches this entry.
            for (int j = 0; j < Spawners.Length; j++)
            {
                if (Spawners[j].enemy != null)
                {
                    
                    if (Spawners[j].enemy.GetComponent<Enemy>().ranked == EnamyRanked[i].ranked)
                    {

                        EnemyCount++;
                    }
                }
                else 
                {
                    print("Враг не найден" + EnamyRanked[i].ranked);
                }
            }


            if (EnemyCount!= 0)
            { 
                // For example, 7 enemies over 3 matching spawners gives 7/3 = 2 each with
                // remainder 1, so the first matching spawner gets 3 and the other two get 2.
                remainder = count % EnemyCount;
            }
            else 
            {   
                remainder = 0;
                Debug.LogError("Нет спавнера на этот ранг  -" + EnamyRanked[i].ranked + "   либо нет врага с таким рангом");
                // This pauses the editor. The second pass then matches no spawner for this rank,
                // so its division is never reached.
                Debug.Break();
            }

            for (int j = 0; j < Spawners.Length; j++)
            {
                if (Spawners[j].enemy != null)
                {
                    if (Spawners[j].enemy.GetComponent<Enemy>().ranked == Rank)
                    {
                        int resalt = count / EnemyCount;

                        if (remainder != 0)
                        {
                            Spawners[j].count_enemy = resalt + 1;
                            remainder--;
                        }
                        else
                        {
                            Spawners[j].count_enemy = resalt;
                        }
                    }
                }
                else { print(Spawners[j].enemy + "== null"); }
            }

        }

      

        StartCoroutine(StartSpawn());
    }


    void FixedUpdate()
    {

    }

    IEnumerator StartSpawn()
    {
        // At a total of zero or below nothing spawns and no StayHold is started, which ends the
        // chain.
        if (AllCurrentEnemies > 0) {
            int i = 0;
            while (i < Spawners.Length)
            {

                if (Spawners[i].count_enemy > 0)
                {
                    yield return new WaitForSeconds(0.2f);

                    // BGLock sets IsLocked once Battleground.Child reaches MaxEnemyOneTime.
                    Battleground.instance.BGLock(MaxEnemyOneTime);

                    if (!Battleground.IsLocked)
                    {
                        Spawners[i].Spawn();

                    }
                    else {
                        // Once locked, the remaining spawners wait for the next StartSpawn run,
                        // which starts again at index 0.
                        break;
                    }

                }
             

                // Each spawner spawns at most one enemy per pass, so spawns rotate across spawners
                // spaced 0.2 s apart.
                i++;
            }

            // StayHold also follows a full pass, so passes repeat until the total runs out or the
            // level ends.
            StartCoroutine(StayHold(0.1f));
        }

    }

    IEnumerator StayHold(float delay) //выжидает определенное время, пытается разместить всех врагов на уровне
    {

        while (Map.lvlActive)
        {
            
            yield return new WaitForSeconds(delay);
            Battleground.instance.BGLock(MaxEnemyOneTime);

            if (!Battleground.IsLocked)
            {
                StartCoroutine(StartSpawn());

                break;
            }

        }
    }
}
