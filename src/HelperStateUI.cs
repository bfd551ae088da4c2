/*
 * Holds named menu flags and resets every flag in a dictionary to false. The keys are copied first
 * because assigning values while enumerating the key collection invalidates its enumerator.
 */
using System.Collections.Generic;
using UnityEngine;

public static class HelperStateUI {
    public static Dictionary<string, bool> valuesForMenu = new Dictionary<string, bool>()
            {
                    { "maps", false },
                    { "main", false },
            };
    public static void Reset (Dictionary<string,bool> values) {
        var list = new List<string>();
        foreach (var item in values.Keys)
        {
            list.Add(item);
        }

        foreach (var item in list)
        {
            values[item] = false;
        }

    }
}
