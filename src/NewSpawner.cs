/*
 * Loads its enemy prefab from Resources by the enum name of its type. Each Spawn call creates one
 * enemy under the Battleground object. It lowers this spawner's remaining count and the
 * controller's shared remaining total, and raises the Battleground child count.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewSpawner : MonoBehaviour  //Спавнер врагов в батлграунд
{

    public Wrag enanies; // тип врага
    public int count_enemy; // количество врагов на этот спавнер
    public GameObject enemy;
    private Transform forge_instanse;

    List<GameObject> enemy_massive = new List<GameObject>();

    private void Awake()
    {
        enemy = (GameObject)Resources.Load("Enemies/" + enanies.ToString());
    }

    void Start()
    {
        if (GameObject.Find("Battleground"))
            forge_instanse = GameObject.Find("Battleground").transform;
    }

    public void Spawn() 
    {
        Instantiate(enemy, transform.position, transform.rotation, forge_instanse);
        count_enemy--;
        Battleground.Child++;
        NewSpawnerController.AllCurrentEnemies--;
    }

}
