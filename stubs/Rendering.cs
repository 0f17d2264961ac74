// Stand-in for the engine's rendering, sound and animation (Material, Renderer, Texture, Sprite,
// TextMesh, Camera, AudioSource, Animation, AnimationCurve, Resources): nothing is drawn or heard;
// each keeps its state so it can be read back, and animations run their clips on the clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        /// <summary>The bytes the texture was loaded from, if any.</summary>
        public byte[] bytes;
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        public Vector2 mainTextureOffset
        {
            get => GetTextureOffset("_MainTex");
            set => SetTextureOffset("_MainTex", value);
        }

        public void SetFloat(string property, float value) => floats[property] = value;
        public float GetFloat(string property) => floats.TryGetValue(property, out float v) ? v : 0f;
        public void SetColor(string property, Color value) => colors[property] = value;
        public Color GetColor(string property) => colors.TryGetValue(property, out Color v) ? v : Color.white;
        public void SetTexture(string property, Texture value) => textures[property] = value;
        public Texture GetTexture(string property) => textures.TryGetValue(property, out Texture v) ? v : null;
        public void SetTextureOffset(string property, Vector2 value) => offsets[property] = value;
        public Vector2 GetTextureOffset(string property) => offsets.TryGetValue(property, out Vector2 v) ? v : Vector2.zero;
    }

    public class Renderer : Component
    {
        Material shared;
        bool ownCopy;

        public bool enabled = true;

        public Material sharedMaterial
        {
            get => shared;
            set
            {
                shared = value;
                ownCopy = false;
            }
        }

        /// <summary>This renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!ownCopy)
                {
                    shared = shared == null ? new Material() : new Material(shared);
                    ownCopy = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                ownCopy = true;
            }
        }

        internal override Component CopyFor(GameObject owner)
        {
            var r = (Renderer)base.CopyFor(owner);
            r.ownCopy = false;
            return r;
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Camera : Behaviour
    {
        /// <summary>The camera rendering now; null outside the render step.</summary>
        public static Camera current { get; internal set; }

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => Engine.components.OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.tag == "MainCamera");

        /// <summary>
        /// Fixed at 1440 by 1600 here and set by hand; in Unity pixelWidth and pixelHeight are
        /// read-only and come from the screen or render target. Unity's default fieldOfView is 60,
        /// not 90.
        /// </summary>
        public float fieldOfView = 90f;
        public int pixelWidth = 1440;
        public int pixelHeight = 1600;

        /// <summary>Pixels from the bottom left, and the depth in front of the camera as z.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float f = pixelHeight / 2f / (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            return new Vector3(pixelWidth / 2f + d.x * f / d.z, pixelHeight / 2f + d.y * f / d.z, d.z);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public float spatialBlend;
        public bool playOnAwake = true;
        public float time;

        /// <summary>
        /// Nothing here advances time or ends playback, so isPlaying stays true until Stop; in
        /// Unity a clip that does not loop stops playing at its end, and time moves on while it
        /// plays.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            time = 0;
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }
    }

    public class AnimationClip : Object
    {
        public float length;
        public bool isLooping;
    }

    public class AnimationState
    {
        public string name;
        public float time;
        public float speed = 1f;
        public float length;
        public bool loop;
        public bool enabled;
    }

    /// <summary>Named clips; a clip plays on the clock at its state's speed, and one that does not loop stops at its end.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();

        public void AddClip(AnimationClip clip, string newName) =>
            states.Add(new AnimationState { name = newName, length = clip.length, loop = clip.isLooping });

        public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);

        public bool isPlaying => states.Any(s => s.enabled);

        public bool IsPlaying(string name) => this[name]?.enabled == true;

        /// <summary>Stops the other clips; a clip that is already playing goes on without rewinding.</summary>
        public bool Play(string name)
        {
            AnimationState state = this[name];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState s in states.Where(s => s != state)) Stop(s);
            if (!state.enabled)
            {
                state.enabled = true;
                state.time = 0;
            }
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in states) Stop(s);
        }

        static void Stop(AnimationState s)
        {
            s.enabled = false;
            s.time = 0;
        }

        internal void Advance(float deltaTime)
        {
            foreach (AnimationState s in states.Where(s => s.enabled))
            {
                s.time += deltaTime * s.speed;
                if (!s.loop && s.time >= s.length) Stop(s);
            }
        }

        public IEnumerator GetEnumerator() => states.GetEnumerator();

        internal override Component CopyFor(GameObject owner)
        {
            var a = (Animation)base.CopyFor(owner);
            a.states = states.Select(s => new AnimationState { name = s.name, length = s.length, loop = s.loop, speed = s.speed }).ToList();
            return a;
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>A curve through its keys, straight between them and flat beyond the ends.</summary>
    public class AnimationCurve
    {
        readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys.OrderBy(k => k.time).ToArray();
        }

        /// <summary>
        /// Unity interpolates between keys along each key's tangents, so between two keys this
        /// stub's straight-line value can differ from Unity's.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    /// <summary>The game's art is not here: each load gives a blank asset named by its path.</summary>
    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> loaded = new Dictionary<(Type, string), Object>();

        /// <summary>
        /// Unity returns null when no asset is at the path; this never does, and the same type and
        /// path always give the same object.
        /// </summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            if (!loaded.TryGetValue((typeof(T), path), out Object asset))
                loaded[(typeof(T), path)] = asset = new T { name = path };
            return (T)asset;
        }
    }
}
