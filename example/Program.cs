// The engine's part: registers the scenes, loads scene 0 ("Menu") and reads one command a line.
using System;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            PlayerPrefs.FilePath = "playerprefs.txt";
            Scenes.Register();
            Commands.Run("load 0");
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
                Commands.Run(line);
            // The end of input ends the game: the engine writes the PlayerPrefs as it quits.
            PlayerPrefs.Save();
        }
    }
}
