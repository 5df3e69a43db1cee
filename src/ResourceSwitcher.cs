/*
 * Loads game assets either from built-in Resources or from downloaded AssetBundles, and keeps the
 * version lists that decide which bundle files to fetch. Init picks the mode and builds the local
 * paths. LoadVersionPathXML then reads the stored list into _dicOriPatchSceneIndexHash and the
 * newly fetched list into _dicPatchSceneIndexHash. DownloadPatch compares the two, fetches changed
 * patch and xml files, then copies the new list over the stored one and reloads both. Load finds
 * bundle assets through an index entry, opens each bundle once into m_dicAssetBundle, and caches
 * every object it finds in m_dicResource. All state is static and shared, and the download methods
 * are IEnumerator coroutines that the caller must step.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public static class ResourceSwitcher
{
	/// <summary>
	/// How an entry is fetched. LoadVersionPath parses the XML "cashing" attribute as a byte and
	/// casts it, so "0" maps to none and "1" to cashing.
	/// </summary>
	public enum e_Cashing
	{
		none,
		cashing,
		
	}
			
	/// <summary>
	/// One entry of a version list, built by LoadVersionPath from a child element of a patch,
	/// scene, xml or index section and stored under its key.
	/// </summary>
	public struct stUpdateInfo
	{
		/// <summary>
		/// Sections of the version list; max is only a count, used to create one dictionary for
		/// each real section (four in all).
		/// </summary>
		public enum e_Type
		{
			patch,	
			scene,
			xml,
			index,
			max,
		}
		
		public e_Type		type;
		public int 			buildVersion;
		public int 			version;
		public string 		key;
		public string 		fileName;//remote address
		public long 		fileSize;
		public string 		addressName;//remote address
		public long 		addressSize;
		public string 		completeName;//local save - complete filePath
		public long 		completeSize;	
		public string 		time;
		public e_Cashing	cashing;
	}
	/// <summary>
	/// Returned by GetBundleInfo when a lookup misses. Nothing in the class assigns it, so every
	/// field keeps its default and key is null, which callers test with IsNullOrEmpty.
	/// </summary>
	private static stUpdateInfo			_STUpdateInfo;
	public static bool 					bVersionFinished = false;
	public static string 				ResetResourcePatchTime = string.Empty;
	/// <summary>
	/// Starts from GetBuildVersion and is overwritten by the buildVersion attribute of the newly
	/// downloaded list when LoadVersionPathXML reads it.
	/// </summary>
	public static int					iBuildVersion	= GetBuildVersion();
	private static int					iContentVersion				= 22;
	/// <summary>
	/// Live version list taken from the newly downloaded file at outPath: section, then entry key,
	/// then entry.
	/// </summary>
	private static Dictionary< 
	stUpdateInfo.e_Type, 
	Dictionary<string,
	stUpdateInfo >>						_dicPatchSceneIndexHash		= new Dictionary<stUpdateInfo.e_Type, Dictionary<string,stUpdateInfo>>();
	
	private static int 					_iContentPatchVersion		= 22;
	/// <summary>
	/// Version list from the file already on disk at localXmlFilePath. CheckThisFileDownload
	/// compares against it to see which entries changed version.
	/// </summary>
	private static Dictionary< 
		stUpdateInfo.e_Type, 
		Dictionary<string,
		stUpdateInfo > >						_dicOriPatchSceneIndexHash	= new Dictionary<stUpdateInfo.e_Type, Dictionary<string,stUpdateInfo>>();
	/// <summary>
	/// Opened bundles keyed by stUpdateInfo.key; AddAssetBundle fills it and never replaces an
	/// entry.
	/// </summary>
	private static Dictionary<
		string,
		AssetBundle>		m_dicAssetBundle = new Dictionary<string, AssetBundle>();
	
	
	
	private static bool 				m_Updating			= false;
	private static bool					m_downloadComplete	= false;
	private static bool 				m_checkingNewContent	= false;
	
	private static string				m_CaptionStr		= string.Empty;
	private static string				m_CheckedStr		= string.Empty;
	private static float 				m_fTotalProgress	= 0;
	private static float				m_fSubProgress		= 0;
	
	private static bool 				m_bResourceReady	= false;
	private static bool					m_bVersionPassed	= false;
	private static string				serverXmlAddr		= string.Empty;	
	private static string				localXmlFilePath	= string.Empty;
	
	public static string 				SavingPath			= string.Empty;	
	public static string				LocalAssetBundlePath= string.Empty; //local download
	public static string				StreamingAssetFilePath	= string.Empty;
	private static string				outPath				= string.Empty;
	
	/// <summary>
	/// Server settings keyed "patch", "version" and "chat", filled once by LoadDefaultSettingXML.
	/// </summary>
	private static Dictionary< string, DefaultSetting> 		m_DefaultSettingList		= new Dictionary<string, DefaultSetting>();
	/// <summary>
	/// Cache of loaded objects keyed by the full path passed to Load, whatever type was asked for.
	/// </summary>
	private static Dictionary< string, Object > 		m_dicResource		= new Dictionary<string, Object>();
	
	private static string				VersionXMLName		= "VersionPath.xml";
	
	private static eMode				m_eMode				= eMode.eResources;
	
	public static e_Cashing 			DefaultCasheMode 	= new e_Cashing();
	public static int					CurrentBuildVersion	= 0;
	
	/// <summary>
	/// Address, port and map names for one server entry in m_DefaultSettingList.
	/// </summary>
	public class DefaultSetting
	{
		public string			IP = string.Empty;
		public ushort  			port;
		public string  			map = string.Empty;
		public string 			secondMap = string.Empty;
	}

	/// <summary>
	/// Resets the mode to eResources before building paths, so a Mode set before this call is
	/// overwritten.
	/// </summary>
	public static void Init()
	{
		m_eMode			= eMode.eResources;		
		PathSettingOfVersionPathXML();
	}
	
	
	/// <summary>
	/// In eResources mode only StreamingAssetFilePath and SavingPath are set. In eAssetbundle mode
	/// the version list paths and the bundle folder are built from a base that is the project data
	/// folder in the editor and the persistent data folder elsewhere.
	/// </summary>
	private static void PathSettingOfVersionPathXML()
	{
		switch( m_eMode )
		{
			case eMode.eResources:
				StreamingAssetFilePath	= Application.streamingAssetsPath + "/";
				SavingPath	= Application.dataPath;
				break;
			case eMode.eAssetbundle:
				string _appendItemStr;
				switch( Application.platform)
				{
					case RuntimePlatform.OSXEditor:
					case RuntimePlatform.WindowsEditor:
						SavingPath				= Application.dataPath;
						_appendItemStr	= "/AssetBundle Pack/";
						break;
					default:
						SavingPath				= Application.persistentDataPath;
						_appendItemStr	= "/";
						break;
				}
				// The newly downloaded list is kept beside the stored one with a "new_" prefix, so
				// both can be read and CacheLocalXMLFile can later copy one over the other.
				outPath					= SavingPath + _appendItemStr + "new_" + VersionXMLName;
				localXmlFilePath		= SavingPath + _appendItemStr + VersionXMLName;
				LocalAssetBundlePath	= SavingPath + _appendItemStr;				
				
				StreamingAssetFilePath	= SavingPath + _appendItemStr + "Assets/StreamingAssets/";
				break;
		}
		
		//ReceiptFile
		switch(Application.platform)
		{
			// In the editor receipts live under SavingPath; on devices they always go to the
			// persistent data folder, whatever the mode.
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.WindowsEditor:
				ReceiptFile.InitFilePath( SavingPath );
				break;
			default:
				ReceiptFile.InitFilePath( Application.persistentDataPath );	
				break;
		}
	}
	

	/// <summary>
	/// Load the specified path.
	/// </summary>
	/// <param name="path">Path.</param>
	public static Object Load(string path)
	{
		// Defaults to GameObject, so callers wanting another type must use the overload that takes
		// one.
		return Load(path, typeof(GameObject));
	}
	
	/// <summary>
	/// Null or empty paths return null without touching the cache.
	/// </summary>
	public static Object Load(string pathIncludeFileName, System.Type type)
	{
		
		if(pathIncludeFileName == null)
			return null;
		
		if(pathIncludeFileName == string.Empty)
			return null;
		
		Object retrunObject = null;
		// A cached hit is returned whatever type is asked for, so a later call with the same path
		// but another type gets the object stored by the first call.
		if( m_dicResource.ContainsKey(pathIncludeFileName) )
		{
			retrunObject = m_dicResource[pathIncludeFileName];
		}
		else
		{
			// Shaders are looked up by name through Shader.Find rather than loaded from a path, in
			// both modes.
			if(type == typeof(Shader))
			{
				retrunObject	= Shader.Find(pathIncludeFileName);					
			}
			else
			{	
				switch( m_eMode )
				{
					case eMode.eResources:
					retrunObject		= Resources.Load(pathIncludeFileName	, type );
					break;
				
					case eMode.eAssetbundle:
						// Only paths under the prefab folders listed in IsBundleAsset are looked
						// for in bundles; anything else goes straight to Resources.
						if(IsBundleAsset(pathIncludeFileName) == true)
						{
							stUpdateInfo index = ResourceSwitcher.GetPrefabUpdateInfo(pathIncludeFileName);
							if(!string.IsNullOrEmpty(index.key))
							{
								AssetBundle _whichPath = null; 
								// Opened bundles are kept so each is created only once, under
								// the key AddAssetBundle stores them by.
								if(false == m_dicAssetBundle.ContainsKey(index.key) )
								{
									_whichPath = AssetBundle.CreateFromFile( LocalAssetBundlePath + index.completeName );
									AddAssetBundle(index, _whichPath);
								}
								else
								{
									_whichPath	= m_dicAssetBundle[index.key];
								}
								if(_whichPath != null)
									retrunObject	= _whichPath.LoadAsset( System.IO.Path.GetFileName( pathIncludeFileName ), type );
							}
						}
						
						// Falls back to built-in Resources when the path is not a bundle path, has
						// no index entry, or the bundle is missing or lacks the asset.
						if(retrunObject == null)
						{
							retrunObject		= Resources.Load(pathIncludeFileName	, type );
						}
					break;
				}
			}
			// Only found objects are cached, so a miss is looked up again on every later call.
			if(retrunObject != null)
				m_dicResource.Add(pathIncludeFileName, retrunObject);

		}
		
		
		return retrunObject;
	}
	
	/// <summary>
	/// Plain substring tests, so the folder name may appear anywhere in the path.
	/// </summary>
	private static bool IsBundleAsset(string path)
	{
		if(	path.Contains("Prefabs/background") ||
			path.Contains("Prefabs/Missile") ||			
			path.Contains("Prefabs/Monster") ||
			path.Contains("Prefabs/zSound") ||
			path.Contains("Prefabs/Weapon") || 
			path.Contains("Prefabs/Wear") ||
			path.Contains("Prefabs/Pet"))
		{
			return true;
		}
		return false;
		
	}
	/// <summary>
	/// Only drops this class's references to the cached objects; it does not unload them. The keys
	/// are copied first because a dictionary cannot be changed while it is being enumerated.
	/// </summary>
	public static void ClearResourceFactory()
	{
		List<string>		listKey = new List<string>();
		foreach( string item in m_dicResource.Keys )
		{
			listKey.Add( item );
		}
		for( int i = 0; i < listKey.Count; i++ )
		{
			m_dicResource[listKey[i]]	= null;
			m_dicResource.Remove( listKey[i] );
		}
		m_dicResource.Clear();
		listKey.Clear();
		listKey = null;
	}
	
	
	/// <summary>
	/// Slashes are trimmed from both ends of path before joining, e.g. "/Prefabs/Monster/" and
	/// "Slime" become "Prefabs/Monster/Slime".
	/// </summary>
	public static Object Load(string path, string fileName, System.Type type)
	{
		path		= path.TrimEnd( new char[]{'/'} );
		path		= path.TrimStart( new char[]{'/'} );
		return Load( path + "/" + fileName, type);
	}
	
	/// <summary>
	/// Downloads the and cache version.
	/// </summary>
	/// <returns>The and cache version.</returns>
	/// <param name="_serverAddr">_server xml addr.</param>
	/// <param name="_iVersion">_i version.</param>
	public static IEnumerator DownloadAndCacheVersion(string _serverAddr, int _iVersion)
	{
		// The first request only checks that the address answers; the cache is touched only if it
		// succeeds.
		WWW		www		= new WWW(_serverAddr);
		while(!www.isDone)
		{
			yield return 0;
		}
		if(www.error == null)
		{
			
			// The value is in seconds: 60*60*24 seconds per day times 1000, the same day unit
			// CurrentAssetBundleCachingInfo divides by for its log.
			Caching.expirationDelay		= 60*60*24*1000;
			
			// Empties the whole Unity bundle cache, not only entries for this address, before the
			// version is fetched again.
			ResourceSwitcher.ClearCacheAssetBundle();
			
			// Caching calls must wait until the cache system reports ready.
			while (!Caching.ready)
			{
				yield return null;
			}
			
			if(!Caching.IsVersionCached(_serverAddr, _iVersion))
			{
				www = WWW.LoadFromCacheOrDownload(_serverAddr, _iVersion);
				
				while(!www.isDone)
				{
					yield return 0;
				}
			}
		}
	}
	
	public static void ClearCacheAssetBundle()
	{
		Caching.CleanCache();
		CDefine.DebugLog("---------ClearAssetBundle------------");
	}
	
	/// <summary>
	/// Logging only: lists patch and scene entries marked cashing that Unity holds at their listed
	/// version, then the cache usage and settings.
	/// </summary>
	public static void CurrentAssetBundleCachingInfo()
	{
		foreach(stUpdateInfo.e_Type item in _dicPatchSceneIndexHash.Keys )
		{
			if(item == stUpdateInfo.e_Type.patch || item == stUpdateInfo.e_Type.scene)
			{
				
				foreach(string innerItem in _dicPatchSceneIndexHash[item].Keys)
				{
					stUpdateInfo   _setIndex   = _dicPatchSceneIndexHash[item][innerItem];
					if(_setIndex.cashing == e_Cashing.cashing)
					{			
						if(Caching.IsVersionCached(serverXmlAddr + "/" + _setIndex.addressName, _setIndex.version) == true)
						{
							CDefine.DebugLog("--loadCashed : " + serverXmlAddr + "/" + _setIndex.addressName + "   version : " + _setIndex.version);
						}
					}
				}
			}
			
		}		
		
		CDefine.DebugLog("---------current client version ------------" + iContentVersion);
		// 1048576 is 1024 * 1024, so the last figure is whole megabytes.
		CDefine.DebugLog("---------load Caching.spaceOccupied------------" + Caching.spaceOccupied + " bytes " + Caching.spaceOccupied/1024 + " Kbytes " + Caching.spaceOccupied/1048576 + " Mbytes ");
		CDefine.DebugLog("---------load Caching.expirationDelay------------" + (Caching.expirationDelay/(60*60*24)) + " day");
		
		CDefine.DebugLog("---------Application.persistentDataPath------------" + Application.persistentDataPath);
		
		
		
	}
	
	/// <summary>
	/// Loads every asset of an already opened bundle and logs only the GameObjects among them.
	/// </summary>
	public static void PrintAllAssetBundleInfo(string key)
	{
		if(m_dicAssetBundle.ContainsKey(key))
		{
			AssetBundle _ab	= m_dicAssetBundle[key];	
			Object[]	oo	= _ab.LoadAllAssets();
			
			CDefine.DebugLog("------0----" + key + "----------");
			for(int i=0; i<oo.Length; ++i)
			{
				if( oo[i].GetType() == typeof(GameObject))
				CDefine.DebugLog("------1----" + oo[i].GetType() + "-----2----" + oo[i].ToString() + "----" + oo[i].name);					
			}
		}
		else
		{
			CDefine.DebugLog("----PrintAllAssetBundleInfo invalid " + key);
		}
		
	}
	/// <summary>
	/// Each setting is added only when its key is missing, so repeated calls keep the first values.
	/// </summary>
	public static void LoadDefaultSettingXML()
	{
		if(!AccountManager.m_bAutoLogin)
		{
			CSingleton<CNetClient>.Instance.PW = string.Empty;
		}
		// The device identifier becomes the login ID on every call; the password is cleared unless
		// auto-login is on.
		CSingleton<CNetClient>.Instance.ID = SystemInfo.deviceUniqueIdentifier;
		if(!m_DefaultSettingList.ContainsKey("patch"))
		{
			DefaultSetting	tmp = new DefaultSetting();
			tmp.IP = "http://patch.studio.example/game";
			tmp.port = 0;
			tmp.map = "0_patch_android";
			m_DefaultSettingList.Add("patch", tmp);
		}
		if(!m_DefaultSettingList.ContainsKey("version"))
		{
			DefaultSetting	tmp1 = new DefaultSetting();
			System.Net.IPAddress[]	ips = System.Net.Dns.GetHostAddresses("game.studio.example"); 
			// Random.Range with integer bounds excludes the upper bound, so the index is always a
			// valid position in ips.
			int		randomCnt = Random.Range(0, ips.Length);
			tmp1.IP = ips[randomCnt].ToString();
			tmp1.port = 7001;
			tmp1.map =  string.Empty;
			m_DefaultSettingList.Add("version", tmp1);
		}
		if(!m_DefaultSettingList.ContainsKey("chat"))
		{
			DefaultSetting	tmp1 = new DefaultSetting();
			tmp1.IP = "127.0.0.1";
			tmp1.port = 8801;
			tmp1.map = string.Empty;
			m_DefaultSettingList.Add("chat", tmp1);
		}
				
		CDefine.DebugLog("Caching.maximumAvailableDiskSpace  : " + Caching.maximumAvailableDiskSpace/1048576 + " mb");
		
		CDefine.DebugLog("ResourceSwitcher.Init  -> " + m_eMode + "  mode");
		// Set last, after every default setting is present.
		bVersionFinished	= true;
	}
	
	
	/// <summary>
	/// The list is read synchronously; the single yield only lets this run as a coroutine step.
	/// </summary>
	public static IEnumerator DownLoadVersionPathXML()
	{
		m_checkingNewContent	= false;
		
		LoadVersionPathXML();
				
		yield return 0;
	}
	
	/// <summary>
	/// Rebuilds both version lists from scratch. Each gets an empty dictionary for every section
	/// first, because LoadVersionPath indexes outList by section without checking.
	/// </summary>
	private static void LoadVersionPathXML()
	{
		_dicOriPatchSceneIndexHash.Clear();
		
		for(int i=0; i<(int)stUpdateInfo.e_Type.max; ++i)
		{
			_dicOriPatchSceneIndexHash.Add( (stUpdateInfo.e_Type)i, new Dictionary<string, stUpdateInfo>() );
		}
		
		_dicPatchSceneIndexHash.Clear();
		
		for(int i=0; i<(int)stUpdateInfo.e_Type.max; ++i)
		{
			_dicPatchSceneIndexHash.Add( (stUpdateInfo.e_Type)i, new Dictionary<string, stUpdateInfo>() );
		}
		
		if(System.IO.File.Exists(localXmlFilePath))
		{
			XmlDocument		_doc	= new XmlDocument();
			int				NonUse		= 0;
			_doc.Load( localXmlFilePath);
			// The stored list's build version goes into a throwaway variable, so only its content
			// version and entries are kept.
			LoadVersionPath(_doc, ref ResetResourcePatchTime, ref NonUse, ref _iContentPatchVersion, ref _dicOriPatchSceneIndexHash);		
		}
		
		if(System.IO.File.Exists(outPath))
		{
			XmlDocument		_doc	= new XmlDocument();
			
			_doc.Load( outPath );
			
			// The new list overwrites iBuildVersion and iContentVersion, and
			// ResetResourcePatchTime as well, since it is read after the stored list.
			LoadVersionPath(_doc, ref ResetResourcePatchTime, ref iBuildVersion, ref iContentVersion, ref _dicPatchSceneIndexHash);
			
		}
	}
	
	/// <summary>
	/// Reads the root's children. A "version" element sets the build version, content version and
	/// reset time when its attributes are present and non-empty; any other value is left as the
	/// caller passed it. Each child of a patch, scene, xml or index element becomes an stUpdateInfo
	/// stored in outList under that section and its key. Numeric attributes go through int.Parse or
	/// long.Parse, so a non-number throws, and Dictionary.Add throws on a repeated key within a
	/// section.
	/// </summary>
	public static void LoadVersionPath(XmlDocument xmlDoc, ref string resetResourcePatchTime, ref int curBuildVersion, ref int curContentVersion, ref Dictionary<stUpdateInfo.e_Type, Dictionary<string, stUpdateInfo>> outList  )
	{
		XmlElement		rootElement	= xmlDoc.DocumentElement;
		XmlNodeList		childList	= rootElement.ChildNodes;
		for (int curChild = 0; curChild < childList.Count ; ++curChild)
		{
			switch(childList[curChild].Name)
			{
				case "version":
					
				XmlAttributeCollection   _attCollection   = childList[curChild].Attributes;
				
				string __TypeOfString		= "buildVersion";
				if(_attCollection[__TypeOfString] != null && _attCollection[__TypeOfString].Value != string.Empty)
				{
					curBuildVersion		= int.Parse(_attCollection[__TypeOfString].Value);
				}
				__TypeOfString				= "version";
				if(_attCollection[__TypeOfString] != null && _attCollection[__TypeOfString].Value != string.Empty)
				{
					curContentVersion	= int.Parse(_attCollection[__TypeOfString].Value);
				}
				
				__TypeOfString				= "ResetPatchTime";
				if(_attCollection[__TypeOfString] != null && _attCollection[__TypeOfString].Value != string.Empty)
				{
					resetResourcePatchTime	= _attCollection[__TypeOfString].Value;
				}
				break;
				
				case "patch":
				case "scene":
				case "xml":
				case "index":
					XmlNodeList subChildList	= childList[curChild].ChildNodes;
					XmlAttributeCollection  _child0Collection   = null;
					string __FetchString		= string.Empty;				
					for(int j=0; j< subChildList.Count; ++j)
					{
						_child0Collection   = subChildList[j].Attributes;
						__FetchString		= "version";
					
						// Entries without a non-empty version attribute are skipped entirely.
						if(!(_child0Collection.GetNamedItem(__FetchString) != null && _child0Collection.GetNamedItem(__FetchString).Value != string.Empty) )
							continue;
						
						
						stUpdateInfo	_stTemp		= new stUpdateInfo();
						// String fields start empty rather than null, so a missing attribute reads
						// as an empty string.
						_stTemp.key					= string.Empty;	
						_stTemp.fileName			= string.Empty;
						_stTemp.addressName			= string.Empty;
						_stTemp.completeName		= string.Empty;
						_stTemp.time				= string.Empty;
						__FetchString				= "buildVersion";
						
						
						if(_child0Collection.GetNamedItem(__FetchString) != null && _child0Collection.GetNamedItem(__FetchString).Value != string.Empty)
						{
							_stTemp.buildVersion		= int.Parse(_child0Collection.GetNamedItem(__FetchString).Value);						
						}
											
						__FetchString				= "version";
						if(_child0Collection.GetNamedItem(__FetchString) != null && _child0Collection.GetNamedItem(__FetchString).Value != string.Empty)
						{
							_stTemp.version				= int.Parse(_child0Collection.GetNamedItem(__FetchString).Value);						
						}
						__FetchString				= "key";
						if(_child0Collection.GetNamedItem(__FetchString) != null && _child0Collection.GetNamedItem(__FetchString).Value != string.Empty)
						{
							_stTemp.key				= _child0Collection.GetNamedItem(__FetchString).Value;												
						}
						__FetchString				= "fileName";
						if(_child0Collection.GetNamedItem(__FetchString) != null && _child0Collection.GetNamedItem(__FetchString).Value != string.Empty)
						{
							_stTemp.fileName		= _child0Collection.GetNamedItem(__FetchString).Value;
						
						}
						__FetchString				= "fileSize";
						if(_child0Collection.GetNamedItem(__FetchString) != null && _child0Collection.GetNamedItem(__FetchString).Value != string.Empty)
						{
							_stTemp.fileSize		= long.Parse( _child0Collection.GetNamedItem(__FetchString).Value);
						}
						__FetchString				= "addressName";
						if(_child0Collection.GetNamedItem(__FetchString) != null && _child0Collection.GetNamedItem(__FetchString).Value != string.Empty)
						{
							_stTemp.addressName		= _child0Collection.GetNamedItem(__FetchString).Value;
						}
						__FetchString				= "addressSize";
						if(_child0Collection.GetNamedItem(__FetchString) != null && _child0Collection.GetNamedItem(__FetchString).Value != string.Empty)
						{
							_stTemp.addressSize		= long.Parse( _child0Collection.GetNamedItem(__FetchString).Value );
						}
						__FetchString				= "completeName";
						if(_child0Collection.GetNamedItem(__FetchString) != null && _child0Collection.GetNamedItem(__FetchString).Value != string.Empty)
						{
							_stTemp.completeName	= _child0Collection.GetNamedItem(__FetchString).Value;
						}
						__FetchString				= "completeSize";
						if(_child0Collection.GetNamedItem(__FetchString) != null && _child0Collection.GetNamedItem(__FetchString).Value != string.Empty)
						{
							_stTemp.completeSize	= long.Parse( _child0Collection.GetNamedItem(__FetchString).Value );
						}
						__FetchString				= "time";
						if(_child0Collection.GetNamedItem(__FetchString) != null && _child0Collection.GetNamedItem(__FetchString).Value != string.Empty)
						{
							_stTemp.time			= _child0Collection.GetNamedItem(__FetchString).Value;
						}
						__FetchString				= "cashing";
						if(_child0Collection.GetNamedItem(__FetchString) != null && _child0Collection.GetNamedItem(__FetchString).Value != string.Empty)
						{
							_stTemp.cashing			= (e_Cashing)(byte.Parse(_child0Collection.GetNamedItem(__FetchString).Value));
						}

						// Defaults to patch; the switch below then picks the section from the
						// parent element's name.
						_stTemp.type = stUpdateInfo.e_Type.patch;

						__FetchString				= childList[curChild].Name;
						
						switch (__FetchString)
						{
							case "patch":
								_stTemp.type = stUpdateInfo.e_Type.patch;
								break;
							case "scene":
								_stTemp.type = stUpdateInfo.e_Type.scene;
								break;
							case "xml":
								_stTemp.type 	=  stUpdateInfo.e_Type.xml;
								break;
							case "index":
								_stTemp.type 	=  stUpdateInfo.e_Type.index;
								break;
							default:
								break;
						}
						outList[_stTemp.type].Add(_stTemp.key, _stTemp );
						
					}
				break;
			}
		}
		// Empties the caller's document after parsing; only the local parameter is set to null.
		xmlDoc.RemoveAll();
		xmlDoc	= null;
	}
	
	/// <summary>
	/// Returns true when the entry must be fetched: always for cashing entries, then when the local
	/// file is missing, when its length differs from completeSize (e.g. 2048 listed but 2000 on
	/// disk), or when the stored list has the same key at another version. An entry the stored list
	/// lacks, with a file of the right size, returns false.
	/// </summary>
	private static bool CheckThisFileDownload(stUpdateInfo _stTmpUpdateInfo)
	{
		
		if(_stTmpUpdateInfo.cashing == e_Cashing.cashing)
		{
			return true;
		}
		System.IO.FileInfo	fileInfo	= new System.IO.FileInfo(LocalAssetBundlePath + _stTmpUpdateInfo.completeName);

		if(fileInfo.Exists == false)
		{
			return true;
		}
		else
		{
			if( _stTmpUpdateInfo.completeSize	!= fileInfo.Length)
				return true;
		}
		
		if (_dicOriPatchSceneIndexHash.ContainsKey(_stTmpUpdateInfo.type))
		{
			if(_dicOriPatchSceneIndexHash[_stTmpUpdateInfo.type].ContainsKey(_stTmpUpdateInfo.key) == true)
			{
				if(_dicOriPatchSceneIndexHash[_stTmpUpdateInfo.type][_stTmpUpdateInfo.key].version != _stTmpUpdateInfo.version)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Both paths are made absolute, and the base gets exactly one trailing separator, so
	/// "/data/ab" accepts "/data/ab/x.unity3d" but not "/data/abc/x.unity3d". Relative segments
	/// such as ".." are resolved before comparing.
	/// </summary>
	private static bool IsInsideFolder(string basePath, string filePath)
	{
		string baseFull = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		string fileFull = Path.GetFullPath(string.IsNullOrEmpty(filePath) ? "." : filePath);
		return fileFull.StartsWith(baseFull, System.StringComparison.Ordinal);
	}
	
	/// <summary>
	/// Gathers the patch and xml entries that CheckThisFileDownload flags, then handles them one by
	/// one, updating the progress fields the properties expose.
	/// </summary>
	public static IEnumerator DownloadPatch()
	{
		if (!_dicPatchSceneIndexHash.ContainsKey(stUpdateInfo.e_Type.patch))
		{
			yield break;
		}
		
		
		int								totalCount	= 0;
		int								currentCount= 0;					
		long							currentByte	= 0;
		long 							totalByte		= 0;
		
		
		List<stUpdateInfo>				m_dicPraseStringStageModel	= new List<stUpdateInfo>();
		
		foreach(stUpdateInfo.e_Type _k in _dicPatchSceneIndexHash.Keys )
					{
						switch(_k)
						{
						case stUpdateInfo.e_Type.patch:
						case stUpdateInfo.e_Type.xml:
							
							foreach(string _key in _dicPatchSceneIndexHash[_k].Keys)
							{
								stUpdateInfo	_setIndex	= _dicPatchSceneIndexHash[_k][_key];
								if(CheckThisFileDownload(_setIndex))
								{
									totalCount	+= 1;
									m_dicPraseStringStageModel.Add(_setIndex);
								}
							}
							
						break;
						}
						
					}
		
		FileInfo fileInfo;
		
		foreach(stUpdateInfo _listInfo in m_dicPraseStringStageModel )
		{			
			currentCount += 1;

			Debug.Log("_listInfo type : " + _listInfo.type + " abort. download " + currentCount + " / " + totalCount);
			
			// Bytes are counted by completeSize for none entries and addressSize for cashing
			// entries.
			if(_listInfo.cashing == e_Cashing.none)
			{
				currentByte	+= _listInfo.completeSize;
			}
			else if(_listInfo.cashing == e_Cashing.cashing)
			{
				currentByte	+= _listInfo.addressSize;
			}
			
			
			// E.g. the third of four files gives 0.75.
			m_fTotalProgress		= (float)currentCount/(float)totalCount;
			m_fSubProgress			= (float)currentByte/(float)totalByte;
			
			// Only none entries are fetched here; cashing entries are counted in the progress but
			// not downloaded in this loop.
			if(_listInfo.cashing == e_Cashing.none)
			{
				// Files above ReceiptFile.DOWNLOAD_MAX_SIZE are fetched by fileName and unpacked
				// with CZipFile to completeName; smaller files are fetched by completeName and
				// written as they are.
				if(_listInfo.completeSize > ReceiptFile.DOWNLOAD_MAX_SIZE)
				{
					WWW	_tempWWW		= new WWW(serverXmlAddr + _listInfo.fileName);
					while(true)
					{
						
						m_fSubProgress		+= _tempWWW.progress;
						yield return _tempWWW;
						
						
						if(_tempWWW.isDone)
						{
							break;
						}
					}
					
					if(_tempWWW.error != null)
					{
						Debug.LogWarning(_tempWWW.error);
						
					}
					else if(!IsInsideFolder(LocalAssetBundlePath, LocalAssetBundlePath + _listInfo.completeName))
					{
						Debug.LogWarning("invalid file path : " + _listInfo.completeName);
					}
					else
					{
						CZipFile		_compFile			= new CZipFile();
						Debug.Log("Extracting file  ...... " + LocalAssetBundlePath + _listInfo.completeName);
						Debug.Log("Error  ...... " + _compFile.in_memory(_tempWWW.bytes, LocalAssetBundlePath + _listInfo.completeName));
						
					}
				}
				else
				{
					WWW	_tempWWW		= new WWW(serverXmlAddr + _listInfo.completeName);
					while(true)
					{
						m_fSubProgress		+= _tempWWW.progress;
						yield return _tempWWW;
						if(_tempWWW.isDone)
						{
							break;
						}
					}
					
					if(_tempWWW.error != null)
					{
						Debug.LogWarning(_tempWWW.error);
						
					}
					else if(!IsInsideFolder(LocalAssetBundlePath, LocalAssetBundlePath + _listInfo.completeName))
					{
						Debug.LogWarning("invalid file path : " + _listInfo.completeName);
					}
					else
					{
						fileInfo	= new FileInfo(LocalAssetBundlePath + _listInfo.completeName);
						
						CDefine.SecureWriteData(fileInfo, _tempWWW.bytes);
					}
				}
			}
			
		}
		
		m_fTotalProgress			= 0;
		m_fSubProgress				= 0;
		Debug.Log("patch file  . downloadComplete " );
		// Reached even when some files failed, since errors are only logged.
		m_downloadComplete			= true;
		// Must follow the downloads: copying the new list first would make the stored versions
		// match before the files exist.
		CacheLocalXMLFile();
		yield break;
	}
	
	/// <summary>
	/// Once the patch files are down, the downloaded list becomes the local one, so the next check
	/// compares the live list against the versions now on disk.
	/// </summary>
	private static void CacheLocalXMLFile()
	{
		// Nothing happens if no new list was downloaded; otherwise the copy overwrites the stored
		// list and both lists are reloaded.
		if(System.IO.File.Exists(outPath))
		{
			System.IO.File.Copy(outPath, localXmlFilePath, true);
			LoadVersionPathXML();
		}
	}
	
	/// <summary>
	/// In bundle mode, opens and registers the bundle for a scene key that has an index entry and
	/// contains "stage_". A bundle already in m_dicAssetBundle is not opened again.
	/// </summary>
	public static 	void CheckSceneInvalid(string sceneKey)
	{
		if (!_dicPatchSceneIndexHash.ContainsKey(stUpdateInfo.e_Type.scene))
		{
			return;
		}
		
		
			if(m_eMode == eMode.eAssetbundle)
			{
				stUpdateInfo   _tm = GetSceneUpdateInfo(sceneKey);
				if(string.IsNullOrEmpty(_tm.key))
				{
					return;
				}
				if(!sceneKey.Contains("stage_"))
				{
					return;
				}
				
				if(!m_dicAssetBundle.ContainsKey(_tm.key) )
				{
					AssetBundle _ab		= AssetBundle.CreateFromFile( LocalAssetBundlePath + _tm.completeName);
					AddAssetBundle(_tm, _ab);
				}
			}
	}

	
	/// <summary>
	/// Two-step lookup: the index section maps _key to an entry whose completeName is the key into
	/// the requested section. Any miss returns the all-default _STUpdateInfo.
	/// </summary>
	static private stUpdateInfo GetBundleInfo(string _key, stUpdateInfo.e_Type type)
	{
		
		if (!_dicPatchSceneIndexHash.ContainsKey(stUpdateInfo.e_Type.index) || !_dicPatchSceneIndexHash.ContainsKey(type))
		{
			return _STUpdateInfo;
		}

		if(_dicPatchSceneIndexHash[stUpdateInfo.e_Type.index].ContainsKey(_key) == true)
		{
			stUpdateInfo	indexfile	= _dicPatchSceneIndexHash[stUpdateInfo.e_Type.index][_key];			
			if(_dicPatchSceneIndexHash[type].ContainsKey( indexfile.completeName ) == true)
			{
				return _dicPatchSceneIndexHash[type][indexfile.completeName];
			}
		}
		

		return _STUpdateInfo;
	}
	
	public static stUpdateInfo GetPrefabUpdateInfo(string _key)
	{
		return GetBundleInfo(_key, stUpdateInfo.e_Type.patch);		
	}
	
	public static stUpdateInfo GetSceneUpdateInfo(string _key)
	{
		return GetBundleInfo(_key, stUpdateInfo.e_Type.scene);
	}
	
	public static stUpdateInfo	GetXmlUpdateInfo( string key )
	{
		return GetBundleInfo(key, stUpdateInfo.e_Type.xml);
	}
		
	/// <summary>
	/// A null bundle is ignored. A repeated key keeps the first bundle and only logs, but the
	/// shader pass below still runs on the new bundle.
	/// </summary>
	public static void AddAssetBundle(stUpdateInfo _st, AssetBundle _ab)
	{
		if(_ab == null)	return;
		if(false == m_dicAssetBundle.ContainsKey(_st.key) )
		{
			m_dicAssetBundle.Add(_st.key, _ab);
		}
		else
		{
			CDefine.DebugLog("m_dicAssetBundle same key : " + _st.key);
		}
		
		
		// For patch bundles, each material's shader is replaced by the one Shader.Find returns for
		// the same name; materials whose shader name is not found keep their shader and log a
		// warning.
		if(_st.type == stUpdateInfo.e_Type.patch )
		{
			Object[] os0 = _ab.LoadAllAssets(typeof(Material));
			foreach(Material m in os0){
				string shaderName = m.shader.name;
				Shader smart = Shader.Find(shaderName);
				if(smart != null) 
				{
					m.shader = smart;
				}
				else 
				{
					Debug.LogWarning ("unable to refresh shader: " + shaderName + " in material " + m.name);
				}
			}
		}		
	}
	
	/// <summary>
	/// Fetches one bundle file and writes it under LocalAssetBundlePath + completeName, but only
	/// when that path resolves inside the folder.
	/// </summary>
	public static IEnumerator DownLoadAssetBundleOnce(stUpdateInfo _model)
	{
		stUpdateInfo	_stTemp		= _model;
		// A cashing entry is first swapped for the live list's entry with the same key, so the
		// file is saved under the current completeName, while the address is still taken from the
		// entry passed in.
		if(_model.cashing == e_Cashing.cashing)
		{
			
			if (_dicPatchSceneIndexHash.ContainsKey(_stTemp.type))
			{
				string _key			= _stTemp.key;
				if( _dicPatchSceneIndexHash[_stTemp.type].ContainsKey(_key))
				{
					_stTemp		= _dicPatchSceneIndexHash[_stTemp.type][_key];
				}
			}
			WWW						proxyWWW		= new WWW(serverXmlAddr + _model.addressName);
			
			while(true)
			{
				yield return proxyWWW;
				if(proxyWWW.isDone)
				{
					break;
				}
			}
			if(proxyWWW.error != null)
			{
				Debug.LogWarning(proxyWWW.error);
				
				
			}
			else
			{
				string			fileString	= LocalAssetBundlePath + _stTemp.completeName;
				FileInfo		fileInfo	= new FileInfo(fileString);
				
				if(IsInsideFolder(LocalAssetBundlePath, fileString))
					CDefine.SecureWriteData(fileInfo, proxyWWW.bytes);
				else
					Debug.LogWarning("invalid file path : " + _stTemp.completeName);
			}
		}
		else if(_model.cashing == e_Cashing.none)
		{
			// For none entries addressName is used as the whole URL, without the server prefix.
			Debug.Log("--donwload stream url  " + _stTemp.addressName);
			
			WWW								proxyWWW		= new WWW(_model.addressName);
			while(true)
			{
				yield return proxyWWW;
				if(proxyWWW.isDone)
				{
					break;
				}
			}
			if(proxyWWW.error != null)
			{
				Debug.LogWarning(proxyWWW.error);
			}
			else if(!IsInsideFolder(LocalAssetBundlePath, LocalAssetBundlePath + _stTemp.completeName))
			{
				Debug.LogWarning("invalid file path : " + _stTemp.completeName);
			}
			else
			{
				string			fileString	= LocalAssetBundlePath + _stTemp.completeName;
				FileInfo		fileInfo	= new FileInfo(fileString);
				
				CDefine.SecureWriteData(fileInfo, proxyWWW.bytes);
			}

		}
	}
	/// <summary>
	/// Requests to the patch screen to restart the version download or the file patch; the screen
	/// clears each one when it restarts.
	/// </summary>
	public static bool m_bIsReversionProcessAble = false;
	public static bool m_bIsRepatchProcessAble = false;
	
	#region member variable properties
	/// <summary>
	/// Only wraps m_Updating, which nothing else in this class reads or writes.
	/// </summary>
	public static bool bGameStarted 
	{
		get { return m_Updating; }
		set { m_Updating = value; }
	}
	/// <summary>
	/// Reads the flag DownloadPatch sets once its loop ends.
	/// </summary>
	public static bool bIsFileStop 
	{
		get { return m_downloadComplete; }
		set { m_downloadComplete = value; }
	}
	public static bool checkingNewContent 
	{
		get { return m_checkingNewContent; }
		set { m_checkingNewContent = value; }
	}
	public static string LoadingName 
	{
		get { return m_CaptionStr; }
	}
	public static string LoadingFileName 
	{
		get { return m_CheckedStr; }
	}
	/// <summary>
	/// Fraction of flagged files handled so far in DownloadPatch, reset to 0 when it ends.
	/// </summary>
	public static float TotalDownloadingPercent 
	{
		get { return m_fTotalProgress; }
	}
	public static float DownloadingPercent 
	{
		get { return m_fSubProgress; }
	}
	public static bool bResourceReady 
	{
		get { return m_bResourceReady; }
		set { m_bResourceReady = value; }
	}

	public static bool bIsVersionStop
	{
		get { return m_bVersionPassed; }
		set { m_bVersionPassed = value; }
	}
	#endregion
	/// <summary>
	/// Returns null for a key LoadDefaultSettingXML has not added.
	/// </summary>
	public static DefaultSetting GetDefaultSetting(string key)
	{
		if(m_DefaultSettingList.ContainsKey(key) == true)
			return m_DefaultSettingList[key];
		return null;
	}
	
	public static int GetBuildVersion()
	{
		return 0;
	}
	
	public static string	GetCurrentVersion()
	{
		// E.g. with iContentVersion 22 this gives "1.0.22"; the build part always comes from
		// GetBuildVersion, not from iBuildVersion.
		return 1 + "." + GetBuildVersion() + "." + iContentVersion;
	}
	
	/// <summary>
	/// Setting this does not rebuild the paths, and Init resets it to eResources.
	/// </summary>
	public static eMode Mode
	{
		get {
			return m_eMode;
		}
		set {
			m_eMode = value;
		}
	}
	
	public enum eMode{
		eResources,
		eAssetbundle,
	}

	/// <summary>
	/// Which product ids purchases use, as a BillingManager.GOOGLE_IAP_PRODUCT_ID value: 0 is the
	/// real shop SKU; the others swap in the store's static test ids.
	/// </summary>
	public static int iapProductMode = 0;

	/// <summary>
	/// Store region of the build. Outside the global build (TW/SG) the purchase payload carries
	/// the product id after the '/'.
	/// </summary>
	public enum eCountryCode
	{
		global,
	}

	public static eCountryCode RealCountryRegion = eCountryCode.global;
}
