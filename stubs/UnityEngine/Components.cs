// Stand-in for the rest of Unity that the scripts touch: Camera, PlayerPrefs (a text file),
// audio, Animator and animation clips, renderers, particles and UI (UnityEngine.UI).
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect = 16f / 9f;
        public Color backgroundColor;
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); }
        }
    }

    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (File.Exists(file))
                        foreach (string[] kv in File.ReadAllLines(file).Select(l => l.Split('=')).Where(kv => kv.Length == 2))
                            values[kv[0]] = int.Parse(kv[1]);
                }
                return values;
            }
        }

        internal static void Unload() { values = null; }

        public static int GetInt(string key) { return Values.TryGetValue(key, out int v) ? v : 0; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void DeleteAll() { Values.Clear(); }
        public static void Save() { File.WriteAllLines(file, Values.Select(kv => kv.Key + "=" + kv.Value)); }
    }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public float panStereo;
        public float pitch = 1;
        bool playing;
        float startTime;

        public void Play() { playing = true; startTime = Time.time; }
        public void Stop() { playing = false; }
        public bool isPlaying
        {
            get { return playing && (loop || clip == null || Time.time - startTime < clip.length); }
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        public string playedState;
        /// <summary>
        /// Only records the state name, ignoring the layer; no state machine runs, unlike Unity's
        /// Animator.
        /// </summary>
        public void Play(string stateName, int layer = -1) { playedState = stateName; }
    }

    public class Animation : Behaviour { }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0; outTangent = 0; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        /// <summary>
        /// The weight is ignored here: both tangents become the slope between the neighbouring
        /// keys, or 0 when those share a time. Unity applies the weight.
        /// </summary>
        public void SmoothTangents(int index, float weight)
        {
            Keyframe a = keys[System.Math.Max(index - 1, 0)], b = keys[System.Math.Min(index + 1, keys.Length - 1)];
            float slope = b.time == a.time ? 0 : (b.value - a.value) / (b.time - a.time);
            keys[index].inTangent = keys[index].outTangent = slope;
        }
    }

    public class AnimationClip : Object
    {
        internal readonly List<(string path, string property, AnimationCurve curve)> curves = new List<(string, string, AnimationCurve)>();
        public void SetCurve(string relativePath, System.Type type, string propertyName, AnimationCurve curve)
        {
            curves.Add((relativePath, propertyName, curve));
        }
    }

    public class MeshRenderer : Behaviour
    {
        public bool isVisible
        {
            get
            {
                Camera cam = Camera.main;
                if (!enabled || !gameObject.activeInHierarchy || cam == null) return false;
                Vector3 d = transform.position - cam.transform.position;
                // Visibility here is a box test of the object's position against the main camera's
                // view, about 12.44 by 7 either side at size 7. Unity instead asks whether any
                // camera renders the renderer's bounds.
                return Mathf.Abs(d.x) <= cam.orthographicSize * cam.aspect && Mathf.Abs(d.y) <= cam.orthographicSize;
            }
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class RectTransform : Component { }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; }
    public class Image : Behaviour { public Color color = new Color(1, 1, 1, 1); }
}
