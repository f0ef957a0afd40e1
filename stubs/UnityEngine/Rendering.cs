// Stand-in for the Unity engine: camera, renderers, materials, animators and audio. Nothing is drawn
// or heard; each keeps the state that the scripts read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// An orthographic camera looking down z; its aspect comes from the screen.
    /// </summary>
    public class Camera : Behaviour
    {
        public Camera()
        {
            orthographicSize = 5;
            nearClipPlane = 0.3f;
        }

        public float orthographicSize { get; set; }

        public float nearClipPlane { get; set; }

        public float aspect
        {
            get { return Screen.width / (float)Screen.height; }
        }

        /// <summary>
        /// The enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineLoop.LiveObjects())
                {
                    var camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled && go.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 point)
        {
            Vector3 center = transform.position;
            return new Vector3(
                center.x + (point.x - 0.5f) * 2 * orthographicSize * aspect,
                center.y + (point.y - 0.5f) * 2 * orthographicSize,
                center.z + point.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 point)
        {
            Vector3 center = transform.position;
            return new Vector3(
                (point.x - center.x) / (2 * orthographicSize * aspect) + 0.5f,
                (point.y - center.y) / (2 * orthographicSize) + 0.5f,
                point.z - center.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            return ViewportToWorldPoint(new Vector3(point.x / Screen.width, point.y / Screen.height, point.z));
        }
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();

        Material()
        {
            color = Color.white;
            mainTextureScale = Vector2.one;
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            mainTextureScale = source.mainTextureScale;
            floats = new Dictionary<string, float>(source.floats);
        }

        public Color color { get; set; }

        public Texture mainTexture { get; set; }

        public Vector2 mainTextureScale { get; set; }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }
    }

    public class Renderer : Component
    {
        [NonSerialized] bool ownsMaterial;

        public Renderer()
        {
            enabled = true;
        }

        public bool enabled { get; set; }

        public Material sharedMaterial { get; set; }

        /// <summary>
        /// This renderer's own material: the shared one is copied on first use.
        /// </summary>
        public Material material
        {
            get
            {
                if (!ownsMaterial && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial);
                }
                ownsMaterial = true;
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownsMaterial = true;
            }
        }

        /// <summary>
        /// True while the renderer's box (its position and lossy scale) overlaps the main camera's
        /// view.
        /// </summary>
        public bool isVisible
        {
            get
            {
                Camera camera = Camera.main;
                if (!enabled || camera == null || !gameObject.activeInHierarchy)
                {
                    return false;
                }
                // Only the main camera is tested here, against a box built from the transform's
                // position and lossy scale on x and y. Unity's isVisible is true when any camera,
                // the scene view included, renders the renderer's real bounds.
                Vector3 center = transform.position, scale = transform.lossyScale, eye = camera.transform.position;
                float halfHeight = camera.orthographicSize, halfWidth = halfHeight * camera.aspect;
                return Math.Abs(center.x - eye.x) < halfWidth + Math.Abs(scale.x) / 2 &&
                    Math.Abs(center.y - eye.y) < halfHeight + Math.Abs(scale.y) / 2;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public SpriteRenderer()
        {
            color = Color.white;
        }

        public Color color { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public TrailRenderer()
        {
            time = 5;
        }

        public float time { get; set; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true from here on, because nothing in this stub sets it back to
            // false. In Unity it turns false once a non-looping system has finished.
            isPlaying = true;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public float normalizedTime { get; internal set; }

        public bool IsName(string name)
        {
            return state == name;
        }
    }

    /// <summary>
    /// One layer; the state's normalized time grows by one each second of game time. Triggers
    /// enter the state that the trigger map names, the part of an animator controller asset.
    /// </summary>
    public class Animator : Behaviour
    {
        public Dictionary<string, string> triggers = new Dictionary<string, string>();
        string state = "";
        float stateStartTime;

        public void SetTrigger(string name)
        {
            string next;
            // An unknown trigger does nothing here, while Unity logs a warning that the parameter
            // does not exist.
            if (triggers.TryGetValue(name, out next))
            {
                Play(next, 0, 0);
            }
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            stateStartTime = Time.time - normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            return new AnimatorStateInfo { state = state, normalizedTime = Time.time - stateStartTime };
        }

        public bool IsInTransition(int layer)
        {
            // Always false in this stub, since triggers switch state at once. Unity returns true
            // while a transition between two states is blending.
            return false;
        }
    }

    /// <summary>
    /// Samples kept in memory; a placeholder clip is silent.
    /// </summary>
    public class AudioClip : Object
    {
        int frequencyValue = 44100;
        int channelsValue = 1;
        int sampleCount;
        float[] data;

        public float length
        {
            get { return sampleCount / (float)frequencyValue; }
            private set { sampleCount = (int)(value * frequencyValue); }
        }

        public int samples
        {
            get { return sampleCount; }
        }

        public int frequency
        {
            get { return frequencyValue; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var clip = new AudioClip();
            clip.name = name;
            clip.sampleCount = lengthSamples;
            clip.channelsValue = channels;
            clip.frequencyValue = frequency;
            return clip;
        }

        /// <summary>
        /// Fills data from the sample offset on, wrapping round at the end of the clip.
        /// </summary>
        public bool GetData(float[] buffer, int offsetSamples)
        {
            int total = sampleCount * channelsValue;
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = data == null || total == 0 ? 0 : data[(offsetSamples * channelsValue + i) % total];
            }
            return true;
        }

        public bool SetData(float[] buffer, int offsetSamples)
        {
            if (data == null)
            {
                data = new float[sampleCount * channelsValue];
            }
            for (int i = 0; i < buffer.Length && offsetSamples * channelsValue + i < data.Length; i++)
            {
                data[offsetSamples * channelsValue + i] = buffer[i];
            }
            return true;
        }
    }

    /// <summary>
    /// Plays in real time: isPlaying holds until the clip's length has passed.
    /// </summary>
    public class AudioSource : Behaviour
    {
        [NonSerialized] bool playing;
        [NonSerialized] float startedAt;

        public AudioSource()
        {
            volume = 1;
            pitch = 1;
            playOnAwake = true;
        }

        public AudioClip clip { get; set; }

        public float volume { get; set; }

        public float pitch { get; set; }

        public bool loop { get; set; }

        public bool playOnAwake { get; set; }

        public bool isPlaying
        {
            // Pitch is ignored here, so a clip lasts its length in real seconds at any pitch. In
            // Unity a higher pitch plays the clip faster and ends it sooner.
            get { return playing && clip != null && (loop || Time.realtimeSinceStartup - startedAt < clip.length); }
        }

        public int timeSamples
        {
            get { return clip == null || clip.samples == 0 ? 0 : (int)((Time.realtimeSinceStartup - startedAt) * clip.frequency) % clip.samples; }
        }

        public void Play()
        {
            playing = true;
            startedAt = Time.realtimeSinceStartup;
        }
    }

    public class AudioLowPassFilter : Behaviour
    {
        public AudioLowPassFilter()
        {
            cutoffFrequency = 5000;
        }

        public float cutoffFrequency { get; set; }
    }
}
