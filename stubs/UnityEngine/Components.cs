/*
 * Stand-in of the Unity engine, written for this project (not Unity's code): the built-in
 * components and assets that the scripts use. Nothing is drawn or heard: cameras map viewport and
 * world points, renderers hold what they would show, audio and video run for their clip's length,
 * and PNG files are read and written through StbImageSharp and StbImageWriteSharp.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public bool orthographic = true;
        public float orthographicSize = 5f;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

        public float aspect => Screen.width * rect.width / (Screen.height * rect.height);

        /// <summary>
        /// Ignores orthographic and always maps as an orthographic camera of half-height
        /// orthographicSize, unlike Unity, which projects through the field of view when
        /// orthographic is false.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3((position.x * 2f - 1f) * orthographicSize * aspect, (position.y * 2f - 1f) * orthographicSize, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / (orthographicSize * aspect) + 1f) / 2f, (local.y / orthographicSize + 1f) / 2f, local.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        Material m_material;

        // The renderer's own instance, copied from sharedMaterial when first asked for.
        public Material material => m_material ?? (m_material = sharedMaterial is null ? new Material((Shader)null) : new Material(sharedMaterial));
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        internal static readonly List<string> s_properties = new List<string>();

        // For the host: a shader that Find then answers.
        public static Shader Register(string name)
        {
            return s_shaders[name] = new Shader { name = name };
        }

        public static Shader Find(string name)
        {
            return s_shaders.TryGetValue(name, out Shader shader) ? shader : null;
        }

        public static int PropertyToID(string name)
        {
            if (!s_properties.Contains(name))
                s_properties.Add(name);
            return s_properties.IndexOf(name);
        }
    }

    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader?.name;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_colors = new Dictionary<string, Color>(source.m_colors);
            m_floats = new Dictionary<string, float>(source.m_floats);
        }

        public void SetColor(string name, Color value) => m_colors[name] = value;
        public void SetColor(int nameID, Color value) => SetColor(Shader.s_properties[nameID], value);
        public Color GetColor(string name) => m_colors.TryGetValue(name, out Color c) ? c : Color.white;
        public void SetFloat(string name, float value) => m_floats[name] = value;
        public void SetFloat(int nameID, float value) => SetFloat(Shader.s_properties[nameID], value);
        public float GetFloat(string name) => m_floats.TryGetValue(name, out float f) ? f : 0f;

        public override string ToString()
        {
            return name + string.Concat(m_colors.Select(p => " " + p.Key + "=" + p.Value)) + string.Concat(m_floats.Select(p => FormattableString.Invariant($" {p.Key}={p.Value:F3}")));
        }
    }

    // Row 0 is the bottom row, as in Unity.
    public class Texture2D : Object
    {
        Color[] m_pixels;
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y)
        {
            return m_pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
                m_pixels[y * width + x] = color;
        }

        /// <summary>
        /// The body is empty here because pixels live only in m_pixels and are read straight from
        /// it, while Unity's Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>
        /// Always returns true, unlike Unity, which returns false when the bytes can't be read as
        /// an image.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            width = image.Width;
            height = image.Height;
            m_pixels = new Color[width * height];
            for (int i = 0; i < m_pixels.Length; i++)
            {
                int s = ((height - 1 - i / width) * width + i % width) * 4;
                m_pixels[i] = new Color(image.Data[s] / 255f, image.Data[s + 1] / 255f, image.Data[s + 2] / 255f, image.Data[s + 3] / 255f);
            }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            byte[] data = new byte[width * height * 4];
            for (int i = 0; i < m_pixels.Length; i++)
            {
                Color c = m_pixels[i];
                int s = ((height - 1 - i / width) * width + i % width) * 4;
                data[s] = (byte)Math.Round(Mathf.Clamp01(c.r) * 255f);
                data[s + 1] = (byte)Math.Round(Mathf.Clamp01(c.g) * 255f);
                data[s + 2] = (byte)Math.Round(Mathf.Clamp01(c.b) * 255f);
                data[s + 3] = (byte)Math.Round(Mathf.Clamp01(c.a) * 255f);
            }
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }
    }

    public class ParticleSystem : Component
    {
        public MainModule main;

        public struct MainModule
        {
            public MinMaxCurve startLifetime;
        }

        public struct MinMaxCurve
        {
            public float constant;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>
        /// Channels and stream are ignored and no sample data is kept, only the name and length,
        /// where Unity's clip holds its channels and samples.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    // Plays for its clip's length in unscaled time; nothing is heard.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        float m_time = -1f;

        public bool isPlaying => m_time >= 0f;

        public void Play()
        {
            if (clip)
                m_time = 0f;
        }

        public void Stop()
        {
            m_time = -1f;
        }

        void Update()
        {
            if (isPlaying && (m_time += Time.unscaledDeltaTime) >= clip.length)
                Stop();
        }
    }

    public enum ForceMode
    {
        Acceleration = 5
    }

    // Integrates the torque of each frame into the angular velocity and turns the object.
    public class Rigidbody : Component
    {
        public float maxAngularVelocity = 7f;
        public Vector3 angularVelocity;
        Vector3 m_acceleration;

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            m_acceleration += transform.rotation * torque;
        }

        /// <summary>
        /// Steps once per Update with Time.deltaTime and never slows the spin, unlike Unity, which
        /// steps physics at the fixed timestep and applies angular drag.
        /// </summary>
        void Update()
        {
            angularVelocity += m_acceleration * Time.deltaTime;
            m_acceleration = Vector3.zero;
            if (angularVelocity.magnitude > maxAngularVelocity)
                angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            transform.rotation = Quaternion.Euler(angularVelocity * (Mathf.Rad2Deg * Time.deltaTime)) * transform.rotation;
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length;
    }

    // Plays its clip once in unscaled time, then raises loopPointReached.
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;
        public VideoClip clip;
        double m_time;

        void Update()
        {
            if (m_time < clip.length && (m_time += Time.unscaledDeltaTime) >= clip.length)
                loopPointReached?.Invoke(this);
        }
    }
}
