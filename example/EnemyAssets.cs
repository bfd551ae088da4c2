// The enemies' prefabs, registered under Resources/Enemies as the spawners load them, and what a hit and
// a kill leave: splashes, bloods, the soul, the stunned label.
using System.Collections.Generic;
using UnityEngine;
using static Example.Build;

namespace Example
{
    public static class EnemyAssets
    {
        public static void Create()
        {
        }
    }
}
