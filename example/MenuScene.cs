// Scene "Menu" (build index 0), built in code as its scene file holds it.
using UnityEngine;
using static Example.Build;

namespace Example
{
    public static class MenuScene
    {
        public static void CreateAssets()
        {
        }

        public static void Build()
        {
        }
    }
}
