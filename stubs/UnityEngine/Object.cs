// Stand-in for the Unity engine: objects, components, the transform tree and behaviours whose
// messages and coroutines are found by name.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>The object goes at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);

        /// <summary>A copy with its components' field values and its children, placed at position.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = original.Clone();
            copy.name += "(Clone)";
            copy.transform.position = position;
            if (copy.activeInHierarchy) copy.Enable();
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        /// <summary>A new object stands at the top of the loaded scene.</summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.roots.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>() => Engine.Tree(this, false).SelectMany(g => g.components.OfType<T>()).ToArray();

        /// <summary>Turning on sends OnEnable; turning off stops the coroutines below it.</summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) Enable();
            if (!value)
                foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>()) b.routines.Clear();
        }

        public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(g => g.tag == tag);

        internal void Enable()
        {
            foreach (GameObject g in Engine.Tree(this, true).ToList())
                foreach (Component c in g.components.ToList()) c.Enabled();
        }

        internal GameObject Clone()
        {
            GameObject copy = new GameObject(name) { tag = tag, active = active };
            copy.transform.localPosition = transform.localPosition;
            foreach (Component c in components)
            {
                Component k = c.Copy();
                k.gameObject = copy;
                copy.components.Add(k);
            }
            foreach (Transform child in transform.children) child.gameObject.Clone().transform.parent = copy.transform;
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        internal virtual void Enabled() { }
        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        public Vector3 localPosition, eulerAngles;
        internal readonly List<Transform> children = new List<Transform>();
        Transform up;

        /// <summary>The host's link for groups: a child leaves the top of the scene.</summary>
        public Transform parent
        {
            get => up;
            set
            {
                if (up == null) Engine.roots.Remove(gameObject); else up.children.Remove(this);
                up = value;
                if (up == null) Engine.roots.Add(gameObject); else up.children.Add(this);
            }
        }

        /// <summary>A child keeps its offset from its parent; a parent's rotation is not applied.</summary>
        public Vector3 position
        {
            get => up == null ? localPosition : up.position + localPosition;
            set => localPosition = up == null ? value : value - up.position;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Matrix4x4 localToWorldMatrix => new Matrix4x4(position, eulerAngles);

        /// <summary>The angles add up per axis, which is exact for turns about a single axis, the
        /// only kind the scripts make; so both spaces give the same result.</summary>
        public void Rotate(Vector3 eulers, Space relativeTo) => eulerAngles += eulers;
    }

    public class MonoBehaviour : Component
    {
        internal class Routine { public IEnumerator steps; public int frame; public float time; }

        bool started;
        internal List<Routine> routines = new List<Routine>();

        public void StartCoroutine(string methodName) => Step(new Routine { steps = (IEnumerator)Call(methodName) });

        internal object Call(string message, params object[] args) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);

        internal void Begin()
        {
            if (started) return;
            started = true;
            Call("Start");
        }

        internal override void Enabled() => Call("OnEnable");

        internal override Component Copy()
        {
            MonoBehaviour b = (MonoBehaviour)base.Copy();
            b.started = false;
            b.routines = new List<Routine>();
            return b;
        }

        /// <summary>Runs each coroutine whose wait is over on to its next yield.</summary>
        internal void Resume()
        {
            foreach (Routine r in routines.ToList())
                if (Engine.frame >= r.frame && Time.time >= r.time && routines.Contains(r)) Step(r);
        }

        void Step(Routine r)
        {
            routines.Remove(r);
            if (!r.steps.MoveNext() || !gameObject.activeInHierarchy) return;
            r.frame = Engine.frame + 1;
            r.time = r.steps.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            routines.Add(r);
        }
    }
}
