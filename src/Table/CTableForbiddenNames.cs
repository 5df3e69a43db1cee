/*
 * Loads forbidden words once from an XML file into a dictionary, then checks whether any substring
 * of a name is one of them. LoadFromFile must run first, or every check finds nothing.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Table {

	public class CTableForbiddenNames
	{
		private Dictionary<string,string> 	forbiddenNames = new Dictionary<string, string>();
		private bool isLoaded = false;

		public bool IsLoaded
		{ 
			get{
				return isLoaded;
			}
		}
		public Dictionary<string,string>	ForbiddenNames
		{
			get{
				return forbiddenNames;
			}
		}

		public int CheckForibbdenNames(string name, out string forbiddenWord)
		{
			forbiddenWord = string.Empty;

			string _name 	= name.Trim().ToLower();

			_name = _name.ToLower();

			string _init = string.Empty;
			
			// Each start index grows a substring one character at a time, so only substrings of
			// two or more characters are looked up; for "abc" the checks are "ab", "abc" and "bc".
			for(int i=0; i<_name.Length-1; ++i)
			{
				_init = _name[i].ToString();

				for(int j=i; j<_name.Length-1; ++j)
				{
					_init += _name[j+1];

					if(forbiddenNames.TryGetValue(_init, out forbiddenWord))
					{
						// Returns 2 on the first match, with forbiddenWord set to the stored word;
						// 0 means no match.
						return 2;
					}
				}
				_init = string.Empty;
			}
			return 0;
		}

		public void LoadFromFile()
		{
			// Later calls keep the dictionary already built.
			if(isLoaded)	return;
			
			forbiddenNames.Clear();

			string fileName = "ForbiddenNames.xml";

			XmlDocument		_xmlDocer;

			string filePath = ResourceSwitcher.StreamingAssetFilePath + fileName;

			// In resources mode the XML comes from streaming assets; otherwise the local bundle
			// file is decrypted into memory first.
			if( (int)ResourceSwitcher.Mode == (int)ResourceSwitcher.eMode.eResources)
			{
				System.IO.Stream _stream = CDefine.LoadStreamingAsset( filePath );

				_xmlDocer = new XmlDocument();
				_xmlDocer.XmlResolver = null;
				
				_xmlDocer.Load( _stream );
			}
			else
			{
				filePath = ResourceSwitcher.LocalAssetBundlePath + ResourceSwitcher.GetXmlUpdateInfo(fileName).completeName;
				System.IO.Stream _stream = new System.IO.MemoryStream(CEncryptor.DecryptToByte(filePath, "ENCRYPTION_KEY_PREFIX" + Path.GetFileName(fileName)));
				
				_xmlDocer = new XmlDocument();
				_xmlDocer.XmlResolver = null;
				
				_xmlDocer.Load( _stream );
			}
			
			XmlElement root_element = _xmlDocer.DocumentElement;
			CommonNet.CNetLog.AssertXA( (null != root_element), "null != root_element");
			
			XmlNodeList secondList = root_element.ChildNodes;
			CommonNet.CNetLog.AssertXA( (null != secondList), "null != secondList");
			
			// Each word is the teamName attribute of a child of the root's first child.
			XmlNodeList dataProbList = secondList[0].ChildNodes;//데이터전체
			CommonNet.CNetLog.AssertXA( (null != dataProbList), "null != dataProbList");
			
			XmlAttributeCollection attriColection = null;
			
			for (int i=0; i<dataProbList.Count; ++i)
			{
				attriColection = dataProbList[i].Attributes;
				
				string element = attriColection["teamName"].Value;

				// Stored lowercase to match the lowercased names being checked; duplicates are
				// skipped.
				element = element.ToLower();

				if( false == forbiddenNames.ContainsKey( element ))
					forbiddenNames.Add( element, element );
			}
			isLoaded = true;
		}
	}
}
