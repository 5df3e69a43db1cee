using UnityEngine;
using System.Xml;
using GameServer;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 게임진행에 대한 퀘스트 정보를 처리하는 컨트롤.
/// 게임 클라이언트 실행 시 Xml파일을 읽어들인다.
/// </summary>
public class CQuestControl : CControl
{
    /// <summary>
    /// Quest 진행 프로세스.
    /// Key : 퀘스트 인덱스
    /// Value : 해당 퀘스트 정보
    /// </summary>
    Dictionary<int, CQuestProcess> m_dicQuestProcess = new Dictionary<int, CQuestProcess>();

    /// <summary>
    /// Quest 진행 프로세스
    /// </summary>
    public Dictionary<int, CQuestProcess> QuestProcessList { get { return m_dicQuestProcess; } }

    /// <summary>
    /// 생성자 : 컨트롤러 아이디를 부여
    /// </summary>
    public CQuestControl(EControlID a_CID, float a_fFrame) : base(a_CID, a_fFrame) { }

    /// <summary>
    /// 컨트롤러 파괴
    /// </summary>
    public override void OnDestroy()
    {

    }

    /// <summary>
    /// 초기화
    /// </summary>
    public override void Init()
    {

    }

    /// <summary>
    /// 데이터 로드
    /// </summary>
    public override void LoadFromFile()
    {    
		// The table loads from one of two sources: a streaming asset, or a downloaded encrypted
		// copy whose file name comes from the update info.
		string strFilename = "quests_table.xml";
		XmlDocument document = new XmlDocument();
		// With no resolver, external DTDs and entities are never fetched while parsing.
		document.XmlResolver = null;
		
		string path = ResourceSwitcher.StreamingAssetFilePath + strFilename;		
		if(ResourceSwitcher.Mode == ResourceSwitcher.eMode.eResources)
		{
			Stream stream = CDefine.LoadStreamingAsset(path);
			document.Load(stream);
		}
        else
        {
			// The path is rebuilt from scratch here; the StreamingAssetFilePath path above is used only for the
			// streaming asset branch.
			path = ResourceSwitcher.LocalAssetBundlePath + ResourceSwitcher.GetXmlUpdateInfo(strFilename).completeName;
			// The decryption key is a fixed prefix plus the bare file name, so renaming
			// strFilename also changes the key.
			Stream stream = new MemoryStream(CEncryptor.DecryptToByte(path, "KEY_PREFIX_PLACEHOLDER" + Path.GetFileName(strFilename)));
			document.Load(stream);
        }
		
		// Parse fully before reporting load complete, so the client sees a finished quest table.
		LoadDailyRewardTable(document);
        CSingleton<CClient>.Instance.AddControlLoadComplete();
    }
    
    /// <summary>
    /// 일일 퀘스트 보상을 구성하는 읽어들이는 함수.
    /// </summary>
    /// <param name="a_xmlDoc"></param>
    void LoadDailyRewardTable (XmlDocument a_xmlDoc)
    {
        XmlElement element = a_xmlDoc.DocumentElement;
        XmlNodeList xmlNodeList = element.ChildNodes;
        
		// One key variable is reused for every attribute read below, and each lookup reassigns it
		// first.
		string strAttrKey = string.Empty;
		
		for (int i = 0; i < xmlNodeList.Count; i++)
        {
			// Only the quests child is read; other top-level elements are skipped.
			switch (xmlNodeList[i].Name)
			{				
				// Quest 정보.
				case "quests":
				XmlNodeList xmlQuestNodeList = xmlNodeList[i].ChildNodes;
			
				XmlAttributeCollection xmlQuestAttribute = null;
				
				for (int ch = 0; ch < xmlQuestNodeList.Count; ch++)
				{
					xmlQuestAttribute = xmlQuestNodeList[ch].Attributes;
					// A row with no index or an empty index is skipped outright; every other
					// column is optional.
					strAttrKey = "인덱스";
					if(xmlQuestAttribute[strAttrKey] == null || xmlQuestAttribute[strAttrKey].Value == string.Empty)
						continue;
					
					// 하나의 퀘스트 정보 생성.
					CQuestProcess qpQuest = new CQuestProcess();
					// The reward list always exists, even when empty, so readers need no null
					// check.
					qpQuest.QuestRewardList = new List<stQuestReward>();
					// int.Parse throws FormatException on non-numeric text, and that aborts the
					// whole table load.
					qpQuest.Index = int.Parse(xmlQuestAttribute[strAttrKey].Value);
					
					strAttrKey = "타입";
					if(xmlQuestAttribute[strAttrKey] != null && xmlQuestAttribute[strAttrKey].Value != string.Empty)
						qpQuest.QuestGroup = (E_QUEST_SECTION)(byte.Parse(xmlQuestAttribute[strAttrKey].Value));
					
					strAttrKey = "Name";
					if(xmlQuestAttribute[strAttrKey] != null && xmlQuestAttribute[strAttrKey].Value != string.Empty)
						qpQuest.Name = xmlQuestAttribute[strAttrKey].Value;
					
					strAttrKey = "Info";
					if(xmlQuestAttribute[strAttrKey] != null && xmlQuestAttribute[strAttrKey].Value != string.Empty)
						qpQuest.Info = xmlQuestAttribute[strAttrKey].Value;
					
					strAttrKey = "IconFile";
					if(xmlQuestAttribute[strAttrKey] != null && xmlQuestAttribute[strAttrKey].Value != string.Empty)
						qpQuest.IconFile = xmlQuestAttribute[strAttrKey].Value;
					
					strAttrKey = "횟수제한";
					if(xmlQuestAttribute[strAttrKey] != null && xmlQuestAttribute[strAttrKey].Value != string.Empty)
						qpQuest.ClearCount = byte.Parse(xmlQuestAttribute[strAttrKey].Value);
					
					strAttrKey = "구분";
					if(xmlQuestAttribute[strAttrKey] != null && xmlQuestAttribute[strAttrKey].Value != string.Empty)
						qpQuest.QuestType = (E_QUEST_TYPE)(int.Parse(xmlQuestAttribute[strAttrKey].Value));
					
					strAttrKey = "스테이지";
					if(xmlQuestAttribute[strAttrKey] != null && xmlQuestAttribute[strAttrKey].Value != string.Empty)
						qpQuest.StageZone = int.Parse(xmlQuestAttribute[strAttrKey].Value);
					strAttrKey = "몬스터1";
					if(xmlQuestAttribute[strAttrKey] != null && xmlQuestAttribute[strAttrKey].Value != string.Empty)
						qpQuest.DetailType = int.Parse(xmlQuestAttribute[strAttrKey].Value);
					
					strAttrKey = "조건";
					if(xmlQuestAttribute[strAttrKey] != null && xmlQuestAttribute[strAttrKey].Value != string.Empty)
						qpQuest.CompleteNum = int.Parse(xmlQuestAttribute[strAttrKey].Value);
					
					strAttrKey = "상세조건1";
					if(xmlQuestAttribute[strAttrKey] != null && xmlQuestAttribute[strAttrKey].Value != string.Empty)
						qpQuest.BuyType = int.Parse(xmlQuestAttribute[strAttrKey].Value);

                    strAttrKey = "상세조건2";
                    if (xmlQuestAttribute[strAttrKey] != null && xmlQuestAttribute[strAttrKey].Value != string.Empty)
                        qpQuest.PlaceInfo = int.Parse(xmlQuestAttribute[strAttrKey].Value);
						
					strAttrKey = "선행";
					if(xmlQuestAttribute[strAttrKey] != null && xmlQuestAttribute[strAttrKey].Value != string.Empty)
						qpQuest.nSelectQuestIndex = int.Parse(xmlQuestAttribute[strAttrKey].Value);
					
					// 보상 리스트 추가.
					// 보상 골드
					strAttrKey = "골드";
					// Each reward column that is present adds one entry; the list order is the
					// order of these checks, not the order of attributes in the file.
					if(xmlQuestAttribute[strAttrKey] != null && xmlQuestAttribute[strAttrKey].Value != string.Empty)
					{
						stQuestReward reward = new stQuestReward();
						reward.Reward = E_QUEST_REWARD.gold;
						reward.RewardAmount = int.Parse(xmlQuestAttribute[strAttrKey].Value);
						qpQuest.QuestRewardList.Add(reward);
					}
					// 보상 캐시
					strAttrKey = "캐시";
					if(xmlQuestAttribute[strAttrKey] != null && xmlQuestAttribute[strAttrKey].Value != string.Empty)
					{
						stQuestReward reward = new stQuestReward();
						reward.Reward = E_QUEST_REWARD.cash;
						reward.RewardAmount = int.Parse(xmlQuestAttribute[strAttrKey].Value);
						qpQuest.QuestRewardList.Add(reward);
					}	
					// 보상 포인트
					strAttrKey = "명예포인트";
					if(xmlQuestAttribute[strAttrKey] != null && xmlQuestAttribute[strAttrKey].Value != string.Empty)
					{
						stQuestReward reward = new stQuestReward();
						reward.Reward = E_QUEST_REWARD.point;
						reward.RewardAmount = int.Parse(xmlQuestAttribute[strAttrKey].Value);
						qpQuest.QuestRewardList.Add(reward);
					}
					// 보상 가챠포인트
					strAttrKey = "일반가챠";
					if(xmlQuestAttribute[strAttrKey] != null && xmlQuestAttribute[strAttrKey].Value != string.Empty)
					{
						stQuestReward reward = new stQuestReward();
						reward.Reward = E_QUEST_REWARD.gacha_point;
						reward.RewardAmount = int.Parse(xmlQuestAttribute[strAttrKey].Value);
						qpQuest.QuestRewardList.Add(reward);
					}
					// 보상 가챠 캐시
					strAttrKey = "고급가챠";
					if(xmlQuestAttribute[strAttrKey] != null && xmlQuestAttribute[strAttrKey].Value != string.Empty)
					{
						stQuestReward reward = new stQuestReward();
						reward.Reward = E_QUEST_REWARD.gacha_cash;
						reward.RewardAmount = int.Parse(xmlQuestAttribute[strAttrKey].Value);
						qpQuest.QuestRewardList.Add(reward);
					}
					// 보상 무기
					strAttrKey = "무기코스튬";
					if(xmlQuestAttribute[strAttrKey] != null && xmlQuestAttribute[strAttrKey].Value != string.Empty)
					{
						stQuestReward reward = new stQuestReward();
						reward.Reward = E_QUEST_REWARD.costume_weapon;
						reward.RewardAmount = int.Parse(xmlQuestAttribute[strAttrKey].Value);
						qpQuest.QuestRewardList.Add(reward);
					}
					// 보상 방어구
					strAttrKey = "방어구코스튬";
					if(xmlQuestAttribute[strAttrKey] != null && xmlQuestAttribute[strAttrKey].Value != string.Empty)
					{
						stQuestReward reward = new stQuestReward();
						reward.Reward = E_QUEST_REWARD.costume_armor;
						reward.RewardAmount = int.Parse(xmlQuestAttribute[strAttrKey].Value);
						qpQuest.QuestRewardList.Add(reward);
					}
					strAttrKey = "행동력";
					if(xmlQuestAttribute[strAttrKey] != null && xmlQuestAttribute[strAttrKey].Value != string.Empty)
					{
						stQuestReward reward = new stQuestReward();
						reward.Reward = E_QUEST_REWARD.life;
						reward.RewardAmount = int.Parse(xmlQuestAttribute[strAttrKey].Value);
						qpQuest.QuestRewardList.Add(reward);
					}
					// Quest 정보리스트 등록.
					m_dicQuestProcess.Add (qpQuest.Index, qpQuest);
                 
				}
				break;				
		
				default:
				break;
			}
        }
        // Clears the parsed DOM once copied. Nulling the parameter only affects this local
        // reference.
        a_xmlDoc.RemoveAll();
		a_xmlDoc = null;
    }

    /// <summary>
    /// 업데이트
    /// </summary>
    public override void Update()
    {

    }

    /// <summary>
    /// 서버에서 받아온 진행중인 퀘스트 리스트를 클라이언트 퀘스트 리스트에 Set
    /// </summary>
    public void SetQuestProcess( CGamePacket.GS_C_QUEST_LIST _packetList)
    {
        // 현재 진행중인 Quest 갱신.
        if(_packetList.questList.array != null)
        {
            // Inner linear search is O(quests x packet entries). A packet entry whose index is not
            // in the table is ignored.
            foreach(CGamePacket.PackQuest a in _packetList.questList.array)
            {
                // 하나씩 적용.
                foreach( int index in m_dicQuestProcess.Keys )
                {
                    if(m_dicQuestProcess[index].Index == a.index.n)
                    {
                        // Values from the server overwrite the local state wholesale, including
                        // counts built up by local QuestProcess calls.
                        m_dicQuestProcess[index].ProgressNow = a.current.n;
                        m_dicQuestProcess[index].ClearedCount = a.count.n;
                        m_dicQuestProcess[index].EliminateQuest = a.active.b;
                        m_dicQuestProcess[index].SeasonInfo = a.status_time.n;
                        
                        // 클리어할 수 있는 횟수가 지난 경우.(반드시 완료상태.)
                        m_dicQuestProcess[index].QuestContinue();
                        // Leaving the key loop right away also avoids touching the dictionary mid
                        // enumeration beyond the matched entry.
                        break;
                    }
                }
            }            
        }
        
        // 선행퀘스트 연결.
        foreach( int index in m_dicQuestProcess.Keys )
        {
            // Recomputed from scratch every time, so this must run after progress is applied
            // above; earlier, it would read stale EliminateQuest and CheckOn values.
            m_dicQuestProcess[index].HasPreviousQuest = false;

            int nAccessIndex = m_dicQuestProcess[index].nSelectQuestIndex;
            if(m_dicQuestProcess[index].nSelectQuestIndex == 0)
                continue;

            // A prerequisite index missing from the table counts as satisfied, so the quest is
            // shown.
            if(m_dicQuestProcess.ContainsKey(nAccessIndex) == true)
            {
                // Blocked only while the prerequisite is neither rewarded nor claimable.
                if(m_dicQuestProcess[nAccessIndex].EliminateQuest == false && m_dicQuestProcess[nAccessIndex].CheckOn == false)
                    m_dicQuestProcess[index].HasPreviousQuest = true;
            }
        }
    }
    
    /// <summary>
    /// Quest Type에 따른 퀘스트 목록을 반환.
    /// </summary>
    public List<CQuestProcess> TypeQuestList(E_QUEST_TYPE a_eQuestType)
    {
        List<CQuestProcess> qpList = new List<CQuestProcess>();
        foreach( int index in m_dicQuestProcess.Keys )
        {
            // Quest 종류에 따른 관리.
            if(m_dicQuestProcess[index].QuestType == a_eQuestType)
            {
                // Quests already claimable are left out, so only quests still in progress come
                // back.
                if(m_dicQuestProcess[index].CheckOn == false)
                    qpList.Add(m_dicQuestProcess[index]);
            }
        }
        return qpList;
    }
    /// <summary>
    /// 특정 Type의 특정 Level에 체크하는 리스트를 반환.
    /// </summary>
    /// <param name="a_eQuestType"></param>
    /// <param name="a_nState"></param>
    /// <param name="a_nDetailType"></param>
    /// <returns></returns>
    public List<CQuestProcess> CheckQuestList(E_QUEST_TYPE a_eQuestType, int a_nState = 0, int a_nDetailType = 0)
    {
        List<CQuestProcess> qpList = new List<CQuestProcess>();
        foreach( int index in m_dicQuestProcess.Keys )
        {
            // Quest 종류에 따른 관리.
            if(m_dicQuestProcess[index].QuestType == a_eQuestType)
            {
                if(m_dicQuestProcess[index].CheckOn == false)
                {
                    // 0 in BuyType or PlaceInfo acts as a wildcard that matches any argument.
                    if(m_dicQuestProcess[index].BuyType == a_nState || m_dicQuestProcess[index].BuyType == 0)
                    {
                        if(m_dicQuestProcess[index].PlaceInfo == a_nDetailType || m_dicQuestProcess[index].PlaceInfo == 0)
                        {
                            // Quests with no clear limit (ClearCount 0) always match, even past
                            // their target.
                            if(m_dicQuestProcess[index].CompleteNum > m_dicQuestProcess[index].ProgressNow || m_dicQuestProcess[index].ClearCount == 0)
                            {
                                qpList.Add(m_dicQuestProcess[index]);
                            }
                        }
                    }
                }
            }
        }
        return qpList;
    }

    /// <summary>
    /// 서버로 퀘스트 진행도 전송.
    /// </summary>
    public void CheckQuestMessage ( E_QUEST_TYPE a_questType, int _nDnStage, int a_detailType, int _nCount)
    {
        // 보낼 것이 없으면 바로 리턴.
        if( _nCount == 0 )
            return;
        
        List<CQuestProcess> qpList = CheckQuestList(a_questType, _nDnStage,a_detailType);
        if(qpList.Count > 0)
        {
            CGameClient client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient (CNetClient.E_CLIENT.CLIENT_GAME);
            CSystemMessageControl sysMsg = (CSystemMessageControl)CSingleton<CClient>.Instance.Control(EControlID.CI_SYSTEM_MESSAGE_CONTROL);
            foreach ( CQuestProcess info in qpList )
            {       
                    // The server message goes out before the local update, one per matching quest;
                    // local progress may then be replaced by the next quest list packet.
                    client.SendC_GS_QUEST_PROCESS( info.Index, _nCount );

                    info.QuestProcess(_nCount);
                    // Exact equality works because QuestProcess clamps ProgressNow at CompleteNum,
                    // e.g. 8 + 5 with target 10 is stored as 10.
                    if(info.ProgressNow == info.CompleteNum)
                    {
                        sysMsg.Add(E_SYS_MESSAGE.questitem, 5.0f, info.Name);
                    }
            }
        }

    }
	
    /// <summary>
    /// 몬스터 처치를 체크..(단순 처치)
    /// </summary>
    public void HuntQuestMessage (int _nDnStage, int _nHuntMonster)
    {
        List<CQuestProcess> qpList = CheckQuestList(E_QUEST_TYPE.hunt_monster, _nDnStage, _nHuntMonster);        
        if(qpList.Count > 0)
        {
            CSystemMessageControl sysMsg = (CSystemMessageControl)CSingleton<CClient>.Instance.Control(EControlID.CI_SYSTEM_MESSAGE_CONTROL);
            foreach( CQuestProcess info in qpList )
            {
                // Counts kills only in progressTemp and sends nothing; it stops at the target,
                // e.g. ProgressNow 7, target 10 allows three more.
                if(info.progressTemp + info.ProgressNow < info.CompleteNum)                
                {
                    info.progressTemp++; 
                    if(info.progressTemp + info.ProgressNow == info.CompleteNum)
                    {
                        sysMsg.Add(E_SYS_MESSAGE.questitem, 5.0f, info.Name);
                    }
                }
            }
        }
    }
    
	/// <summary>
	/// 퀘스트 섹션에 해당하는 긴급 퀘스트 갑을 반환. (일일 / 주간)
	/// </summary>
    public List<CQuestProcess> GetQuestSection(E_QUEST_SECTION a_eQuestSection)
    {
        // Three passes give a fixed display order: claimable first, then in progress, then already
        // rewarded. Quests gated by a prerequisite never appear.
        List<CQuestProcess> qpSectionList = new List<CQuestProcess>();
        
        // 보상 존재..(남은 횟수는 있는데, 최대 횟수가 남은 경우.)
        foreach( int index in m_dicQuestProcess.Keys )
        {
            if(m_dicQuestProcess[index].QuestGroup == a_eQuestSection)
            if(m_dicQuestProcess[index].HasPreviousQuest == false)
            if(m_dicQuestProcess[index].CheckOn == true)
            if(m_dicQuestProcess[index].EliminateQuest == false)
            {
                qpSectionList.Add(m_dicQuestProcess[index]);
            }
        }
        
        // 진행중인 목록.
        foreach( int index in m_dicQuestProcess.Keys )
        {
            if(m_dicQuestProcess[index].QuestGroup == a_eQuestSection)
            if(m_dicQuestProcess[index].HasPreviousQuest == false)
            if(m_dicQuestProcess[index].CheckOn == false)
            if(m_dicQuestProcess[index].EliminateQuest == false)
            {
                qpSectionList.Add(m_dicQuestProcess[index]);
            }
        }

        // 모두 보상이 없는 경우, 보상받은 목록.
        foreach( int index in m_dicQuestProcess.Keys )
        {
            // The rewarded pass ignores CheckOn, so every rewarded quest falls here exactly once.
            if(m_dicQuestProcess[index].QuestGroup == a_eQuestSection)
            if(m_dicQuestProcess[index].HasPreviousQuest == false)
            if(m_dicQuestProcess[index].EliminateQuest == true)            
            {
                qpSectionList.Add(m_dicQuestProcess[index]);
            }
        }

        return qpSectionList;
    }

    /// <summary>
    /// 퀘스트 정보 갱신.
    /// 일일 출석으로 인한 정보 갱신.
    /// </summary>
    public void SetQuestClear (int _nQuestIndex, int _nProgress, byte _nReawardCount, bool _bEliminateQuest, int _nSeasonInfo)
    {
        // Quest index.
        if(m_dicQuestProcess.ContainsKey(_nQuestIndex) == true)
        {
            // Clear 횟수.
            m_dicQuestProcess[_nQuestIndex].ClearedCount = _nReawardCount;
            // 진행 수.
            m_dicQuestProcess[_nQuestIndex].ProgressNow = _nProgress;
            // SeasonInfo.
            m_dicQuestProcess[_nQuestIndex].SeasonInfo = _nSeasonInfo;

            // 삭제유무.            
            m_dicQuestProcess[_nQuestIndex].EliminateQuest = _bEliminateQuest;
        }
        
    }
    
    /// <summary>
    /// 클리어 한 긴급 퀘스트의 갯수를 반환
    /// </summary>
    public int QuestClearCount()
    {
        int nReturn = 0;
        // 보상 존재..(남은 횟수는 있는데, 최대 횟수가 남은 경우.)
        foreach( int index in m_dicQuestProcess.Keys )
        {
            // 선행 퀘스트가 없는 경우.
            if(m_dicQuestProcess[index].HasPreviousQuest == false)
            // 보상을 받을 수 있는 상태.
            if(m_dicQuestProcess[index].CheckOn == true)            
            // 체크 못한 상태.
            if(m_dicQuestProcess[index].EliminateQuest == false)
            // 긴급퀘스트.
            if(m_dicQuestProcess[index].QuestGroup != E_QUEST_SECTION.quest_weekly)
                nReturn++;
        }
        return nReturn;
    }
    
    /// <summary>
    /// Quest 보상 섹션에서 보상이 존재하는지 확인.
    /// </summary>
    /// <returns></returns>
    public bool IsRewardExistSection(E_QUEST_SECTION a_eSectionType)
    {
        // 보상 존재..(남은 횟수는 있는데, 최대 횟수가 남은 경우.)
        foreach( int index in m_dicQuestProcess.Keys )
        {
            // Same filter as the first pass of GetQuestSection; returns on the first hit.
            if(m_dicQuestProcess[index].QuestGroup == a_eSectionType)
            if(m_dicQuestProcess[index].HasPreviousQuest == false)
            if(m_dicQuestProcess[index].CheckOn == true)
            if(m_dicQuestProcess[index].EliminateQuest == false)
            {
                return true;
            }
        }
        // 섹션에 보상이 없는 경우.		
        return false;
    }
    
    /// <summary>
    /// Reset Hot Time : 개별 Quest reset.
    /// </summary>
    public void ResetQuest()
    {
        foreach( int index in m_dicQuestProcess.Keys )
        {
            m_dicQuestProcess[index].EliminateQuest = false;
            m_dicQuestProcess[index].CheckOn = false;
            m_dicQuestProcess[index].HasPreviousQuest = false;
            
            // The prerequisite link loaded from XML is kept; only the player's progress is reset.
            m_dicQuestProcess[index].SeasonInfo = 0;
            m_dicQuestProcess[index].ProgressNow = 0;
            m_dicQuestProcess[index].ClearedCount = 0;
            m_dicQuestProcess[index].progressTemp = 0;
        }
    }
}


/// <summary>
/// 하나의 Quest가 진행되는 정보 (Xml에서 읽어올 정보)
/// </summary>
public class CQuestProcess
{
    public int Index;                           // Quest Index.
    
    public E_QUEST_SECTION QuestGroup;          // Quest 	섹션.
    public string Name;                         // Quest 	이름.
    public string Info;                         // Quest 	설명정보.
    public string IconFile;                     // Quest	아이콘 파일.
    /// <summary>
    /// Byte, so a limit is at most 255; 0 means unlimited.
    /// </summary>
    public byte ClearCount;                     // 클리어 가능한 Quest.
    
    public E_QUEST_TYPE QuestType;              // Quest	타입.
    public int StageZone;                       // Quest	개별 진행 스테이지.
    public int DetailType;                      // Quest	몬스터 정보.	
    
    public int CompleteNum;                      // Quest	클리어 해야 할 목표량.
    /// <summary>
    /// Despite its comment, this is matched against the stage argument of CheckQuestList, with 0 as
    /// wildcard.
    /// </summary>
    public int BuyType;                         // Quest	최종 완료 갯수.
    /// <summary>
    /// Matched against the detail-type argument of CheckQuestList, with 0 as wildcard.
    /// </summary>
    public int PlaceInfo;                       // Quest	세부 타입.
    
    public int nSelectQuestIndex;               // Quest 선행 	Quest Index. (0이면, 단독.)    
    
    public List<stQuestReward> QuestRewardList; // Quest	보상 리스트.
    
    public int ProgressNow;                     // 현재 진행 여부.
    public int SeasonInfo;                      // Quest가 인계된 경우 체크.
    /// <summary>
    /// Local kill count held apart from ProgressNow; only HuntQuestMessage raises it and ResetQuest
    /// clears it.
    /// </summary>
    public int progressTemp = 0;                // 퀘스트 임시 체크(몬스터 처치)
    public byte ClearedCount;                   // 현재 클리어한 횟수.
    public bool EliminateQuest;                 // 주간 포함, 모드 Quest가 클리어 한 경우.
    public bool CheckOn;                        // 보상을 받을 수 있는 상태.
    public bool HasPreviousQuest;               // 선행 Quest유무.
    
    public CQuestProcess() {}
 
    /// <summary>
    /// 클리어 가능한 횟수를 모두 채운 경우 보상 가능 상태로 설정.
    /// </summary>
    public void QuestContinue()
    {
        // Quest에 여러번 참여 가능한 경우.
        if(ClearCount != 0)
        if(ClearCount == ClearedCount)
        {
            CheckOn = true;
        }
    }

    /// <summary>
    /// Quest가 진행중인 경우에 사용.
    /// </summary>
    /// <param name="_nProgress"></param>
    public void QuestProcess(int _nProgress)
    {
        ProgressNow += _nProgress;
        // Clamps at the target and counts one clear per call that reaches it; later calls at the
        // target add another clear each time.
        if(ProgressNow >= CompleteNum)
        {
            ProgressNow = CompleteNum;
            // Byte arithmetic wraps past 255 back to 0, since there is no checked context.
            ClearedCount++;
        }
    }

}
