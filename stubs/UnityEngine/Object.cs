// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): plain objects kept in the active scene's list; nothing is drawn.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // False for null and for a destroyed object, as in Unity.
        public static implicit operator bool(Object obj)
        {
            return obj is not null && !obj.destroyed;
        }

        // Only GameObjects are instantiated here: the copy has the original's name, state and place.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject;
            // The copy gets only a fresh Transform, so none of the original's other components or
            // children are cloned, unlike Unity, which copies them all. A non-GameObject original
            // leaves source null and throws here.
            GameObject copy = new GameObject(source.name + "(Clone)");
            copy.SetActive(source.activeSelf);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy as T;
        }

        public static void Destroy(Object obj)
        {
            // The object is marked destroyed and leaves the scene list at once, unlike Unity,
            // which destroys it at the end of the frame. A destroyed component stays in its
            // GameObject's list, so GetComponent still returns it.
            obj.destroyed = true;
            Engine.Objects.Remove(obj as GameObject);
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            foreach (GameObject gameObject in Engine.Objects)
            {
                T found = gameObject.GetComponent<T>();
                if (found != null && gameObject.activeInHierarchy)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();
        private bool active = true;

        // A new object belongs to the scene that is being built or played.
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal IEnumerable<Component> Components { get { return components; } }

        public void SetActive(bool value)
        {
            // Only the flag changes: no OnEnable or OnDisable is called, unlike Unity.
            active = value;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        // Calls the parameterless method of that name, private or not, after time seconds of scaled time.
        public void Invoke(string methodName, float time)
        {
            Engine.Invokes.Add(new Engine.Invocation(this, Engine.Method(this, methodName), Time.time + time));
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.Routines.RemoveAll(running => running.Body == routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain field: moving or reparenting a parent leaves its children's position unchanged,
        /// unlike Unity, where position is world space and follows the parent.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        public Transform parent;
    }
}
