// Stand-in of the Unity engine: Resources (text files and placeholder prefabs, which the host may fill), TextAsset, WWW, AssetBundle, Caching.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] m_Bytes;

        internal TextAsset(string name, byte[] bytes)
        {
            m_Name = name;
            m_Bytes = bytes;
        }

        public string text => System.Text.Encoding.UTF8.GetString(m_Bytes);
        public byte[] bytes => m_Bytes;

        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly string[] s_TextExtensions = { ".txt", ".xml", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        static readonly string[] s_ImageExtensions = { ".png", ".jpg", ".jpeg" };
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));

        // A text file under the resources root becomes a TextAsset, an image a Texture2D; a missing
        // prefab is a blank placeholder object, other missing assets a blank one of the asked type. A
        // folder of the resources root that holds files lists what it has: a name missing from it is not there.
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            string key = path + "|" + type.FullName;
            if (s_Loaded.TryGetValue(key, out Object cached) && cached) return cached;
            Object found = Find(path, type);
            if (found != null) s_Loaded[key] = found;
            return found;
        }

        internal static void Clear() => s_Loaded.Clear();

        static Object Find(string path, Type type)
        {
            string name = Path.GetFileName(path);
            string file = FindFile(path);
            if (file != null)
            {
                string ext = Path.GetExtension(file).ToLowerInvariant();
                bool image = Array.IndexOf(s_ImageExtensions, ext) >= 0;
                if (!image && type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(name, File.ReadAllBytes(file));
                if (image && type.IsAssignableFrom(typeof(Texture2D))) return new Texture2D(2, 2) { name = name };
            }
            if (type == typeof(TextAsset) || file == null && FolderExists(path)) return null;
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(name, true) { m_Placeholder = true };
                EngineHost.PrefabBuilder?.Invoke(path, go);
                return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
            }
            if (type.IsAssignableFrom(typeof(Texture2D))) return new Texture2D(2, 2) { name = name };
            if (!type.IsAbstract && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                Object asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                EngineHost.AssetBuilder?.Invoke(path, asset);
                return asset;
            }
            return null;
        }

        static bool FolderExists(string path)
        {
            string root = EngineHost.ResourcesRoot;
            if (string.IsNullOrEmpty(root)) return false;
            string dir = Path.GetDirectoryName(Path.Combine(root, path));
            return Directory.Exists(dir) && Directory.GetFiles(dir).Length > 0;
        }

        static string FindFile(string path)
        {
            string root = EngineHost.ResourcesRoot;
            if (string.IsNullOrEmpty(root)) return null;
            string full = Path.Combine(root, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string stem = Path.GetFileName(full);
            foreach (string f in Directory.GetFiles(dir, stem + ".*"))
                if (Path.GetFileNameWithoutExtension(f) == stem && !f.EndsWith(".meta")) return f;
            return null;
        }

        /// <summary>
        /// Unloads nothing and returns an operation that is already done; Unity frees unreferenced
        /// assets in the background.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { m_IsDone = true, m_Progress = 1f };
    }

    // Local files (file:// URLs or plain paths) are read at once; an http(s) address is fetched in the background
    // (isDone once the answer is in; error holds the status of a failed answer).
    public class WWW : IDisposable
    {
        static readonly System.Net.Http.HttpClient s_Http = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly string m_Url;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        volatile bool m_IsDone = true;

        public WWW(string url)
        {
            m_Url = url;
            string path = url;
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                m_IsDone = false;
                s_Http.GetAsync(url).ContinueWith(task =>
                {
                    try
                    {
                        var response = task.Result;
                        m_Bytes = response.Content.ReadAsByteArrayAsync().Result;
                        if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                    catch (Exception e)
                    {
                        m_Error = (e.InnerException ?? e).Message;
                    }
                    m_IsDone = true;
                });
                return;
            }
            if (url.StartsWith("file://")) path = Uri.UnescapeDataString(url.Substring("file://".Length));
            try
            {
                m_Bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                m_Error = e.Message;
            }
        }

        /// <summary>
        /// The version is ignored and nothing is cached, so this is a plain new WWW; Unity keeps
        /// the download in its cache under that version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

        public bool isDone => m_IsDone;
        /// <summary>
        /// Only 0 or 1 here; Unity reports the fraction downloaded in between.
        /// </summary>
        public float progress => m_IsDone ? 1f : 0f;
        public string error => m_Error;
        public byte[] bytes => m_Bytes;
        public string text => System.Text.Encoding.UTF8.GetString(m_Bytes);

        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(m_Bytes);
                return tex;
            }
        }

        /// <summary>
        /// Does nothing, so a background fetch already started still runs to its end; in Unity,
        /// Dispose aborts a running download.
        /// </summary>
        public void Dispose() { }
    }

    // Holds the file's bytes; the assets asked of it are blank placeholders.
    public class AssetBundle : Object
    {
        internal byte[] m_Bytes;

        public static AssetBundle CreateFromFile(string path)
        {
            if (!File.Exists(path)) return null;
            return new AssetBundle { m_Name = Path.GetFileName(path), m_Bytes = File.ReadAllBytes(path) };
        }

        public Object LoadAsset(string name, Type type)
        {
            if (type == null || type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(name, true) { m_Placeholder = true };
                return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
            }
            return null;
        }

        /// <summary>
        /// Always empty here, whatever the file holds; Unity returns every asset in the bundle.
        /// </summary>
        public Object[] LoadAllAssets() => new Object[0];
        public Object[] LoadAllAssets(Type type) => new Object[0];

    }

    public static class Caching
    {
        public static bool ready => true;
        public static int expirationDelay { get; set; }
        public static long spaceOccupied => 0;
        public static long maximumAvailableDiskSpace => long.MaxValue;

        /// <summary>
        /// Always false, and CleanCache always reports success, because this stub keeps no cache;
        /// Unity checks its cache on disk.
        /// </summary>
        public static bool IsVersionCached(string url, int version) => false;
        public static bool CleanCache() => true;
    }
}
