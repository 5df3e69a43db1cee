/*
 * Keeps an in-memory map from a key string to a file name and mirrors it in one encrypted XML
 * file. InitFilePath sets the file path that Load and Save use, so it has to run first. Load
 * replaces the map with the file's entries. Add and Delete change the map and then call Save,
 * which rewrites the whole file, or removes it if the map is empty.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using System.Xml;

public static class ReceiptFile
{
   
    static Dictionary<string, string> mReceiptDic = new Dictionary<string, string>();

    static string mUserInfoName = "Shoot";

    static string mPath = string.Empty;

    static string adrStr = "data";

    static string ioStr = "key";

    //设置回执文件路径
    public static void InitFilePath(string Url)
    {
        // For example, Url "C:/cache" gives "C:/cache/Shoot.rpt".
        mPath = Url +"/"+mUserInfoName + ".rpt";
    }

    public static void Load()
    {
        // Clearing first means a missing file leaves the map empty rather than stale.
        mReceiptDic.Clear();
        if (!File.Exists(mPath))
        {
            return;
        }

        Stream stream = new MemoryStream(CEncryptor.DecryptToByte(mPath, "ENCRYPTION_KEY_PLACEHOLDER" + mUserInfoName));

        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.Load(stream);

        XmlNodeList nodeList = doc.DocumentElement.ChildNodes;
        XmlAttributeCollection attr;
        for (int i = 0; i < nodeList.Count; i++)
        {
            attr = nodeList[i].Attributes;
            // Dictionary.Add throws if two elements carry the same key attribute.
            mReceiptDic.Add(attr[ioStr].Value, attr[adrStr].Value);
        }
    }

    /// <summary>
    /// 保存回执数据文件
    /// </summary>
    public static void Save()
    {
        if (mReceiptDic.Count < 1)
        {
            //删除文件。
            if (File.Exists(mPath))
            {
                File.Delete(mPath);
            }
            return;
        }
        XmlDocument doc = new XmlDocument();
        XmlDeclaration xmlDeclar = doc.CreateXmlDeclaration("1.0", "UTF-8", "yes");

        doc.AppendChild(xmlDeclar);
        XmlElement root = doc.CreateElement("root");
        int index = 0;
        foreach (KeyValuePair<string, string> kvp in mReceiptDic)
        {
            // Load reads child elements by position and ignores their names, so n0, n1, and so on
            // only need to differ.
            XmlElement ele = doc.CreateElement("n" + index);
            ++index;
            ele.SetAttribute(adrStr, kvp.Value);
            ele.SetAttribute(ioStr, kvp.Key);
            root.AppendChild(ele);
        }

        doc.AppendChild(root);

        Stream stream = new MemoryStream();
        doc.Save(stream);

        stream.Flush();
        // Rewinding lets the encryptor read the XML from its start.
        stream.Seek(0, SeekOrigin.Begin);

        //删除原来的回执数据。
        if (File.Exists(mPath))
        {
            File.Delete(mPath);
        }

        Stream stream2 = new FileStream(mPath, FileMode.Create);
        CEncryptor.EncryptToStream(stream, stream2, "ENCRYPTION_KEY_PLACEHOLDER" + mUserInfoName);

        stream2.Flush();
        stream2.Close();
    }

    public static void Add(string md5Key, string fileName)
    {
        // A duplicate key throws here, before Save runs.
        mReceiptDic.Add(md5Key, fileName);

        Save();
    }

    public static void Delete(string md5Key)
    {
        // Removing an absent key changes nothing, but the file is still rewritten.
        mReceiptDic.Remove(md5Key);
        Save();
    }

    public static string Find(string md5Key)
    {
        string fileName=string.Empty;
        if (mReceiptDic.TryGetValue(md5Key, out fileName))
        {
            return fileName;
        }
        return null;
    }

    public static int Length
    {
        get { return mReceiptDic.Count; }
    }

    public static string GetHead()
    {
        foreach (KeyValuePair<string, string> kvp in mReceiptDic)
        {
            // Dictionary enumeration order is not guaranteed to follow insertion order.
            return kvp.Value;
        }
        return null;
    }

    // Patch files larger than this are fetched compressed and unpacked after download.
    public const long DOWNLOAD_MAX_SIZE = 1024 * 1024;
}
