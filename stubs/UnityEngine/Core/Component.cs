// Stand-in for UnityEngine (engine): Component, Behaviour and MonoBehaviour (lifecycle run by EngineHost).
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Component members forward to the owning GameObject, and MonoBehaviour hands coroutines and
    /// timed invokes to EngineHost. Setting enabled on a MonoBehaviour makes EngineHost recheck it,
    /// so OnEnable or OnDisable runs when its state changes.
    /// </summary>
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;

        public string tag
        {
            get => _gameObject.tag;
            set => _gameObject.tag = value;
        }

        internal override string GetName() => _gameObject.name;

        internal override void SetName(string value)
        {
            _gameObject.name = value;
        }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                if (this is MonoBehaviour behaviour)
                {
                    EngineHost.Refresh(behaviour);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _onEnableCalled;
        internal bool _started;
        internal bool _registered;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);

        public void StopCoroutine(IEnumerator routine)
        {
            EngineHost.StopCoroutines(c => c.Owner == this && c.Routine == routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            EngineHost.StopCoroutines(c => c == routine);
        }

        public void Invoke(string methodName, float time)
        {
            EngineHost.AddInvoke(this, methodName, time, 0f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // As in the engine, a repeat rate of (about) zero is refused.
            if (repeatRate <= 0.00001f)
            {
                throw new System.ArgumentException("InvokeRepeating needs a repeat rate above zero");
            }
            EngineHost.AddInvoke(this, methodName, time, repeatRate);
        }
    }
}
