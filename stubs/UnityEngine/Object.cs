// Stand-in for the Unity engine: objects, components and transforms, kept in one in-process world.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable CS0660, CS0661 // Equals stays by reference, as the contact sets need it.
namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object equals null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aGone = a is null || a.destroyed, bGone = b is null || b.destroyed;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public static void Destroy(Object obj, float t = 0f)
        {
            // Only GameObjects can be destroyed here, so passing a component throws
            // InvalidCastException, whereas Unity removes just that component.
            if (t > 0f) Engine.Run(null, Engine.After(t, () => Destroy(obj)), null);
            else Engine.doomed.Add((GameObject)obj);
        }

        /// <summary>
        /// This also casts to GameObject, while Unity accepts a component and keeps its object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        public static T FindFirstObjectByType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();

        public static T FindAnyObjectByType<T>() where T : Object => FindFirstObjectByType<T>();

        // The copy comes active: a prefab is an asset that stays inactive in its scene.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
            // Only the original's own components are copied, field by field. Its children are not
            // copied, and references into the original still point at it. Unity's Instantiate
            // clones the whole hierarchy and remaps those references.
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour) behaviour.awoken = behaviour.started = false;
                copy.components.Add(clone);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool kept;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy =>
            activeSelf && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is called here, unlike Unity.
            activeSelf = value;
            // Deactivating stops the coroutines of the object and all below it.
            if (!value) Engine.routines.RemoveAll(r => r.invoke == null && r.owner is not null && !r.owner.gameObject.activeInHierarchy);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this, name = name };
            components.Add(component);
            return component;
        }

        // Calls the named method, of any access, on each script of the object that has it.
        public void SendMessage(string methodName, object value = null)
        {
            // A message that no script handles passes silently, while Unity's default SendMessage
            // logs an error.
            foreach (var component in components.ToArray()) Engine.Call(component, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t is not null; t = t.parent)
            {
                if (t.GetComponent<T>() is T found) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            void Walk(Transform t)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) return;
                found.AddRange(t.gameObject.components.OfType<T>());
                foreach (var child in t.children) Walk(child);
            }
            Walk(transform);
            return found.ToArray();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine, null);

        public void Invoke(string methodName, float time) =>
            Engine.Run(this, Engine.After(time, () => Engine.Call(this, methodName)), methodName);

        public void CancelInvoke(string methodName) =>
            Engine.routines.RemoveAll(r => ReferenceEquals(r.owner, this) && r.invoke == methodName);
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        public Quaternion rotation;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        // The world position: the parent's, plus localPosition scaled by the parent's localScale.
        public Vector3 position
        {
            get
            {
                if (parent is null) return localPosition;
                Vector3 p = parent.position, s = parent.localScale;
                return new Vector3(p.x + localPosition.x * s.x, p.y + localPosition.y * s.y, p.z + localPosition.z);
            }
            set
            {
                if (parent is null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 p = parent.position, s = parent.localScale;
                localPosition = new Vector3((value.x - p.x) / s.x, (value.y - p.y) / s.y, value.z - p.z);
            }
        }

        public void SetParent(Transform p)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            position = world;
        }
    }
}
