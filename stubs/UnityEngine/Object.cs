// Stands in for the Unity engine's objects: game objects, components, transforms and the copying,
// finding and destroying of them. Engine.cs holds the frame loop that calls their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>A destroyed object equals null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aGone = a is null || a.destroyed;
            bool bGone = b is null || b.destroyed;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives only the name, where Unity appends the type in brackets, as in "Player
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.toDestroy.Add(obj);

        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        /// <summary>
        /// Copies the whole object with its children and their components' fields. Fields that point
        /// inside the copied hierarchy point to the copies.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = (original as Component)?.gameObject ?? original as GameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = Copy(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (Component component in map.Values.OfType<Component>())
            {
                for (Type t = component.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (t == typeof(Transform) || t == typeof(MonoBehaviour))
                        {
                            continue;
                        }
                        // Every instance field is carried over by the memberwise clone, private
                        // and non-serialized ones too, where Unity copies only serialized fields;
                        // arrays are cloned and remapped here, but a List or any other object not
                        // in the map stays shared by original and copy, unlike Unity, which gives
                        // the copy its own.
                        object value = field.GetValue(component);
                        if (value is Array array && value is not string)
                        {
                            array = (Array)array.Clone();
                            for (int i = 0; i < array.Length; i++)
                            {
                                if (array.GetValue(i) is object item && map.TryGetValue(item, out object mappedItem))
                                {
                                    array.SetValue(mappedItem, i);
                                }
                            }
                            field.SetValue(component, array);
                        }
                        else if (value != null && map.TryGetValue(value, out object mapped))
                        {
                            field.SetValue(component, mapped);
                        }
                    }
                }
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.Join();
            return original is Component ? (T)map[original] : (T)(Object)copy;
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, null) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
            map[source] = copy;
            foreach (Component component in source.components)
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour)
                {
                    behaviour.awoken = behaviour.started = false;
                }
                if (clone is Transform transform)
                {
                    copy.transform = transform;
                    transform.children = new List<Transform>();
                    transform.ParentTo(parent);
                }
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                Copy(child.gameObject, copy.transform, map);
            }
            return copy;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf = true;
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool kept, inScene;

        public GameObject(string name) : this(name, new Transform())
        {
        }

        /// <summary>For the host: a UI object whose transform is a RectTransform.</summary>
        public GameObject(string name, Transform transform)
        {
            this.name = name;
            if (transform != null)
            {
                this.transform = transform;
                transform.gameObject = this;
                components.Add(transform);
            }
            // Outside a scene build the object never joins the scene, so finds and raycasts miss
            // it and AddComponent sends no Awake, unlike Unity, where a new GameObject is in the
            // scene at once.
            if (Engine.building && transform != null)
            {
                Join();
            }
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Components first active in the hierarchy get Awake at once, outside a scene load.</summary>
        public void SetActive(bool value)
        {
            // Deactivating only clears the flag here, while Unity calls OnDisable on the enabled
            // scripts.
            activeSelf = value;
            if (value && inScene && !Engine.building)
            {
                Engine.Awaken(this);
            }
        }

        internal void Join()
        {
            foreach (GameObject g in Tree())
            {
                g.inScene = true;
                Engine.objects.Add(g);
            }
            if (!Engine.building)
            {
                Engine.Awaken(this);
            }
        }

        /// <summary>This object, then its children depth first, in hierarchy order.</summary>
        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
            {
                foreach (GameObject g in child.gameObject.Tree())
                {
                    yield return g;
                }
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (inScene && !Engine.building)
            {
                Engine.Awaken(this);
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>()
        {
            return Tree().Where(g => g.activeInHierarchy && !g.destroyed).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public bool CompareTag(string value) => tag == value;

        public static GameObject FindGameObjectWithTag(string value)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            return Engine.objects.FirstOrDefault(g => g.tag == value && g.activeInHierarchy);
        }

        /// <summary>Calls the method of that name on every enabled script of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // Disabled scripts are skipped and a message nothing receives passes silently, where
            // Unity also calls disabled scripts and by default logs an error when there is no
            // receiver.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                if (behaviour.enabled)
                {
                    behaviour.Call(methodName, value);
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public bool CompareTag(string value) => gameObject.CompareTag(value);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>Calls a method found by name, private ones included, with the argument if it takes one.</summary>
        internal void Call(string methodName, object value = null)
        {
            MethodInfo method = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(m => m.Name == methodName && m.GetParameters().Length <= (value == null ? 0 : 1))
                .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
            if (method == null)
            {
                return;
            }
            object[] args = method.GetParameters().Length == 0 ? null : new[] { Convert(value, method.GetParameters()[0].ParameterType) };
            if (method.Invoke(this, args) is IEnumerator routine)
            {
                StartCoroutine(routine);
            }
        }

        static object Convert(object value, Type type) => value is string s && type != typeof(string) ? System.Convert.ChangeType(s, type) : value;

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time, repeat = repeatRate });
        }

        /// <summary>Runs to the first yield at once.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Resume(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines() => Engine.coroutines.RemoveAll(c => c.owner == this);
    }

    public class Transform : Component
    {
        Vector3 worldPosition;
        /// <summary>
        /// Rotation is a plain world value: turning a parent leaves its children's rotations and
        /// positions unchanged, unlike Unity.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        /// <summary>The world position; children follow their parent.</summary>
        public Vector3 position
        {
            get => worldPosition;
            set
            {
                Vector3 delta = value - worldPosition;
                foreach (GameObject g in gameObject.Tree())
                {
                    g.transform.worldPosition += delta;
                }
            }
        }

        /// <summary>Setting the parent keeps the world position.</summary>
        public Transform parent
        {
            get => parentTransform;
            set => ParentTo(value);
        }

        internal void ParentTo(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }

        public void SetParent(Transform value) => ParentTo(value);
        public Transform GetChild(int index) => children[index];
        public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers);
        public void Translate(Vector3 translation) => position = position + rotation * translation;
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
