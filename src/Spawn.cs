/*
 * Holds a single prefab reference assigned in the inspector.
 */
using UnityEngine;

public class Spawn : MonoBehaviour
{
    public GameObject prefub;
}
