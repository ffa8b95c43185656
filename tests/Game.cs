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

static class Easy
{
    public static ResourceManagement Resources => Game.Find<ResourceManagement>();

    /// <summary>Loads scene 1 and lets its first frame run.</summary>
    public static void Start()
    {
        Game.Boot(1);
        Game.Do("wait 0.05");
    }

    /// <summary>A bloon sent as SendManager sends one, at a point of the path, heading for path point next.</summary>
    public static bloon Spawn(bloon.Layer layer, Vector2 at, int next, bool camo = false)
    {
        GameObject prefab = layer == bloon.Layer.moab
            ? (GameObject)typeof(SendManager).GetField("moabPrefab", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Game.Find<SendManager>())
            : Resources.bloonPrefabs[0];
        bloon b = Object.Instantiate(prefab, at, Quaternion.identity).GetComponent<bloon>();
        b.InitialiseBloon(layer, camo, 0, next);
        return b;
    }

    public static bloon[] Bloons => Game.All<bloon>();

    /// <summary>Places a tower by dragging it from the shop, and returns it.</summary>
    public static T Place<T>(string shop, float x, float y) where T : Tower
    {
        Game.Do($"drag {shop} {x} {y}");
        return Game.All<T>().FirstOrDefault(t => (Vector2)t.transform.position == new Vector2(x, y));
    }
}

static class Medium
{
    public static ResourcesMediumManagement Resources => Game.Find<ResourcesMediumManagement>();

    public static void Start()
    {
        Game.Boot(3);
        Game.Do("wait 0.05");
    }

    /// <summary>A bloon sent as SendMediumManager sends one, at a point of the path, heading for path point next.</summary>
    public static BloonsMedium Spawn(BloonsMedium.Layer layer, Vector2 at, int next)
    {
        BloonsMedium b = Object.Instantiate(Resources.bloonPrefabs[0], at, Quaternion.identity).GetComponent<BloonsMedium>();
        b.InitialiseBloon(layer, 0, next);
        return b;
    }

    public static BloonsMedium[] Bloons => Game.All<BloonsMedium>();

    public static DartMonkeyMedium Place(float x, float y)
    {
        Game.Do($"drag DartMonkeyShop {x} {y}", "wait 0.05");
        return Game.All<DartMonkeyMedium>().FirstOrDefault(t => (Vector2)t.transform.position == new Vector2(x, y));
    }
}
