// Stand-in for UnityEngine (engine): base of all engine objects; Instantiate is a reflection deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextInstanceId;
        private readonly int _instanceId = ++_nextInstanceId;
        private string _name;
        internal bool _isDestroyed;

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => _name;

        internal virtual void SetName(string value)
        {
            _name = value;
        }

        public int GetInstanceID() => _instanceId;

        public override string ToString() => IsNull(this) ? "null" : $"{name} ({GetType().FullName})";

        public override bool Equals(object other) => other == null ? IsNull(this) : ReferenceEquals(this, other);

        public override int GetHashCode() => _instanceId;

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o._isDestroyed;

        public static bool operator ==(Object x, Object y) => IsNull(x) || IsNull(y) ? IsNull(x) && IsNull(y) : ReferenceEquals(x, y);

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public static Object Instantiate(Object original) => Clone(original, null, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, position, rotation);

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, position, rotation);

        public static void Destroy(Object obj, float t = 0f)
        {
            EngineHost.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject._keepOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                found.AddRange(go._components.Where(c => !c._isDestroyed && type.IsInstanceOfType(c)));
            }
            return found.ToArray();
        }

        // Deep copy: every GameObject and component of the hierarchy; references into it are remapped.
        private static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, typeof(Object), map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            EngineHost.BeginBuild();
            GameObject root = CopyObjects(source, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
            {
                if (pair.Key is Component component && !(component is Transform))
                {
                    CopyFields(component, pair.Value, typeof(Component), map);
                }
            }
            root.name = source.name + "(Clone)";
            root.transform.SetParent(parent, false);
            if (parent == null)
            {
                root.transform.position = position ?? source.transform.position;
                root.transform.rotation = rotation ?? source.transform.rotation;
            }
            EngineHost.EndBuild(root);
            return (Object)map[original];
        }

        private static GameObject CopyObjects(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name);
            if (source.transform is RectTransform)
            {
                copy.AddComponentRaw(typeof(RectTransform));
            }
            map[source] = copy;
            copy._activeSelf = source._activeSelf;
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.isStatic = source.isStatic;
            foreach (Component component in source._components.Where(c => !c._isDestroyed))
            {
                Component target = component is Transform ? copy.transform : copy.AddComponentRaw(component.GetType());
                map[component] = target;
            }
            Transform sourceTransform = source.transform;
            Transform transform = copy.transform;
            CopyFields(sourceTransform, transform, typeof(Transform), map);
            transform._localPosition = sourceTransform._localPosition;
            transform._localRotation = sourceTransform._localRotation;
            transform._localScale = sourceTransform._localScale;
            foreach (Transform child in sourceTransform._children.ToArray())
            {
                CopyObjects(child.gameObject, map).transform.SetParent(transform, false);
            }
            return copy;
        }

        // Copies the instance fields declared below `stopAt` (game and stand-in fields, not engine bookkeeping).
        private static void CopyFields(object source, object target, Type stopAt, Dictionary<object, object> map)
        {
            for (Type type = source.GetType(); type != null && type != stopAt && type != typeof(object); type = type.BaseType)
            {
                if (type == typeof(MonoBehaviour) || type == typeof(Component))
                {
                    continue;
                }
                // Every instance field below stopAt is copied, including private ones without
                // SerializeField, unlike Unity's Instantiate, which copies only serialized fields
                // and leaves the rest at their defaults; delegate fields are skipped and keep what
                // the new object's construction gave them.
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        field.SetValue(target, CopyValue(field.GetValue(source), map));
                    }
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value is Delegate || value.GetType().IsValueType)
            {
                return value;
            }
            if (map.TryGetValue(value, out object mapped))
            {
                return mapped;
            }
            if (value is Object)
            {
                return value;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                map[value] = copy;
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
            {
                object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
                map[value] = copy;
                CopyFields(value, copy, typeof(object), map);
                return copy;
            }
            return value;
        }
    }
}
