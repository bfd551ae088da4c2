/*
 * Removes its own object from the pool list it was given when it is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolableHelper : MonoBehaviour
{
    public List<GameObject> poolWithThisObject;
    private void OnDestroy() {
        poolWithThisObject.Remove(this.gameObject);
    }
}
