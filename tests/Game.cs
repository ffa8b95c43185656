// Test helpers: every test plays the scenes that example/ builds, through the same loop and commands.
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    static Game()
    {
        Scenes.Register();
        Debug.echo = false;
    }

    public static void Boot(int scene) => Player.Boot(scene);

    public static void Do(params string[] commands)
    {
        foreach (string c in commands) Commands.Run(c);
    }

    public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    public static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();
    public static GameObject Named(string name) => Player.Find(name);
    public static string Text(string name) => Named(name).GetComponent<TMP_Text>().text;
    public static int Exceptions => Debug.entries.Count(e => e.type == LogType.Exception);
}
