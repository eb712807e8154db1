// Stand-in for the Unity engine (UnityEngine): Debug prints to the console, collapsing identical consecutive lines.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static string lastLine;
        static int repeats;

        public static void Log(object message) => Print(message == null ? "Null" : message.ToString());
        public static void LogWarning(object message) => Print("Warning: " + message);
        public static void LogError(object message) => Print("Error: " + message);

        /// <summary>
        /// Both DrawRay overloads do nothing here; Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 direction)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 direction, Color color, float duration)
        {
        }

        internal static void Print(string line)
        {
            if (line == lastLine)
            {
                repeats++;
                return;
            }
            Flush();
            Console.WriteLine(line);
            lastLine = line;
            repeats = 1;
        }

        internal static void Flush()
        {
            if (repeats > 1)
            {
                Console.WriteLine("  (repeated " + repeats + " times)");
            }
            lastLine = null;
            repeats = 0;
        }
    }
}
