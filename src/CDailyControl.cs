/*
 * Loads monthly daily-attendance rewards and weekly attendance tracks from an XML table into two
 * dictionaries, then builds NGUI popups from them. LoadFromFile reads the table either as a plain
 * streaming asset or as a decrypted asset-bundle copy, depending on the resource mode. It hands
 * the document to LoadDailyRewardTable and only afterwards reports completion to the client.
 * OpenDailyPopup and OpenWeeklyPopup are coroutines that wait, instantiate a popup prefab,
 * register it with m_clsNGUIControlItem and fill its numbered slots from the dictionaries, so they
 * depend on LoadFromFile having run. CloseDailyPopup removes whichever popup bDailyReward selects.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Control that owns the attendance reward tables and the two attendance popups; all UI edits go
/// through the inherited m_clsNGUIControlItem.
/// </summary>
public class CDailyControl : CControl
{
    /// <summary>
    /// Selects which popup CloseDailyPopup removes: true removes the daily popup, false the weekly
    /// one. Nothing in this class sets it, so whoever opens a popup must set it to match.
    /// </summary>
    public bool bDailyReward;

    // 일일보상 BM(key) / 보상(value)
    private Dictionary<byte, List<stDailyReward>> m_dicDailyReward = new Dictionary<byte, List<stDailyReward>>();
    /// <summary>
    /// Key is the month number 1–12 taken from the node name; the list holds one entry per day row
    /// in file order, and GetDailyReward indexes it by position rather than by dayCount.
    /// </summary>
    public Dictionary<byte, List<stDailyReward>> dicDailyReward
    {
        get { return m_dicDailyReward; }
    }

    // 7일 출석보상 BM(key) / 보상(value)
    private Dictionary<int, stWeeklyReward> m_dicWeeklyReward = new Dictionary<int, stWeeklyReward>();
    /// <summary>
    /// Keyed by each week row's listIndex attribute; each value holds one base reward plus exactly
    /// seven cumulative entries built during loading.
    /// </summary>
    public Dictionary<int, stWeeklyReward> dicWeeklyReward
    {
        get { return m_dicWeeklyReward; }
    }

    public bool bWeeklyReward = true;   // 출석보상 UI 보정 변수

    public CDailyControl( CControl.EControlID _id, float _creationTime ) : base( _id, _creationTime )
    {
    }
    //----------------------------------------
    public override void OnDestroy()
    {
    }
    //-----------------------------------------
    public override void Init()
    {
    }

    /// <summary>
    /// Reads the reward table and fills both dictionaries. It must run once only, because a second
    /// run would Add the same keys again and Dictionary.Add throws on duplicates.
    /// </summary>
    public override void LoadFromFile()
    {
        string xmlName = "daily_reward.xml";

        XmlDocument xmlDoc = new XmlDocument();

        string path = ResourceSwitcher.StreamingAssetFilePath + xmlName;

        // In resource mode the XML is read as-is from streaming assets; in any other mode it comes
        // from the downloaded bundle folder and is encrypted.
        if (ResourceSwitcher.Mode == ResourceSwitcher.eMode.eResources)
        {
            //스트리밍 에셋에서 가져오기
            Stream stream = CDefine.LoadStreamingAsset(path);

            //XmlDoc에 포함시키기
            xmlDoc.Load(stream);
        }
        else
        {
            // The on-disk file name is looked up through the XML update info, so the local file
            // can differ from the logical name daily_reward.xml.
            path = ResourceSwitcher.LocalAssetBundlePath + ResourceSwitcher.GetXmlUpdateInfo(xmlName).completeName;

            // The file is decrypted fully into memory with a key derived from the file name, then
            // parsed from a MemoryStream.
            Stream stream = new MemoryStream(CEncryptor.DecryptToByte(path, "zemi" + Path.GetFileName(xmlName)));

            xmlDoc.Load(stream);
        }

        LoadDailyRewardTable(xmlDoc);
        
        // Signalled only after parsing finishes, so the client's load count advances only once the
        // tables are filled; an exception during parsing skips this call.
        CSingleton<CClient>.Instance.AddControlLoadComplete();
    }

    // 출석보상 데이터 로드 (+주간보상)
    private void LoadDailyRewardTable(XmlDocument _xmlDoc)
    {
        // The root's direct children are either month nodes or week nodes; any other child name
        // falls through the switch and is ignored.
        XmlElement TableElt = _xmlDoc.DocumentElement;
        XmlNodeList ChildNode = TableElt.ChildNodes;

        string _strKey = string.Empty;

        for (int i = 0; i < ChildNode.Count; i++)
        {
            // 월별 출석보상
            switch (ChildNode[i].Name)
            {
                case "m1":
                case "m2":
                case "m3":
                case "m4":
                case "m5":
                case "m6":
                case "m7":
                case "m8":
                case "m9":
                case "m10":
                case "m11":
                case "m12":
                    {
                        // 보상값 ChildeNode
                        XmlNodeList Get_BenchMarkingShop = ChildNode[i].ChildNodes;
                        XmlAttributeCollection attrCollection = null;

                        // Strips the leading letter to get the month key, e.g. "m12" becomes "12"
                        // and then byte 12.
                        byte _key = byte.Parse( ChildNode[i].Name.Remove( 0, 1 ) );
                        List<stDailyReward> _values = new List<stDailyReward>();

                        for (int ii = 0; ii < Get_BenchMarkingShop.Count; ii++)
                        {
                            attrCollection = Get_BenchMarkingShop[ii].Attributes;   // ii열 속성->

                            _strKey = "day";
                            // Rows with no day attribute, or an empty one, are skipped entirely.
                            // The other attributes are optional, and a missing one leaves its
                            // field at the struct default of 0.
                            if (attrCollection[_strKey] == null || attrCollection[_strKey].Value == string.Empty)
                                continue;

                            stDailyReward _v = new stDailyReward();

                            _strKey = "day";
                            if (attrCollection[_strKey] != null && attrCollection[_strKey].Value != string.Empty)
                                _v.dayCount = byte.Parse(attrCollection[_strKey].Value);
                            _strKey = "type";
                            if (attrCollection[_strKey] != null && attrCollection[_strKey].Value != string.Empty)
                                _v.rewardType = (stGachaElement.e_GachaRewardType)byte.Parse(attrCollection[_strKey].Value);
                            _strKey = "value";
                            if (attrCollection[_strKey] != null && attrCollection[_strKey].Value != string.Empty)
                                _v.grantValue = int.Parse(attrCollection[_strKey].Value);

                            _values.Add(_v);
                        }
                        // A month node that appears twice throws here, because Add rejects a
                        // duplicate key.
                        m_dicDailyReward.Add(_key, _values);
                    }
                    break;
                case "week":
                    {
                        // 보상값 ChildeNode
                        XmlNodeList Get_BenchMarkingShop = ChildNode[i].ChildNodes;
                        XmlAttributeCollection attrCollection = null;

                        for (int ii = 0; ii < Get_BenchMarkingShop.Count; ii++)
                        {
                            attrCollection = Get_BenchMarkingShop[ii].Attributes;   // ii열 속성->
                            _strKey = "인덱스";
                            // Week rows without the index attribute are skipped, because that
                            // value becomes the dictionary key.
                            if (attrCollection[_strKey] == null || attrCollection[_strKey].Value == string.Empty)
                                continue;

                            stWeeklyReward _v = new stWeeklyReward();
                            _v.listNext = new List<stDailyReward>();

                            _strKey = "인덱스";
                            if (attrCollection[_strKey] != null && attrCollection[_strKey].Value != string.Empty)
                                _v.listIndex = int.Parse(attrCollection[_strKey].Value);
                            _strKey = "일일보상타입";
                            if (attrCollection[_strKey] != null && attrCollection[_strKey].Value != string.Empty)
                                _v.dayRewardType = (stGachaElement.e_GachaRewardType)byte.Parse(attrCollection[_strKey].Value);
                            _strKey = "일일보상내역";
                            if (attrCollection[_strKey] != null && attrCollection[_strKey].Value != string.Empty)
                                _v.grantValue = int.Parse(attrCollection[_strKey].Value);

                            // Always builds seven entries with dayCount 1..7, even when a row
                            // lacks their attributes, so OpenWeeklyPopup can read listNext[0..6]
                            // without bounds checks. Missing pairs stay at type 0 and value 0.
                            for (byte ri = 1; ri < 8; ri ++)
                            {
                                stDailyReward _next = new stDailyReward();
                                _next.dayCount = ri;

                                _strKey = "누적보상타입"+ri;
                                if (attrCollection[_strKey] != null && attrCollection[_strKey].Value != string.Empty)
                                    _next.rewardType = (stGachaElement.e_GachaRewardType)byte.Parse(attrCollection[_strKey].Value);
                                _strKey = "누적보상내역"+ri;
                                if (attrCollection[_strKey] != null && attrCollection[_strKey].Value != string.Empty)
                                    _next.grantValue = int.Parse(attrCollection[_strKey].Value);

                                _v.listNext.Add(_next);
                            }
                            // Two week rows with the same index value throw here, because Add
                            // rejects a duplicate key.
                            m_dicWeeklyReward.Add(_v.listIndex, _v);
                        }
                    }
                    break;
            }
        }

        ///    XmlDoc을 포함완료 되었으면 비워준다.
        _xmlDoc.RemoveAll();
        _xmlDoc = null;
    }

    public override void Update()
    {
    }

    /// <summary>
    /// Gate used before showing the daily popup. The month must be 1–12 and _count must not exceed
    /// the number of day rows, e.g. with 28 rows, counts 0–28 pass and 29 fails.
    /// </summary>
    public bool CheckDailyReward( byte _bmp, byte _count )
    {
        if (_bmp > 12 || _bmp < 1)
        {
            return false;
        }
        
        // The indexer throws KeyNotFoundException if the file had no node for this month.
        List<stDailyReward> _l = m_dicDailyReward[_bmp];

        if ( _l.Count < _count )
        {
            return false;
        }
        

        return true;
    }

    /// <summary>
    /// Returns the row at zero-based position _count in the month's list, so _count 0 gives the
    /// first row in the file. It does no range checking of its own.
    /// </summary>
    public stDailyReward GetDailyReward( byte _bmp, byte _count )
    {
        List<stDailyReward> _l = m_dicDailyReward[_bmp];

        return _l[_count];
    }

    /// <summary>
    /// Coroutine that waits _delaySec, then builds the monthly popup. _count is the number of days
    /// already collected and decides which marks are shown or animated.
    /// </summary>
    public IEnumerator OpenDailyPopup( byte _bmp, byte _count, float _delaySec ){
		yield return new WaitForSeconds(_delaySec);
        
        // If the check fails, no popup is created and the coroutine simply ends.
        if( CheckDailyReward( _bmp, _count ) ) {
            
            /// UI 데이터 만들기
            List<stDailyReward> _l = m_dicDailyReward[_bmp];
            // Daily 팝업창 생성.
            GameObject temp = ( GameObject ) GameObject.Instantiate( ResourceSwitcher.Load( "Prefabs/UI/popup_Daily" ) );

            // The popup is parented under the "Anchor" object and recorded as the current popup;
            // CloseDailyPopup undoes both steps.
            m_clsNGUIControlItem.AddDynamicUI( temp.transform, "Anchor" );
            m_clsNGUIControlItem.AddPopupUI( temp.transform.name );
            
            // 팝업 닫기 버튼 링크하기.
            m_clsNGUIControlItem.EditButtonLinkScript( "Btt_daily_close", m_clsNGUIControlItem, UIButtonMessage.Trigger.OnClick );

			//무기
			GameObject weapon = (GameObject)ResourceSwitcher.Load("Atlas/weapon_set", typeof (GameObject));
			// All three item atlases are loaded on every open, whether or not any row is an
			// equipment reward, so the item cases below can switch atlases.
			UIAtlas weaponItems = (UIAtlas)weapon.GetComponent(typeof(UIAtlas));
			
			//방어구
			GameObject armor = (GameObject)ResourceSwitcher.Load("Atlas/armor_set", typeof (GameObject));
			UIAtlas armorItems = (UIAtlas)armor.GetComponent(typeof(UIAtlas));
			
			//장신구
			GameObject rune = (GameObject)ResourceSwitcher.Load("Atlas/Rune_set", typeof (GameObject));
			UIAtlas  runeItems = (UIAtlas)rune.GetComponent(typeof(UIAtlas));
			
			//아이템 컨트롤
			CItemControl pItemControl = (CItemControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_START_INIT );
			
			
            string itemSpName = string.Empty;
            string itemText = string.Empty;
            string markTsfName = string.Empty;

            // Slot objects in the prefab are numbered from 1, so row i fills reward_item(i+1),
            // reward_num(i+1) and mark_(i+1).
            for(int i = 0; i < _l.Count; i ++){
                itemSpName = "reward_item"+(i+1);
                itemText = "reward_num"+(i+1);
                markTsfName = "mark_" + (i+1);
                
                // The number label is set for every row first; the icon-only cases below then hide
                // it.
                m_clsNGUIControlItem.EditUILabelText( itemText, _l[i].grantValue.ToString() );
                
                switch(_l[i].rewardType)
                {
                    case stGachaElement.e_GachaRewardType.life:
                        m_clsNGUIControlItem.EditUISprite( itemSpName, "brench" );
                        m_clsNGUIControlItem.EditScale( itemSpName, new Vector3(32.0f, 32.0f, 1));
                        break;
                    case stGachaElement.e_GachaRewardType.exp:
                        m_clsNGUIControlItem.EditUISprite( itemSpName, "EXP" );
                        m_clsNGUIControlItem.EditScale( itemSpName, new Vector3(36.0f, 36.0f, 1));
                        break;
                    case stGachaElement.e_GachaRewardType.coin:
                        m_clsNGUIControlItem.EditUISprite( itemSpName, "image_cash" );
                        m_clsNGUIControlItem.EditScale( itemSpName, new Vector3(34.0f, 34.0f, 1));
                        break;
                    case stGachaElement.e_GachaRewardType.cash:
                        m_clsNGUIControlItem.EditUISprite( itemSpName, "image_cash03" );
                        // 보상내역 위치 보정
                        m_clsNGUIControlItem.EditScale( itemSpName, new Vector3(45.0f, 45.0f, 1 ) );
                        // For cash, coupon and equipment rewards the count label is hidden and the
                        // icon is moved and enlarged to fill the slot. Life, exp, coin,
                        // presentPoint and bluePrint keep their label.
                        m_clsNGUIControlItem.SetLocalPosition( itemSpName, new Vector3( -274.0f, 5.0f, -10.0f ) );
                        m_clsNGUIControlItem.ActiveUI( itemText, false );
                        break;
                    case stGachaElement.e_GachaRewardType.presentPoint:
                        m_clsNGUIControlItem.EditUISprite( itemSpName, "AP" );
                        m_clsNGUIControlItem.EditScale( itemSpName, new Vector3(26.0f, 36.0f, 1));
                        break;
                    case stGachaElement.e_GachaRewardType.bluePrint:
                        m_clsNGUIControlItem.EditUISprite( itemSpName, "paper" );
                        m_clsNGUIControlItem.EditScale( itemSpName, new Vector3(36.0f, 36.0f, 1));
                        break;
                    case stGachaElement.e_GachaRewardType.couponNormal:
                        m_clsNGUIControlItem.EditUISprite( itemSpName, "itempack_coin" );
                        m_clsNGUIControlItem.EditScale( itemSpName, new Vector3(32.0f, 42.0f, 1));
                        // 보상내역 위치 보정
                        m_clsNGUIControlItem.SetLocalPosition( itemSpName, new Vector3( -274.0f, 5.0f, -10.0f ) );
                        m_clsNGUIControlItem.ActiveUI( itemText, false );
                        break;
                    case stGachaElement.e_GachaRewardType.couponPremium:
                        m_clsNGUIControlItem.EditUISprite( itemSpName, "itempack_cash" );
                        m_clsNGUIControlItem.EditScale( itemSpName, new Vector3(32.0f, 42.0f, 1));
                        // 보상내역 위치 보정
                        m_clsNGUIControlItem.SetLocalPosition( itemSpName, new Vector3( -274.0f, 5.0f, -10.0f ) );
                        m_clsNGUIControlItem.ActiveUI( itemText, false );
                        break;
                    case stGachaElement.e_GachaRewardType.weapon:
						// The atlas must be switched before the sprite name is set, because the
						// item's resName is only a sprite name within that atlas.
						m_clsNGUIControlItem.EditUISpriteAtlas(itemSpName, weaponItems);
					
						// For equipment rewards grantValue is an item id looked up in the item
						// control, not a quantity.
						CItemInfo equipInfo = pItemControl.GetItemInfo(_l[i].grantValue);
						m_clsNGUIControlItem.EditUISprite(itemSpName, equipInfo.resName);
						// 보상내역 위치 보정
						m_clsNGUIControlItem.EditScale( itemSpName, new Vector3( 45.0f, 45.0f, 1 ) );
						m_clsNGUIControlItem.SetLocalPosition( itemSpName, new Vector3( -274.0f, 5.0f, -10.0f ) );
						m_clsNGUIControlItem.ActiveUI( itemText, false );
                        break;
                    case stGachaElement.e_GachaRewardType.armor:
						m_clsNGUIControlItem.EditUISpriteAtlas(itemSpName, armorItems);
						
						CItemInfo arInfo = pItemControl.GetItemInfo(_l[i].grantValue);
						m_clsNGUIControlItem.EditUISprite(itemSpName, arInfo.resName);
						// 보상내역 위치 보정
						m_clsNGUIControlItem.EditScale( itemSpName, new Vector3( 45.0f, 45.0f, 1 ) );
						m_clsNGUIControlItem.SetLocalPosition( itemSpName, new Vector3( -274.0f, 5.0f, -10.0f ) );
						m_clsNGUIControlItem.ActiveUI( itemText, false );
                        break;
                    case stGachaElement.e_GachaRewardType.necklace:
                    case stGachaElement.e_GachaRewardType.ring:
                    case stGachaElement.e_GachaRewardType.earring:
						// Necklace, ring and earring share the rune atlas and the same layout.
						m_clsNGUIControlItem.EditUISpriteAtlas(itemSpName, runeItems);
						
						CItemInfo equip = pItemControl.GetItemInfo(_l[i].grantValue);
						m_clsNGUIControlItem.EditUISprite(itemSpName, equip.resName);
						// 보상내역 위치 보정
						m_clsNGUIControlItem.EditScale( itemSpName, new Vector3( 45.0f, 45.0f, 1 ) );
						m_clsNGUIControlItem.SetLocalPosition( itemSpName, new Vector3( -274.0f, 5.0f, -10.0f ) );
						m_clsNGUIControlItem.ActiveUI( itemText, false );
                        break;
                }

                /// 보상내역 강조 Effect
                if (_count > i)
                {
                    // Rows before today are marked as collected. Example: with _count 3, rows 0–2
                    // show mark_1 to mark_3 and row 3 animates mark_4.
                    m_clsNGUIControlItem.ActiveUI( markTsfName, true );
                }
                else if(_count == i)
                {
                    // The row at index _count, the next reward, gets an animated impact effect
                    // instead of a static mark.
                    m_clsNGUIControlItem.AddImpactUI( markTsfName, 0.2f, 1.0f, 3.0f, 2, true , false);
                }
            }
        }
        
        yield break;
    }

    /// <summary>
    /// Coroutine that waits _delaySec, then builds the weekly popup from one weekly track. Slot 0
    /// is the base reward and slots 1–7 are the cumulative rewards, with _count deciding how many
    /// are marked.
    /// </summary>
    public IEnumerator OpenWeeklyPopup( byte _index, byte _count, bool _can, float _delaySec )
    {
        yield return new WaitForSeconds(_delaySec);

        // Passes when either _index or key 1 exists; the track stored under _index is shown,
        // falling back to the one under key 1 when _index is absent.
        if (m_dicWeeklyReward.ContainsKey((int)_index) || m_dicWeeklyReward.ContainsKey(1))
        {
            stWeeklyReward _w = m_dicWeeklyReward.ContainsKey(_index) ? m_dicWeeklyReward[_index] : m_dicWeeklyReward[1];

            ///    UI 데이터 만들기
			GameObject tempGO = ( GameObject ) GameObject.Instantiate( ResourceSwitcher.Load( "Prefabs/UI/popup_Daily02" ) );
            m_clsNGUIControlItem.AddDynamicUI(tempGO.transform, "Anchor");
            m_clsNGUIControlItem.AddPopupUI(tempGO.transform.name);

            /// 팝업 닫기 버튼 링크
            m_clsNGUIControlItem.EditButtonLinkScript("Btt_daily_close", m_clsNGUIControlItem, UIButtonMessage.Trigger.OnClick);

            ///    기본 보상 및 누적 보상
            stGachaElement.e_GachaRewardType _rewardType;
            int _grantValue;
            string _imageName;
            string _description;
            bool _bChk;

            // Eight slots, numbered from 0 in the prefab: pi 0 reads the base fields, and pi 1–7
            // read listNext[pi-1].
            for (int pi = 0; pi < 8; pi++)
            {
                if (pi == 0)
                {
                    _rewardType = _w.dayRewardType;
                    _grantValue = _w.grantValue;
                }
                else
                {
                    _rewardType = _w.listNext[pi - 1].rewardType;
                    _grantValue = _w.listNext[pi - 1].grantValue;
                }

                _imageName = string.Empty;
                _description = "없음";
                // Slots up to and including _count are marked. Example: _count 3 marks slots 0–3
                // and leaves 4–7 unmarked.
                _bChk = (pi <= _count) ? true : false;

                switch (_rewardType)
                {
                    case stGachaElement.e_GachaRewardType.life:
                        // Slots 0 and 7 are the large feature slots, so they get a big image and a
                        // larger scale; slots 1–6 use smaller icon sprites at the prefab's own
                        // size, except presentPoint, which sets a small scale itself.
                        if (pi == 0 || pi == 7)
                        {
                            _imageName = "brench";
                            m_clsNGUIControlItem.EditScale("reward_item" + pi, new Vector3(57.0f, 63.0f, 1));
                        }
                        else
                        {
                            _imageName = "image_daily_life";
                        }
                        _description = _grantValue + " 행동력";
                        break;
                    case stGachaElement.e_GachaRewardType.coin:
                        if (pi == 0 || pi == 7)
                        {
                            _imageName = "coin";
                            m_clsNGUIControlItem.EditScale("reward_item" + pi, new Vector3(78.0f, 102.0f, 1));
                        }
                        else
                        {
                            _imageName = "image_cash";
                        }
                        _description = _grantValue + " 골드";
                        break;
                    case stGachaElement.e_GachaRewardType.cash:
                        if (pi == 0 || pi == 7)
                        {
                            _imageName = "cash";
                            m_clsNGUIControlItem.EditScale("reward_item" + pi, new Vector3(78.0f, 102.0f, 1));
                        }
                        else
                        {
                            _imageName = "image_cash03";
                        }
                        _description = "오딘 +" + _grantValue;
                        break;
                    case stGachaElement.e_GachaRewardType.presentPoint:
                        if (pi == 0 || pi == 7)
                        {
                            _imageName = "AP";
                            m_clsNGUIControlItem.EditScale("reward_item" + pi, new Vector3(56.0f, 80.0f, 1));
                        }
                        else
                        {
                            _imageName = "AP";
                            m_clsNGUIControlItem.EditScale("reward_item" + pi, new Vector3(26.0f, 36.0f, 1));
                        }
                        _description = _grantValue + " 명예포인트";
                        break;
                    case stGachaElement.e_GachaRewardType.couponNormal:
                        if (pi == 0 || pi == 7)
                        {
                            _imageName = "itempack_coin";
                            m_clsNGUIControlItem.EditScale("reward_item" + pi, new Vector3(76.0f, 101.0f, 1));
                        }
                        else
                        {
                            _imageName = "image_daily_coin";
                        }
                        _description = "일반장비뽑기 ";
                        break;
                    case stGachaElement.e_GachaRewardType.couponPremium:
                        if (pi == 0 || pi == 7)
                        {
                            _imageName = "itempack_cash";
                            m_clsNGUIControlItem.EditScale("reward_item" + pi, new Vector3(76.0f, 101.0f, 1));
                        }
                        else
                        {
                            _imageName = "image_daily_primium";
                        }
                        _description = "고급장비뽑기 " + _grantValue + "회";
                        break;
                }

                // Reward types without a case here keep the prefab's sprite and show the default
                // description text set above.
                if (_imageName != string.Empty)
                    m_clsNGUIControlItem.EditUISprite("reward_item" + pi, _imageName);
                m_clsNGUIControlItem.EditUILabelText("reward_num" + pi, _description);
                m_clsNGUIControlItem.ActiveUI("mark_" + pi, _bChk, true);
            }

            // The card selection effect goes on the mark for slot _count, the same slot that is
            // the last one marked.
            CSingleton<CGlobalUI>.Instance.AddSelectCardEffect( m_clsNGUIControlItem, 1, "mark_" + _count );
        }

        yield break;
    }

    /// <summary>
    /// Removes the popup by its instantiated name, which is the prefab name with Unity's "(Clone)"
    /// suffix, then clears the popup registration made in the open methods.
    /// </summary>
    public void CloseDailyPopup()
    {
		if (bDailyReward)
		{
			m_clsNGUIControlItem.RemoveDynamicUI("popup_Daily(Clone)");
		}
		else
		{
			m_clsNGUIControlItem.RemoveDynamicUI("popup_Daily02(Clone)");
		}
		
        m_clsNGUIControlItem.RemovePopupUI();
    }

    //----------------------
}
