/*
 * Serves random blood-effect prefabs through PoolObjects from one scene instance held in a static
 * field. Callers use the static Spawn overloads without needing a reference, but that instance's
 * Start must have run first.
 */
using UnityEngine;

public class Blood : MonoBehaviour
{
    [SerializeField] private GameObject[] bloodsBurst;
    [SerializeField] private GameObject[] bloodsSimple;
    [SerializeField] private GameObject[] bloodsFlows;

    private static Blood instance;

    private void Start()
    {
        instance = this;
    }

    public static void Spawn(Transform parent, Vector3 pos,float angleZ, BloodType type = BloodType.Burst)
    {
        // Only Burst uses the burst set; every other BloodType falls through to the flow set.
        if(type== BloodType.Burst)
        {
            // Random.Range with ints excludes the upper bound, so any element of the array can be
            // picked.
            var blood = instance.bloodsBurst[Random.Range(0, instance.bloodsBurst.Length)];
            PoolObjects.Spawn(blood, parent, pos,angleZ);
        }
        else
        {
            var blood = instance.bloodsFlows[Random.Range(0, instance.bloodsFlows.Length)];
            PoolObjects.Spawn(blood, parent, pos,angleZ);
        }
    }

    public static void Spawn(Transform parent, Vector3 pos)
    {
        var blood = instance.bloodsSimple[Random.Range(0, instance.bloodsSimple.Length)];
        PoolObjects.Spawn(blood, parent, pos);
    }


}
