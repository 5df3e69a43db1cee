// Stand-in of the Unity engine: rendering data holders (textures, shaders, materials, meshes, renderers); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        ARGB32 = 5
    }

    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public int width => m_Width;
        public int height => m_Height;
    }

    public class Texture2D : Texture
    {
        internal Color[] m_Pixels;

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[width * height];
        }

        /// <summary>
        /// The format and mipmap arguments are ignored here, while Unity uses them to choose the
        /// texture's storage format and whether it gets a mip chain.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        // The image is not decoded: the texture keeps its size.
        public bool LoadImage(byte[] data) => data != null && data.Length > 0;

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                {
                    int px = x + i, py = y + j;
                    if (px < m_Width && py < m_Height && j * blockWidth + i < colors.Length)
                        m_Pixels[py * m_Width + px] = colors[j * blockWidth + i];
                }
        }

        public void Apply() { }

        // There is no screen to read: the pixels stay as they are.
        public void ReadPixels(Rect source, int destX, int destY) { }

        // A PNG signature only; there is no image encoder.
        public byte[] EncodeToPNG() => new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// Every name yields a shader here, created and cached on first request, unlike Unity,
        /// whose Shader.Find returns null for a name it does not know.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!s_Shaders.TryGetValue(name, out Shader shader))
            {
                shader = new Shader { m_Name = name };
                s_Shaders[name] = shader;
            }
            return shader;
        }
    }

    // Keeps the properties the game sets; a property exists once it has been set.
    public class Material : Object
    {
        internal Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        internal Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        internal Material() { }

        public Material(Material source)
        {
            shader = source.shader;
            m_Name = source.m_Name;
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            mainTextureOffset = source.mainTextureOffset;
        }

        // As in Unity, a material always has a shader; a blank one has the default shader.
        public Shader shader { get; set; } = Shader.Find("Diffuse");

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        public Vector2 mainTextureOffset { get; set; }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public bool HasProperty(string propertyName) => m_Textures.ContainsKey(propertyName) || m_Colors.ContainsKey(propertyName);

        public void SetTexture(string propertyName, Texture texture) => m_Textures[propertyName] = texture;
        public Texture GetTexture(string propertyName) => m_Textures.TryGetValue(propertyName, out Texture t) ? t : null;
        public void SetColor(string propertyName, Color color) => m_Colors[propertyName] = color;
        public Color GetColor(string propertyName) => m_Colors.TryGetValue(propertyName, out Color c) ? c : new Color(0f, 0f, 0f, 0f);
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
    }

    public class Mesh : Object
    {
        public int subMeshCount { get; set; } = 1;
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
        }

        // Nothing to combine in a stand-in mesh; the result keeps one submesh when merged.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            subMeshCount = mergeSubMeshes ? 1 : Math.Max(1, combine.Length);
        }
    }

    public class Renderer : Component
    {
        internal Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;

        public Material[] materials
        {
            // The getter hands out the stored array itself, unlike Unity, which returns a new
            // array holding this renderer's own copies of the materials.
            get => m_Materials;
            set => m_Materials = value ?? new Material[0];
        }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material material
        {
            // This returns the shared material rather than a per-renderer copy as Unity does, so
            // changes made through it reach every renderer sharing that material.
            get => sharedMaterial;
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
        public Mesh sharedMesh { get; set; }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Projector : Behaviour
    {
        public float orthographicSize { get; set; } = 2f;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float farClipPlane { get; set; } = 1000f;

        // A perspective camera's ray through a screen point (pixels, origin bottom-left).
        public Ray ScreenPointToRay(Vector3 position)
        {
            float w = Screen.width, h = Screen.height;
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 dir = new Vector3((position.x / w * 2f - 1f) * tan * (w / h), (position.y / h * 2f - 1f) * tan, 1f);
            return new Ray(transform.position, transform.rotation * dir);
        }

        // A world point in screen pixels (origin bottom-left); z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float w = Screen.width, h = Screen.height;
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (Mathf.Abs(local.z) < 1E-06f) return new Vector3(w * 0.5f, h * 0.5f, local.z);
            float nx = local.x / (local.z * tan * (w / h)), ny = local.y / (local.z * tan);
            return new Vector3((nx + 1f) * 0.5f * w, (ny + 1f) * 0.5f * h, local.z);
        }

        // The first enabled camera tagged MainCamera among the active objects.
        public static Camera main
        {
            get
            {
                foreach (Component c in EngineHost.ActiveComponents(typeof(Camera)))
                    if (((Camera)c).enabled && c.gameObject.m_Tag == "MainCamera") return (Camera)c;
                return null;
            }
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor { get; set; } = Color.white;
        public float startDelay { get; set; }
        public float startSize { get; set; } = 1f;
        public float duration { get; set; } = 5f;

        public void Clear(bool withChildren) { }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Material skybox { get; set; }
    }

    public enum LightmapsMode
    {
        NonDirectional = 0,
        CombinedDirectional = 1
    }

    public class LightmapData
    {
        public Texture2D lightmapFar { get; set; }
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
        public static LightmapsMode lightmapsMode { get; set; }
    }

    public enum ShadowProjection
    {
        CloseFit = 0,
        StableFit = 1
    }

    public enum BlendWeights
    {
        FourBones = 4
    }

    public enum AnisotropicFiltering
    {
        Disable = 0,
        Enable = 1
    }

    public static class QualitySettings
    {
        public static int pixelLightCount { get; set; }
        public static ShadowProjection shadowProjection { get; set; }
        public static int shadowCascades { get; set; }
        public static float shadowDistance { get; set; }
        public static BlendWeights blendWeights { get; set; }
        public static int masterTextureLimit { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; }
        public static float lodBias { get; set; } = 1f;
        public static int maximumLODLevel { get; set; }
        public static int particleRaycastBudget { get; set; }
        public static bool softVegetation { get; set; }
        public static int vSyncCount { get; set; }
        public static int antiAliasing { get; set; }

        internal static int s_Level;

        /// <summary>
        /// Only the index is recorded; unlike Unity, the quality properties above keep their values
        /// instead of taking the chosen level's settings.
        /// </summary>
        public static void SetQualityLevel(int index) => s_Level = index;
    }

    public class Terrain : Behaviour
    {
        // A flat terrain: heights are 0 relative to the terrain's position.
        public float SampleHeight(Vector3 worldPosition) => 0f;
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawTexture(Rect position, Texture image) { }
    }

    public enum EventType
    {
        keyDown = 4,
        Repaint = 7
    }

    public static class GUIUtility
    {
        public static int keyboardControl { get; set; }
    }

    // Only OnGUI has a current event; the stand-in's one GUI pass a frame carries the repaint.
    public sealed class Event
    {
        public static Event current { get; internal set; }

        public EventType type { get; set; }
        public bool isKey => type == EventType.keyDown;
        public KeyCode keyCode { get; set; }
        public bool shift { get; set; }

        public void Use() { }
    }
}
