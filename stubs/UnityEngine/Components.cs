// Stand-in for the Unity engine: animators, cameras, audio, renderers, UI and timelines, kept as
// plain state that the scripts read back. Nothing is drawn or played aloud.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        /// <summary>Linear between its keys, held flat before the first and after the last.</summary>
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    // Straight-line interpolation between keys, unlike Unity, where Keyframe(time,
                    // value) has flat tangents, so the curve eases in and out of each key.
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            return keys[keys.Length - 1].value;
        }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    /// <summary>A clip whose name is the animator state that plays it; its events call the named method
    /// on the animator's object when their time passes.</summary>
    public class AnimationClip : Object
    {
        public float length = 1f;
        public List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent e) { events.Add(e); }
    }

    public struct AnimatorStateInfo
    {
        internal string m_name;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) { return m_name == name; }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public List<AnimationClip> clips = new List<AnimationClip>();
        [NonSerialized] string m_state;
        [NonSerialized] float m_time;
        [NonSerialized] Dictionary<string, float> m_floats = new Dictionary<string, float>();
        [NonSerialized] Dictionary<string, bool> m_bools = new Dictionary<string, bool>();

        float Length(string state)
        {
            foreach (AnimationClip c in clips)
                if (c.name == state) return c.length;
            return 1f;
        }

        void Enter(string state, float time) { m_state = state; m_time = time; }

        public void Play(string stateName) { if (m_state != stateName) Enter(stateName, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { Enter(stateName, normalizedTime * Length(stateName)); }
        public void SetTrigger(string name) { Enter(name, 0f); }
        public void StopPlayback() { }
        /// <summary>
        /// Always false in this stub, because states switch at once, unlike Unity, where a
        /// transition can blend over several frames.
        /// </summary>
        public bool IsInTransition(int layer) { return false; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            return new AnimatorStateInfo { m_name = m_state, normalizedTime = m_state == null ? 0f : m_time / Length(m_state) };
        }

        public void SetFloat(string name, float value) { m_floats[name] = value; }
        /// <summary>
        /// dampTime and deltaTime are ignored and the value is set at once, unlike Unity, which
        /// moves the parameter toward the value over time.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { m_floats[name] = value; }
        public float GetFloat(string name) { return m_floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetBool(string name, bool value) { m_bools[name] = value; }
        public bool GetBool(string name) { return m_bools.TryGetValue(name, out bool v) && v; }

        internal void Tick(float dt)
        {
            if (m_state == null) return;
            string state = m_state;
            float before = m_time;
            m_time += dt * speed;
            foreach (AnimationClip c in clips.ToArray())
            {
                if (c.name != state) continue;
                foreach (AnimationEvent e in c.events.ToArray())
                    if (e.time >= before && e.time < m_time && m_state == state)
                        EngineHost.SendToObject(gameObject, e.functionName, null);
            }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.LiveObjects(false))
                    if (go.tag == "MainCamera" && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }

        float Width { get { return orthographicSize * 2f * Screen.width / Screen.height; } }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / Width + 0.5f, (p.y - c.y) / (orthographicSize * 2f) + 0.5f, p.z - c.z);
        }

        internal Vector3 ScreenToWorld(Vector2 s, float z)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (s.x / Screen.width - 0.5f) * Width, c.y + (s.y / Screen.height - 0.5f) * orthographicSize * 2f, z);
        }
    }

    public class Canvas : Behaviour { }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = cam == null ? (Vector3)screenPoint : cam.ScreenToWorld(screenPoint, rect.position.z);
            return true;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class Sprite : Object { }

    public enum LineTextureMode { Stretch, Tile }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public bool receiveShadows = true;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        public bool allowOcclusionWhenDynamic = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class TrailRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[0];
        public float widthMultiplier = 1f;
        public LineTextureMode textureMode;

        public int positionCount
        {
            get { return m_positions.Length; }
            set { Array.Resize(ref m_positions, value); }
        }

        public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_positions[index]; }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine.Playables
{
    /// <summary>A timeline of the given duration; it plays no content.</summary>
    public class PlayableDirector : Behaviour
    {
        public double duration = 1.0;
        public bool playing { get; private set; }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        float m_value;
        public float minValue;
        public float maxValue = 1f;
        public float value { get { return m_value; } set { m_value = Mathf.Clamp(value, minValue, maxValue); } }
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public bool raycastTarget = true;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}
