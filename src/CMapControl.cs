/*
 * Loads the stage table XML into a dictionary of stMapInfo keyed by map index and answers lookups
 * over it. LoadFromFile picks a plain or decrypted source by resource mode, passes the parsed
 * document to LoadMapTable, and only then reports completion to the client. LoadMapTable fills
 * three pieces of shared state in one pass: the map dictionary, the list of distinct zone numbers
 * and the highest survival zone number. The lookup methods scan or index that dictionary and fall
 * back to one shared empty stMapInfo when nothing matches. OnDestroy empties the dictionary and
 * drops it, so no lookup may run after that.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

public class CMapControl : CControl
{
    public CMapControl(EControlID eid, float fSize) : base(eid, fSize)
    {
    }
	//---------------------------------------------------------
	int iMaxSurvivalZone;
	//---------------------------------------------------------
	stMapInfo m_stEmptyMap = new stMapInfo();
    /// <summary>
    /// Maps each row's "index" attribute to its parsed info. The first row with a given index is
    /// kept, and later duplicates are only logged. m_stEmptyMap above is the fallback every lookup
    /// returns on a miss, so a caller that must tell a miss apart has to check for it.
    /// </summary>
    Dictionary<int, stMapInfo> m_dicMapInfo = new Dictionary<int, stMapInfo>();
	//---------------------------------------------------------
	List<ushort> m_lstMapZone = new List<ushort>();
	//---------------------------------------------------------
	public Dictionary<int, stMapInfo> Dic_MapInfo {
		get { return m_dicMapInfo; }
		// Replacing the dictionary swaps the data that every lookup reads, and ClearMapInfo and
		// OnDestroy then act on the new one.
		set { m_dicMapInfo = value; }
	}
	//---------------------------------------------------------
	public List<ushort> lstMapZone {
		// Holds the distinct zone numbers in the order rows first used them. The live list is
		// returned, so any change a caller makes shows up here.
		get { return m_lstMapZone; }
	}
	public int MaxSurvivalZone {
		// Highest zone number among the survival maps loaded so far. It starts at 0 and is never
		// lowered, so it stays 0 if no survival row was read.
		get { return iMaxSurvivalZone;}
	}
	//---------------------------------------------------------
	public override void OnDestroy ()
	{
        // Clearing before dropping the reference also empties the dictionary for any caller that
        // still holds it through Dic_MapInfo.
        ClearMapInfo();
        // After this, every lookup and ClearMapInfo would throw NullReferenceException, so this
        // must be the last call on the control.
        m_dicMapInfo = null;
    }

    void ClearMapInfo()
    {
        // Keys are copied out first because removing entries while enumerating Keys would throw
        // InvalidOperationException.
        List<int> lstEraseKey = new List<int>();
        foreach (int key in m_dicMapInfo.Keys)
        {
            lstEraseKey.Add(key);
        }

        for (int i = 0; i < lstEraseKey.Count; i++)
        {
            m_dicMapInfo.Remove(lstEraseKey[i]);
        }
        m_dicMapInfo.Clear();
        lstEraseKey.Clear();
        lstEraseKey = null;
    }

    //---------------------------------------------------------
    public override void Init ()
	{
	}
	//---------------------------------------------------------
	public override void LoadFromFile ()
	{
		// Relative path of the stage table. It is appended to the streaming-assets path, looked up
		// in the update info, and its bare file name feeds the decryption key.
		string stage_table = "Map/stage_table.xml";

        XmlDocument loadPackData = new XmlDocument();
        // With no resolver, XmlDocument does not fetch external DTDs or entities that the table
        // refers to.
        loadPackData.XmlResolver = null;
        string filePath = ResourceSwitcher.StreamingAssetFilePath + stage_table;
        // Resources mode reads a plain file from streaming assets; any other mode reads the
        // updated copy, whose file name comes from the update info and which is decrypted before
        // parsing.
        if (ResourceSwitcher.Mode == ResourceSwitcher.eMode.eResources)
		{
			Stream stream = CDefine.LoadStreamingAsset(filePath);
			loadPackData.Load(stream);
		}
		else
		{
			// The update info maps the table path to the stored file name under the local
			// asset-bundle folder.
			filePath = ResourceSwitcher.LocalAssetBundlePath + ResourceSwitcher.GetXmlUpdateInfo(stage_table).completeName;
			// The key joins a fixed prefix with the table's bare file name. The decrypted bytes
			// are wrapped in a MemoryStream so XmlDocument parses them in memory.
			Stream stream = new MemoryStream(CEncryptor.DecryptToByte(filePath, "KEY_PREFIX_PLACEHOLDER" + Path.GetFileName(stage_table)));
			loadPackData.Load(stream);
		}

		// A parse exception here or inside LoadMapTable leaves the completion call below
		// unreached, so the client is never told that this control finished.
		LoadMapTable(loadPackData);

		//xml파일이 모두 로드되었음을 클라이언트에 알림.
		CSingleton<CClient>.Instance.AddControlLoadComplete();
	}
	
	void LoadMapTable(XmlDocument xmlDoc)
	{
		// Rows are read two levels below the root: each child of the root is a group, and each
		// child of a group is one map row. Deeper nesting is not read.
		XmlElement xmlEle = xmlDoc.DocumentElement;
		XmlNodeList mainNode = xmlEle.ChildNodes;
		for (int idx = 0 ; idx < mainNode.Count ; idx++)
		{
			XmlNodeList childNode = mainNode[idx].ChildNodes;
			XmlAttributeCollection attriCol = null;
			string attriValue = string.Empty;
			for (int i = 0 ; i < childNode.Count ; i++)
			{
				attriCol = childNode[i].Attributes;
				attriValue = "index";

				// A row without a non-empty "index" attribute is skipped entirely, so it never
				// reaches the dictionary, the zone list or the survival maximum.
				if (attriCol[attriValue] == null || attriCol[attriValue].Value == string.Empty)
					continue;
				
				stMapInfo info = new stMapInfo();
                // Both lists are created up front, so every stored entry has non-null lists even
                // when the row has no sprite or bgm attributes.
                info.lstMonsterSprite = new List<string>();
                info.lstBgm = new List<string>();

                //------------------------------------------------
                attriValue = "index";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					// Every numeric attribute uses its type's Parse, so a non-numeric or
					// out-of-range value (for example 300 in a byte column) throws and ends the
					// whole load. An absent or empty attribute just leaves the field at its
					// default.
					info.i_MapIdx = int.Parse(attriCol[attriValue].Value);
				}
				//------------------------------------------------
				attriValue = "Name";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.sz_Name = attriCol[attriValue].Value;
				}
				
				//------------------------------------------------
				attriValue = "지역번호";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.us_ZoneNum = ushort.Parse(attriCol[attriValue].Value);
				}
				
				//------------------------------------------------
				attriValue = "맵번호"; 
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.us_StageNum = ushort.Parse(attriCol[attriValue].Value);
				}

				//------------------------------------------------
				attriValue = "조건맵번호"; 
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.i_IdxCondition = int.Parse(attriCol[attriValue].Value);

				}
				//------------------------------------------------
				attriValue = "맵파일";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
                    info.szMapFile = attriCol[attriValue].Value;
				}
				//------------------------------------------------
				attriValue = "UISprite";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.szUISprite = attriCol[attriValue].Value;
				}
				//------------------------------------------------
				attriValue = "Scene";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.sz_MapScene = attriCol[attriValue].Value;
				}
				//------------------------------------------------
				attriValue = "타입";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					// The parsed byte is cast straight to e_Type without checking that it names a
					// member; for example "2" becomes (e_Type)2.
					info.en_MapType = (stMapInfo.e_Type)byte.Parse(attriCol[attriValue].Value);
				}
				//------------------------------------------------
				attriValue = "난이도";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.by_Degree = byte.Parse(attriCol[attriValue].Value);
				}
				//--------------------------------------------------------------
				attriValue = "UI";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
                    // "0" gives false and any other integer gives true, so "1" and "5" both set
                    // bStickMove.
                    info.bStickMove = int.Parse(attriCol[attriValue].Value) == 0 ? false : true;
                }
				//------------------------------------------------
				attriValue = "최소레벨";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.s_MinLv = short.Parse(attriCol[attriValue].Value);
				}
				//--------------------------------------------------------------
				attriValue = "행동력";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.by_ActivePower = byte.Parse(attriCol[attriValue].Value);
				}
				//--------------------------------------------------------------
				attriValue = "pointWin";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.s_ChgPointWin = short.Parse(attriCol[attriValue].Value);
				}
				//--------------------------------------------------------------
				attriValue = "pointLose";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.s_ChgPointLose = short.Parse(attriCol[attriValue].Value);
				}
				//--------------------------------------------------------------
				attriValue = "pointNeed";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.s_NeedMinimumPoint = short.Parse(attriCol[attriValue].Value);
				}
				//------------------------------------------------
				attriValue = "최소공격력";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					// float.Parse follows the current culture, so the decimal separator written in
					// the table has to match that culture.
					info.f_minimum_attackpower = float.Parse(attriCol[attriValue].Value);
				}
				//------------------------------------------------
				attriValue = "최소방어력";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.f_minimum_defensepower = float.Parse(attriCol[attriValue].Value);
				}
				//------------------------------------------------
				attriValue = "보상레벨";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.by_reward_level = byte.Parse(attriCol[attriValue].Value);
				}
				//------------------------------------------------
				attriValue = "exp";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.i_exp = int.Parse(attriCol[attriValue].Value);
				}
				//------------------------------------------------
				attriValue = "gold";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.i_gold = int.Parse(attriCol[attriValue].Value);
				}
				//--------------------------------------------------------------
				attriValue = "first_clear";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.i_firstclear = int.Parse(attriCol[attriValue].Value);
				}
				//--------------------------------------------------------------
				attriValue = "startX";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					// Start positions are set one axis at a time, so a missing axis keeps its
					// default while the other axes are filled.
					info.v_Start.x = float.Parse(attriCol[attriValue].Value);
				}
				//--------------------------------------------------------------
				attriValue = "startY";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.v_Start.y = float.Parse(attriCol[attriValue].Value);
				}
				//--------------------------------------------------------------
				attriValue = "startZ";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.v_Start.z = float.Parse(attriCol[attriValue].Value);
				}
				//--------------------------------------------------------------
				attriValue = "startX2";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.v_Start2.x = float.Parse(attriCol[attriValue].Value);
				}
				//--------------------------------------------------------------
				attriValue = "startY2";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.v_Start2.y = float.Parse(attriCol[attriValue].Value);
				}
				//--------------------------------------------------------------
				attriValue = "startZ2";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.v_Start2.z = float.Parse(attriCol[attriValue].Value);
				}
				//--------------------------------------------------------------
				attriValue = "moveL";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.f_MoveL = float.Parse(attriCol[attriValue].Value);
				}
				//--------------------------------------------------------------
				attriValue = "moveR";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.f_MoveR = float.Parse(attriCol[attriValue].Value);
				}
				//--------------------------------------------------------------
				attriValue = "화살";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.i_heart = int.Parse(attriCol[attriValue].Value);
				}
				
				//------------------------------------------------
				attriValue = "Target";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.szTarget = attriCol[attriValue].Value;
				}
				
				//------------------------------------------------
				attriValue = "Info";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.szInfo = attriCol[attriValue].Value;
				}
				
				//------------------------------------------------
				attriValue = "AdditionInfo";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.szAdditionInfo = attriCol[attriValue].Value;
				}
				
				//------------------------------------------------
				attriValue = "배경set";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.szBackSet = attriCol[attriValue].Value;
				}
				
				//------------------------------------------------
				attriValue = "오브젝트set";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.szObjectSet = attriCol[attriValue].Value;
				}
				
				//------------------------------------------------
                attriValue = "PVPMaxUser";
                if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
                {
                    // Parsed as a byte, so the table allows 0 to 255. IsMultiPlayScene treats 2 or
                    // more as multiplayer.
                    info.i_PVPMaxUser = byte.Parse(attriCol[attriValue].Value);
                }
                
				//------------------------------------------------
				attriValue = "PVPTeamUser";
				if (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.i_PVPTeamUser = byte.Parse(attriCol[attriValue].Value);
				}
				
				//------------------------------------------------
				
				byte bIndex = 1;
				// Numbered attributes are read from 1 upward and stop at the first absent or empty
				// one. With MonsterSprite1 and MonsterSprite3 but no MonsterSprite2, only the
				// first is kept.
				attriValue = "MonsterSprite" + bIndex;

				while (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
                    attriCol[attriValue].Value = attriCol[attriValue].Value;

                    info.lstMonsterSprite.Add((string)attriCol[attriValue].Value);

                    attriValue = "MonsterSprite" + (++bIndex);
                }
                //------------------------------------------------
                bIndex = 1;
				// bgm1, bgm2 and so on follow the same rule of stopping at the first gap.
				attriValue = "bgm" + bIndex;

				while (attriCol[attriValue] != null && attriCol[attriValue].Value != string.Empty)
				{
					info.lstBgm.Add((string)attriCol[attriValue].Value);
					attriValue = "bgm" + (++bIndex);
				}
				
				//------------------------------------------------
				if (m_dicMapInfo.ContainsKey(info.i_MapIdx) == false)
				{
					// Rows from every group share this dictionary, so an index must be unique
					// across the whole table, not just within its group. Loading again without
					// clearing keeps the old entries and logs each reloaded index as a duplicate.
					m_dicMapInfo.Add(info.i_MapIdx, info);
				}
				else
				{
					CDefine.DebugLog("맵 중복키:"+info.i_MapIdx);
				}
				//
				if (m_lstMapZone.Contains(info.us_ZoneNum) == false)
				{
                    // The zone is added even for a row rejected as a duplicate index, and for
                    // every map type, not only survival.
                    m_lstMapZone.Add(info.us_ZoneNum);
                }
				//
				if (info.en_MapType == stMapInfo.e_Type.survival) 
				{
					// Example: survival rows in zones 3, 1 and 5 leave 5, while a pvp row in zone
					// 9 does not count.
					if ( iMaxSurvivalZone < info.us_ZoneNum)
					{
						iMaxSurvivalZone = info.us_ZoneNum;
					}
				}
			}
		}
		
		// Removing all nodes releases the parsed content of the caller's document once every row
		// has been copied out.
		xmlDoc.RemoveAll();
		xmlDoc = null;
	}

    //---------------------------------------------------------
    public override void Update()
    {
    }

    //---------------------------------------------------------
    public stMapInfo FindSurvivalMapInfo(int zonenum)
	{
		// Returns the first survival map in the zone that enumeration reaches. If several survival
		// stages share a zone, which one comes back depends on dictionary order, not on stage
		// number.
		foreach (int key in m_dicMapInfo.Keys)
		{
			if (m_dicMapInfo[key].en_MapType == stMapInfo.e_Type.survival)
			{
				if(m_dicMapInfo[key].us_ZoneNum == zonenum)
				{
					return m_dicMapInfo[key];
				}
			}
        }
		// Every miss returns the same shared empty instance rather than null.
		return m_stEmptyMap;
	}

	public stMapInfo FindPvPMapInfo(int zonenum)
	{
		// Same scan as FindSurvivalMapInfo but for pvp maps, with the same first-match and
		// fallback behaviour.
		foreach (int key in m_dicMapInfo.Keys)
		{
			if (m_dicMapInfo[key].en_MapType == stMapInfo.e_Type.pvp)
			{
				if(m_dicMapInfo[key].us_ZoneNum == zonenum)
				{
					return m_dicMapInfo[key];
				}
			}
        }
		return m_stEmptyMap;
	}

    //---------------------------------------------------------
    public stMapInfo GetMapInfo(int nMapDataIndex)
    {
        // A direct key lookup; unlike the Find methods, it ignores map type.
        if (m_dicMapInfo.ContainsKey(nMapDataIndex) == true)
        {
            return m_dicMapInfo[nMapDataIndex];
        }
        return m_stEmptyMap;
    }

    //---------------------------------------------------------
    public bool IsMultiPlayScene(string strSceneName)
    {
        // A scene counts as multiplayer if any one map using it passes both checks; other maps
        // sharing the scene cannot turn the answer back to false.
        foreach (int key in m_dicMapInfo.Keys)
        {
            if (m_dicMapInfo[key].sz_MapScene == strSceneName)
            {
                // Example: a pvp map with PVPMaxUser 1 stops here, while a pve_gauge map with 4
                // goes on to the type check.
                if (m_dicMapInfo[key].i_PVPMaxUser >= 2)
                {
                    if (m_dicMapInfo[key].en_MapType == stMapInfo.e_Type.pvp || 
                        m_dicMapInfo[key].en_MapType == stMapInfo.e_Type.pve_normal ||
                        m_dicMapInfo[key].en_MapType == stMapInfo.e_Type.pve_gauge ||
                        m_dicMapInfo[key].en_MapType == stMapInfo.e_Type.pve_cooltime
                        )
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    //---------------------------------------------------------
    public bool IsZoneLastStage(int MapDataIndex)
    {
        // Relies on the stages of a zone having consecutive indexes, so the next stage is looked
        // up at MapDataIndex + 1.
        stMapInfo info = GetMapInfo(MapDataIndex);

        // Maps that are not survival maps are never reported as last, whatever their index.
        if (info.en_MapType != stMapInfo.e_Type.survival)
            return false;

        // When no map has the next index, this yields the empty fallback, and the result then
        // depends on how its zone number compares with this one.
        stMapInfo nextInfo = GetMapInfo(MapDataIndex + 1);

        // Example: maps 101 and 102 both in zone 3 give false for 101, but if 102 is in zone 4,
        // then 101 is the last stage of zone 3.
        if (info.us_ZoneNum == nextInfo.us_ZoneNum)
            return false;

        return true;
    }

}
