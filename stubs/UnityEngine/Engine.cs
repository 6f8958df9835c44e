// Stand-in for Unity's player loop: Engine is the host side (run a frame, run seconds, press a key,
// clear everything); Time, Input, KeyCode, Debug, Gizmos and the inspector attributes are what the
// scripts read of the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Pending
        {
            public MonoBehaviour owner; public string method; public float due;
            public Pending(MonoBehaviour o, string m, float d) { owner = o; method = m; due = d; }
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysNow = new HashSet<KeyCode>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void PressKey(KeyCode key) { keysNext.Add(key); }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.deltaTime);
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Step()
        {
            // Time advances by a fixed 0.02 s each frame and ignores Time.timeScale, whereas Unity
            // measures deltaTime and scales both it and Time.time.
            Time.time += Time.deltaTime;
            Time.fixedTime = Time.time;
            keysNow.Clear();
            keysNow.UnionWith(keysNext);
            keysNext.Clear();

            foreach (MonoBehaviour mb in toStart.ToArray())
            {
                if (!mb) { toStart.Remove(mb); continue; }
                if (!mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                toStart.Remove(mb);
                mb.started = true;
                Send(mb, "Start");
            }
            // FixedUpdate runs exactly once per frame, with fixedTime equal to time, unlike Unity,
            // which may run zero or several fixed steps in a frame.
            Broadcast("FixedUpdate");
            Physics2D.Step();
            Broadcast("Update");
            LeanTween.Tick();
            foreach (Pending p in invokes.Where(p => p.due <= Time.time).OrderBy(p => p.due).ToArray())
            {
                invokes.Remove(p);
                if (p.owner) Send(p.owner, p.method);
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!coroutines.Contains(co)) continue;
                // Each coroutine moves one step per frame whatever it yielded, unlike Unity, which
                // waits on a yielded instruction such as WaitForSeconds.
                if (!co.owner || !co.owner.gameObject.activeInHierarchy || !Advance(co)) coroutines.Remove(co);
            }
            Broadcast("LateUpdate");

            objects.RemoveAll(g => !g);
            scripts.RemoveAll(s => !s);
            invokes.RemoveAll(p => !p.owner);
            SceneManagement.SceneManager.LoadPending();
        }

        public static void Clear()
        {
            foreach (GameObject g in objects) g.MarkDestroyed();
            objects.Clear(); scripts.Clear(); toStart.Clear(); invokes.Clear(); coroutines.Clear();
            keysNext.Clear(); keysNow.Clear();
            Time.time = 0; Time.fixedTime = 0; Time.timeScale = 1;
            LeanTween.cancelAll();
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.Unload();
            Physics2D.Reset();
        }

        internal static void Wake(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.awoken) return;
            mb.awoken = true;
            scripts.Add(mb);
            toStart.Add(mb);
            Send(mb, "Awake");
        }

        internal static bool Advance(Coroutine co)
        {
            try { return co.routine.MoveNext(); }
            catch (Exception e) { Report(co.owner, "coroutine", e); return false; }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in scripts.ToArray())
                if (mb && mb.started && mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, message);
        }

        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo m = Find(mb.GetType(), message);
            if (m == null) return;
            try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Report(mb, message, e.InnerException); }
        }

        static void Report(MonoBehaviour mb, string message, Exception e)
        {
            Console.WriteLine("Exception in " + mb.GetType().Name + "." + message + " on " + mb.name + ": " + e.GetType().Name + ": " + e.Message);
        }

        static MethodInfo Find(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out MethodInfo found)) return found;
            for (Type k = t; k != null && found == null; k = k.BaseType)
                found = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
            methods[(t, name)] = found;
            return found;
        }
    }

    public static class Time
    {
        public static float time;
        public static float fixedTime;
        public static float deltaTime = 0.02f;
        public static float timeScale = 1;
    }

    public enum KeyCode { None, LeftArrow, RightArrow, UpArrow, DownArrow, Return }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keysNow.Contains(key); }
        public static bool GetKeyDown(string name)
        {
            return Enum.TryParse(name, true, out KeyCode key) && GetKeyDown(key);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void DrawLine(Vector3 a, Vector3 b, Color color, float duration = 0) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 a, Vector3 b) { }
    }

    public class HideInInspector : Attribute { }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
