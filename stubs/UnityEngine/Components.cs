// Stand-in for Unity's built-in components the scripts use: Animator (runs the named clip for its
// length, raises the clip's animation events on the object's scripts and switches children on and off
// by the clip's m_IsActive curves), audio that records what plays without sound, renderers, particle
// systems, cameras and canvases without drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using Headless;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<Transform, bool> defaults = new Dictionary<Transform, bool>();
        AnimationClip current;
        float time, evaluatedUntil;
        int plays;

        public string currentClip => current?.name;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            var clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.name == stateName);
            if (clip == null) { Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName + " on " + name); return; }
            if (current != null && current != clip)
                foreach (var path in current.activeCurves.Keys.Where(p => !clip.activeCurves.ContainsKey(p)))
                    Restore(Target(path));
            current = clip;
            time = normalizedTime * clip.length;
            evaluatedUntil = time > 0 ? time : -1f;
            plays++;
        }

        /// <summary>
        /// Any name is stored here, while Unity's Animator logs a warning and stores nothing for a
        /// parameter its controller does not define.
        /// </summary>
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;

        internal void Rebind()
        {
            foreach (var t in defaults.Keys.ToArray()) Restore(t);
            current = null;
            var first = runtimeAnimatorController?.animationClips.FirstOrDefault();
            if (first != null) Play(first.name);
        }

        void Restore(Transform t)
        {
            if (t && defaults.TryGetValue(t, out bool active)) t.gameObject.SetActive(active);
        }

        /// <summary>A curve's path names a child; the empty path is the animator's own object.</summary>
        Transform Target(string path) => path.Length == 0 ? transform : transform.Find(path);

        internal void Tick(float dt)
        {
            if (current == null) return;
            var clip = current;
            int play = plays;
            float end = time + dt * speed;
            while (true)
            {
                float until = clip.loop ? Math.Min(end, clip.length) : end;
                foreach (var e in clip.events.Where(e => e.time > evaluatedUntil && e.time <= until).OrderBy(e => e.time).ToArray())
                {
                    Raise(e);
                    if (play != plays || !gameObject.activeInHierarchy) return;
                }
                evaluatedUntil = until;
                if (!clip.loop || end <= clip.length || clip.length <= 0) break;
                end -= clip.length;
                evaluatedUntil = -1f;
            }
            time = clip.loop ? end : Math.Min(end, clip.length);
            foreach (var curve in clip.activeCurves)
            {
                var t = Target(curve.Key);
                if (t == null) continue;
                if (!defaults.ContainsKey(t)) defaults[t] = t.gameObject.activeSelf;
                t.gameObject.SetActive(curve.Value.Evaluate(time) > 0.5f);
            }
        }

        void Raise(AnimationEvent e)
        {
            bool received = false;
            foreach (var mb in gameObject.GetComponents<MonoBehaviour>())
                received |= Engine.Send(mb, e.functionName, e.stringParameter ?? (object)e.floatParameter);
            if (!received) Engine.LogError("AnimationEvent '" + e.functionName + "' on clip '" + current?.name + "' of '" + name + "' has no receiver");
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public class AnimationClip : Object
    {
        public float length;
        public bool loop;
        public AnimationEvent[] events = new AnimationEvent[0];
        internal readonly Dictionary<string, AnimationCurve> activeCurves = new Dictionary<string, AnimationCurve>();

        /// <summary>Only the child's m_IsActive property is animated here.</summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            if (type == typeof(GameObject) && propertyName == "m_IsActive") activeCurves[relativePath] = curve;
        }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
        public float floatParameter;
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Evaluates as steps: the value of the last key at or before the time.</summary>
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public float Evaluate(float time)
        {
            float value = keys.Length > 0 ? keys[0].value : 0f;
            foreach (var k in keys) if (k.time <= time) value = k.value;
            return value;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>The name of every clip played, in order.</summary>
        public static readonly List<string> played = new List<string>();
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public void Play() { if (clip != null) played.Add(clip.name); }
        public void PlayOneShot(AudioClip oneShot) { if (oneShot != null) played.Add(oneShot.name); }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public class Sprite : Object { }
    public class Font : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// The property block is ignored in this stub, while in Unity it overrides the renderer's
        /// material properties when drawing.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties) { }
    }

    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { }

    public class MaterialPropertyBlock
    {
        readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        public void SetColor(int nameID, Color value) => colors[nameID] = value;
    }

    public static class Shader
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true from here on in this stub, while in Unity it turns false once the
        /// system stops or its particles die out.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.LiveComponents().OfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public string sortingLayerName = "Default";
        public float planeDistance = 100f;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight }
}
