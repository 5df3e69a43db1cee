#region EVENT
/// <summary>
/// 이벤트 데이터
/// </summary>
public class CEventInfo
{
	public int					m_iEventIndex;		// 이벤트 인덱스
	public int					m_iTalkIndex;		// 대화 인덱스
	public bool					m_bClear;			// 완료여부
	public	System.Collections.Generic.List<byte>		m_listTrigger;		// 이벤트 시작 조건ID
	public	System.Collections.Generic.Dictionary<int, CTalkInfo>		m_InfoTalk;			// 대화 정보

	public CEventInfo()
	{
		
	}


	public void reset()
	{
		m_iEventIndex = 0;
	}

	public	System.Collections.Generic.List<int>		sectionIndex;		// 선택지가 나오는 대화 인덱스
}

/// <summary>
/// 유저의 이벤트 진행 상황
/// </summary>
public class CEventProcess
{
    public struct stEventReward
    {
        public stGachaElement.e_GachaRewardType type;
        public int                              value;
    }

    public int bGroupIndex;
    public int iIndex;
    public string name;
    public E_EVENT_TYPE eventType;
    public int startValue;
    public int endType;
    public int endValue;
    public E_EVENT_END endEvent;
    public byte isRepeat;
	public System.DateTime start;
    public System.DateTime end;
    /// <summary>
    /// Stays true until SetEventData fills the object.
    /// </summary>
    public bool isEnd = true;
    public System.Collections.Generic.List<stEventReward> stReward = new System.Collections.Generic.List<stEventReward>();

    /// <summary>
    /// Rewards are appended, not replaced, so calling this twice on one object duplicates them.
    /// </summary>
    public void SetEventData(GameServer.CGamePacket.PackEvent data)
    {
        bGroupIndex = data.index.n;
        iIndex = data.detail.n;
        name = data.link.str;
        eventType = (E_EVENT_TYPE)data.btnType.n;
        startValue = data.start_last_login.n;
        endType = data.start_level.n;
        endValue = data.end_level.n;
        endEvent = (E_EVENT_END)data.start_dan.n;
        isRepeat = data.end_dan.n;
        start = data.start_time.time;
        end = data.end_time.time;
        isEnd = false;

        // Only slots with an amount above 0 become rewards. Empty slots leave no entry, so list
        // positions do not match slot numbers.
        if (data.current.n > 0)
        {
            stEventReward eventReward;

            eventReward = new stEventReward();
            eventReward.type = (stGachaElement.e_GachaRewardType)data.weekParameter.n;
            eventReward.value = data.current.n;
            stReward.Add(eventReward);
        }
        if (data.next_time.n > 0)
        {
            stEventReward eventReward;

            eventReward = new stEventReward();
            eventReward.type = (stGachaElement.e_GachaRewardType)data.isRead.n;
            eventReward.value = data.next_time.n;
            stReward.Add(eventReward);
        }
        if (data.count.n > 0)
        {
            stEventReward eventReward;

            eventReward = new stEventReward();
            eventReward.type = (stGachaElement.e_GachaRewardType)data.status.n;
            eventReward.value = data.count.n;
            stReward.Add(eventReward);
        }
    }

    // Who may receive the event item; 0 lets anyone match (GetEventItem).
    public int facebookCondition;
    public int guildCondition;
    public int charaCondition;
}
#endregion
