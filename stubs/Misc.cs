// Stand-in for Unity, written for this game: sprites, resources, sound, particles, camera and
// gizmos. Not Unity: there is no art, no sound device and no renderer.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>The art is missing: every path gives a blank placeholder sprite named by the path.</summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            if (!loaded.TryGetValue(path, out Object o)) loaded[path] = o = new T { name = path };
            return (T)o;
        }
    }

    public class AudioSource : Behaviour
    {
        public int plays;
        public void Play() => plays++;
    }

    public class ParticleSystem : Component
    {
        public int plays;
        public void Play() => plays++;
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
        /// <summary>A screen point is the same as a world point here.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
