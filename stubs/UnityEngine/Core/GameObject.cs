// Stand-in for UnityEngine (engine): GameObject, a named holder of components in a transform hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _isAsset;
        internal bool _keepOnLoad;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            AddComponentRaw(typeof(Transform));
            EngineHost.Register(this);
        }

        public Transform transform { get; private set; }
        /// <summary>
        /// Any int is stored here, unlike Unity, which rejects layers outside 0 to 31 with an
        /// error.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted here, unlike Unity, which throws when the tag is not defined in
        /// the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool isStatic { get; set; }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Matches only the exact name of an active object, unlike Unity, which also accepts a
        /// slash-separated path such as "Parent/Child" and looks it up through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) =>
            EngineHost.SceneObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf != value)
            {
                _activeSelf = value;
                EngineHost.Refresh(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            Component component = AddComponentRaw(componentType);
            EngineHost.Refresh(this, component);
            return component;
        }

        // Adds without lifecycle calls; a Transform subtype (RectTransform) replaces the Transform.
        internal Component AddComponentRaw(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType, true);
            component._gameObject = this;
            if (component is MonoBehaviour)
            {
                InitSerializedFields(component);
            }
            if (component is Transform newTransform)
            {
                Transform old = transform;
                transform = newTransform;
                if (old != null)
                {
                    newTransform.TakeOver(old);
                    _components[_components.IndexOf(old)] = newTransform;
                    old._isDestroyed = true;
                    return newTransform;
                }
            }
            _components.Add(component);
            return component;
        }

        // As Unity's serializer does: serialized lists, arrays, strings and [Serializable] classes
        // of a script are never null.
        private static void InitSerializedFields(Component component)
        {
            for (Type type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    Type fieldType = field.FieldType;
                    if ((!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) || field.IsDefined(typeof(NonSerializedAttribute), false) || field.GetValue(component) != null)
                    {
                        continue;
                    }
                    if (fieldType == typeof(string))
                    {
                        field.SetValue(component, "");
                    }
                    else if (fieldType.IsArray)
                    {
                        field.SetValue(component, Array.CreateInstance(fieldType.GetElementType(), 0));
                    }
                    else if ((fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
                        || (fieldType.IsClass && fieldType.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(fieldType) && !typeof(Delegate).IsAssignableFrom(fieldType) && fieldType.GetConstructor(Type.EmptyTypes) != null))
                    {
                        field.SetValue(component, Activator.CreateInstance(fieldType));
                    }
                }
            }
        }

        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();

        public Component GetComponent(Type type) => GetComponents(type).FirstOrDefault();

        public T[] GetComponents<T>() => _components.Where(c => !c._isDestroyed).OfType<T>().ToArray();

        public Component[] GetComponents(Type type) => _components.Where(c => !c._isDestroyed && type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            found.AddRange(GetComponents<T>());
            foreach (Transform child in transform._children)
            {
                child.gameObject.CollectInChildren(found, includeInactive);
            }
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                EngineHost.CallMessage(behaviour, methodName, value);
            }
        }
    }
}
