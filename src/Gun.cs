/*
 * Pools ten bullets made from a prefab as inactive children of this object, and Back returns a
 * used bullet to that pool. In Awake, each new clone is found by name, renamed with its index (a
 * prefab named B gives "B(Clone) 0" to "B(Clone) 9") and then deactivated. Renaming and
 * deactivating keep the clone from matching the next search. Back restores the bullet's pose and
 * parent and switches it off.
 */
using System.Collections.Generic;
using UnityEngine;

public class Gun : MonoBehaviour
{
    public Transform bullet;
    Transform forge_instanse;

    List<GameObject> bullet_massive = new List<GameObject>();

    int count_bullet = 10;

    int i;
    void Awake()
    {
        forge_instanse = this.gameObject.transform;
        for (int i = 0; i < count_bullet; i++)
        {

            Instantiate(bullet,
                        this.transform.position,
                        this.transform.rotation,
                        this.gameObject.transform);

            string name = bullet.name + "(Clone)";
            GameObject forge_bullet = GameObject.Find(name);
            forge_bullet.name = name+" "+i;
            bullet_massive.Add(forge_bullet);
            forge_bullet.SetActive(false);

        }
    }

    public void Back (GameObject bullet)
    {
        

        bullet.transform.position = this.gameObject.transform.position;
        bullet.transform.rotation = this.gameObject.transform.rotation;

        bullet.transform.parent = this.gameObject.transform;

        bullet.SetActive(false);

    }
}
