/*
 * Builds and holds an in-memory skill table keyed by an integer index. LoadFromFile chooses a
 * plain or decrypted XML source depending on ResourceSwitcher.Mode, hands the parsed document to
 * LoadSkillTable, and only afterwards reports completion to the client, so the table is full
 * before that signal. LoadSkillTable fans each Skill row out into one entry per item part, and
 * GetSkillInfo looks entries up with a fallback. OnDestroy empties the table and drops the
 * reference.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Xml;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

public class CSkillControl : CControl
{
	/// <summary>
	/// Returned by GetSkillInfo for unknown indexes; nothing in this class assigns it, so callers
	/// get its default value.
	/// </summary>
	private stSkillInfo	_DefaultSkill;
	
	private Dictionary<int, stSkillInfo> _Table = new Dictionary<int, stSkillInfo>();
	/// <summary>
	/// The setter swaps in a whole dictionary, replacing everything LoadSkillTable added.
	/// </summary>
	public Dictionary<int, stSkillInfo> Table
    {
		get{ return _Table;}
		set{ _Table = value; }
	}
	
	public CSkillControl( CControl.EControlID eid, float fPriority ) : base( eid, fPriority ) {}
	
	public override void OnDestroy ()
    {
        //메모리 정리~
		ClearSkillInfo();

		// From here on the table reference is null, so lookups through GetSkillInfo would fail;
		// OnDestroy has to be the last call on this control.
		_Table = null;
    }
	
	private void ClearSkillInfo()
	{
		// Keys are copied out first because removing entries while enumerating _Table.Keys would
		// throw InvalidOperationException.
		List<int> temp = new List<int>();
		
		foreach(int key in _Table.Keys)
		{
			temp.Add(key);
		}

		for(int i=0; i<temp.Count; i++)
		{
			_Table.Remove(temp[i]);
		}
	
		_Table.Clear();
		temp.Clear();
		temp = null;
	}

	public override void Init ()
	{

	}

	public override void LoadFromFile()
	{
        // The same name is used in both load modes, both for the streaming asset path and for
        // looking up the updated copy through GetXmlUpdateInfo.
        string fileName = "item_table.xml";
        XmlDocument xmlDoc = new XmlDocument();
        string fullPath = ResourceSwitcher.StreamingAssetFilePath + fileName;

        if (ResourceSwitcher.Mode == ResourceSwitcher.eMode.eResources)
        {
            // Resources mode reads the plain file from streaming assets. Otherwise the updated copy
            // is decrypted, with a key that ends in the table's file name.
            Stream sr = CDefine.LoadStreamingAsset(fullPath);
            xmlDoc.Load(sr);
        }
        else
        {
            fullPath = ResourceSwitcher.LocalAssetBundlePath + ResourceSwitcher.GetXmlUpdateInfo(fileName).completeName;
            Stream sr = new MemoryStream(CEncryptor.DecryptToByte(fullPath, "<ENCRYPTION_KEY_PREFIX>" + Path.GetFileName(fileName)));
            xmlDoc.Load(sr);
        }

        LoadSkillTable(xmlDoc);

		// Reached only after LoadSkillTable returns, so a parse exception in the table means
		// completion is never reported.
		CSingleton<CClient>.Instance.AddControlLoadComplete();
	}
	
	private void LoadSkillTable(XmlDocument xmlDoc)
    {
		XmlElement root = xmlDoc.DocumentElement;
		XmlNodeList rootNodeList = root.ChildNodes;
		
		// Every root child is walked, but the switch only acts on children named Skill; other
		// sections are read past without effect.
		for (int n = 0; n < rootNodeList.Count; n++)
		{
			XmlNodeList nodeList = rootNodeList[n].ChildNodes;
			XmlAttributeCollection attrColl = null;

			string tempStr = string.Empty;

			for (int i = 0; i < nodeList.Count; i++)
			{
				attrColl = nodeList[i].Attributes;
			
				switch (rootNodeList[n].Name)
				{
					case "Skill":
                    {
                        // index 값이 넘어가지 않도록 한다.
                        tempStr = "Index";
                        // A row without a non-empty Index is skipped before any part entries are
                        // built; this continue moves on to the next row.
                        if (attrColl[tempStr] == null) continue;
                        if (attrColl[tempStr].Value == string.Empty) continue;

                        // 부위별로 생성
                        for (CItemInfo.e_Part i32PartIndex = CItemInfo.e_Part.necklace; i32PartIndex <= CItemInfo.e_Part.earring; ++i32PartIndex)
                        {
                            // A fresh entry is made for each part from necklace through earring
                            // inclusive; attributes missing from the row leave fields as new
                            // stSkillInfo() sets them, except the name, which is forced to empty.
                            stSkillInfo info = new stSkillInfo();

                            info._S_sSkillName = string.Empty;

                            // The stored key is Index plus ((int)part - 2) * 100000: with Index
                            // 15, a part whose enum value is 2 keeps key 15, and one whose value
                            // is 4 gets 200015. An Index of 100000 or more would land in the next
                            // part's range.
                            tempStr = "Index";
                            if (attrColl[tempStr] != null && attrColl[tempStr].Value != string.Empty)
                                info._S_iIndex = int.Parse(attrColl[tempStr].Value);

                            // 아이템별 스킬 시작 위치를 보정
                            info._S_iIndex += ((int)i32PartIndex - 2) * 100000;

                            tempStr = "SkillName";
                            if (attrColl[tempStr] != null && attrColl[tempStr].Value != string.Empty)
                            {
                                info._S_sSkillName = attrColl[tempStr].Value;
                            }

                            tempStr = "Grade";
                            if (attrColl[tempStr] != null && attrColl[tempStr].Value != string.Empty)
                                info._S_iGrade = int.Parse(attrColl[tempStr].Value);

                            // Type is parsed as a byte and cast to the enum, so a value above 255
                            // or a non-number throws and stops the whole load.
                            tempStr = "Type";
                            if (attrColl[tempStr] != null && attrColl[tempStr].Value != string.Empty)
                                info._S_eSkillType = (stSkillInfo.e_SkillType)(byte.Parse(attrColl[tempStr].Value));

                            tempStr = "ReUse";
                            if (attrColl[tempStr] != null && attrColl[tempStr].Value != string.Empty)
                                info._S_byReUse = byte.Parse(attrColl[tempStr].Value);

                            tempStr = "Attr";
                            // float.Parse uses the invariant culture, so "1.5" reads the same in
                            // every locale.
                            if (attrColl[tempStr] != null && attrColl[tempStr].Value != string.Empty)
                                info._S_fAttr = float.Parse(attrColl[tempStr].Value, CultureInfo.InvariantCulture);

                            tempStr = "Duration";
                            if (attrColl[tempStr] != null && attrColl[tempStr].Value != string.Empty)
                                info._S_fDuration = float.Parse(attrColl[tempStr].Value, CultureInfo.InvariantCulture);

                            // Same byte parse as Type; out-of-range or non-numeric text throws
                            // here too.
                            tempStr = "Target";
                            if (attrColl[tempStr] != null && attrColl[tempStr].Value != string.Empty)
                                info._S_eTarget = (stSkillInfo.e_Target)(byte.Parse(attrColl[tempStr].Value));

                            tempStr = "ArrowCount";
                            if (attrColl[tempStr] != null && attrColl[tempStr].Value != string.Empty)
                                info._S_iArrowCount = int.Parse(attrColl[tempStr].Value);

                            tempStr = "Range";
                            if (attrColl[tempStr] != null && attrColl[tempStr].Value != string.Empty)
                                info._S_fRange = float.Parse(attrColl[tempStr].Value, CultureInfo.InvariantCulture);

                            tempStr = "IconFile";
                            if (attrColl[tempStr] != null && attrColl[tempStr].Value != string.Empty)
                                info._S_sIconFile = attrColl[tempStr].Value;

                            tempStr = "startEffect";
                            if (attrColl[tempStr] != null && attrColl[tempStr].Value != string.Empty)
                                info._S_sStartEffect = attrColl[tempStr].Value;

                            tempStr = "startSound";
                            if (attrColl[tempStr] != null && attrColl[tempStr].Value != string.Empty)
                                info._S_sStartSound = attrColl[tempStr].Value;

                            tempStr = "shotEffect";
                            if (attrColl[tempStr] != null && attrColl[tempStr].Value != string.Empty)
                                info._S_sShotEffect = attrColl[tempStr].Value;

                            tempStr = "arrowEffect";
                            if (attrColl[tempStr] != null && attrColl[tempStr].Value != string.Empty)
                                info._S_sArrowEffect = attrColl[tempStr].Value;

                            tempStr = "Missile";
                            if (attrColl[tempStr] != null && attrColl[tempStr].Value != string.Empty)
                                info._S_iMissile = int.Parse(attrColl[tempStr].Value);

                            tempStr = "Info";
                            if (attrColl[tempStr] != null && attrColl[tempStr].Value != string.Empty)
                                info._S_sInfo = attrColl[tempStr].Value;

                            tempStr = "AniSubState";
                            if (attrColl[tempStr] != null && attrColl[tempStr].Value != string.Empty)
                                info._S_iAniSubState = int.Parse(attrColl[tempStr].Value);

                            tempStr = "TimeScale";
                            if (attrColl[tempStr] != null && attrColl[tempStr].Value != string.Empty)
                                info._S_fTimeScale = float.Parse(attrColl[tempStr].Value, CultureInfo.InvariantCulture);

                            // Any non-zero number reads as true; only 0 gives false.
                            tempStr = "StopScene";
                            if (attrColl[tempStr] != null && attrColl[tempStr].Value != string.Empty)
                                info._S_bStopScene = int.Parse(attrColl[tempStr].Value) == 0 ? false : true;

                            // index 값이 넘어가지 않도록 한다.
                            if (_Table.ContainsKey(info._S_iIndex))
                                continue;

                            // If the key already exists, the earlier entry stays and this one is
                            // dropped; the continue above moves on to the next part, not the next
                            // row.
                            _Table.Add(info._S_iIndex, info);
                        }
                        break;
                    }
				}
			}
		}

		// The parsed nodes are cleared once every value has been copied into _Table; setting the
		// parameter to null only affects this local.
		xmlDoc.RemoveAll();
		xmlDoc = null;
	}

	public override void Update ()
	{
		
	}
	
	//////////////////

	public stSkillInfo GetSkillInfo( int index )
	{
		// A missing key falls back to _DefaultSkill instead of throwing.
		if(_Table.ContainsKey(index))
			return _Table[index];
		
		return _DefaultSkill;
	}
	
}
