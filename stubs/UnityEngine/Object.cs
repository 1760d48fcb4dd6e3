// Stand-in for the Unity engine (not this project's): objects, components and coroutines, only the
// members the scripts call. Host.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// Removes the object (a GameObject with all its components) at once and runs OnDestroy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var gameObject = obj as GameObject;
            var components = gameObject != null ? gameObject._components.ToArray() : new[] { (Component)obj };
            obj._destroyed = true;
            foreach (var component in components)
            {
                component.gameObject._components.Remove(component);
                component._destroyed = true;
                if (component is MonoBehaviour behaviour && Host._behaviours.Remove(behaviour))
                    behaviour.Call("OnDestroy");
            }
        }

        // One scene only: nothing is unloaded.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        // As in the engine, a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            if (a is null || a._destroyed)
                return b is null || b._destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o && this == o;

        public override int GetHashCode() => base.GetHashCode();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();

        public Transform transform { get; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        /// <summary>
        /// Runs Awake at once; Start waits for the next frame.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.gameObject = this;
            _components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Host._behaviours.Add(behaviour);
                behaviour.Call("Awake");
            }
            return component;
        }

        public T GetComponent<T>() where T : Component => _components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    /// <summary>
    /// Position without rotation or scale: position is the parent's position plus localPosition.
    /// </summary>
    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool _started;
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

        /// <summary>
        /// Runs the routine up to its first yield now, and the rest in later frames.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            _coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            return StartCoroutine((IEnumerator)Invoke(methodName, value));
        }

        internal void Call(string message) => Invoke(message);

        object Invoke(string methodName, params object[] args)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public sealed class Coroutine
    {
        readonly IEnumerator _routine;
        float _wakeAt;
        internal bool _done;

        internal Coroutine(IEnumerator routine)
        {
            _routine = routine;
        }

        /// <summary>
        /// Moves the routine on once its wait is over; an exception is logged and ends it alone.
        /// </summary>
        internal void Step()
        {
            if (_done || Time.now < _wakeAt)
                return;
            try
            {
                _done = !_routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.Log(e);
                _done = true;
            }
            // null, 0 or anything else waits one frame.
            _wakeAt = _routine.Current is YieldInstruction wait ? Time.now + wait._seconds : 0;
        }
    }

    public class YieldInstruction
    {
        internal float _seconds;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        public WaitForSecondsRealtime(float seconds)
        {
            _seconds = seconds;
        }
    }
}
