/*
 * Collects dead enemies under this object and trims them. GetBody reparents a corpse, lowers the
 * Battleground child count (which frees a spawn slot) and counts the death. Meanwhile a coroutine
 * removes the oldest listed corpse every 0.5 s while more than 8 are counted and the level is
 * active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Utility;

public class PullOfDeath : MonoBehaviour //уборка за мертвыми, так как граф. ресурсы на ПК ограничиваются 8 трупами
{

    public static int DeathForAllTime;
    public static int bodys; //количество трупов на сцене
    [SerializeField] FPSCounter counter;

    static Transform parent;

    List<GameObject> Body = new List<GameObject>();
    List<GameObject> InvivibleBody = new List<GameObject>();

    void Awake()
    {
        parent = transform;
    }

    void Start()
    {
        DeathForAllTime = 0;
        // The count starts from the children already present under this object.
        bodys = transform.childCount;
        StartCoroutine(BodyCount());

    }

    public void GetBody(GameObject enemi)
    {
        Body.Add(enemi);
        enemi.transform.parent = parent;
        Battleground.Child--;
        bodys++;
        DeathForAllTime++;
    }

    IEnumerator BodyCount()
    {
        float timerdestroy = 0.5f;

        while (Map.lvlActive)
        {

            yield return new WaitForSeconds(timerdestroy);

            // At most one corpse is removed per tick, so a surplus of 3 takes 1.5 s to clear.
            if (bodys > 8)
            {
                DestroyObject(Body[0]);
                Body.RemoveAt(0);
                bodys--;

                print(Body.Count + "Body Count");
            }
           
           
        }
    }
}
