using UnityEngine;
using System;
using System.Xml;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using UnityThreading;

/// <summary>
/// Holds the animation and lobby idle-motion tables read from anim_table.xml. It also runs the
/// delayed screenshot capture and reads screenshots back from persistentDataPath.
/// </summary>
public class CVisualControl : CControl
{
	public struct stLobbyMotion
	{
		public int		m_nIndex;			// 로비 모션 인덱스
		public string	m_strName;			// 테이블명
		public float	m_fDelayTime;		// 대기시간
		public int		m_nStartTable;		// 시작 애니메이션 테이블 인덱스
		public int		m_nEndTable;		// 마지막 애니메이션 테이블 인덱스
	};
	public struct stLobbyMotionTable
	{
		public int					m_nIndex;			// 로비 모션 인덱스
		/// <summary>
		/// A duration of 0 makes UpdateLobbyMotion move to the next table on the following update.
		/// </summary>
		public float				m_fDuration;		// 애니메이션 진행시간(무한루프 일때 설정된 시간을 소모 후 다음 테이블/0일땐 다음 테이블로 진행)
		public CAnimatorController.e_State	m_eMotion;			// 애니메이션
		public float				m_fSubState;		// 블렌드 비율
	};

	protected Texture2D						m_kTexture2D;
	protected float							m_fCaptureTime;
	/// <summary>
	/// Set for exactly one Update pass between the capture delay running out and the capture
	/// itself.
	/// </summary>
	protected bool							m_bCaptureReady = false;
	protected ActionThread					m_kCaptureThread;

	// 로비 모션
	protected int							m_curLobbyTableIdx;
	protected float							m_curLobbyWaitTime;
	protected stLobbyMotion					m_curLobbyMotion;
	protected float							m_curLobbyTime;
	protected List<string>					m_lstScreenshot = new List<string>();

	protected Dictionary<int, CAnimInfo>								m_dicAnimInfo = new Dictionary<int, CAnimInfo>();
	protected Dictionary<CAnimatorController.e_State, CAnimInfo.stAnimMotion>			m_dicAnimMotion = new Dictionary<CAnimatorController.e_State, CAnimInfo.stAnimMotion>();
	protected Dictionary<int, stLobbyMotion>							m_dicLobbyMotion = new Dictionary<int, stLobbyMotion>();
	protected Dictionary<int, stLobbyMotionTable>						m_dicLobbyMotionTable = new Dictionary<int, stLobbyMotionTable>();

	public CVisualControl(CControl.EControlID _controlID, float _baseDeltaTime)
    : base(_controlID, _baseDeltaTime)
	{

	}

	public override void OnDestroy()
	{
		Object.Destroy(m_kTexture2D);
		m_kTexture2D = null;

		// This removes the files on disk. Only after that is the name list dropped.
		ClearScreenshot();
		m_lstScreenshot = null;
	}


	/// <summary>
	/// Deletes every file in persistentDataPath whose extension contains ".png", not only the ones
	/// named in m_lstScreenshot. The name list itself is left as it is.
	/// </summary>
	protected void ClearScreenshot()
	{
		DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath);
		if(!dir.Exists)
			return;
		FileInfo[] fileinfo = dir.GetFiles();
		foreach(FileInfo file in fileinfo)
		{
			if(file.Extension.Contains(".png"))
				file.Delete();
		}
		dir = null;
	}

	public override void Init()
	{
		ClearScreenshot();

		LoadGameShader();
	}

	// 초기화1
	public override void LoadFromFile()
	{
		string fileName = "anim_table.xml";

		XmlDocument xml = new XmlDocument();
		string path = ResourceSwitcher.StreamingAssetFilePath + fileName;

		// Resources mode reads the plain XML bundled as a streaming asset. Any other mode reads the
		// update pack, which is decrypted with a key built from the file name.
		if (ResourceSwitcher.Mode == ResourceSwitcher.eMode.eResources)
		{
			Stream kStream = CDefine.LoadStreamingAsset(path);
			xml.Load(kStream);
		}
		else
		{
			path = ResourceSwitcher.LocalAssetBundlePath + ResourceSwitcher.GetXmlUpdateInfo(fileName).completeName;
			Stream kStream = new MemoryStream(CEncryptor.DecryptToByte(path, "XML_KEY_PLACEHOLDER" + Path.GetFileName(fileName)));
			xml.Load(kStream);
		}

		LoadAnimTable(xml);

		CSingleton<CClient>.Instance.AddControlLoadComplete();
	}

	/// <summary>
	/// Sections are handled in document order. A00table must come before A02speed, because speed
	/// attributes are looked up by the motion names that A00table registers.
	/// </summary>
	void LoadAnimTable(XmlDocument xml)
	{
		// 애니메이션 테이블
		XmlElement xmlElement = xml.DocumentElement;
		XmlNodeList xmlNodeList = xmlElement.ChildNodes;
		CAnimInfo info = null;
		for (int i = 0; i < xmlNodeList.Count; ++i)
		{
			switch (xmlNodeList[i].Name)
			{
				case "A00table":			// 애니메이션 스테이트
					{
						XmlNodeList _xmlNodeList = xmlNodeList[i].ChildNodes;
						XmlAttributeCollection collection = null;
						string inx = string.Empty;
						for (int k = 0; k < _xmlNodeList.Count; ++k)
						{
							collection = _xmlNodeList[k].Attributes;
							inx = "index";
							// Rows without an index are skipped in every section.
							if (collection[inx] == null || collection[inx].Value == string.Empty) continue;

							CAnimInfo.stAnimMotion animMotion = new CAnimInfo.stAnimMotion();
							animMotion.AnimNames = new List<string>();

							inx = "index";
							if (collection[inx] != null && collection[inx].Value != string.Empty)
							{
								// Parsed as a byte, so a state index outside 0..255 throws.
								animMotion.StateType = (CAnimatorController.e_State)(byte.Parse(collection[inx].Value));
							}

							byte idx = 1;

							inx = "motion" + idx;
							// Reads motion1, motion2, ... and stops at the first missing or empty
							// attribute. A gap in the numbering drops every later name.
							while (collection[inx] != null && collection[inx].Value != string.Empty)
							{
								animMotion.AnimNames.Add(collection[inx].Value);
								inx = "motion" + (++idx);
							}

							// Dictionary.Add throws if two rows share a state index.
							m_dicAnimMotion.Add(animMotion.StateType, animMotion);
						}
					}
					break;
				case "A02speed":			// 동작별 모션 속도
					{
						XmlNodeList _xmlNodeList = xmlNodeList[i].ChildNodes;
						XmlAttributeCollection collection = null;
						string inx = string.Empty;
						for (int k = 0; k < _xmlNodeList.Count; ++k)
						{
							collection = _xmlNodeList[k].Attributes;
							inx = "index";
							if (collection[inx] == null || collection[inx].Value == string.Empty) continue;

							if (m_dicAnimInfo.ContainsKey(int.Parse(collection[inx].Value)))
							{
								info = m_dicAnimInfo[int.Parse(collection[inx].Value)];
							}
							else
							{
								info = new CAnimInfo();
							}

							// Gives states 0..119 an empty speed map, so the indexer below never
							// misses. States above 119 get no speeds.
							for (int a = 0; a < 120; ++a)
							{
								if (info.StoreAnimSpeed.ContainsKey((CAnimatorController.e_State)a) == false)
									info.StoreAnimSpeed.Add((CAnimatorController.e_State)a, new Dictionary<string, float>());
							}

							inx = "index";
							if (collection[inx] != null && collection[inx].Value != string.Empty)
							{
								info.ActionID = int.Parse(collection[inx].Value);
							}

							for (int a = 0; a < 120; ++a)
							{
								if (m_dicAnimMotion.ContainsKey((CAnimatorController.e_State)a))
								{
									for (int c = 0; c < m_dicAnimMotion[(CAnimatorController.e_State)a].AnimNames.Count; ++c)
									{
										inx = m_dicAnimMotion[(CAnimatorController.e_State)a].AnimNames[c];
										// 애니메이션 모션 명과 xmlnode의 속성으로 넣어준 모션명이 일치할 때
										if (collection[inx] != null && collection[inx].Value != string.Empty)
										{
											if (info.StoreAnimSpeed[(CAnimatorController.e_State)a].ContainsKey(inx) == false)
												info.StoreAnimSpeed[(CAnimatorController.e_State)a].Add(inx, float.Parse(collection[inx].Value));
										}
									}
								}
							}

							// A later row with the same index replaces the stored CAnimInfo. Since
							// the existing object was reused above, the speeds merge into it.
							if (m_dicAnimInfo.ContainsKey(info.ActionID))
							{
								m_dicAnimInfo.Remove(info.ActionID);
							}
							m_dicAnimInfo.Add(info.ActionID, info);
						}
					}
					break;
				case "A03lobbyMotion":		// 로비 모션 정보
                    {
	                    XmlNodeList _xmlNodeList = xmlNodeList[i].ChildNodes;
	                    XmlAttributeCollection collection = null;
	                    string inx = string.Empty;
	                    for (int k = 0; k < _xmlNodeList.Count; ++k)
	                    {
		                    collection = _xmlNodeList[k].Attributes;
		                    inx = "index";
		                    if (collection[inx] == null || collection[inx].Value == string.Empty) continue;

		                    stLobbyMotion _info = new stLobbyMotion();

		                    inx = "index";
		                    if (collection[inx] != null && collection[inx].Value != string.Empty)
		                    {
			                    _info.m_nIndex = int.Parse(collection[inx].Value);
		                    }

		                    inx = "name";
		                    if (collection[inx] != null && collection[inx].Value != string.Empty)
		                    {
			                    _info.m_strName = collection[inx].Value;
		                    }

		                    inx = "delayTime";
		                    if (collection[inx] != null && collection[inx].Value != string.Empty)
		                    {
			                    _info.m_fDelayTime = float.Parse(collection[inx].Value);
		                    }

		                    inx = "startTable";
		                    if (collection[inx] != null && collection[inx].Value != string.Empty)
		                    {
			                    _info.m_nStartTable = int.Parse(collection[inx].Value);
		                    }

		                    inx = "endTable";
		                    if (collection[inx] != null && collection[inx].Value != string.Empty)
		                    {
			                    _info.m_nEndTable = int.Parse(collection[inx].Value);
		                    }

		                    // Duplicate lobby indices are logged, and the first row is kept.
		                    if (m_dicLobbyMotion.ContainsKey(_info.m_nIndex) == false)
		                    {
		                    	m_dicLobbyMotion.Add(_info.m_nIndex, _info);
		                    }
		                    else
		                    {
			                    CDefine.DebugLog("m_dicLobbyMotion 중복키:" + _info.m_nIndex);
		                    }
	                    }
                    }
					break;

				case "A04lobbyMotionTable":		// 로비 모션 테이블
                    {
	                    XmlNodeList _xmlNodeList = xmlNodeList[i].ChildNodes;
	                    XmlAttributeCollection collection = null;
	                    string inx = string.Empty;
	                    for (int k = 0; k < _xmlNodeList.Count; ++k)
	                    {
		                    collection = _xmlNodeList[k].Attributes;
		                    inx = "index";
		                    if (collection[inx] == null || collection[inx].Value == string.Empty) continue;

		                    stLobbyMotionTable _info = new stLobbyMotionTable();

		                    inx = "index";
		                    if (collection[inx] != null && collection[inx].Value != string.Empty)
		                    {
			                    _info.m_nIndex = int.Parse(collection[inx].Value);
		                    }

		                    inx = "duration";
		                    if (collection[inx] != null && collection[inx].Value != string.Empty)
		                    {
			                    _info.m_fDuration = float.Parse(collection[inx].Value);
		                    }

		                    inx = "userMotion";
		                    if (collection[inx] != null && collection[inx].Value != string.Empty)
		                    {
			                    _info.m_eMotion = (CAnimatorController.e_State)(int.Parse(collection[inx].Value));
		                    }

		                    inx = "subState";
		                    if (collection[inx] != null && collection[inx].Value != string.Empty)
		                    {
			                    _info.m_fSubState = float.Parse(collection[inx].Value);
		                    }

		                    // Duplicate table indices are logged, and the first row is kept.
		                    if (m_dicLobbyMotionTable.ContainsKey(_info.m_nIndex) == false)
		                    {
			                    m_dicLobbyMotionTable.Add(_info.m_nIndex, _info);
		                    }
		                    else
		                    {
			                    CDefine.DebugLog("m_dicLobbyMotionTable 중복키:" + _info.m_nIndex);
						    }
					    }
				    }
					break;
			}
		}

		// Clears the parsed nodes. The dictionaries keep only copied values.
		xml.RemoveAll();
		xml = null;
	}

	public override void Update()
	{
		// m_fCaptureTime of 0 means no capture is pending. The capture runs on the Update pass
		// after the delay expires, never on the same pass.
		if (m_bCaptureReady == false
			&& m_fCaptureTime != 0 && m_fCaptureTime < Time.time)
		{
			m_fCaptureTime = 0;
			m_bCaptureReady = true;
		}
		else if (m_bCaptureReady == true)
		{
			CaptureS();

			m_bCaptureReady = false;
		}
	}


	// --------------------- 게임 초기화
	void LoadGameShader()
	{
		// Loads Shader1, Shader2, ... until one fails to load, to pull every shader prefab in at
		// start. The byte counter wraps after 255.
		string str = string.Empty;
		byte num = 1;
		str = "Prefabs/Shader/Shader" + num;
		while (ResourceSwitcher.Load(str) != null)
		{
			num++;
			str = "Prefabs/Shader/Shader" + num;
		}
	}

	public CAnimInfo GetAnimInfo(int _index)
	{
		if (m_dicAnimInfo.ContainsKey(_index))
		{
			return m_dicAnimInfo[_index];
		}

		return null;
	}

	/// <summary>
	/// Capture and Screenshot do the same thing. Calling either again before the delay ends moves
	/// the capture time.
	/// </summary>
	public void Capture(float _time)
	{
		m_fCaptureTime = Time.time + _time;
	}

	protected void CaptureS()
	{
		// Name is "s" plus year, month, hour, minute and second, with no zero padding and no day.
		// Distinct times can therefore share a name and overwrite the same file.
		string nowTime = string.Format("s{0}"
			,System.DateTime.Now.Year.ToString()
			+System.DateTime.Now.Month.ToString()
			+System.DateTime.Now.Hour.ToString()
			+System.DateTime.Now.Minute.ToString()
			+System.DateTime.Now.Second.ToString()
			+ ".png");
		Application.CaptureScreenshot(nowTime);
	}

	public void Screenshot(float _time)
	{
		m_fCaptureTime = Time.time + _time;
	}

	public bool EmptyScreenshot()
	{
		if(m_lstScreenshot.Count == 0)
			return true;
		else
			return false;
	}

	/// <summary>
	/// Loads the last name in m_lstScreenshot. LoadImage resizes the texture to the PNG, so the
	/// screen-size allocation is only a starting size.
	/// </summary>
	public Texture2D GetScreenshot()
	{
		if(EmptyScreenshot())
			return null;
		// This replaces the reference to the texture from any earlier call. OnDestroy only
		// destroys the most recent one.
		m_kTexture2D = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
		FileStream fileStream = File.OpenRead(Application.persistentDataPath +"/"+ m_lstScreenshot[m_lstScreenshot.Count-1]);
		byte[] readBinary = new byte[fileStream.Length];
		fileStream.Read(readBinary,0, (int)fileStream.Length);
		m_kTexture2D.LoadImage(readBinary);
		m_kTexture2D.Apply();
		fileStream.Close();

		return m_kTexture2D;
	}

	public List<string> screenshotNames	{ get { return m_lstScreenshot; } set { m_lstScreenshot = value; } }
	/// <summary>
	/// Substring match, returning the first hit in dictionary enumeration order. Returns Idle when
	/// nothing matches.
	/// </summary>
	public CAnimatorController.e_State GetAnimAtString(string _name)
	{
		foreach (CAnimatorController.e_State enumKey in m_dicAnimMotion.Keys)
		{
			for (int i = 0; i < m_dicAnimMotion[enumKey].AnimNames.Count; ++i)
			{
				CAnimInfo.stAnimMotion value = m_dicAnimMotion[enumKey];
				if (value.AnimNames[i].Contains(_name))
				{
					return enumKey;
				}
			}
		}

		return CAnimatorController.e_State.Idle;
	}

	public Dictionary<CAnimatorController.e_State, CAnimInfo.stAnimMotion> GetDicAnimMotion()
	{
		return m_dicAnimMotion;
	}

	// 로비에서 사용하는 애니메이션
	public void ResetLobbyMotion()
	{
		m_curLobbyTime = 0;
		m_curLobbyTableIdx = 0;
		m_curLobbyWaitTime = 0;
	}

	/// <summary>
	/// _out and _subState are written only when a table is entered. Otherwise the caller's values
	/// stay.
	/// </summary>
	public void UpdateLobbyMotion(ref CAnimatorController.e_State _out, ref float _subState)
	{
		m_curLobbyTime += Time.deltaTime;
        if (m_dicLobbyMotionTable.ContainsKey(m_curLobbyTableIdx))
        {
            stLobbyMotionTable curState = m_dicLobbyMotionTable[m_curLobbyTableIdx];

            // Example: the table was entered at 2.0 s with a duration of 1.5. It advances once the
            // accumulated time reaches 3.5 s.
            if (m_curLobbyTime >= m_curLobbyWaitTime + curState.m_fDuration)
            {
                m_curLobbyWaitTime = m_curLobbyTime;
                ++m_curLobbyTableIdx;

                if (m_curLobbyMotion.m_nEndTable >= m_curLobbyTableIdx)
                {
                    // Every index from m_nStartTable to m_nEndTable must exist in
                    // m_dicLobbyMotionTable, or this indexer throws.
                    stLobbyMotionTable nextState = m_dicLobbyMotionTable[m_curLobbyTableIdx];
                    _out = nextState.m_eMotion;
                    _subState = nextState.m_fSubState;
                }
            }
        }

        // Index 0 means no motion is running, so table index 0 can never be part of a motion.
        if (m_curLobbyTableIdx == 0 || m_curLobbyMotion.m_nEndTable < m_curLobbyTableIdx)
        {
            // Picks a key from 1 to Count. Lobby motion indices must run 1..N without gaps, or
            // some picks find nothing and retry on the next update.
            int _rand = CDefine.RANDOM.Next(0, m_dicLobbyMotion.Count) + 1;
            if (m_dicLobbyMotion.ContainsKey(_rand))
            {
                m_curLobbyMotion = m_dicLobbyMotion[_rand];
                m_curLobbyTableIdx = m_curLobbyMotion.m_nStartTable;
                // The start table must exist, or this throws.
                stLobbyMotionTable nextState = m_dicLobbyMotionTable[m_curLobbyTableIdx];
                _out = nextState.m_eMotion;
                _subState = nextState.m_fSubState;
            }
        }
    }
}
