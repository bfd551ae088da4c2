// The level scenes "map1" … "mapN" (the boss map among them) and "Map Endless", built in code as their
// scene files hold them.
using UnityEngine;
using static Example.Build;

namespace Example
{
    public static class LevelScene
    {
        public static void CreateAssets()
        {
        }

        public static void Build(int number)
        {
        }

        public static void BuildEndless()
        {
        }
    }
}
