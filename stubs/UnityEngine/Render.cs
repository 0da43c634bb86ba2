// Stand-in for the Unity engine's rendering, audio, particles, animation, camera and navigation: plain state that the scripts set and read, written from what the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Shared like an asset: a renderer's material is the same object as the one it was given.
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material(string name)
        {
            objectName = name;
            colors["_Color"] = Color.white;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return colors.TryGetValue(name, out Color value) ? value : default(Color);
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }

        public Texture GetTexture(string name)
        {
            return textures.TryGetValue(name, out Texture value) ? value : null;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            offsets[name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            return offsets.TryGetValue(name, out Vector2 value) ? value : Vector2.zero;
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are ignored here; a Unity texture keeps them as its size.
        /// </summary>
        public Texture2D(int width, int height)
        {
        }
    }

    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
        Vector3[] points = new Vector3[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])points.Clone(); }
            set { points = (Vector3[])value.Clone(); }
        }

        /// <summary>
        /// Does nothing in this stub; Unity recomputes the mesh's bounds from its vertices.
        /// </summary>
        public void RecalculateBounds()
        {
        }
    }

    public class Renderer : Component
    {
        Material[] list = new Material[0];

        public Material material
        {
            // Unity's getter gives this renderer its own copy of the material on first access;
            // this stub returns the stored object itself.
            get { return list.Length > 0 ? list[0] : null; }
            set
            {
                list = list.Length > 1 ? (Material[])list.Clone() : new Material[1];
                list[0] = value;
            }
        }

        public Material[] materials
        {
            get { return (Material[])list.Clone(); }
            set { list = (Material[])value.Clone(); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    // As in Unity, mesh gives this filter its own copy on first use (so a dent stays on one car).
    public class MeshFilter : Component
    {
        Mesh shared;
        bool own;

        public Mesh mesh
        {
            get
            {
                if (!own && shared is not null)
                {
                    Mesh copy = new Mesh();
                    copy.name = shared.name + " Instance";
                    copy.vertices = shared.vertices;
                    shared = copy;
                    own = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                own = true;
            }
        }

        internal override void OnCloned()
        {
            own = false;
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public int emitCount;

        /// <summary>
        /// Only adds to the count, and no particles are made, unlike Unity's Emit.
        /// </summary>
        public void Emit(int count)
        {
            emitCount += count;
        }
    }

    // Keeps the parameters it is given.
    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        internal override void OnCloned()
        {
            parameters = new Dictionary<string, object>(parameters);
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float farClipPlane = 1000f;

        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera is not null && camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        // A pinhole model: pixels from the bottom left, z the depth in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float focal = Screen.height * 0.5f / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(Screen.width * 0.5f + local.x * focal / local.z, Screen.height * 0.5f + local.y * focal / local.z, local.z);
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    // Plays for the clip's length (for ever when looping or when the clip has no length); playCount counts Play.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public float minDistance = 1f;
        public bool loop;
        public int playCount;
        bool playing;
        double startedAt;

        public bool isPlaying
        {
            get { return playing && (loop || clip is null || clip.length <= 0f || Time.now - startedAt < clip.length); }
        }

        public void Play()
        {
            playing = true;
            startedAt = Time.now;
            playCount++;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
    }
}
