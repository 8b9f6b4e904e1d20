// Stand-in for DOTween (DG.Tweening): DOLocalMoveY eases a transform's local y over frames (DOTween's
// default OutQuad, scaled time), run by a hidden runner object; OnComplete runs at the end.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal TweenCallback onComplete;

        /// <summary>
        /// Advances the tween; true once it has ended.
        /// </summary>
        internal abstract bool Step(float deltaTime);
    }

    public class Tweener : Tween
    {
        private readonly Transform _target;
        private readonly float _endValue;
        private readonly float _duration;
        private float _startValue;
        private float _elapsed = -1f;

        internal Tweener(Transform target, float endValue, float duration)
        {
            _target = target;
            _endValue = endValue;
            _duration = duration;
        }

        internal override bool Step(float deltaTime)
        {
            if (_target == null)
            {
                return true;
            }
            if (_elapsed < 0f)
            {
                _startValue = _target.localPosition.y;
                _elapsed = 0f;
            }
            _elapsed += deltaTime;
            float t = _duration > 0f ? Mathf.Min(_elapsed / _duration, 1f) : 1f;
            Vector3 p = _target.localPosition;
            _target.localPosition = new Vector3(p.x, _startValue + (_endValue - _startValue) * t * (2f - t), p.z);
            if (t < 1f)
            {
                return false;
            }
            if (onComplete != null)
            {
                onComplete();
            }
            return true;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping argument is ignored in this stub. In DOTween, true rounds the moved value
        /// to whole numbers.
        /// </summary>
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            var tween = new Tweener(target, endValue, duration);
            DOTweenComponent.Add(tween);
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    /// <summary>
    /// Runs the tweens in its Update; made on first use and kept across scenes.
    /// </summary>
    internal class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent _instance;
        private readonly List<Tween> _tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (_instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<DOTweenComponent>();
            }
            _instance._tweens.Add(tween);
        }

        private void Update()
        {
            foreach (Tween tween in _tweens.ToArray())
            {
                if (tween.Step(Time.deltaTime))
                {
                    _tweens.Remove(tween);
                }
            }
        }
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    internal class Path
    {
    }
}
