// Stand-in for the rest of the Unity engine that the game calls (not Unity's code): saved preferences,
// the application, input, time, audio, cameras, physics components, the device, the sign-in service
// (Social), UI widgets and analytics. Sounds, screens and services show as log lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary and are lost when the process ends, unlike Unity,
        /// which writes them to the device's storage.
        /// </summary>
        static Dictionary<string, object> values = new Dictionary<string, object>();

        static T Get<T>(string key, T defaultValue) { return values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }

        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }

        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }

        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

        public static void SetInt(string key, int value) { values[key] = value; }

        public static void SetFloat(string key, float value) { values[key] = value; }

        public static void SetString(string key, string value) { values[key] = value; }

        public static void DeleteAll() { values.Clear(); }

        /// <summary>The host: the value the device holds under the key replaced, kept as the kind already saved there, else a string.</summary>
        public static void SetSaved(string key, string value)
        {
            values.TryGetValue(key, out object saved);
            values[key] = saved is int ? int.Parse(value, CultureInfo.InvariantCulture) : saved is float ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// This is a settable field fixed at a local network here, unlike Unity's read-only
        /// property that reports the device's connection.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string productName = "Endless traffic racer";

        public static void OpenURL(string url) { Debug.Log("open url: " + url); }

        /// <summary>Writes a blank one-pixel PNG as the screenshot; there is no renderer.</summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            File.WriteAllBytes(filename, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg=="));
            Debug.Log("screenshot saved: " + filename);
        }
    }

    public enum KeyCode { Escape, F9 }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        /// <summary>Set by the host: the device's tilt.</summary>
        public static Vector3 acceleration;
        static List<KeyCode> pressed = new List<KeyCode>();
        static List<KeyCode> down = new List<KeyCode>();
        static List<Touch> touches = new List<Touch>();

        public static int touchCount { get { return touches.Count; } }

        public static Touch GetTouch(int index) { return touches[index]; }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        /// <summary>The host: the key goes down in the next frame.</summary>
        public static void PressKey(KeyCode key) { pressed.Add(key); }

        /// <summary>The host: fingers on the screen at these x positions; none lifts them all.</summary>
        public static void SetTouches(params float[] positionsX)
        {
            touches = positionsX.Select(x => new Touch { position = new Vector2(x, Screen.height / 2f) }).ToList();
        }

        internal static void NextFrame()
        {
            down = pressed;
            pressed = new List<KeyCode>();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, assignable sizes here, unlike Unity, which reports the display's size
        /// and lets neither be set.
        /// </summary>
        public static int width = 800;
        public static int height = 480;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void Pause() { isPlaying = false; }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Debug.Log("sound: " + clip.name); }
    }

    public class Camera : Behaviour
    {
        public Matrix4x4 projectionMatrix = Perspective();

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }

        static Matrix4x4 Perspective()
        {
            float focal = 1f / (float)Math.Tan(30.0 * Math.PI / 180.0);
            return Matrix4x4.Scale(new Vector3(focal * Screen.height / Screen.width, focal, -1f));
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, where it makes the camera take its view matrix
        /// from its transform again.
        /// </summary>
        public void ResetWorldToCameraMatrix() { }

        public void ResetProjectionMatrix() { projectionMatrix = Perspective(); }
    }

    public static class GL
    {
        public static bool invertCulling;
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Rigidbody : Component
    {
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        /// <summary>
        /// Moves the body at once in this stub, unlike Unity, which moves a kinematic body during
        /// the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
    }

    public class Collision
    {
        public Collision(GameObject other) { gameObject = other; }

        public GameObject gameObject { get; private set; }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        /// <summary>
        /// Gives just the local size in this stub, unlike Unity, where a collider's bounds are a
        /// world-space box shaped by the transform's position, rotation and scale.
        /// </summary>
        public Bounds bounds { get { return new Bounds { size = size }; } }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }
    }

    /// <summary>Sign-in stand-in: a local player that signs in at once unless the host refuses it.</summary>
    public class LocalUser
    {
        public bool refuseSignIn;

        public bool authenticated { get; internal set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = !refuseSignIn;
            Debug.Log(authenticated ? "sign-in: signed in" : "sign-in: refused");
            callback(authenticated);
        }
    }

    public static class Social
    {
        public static LocalUser localUser = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Report("score " + score + " to " + board, callback);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Report("achievement " + achievementID + " at " + progress, callback);
        }

        static void Report(string what, Action<bool> callback)
        {
            if (localUser.authenticated)
            {
                Debug.Log("reported: " + what);
            }
            callback(localUser.authenticated);
        }

        public static void ShowLeaderboardUI() { Debug.Log("sign-in: leaderboards shown"); }

        public static void ShowAchievementsUI() { Debug.Log("sign-in: achievements shown"); }
    }

    /// <summary>The device stand-in: calls into Java are logged; moveTaskToBack answers true.</summary>
    public class AndroidJavaObject : IDisposable
    {
        private string javaName;

        public AndroidJavaObject(string name) { javaName = name; }

        public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(javaName + "." + fieldName); }

        public T Call<T>(string methodName, params object[] args)
        {
            Debug.Log("device: " + javaName + "." + methodName + "(" + string.Join(", ", args) + ")");
            return (T)(object)true;
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class Toggle : Behaviour
    {
        public bool isOn = true;
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("analytics: " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
        }
    }
}
