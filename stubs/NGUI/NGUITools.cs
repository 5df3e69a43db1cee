// Stand-in for NGUI's helpers (NGUITools, UIRoot, UICamera, ByteReader).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class NGUITools
{
    // The first T on go or on one of its parents, or null.
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        Transform t = go.transform;
        while (t != null)
        {
            T comp = FindExisting<T>(t.gameObject);
            if (comp != null)
                return comp;
            t = t.parent;
        }
        return null;
    }

    // The first T that go already has, or null; unlike GetComponent it never makes one on a
    // placeholder object.
    internal static T FindExisting<T>(GameObject go) where T : Component
    {
        T[] comps = go.GetComponents<T>();
        return comps.Length > 0 ? comps[0] : null;
    }
}

public class UIRoot : MonoBehaviour
{
    static List<UIRoot> s_roots = new List<UIRoot>();

    void OnEnable()
    {
        s_roots.Add(this);
    }

    void OnDisable()
    {
        s_roots.Remove(this);
    }

    // Sends funcName to every active object under every active UI root.
    public static void Broadcast(string funcName)
    {
        UIRoot[] roots = s_roots.ToArray();
        for (int i = 0; i < roots.Length; ++i)
        {
            Transform[] objects = roots[i].GetComponentsInChildren<Transform>();
            for (int j = 0; j < objects.Length; ++j)
                objects[j].gameObject.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
        }
    }
}

public class UICamera : MonoBehaviour
{
    static List<UICamera> s_cameras = new List<UICamera>();

    void OnEnable()
    {
        s_cameras.Add(this);
    }

    void OnDisable()
    {
        s_cameras.Remove(this);
    }

    // The camera of the first active UI camera, or null when there is none.
    public static Camera mainCamera
    {
        get { return s_cameras.Count > 0 ? s_cameras[0].GetComponent<Camera>() : null; }
    }
}

// Reads a text asset line by line.
public class ByteReader
{
    byte[] mBuffer;
    int mOffset;

    public ByteReader(TextAsset asset)
    {
        mBuffer = asset.bytes;
        // A UTF-8 byte order mark is not part of the first line.
        if (mBuffer.Length >= 3 && mBuffer[0] == 0xEF && mBuffer[1] == 0xBB && mBuffer[2] == 0xBF)
            mOffset = 3;
    }

    public bool canRead
    {
        get { return mOffset < mBuffer.Length; }
    }

    // The next line without its line break, or null at the end.
    public string ReadLine()
    {
        if (!canRead)
            return null;

        int start = mOffset;
        while (mOffset < mBuffer.Length && mBuffer[mOffset] != (byte)'\n')
            ++mOffset;
        int end = mOffset;
        if (mOffset < mBuffer.Length)
            ++mOffset;
        if (end > start && mBuffer[end - 1] == (byte)'\r')
            --end;
        return Encoding.UTF8.GetString(mBuffer, start, end - start);
    }

    // Reads the rest as "key = value" lines. Lines starting with "//" and lines without '=' are
    // skipped; a later key replaces an earlier one; "\n" in a value becomes a line break.
    public Dictionary<string, string> ReadDictionary()
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        while (canRead)
        {
            string line = ReadLine();
            if (line.StartsWith("//"))
                continue;
            int eq = line.IndexOf('=');
            if (eq < 0)
                continue;
            string key = line.Substring(0, eq).Trim();
            if (key.Length == 0)
                continue;
            dict[key] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
        }
        return dict;
    }
}
