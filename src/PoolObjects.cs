/*
 * Reuses inactive copies of prefabs instead of creating new ones. prefabs and poolInstances are
 * parallel lists: the pool at index i holds copies of prefabs[i], and both lists grow together
 * when an unknown prefab is requested. Start prewarms initCount inactive copies per prefab. The
 * Spawn overloads then take the first inactive copy or instantiate another, and three of the five
 * schedule a coroutine that parks the copy back under this object, inactive. All state is static
 * and reached through instance, so no Spawn call works before Start.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;
using System.Collections;


public class PoolObjects : MonoBehaviour
{
    /// <summary>
    /// Number of inactive copies created for each prefab at startup.
    /// </summary>
    [SerializeField] private int initCount = 8;

    [SerializeField] private List<GameObject> prefabs;

    static List<List<GameObject>> poolInstances;

    /// <summary>
    /// Objects that follow a parent's position each FixedUpdate until their lifetime ends.
    /// </summary>
    static List<TrackingToParent> updateData = new List<TrackingToParent>();

    static PoolObjects instance;

    void Start()
    {
        instance = this;

        poolInstances = new List<List<GameObject>>(prefabs.Count);

        for (int i = 0; i < prefabs.Count; i++)
        {
            var list = new List<GameObject>();
            for (int j = 0; j < initCount; j++)
            {
                var obj = Instantiate(prefabs[i], transform);
                obj.SetActive(false);
                list.Add(obj);
                // Each copy gets a PoolableHelper pointing at the pool list that owns it.
                obj.AddComponent<PoolableHelper>().poolWithThisObject = list;
            }
            poolInstances.Add(list);

        }
    }

    void FixedUpdate()
    {
        foreach (var item in updateData)
        {
            try
            {
                // Only the position is copied, not the rotation. A destroyed transform throws
                // here, and the catch prints the pair and carries on with the next entry.
                item.poolable.position = item.parent.position;
            }
            catch (Exception _)
            {

                print(item.poolable);
                print(item.parent);
            }
        }
    }

    /// <summary>
    /// Простой спавн без задержки, через время = time возвращает объект в пул неактивным
    /// </summary>
    public static void Spawn(GameObject prefab, Transform parent, Vector3 pos, float angleZ = 0f, float time = 3f)
    {
        GameObject go = GetObject(prefab, parent);
        // Rotation is set around Z only; GetObject has already activated the copy and parented it
        // under parent.
        go.transform.rotation = Quaternion.Euler(0f, 0f, angleZ);
        go.transform.position = pos;
        instance.StartCoroutine(ReturnToPool(go, time));
    }

    /// <summary>
    /// Спавнит tag, через время = lifetime возвращает объект в пул неактивным 
    /// </summary>
    public static void Spawn(Poolable prefabName, Vector3 pos, float lifetime = 5f)
    {
        GameObject go = GetObject(prefabName);
        // Null when no prefab name matches the enum value, in which case nothing is spawned.
        if (!go) return;
        go.transform.position = pos;
        go.SetActive(true);
        instance.StartCoroutine(ReturnToPool(go, lifetime));
    }

    /// <summary>
    /// Спавнит tag в позиции pos и двигает его вслед за parent, через время = lifetime возвращает объект в пул неактивным
    /// </summary>
    public static void Spawn(Poolable prefabName, Transform parent, Vector3 pos, float lifetime = 5f)
    {
        GameObject go = GetObject(prefabName);
        if (!go) return;
        // The copy stays parented to the pool; only its position tracks parent, through
        // FixedUpdate.
        TrackingToParent ttp = new TrackingToParent(parent, go.transform);
        updateData.Add(ttp);
        go.transform.position = pos;
        go.SetActive(true);
        instance.StartCoroutine(ReturnToPool(go, ttp, lifetime));
    }

    public static void Spawn(GameObject prefab, Vector3 pos)
    {
        Func<int> index = () =>
        {
            for (int i = 0; i < instance.prefabs.Count; i++)
            {
                if (prefab == instance.prefabs[i])
                {
                    return i;
                }
            }
            // A prefab not in the list is added to it with a pool of its own.
            GetObject(prefab).SetActive(false);
            return instance.prefabs.Count - 1;
        };

        // No return to the pool is scheduled here, and if every copy in the pool is active the
        // loop finds none and nothing is spawned.
        List<GameObject> list = poolInstances[index()];

        foreach (var item in list)
        {
            if (!item.activeSelf)
            {
                item.transform.position = pos;
                item.SetActive(true);
                break;
            }
        }
    }

    public static void Spawn(GameObject prefab, Vector3 pos, float delay)
    {
        // The prefab lookup and activation run only once the delay has passed, so the pool is
        // inspected at that time.
        System.Action spawn = () =>
        {
            Func<int> index = () =>
            {
                for (int i = 0; i < instance.prefabs.Count; i++)
                {
                    if (prefab == instance.prefabs[i])
                    {
                        return i;
                    }
                }
                GetObject(prefab).SetActive(false);
                return instance.prefabs.Count - 1;
            };

            List<GameObject> list = poolInstances[index()];

            foreach (var item in list)
            {
                if (!item.activeSelf)
                {
                    item.transform.position = pos;
                    item.SetActive(true);
                    break;
                }
            }
        };

        instance.StartCoroutine(SpawnDelay(spawn, delay));
    }

    static IEnumerator SpawnDelay(System.Action spawn, float delay)
    {
        yield return new WaitForSeconds(delay);
        spawn.Invoke();
    }

    private static GameObject GetObject(GameObject prefab, Transform parent = null)
    {
        GameObject obj = null;

        if (parent == null)
        {
            parent = instance.transform;
        }

        // The first inactive copy is reused, activated and reparented; if all copies are busy the
        // pool grows by one new copy.
        for (int i = 0; i < instance.prefabs.Count; i++)
        {
            if (instance.prefabs[i] == prefab)
            {
                List<GameObject> list = poolInstances[i];

                foreach (var item in list)
                {
                    if (!item.activeSelf)
                    {
                        obj = item;
                        obj.SetActive(true);
                        obj.transform.parent = parent;
                        return obj;
                    }
                }
                obj = Instantiate(prefab, parent);
                obj.AddComponent<PoolableHelper>().poolWithThisObject = poolInstances[i];
                poolInstances[i].Add(obj);
                return obj;
            }
        }
        // For an unknown prefab a new pool is appended and the prefab is added last to prefabs,
        // keeping both lists at the same index.
        obj = Instantiate(prefab, parent);
        var newList = new List<GameObject>();
        newList.Add(obj);
        poolInstances.Add(newList);
        obj.AddComponent<PoolableHelper>().poolWithThisObject = newList;
        instance.prefabs.Add(prefab);
        return obj;
    }

    private static GameObject GetObject(Poolable prefabName, Transform parent = null)
    {
        GameObject obj = null;

        if (parent == null)
        {
            parent = instance.transform;
        }

        for (int i = 0; i < instance.prefabs.Count; i++)
        {
            // Matches the prefab asset's name against the enum value's text; unlike the overload
            // above, no pool is created for an unknown name.
            if (instance.prefabs[i].name == prefabName.ToString())
            {
                List<GameObject> list = poolInstances[i];

                foreach (var item in list)
                {
                    if (!item.activeSelf)
                    {
                        obj = item;
                        obj.SetActive(true);
                        obj.transform.parent = parent;
                        return obj;
                    }
                }
                obj = Instantiate(instance.prefabs[i], parent);
                obj.AddComponent<PoolableHelper>().poolWithThisObject = poolInstances[i];
                poolInstances[i].Add(obj);
                return obj;
            }
        }

        Debug.LogError($"Префаб [{prefabName.ToString()}] не найден !");
        return null;

    }

    static IEnumerator ReturnToPool(GameObject go, float time = 5f)
    {
        yield return new WaitForSeconds(time);
        // Skips copies that were destroyed while they were out.
        if (go)
        {
            go.transform.parent = instance.transform;
            // A zero local position places the parked copy at the pool object's origin.
            go.transform.localPosition = Vector3.zero;
            go.SetActive(false);
        }
    }

    static IEnumerator ReturnToPool(GameObject go, TrackingToParent ttp, float time = 5f)
    {
        yield return new WaitForSeconds(time);
        go.transform.parent = instance.transform;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(false);
        // Stops FixedUpdate from moving the copy once it is back in the pool.
        updateData.Remove(ttp);
    }

    private void OnDisable()
    {
        // updateData is static, so it is emptied here rather than outliving this component.
        updateData.Clear();
    }

    /// <summary>
    /// Pairs a pooled transform with the transform whose position it copies.
    /// </summary>
    public class TrackingToParent
    {
        public Transform parent;
        public Transform poolable;

        public TrackingToParent(Transform parent, Transform poolable)
        {
            this.parent = parent;
            this.poolable = poolable;
        }
    }

}
