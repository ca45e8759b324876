// Stand-in for the Unity engine: the loaded scene's objects and the frame that the host runs.
namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The objects at the top of the loaded scene.</summary>
        public static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly HashSet<GameObject> doomed = new HashSet<GameObject>();
        internal static int frame;
        static float physicsDue;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>An object and all below it; with activeOnly, what is switched off is left out.</summary>
        public static IEnumerable<GameObject> Tree(GameObject g, bool activeOnly)
        {
            if (activeOnly && !g.activeSelf) yield break;
            yield return g;
            foreach (Transform child in g.transform.children.ToList())
                foreach (GameObject below in Tree(child.gameObject, activeOnly)) yield return below;
        }

        public static IEnumerable<GameObject> All(bool activeOnly) => roots.ToList().SelectMany(g => Tree(g, activeOnly));
        internal static List<GameObject> Live() => All(true).ToList();
        static List<MonoBehaviour> Behaviours() => Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        /// <summary>Sends a message to every behaviour on an active object.</summary>
        public static void Send(string message)
        {
            foreach (MonoBehaviour b in Behaviours()) b.Call(message);
        }

        static void StartNew() => Behaviours().ForEach(b => b.Begin());

        /// <summary>One frame of 0.02 s: input, physics steps, Start, Update, coroutines, then the
        /// removals and a scene load asked for in the frame.</summary>
        public static void Frame()
        {
            Input.Next();
            frame++;
            Time.deltaTime = 0.02f * Time.timeScale;
            Time.time += Time.deltaTime;
            for (physicsDue += Time.deltaTime; physicsDue >= 0.0199f; physicsDue -= 0.02f)
            {
                StartNew();
                Send("FixedUpdate");
                Step();
            }
            StartNew();
            Send("Update");
            Behaviours().ForEach(b => b.Resume());
            EndFrame();
        }

        public static void EndFrame()
        {
            foreach (GameObject g in doomed)
                if (g.transform.parent == null) roots.Remove(g); else g.transform.parent.children.Remove(g.transform);
            doomed.Clear();
            SceneManagement.SceneManager.LoadPending();
        }

        /// <summary>Moves the bodies, then tells each pair of colliders that has just met, one of
        /// them on a Rigidbody's object.</summary>
        static void Step()
        {
            List<GameObject> live = Live();
            foreach (Rigidbody body in live.Select(g => g.GetComponent<Rigidbody>()).Where(b => b != null))
                body.transform.position += body.velocity * 0.02f;
            List<Collider> colliders = live.SelectMany(g => g.components.OfType<Collider>()).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !a.Overlaps(b)) continue;
                    if (a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)) || touching.Contains((b, a))) continue;
                    Meet(a, b);
                    Meet(b, a);
                }
            touching = now;
        }

        static void Meet(Collider self, Collider other)
        {
            object news = self.isTrigger || other.isTrigger ? other
                : new Collision { gameObject = other.gameObject, contacts = new[] { new ContactPoint { point = other.Closest(self.transform.position) } } };
            foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>())
                b.Call(news is Collider ? "OnTriggerEnter" : "OnCollisionEnter", news);
        }
    }
}
