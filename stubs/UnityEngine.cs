/**
 * 
 * A plain stand-in for the Unity engine, which hosts the hub and is not rebuilt here: only the
 * members that the hub's code calls, and the frame loop that the engine itself runs.
 * 
 */

using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        // Lets a component field be tested as a bool: false while nothing is assigned.
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null);
        }
    }

    public class MonoBehaviour : Object
    {
        private class Routine
        {
            public IEnumerator body;
            public float resumeAt;
        }

        private readonly List<Routine> routines = new List<Routine>();

        /// <summary>
        /// The routine runs at once up to its first yield; the frame loop resumes it later.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Run(routine);
        }

        internal void ResumeCoroutines()
        {
            foreach (Routine routine in routines.ToArray())
            {
                if (Time.time < routine.resumeAt)
                {
                    continue;
                }

                routines.Remove(routine);
                Run(routine.body);
            }
        }

        private void Run(IEnumerator body)
        {
            if (!body.MoveNext())
            {
                return;
            }

            // Anything but a WaitForSeconds resumes on the next frame.
            WaitForSeconds wait = body.Current as WaitForSeconds;
            routines.Add(new Routine { body = body, resumeAt = Time.time + (wait != null ? wait.seconds : 0) });
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
        public static Color green { get { return new Color(0, 1, 0, 1); } }
        public static Color red { get { return new Color(1, 0, 0, 1); } }
        public static Color yellow { get { return new Color(1, 1, 0, 1); } }

        public override string ToString()
        {
            return FormattableString.Invariant($"RGBA({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})");
        }
    }

    public static class Time
    {
        /// <summary>
        /// Seconds since the engine started, advanced by the frame loop.
        /// </summary>
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void LogError(string message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogWarning(string message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// The engine's own part: it sends OnEnable, Start, Update and OnDisable to the scene's
    /// components by name, as the engine does, and resumes their coroutines.
    /// </summary>
    public class FrameLoop
    {
        private readonly List<MonoBehaviour> components = new List<MonoBehaviour>();
        private readonly HashSet<MonoBehaviour> enabled = new HashSet<MonoBehaviour>();
        private readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

        public void Add(MonoBehaviour component)
        {
            components.Add(component);
        }

        public void Enable(MonoBehaviour component)
        {
            if (enabled.Add(component))
            {
                Send(component, "OnEnable");
            }
        }

        public void Disable(MonoBehaviour component)
        {
            if (enabled.Remove(component))
            {
                Send(component, "OnDisable");
            }
        }

        /// <summary>
        /// One frame: time moves on, components enabled since the last frame get Start, then every
        /// enabled component gets Update and its coroutines resume.
        /// </summary>
        public void Step(float deltaTime)
        {
            Time.time += deltaTime;

            foreach (MonoBehaviour component in components.ToArray())
            {
                if (enabled.Contains(component) && started.Add(component))
                {
                    Send(component, "Start");
                }
            }

            foreach (MonoBehaviour component in components.ToArray())
            {
                if (enabled.Contains(component))
                {
                    Send(component, "Update");
                    Log(component.ResumeCoroutines);
                }
            }
        }

        private static void Send(MonoBehaviour component, string message)
        {
            MethodInfo method = component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);

            if (method != null)
            {
                Log(() => method.Invoke(component, null));
            }
        }

        // As in the engine, an exception inside a component is logged and the loop goes on.
        private static void Log(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError((e is TargetInvocationException ? e.InnerException : e).ToString());
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color;
    }

    public class InputField : MonoBehaviour
    {
        public string text;
    }

    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn;
    }
}
