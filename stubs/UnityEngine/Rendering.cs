// Stand-in for UnityEngine rendering and animation (Camera, renderers, Sprite, Material, Animator,
// Animation, ParticleSystem): nothing is drawn or animated, the values are kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Orthographic only; the camera's rotation is not taken into account.
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float aspect => (float)Screen.width / Screen.height;

        // The first enabled camera tagged MainCamera, or else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (!camera.enabled)
                    {
                        continue;
                    }
                    if (camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                    first = first ?? camera;
                }
                // Unity's Camera.main gives null when no enabled camera is tagged MainCamera; this
                // stub instead falls back to the first enabled camera it found, whatever its tag.
                return first;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 center = transform.position;
            return new Vector3(center.x + (position.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
                center.y + (position.y / Screen.height * 2f - 1f) * orthographicSize, center.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 center = transform.position;
            return new Vector3(((position.x - center.x) / (orthographicSize * aspect) + 1f) * 0.5f * Screen.width,
                ((position.y - center.y) / orthographicSize + 1f) * 0.5f * Screen.height, position.z - center.z);
        }
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
    }

    public class Renderer : Component
    {
        private Material _material;
        private bool _ownMaterial;

        public bool enabled { get; set; } = true;

        // As in Unity, reading material gives this renderer its own copy of the assigned one.
        public Material material
        {
            get
            {
                if (_material != null && !_ownMaterial)
                {
                    _material = new Material { name = _material.name + " (Instance)", mainTextureScale = _material.mainTextureScale };
                    _ownMaterial = true;
                }
                return _material;
            }
            set
            {
                _material = value;
                _ownMaterial = false;
            }
        }

        // A one-unit square at the transform, scaled by its lossy scale.
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[0];

        public int positionCount => _positions.Length;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        public void SetVertexCount(int count)
        {
            Array.Resize(ref _positions, count);
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetPosition(int index, Vector3 position)
        {
            _positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return _positions[index];
        }
    }

    public class Animator : Behaviour
    {
        private Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public float speed { get; set; } = 1f;

        /// <summary>
        /// The body is empty, so no state is entered and layer and normalizedTime are ignored,
        /// whereas Unity's Animator.Play switches to the named state.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
        }

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return _bools.TryGetValue(name, out bool value) && value;
        }

        // Back to the default state: parameters are cleared.
        public void Rebind()
        {
            _bools.Clear();
        }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// This stub always returns true, and isPlaying never goes back to false. Unity returns
        /// false when there is no default clip, and clears isPlaying when the clip ends.
        /// </summary>
        public bool Play()
        {
            isPlaying = true;
            return true;
        }
    }

    public class ParticleSystem : Component
    {
        private bool _playing;

        // A system on an inactive object does not play.
        public bool isPlaying => _playing && gameObject.activeInHierarchy;

        public void Play()
        {
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
        }
    }
}
