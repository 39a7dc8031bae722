// Stand-in for the Unity engine's player loop, MonoBehaviour messages, coroutines, Invoke and Time:
// the host calls Engine.Step once a frame, as Unity's player loop would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        internal bool awake;
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine, false);

        public void Invoke(string methodName, float time) => Engine.Run(this, Later(methodName, time), true);

        IEnumerator Later(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Call(this, methodName);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1;

        internal static void Advance(float realDeltaTime)
        {
            // Real time here is only the sum of the steps, not the wall clock as in Unity.
            realtimeSinceStartup += realDeltaTime;
            deltaTime = realDeltaTime * timeScale;
            time += deltaTime;
        }
    }

    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public bool keepWhenInactive;
            public int frame;
            public float due;
        }

        static readonly List<Routine> routines = new List<Routine>();
        static int frame;

        /// <summary>
        /// One frame: advance the clocks, Start what has not started, Update every behaviour of
        /// active objects, then resume due Invokes and coroutines.
        /// </summary>
        public static void Step(float deltaTime)
        {
            frame++;
            Time.Advance(deltaTime);
            MonoBehaviour[] behaviours = GameObject.all.Where(g => g.inScene).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                if (Runs(behaviour))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.started && Runs(behaviour))
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (Routine routine in routines.ToArray())
            {
                if (routines.Contains(routine) && routine.frame < frame && Time.time >= routine.due)
                {
                    Resume(routine);
                }
            }
        }

        /// <summary>
        /// No per-component enabled flag is checked, since the stub has none; Unity skips disabled
        /// behaviours.
        /// </summary>
        static bool Runs(MonoBehaviour behaviour) => behaviour.gameObject.inScene && behaviour.gameObject.activeInHierarchy;

        internal static void Wake(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>())
            {
                if (!behaviour.awake && Runs(behaviour))
                {
                    behaviour.awake = true;
                    Call(behaviour, "Awake");
                }
            }
        }

        /// <summary>
        /// Calls the message by name whatever its access, declared on the type or a base class.
        /// </summary>
        internal static void Call(MonoBehaviour behaviour, string message)
        {
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method != null)
                {
                    // A message declared as IEnumerator, such as an IEnumerator Start, is only
                    // called here, so its body never runs; Unity runs it as a coroutine.
                    method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }

        internal static void Run(MonoBehaviour owner, IEnumerator steps, bool keepWhenInactive)
        {
            Routine routine = new Routine { owner = owner, steps = steps, keepWhenInactive = keepWhenInactive };
            routines.Add(routine);
            Resume(routine);
        }

        static void Resume(Routine routine)
        {
            if (!routine.steps.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = frame;
            // Any other yielded value waits one frame, a nested IEnumerator included, which Unity
            // would run to its end first.
            routine.due = Time.time + (routine.steps.Current is WaitForSeconds wait ? wait.seconds : 0);
        }

        /// <summary>
        /// Stops the coroutines of deactivated behaviours, and Invokes too once destroyed.
        /// </summary>
        internal static void Prune()
        {
            routines.RemoveAll(r => r.owner.destroyed || !r.keepWhenInactive && !r.owner.gameObject.activeInHierarchy);
        }
    }
}
