/*
 * Reads the loading-screen XML, either from streaming assets or by decrypting the local
 * asset-bundle copy, and gathers loading texts and background names into two lists. LoadFromFile
 * parses the document, hands it to LoadItem, then reports completion to the client. GetLoadingText
 * and GetLoadingBG then pick random entries from the filled lists.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class CLoadingControl : CControl
{
	/// <summary>
	/// Static, so all instances share it. It is built lazily on the first element visited and maps
	/// a parent element name to a switch case.
	/// </summary>
	private static Dictionary<string, int> mNodeNameMap;
	private List<string> mLoadingTextList = new List<string>();
	private List<string> mLoadingBGList = new List<string>();

	public CLoadingControl(CControl.EControlID controlID, float fSort) : base(controlID, fSort)
	{
	}

	public override void OnDestroy()
	{
	}

	public override void Init()
	{
	}

	public override void LoadFromFile()
	{
		string text = "loading_text.xml";
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		string text2 = ResourceSwitcher.StreamingAssetFilePath + text;
		if (ResourceSwitcher.Mode == ResourceSwitcher.eMode.eResources)
		{
			Stream stream = CDefine.LoadStreamingAsset(text2);
			xmlDocument.Load(stream);
		}
		else
		{
			// In bundle mode the path is rebuilt from the update info's completeName, so the
			// streaming-asset path above is discarded.
			text2 = ResourceSwitcher.LocalAssetBundlePath + ResourceSwitcher.GetXmlUpdateInfo(text).completeName;
			Stream inStream = new MemoryStream(CEncryptor.DecryptToByte(text2, "zemi" + Path.GetFileName(text)));
			xmlDocument.Load(inStream);
		}
		this.LoadItem(xmlDocument);
		// This runs only after LoadItem has filled both lists, so the client counts this control
		// as loaded with its data ready.
		CSingleton<CClient>.Instance.AddControlLoadComplete();
	}

	private void LoadItem(XmlDocument xmlDoc)
	{
		XmlElement documentElement = xmlDoc.DocumentElement;
		XmlNodeList childNodes = documentElement.ChildNodes;
		for (int i = 0; i < childNodes.Count; i++)
		{
			XmlNodeList childNodes2 = childNodes[i].ChildNodes;
			XmlAttributeCollection attributes = null;
			string text = string.Empty;
			for (int j = 0; j < childNodes2.Count; j++)
			{
				attributes = childNodes2[j].Attributes;
				// The case is chosen by the parent element's name, not the child's own name. Every
				// child of a "loading" element is therefore read as a text entry.
				string name = childNodes[i].Name;
				if (name == null)
				{
					continue;
				}
				if (CLoadingControl.mNodeNameMap == null)
				{
					CLoadingControl.mNodeNameMap = new Dictionary<string, int>(2)
					{
						{ "loading", 0 },
						{ "bg", 1 }
					};
				}
				int num;
				if (!CLoadingControl.mNodeNameMap.TryGetValue(name, out num))
				{
					continue;
				}
				switch (num)
				{
				case 0:
				{
					text = "index";
					// Entries without a non-empty "index" attribute are skipped. The index value
					// itself is never stored.
					if (attributes[text] == null || attributes[text].Value == string.Empty)
					{
						break;
					}
					string text2 = string.Empty;
					text = "loading_text";
					if (attributes[text] != null && attributes[text].Value != string.Empty)
					{
						text2 = attributes[text].Value;
					}
					if (text2 != string.Empty)
					{
						this.mLoadingTextList.Add(text2);
					}
					break;
				}
				case 1:
				{
					text = "index";
					if (attributes[text] == null || attributes[text].Value == string.Empty)
					{
						break;
					}
					string text2 = string.Empty;
					text = "bg";
					if (attributes[text] != null && attributes[text].Value != string.Empty)
					{
						text2 = attributes[text].Value;
					}
					if (text2 != string.Empty)
					{
						this.mLoadingBGList.Add(text2);
					}
					break;
				}
				}
			}
		}
		xmlDoc.RemoveAll();
		xmlDoc = null;
	}

	public override void Update()
	{
	}

	public string GetLoadingText()
	{
		int index = 0;
		if (this.mLoadingTextList.Count > 0)
		{
			// The integer Random.Range excludes its upper bound. With 3 entries, index is 0, 1 or
			// 2.
			index = UnityEngine.Random.Range(0, this.mLoadingTextList.Count);
		}
		return this.mLoadingTextList[index];
	}

	public string GetLoadingBG()
	{
		int index = 0;
		if (this.mLoadingBGList.Count > 0)
		{
			index = UnityEngine.Random.Range(0, this.mLoadingBGList.Count);
		}
		return this.mLoadingBGList[index];
	}
}
