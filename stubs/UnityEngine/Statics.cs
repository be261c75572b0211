// Stand-in for the engine's static services (time, input, screen, application, log) and small types,
// acting on the current Device; written for this project's scripts, no engine code.
using System;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Fixed at one sixtieth of a second here, unlike Unity, where it is the measured length of
        /// the last frame.
        /// </summary>
        public const float deltaTime = 1f / 60f;
        public const float smoothDeltaTime = deltaTime;
        public static float timeSinceLevelLoad { get { return Device.Current.levelTime; } }
    }

    public enum KeyCode { Escape }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Device.Current.Mouse; } }
        public static int touchCount { get { return Device.Current.Touches.Count; } }
        public static bool GetMouseButton(int button) { return Device.Current.Held[button]; }
        public static bool GetMouseButtonUp(int button) { return Device.Current.Released[button]; }
        public static bool GetKeyUp(KeyCode key) { return Device.Current.KeysUp.Contains(key); }
        public static Touch GetTouch(int index) { return Device.Current.Touches[index]; }
        /// <summary>
        /// Only the scroll wheel axis gives a value here; any other name returns 0, while Unity
        /// reads its configured input axes.
        /// </summary>
        public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? Device.Current.Wheel : 0f; }
    }

    public static class Screen
    {
        public static int width { get { return Device.Current.Width; } }
        public static int height { get { return Device.Current.Height; } }
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer, WP8Player, BB10Player }

    public static class Application
    {
        public static RuntimePlatform platform { get { return Device.Current.Phone ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer; } }
        public static int loadedLevel { get { return Device.Current.Level; } }

        // Takes effect at the end of the frame; the last call wins.
        public static void LoadLevel(int index) { Device.Current.LoadLater(index); }
        public static void LoadLevel(string name) { LoadLevel(Device.Scenes.FindIndex(s => s.Key == name)); }
        public static void Quit() { Device.Current.Quit(); }
        public static void OpenURL(string url) { Device.Log("OpenURL " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Device.Log(message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// Draws nothing here.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RPCAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
