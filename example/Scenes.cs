// The build settings: the scenes in their order ("Menu", "map1" … "mapN" with the boss map named
// "mapK Boss", "Map Endless"), each built in code by its function, and the assets they share.
using System.Text.RegularExpressions;
using UnityEngine;

namespace Example
{
    public static class Scenes
    {
        public static int MapCount, BossIndex;

        public static void Register()
        {
            var data = Resources.Load("GameData").ToString();
            MapCount = int.Parse(Regex.Match(data, @"Count Maps = (\d+)").Groups[1].Value);
            BossIndex = int.Parse(Regex.Match(data, @"BOSS = (\d+)").Groups[1].Value);
            Engine.Assets(() =>
            {
                GameAssets.Create();
                EnemyAssets.Create();
                LevelScene.CreateAssets();
                MenuScene.CreateAssets();
            });
            Engine.RegisterScene("Menu", MenuScene.Build);
            for (int i = 0; i < MapCount; i++)
            {
                int number = i + 1;
                Engine.RegisterScene("map" + number + (i == BossIndex ? " Boss" : string.Empty), () => LevelScene.Build(number));
            }
            Engine.RegisterScene("Map Endless", LevelScene.BuildEndless);
        }
    }
}
