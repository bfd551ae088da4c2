/*
 * Orders items by ascending requiredLevel, returning 1, -1 or 0, for use with sorting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RequiredLevelComparer : IComparer<Item>
{
    // Compares by required level.
    public int Compare(Item o1, Item o2 )
    {
            if ( o1.requiredLevel > o2.requiredLevel ) return 1;
            if ( o1.requiredLevel < o2.requiredLevel ) return -1;
            return 0;
    }
}
