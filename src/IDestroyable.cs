/*
 * Interface for objects that are destroyed along a given direction.
 */
using UnityEngine;

public interface IDestroyable
{
    void Destroy(Vector3 direction);
}
