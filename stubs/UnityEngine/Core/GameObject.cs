// Stand-in for UnityEngine.GameObject (engine core): components, activation, tags and lookup.
using System;
using System.Collections.Generic;
using EngineStandIn;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal Scene sceneRef;
        /// <summary>Prefab assets, and objects of a scene or clone still being built: no lifecycle calls.</summary>
        internal bool suspended;
        internal bool isAsset;

        [SerializeField]
        private bool m_IsActive = true;
        [SerializeField]
        private string m_TagString = "Untagged";
        [SerializeField]
        private int m_Layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.Register(this);
            transformComponent = (Transform)AddComponentInternal(typeof(Transform), false);
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform
        {
            get { return transformComponent; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Scene scene
        {
            get { return transform.root.gameObject.sceneRef; }
        }

        public string tag
        {
            get { return m_TagString; }
            // Any string is accepted here, unlike Unity, which throws when the tag is not defined
            // in the tag manager.
            set { m_TagString = value; }
        }

        public int layer
        {
            get { return m_Layer; }
            // Any int is stored here, while Unity allows only layers 0 to 31 and reports an error
            // otherwise.
            set { m_Layer = value; }
        }

        public bool activeSelf
        {
            get { return m_IsActive; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || suspended || isAsset || !m_IsActive)
                {
                    return false;
                }
                Transform parent = transformComponent.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_IsActive == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_IsActive = value;
            bool now = activeInHierarchy;
            if (was != now)
            {
                Engine.ActivationChanged(this, now);
            }
        }

        public bool CompareTag(string tag)
        {
            // An undefined tag simply gives false in this stub, whereas Unity reports an error for
            // it.
            return m_TagString == tag;
        }

        internal void MoveToScene(Scene target)
        {
            sceneRef = target;
        }

        internal Component AddComponentInternal(Type type, bool lifecycle, bool requirements = true)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (requirements && required.m_Type0 != null && GetComponent(required.m_Type0) == null)
                {
                    AddComponentInternal(required.m_Type0, lifecycle);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Cloner.InitializeSerializedFields(c, 0);
            c.gameObjectRef = this;
            components.Add(c);
            Engine.RegisterComponent(c);
            if (lifecycle && activeInHierarchy)
            {
                Engine.Awaken(c);
            }
            return c;
        }

        public Component AddComponent(Type componentType)
        {
            return AddComponentInternal(componentType, true);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c.GetType().Name == type)
                {
                    return c;
                }
            }
            return null;
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> result = new List<Component>();
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in GetComponents(typeof(T)))
            {
                result.Add((T)(object)c);
            }
            return result.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (Component c in CollectInChildren(type, includeInactive))
            {
                return c;
            }
            return null;
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            return CollectInChildren(type, includeInactive).ToArray();
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            foreach (Component c in CollectInChildren(typeof(T), includeInactive))
            {
                result.Add((T)(object)c);
            }
            return result.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            GetComponentsInChildren(false, results);
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy && !isAsset)
                {
                    continue;
                }
                Component c = t.gameObject.GetComponent(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public Component[] GetComponentsInParent(Type type, bool includeInactive)
        {
            List<Component> result = new List<Component>();
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy || isAsset)
                {
                    result.AddRange(t.gameObject.GetComponents(type));
                }
            }
            return result.ToArray();
        }

        public T[] GetComponentsInParent<T>()
        {
            return GetComponentsInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            foreach (Component c in GetComponentsInParent(typeof(T), includeInactive))
            {
                result.Add((T)(object)c);
            }
            return result.ToArray();
        }

        internal List<Component> CollectInChildren(Type type, bool includeInactive)
        {
            List<Component> result = new List<Component>();
            Collect(this, type, includeInactive || isAsset || suspended, result);
            return result;
        }

        private static void Collect(GameObject go, Type type, bool includeInactive, List<Component> result)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            result.AddRange(go.GetComponents(type));
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, type, includeInactive, result);
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.LiveGameObjects())
            {
                if (go.activeInHierarchy && Matches(go, name))
                {
                    return go;
                }
            }
            return null;
        }

        private static bool Matches(GameObject go, string path)
        {
            string[] parts = path.Trim('/').Split('/');
            Transform t = go.transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.name != parts[i])
                {
                    return false;
                }
                t = t.parent;
            }
            return !path.StartsWith("/") || t == null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// An undefined tag gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject go in Engine.LiveGameObjects())
            {
                if (go.activeInHierarchy && go.CompareTag(tag))
                {
                    result.Add(go);
                }
            }
            return result.ToArray();
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    Engine.CallMessage(c, methodName, value);
                }
            }
        }

        public void BroadcastMessage(string methodName)
        {
            foreach (Component c in CollectInChildren(typeof(MonoBehaviour), false))
            {
                Engine.CallMessage(c, methodName, null);
            }
        }
    }
}
