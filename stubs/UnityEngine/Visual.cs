// Stand-in for UnityEngine's animation, audio, rendering and canvas parts (data holders only; the engine can't run here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        /// <summary>
        /// This getter hands back the stored array itself, so changing an element changes the
        /// curve, and an array that is set is not sorted again. Unity's keys getter returns a copy.
        /// </summary>
        public Keyframe[] keys { get; set; }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = (Keyframe[])(keys ?? new Keyframe[0]).Clone();
            Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
        }

        // Straight lines between the keys; the end values hold outside them.
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe a = keys[i - 1], b = keys[i];
                if (time <= b.time)
                    return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
            }
            return keys[keys.Length - 1].value;
        }
    }

    public struct AnimatorStateInfo
    {
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public bool applyRootMotion;

        // The state last asked for, for a host to show.
        public string currentState { get; private set; }

        public void Play(string stateName) { currentState = stateName; }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            currentState = stateName;
        }

        public void PlayInFixedTime(string stateName, int layer, float fixedTime) { currentState = stateName; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => default;
    }

    public class AnimationClip : Object
    {
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1f;
        public AnimationClip clip;
    }

    public enum PlayMode
    {
        StopAll = 4
    }

    public class Animation : Behaviour, IEnumerable
    {
        // The clips this Animation holds, by name (a prefab file lists them); the first is the default.
        public string[] clipNames = new string[0];

        // The clip last played, null once stopped, for a host to show.
        public string playingClip { get; private set; }

        List<AnimationState> m_States;

        List<AnimationState> States
        {
            get
            {
                if (m_States == null)
                {
                    m_States = new List<AnimationState>();
                    foreach (string n in clipNames)
                        m_States.Add(new AnimationState { name = n, clip = new AnimationClip { name = n } });
                }
                return m_States;
            }
        }

        public AnimationClip GetClip(string name) => States.Find(s => s.name == name)?.clip;

        public bool Play() => States.Count > 0 && Play(States[0].name, PlayMode.StopAll);

        public bool Play(string animation, PlayMode mode)
        {
            if (GetClip(animation) == null) return false;
            playingClip = animation;
            return true;
        }

        public void Stop() { playingClip = null; }

        public IEnumerator GetEnumerator() => States.GetEnumerator();
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public bool loop;
        public float volume = 1f;

        public AudioClip clip { get; set; }

        // Nothing is heard here, so nothing is ever playing.
        public bool isPlaying => false;

        public void Play() { }
        public void PlayOneShot(AudioClip clip) { }
        public void Stop() { }
    }

    public class Shader : Object
    {
        // A shader of that name; every name is found.
        public static Shader Find(string name) => new Shader { name = name };

        public bool isSupported => true;
    }

    public class Material : Object
    {
        public int renderQueue = 2000;

        public Material() { shader = Shader.Find("Standard"); }
        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; set; }

        /// <summary>
        /// This stub drops these values, while Unity stores them on the material.
        /// </summary>
        public void SetColor(string name, Color value) { }
        public void SetFloat(string name, float value) { }
        public void SetVector(string name, Vector4 value) { }
    }

    public class Renderer : Component
    {
        public int sortingOrder;

        [NonSerialized] Material[] m_Materials;   // a clone makes its own on first use

        // One material per renderer, made on first use.
        Material[] Materials => m_Materials ??= new[] { new Material() };

        /// <summary>
        /// Here material, materials and sharedMaterials all give the same Material objects. In
        /// Unity, material and materials give this renderer its own copies, separate from the
        /// shared ones.
        /// </summary>
        public Material material => Materials[0];
        public Material[] materials => (Material[])Materials.Clone();
        public Material[] sharedMaterials => (Material[])Materials.Clone();
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public class MeshFilter : Component
    {
        // The mesh's local bounds; prefab files set it, e.g. "bounds": {"center": [0,0,0], "size": [16,1,20]}.
        public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);

        [NonSerialized] Mesh m_Mesh;

        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) m_Mesh = new Mesh { name = name };
                m_Mesh.bounds = bounds;
                return m_Mesh;
            }
        }
    }

    public class Texture : Object
    {
    }

    public class RenderTexture : Texture
    {
    }

    public static class Graphics
    {
        /// <summary>
        /// This stub copies nothing into dest.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    // Only named by a `using static` in the game.
    public sealed class GraphicsBuffer
    {
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public float playbackSpeed = 1f;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public enum LightShadows
    {
        None,
        Hard,
        Soft
    }

    public class Light : Behaviour
    {
        public int cullingMask = -1;
        public LightShadows shadows = LightShadows.Soft;
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;

        public Camera worldCamera { get; set; }
    }

    public class CanvasRenderer : Component
    {
        Color m_Color = Color.white;

        public Color GetColor() => m_Color;
        public void SetColor(Color color) { m_Color = color; }
    }
}

namespace UnityEngine.U2D
{
    /// <summary>
    /// Unity's GetSprite returns null for a name the atlas lacks, while this stub never does.
    /// </summary>
    public class SpriteAtlas : Object
    {
        // Every sprite is found: a blank one named as asked.
        public Sprite GetSprite(string name) => new Sprite { name = name };
    }
}
