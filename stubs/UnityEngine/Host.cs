// Not a Unity name: the host that Unity's player would be. It loads a scene, steps frames of simulated
// time (Start, 2D triggers, Update, animation ends, InvokeRepeating, coroutines) and sends messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public static class Host {
        internal class Invoke {
            public MonoBehaviour behaviour;
            public string method;
            public float next, rate;
        }

        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invoke> invokes = new List<Invoke>();

        public static void Load(string level, params GameObject[] scene) {
            roots.ForEach(g => g.Mark());
            roots = scene.ToList();
            coroutines.Clear();
            invokes.Clear();
            Application.LoadLevel(level);
            foreach (GameObject g in scene) { g.Wake(); }
        }

        // The scene's objects, only those active in the hierarchy unless inactive is set.
        public static List<GameObject> Objects(bool inactive) {
            var list = new List<GameObject>();
            roots.ForEach(g => Add(g, list, inactive));
            return list;
        }

        private static void Add(GameObject g, List<GameObject> list, bool inactive) {
            if (!g.activeSelf && !inactive) { return; }
            list.Add(g);
            g.transform.children.ForEach(c => Add(c.gameObject, list, inactive));
        }

        private static List<T> All<T>() where T : Component {
            return Objects(false).SelectMany(g => g.components.OfType<T>()).ToList();
        }

        private static bool Live(Behaviour b) {
            return b.enabled && b.gameObject.activeInHierarchy && !b.destroyed;
        }

        public static void Step(float deltaTime) {
            Time.deltaTime = deltaTime;
            Time.realtimeSinceStartup += deltaTime;
            Time.timeSinceLevelLoad += deltaTime;
            foreach (MonoBehaviour b in All<MonoBehaviour>().Where(b => !b.started)) {
                if (Live(b)) {
                    b.started = true;
                    b.Call("Start", null);
                }
            }
            List<Collider2D> colliders = All<Collider2D>();
            // Every overlapping pair of live colliders gets OnTriggerStay2D each frame, in both
            // directions; Unity sends it only where a collider is a trigger and a Rigidbody2D is
            // involved.
            foreach (Collider2D a in colliders) {
                foreach (Collider2D b in colliders) {
                    if (a != b && Live(a) && Live(b) && a.Overlaps(b)) { a.gameObject.SendMessage("OnTriggerStay2D", b); }
                }
            }
            foreach (MonoBehaviour b in All<MonoBehaviour>()) {
                if (b.started && Live(b)) { b.Call("Update", null); }
            }
            All<Animator>().ForEach(a => a.Tick(deltaTime));
            foreach (Invoke i in invokes.ToList()) {
                // Repeats are timed on realtimeSinceStartup here, while Unity's InvokeRepeating
                // follows scaled game time.
                if (Time.realtimeSinceStartup >= i.next) {
                    i.next += i.rate;
                    i.behaviour.Call(i.method, null);
                }
            }
            foreach (Coroutine c in coroutines.ToList()) {
                if (!c.done && c.Ready()) { c.Next(); }
            }
            coroutines.RemoveAll(c => c.done);
        }

        // A message to every behaviour active in the scene: OnApplicationPause, OnApplicationQuit, OnDestroy.
        public static void Send(string message, object value = null) {
            Objects(false).ForEach(g => g.SendMessage(message, value));
        }
    }
}
