// Stand-in for Unity: the few types that the plug-in uses.
using System;

namespace UnityEngine
{
    public class MonoBehaviour { }

    public struct Vector2 { public float x, y; }

    public struct Color
    {
        public float r, g, b;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Prints to standard error; Unity's logs it to the Unity console.
        /// </summary>
        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static float value => (float)random.NextDouble();
    }
}
