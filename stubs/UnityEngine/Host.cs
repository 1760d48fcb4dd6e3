// Stand-in for the Unity engine (not this project's): the frame loop that the engine runs, with the
// host's own entries (run a frame, run until idle, press a key, click a button), and the time,
// input, GUI and log members the scripts call.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static float _lastFrame = Time.now;

        /// <summary>
        /// One frame: Start (once) and Update for each component, then OnGUI, then the coroutines.
        /// </summary>
        public static void RunFrame()
        {
            // As in the engine, one frame counts at most a third of a second.
            Time.deltaTime = Math.Min(Time.now - _lastFrame, 1 / 3f);
            _lastFrame = Time.now;
            var behaviours = _behaviours.ToArray();
            foreach (var behaviour in behaviours.Where(b => !b._destroyed))
            {
                if (!behaviour._started)
                {
                    behaviour._started = true;
                    behaviour.Call("Start");
                }
                if (!behaviour._destroyed)
                    behaviour.Call("Update");
            }
            foreach (var behaviour in behaviours.Where(b => !b._destroyed))
                behaviour.Call("OnGUI");
            Input._keyDown = null;
            GUI._click = null;
            foreach (var behaviour in behaviours.Where(b => !b._destroyed))
            {
                foreach (var coroutine in behaviour._coroutines.ToArray())
                    coroutine.Step();
                behaviour._coroutines.RemoveAll(c => c._done);
            }
        }

        /// <summary>
        /// Runs frames, about 60 a second, until no coroutine waits or maxSeconds have passed;
        /// true when none waits.
        /// </summary>
        public static bool RunUntilIdle(float maxSeconds)
        {
            var end = Time.now + maxSeconds;
            bool waiting;
            do
            {
                Thread.Sleep(16);
                RunFrame();
                waiting = _behaviours.Any(b => b._coroutines.Count > 0);
            }
            while (waiting && Time.now < end);
            return !waiting;
        }

        /// <summary>
        /// Input.GetKeyDown(key) is true in the next frame.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            Input._keyDown = key;
        }

        /// <summary>
        /// GUI.Button is true for the first button of this title in the next OnGUI pass.
        /// </summary>
        public static void Click(string title)
        {
            GUI._click = title;
        }
    }

    public static class Time
    {
        static readonly Stopwatch _clock = Stopwatch.StartNew();

        internal static float now => (float)_clock.Elapsed.TotalSeconds;

        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Input
    {
        internal static KeyCode? _keyDown;

        public static bool GetKeyDown(KeyCode key) => _keyDown == key;
    }

    public static class GUI
    {
        internal static string _click;

        public static bool Button(Rect position, string text)
        {
            if (text != _click)
                return false;
            _click = null;
            return true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}
