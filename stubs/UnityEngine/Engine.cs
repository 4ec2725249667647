// Stand-in for the Unity engine: the player loop, scene loading, and a reset between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator body;
        public string invoke;
        public double due;
    }

    public static class Engine
    {
        // The build's scenes by build index, each a builder of that scene's objects.
        public static readonly List<Action> Scenes = new List<Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static int activeScene;
        internal static int? sceneToLoad;
        private static double time;
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static IEnumerable<GameObject> ActiveObjects => objects.Where(o => o.activeInHierarchy);

        // One frame: Awake, Start, FixedUpdate, physics, contacts, Update, due waits; then destroys and a load.
        public static void Step()
        {
            time += Time.deltaTime;
            // Awake runs at the next Step after an object is made, not at creation or
            // instantiation as in Unity, so new objects see no Awake until the following frame.
            foreach (var b in Live<MonoBehaviour>().Where(b => !b.awoken))
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (var b in Live<MonoBehaviour>().Where(b => b.enabled && !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            Send("FixedUpdate");
            Physics2D.Simulate(Time.deltaTime);
            SendContacts();
            Send("Update");
            foreach (var r in routines.ToArray())
            {
                if (r.due <= time + 1e-4 && routines.Contains(r)) Advance(r);
            }
            foreach (var g in doomed.ToArray()) Kill(g);
            doomed.Clear();
            if (sceneToLoad is int index)
            {
                sceneToLoad = null;
                foreach (var g in objects.Where(g => g.transform.parent is null && !g.kept).ToList()) Kill(g);
                activeScene = index;
                Scenes[index]();
            }
        }

        public static void Reset()
        {
            foreach (var g in objects.ToArray()) Kill(g);
            Scenes.Clear();
            routines.Clear();
            doomed.Clear();
            contacts.Clear();
            activeScene = 0;
            sceneToLoad = null;
            time = 0;
        }

        internal static List<T> Live<T>() => ActiveObjects.SelectMany(o => o.components).OfType<T>().ToList();

        internal static void Call(Component c, string method, object value = null)
        {
            if (c.destroyed || !(c is MonoBehaviour)) return;
            var m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
        }

        private static void Send(string method)
        {
            foreach (var b in Live<MonoBehaviour>())
            {
                if (b.enabled && b.started && b.gameObject.activeInHierarchy) Call(b, method);
            }
        }

        // Contacts: colliders within touching distance, one of them with a body; new ones and ended triggers are told.
        private static void SendContacts()
        {
            var colliders = Live<Collider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!ReferenceEquals(a.gameObject, b.gameObject)
                        && (a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null)
                        && Physics2D.Depth(a.bounds, b.bounds) >= -Physics2D.Touch)
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var (a, b) in now.Except(contacts).ToList())
            {
                if (a.isTrigger || b.isTrigger)
                {
                    a.gameObject.SendMessage("OnTriggerEnter2D", b);
                    b.gameObject.SendMessage("OnTriggerEnter2D", a);
                }
                else
                {
                    a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(b.gameObject));
                    b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(a.gameObject));
                }
            }
            // Only ended trigger contacts send an exit message here; Unity also sends
            // OnCollisionExit2D, and the Stay messages, neither of which this stub ever sends.
            foreach (var (a, b) in contacts.Except(now).Where(p => p.Item1.isTrigger || p.Item2.isTrigger).ToList())
            {
                a.gameObject.SendMessage("OnTriggerExit2D", b);
                b.gameObject.SendMessage("OnTriggerExit2D", a);
            }
            contacts = now;
        }

        internal static void Run(MonoBehaviour owner, IEnumerator body, string invoke)
        {
            var routine = new Routine { owner = owner, body = body, invoke = invoke };
            routines.Add(routine);
            Advance(routine);
        }

        // Runs a routine to its next yield: null waits a frame, a wait its seconds on the frame clock.
        private static void Advance(Routine r)
        {
            if (!r.body.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            r.due = time + (r.body.Current is YieldInstruction wait ? wait.seconds : Time.deltaTime);
        }

        internal static IEnumerator After(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        // A destroyed object takes its children and components with it, and their routines stop.
        private static void Kill(GameObject g)
        {
            if (g.destroyed) return;
            g.destroyed = true;
            objects.Remove(g);
            g.transform.parent?.children.Remove(g.transform);
            foreach (var c in g.components) c.destroyed = true;
            foreach (var child in g.transform.children.ToArray()) Kill(child.gameObject);
            routines.RemoveAll(r => r.owner is not null && r.owner.destroyed);
        }
    }
}
