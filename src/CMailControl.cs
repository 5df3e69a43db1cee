/*
 * Keeps the client's mail list and drives the mail popup built from it. Server list replies enter
 * through SetMailList, which adds only mail sequences not already held, builds each entry's
 * display text and expiry time, and flags unread arrivals. OpenMailPopup builds the popup, wires
 * its tab buttons and calls InitScroll, which filters m_dicMailList through CheckMailTab for the
 * selected tab and fills one row per mail. Claims go out through GetMailItem; SetMailItem takes a
 * claim reply, adds the items to the user, shows receipt messages, drops the claimed sequences
 * from m_dicMailList and reopens the popup. The objName suffix chosen when a popup opens is
 * appended to every widget name, tying lookups to that popup instance.
 */
using UnityEngine;
using System.Collections.Generic;
using GameServer;
using System;
using System.Linq;

public class CMailControl : CControl
{
	/// <summary>
	/// The numeric values matter: GetMailItem sends them to the server as a byte, and they line up
	/// with the tab widget suffixes 0, 1 and 2 that InitScroll switches.
	/// </summary>
	public enum e_Tab
	{
		item = 0,
		presentPoint = 1,
		coin = 2,
	}
	
	//UI_버튼 구분
	string objName = null;
	
	// Mail 목록
	Dictionary<long, stMailInfo> m_dicMailList = new Dictionary<long, stMailInfo>();
	// 새 메일 수
	int m_nNewMailCount = 0;
	
	/// <summary>
	/// Chooses which tab InitScroll lists and highlights; a new control starts on the item tab.
	/// </summary>
	public e_Tab m_eCheckTab = e_Tab.item;

	/// <summary>
	/// Only forwards the control id and period to CControl; the mail list starts empty.
	/// </summary>
	public CMailControl(CControl.EControlID e, float fPeriod) : base(e, fPeriod)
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
		// Nothing is read from disk here; the control only reports its load as complete to
		// CClient.
		CSingleton<CClient>.Instance.AddControlLoadComplete();
	}

	public override void Update()
	{
	}
	
	// 선물 받기 정보	
	public void SetMailItem(CGamePacket.GS_C_MAIL_ITEM packet)
	{
		// The gacha timer and list are reset first, so the gacha display built below holds only
		// items from this claim.
		m_clsNGUIControlItem.m_fGachaItemTime = 0.0f;
		m_clsNGUIControlItem.m_lstGachaItem.Clear();
		
		// _nIndex counts only gacha items (use types 10, 11 and 20), so it is their position
		// among gacha items, not among all received items.
		int _nIndex = 0;
		if (packet.item_list.array != null)
		{
			foreach (CGamePacket.PackItem t in packet.item_list.array)
			{
				CItem _citem = new CItem(t);	
				if (_citem != null)
				{
					CSingleton<CClient>.Instance.GameUser.User_Info.AddItem(_citem);
					// The key is the collection's current count at the time of each add.
					CSingleton<CGlobalUI>.Instance.NewItems.Add(CSingleton<CGlobalUI>.Instance.NewItems.Count, _citem.ID.ToString());
					CFileControl _cFileControl = (CFileControl)CSingleton<CClient>.Instance.Control(EControlID.CI_FILE_CONTROL);		// 파일 컨트롤
					// The file is saved once per received item, inside the loop, not once after
					// all items.
					_cFileControl.SaveFile();
					if (_citem.Info.itemUseType == 10 ||
						_citem.Info.itemUseType == 11 ||
						_citem.Info.itemUseType == 20)
					{
						m_clsNGUIControlItem.m_lstGachaItem.Add(new CUI.cShopGachaItem(_citem, _nIndex));
						// The prefab is chosen by the first gacha item alone: use type 10 opens
						// the regular gacha popup, 11 or 20 the cash one.
						if (_nIndex == 0)
						{
							if (_citem.Info.itemUseType == 10)
								m_clsNGUIControlItem.m_strGachaPrefab = "Prefabs/UI/popup_gacha_open";
							else
								m_clsNGUIControlItem.m_strGachaPrefab = "Prefabs/UI/popup_cash_gacha_open";										
						}
						_nIndex++;
					}
				}
			}
		}

		// 재화 정보 갱신
		CSingleton<CClient>.Instance.GameUser.User_Info.Gold = packet.errCode.n;
		// These currency values replace the user's values outright from the packet fields as
		// named, rather than being added to them.
		CSingleton<CClient>.Instance.GameUser.User_Info.Cash = packet.level.n;
		CSingleton<CClient>.Instance.GameUser.User_Info.Cash2 = packet.ex.n;
		CSingleton<CClient>.Instance.GameUser.User_Info.Crystal = packet.curXp.n;
		CSingleton<CClient>.Instance.GameUser.User_Info.Energy = packet.maxXp.n;
						
		// Hands the control item to the global UI after the currencies have been updated.
		CSingleton<CGlobalUI>.Instance.SetMainUI(m_clsNGUIControlItem);		
		
		// 받은 선물 정보 확인
		CollectReceiveMailItemShowMessage(packet);
		
		//일단 우편 수신확인을 한 내용은 즉시 제거함.
		if (packet.mail_indexList.array != null && 0 < packet.mail_indexList.array.Length)
		{
			// CollectReceiveMailItemShowMessage must run before this loop: it looks each claimed
			// sequence up in m_dicMailList, and once the entries are removed it would find nothing
			// and queue no messages.
			for (int i = 0; i < packet.mail_indexList.array.Length; ++i)
			{
				m_dicMailList.Remove(packet.mail_indexList.array[i].n);
			}
		}
		// The count label shows how many mails remain after the claimed ones were removed.
		m_clsNGUIControlItem.EditUILabelText("txt_num_event", m_dicMailList.Count.ToString());
		// The old popup is removed under the suffix it was opened with; OpenMailPopup then builds
		// a new one and picks a new objName.
		m_clsNGUIControlItem.RemovePopupUI("popup_event(Clone)" + objName);
		OpenMailPopup();		
	}
	
	// 받는 선물에 따른 메시지 출력
	void CollectReceiveMailItemShowMessage(CGamePacket.GS_C_MAIL_ITEM packet)
	{
		// Counts are summed per content type, so claiming three gold mails of 100, 200 and 300
		// produces one gold message for 600.
		Dictionary<eContentType, int> dicReceiveMailItemInfo = new Dictionary<eContentType, int>();
		
		// 선물 정보 종류 수집
		if (packet.mail_indexList.array != null && 0 < packet.mail_indexList.array.Length)
		{
			for (int i = 0; i < packet.mail_indexList.array.Length; ++i)
			{
				// Sequences not present in the list are skipped and add nothing to the totals.
				if (m_dicMailList.ContainsKey(packet.mail_indexList.array[i].n))	// 선물 리스트
				{
					stMailInfo itemTmp = m_dicMailList[packet.mail_indexList.array[i].n];
					
					if (!dicReceiveMailItemInfo.ContainsKey(itemTmp.m_eMailItemType))		// 수집
						dicReceiveMailItemInfo.Add(itemTmp.m_eMailItemType, 0);
						
					dicReceiveMailItemInfo[itemTmp.m_eMailItemType] += itemTmp.m_cnt;
				}
			}
		}
		
		// 메시지 출력
		List<string> messageList = new List<string>();
		
		// One message is built per content type; weapon, armor and skill are separate keys, so
		// each one present yields its own equipment line.
		foreach (var key in dicReceiveMailItemInfo.Keys)
		{
			string message = string.Empty;
			
			switch (key)
			{
				case eContentType.life:
					message = string.Concat("#y행동력#w을 ", "#u", m_clsNGUIControlItem.InsertComma(dicReceiveMailItemInfo[key].ToString()), "#w개 받았습니다.");
				break;
				case eContentType.gold:
					message = string.Concat("#u", m_clsNGUIControlItem.InsertComma(dicReceiveMailItemInfo[key].ToString()), "#y골드#w를 받았습니다.");
				break;
				case eContentType.cash:
					message = string.Concat("#u", m_clsNGUIControlItem.InsertComma(dicReceiveMailItemInfo[key].ToString()), "#y오딘#w을 받았습니다.");
				break;
				case eContentType.weapon:
				case eContentType.armor:
				case eContentType.skill:
					message = string.Concat("#y장비#w를 ", "#u", m_clsNGUIControlItem.InsertComma(dicReceiveMailItemInfo[key].ToString()), "#w개 받았습니다.");					
				break;				
			}
			
			messageList.Add(message);
		}	
		
		// Each collected message is queued as a dropitem system message shown for 5.0 seconds.
		CSystemMessageControl _cSystemMessage = (CSystemMessageControl)CSingleton<CClient>.Instance.Control(EControlID.CI_SYSTEM_MESSAGE_CONTROL);
		
		foreach (string _tmp in messageList)
			_cSystemMessage.Add(E_SYS_MESSAGE.dropitem, 5.0f, _tmp);
	}

	// 선물 받기
	public void GetMailItem(long _nMailSeq, e_Tab _eMailTabType)
	{
		// The tab is cast to a byte, so item is sent as 0, presentPoint as 1 and coin as 2.
		CGameClient _cGameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
		_cGameClient.SendC_GS_MAIL_ITEM(_nMailSeq, (byte)_eMailTabType);
	}
	
	// 요청메일 목록
	public void GetMailList()
	{
		CGameClient _cGameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
		_cGameClient.SendC_GS_MAIL_LIST();
	}
	
	// 요청받은 메일 목록 받음
	public void SetMailList(CGamePacket.PackMail[] nMails)
	{		
		// Becomes true only when this call adds a mail that the server reports as unread.
		bool bNewMail = false;

		if (nMails != null && nMails.Length > 0)
		{
			foreach (CGamePacket.PackMail itemTmp in nMails)
			{
				// Sequences already held are left untouched, so a repeated list reply neither
				// duplicates entries nor counts them as new again; mails missing from nMails are
				// not removed here.
				if (!m_dicMailList.ContainsKey(itemTmp.mailIdx.n))		// 기존 Mail 목록 안에 없을경우
				{
					// 새로은 우편일 경우 NEW 마크 표시 표시
					// 추가
					stMailInfo _item = new stMailInfo();		
					_item.m_nSeq = itemTmp.mailIdx.n;								// 우편 번호
					_item.m_nMainTitleIndex = itemTmp.m_nTitle.n;					// 우편 제목		
					_item.m_bIsRespect = itemTmp.m_btIsRespect.b;					// 회신 요구 우편
					_item.m_eMailItemType = (eContentType)itemTmp.m_btContentType.n;		// 지급항목 종류
					_item.m_nItemIndex = itemTmp.m_nContentIndex.n;					// 지급 대상 항목 번호
					_item.m_nDescIndex = itemTmp.m_nDescIndex.n;					// 지급 메세지 메시지 설명
					_item.m_nEnhanceIndex = itemTmp.m_nEnhance.n;					// 지급되는 아이템의 강화 수치
					_item.m_nMailSlotIndex = itemTmp.m_nMailSlotIndex.n;			// 지급 슬릇 정보
					_item.m_nVoucher = itemTmp.m_NVoucher.n;						// 지급 성장촉진제 정보
					_item.m_cnt = itemTmp.m_nContentCount.n;						// 지급량
					_item.m_arrSocketID = new List<int>();							// 지급 보석 슬롯
					
					if (itemTmp.m_arrSocketID.array != null && 
						itemTmp.m_arrSocketID.array.Length > 0)
					{
						for (int i = 0 ; i < itemTmp.m_arrSocketID.array.Length; ++i)
							_item.m_arrSocketID.Add(itemTmp.m_arrSocketID.array[i].n);
					}		

					_item.m_mainMessage = itemTmp.message.str;					// 우편 내용
					_item.m_nExpireRemainMinute = itemTmp.m_nExpireRemainMinute.n;	// 남은 분
					
					// 남은 시간 
					_item.m_timeRemainter = new System.DateTime(DateTime.Now.Ticks);
					_item.m_timeRemainter = _item.m_timeRemainter.AddMinutes(_item.m_nExpireRemainMinute);
					
					_item.m_bIsCheck = itemTmp.read.b;	// 열람여부
					if (!_item.m_bIsCheck)
					{
						// m_nNewMailCount grows only for unread mails added now; OpenMailPopup
						// resets it to zero.
						m_nNewMailCount++;
						bNewMail = true;
					}
					// Must run after m_eMailItemType, m_cnt and m_nItemIndex are set, because the
					// appended text is built from them, and before the entry is stored.
					AddTailMailMessage(ref _item);						// 유니크한 메일내용들의 맨 뒤에 정보를 붙여줌.
					
					// 추가
					m_dicMailList.Add(_item.m_nSeq, _item);
				}
			}
		}
		// Shows the total number of held mails, not only the new ones.
		m_clsNGUIControlItem.EditUILabelText("txt_num_event", m_dicMailList.Count.ToString());
		
		// The new mail badge is switched off whenever this call adds no unread mail, even if
		// unread mails from earlier calls remain.
		m_clsNGUIControlItem.ActiveUI("new_mail", bNewMail);	// 우편 체크 여부
		if (bNewMail)
		{
			// 새로은 우편
			CSingleton<CGlobalUI>.Instance.m_fTimeCheck = Time.time;
			// On new mail the current Time.time is recorded in the global UI and the event control
			// selects its mail comment.
			CEventControl _cEventControl = (CEventControl)CSingleton<CClient>.Instance.Control(EControlID.CI_EVENT_CONTROL);
			_cEventControl.SetSelectComment(_cEventControl.CommentTypeToIndex(stCommentInfo.e_Type.mail));
		}
	}
	
	// MailPopup 생성
	public void OpenMailPopup()
	{					
		// Removes a popup registered under the bare name before building the new one.
		m_clsNGUIControlItem.RemovePopupUI("popup_event(Clone)");

		GameObject popup = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_event"));
			
		// The suffix is the popup count at this moment; every widget name below and in InitScroll
		// appends it, so InitScroll must run after this assignment.
		objName = m_clsNGUIControlItem.PopupUICount().ToString();
		m_clsNGUIControlItem.AddDynamicUI(popup.transform, "Anchor", objName);
		m_clsNGUIControlItem.AddPopupUI("popup_event(Clone)" + objName);
		
		// 팝업창 닫기 버튼
		m_clsNGUIControlItem.EditButtonLinkScript("Btt_event_close" + objName, m_clsNGUIControlItem, UIButtonMessage.Trigger.OnClick);
		// The close button calls RemovePopupUI on the control item.
		m_clsNGUIControlItem.EditButtonLinkFunction("Btt_event_close" + objName, "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
		
		// 우편 아이템 획득 버튼
		m_clsNGUIControlItem.EditButtonLinkScript("Btt_tab_0" + objName, m_clsNGUIControlItem, UIButtonMessage.Trigger.OnClick);
		// Each tab button is linked by name to its handler on m_clsNGUIControlItem.
		m_clsNGUIControlItem.EditButtonLinkFunction("Btt_tab_0" + objName, "EH_btn_SelectTab_Item", UIButtonMessage.Trigger.OnClick);
		// 우편 선물하기 획득 버튼
		m_clsNGUIControlItem.EditButtonLinkScript("Btt_tab_1" + objName, m_clsNGUIControlItem, UIButtonMessage.Trigger.OnClick);
		m_clsNGUIControlItem.EditButtonLinkFunction("Btt_tab_1" + objName, "EH_btn_SelectTab_PresentPoint", UIButtonMessage.Trigger.OnClick);
		// 오딘 현금 획득 버튼
		m_clsNGUIControlItem.EditButtonLinkScript("Btt_tab_2" + objName, m_clsNGUIControlItem, UIButtonMessage.Trigger.OnClick);
		m_clsNGUIControlItem.EditButtonLinkFunction("Btt_tab_2" + objName, "EH_btn_SelectTab_Coin", UIButtonMessage.Trigger.OnClick);
					
		// Mail 목록 Packet 요구
		if (0 < m_dicMailList.Count)
		{
			CGameClient _cGameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
			// The mail check request is sent only when at least one mail is held.
			_cGameClient.SendC_GS_MAIL_CHECK();
		}
		
		// 새 메일
		m_nNewMailCount = 0; 
		// Opening the mail popup clears the unread count and hides the badge; OpenNoticePopup
		// leaves both as they are.
		m_clsNGUIControlItem.ActiveUI("new_mail", false);
		
		InitScroll();
	}	
	
	// 메일을 지울지 체크하지 않고 notice처럼 리스트만 보여줌 + 팝업끄기버튼
	public void OpenNoticePopup()
	{		
		
		m_clsNGUIControlItem.RemovePopupUI("popup_event(Clone)");

		// Built like OpenMailPopup, but without tab wiring and without clearing the unread count.
		GameObject popup = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_event"));
			
		objName = m_clsNGUIControlItem.PopupUICount().ToString();
		m_clsNGUIControlItem.AddDynamicUI(popup.transform, "Anchor", objName);
		m_clsNGUIControlItem.AddPopupUI("popup_event(Clone)" + objName);
		
		// 팝업창 닫기 버튼
		m_clsNGUIControlItem.EditButtonLinkScript("Btt_event_close" + objName, m_clsNGUIControlItem, UIButtonMessage.Trigger.OnClick);
		m_clsNGUIControlItem.EditButtonLinkFunction("Btt_event_close" + objName, "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
	
		
		// listgrid는 생성하고 그안에 리스트를 채움

		// Mail 목록 Packet 요구
		if (0 < m_dicMailList.Count)
		{
			CGameClient _cGameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
			_cGameClient.SendC_GS_MAIL_CHECK();
		}
		
		// The rows are filled by InitNoticeScroll, which ignores tabs.
		InitNoticeScroll();
	}		
	
	/// <summary>
	/// Lists every held mail regardless of content type, showing only its expiry date and message,
	/// with no claim buttons.
	/// </summary>
	public void InitNoticeScroll()
	{
		//알림버튼 그냥 리스트만 보여주기는 함
		foreach (long _key in m_dicMailList.Keys)
			m_clsNGUIControlItem.RemoveDynamicUI("mail_element(Clone)" + _key);
			
		GameObject pItem_prefab = (GameObject)ResourceSwitcher.Load("Prefabs/UI/mail_element");
		GameObject item = null;

		foreach (long _key in m_dicMailList.Keys)
		{
			if (m_clsNGUIControlItem.GetUI("mail_element(Clone)" + _key) == null)
			{
				item = UnityEngine.Object.Instantiate(pItem_prefab) as GameObject;
				// The row takes the mail sequence as its suffix, so names such as txt_time plus
				// the key address this row's widgets.
				m_clsNGUIControlItem.AddDynamicUI(item.transform, "buddy_list_grid" + objName, _key.ToString());
			}
			
			System.DateTime _time = m_dicMailList[_key].m_timeRemainter;
			// The d format gives the expiry as a short date in the current culture, not as time
			// remaining.
			m_clsNGUIControlItem.EditUILabelText("txt_time" + _key, _time.ToString("d"));
			m_clsNGUIControlItem.EditUILabelText("txt_Contents_01" + _key, m_dicMailList[_key].m_mainMessage);
		}
		
		// UIString Grid Setting
		m_clsNGUIControlItem.SetUIGridRepositionNow("buddy_list_grid" + objName);
		
	}
	
	// 탭 별 분류 기준
	
	public bool CheckMailTab(eContentType _contentType, e_Tab _eTab)					// 이부분이 최종 분류 기준.
	{
		// This is the only place a content type is assigned to a tab: weapon, armor and skill go
		// to item, life, gold and cash go to coin, and every other type, plus the presentPoint
		// tab, gets false.
		switch (_contentType)
		{
			case eContentType.weapon:
			case eContentType.armor:
			case eContentType.skill:
				return _eTab == e_Tab.item && true;
			case eContentType.life:
			case eContentType.gold:
			case eContentType.cash:
				return _eTab == e_Tab.coin && true;				
			default:
				return false;
		}
	}
	
	// Scroll 초기화
	public void InitScroll()
	{
		// These three filtered lists only decide which tab marks are lit; the rows come from
		// dicMailList below.
		Dictionary<long, stMailInfo> dicMailItemList = new Dictionary<long, stMailInfo>();
		Dictionary<long, stMailInfo> dicMailPointList = new Dictionary<long, stMailInfo>();
		Dictionary<long, stMailInfo> dicMailCoinList = new Dictionary<long, stMailInfo>();

		dicMailItemList = m_dicMailList.Where(a => (CheckMailTab(a.Value.m_eMailItemType, e_Tab.item))).ToDictionary(a => a.Key, a => a.Value);
		dicMailPointList = m_dicMailList.Where(a => (CheckMailTab(a.Value.m_eMailItemType, e_Tab.presentPoint))).ToDictionary(a => a.Key, a => a.Value);
		dicMailCoinList = m_dicMailList.Where(a => (CheckMailTab(a.Value.m_eMailItemType, e_Tab.coin))).ToDictionary(a => a.Key, a => a.Value);

		// The selected tab's highlight is on and its mark off, while each other tab shows a mark
		// if its list is non-empty; for example, on the item tab with two gold mails held,
		// mark_tab_2 lights.
		switch(m_eCheckTab)
		{
		case e_Tab.item:
			m_clsNGUIControlItem.ActiveUI("select_tab_0" + objName, true);
			m_clsNGUIControlItem.ActiveUI("select_tab_1" + objName, false);
			m_clsNGUIControlItem.ActiveUI("select_tab_2" + objName, false);
			m_clsNGUIControlItem.ActiveUI("mark_tab_0" + objName, false);
			m_clsNGUIControlItem.ActiveUI("mark_tab_1" + objName, (0 < dicMailPointList.Count));
			m_clsNGUIControlItem.ActiveUI("mark_tab_2" + objName, (0 < dicMailCoinList.Count));
			break;
		case e_Tab.presentPoint:			
			m_clsNGUIControlItem.ActiveUI("select_tab_0" + objName, false);
			m_clsNGUIControlItem.ActiveUI("select_tab_1" + objName, true);
			m_clsNGUIControlItem.ActiveUI("select_tab_2" + objName, false);
			m_clsNGUIControlItem.ActiveUI("mark_tab_0" + objName, (0 < dicMailItemList.Count));
			m_clsNGUIControlItem.ActiveUI("mark_tab_1" + objName, false);	
			m_clsNGUIControlItem.ActiveUI("mark_tab_2" + objName, (0 < dicMailCoinList.Count));
			break;
		case e_Tab.coin:
			m_clsNGUIControlItem.ActiveUI("select_tab_0" + objName, false);
			m_clsNGUIControlItem.ActiveUI("select_tab_1" + objName, false);
			m_clsNGUIControlItem.ActiveUI("select_tab_2" + objName, true);
			m_clsNGUIControlItem.ActiveUI("mark_tab_0" + objName, (0 < dicMailItemList.Count));
			m_clsNGUIControlItem.ActiveUI("mark_tab_1" + objName, (0 < dicMailPointList.Count));
			m_clsNGUIControlItem.ActiveUI("mark_tab_2" + objName, false);	
			break;
		}
		
		// 새로운 리스트
		Dictionary<long, stMailInfo> dicMailList = new Dictionary<long, stMailInfo>();

		// Only mails whose type CheckMailTab assigns to the selected tab become rows.
		dicMailList = m_dicMailList.Where(a => (CheckMailTab(a.Value.m_eMailItemType, m_eCheckTab))).ToDictionary(a => a.Key, a => a.Value);
		
		// 전체 보기
		bool _bEnableBtnAllOk = (0 < dicMailList.Count);
		int _nCheckAccquireMailItem = 0;

		// The empty notice shows, and the claim-all button is disabled, when the selected tab has
		// no mails.
		m_clsNGUIControlItem.ActiveUI("popup_empty" + objName, !_bEnableBtnAllOk, false);
		m_clsNGUIControlItem.SetUIButtonEnabled("Btt_all_ok_gift" + objName, _bEnableBtnAllOk);
		
		GameObject pItem_prefab = (GameObject)ResourceSwitcher.Load("Prefabs/UI/mail_element");
		GameObject item = null;		
	
		// The four atlases are loaded on every call to supply icons for the rows below.
		GameObject _pAtlasMain = (GameObject)ResourceSwitcher.Load("Atlas/main_Btt_set", typeof(GameObject));
		UIAtlas _uiAtlasMain = (UIAtlas)_pAtlasMain.GetComponent(typeof(UIAtlas));		
		
		GameObject _pAtlasRune = (GameObject)ResourceSwitcher.Load("Atlas/Rune_set", typeof(GameObject));
		UIAtlas _uiAtlasRune = (UIAtlas)_pAtlasRune.GetComponent(typeof(UIAtlas));

		GameObject _pAtlasArmor = (GameObject)ResourceSwitcher.Load("Atlas/armor_set", typeof(GameObject));
		UIAtlas _uiAtlasArmor = (UIAtlas)_pAtlasArmor.GetComponent(typeof(UIAtlas));

		GameObject _pAtlasWeapon = (GameObject)ResourceSwitcher.Load("Atlas/weapon_set", typeof(GameObject));
		UIAtlas _uiAtlasWeapon = (UIAtlas)_pAtlasWeapon.GetComponent(typeof(UIAtlas));

		// Rows of all held mails are removed first, so switching tabs leaves only the selected
		// tab's rows.
		foreach (long _key in m_dicMailList.Keys)
		{
			m_clsNGUIControlItem.RemoveDynamicUI("mail_element(Clone)" + _key);
		}
		
		if (_bEnableBtnAllOk)
		{
			// Callback 함수(모두 획득하기 버튼)
			m_clsNGUIControlItem.EditButtonLinkScript("Btt_all_ok_gift" + objName, m_clsNGUIControlItem, UIButtonMessage.Trigger.OnClick);
			m_clsNGUIControlItem.EditButtonLinkFunction("Btt_all_ok_gift" + objName, "EH_btn_mail_item_all", UIButtonMessage.Trigger.OnClick);
			
			Vector3 _newPos;
			foreach (long _key in dicMailList.Keys)	// 리스트
			{
				//아직 활성화 되지 않았으면 기준 객체(X)
				if (m_clsNGUIControlItem.GetUI("mail_element(Clone)" + _key) == null)
				{
					item = UnityEngine.Object.Instantiate(pItem_prefab) as GameObject;
					m_clsNGUIControlItem.AddDynamicUI(item.transform, "buddy_list_grid" + objName, _key.ToString());
					_newPos = m_clsNGUIControlItem.GetLocalPosition("mail_element(Clone)" + _key);
					// Each new row is set to a fixed z of -17 after it is placed in the grid.
					_newPos.z = -17.0f;
					m_clsNGUIControlItem.SetLocalPosition("mail_element(Clone)" + _key, _newPos);
					
					// The message text is laid out against a width of 410.
					m_clsNGUIControlItem.EditUILabelTextMessageProcess("txt_reward_01" + _key, dicMailList[_key].m_mainMessage, 410.0f);
			
					//우편버튼
					m_clsNGUIControlItem.EditButtonLinkScript("Btt_ok_gift" + _key, m_clsNGUIControlItem, UIButtonMessage.Trigger.OnClick);
					m_clsNGUIControlItem.EditButtonLinkFunction("Btt_ok_gift" + _key, "EH_btn_mail_item", UIButtonMessage.Trigger.OnClick);
					// The mail sequence is stored on the claim button as its data.
					m_clsNGUIControlItem.SetUIData("Btt_ok_gift" + _key, _key, UIButtonMessage.Trigger.OnClick);
					
					// 남은시간
					stMailInfo _cMailInfo = dicMailList[_key];
					// The remaining time is the expiry minus now; 2 days 5 hours shows as 2 days,
					// 3 hours 40 minutes as 3 hours, and 40 minutes as 40 minutes.
					long _lCheckTime = _cMailInfo.m_timeRemainter.Ticks - DateTime.Now.Ticks;
					TimeSpan _ts = new TimeSpan(_lCheckTime);	
					
					if (0 < _ts.Days)
						m_clsNGUIControlItem.EditUILabelText("txt_time" + _key, _ts.Days + "일 남음");
					else if (0 < _ts.Hours)
						m_clsNGUIControlItem.EditUILabelText("txt_time" + _key, _ts.Hours + "시간 남음");
					else
						m_clsNGUIControlItem.EditUILabelText("txt_time" + _key, _ts.Minutes + "분 남음");						
									
					// 획득 가능시 버튼 활성화
					if (CSingleton<CClient>.Instance.GameUser.User_Info.IsFullInventory())
					{
						// With a full inventory, an item-type mail's claim button is enabled only
						// if CheckMailPartInven accepts its part, and every such mail is counted
						// in _nCheckAccquireMailItem, enabled or not.
						if (dicMailList[_key].m_eMailItemType == eContentType.weapon ||
							dicMailList[_key].m_eMailItemType == eContentType.armor ||
							dicMailList[_key].m_eMailItemType == eContentType.skill)
						{
							m_clsNGUIControlItem.SetUIButtonEnabled("Btt_ok_gift" + _key, CheckMailPartInven(dicMailList[_key].m_nItemIndex));
							_nCheckAccquireMailItem++;
						}
					}
					
					// 이미지 & 텍스쳐 설정
					switch(dicMailList[_key].m_eMailItemType)
					{
					// 기타 값 이미지들 입힘
					// 행동력
					case eContentType.life:
						m_clsNGUIControlItem.EditUISpriteAtlas("item_icon" + _key, _uiAtlasMain);
						m_clsNGUIControlItem.EditUISprite("item_icon" + _key, "brench");
						break;
					// 골드
					case eContentType.gold:
						m_clsNGUIControlItem.EditUISpriteAtlas("item_icon" + _key, _uiAtlasMain);
						m_clsNGUIControlItem.EditUISprite("item_icon" + _key, "image_cash");
						break;
					// 오딘
					case eContentType.cash:
						m_clsNGUIControlItem.EditUISpriteAtlas("item_icon" + _key, _uiAtlasMain);
						m_clsNGUIControlItem.EditUISprite("item_icon" + _key, "image_cash03");
						break;
					// 여기까지
					default:
						// A CItem is built from the mail so its icon resource and enhance level
						// can be read, and its code is stored for the long-press item info.
						CItem _cPartItemTmp = new CItem(dicMailList[_key]);		
			
						m_clsNGUIControlItem.EditButtonLinkScript("item_icon" + _key, m_clsNGUIControlItem, UIButtonMessage.Trigger.OnLongPress);
						m_clsNGUIControlItem.EditButtonLinkFunction("item_icon" + _key, "SetItemInfomation", UIButtonMessage.Trigger.OnLongPress);
						m_clsNGUIControlItem.SetUIData("item_icon" + _key, _cPartItemTmp.Code, UIButtonMessage.Trigger.OnLongPress);
						
						switch(dicMailList[_key].m_eMailItemType)
						{
						case eContentType.weapon:
							m_clsNGUIControlItem.EditUISpriteAtlas("item_icon" + _key, _uiAtlasWeapon);
							
							m_clsNGUIControlItem.ActiveUI("item_color" + _key, false);
							m_clsNGUIControlItem.ActiveUI("item_icon" + _key, !string.IsNullOrEmpty(_cPartItemTmp.Info.resName), false);
							m_clsNGUIControlItem.EditUISprite("item_icon" + _key, _cPartItemTmp.Info.resName);
							
							m_clsNGUIControlItem.ActiveUI("rarity_num" + _key, true, false);
							// ENHANCE is used directly as the index into the star image array,
							// so it must be within that array's range.
							m_clsNGUIControlItem.EditUISprite("rarity_num" + _key, CDefine.STR_RARITY_COLOR[_cPartItemTmp.ENHANCE]);
							
							break;
						case eContentType.armor:
							m_clsNGUIControlItem.EditUISpriteAtlas("item_icon" + _key, _uiAtlasArmor);
							
							m_clsNGUIControlItem.ActiveUI("item_color" + _key, false);
							m_clsNGUIControlItem.ActiveUI("item_icon" + _key, !string.IsNullOrEmpty(_cPartItemTmp.Info.resName), false);
							m_clsNGUIControlItem.EditUISprite("item_icon" + _key, _cPartItemTmp.Info.resName);						
							
							m_clsNGUIControlItem.ActiveUI("rarity_num" + _key, true, false);
							m_clsNGUIControlItem.EditUISprite("rarity_num" + _key, CDefine.STR_RARITY_COLOR[_cPartItemTmp.ENHANCE]);
							break;
						case eContentType.skill:
							m_clsNGUIControlItem.EditUISpriteAtlas("item_icon" + _key, _uiAtlasRune);
							
							// For skill items the item_color sprite is first set from the rarity
							// table and then replaced by the rune color matching the part; parts
							// other than the three listed keep the rarity sprite.
							m_clsNGUIControlItem.ActiveUI("item_color" + _key, true, false);
							m_clsNGUIControlItem.EditUISprite("item_color" + _key, CDefine.STR_RARITY_COLOR[_cPartItemTmp.ENHANCE]);
							m_clsNGUIControlItem.EditUISpriteAtlas("item_color" + _key, _uiAtlasRune);
							switch(_cPartItemTmp.Part)
							{
							case CItemInfo.e_Part.necklace:
								m_clsNGUIControlItem.EditUISprite("item_color" + _key, "rune_color_01");
								break;
							case CItemInfo.e_Part.ring:
								m_clsNGUIControlItem.EditUISprite("item_color" + _key, "rune_color_02");
								break;
							case CItemInfo.e_Part.earring:
								m_clsNGUIControlItem.EditUISprite("item_color" + _key, "rune_color_03");
								break;
							}
							m_clsNGUIControlItem.ActiveUI("item_icon" + _key, !string.IsNullOrEmpty(_cPartItemTmp.Info.resName), false);
							m_clsNGUIControlItem.EditUISprite("item_icon" + _key, _cPartItemTmp.Info.resName);						
							
							m_clsNGUIControlItem.ActiveUI("rarity_num" + _key, true, false);
							m_clsNGUIControlItem.EditUISprite("rarity_num" + _key, CDefine.STR_RARITY_COLOR[_cPartItemTmp.ENHANCE]);
							break;
						}
						break;
					}
				}	
			}
			
			// 리스트 목록 갱신
			m_clsNGUIControlItem.SetUIGridRepositionNow("buddy_list_grid" + objName);
			// After the grid is repositioned, a coroutine pulls the scroll panel back inside its
			// bounds.
			m_clsNGUIControlItem.StartCoroutine(m_clsNGUIControlItem.UIDraggablePanelRestrictWithinBoundsForce("event_list_Panel" + objName, 0.0f));			
		}
		
		// On the item tab every listed mail is weapon, armor or skill, so when all rows were built
		// in this call the counter equals the list size and the claim-all button is disabled; the
		// full-storage notice is shown either way.
		if (m_eCheckTab == e_Tab.item &&
			0 < dicMailList.Count &&
			CSingleton<CClient>.Instance.GameUser.User_Info.IsFullInventory())
		{
			// '모두 획득'에서는 기사,검,보석, 아이템일 경우 가방이 꽉 찾다는 메시지를 띄우지 않기 때문에 {가방 이 꽉 찾다}라는 메시지를 띄움.
			if (_nCheckAccquireMailItem == dicMailList.Count)
				m_clsNGUIControlItem.SetUIButtonEnabled("Btt_all_ok_gift" + objName, false);
			CSystemMessageControl _cSystemMessage = (CSystemMessageControl)CSingleton<CClient>.Instance.Control(EControlID.CI_SYSTEM_MESSAGE_CONTROL);
			_cSystemMessage.Add(E_SYS_MESSAGE.notification, 3.0f, "보관함 슬롯이 부족하여 일부 아이템을 획득할 수 없습니다.");
		}
	}

	public void Clear()
	{
		// Only the dictionary is emptied; the unread count and the existing widgets are left as
		// they are.
		m_dicMailList.Clear();
	}
	
	// Mail string Message
	public void AddTailMailMessage(ref stMailInfo _info)
	{
		// Appends a summary of the reward to the server message in place through ref; content
		// types not listed keep their message unchanged.
		switch (_info.m_eMailItemType)
		{
			case eContentType.life:
					_info.m_mainMessage = string.Concat("#y", _info.m_mainMessage, "#w: " , "#y행동력#w을 ", "#u", m_clsNGUIControlItem.InsertComma(_info.m_cnt.ToString()), "#w개 받았습니다.");
					break;
			case eContentType.gold:
					_info.m_mainMessage = string.Concat("#y", _info.m_mainMessage, "#w: ", "#u", m_clsNGUIControlItem.InsertComma(_info.m_cnt.ToString()), "#y골드#w를 받았습니다.");
					break;
			case eContentType.cash:
					_info.m_mainMessage = string.Concat("#y", _info.m_mainMessage, "#w: ", "#u", m_clsNGUIControlItem.InsertComma(_info.m_cnt.ToString()), "#y오딘#w을 받았습니다.");
					break;
			case eContentType.weapon:
			case eContentType.armor:
			case eContentType.skill:
				// 아이템 정보 따옴...
				CItemControl _cItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(EControlID.CI_START_INIT);
				// For equipment the item name comes from the item info looked up by m_nItemIndex
				// in CItemControl, not from the count.
				_info.m_mainMessage = string.Concat("#y", _info.m_mainMessage, "#w: ", "#y", _cItemControl.GetItemInfo(_info.m_nItemIndex).name, "#w을(를) 받았습니다.");
				break;				

		}	
	}
	
	
	private bool CheckMailPartInven(int index)
	{
		// Returns false when no item info exists for the index; otherwise the result depends only
		// on whether the user's inventory accepts that part type.
		CItemControl _cItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(EControlID.CI_START_INIT);		
		CItemInfo _cItemTmp = _cItemControl.GetItemInfo(index);
		if(_cItemTmp != null)
		{
			if(CSingleton<CClient>.Instance.GameUser.User_Info.IsInventoryPart(_cItemTmp.partType))
				return  true;
		}
		return false;
	}

	// 개인정보 ,set 사용하지 않음.
	public Dictionary<long, stMailInfo> m_dicMailList2
	{
		// Returns the same dictionary instance, so callers see and can change the live mail list.
		get{ return m_dicMailList; }
	}
	
	// 현재 확인을 하지 않은 수량
	public int m_nNewMailCount2
	{
		get{ return m_nNewMailCount; }
		// Setting this changes the unread count that SetMailList increments and OpenMailPopup
		// resets.
		set { m_nNewMailCount = value; }
	}
}
