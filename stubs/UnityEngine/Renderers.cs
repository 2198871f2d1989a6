// Stand-in for the Unity engine (not rebuilt): assets and built-in components that draw or play
// nothing here. They keep the state that the game sets, so that it can be read back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureScale = new Vector2(1, 1);
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        Material _material;
        public bool enabled = true;
        public int sortingOrder;

        public Material material
        {
            get { return _material ?? (_material = new Material { name = "Default-Material" }); }
            set { _material = value; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    /// <summary>Alive from Play for duration seconds, or for ever when it loops.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1;
        public bool loop;
        float playedAt = -1;

        public void Play() { playedAt = Time.time; }

        /// <summary>
        /// Unity's IsAlive asks whether particles remain, counting child systems when withChildren
        /// is set; this stub ignores withChildren and goes by time alone: after Play it stays alive
        /// for ever when looping, otherwise for duration seconds.
        /// </summary>
        public bool IsAlive(bool withChildren = true)
        {
            return playedAt >= 0 && (loop || Time.time < playedAt + duration);
        }
    }

    public class Animator : Behaviour
    {
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public List<string> triggers = new List<string>();

        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>A played clip is printed.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float time;
        public bool loop;

        public void Play()
        {
            Debug.Log("Sound: " + (clip == null ? "none" : clip.name) + (loop ? " (loop)" : ""));
        }

        public void PlayOneShot(AudioClip shot) { Debug.Log("Sound: " + shot.name); }
        /// <summary>
        /// Stop does nothing here, while Unity's Stop halts the playing clip.
        /// </summary>
        public void Stop() { }
    }
}
