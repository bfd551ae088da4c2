/*
 * Keeps a static list of enemies that have been damaged.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamageHelper : MonoBehaviour
{
    public static List<Enemy> damaged = new List<Enemy>();

    public static void AddDamaged(Enemy enemy)
    {
        damaged.Add(enemy);
    }

    public static bool IsDamaged(Enemy enemy) {

        // Find returns the enemy or null, and Unity's object-to-bool conversion makes that true or
        // false.
        return damaged.Find(e => e == enemy);
    }

    public static void ClearDamaged() {
        damaged.Clear();
    }
}
