/*
 * Pairs an enemy rank with how many enemies of that rank a spawner should produce.
 */
using UnityEngine;


// кластер данных для спавнера
[System.Serializable]
public class EnemyCluster
{
    [Header("--   Ранг врага по силе  --")]
    public Rank ranked;

    [Header("--    Всего врагов данного ранга   --")]
    public int count;
}
