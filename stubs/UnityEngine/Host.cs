// Stand-in for the Unity engine (not rebuilt): the host side. Time, Input, Screen, Camera,
// Application, PlayerPrefs, Debug and the frame loop. Host is the only API here beyond the
// engine's own names: it advances frames and feeds input, as the engine's player would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Host
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public float resumeAt;
            public int frame;
        }

        static List<Routine> routines = new List<Routine>();
        static List<Action> later = new List<Action>();

        /// <summary>Clears the scene, time, input and loaded prefs; prefs are read again from PrefsPath.</summary>
        public static void Reset(string prefsPath)
        {
            foreach (GameObject go in Scene.gameObjects.ToArray()) go.destroyed = true;
            Scene.gameObjects.Clear();
            Scene.behaviours.Clear();
            Scene.toDestroy.Clear();
            routines.Clear();
            later.Clear();
            Physics2D.Reset();
            Time.time = 0;
            Time.frameCount = 0;
            Input.Reset();
            Application.isQuitting = false;
            Application.loadedLevelName = "";
            PlayerPrefs.Open(prefsPath);
        }

        /// <summary>Whether the game called Application.Quit.</summary>
        public static bool HasQuit { get { return Application.isQuitting; } }

        /// <summary>Runs a thing on a later frame (the store stand-ins answer this way).</summary>
        internal static void Later(Action action) { later.Add(action); }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
            return new Coroutine();
        }

        internal static void StopCoroutines(MonoBehaviour owner) { routines.RemoveAll(r => r.owner == (object)owner); }

        static void Step(Routine routine)
        {
            bool more;
            try
            {
                more = routine.body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                routines.Remove(routine);
                return;
            }
            routine.wait = routine.body.Current;
            routine.frame = Time.frameCount;
            // Only WaitForSeconds and WaitForEndOfFrame change when a routine resumes. Any other
            // yielded value, a yielded Coroutine too, resumes it on the next frame, unlike Unity,
            // which waits for a yielded Coroutine to finish.
            var seconds = routine.wait as WaitForSeconds;
            routine.resumeAt = Time.time + (seconds == null ? 0 : seconds.seconds);
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Routine routine in routines.ToArray())
            {
                if (!routines.Contains(routine) || routine.owner.destroyed) continue;
                if ((routine.wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (!endOfFrame && (routine.frame == Time.frameCount || Time.time + 1e-4f < routine.resumeAt)) continue;
                Step(routine);
            }
        }

        static void CallAll(string method)
        {
            foreach (Behaviour b in Scene.behaviours.ToArray())
                if (b.live && !b.destroyed && b is MonoBehaviour && ((MonoBehaviour)b).started)
                    Scene.Call((MonoBehaviour)b, method);
        }

        /// <summary>One frame: Start, FixedUpdate, physics, Update, coroutines, end of frame, destroys.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.time = Time.frameCount * Time.deltaTime;
            Input.BeginFrame();
            foreach (Behaviour b in Scene.behaviours.ToArray())
                if (b is MonoBehaviour && !b.destroyed) Scene.EnsureStarted((MonoBehaviour)b);
            // FixedUpdate and one physics step run exactly once per frame, because deltaTime
            // equals fixedDeltaTime. Unity runs them as many times as fixed steps fit into the
            // frame, and also calls LateUpdate, which this loop never calls.
            CallAll("FixedUpdate");
            Physics2D.Simulate(Time.fixedDeltaTime);
            CallAll("Update");
            Resume(false);
            Action[] actions = later.ToArray();
            later.Clear();
            foreach (Action action in actions) action();
            Resume(true);
            Scene.DestroyPending();
            routines.RemoveAll(r => r.owner.destroyed);
            Input.EndFrame();
        }

        /// <summary>Runs frames for that much game time, or until Application.Quit.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f && !Application.isQuitting; t += Time.deltaTime) Frame();
        }

        public static void SetMouse(Vector3 screenPosition, bool held)
        {
            Input.mousePosition = screenPosition;
            Input.held = held;
        }

        public static void PressKey(KeyCode key) { Input.pressed.Add(key); }

        /// <summary>Where an orthographic camera shows a world point on the screen.</summary>
        public static Vector3 WorldToScreen(Camera camera, Vector3 world)
        {
            float height = camera.orthographicSize * 2, width = height * Screen.width / Screen.height;
            Vector3 d = world - camera.transform.position;
            return new Vector3((d.x / width + 0.5f) * Screen.width, (d.y / height + 0.5f) * Screen.height, 0);
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 s, so one frame is always one fixed step, unlike Unity, where deltaTime is
        /// the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        internal static bool held, wasHeld;
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        internal static void Reset()
        {
            held = wasHeld = false;
            pressed.Clear();
            down.Clear();
        }

        internal static void BeginFrame()
        {
            down = new HashSet<KeyCode>(pressed);
            pressed.Clear();
        }

        internal static void EndFrame()
        {
            wasHeld = held;
            down.Clear();
        }

        public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is always 1280 by 720 here, unlike Unity, where this is the current window or
        /// display size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            // Disabled Camera components count here, as long as their object is active, unlike
            // Unity, which returns the first enabled camera tagged MainCamera.
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); }
        }

        /// <summary>
        /// Treats the camera as orthographic and ignores its rotation, unlike Unity, which also
        /// handles perspective and rotated cameras.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float height = orthographicSize * 2, width = height * Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * width, c.y + (p.y / Screen.height - 0.5f) * height, c.z + p.z);
        }
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        internal static bool isQuitting;
        public static string loadedLevelName { get; set; }
        public static bool isPlaying { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string bundleIdentifier { get { return "com.example.lightpuzzle"; } }

        /// <summary>
        /// Only sets a flag, saves the prefs and logs. The game goes on until Host.Run checks the
        /// flag, whereas a Unity player exits.
        /// </summary>
        public static void Quit()
        {
            isQuitting = true;
            PlayerPrefs.Save();
            Debug.Log("Application.Quit");
        }
    }

    /// <summary>Keys and values kept in one JSON file, written by Save (and on quit, as the engine does).</summary>
    public static class PlayerPrefs
    {
        static string path;
        static Dictionary<string, string> values = new Dictionary<string, string>();

        internal static void Open(string file)
        {
            path = file;
            values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v;
            return values.TryGetValue(key, out v) ? int.Parse(v) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) { values[key] = value.ToString(); }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }

        public static void Save()
        {
            if (path != null) File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    public static class Handheld
    {
        /// <summary>
        /// Only logs the path and returns true, unlike Unity, which plays the movie on handheld
        /// devices.
        /// </summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode mode)
        {
            Debug.Log("Movie: " + path);
            return true;
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// Only writes the event to the console and returns nothing, unlike Unity, which sends it
        /// to the Analytics service and returns an AnalyticsResult.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics " + customEventName + ": " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
        }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour { }
}
