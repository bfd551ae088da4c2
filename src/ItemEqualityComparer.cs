/*
 * Treats two items as equal when their titleName strings match, and hashes by titleName as well.
 */
using System.Collections.Generic;

public class ItemEqualityComparer : EqualityComparer<Item>
{
    public override bool Equals(Item x, Item y)
    {
        return x.titleName.Equals(y.titleName);
    }

    public override int GetHashCode(Item obj)
    {
        return obj.titleName.GetHashCode();
    }
}
