// Stand-in for the Unity engine: not Unity's code, only what this game calls, written for it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);

        /// <summary>The maximum is excluded.</summary>
        public static int Range(int minInclusive, int maxExclusive) =>
            minInclusive >= maxExclusive ? minInclusive : generator.Next(minInclusive, maxExclusive);

        /// <summary>
        /// NextDouble stays below 1, so maxInclusive itself is never returned, though Unity's float
        /// Range can return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class Application
    {
        /// <summary>Settable here so that the host can point it at a folder of its own.</summary>
        public static string persistentDataPath { get; set; } = ".";

        public static event Action quitting;

        /// <summary>
        /// Only raises quitting and the program runs on, whereas Unity's player shuts down after
        /// the event.
        /// </summary>
        public static void Quit() => quitting?.Invoke();

        internal static void Reset() => quitting = null;
    }

    public static class Screen
    {
        public static bool fullScreen { get; set; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();

        /// <summary>Stand-in only: the host files an asset under a Resources path.</summary>
        public static void Add(string path, Object asset)
        {
            if (!assets.TryGetValue(path, out List<Object> list))
            {
                assets[path] = list = new List<Object>();
            }
            list.Add(asset);
        }

        public static T[] LoadAll<T>(string path) where T : Object =>
            assets.TryGetValue(path, out List<Object> list) ? list.OfType<T>().ToArray() : new T[0];

        internal static void Reset() => assets.Clear();
    }

    /// <summary>Draws nothing: there is no editor view here.</summary>
    public static class Gizmos
    {
        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped; Unity keeps it in the attribute's header field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
