// Stand-in for the Unity engine's player loop: the build list of scenes, the steps of time that
// call the scripts' messages and coroutines, the audio clock and the mouse pointer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float StepSeconds = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static (string name, Action build)[] buildList;
        internal static Scene activeScene;
        internal static int pendingScene = -1;
        static int steps;
        internal static GameObject pointer;
        static bool released;
        internal static bool mouseUp;

        internal static double time => steps * (double)StepSeconds;

        /// <summary>Every object of the loaded scenes, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects => objects.ToArray();

        /// <summary>Starts afresh with this build list and loads its scene 0.</summary>
        public static void Boot(params (string name, Action build)[] scenes)
        {
            objects.Clear();
            coroutines.Clear();
            steps = 0;
            pointer = null;
            released = mouseUp = false;
            buildList = scenes;
            Load(0);
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / StepSeconds); i > 0; i--) Step();
        }

        /// <summary>One step: audio time, Start, FixedUpdate, Update, coroutines, then a scene load.</summary>
        public static void Step()
        {
            steps++;
            mouseUp = released;
            released = false;
            foreach (GameObject g in Objects)
                foreach (AudioSource source in g.components.OfType<AudioSource>()) source.Advance();
            Call("FixedUpdate");
            Call("Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner.gameObject.destroyed || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
                else if (c.yieldedAt < steps && time >= c.wakeAt - 1e-6) Resume(c);
            }
            if (pendingScene >= 0) Load(pendingScene);
        }

        /// <summary>Puts the pointer on an object, or takes it off with null.</summary>
        public static void PointAt(GameObject target)
        {
            if (pointer != null && pointer.activeInHierarchy) SendAll(pointer, "OnMouseExit");
            pointer = target;
            if (ColliderUnderPointer() != null) SendAll(pointer, "OnMouseEnter");
        }

        /// <summary>Releases the left button: GetMouseButtonUp(0) holds for the next step.</summary>
        public static void Release() => released = true;

        internal static Collider2D ColliderUnderPointer() =>
            pointer != null && pointer.activeInHierarchy && !pointer.destroyed
                ? pointer.components.OfType<Collider2D>().FirstOrDefault(c => c.enabled) : null;

        static void Load(int index)
        {
            pendingScene = -1;
            foreach (GameObject g in objects.Where(g => !g.transform.root.gameObject.persistent).ToArray())
            {
                g.destroyed = true;
                objects.Remove(g);
            }
            activeScene = new Scene { name = buildList[index].name, buildIndex = index };
            buildList[index].build();
        }

        static IEnumerable<MonoBehaviour> Live() =>
            Objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.isActiveAndEnabled);

        static void Call(string message)
        {
            foreach (MonoBehaviour b in Live().Where(b => !b.started).ToArray())
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in Live().ToArray())
                if (b.started && b.isActiveAndEnabled) Send(b, message);
        }

        static void SendAll(GameObject target, string message)
        {
            foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToArray()) Send(b, message);
        }

        /// <summary>Calls a script's message by name, private ones too; an error is printed and the loop goes on.</summary>
        internal static void Send(Component target, string message)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
                messages[(type, message)] = method = type.GetMethod(message,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method == null || !(target is MonoBehaviour)) return;
            try { method.Invoke(target, null); }
            catch (TargetInvocationException e) { Console.WriteLine($"{e.InnerException} in {type.Name}.{message}"); }
        }

        internal static void Resume(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Console.WriteLine(e); more = false; }
            coroutines.Remove(c);
            if (!more) return;
            c.yieldedAt = steps;
            c.wakeAt = c.routine.Current is WaitForSeconds wait ? time + wait.seconds : 0;
            coroutines.Add(c);
        }
    }
}
