// What every test starts from: a fresh engine with the example's scenes and assets, its own PlayerPrefs
// file, a seeded Random, the logs kept, and the game's statics that outlive a scene put back as a new
// run of the program has them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public abstract class Play : IDisposable
    {
        protected readonly List<string> Log = new List<string>();

        protected Play()
        {
            Engine.Reset();
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
            Random.InitState(1);
            Engine.Log = (kind, text) => Log.Add(kind + ": " + text);
            Commands.Output = Log.Add;
            MainMenu.startState = string.Empty;
            Advertising.countSession = 0;
            UpgradeSystem.exp = 0;
            Map.fearterOnMap = 0;
            Map.isFinished = false;
            FinishingSystem.globalEpic = false;
            FinishingSystem.stunnedEnemies.Clear();
            DamageHelper.ClearDamaged();
            Scenes.Register();
        }

        public void Dispose() => File.Delete(PlayerPrefs.FilePath);

        // Typed commands, as a player types them into the example.
        protected void Do(params string[] commands)
        {
            foreach (var c in commands) Commands.Run(c);
        }

        protected static GameObject Obj(string name) => Commands.Find(name) ?? throw new ArgumentException("no object " + name);
        protected static T Get<T>(string name) => Obj(name).GetComponent<T>();
        protected bool Logged(string text) => Log.Any(l => l.Contains(text));
        protected void NoExceptions() => Assert.DoesNotContain(Log, l => l.StartsWith("exception:") || l.StartsWith("error:"));
    }
}
