/*
 * Spawns enemies by type name from Resources under the object named "Battleground". Start looks up
 * that parent; if it is missing, the exception is caught, a message is printed and spawns go to
 * the scene root. Each Spawn sets Battleground.GlobalPower, loads the prefab at "Enemies/" plus
 * the type's string form, and creates it at the spawner's pose. It then adds one to
 * Battleground.Child and subtracts one from InfinitySpawnerController.instance.AllCurrentEnemies.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class InfinitySpawner : MonoBehaviour
{

    public GameObject enemy;
    List<GameObject> enemy_massive = new List<GameObject>();

    public int count_enemy;

    Transform forge_instanse;

    void Awake()
    {
        

    }

	// Use this for initialization
	void Start () {

	    try
	    {
	        forge_instanse = GameObject.Find("Battleground").transform;
	    }
	    catch (System.Exception)
	    {
	        print("no Batleground in Scene");
	    }

	}

    public void Spawn(Wrag enanies,float power) {

        Battleground.GlobalPower = power;
        // The enemy field is overwritten on every call, so any prefab assigned in the inspector is
        // replaced.
        enemy = Resources.Load("Enemies/" + enanies) as GameObject;
        Instantiate(enemy,
                this.transform.position,
                this.transform.rotation,
                forge_instanse);
        Battleground.Child++;

        InfinitySpawnerController.instance.AllCurrentEnemies--;
    }

}
