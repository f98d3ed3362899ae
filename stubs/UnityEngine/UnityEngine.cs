// A plain stand-in for the Unity engine, not the engine itself: just the members that the game's
// scripts call, a frame loop that drives them, and the console as renderer and audio.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Threading;

namespace UnityEngine
{
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }

    public enum KeyCode { A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Escape = 27 }

    public class Object
    {
        public string name;

        /// <summary>The T components on active objects of the loaded scene, in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.components.FindAll(c => c is T && c.gameObject.activeSelf).ConvertAll(c => c as T).ToArray();
        }
    }
    public class ScriptableObject : Object { }
    public sealed class AudioClip : Object { }

    public class GameObject : Object
    {
        public bool activeSelf { get; private set; } = true;
        public GameObject gameObject => this;

        public GameObject(string name) { this.name = name; }

        public void SetActive(bool value)
        {
            if (value && !activeSelf) Engine.Print("* " + name + " shown");
            activeSelf = value;
        }
        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake runs here. Load calls Awake on every component present after a scene is
            // built, inactive ones included, and never on components added later. Unity calls
            // Awake at once for an active object, and defers it until an inactive one is
            // activated.
            T component = new T { gameObject = this, name = name };
            Engine.components.Add(component);
            return component;
        }
    }
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }
    public class MonoBehaviour : Component
    {
        /// <summary>Runs the routine to its first yield now; the frame loop goes on with it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            // Coroutines are kept apart from their behaviour and stop only at a scene load. Unity
            // stops them when the behaviour's object is deactivated.
            Engine.coroutines.Add(coroutine);
            Engine.Resume(coroutine);
            return coroutine;
        }
    }

    public class YieldInstruction
    {
        internal virtual bool keepWaiting => false;
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator routine;
        internal YieldInstruction waitingFor;
        internal bool done;
        internal Coroutine(IEnumerator routine) { this.routine = routine; }
        internal override bool keepWaiting => !done;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        readonly float until;
        public WaitForSeconds(float seconds) { until = Time.timeSinceLevelLoad + seconds; }
        internal override bool keepWaiting => Time.timeSinceLevelLoad < until;
    }
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        readonly double until;
        public WaitForSecondsRealtime(float seconds) { until = Engine.realtime + seconds; }
        internal override bool keepWaiting => Engine.realtime < until;
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float timeSinceLevelLoad { get; internal set; }
    }
    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }
    public static class Mathf
    {
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
        public static int Abs(int value) => Math.Abs(value);
    }
    public static class Input
    {
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }
    public static class Application
    {
        public static bool quitting { get; private set; }
        /// <summary>
        /// Only a flag is set here. The Run loop ends after the frame it is in, and Step alone
        /// ignores the flag.
        /// </summary>
        public static void Quit() { quitting = true; }
    }

    /// <summary>Kept in a file beside the built program and read back at the next start.</summary>
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        static Dictionary<string, int> values = File.Exists(file)
            ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(file))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => values.GetValueOrDefault(key);
        /// <summary>
        /// Values reach the file only through Save. Unity also writes them to disk when the
        /// application quits.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
        public static void Save() { File.WriteAllText(file, JsonSerializer.Serialize(values)); }
    }

    public class Animator : Component
    {
        /// <summary>The triggers set and not yet reset.</summary>
        public readonly HashSet<string> triggers = new HashSet<string>();

        public void SetTrigger(string trigger)
        {
            // A trigger stays set until ResetTrigger, because there is no state machine here. In
            // Unity, a transition that uses a trigger clears it.
            triggers.Add(trigger);
            Engine.Print("~ " + name + ": " + trigger);
        }
        public void ResetTrigger(string trigger) { triggers.Remove(trigger); }
    }
    public class AudioSource : Component
    {
        /// <summary>
        /// Nothing is played here; the clip's name is printed instead.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { Engine.Print("# sound: " + clip.name); }
    }

    /// <summary>The host's part: the scenes, the frame loop and the keyboard.</summary>
    public static class Engine
    {
        /// <summary>Code that builds each scene, by build index.</summary>
        public static List<Action> scenes = new List<Action>();
        internal static List<Component> components = new List<Component>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static double realtime;
        internal static int sceneToLoad = -1;
        static object lastWriter;

        public static void Press(KeyCode key) { Input.pressed.Add(key); }

        /// <summary>One frame, seconds of real time after the last one.</summary>
        public static void Step(float seconds)
        {
            Input.down = Input.pressed;
            Input.pressed = new HashSet<KeyCode>();
            realtime += seconds;
            Time.timeSinceLevelLoad += seconds * Time.timeScale;
            List<Component> active = components.FindAll(c => c.gameObject.activeSelf);
            foreach (Component component in active)
            {
                if (started.Add(component)) Call(component, "Start");
            }
            foreach (Component component in active) Call(component, "Update");
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.done && !(coroutine.waitingFor?.keepWaiting ?? false)) Resume(coroutine);
            }
            coroutines.RemoveAll(c => c.done);
            if (sceneToLoad >= 0) Load();
        }

        /// <summary>Runs in real time, a key name typed on each line of standard input, until Application.Quit.</summary>
        public static void Run()
        {
            ConcurrentQueue<string> typed = new ConcurrentQueue<string>();
            new Thread(() => { for (string line; (line = Console.ReadLine()) != null;) typed.Enqueue(line); }) { IsBackground = true }.Start();
            Stopwatch clock = Stopwatch.StartNew();
            while (!Application.quitting)
            {
                while (typed.TryDequeue(out string line))
                {
                    if (Enum.TryParse(line.Trim(), true, out KeyCode key) && Enum.IsDefined(key)) Press(key);
                }
                Thread.Sleep(15);
                Step((float)clock.Elapsed.TotalSeconds);
                clock.Restart();
            }
            Console.WriteLine();
        }

        static readonly HashSet<Component> started = new HashSet<Component>();

        static void Load()
        {
            components.Clear();
            coroutines.Clear();
            started.Clear();
            Time.timeSinceLevelLoad = 0;
            scenes[sceneToLoad]();
            sceneToLoad = -1;
            foreach (Component component in components.ToArray()) Call(component, "Awake");
        }

        static void Call(Component component, string method)
        {
            component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
        }

        internal static void Resume(Coroutine coroutine)
        {
            if (coroutine.routine.MoveNext()) coroutine.waitingFor = coroutine.routine.Current as YieldInstruction;
            else coroutine.done = true;
        }

        /// <summary>A line on the console; a writer's next line replaces its last one in place.</summary>
        internal static void Print(string line, object writer = null)
        {
            Console.Write((writer != null && writer == lastWriter ? "\r" : "\n") + line);
            lastWriter = writer;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        string value;
        public string text
        {
            get => value;
            set { this.value = value; Engine.Print(name + ": " + value, this); }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame the scene's objects and coroutines go and that scene is built anew.</summary>
        public static void LoadScene(int sceneBuildIndex) { Engine.sceneToLoad = sceneBuildIndex; }
    }
}
