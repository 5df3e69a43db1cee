/*
 * Runs the result screen shown after a match. Start reports the outcome to the game server and
 * waits for the reply. NetworkMessageParser passes that reply to ProcessGS_C_PVP_GAME_RESULT or
 * ProcessGS_C_GAME_RESULT, which overwrite the local user totals, fill the result labels and store
 * the experience from before and after the match. Once FinishGoldAni arms it, UpdateExpBar replays
 * that experience change frame by frame, and Escape does nothing until the replay ends. Stage
 * results also advance quests in QuestCheck and play the reward point reveal in EffectRewardPoint.
 * The Escape presses, together with the share popups they open, lead through EH_btn_GoReward to
 * the next scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Scene component for the result screen. The packet handlers fill the fields below, and the
/// frame-driven code in Update reads them afterwards, so the handlers must finish before the bar
/// animation is armed.
/// </summary>
public class CResultUI : CUI
{
	/// <summary>
	/// Points to the most recent copy of the txt_Lv_up label made on a level step. Only one copy is
	/// held at a time: a later level step overwrites it, and DestroyCopytxtLvUp destroys whatever
	/// the field holds when its delay runs out.
	/// </summary>
	private GameObject m_oDeleteObject;

	/// <summary>
	/// True while UpdateExpBar is replaying the experience change. FinishGoldAni sets it, and it is
	/// cleared when the bar reaches its final fill.
	/// </summary>
	private bool m_bGoldAnimation = false;
	/// <summary>
	/// Set when the experience replay has finished. Update ignores Escape until then, so no popup
	/// and no scene change can start while the bar is still moving.
	/// </summary>
	private bool m_bGoldEffected = false;
	/// <summary>
	/// Despite its name, this is the moment the bar replay begins. FinishGoldAni sets it half a
	/// second ahead, and UpdateExpBar measures all elapsed time from it.
	/// </summary>
	private float m_fGoldAniFinishedTime = 0.0f;
	/// <summary>
	/// The level step UpdateExpBar reached on the previous frame. When the step number changes, the
	/// level-up label and effect run exactly once for that step.
	/// </summary>
	private int m_iExpUp = 0;
	/// <summary>
	/// Levels gained in the match, end level minus start level. Zero selects the single-level
	/// branch of UpdateExpBar.
	/// </summary>
	private int m_iLevelDifference = 0;
	/// <summary>
	/// Map index from the last stage result. ProcessGS_C_GAME_RESULT writes it before calling
	/// QuestCheck, which uses it to select quests.
	/// </summary>
	private int m_iSaveClearedMapIndex = 0;
	/// <summary>
	/// Total experience before the match. It is saved before the reply overwrites the user info,
	/// and UpdateExpBar derives the starting level and fill from it on every frame.
	/// </summary>
	private int m_iPlayerPrevExp = 0;
	/// <summary>
	/// Total experience after the match as sent by the server. It is the end point of the bar
	/// replay.
	/// </summary>
	private int m_iPlayerExp = 0;
	private bool m_bShowResultCallOnce = true; // true 현재 결과창을 한번도 열지 않았으면

	// 공유하기 팝업	-----------------------------------
	private bool m_bShowShareRewardChapterClearPopup	= false;
	/// <summary>
	/// Copied from the PvP reply. ShowShareRewardPopup clears it, so this popup opens at most once.
	/// </summary>
	private bool m_bShowShareRewardPopup				= false;	//enable reward share popup
	/// <summary>
	/// Copied from the stage reply's share flag.
	/// </summary>
	private bool m_bShareRewardMission					= false;
	/// <summary>
	/// Set by ProcessGS_C_GAME_RESULT only when the stage result gains a level. Any value other
	/// than NONE queues the level-up share popup, which resets it to NONE.
	/// </summary>
	private CUnitControl.E_SHARE_REWARD_LEVELUP_LEVEL	m_iShowShareRewardLevelupPopup;

	/// <summary>
	/// Points the UI base at the result scene name and initialises the shared client before the 2D
	/// and 3D widgets are built.
	/// </summary>
	void Awake()
	{
		m_strCurUI = CDefine.SCENE_NAME_RESULT;
				
		CSingleton<CClient>.Instance.Init();
		
		InitUI();
		Init3DUI();
	}
	
	// Use this for initialization
	void Start ()
	{	
		// Empties the queue of drop item system messages so none of them stay queued on this
		// screen.
		CSystemMessageControl	control = (CSystemMessageControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL );
		control.Clear(E_SYS_MESSAGE.dropitem);

		GameServer.CGameClient oGameClient = (GameServer.CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
		CPlayerInfo playerInfo = CSingleton<CClient>.Instance.GameUser.User_Info.GetMainPlayer();
		// The two match kinds report different figures. PvP sends only the avoid count; a stage
		// sends kills, removals, max round, score, skill box count and the pause flag.
		if ( CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp )
		{
			oGameClient.SendC_GS_PVP_GAME_RESULT(	CSingleton<CClient>.Instance.GameMode.m_nStageID,
													CSingleton<CClient>.Instance.GameMode.m_bWin,
													CSingleton<CClient>.Instance.GameMode.m_bTimeClear,
													playerInfo.m_iAvoidCount);

			// For PvP, the stage-only rows are hidden and the PvP statistic rows are shown before
			// any reply arrives.
			ActiveUI( "reward_lottery_set", false, false);
			ActiveUI( "rank_point_set", false, false);
			ActiveUI( "rank_bonus_set", false, false);
			ActiveUI( "prev_rank", false, false);
			ActiveUI( "lost_set", false, false);
			ActiveUI( "kill_set", false, false);
			ActiveUI( "hp_set", false, false);
			ActiveUI( "pvp_victory_set", true, true);
			ActiveUI( "pvp_avoid_set", true, true);
			ActiveUI( "pvp_base_set", true, true);
			ActiveUI( "pvp_rate_set", true, true);
			ActiveUI( "pvp_lose_set", true, true);
			ActiveUI( "pvp_win_set", true, true);
		}
		else
		{
			oGameClient.SendC_GS_GAME_RESULT(	CSingleton<CClient>.Instance.GameMode.m_nStageID,
												CSingleton<CClient>.Instance.GameMode.m_bWin,
												CSingleton<CClient>.Instance.GameMode.m_bTimeClear,
												playerInfo.totalKillCount,
												playerInfo.totalRemoveCount,
												playerInfo.m_ushMaxRound,
												playerInfo.m_ushResultScore,
												playerInfo.m_ushSkillOpenBox,
												CSingleton<CClient>.Instance.GameMode.m_bIsPaused);
		}
		// The waiting popup stays open until a reply handler calls EH_btn_popup_empty.
		// WaitForCloseEmpty is started with 10 at the same time.
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty( "script_const_waitting_for_reply", this );
		StartCoroutine("WaitForCloseEmpty", 10);

		// The rank and help texts start hidden. The reward point reveal and the end of the bar
		// replay switch them on.
		ActiveUI( "result_rank", false, true);
		ActiveUI( "txt_help", false, true);
	}
	
	// Update is called once per frame
	void Update ()
	{
		CSingleton<CClient>.Instance.Update();
		
		UpdateUI();
		UpdateExpBar();

		// Escape is accepted from the keyboard key or from the CInput flag.
		if ( UnityEngine.Input.GetKeyDown(KeyCode.Escape) || CSingleton<CInput>.Instance.m_bEscape == true)
		{
			// Each press handles one step in a fixed priority: PvP share, then chapter clear, then
			// level-up, then leaving. Any popup sets m_bShowResultCallOnce to false, so after a
			// popup Escape can still open the remaining popups but no longer leaves the screen;
			// leaving then happens through a popup's continue or share handling.
			if ( m_bGoldAnimation == false && m_bGoldEffected == true)
			{
				if ( m_bShowShareRewardPopup == true )
				{
					ShowShareRewardPopup();
				}
				else if ( m_bShowShareRewardChapterClearPopup == true )
				{
					ShowShareRewardChapterClearPopup();
				}
				else if ( m_iShowShareRewardLevelupPopup != CUnitControl.E_SHARE_REWARD_LEVELUP_LEVEL.NONE )
				{
					ShowShareRewardLevelupPopup();
				}
				else if ( m_bShowResultCallOnce == true )
				{
					EH_btn_GoReward();
				}
			}
		}
	}

	/// <summary>
	/// Plays the button sound only when the sound option is on, then shows the reward gold widget.
	/// </summary>
	public void FinishRankAni()
	{
		COptionControl option = (COptionControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_OPTION_CONTROL );
		if (option.ESound == COptionControl.E_SOUND.SOUND_ON)
		{
			CSoundControl soundControl = (CSoundControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_SOUND_CONTROL );
			soundControl.Play("ui_button4", 1.1f);
		}
		ActiveUI( "reward_gold", true, false, 0.8f );
	}
	
	/// <summary>
	/// Arms the bar replay. UpdateExpBar stays idle until half a second after this call.
	/// </summary>
	public void FinishGoldAni()
	{
		m_fGoldAniFinishedTime = Time.time + 0.5f;
		m_bGoldAnimation = true;
	}
	
	/// <summary>
	/// Only the two result replies are handled here; any other sub-packet is ignored. The packet is
	/// cast with as, so a packet of a different type would reach the handler as null.
	/// </summary>
	public override void NetworkMessageParser(GameServer.CGamePacket.SUB sub, NetworkLibrary.Packet.PKS_PACKET packet)
	{
		switch ( sub )
		{
		case GameServer.CGamePacket.SUB.GS_C_PVP_GAME_RESULT:
			ProcessGS_C_PVP_GAME_RESULT( packet as GameServer.CGamePacket.GS_C_PVP_GAME_RESULT );
			break;
		case GameServer.CGamePacket.SUB.GS_C_GAME_RESULT:
			ProcessGS_C_GAME_RESULT( packet as GameServer.CGamePacket.GS_C_GAME_RESULT );
			break;
		}
	}
	
	void ProcessGS_C_PVP_GAME_RESULT(GameServer.CGamePacket.GS_C_PVP_GAME_RESULT rev)
	{
		EH_btn_popup_empty();		// 잠시 대기 팝업 취소

		CDefine.DebugLog("GS_C_PVP_GAME_RESULT error:----------------------------------------" + (CommonNet.ErrorNum)rev.sError);
		// On a non-zero error the handler returns after closing the wait popup. The user totals,
		// labels and stored experience are then left unchanged.
		if ( rev.sError != 0 )
		{
			return;
		}

		COptionControl	optionControl = (COptionControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_OPTION_CONTROL );
		CUserInfo oUserInfo = CSingleton<CClient>.Instance.GameUser.User_Info;

		// This must be read before the reply overwrites oUserInfo.Exp, because the bar replay
		// starts from it.
		int iSavePrevExp = oUserInfo.Exp;

		if (optionControl.ESound == COptionControl.E_SOUND.SOUND_ON)
		{
			CSoundControl soundControl = (CSoundControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_SOUND_CONTROL );
			soundControl.Play("ui_button4", 1.3f);
		}

		// The reply carries running totals, so each value replaces the local one instead of being
		// added to it.
		oUserInfo.Exp	= rev.m_iTotalExp.n;
		oUserInfo.Gold	= rev.m_iTotalGold.n;
		oUserInfo.Point		= rev.m_iKeyPoint.n;
		oUserInfo.m_iCharacterId= rev.m_iCharacterId.n;
		oUserInfo.m_iMatchDraw	= rev.m_iTotalMatchDraw.n;
		oUserInfo.WinCount	= rev.m_iTotalMatchWin.n;
		oUserInfo.LoseCount	= rev.m_iTotalMatchLose.n;
		oUserInfo.Rating	= rev.m_iTotalMatchRate.n;

		// Queues the PvP share popup for the next Escape press.
		m_bShowShareRewardPopup	= rev.m_IsShareReward.b;

		// The displayed total is a base of 20, plus a win bonus, plus 10 for each reward kill.
		int iRatingPoint = 20;

		// A win adds 70 and shows the win row. A non-win with m_IsAvoid set is shown as a loss and
		// adds 0. Anything else is shown as a draw and adds 30.
		int iWinPoint=0;
		if ( rev.is_win.b )
		{
			iWinPoint = 70;

			// 승리시.
			ActiveUI( "result_pvp_draw", false, false);
			ActiveUI( "result_pvp_lose", false, false);
			ActiveUI( "result_pvp_win", true, false );
		}
		else if ( rev.m_IsAvoid.b )
		{	
			// 패배시.
			ActiveUI( "result_pvp_draw", false, false);
			ActiveUI( "result_pvp_win", false, false );
			ActiveUI( "result_pvp_lose", true, false);
		}
		else
		{	
			// 무승부시.
			iWinPoint = 30;
			ActiveUI( "result_pvp_lose", false, false);
			ActiveUI( "result_pvp_win", false, false );
			ActiveUI( "result_pvp_draw", true, false);	
		}					
		// For example, a win with 3 reward kills shows 20 + 70 + 10 × 3 = 120.
		EditUILabelText( "number_total_point", InsertComma( (iRatingPoint + iWinPoint + (10 * (rev.reward_killcount.n) * (1))).ToString()), null );
		EditUILabelText( "number_pvp_victory", InsertComma(iWinPoint.ToString()), null );
		EditUILabelText( "number_pvp_avoid", rev.reward_killcount.n + " X " + InsertComma(10.ToString()), null );
		EditUILabelText( "number_pvp_base", InsertComma(iRatingPoint.ToString()), null );
		EditUILabelText( "number_reward_gold", InsertComma(rev.reward_gold.n.ToString()), null );
		EditUILabelText( "number_reward_exp", InsertComma(rev.reward_xp.n.ToString()), null );

		EditUILabelText( "reward_gold_num", InsertComma(rev.reward_gold.n.ToString()), null );
		// The win rate is an integer percentage over wins plus losses only; draws are not counted.
		// For example, 7 wins and 3 losses show 70 %. With no wins and no losses the localized
		// none text is shown, which also avoids dividing by zero.
		EditUILabelText( "number_pvp_rate", (( oUserInfo.WinCount + oUserInfo.LoseCount) > 0) ? InsertComma((((100 * (oUserInfo.WinCount)) / (oUserInfo.WinCount + oUserInfo.LoseCount))).ToString())+" %" :  CLocalization.Get( "script_const_none" ), null );
		EditUILabelText( "number_pvp_lose", InsertComma(oUserInfo.LoseCount.ToString()), null );
		EditUILabelText( "number_pvp_win", InsertComma(oUserInfo.WinCount.ToString()), null );	
		// Each event bonus row appears only when its bonus is greater than zero.
		if ( rev.m_iEventUserGold.n > 0 )
		{	// 이벤트 골드
			EditUILabelText( "number_event_gold", InsertComma(rev.m_iEventUserGold.n.ToString()), null );
			ActiveUI( "event_gold_set", true, false );
		}
		else
		{
			ActiveUI( "event_gold_set", false, false );
		}
		
		if (rev.m_iEventUserExp.n > 0)
		{	// 이벤트 경험치
			EditUILabelText("number_event_exp", InsertComma(rev.m_iEventUserExp.n.ToString()), null );
			ActiveUI( "event_exp_set", true, false );
		}
		else
		{
			ActiveUI( "event_exp_set", false, false );
		}
		
		CUnitControl	unit 					= (CUnitControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_UNIT_CONTROL );

		EditUILabelText("txt_Lv", "Lv. " + unit.ExpToLevel(iSavePrevExp).ToString(), null );

		// The starting fill comes from the start level, the experience already earned inside that
		// level and the experience that level needs. The label keeps one decimal by flooring: a
		// fill of 0.4567 becomes floor(456.7) = 456, shown as 45.6%.
		int prevLevelStart = unit.ExpToLevel(iSavePrevExp);
		int prevLevelExp = unit.LevelToGainExp(iSavePrevExp);
		int prevLevelNextExp = unit.LevelNeedExp(prevLevelStart);
		float prevLevelAmount = CDefine.CalPercent(prevLevelNextExp, prevLevelExp);
		
		EditUILabelText( "txt_exp_num", (Mathf.Floor(prevLevelAmount * 1000) / 10).ToString() + "%", null );
		EditUISpriteFillAmount( "uisprite_exp_bar", prevLevelAmount);
		
		int endLevelStart		= unit.ExpToLevel(oUserInfo.Exp);
		int endLevelExp			= unit.LevelToGainExp(oUserInfo.Exp);
		int endLevelNextExp		= unit.LevelNeedExp(endLevelStart);
		float endLevelAmount	= CDefine.CalPercent(endLevelNextExp, endLevelExp);
		
		// If a level was gained, the next-level bar is filled completely. Otherwise it previews
		// the final fill inside the same level.
		if ( prevLevelStart < endLevelStart )
		{
			EditUISpriteFillAmount( "uisprite_next_exp_bar", 1.0f );
		}
		else
		{
			EditUISpriteFillAmount( "uisprite_next_exp_bar", endLevelAmount );
		}

		// UpdateExpBar replays the change using only this difference and the two experience totals
		// below.
		m_iLevelDifference = endLevelStart - prevLevelStart;
		
		m_iPlayerPrevExp= iSavePrevExp;
		m_iPlayerExp	= oUserInfo.Exp;
		
		CQuestControl qc = (CQuestControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_QUEST_CONTROL );
		CFileControl fc = (CFileControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_FILE_CONTROL );

		// Marks user info for saving and writes the file. After that the pvp_win quest is reported
		// with 1 for a win, 2 for an avoid result and 0 otherwise.
		CSingleton<CGlobalUI>.Instance.m_bSaveUserInfo = true;
		fc.SaveFile();

		// 대전 체크.
		qc.CheckQuestMessage( E_QUEST_TYPE.pvp_win, rev.is_win.b ? 1 : ( rev.m_IsAvoid.b ? 2 : 0 ), 0, 1 );
	}
	
	void ProcessGS_C_GAME_RESULT(GameServer.CGamePacket.GS_C_GAME_RESULT rev)
	{
		EH_btn_popup_empty();		// 잠시 대기 팝업 취소

		CDefine.DebugLog("GS_C_GAME_RESULT error:----------------------------------------" + (CommonNet.ErrorNum)rev.sError);
		if ( rev.sError != 0 )
		{
			return;
		}
		
		CUserInfo oUserInfo = CSingleton<CClient>.Instance.GameUser.User_Info;
		
		// The previous rank is read before UpdateClearMapInfo replaces the clear record, so the
		// checks below compare the old rank with the new one.
		CUnitControl.e_Rank ePrevRank = oUserInfo.GetClearMapRank(rev.clearMap.idx.n);
		
		// Saved before the reply overwrites the total, because the bar replay starts from it.
		int iSavePrevExp = oUserInfo.Exp;
		
		oUserInfo.Exp	= rev.m_iTotalExp.n;
		oUserInfo.m_iKeyCount	= rev.m_iKeyCount.n;
		oUserInfo.Gold	= rev.m_iTotalGold.n;
		oUserInfo.Point		= rev.m_iPoint.n;
		
		CMapControl map = (CMapControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_MAP_CONTROL );
		stMapInfo oMapInfo = map.GetMapInfo(rev.clearMap.idx.n);
		
		// 클리어 정보 갱신
		stClearMapInfo stClearMapInfo = new stClearMapInfo();
		stClearMapInfo.m_ushCardSlot		= rev.m_stMap.m_ushCardSlot.n;
		stClearMapInfo.m_iMapIdx			= rev.clearMap.idx.n;
		stClearMapInfo.m_ushDifficult		= rev.m_stMap.m_ushDifficult.n;
		stClearMapInfo.m_iClearMapReward	= rev.clearMap.full.n;
		// The stored rank comes from clearMap.star. The rank sprite and QuestCheck below use
		// rev.score instead.
		stClearMapInfo.m_eRank				= (CUnitControl.e_Rank)rev.clearMap.star.n;
		stClearMapInfo.m_fClearTime			= rev.clearMap.time.time;
		// m_bFail is set for any rank at C or above, and the chapter clear test below relies on
		// it.
		if ( stClearMapInfo.m_eRank >= CUnitControl.e_Rank.C )
		{
			stClearMapInfo.m_bFail = true;
		}
		oUserInfo.UpdateClearMapInfo(stClearMapInfo);
		
		// 구역 마지막에 있는 스테이지 인데, 이전에 C랭크 이상 달성 하지 못한적이 있고 이제 달성했다.
		if ( map.IsZoneLastStage(rev.clearMap.idx.n) && ePrevRank < CUnitControl.e_Rank.C && stClearMapInfo.m_bFail == true )
		{
			// Reached only when the zone's last stage goes from below C to C or better. It raises
			// the global chapter check and queues the chapter share popup.
			CSingleton<CGlobalUI>.Instance.m_bChapterClearCheck = true;
			m_bShowShareRewardChapterClearPopup = true;
		}

		// Must be set before QuestCheck runs, because QuestCheck selects its quests by this index.
		m_iSaveClearedMapIndex = stClearMapInfo.m_iMapIdx;
		
		//팝업 노출 여부 선택
		m_bShareRewardMission				= rev.m_IsShareReward.b;
		
		// For a normal map, selection moves to the next stage number when a clear record exists
		// under that key. Otherwise it resets to 0.
		if ( oMapInfo.en_MapType == stMapInfo.e_Type.normal )
		{	// 캠페인에서만 보물 아닌 노말에서만
			if ( CSingleton<CClient>.Instance.GameUser.User_Info.ClearMapInfos.ContainsKey( oMapInfo.us_StageNum + 1 ) == true )
			{
				CSingleton<CClient>.Instance.GameMode.m_iMapInfoSelect = oMapInfo.us_StageNum + 1;
			}
			else
			{
				CSingleton<CClient>.Instance.GameMode.m_iMapInfoSelect = 0;
			}
		}
		
		// A survival result raises the survival rank refresh flag and writes the file.
		if ( oMapInfo.en_MapType == stMapInfo.e_Type.survival )
		{
			CSingleton<CGlobalUI>.Instance.m_bUpdateSurvivalRankFlag = true;
			
			CFileControl fc = (CFileControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
			fc.SaveFile();
		}
		
		// The total adds mission score, bonus score and reward keys; for example 300 + 50 + 2
		// shows 352.
		EditUILabelText("number_total_point", InsertComma(( rev.m_iMissionScore.n + rev.m_iBonusScore.n + rev.m_iRewardKey.n).ToString()), null );
		EditUILabelText("number_rank_point", InsertComma( rev.m_iMissionScore.n.ToString() ), null );
		EditUILabelText("number_rank_bonus", InsertComma( rev.m_iBonusScore.n.ToString() ), null );
		// The kill row shows the assist count, and the lost row shows the fall count.
		EditUILabelText("number_kill", InsertComma( rev.m_iAssistCount.n.ToString() ), null );
		EditUILabelText("number_lost", InsertComma( rev.m_iFallCount.n.ToString() ), null );
		EditUILabelText("number_reward_lottery", InsertComma( rev.clearMap.full.n.ToString() ), null );
		EditUILabelText("number_reward_gold", InsertComma( rev.m_iReward.n.ToString() ), null );
		EditUILabelText("number_reward_exp", InsertComma( rev.xp.n.ToString() ), null );

		EditUILabelText("reward_gold_num", InsertComma( rev.m_iReward.n.ToString() ), null );

		if ( oMapInfo.en_MapType == stMapInfo.e_Type.survival )
		{
			// Survival shows the round reached over the map's end round, for example "7 / 10".
			EditUILabelText("number_step_clear", InsertComma( rev.m_iMaxRound.n.ToString()) + " / " + InsertComma(oMapInfo.m_iEndRound.ToString()), null );
			ActiveUI("step_clear_set", true, false);
		}
		else
		{
			ActiveUI("step_clear_set", false, false);
		}
		
		// The HP row is the max aggro count as an integer percentage of the starting count; 30 out
		// of 40 shows 75 %. It is shown only when the start is above zero, so no division by zero
		// occurs.
		if ( rev.m_ushStartAggroCount.n > 0 )
		{
			EditUILabelText("number_hp", InsertComma( (rev.m_ushMaxAggroCount.n * 100 / rev.m_ushStartAggroCount.n).ToString() ) + " %", null );
			ActiveUI( "hp_set", true, false);
		}
		else
		{
			ActiveUI( "hp_set", false, false);
		}
		if ( rev.m_iRewardKey.n > 0 )
		{
			EditUILabelText("number_mission_bonus", InsertComma( rev.m_iRewardKey.n.ToString() ), null );
			ActiveUI("mission_bonus_set", true, false);
		}
		else
		{
			ActiveUI("mission_bonus_set", false, false);
		}
		
		if ( rev.m_iEventUserGold.n > 0 )
		{	// 이벤트 골드
			EditUILabelText("number_event_gold", InsertComma(rev.m_iEventUserGold.n.ToString()), null );
			ActiveUI("event_gold_set", true, false);
		}
		else
		{
			ActiveUI("event_gold_set", false, false);
		}
		
		if ( rev.m_iEventUserExp.n > 0 )
		{	// 이벤트 경험치
			EditUILabelText("number_event_exp", InsertComma(rev.m_iEventUserExp.n.ToString()), null );
			ActiveUI("event_exp_set", true, false);
		}
		else
		{
			ActiveUI("event_exp_set", false, false);
		}
		
		// prev
		if ( ePrevRank > 0 )
		{
			// The previous rank row appears only for a rank value above zero. Rank S uses the A+
			// sprite and SS uses the S sprite; a rank outside the listed cases leaves the sprite
			// as it was.
			ActiveUI("prev_rank_set", true, false );
			
			switch (ePrevRank)
			{
			case CUnitControl.e_Rank.F:
				EditUISprite( "prev_rank", "result_rank_F");
				break;
			case CUnitControl.e_Rank.E:
				EditUISprite( "prev_rank", "result_rank_E");
				break;
			case CUnitControl.e_Rank.D:
				EditUISprite( "prev_rank", "result_rank_D");
				break;
			case CUnitControl.e_Rank.C:
				EditUISprite( "prev_rank", "result_rank_C");
				break;
			case CUnitControl.e_Rank.B:
				EditUISprite( "prev_rank", "result_rank_B");
				break;
			case CUnitControl.e_Rank.A:
				EditUISprite( "prev_rank", "result_rank_A");
				break;
			case CUnitControl.e_Rank.S:
				EditUISprite( "prev_rank", "result_rank_A+");
				break;
			case CUnitControl.e_Rank.SS:
				EditUISprite( "prev_rank", "result_rank_S");
				break;
			}
		}
		
		// now
		switch ( (CUnitControl.e_Rank)rev.score.n )
		{
		// The current rank uses the same sprite mapping, taken from rev.score.
		case CUnitControl.e_Rank.F:
			EditUISprite( "result_rank", "result_rank_F");	// F
			break;
		case CUnitControl.e_Rank.E:
			EditUISprite( "result_rank", "result_rank_E");	// E
			break;
		case CUnitControl.e_Rank.D:
			EditUISprite( "result_rank", "result_rank_D");	// D
			break;
		case CUnitControl.e_Rank.C:
			EditUISprite( "result_rank", "result_rank_C");	// C
			break;
		case CUnitControl.e_Rank.B:
			EditUISprite( "result_rank", "result_rank_B");	// B
			break;
		case CUnitControl.e_Rank.A:
			EditUISprite( "result_rank", "result_rank_A");	// A
			break;
		case CUnitControl.e_Rank.S:
			EditUISprite( "result_rank", "result_rank_A+");	// A+
			break;
		case CUnitControl.e_Rank.SS:
			EditUISprite( "result_rank", "result_rank_S");	// S
			break;
		}

		// Runs before the bar values are computed. It also clears the battle's defeated monster
		// tally.
		QuestCheck((CUnitControl.e_Rank)rev.score.n);
		
		CUnitControl	unit 					= (CUnitControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_UNIT_CONTROL);
		
		EditUILabelText("txt_Lv", "Lv. " + unit.ExpToLevel(iSavePrevExp).ToString(), null );
	
		// Same start and end derivation as the PvP handler.
		int prevLevelStart		= unit.ExpToLevel(iSavePrevExp);
		int prevLevelExp		= unit.LevelToGainExp(iSavePrevExp);
		int prevLevelNextExp	= unit.LevelNeedExp(prevLevelStart);
		float prevLevelAmount	= CDefine.CalPercent(prevLevelNextExp,prevLevelExp);
		
		EditUILabelText("txt_exp_num", (Mathf.Floor(prevLevelAmount * 1000) / 10).ToString() + "%", null );
		EditUISpriteFillAmount("uisprite_exp_bar", prevLevelAmount );
		
		int endLevelStart		= unit.ExpToLevel(oUserInfo.Exp);
		int endLevelExp			= unit.LevelToGainExp(oUserInfo.Exp);
		int endLevelNextExp		= unit.LevelNeedExp(endLevelStart);
		float endLevelAmount	= CDefine.CalPercent(endLevelNextExp,endLevelExp);
		
		if ( prevLevelStart < endLevelStart )
		{
			// Only a level gain asks the unit control for the level-up share state of the new
			// level. Without a gain the field keeps its earlier value.
			EditUISpriteFillAmount("uisprite_next_exp_bar", 1.0f );

			// 레벨업 보상 지급 여부.
			m_iShowShareRewardLevelupPopup = unit.GetShareRewardLevelup(endLevelStart);
		}
		else
		{
			EditUISpriteFillAmount("uisprite_next_exp_bar",endLevelAmount);
		}
		m_iLevelDifference = endLevelStart - prevLevelStart;

		m_iPlayerPrevExp= iSavePrevExp;
		m_iPlayerExp	= oUserInfo.Exp;

		// Reward points are star − 3. The previous share is (previous rank value − 3) when the
		// previous rank is at least D, otherwise 0. prevPoint subtracts clearMap.full, and
		// lastPoint subtracts the previous share. Example: star 5, full 1 and a previous rank of
		// value 4 give 2, 1 and 1. EffectRewardPoint(2, 1, 1) then shows point 1 at once with its
		// consumed mark and reveals point 2 after 0.6 seconds.
		int rewardPoint	= rev.clearMap.star.n - 3;
		int chkPrevRank = 0;
		if( ePrevRank >= CUnitControl.e_Rank.D )
		{
			chkPrevRank = ((int)ePrevRank - 3);
		}

		int prevPoint	= rewardPoint - rev.clearMap.full.n;
		int lastPoint	= rewardPoint - chkPrevRank;
		
		EffectRewardPoint( rewardPoint, prevPoint, lastPoint );

		// When the played stage is the cleared map and its rank rose from below C to C or better,
		// the mission clear flag is raised and the file is saved.
		if (	CSingleton<CClient>.Instance.GameMode.m_nStageID == stClearMapInfo.m_iMapIdx &&
				( ePrevRank < CUnitControl.e_Rank.C) &&
				stClearMapInfo.m_eRank >= CUnitControl.e_Rank.C )
		{
			CSingleton<CGlobalUI>.Instance.m_bMissionClearCheck = true;

			CFileControl fc = (CFileControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
			fc.SaveFile();
		}
	}

	/// <summary>
	/// 보상점수 연출.
	/// </summary>
	/// <param name="iRank"></param>
	/// <param name="iPrevPoint"></param>
	/// <param name="iLastPoint"></param>
	private void EffectRewardPoint( int iRank, int iPrevPoint, int iLastPoint )
	{
		// A value of zero or less has no points to reveal, so the sound plays and the rank is
		// shown at once.
		if ( iRank <= 0)
		{	// 0이하
			COptionControl optionControl = (COptionControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_OPTION_CONTROL );
			if (optionControl.ESound == COptionControl.E_SOUND.SOUND_ON)
			{
				CSoundControl soundControl = (CSoundControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_SOUND_CONTROL );
				soundControl.Play("ui_button4", 0.3f);
			}
			
			ActiveUI("result_rank",true,true);
		}
		else if (iRank > 0)
		{	// 0이상
			// prev_rank starts with the C sprite. Each delayed reveal below replaces it with the
			// next higher sprite.
			EditUISprite( "prev_rank", "result_rank_C");

			// Points 1 to iRank − iLastPoint were held before the match and are shown straight
			// away. The first iPrevPoint of them also get their consumed mark.
			for ( int i=1; i<=(iRank-iLastPoint); ++i )
			{
				ActiveUI( "lottery_point_0"+ i.ToString(), true, true);
				if ( i <= iPrevPoint)
				{
					ActiveUI( "lottery_point_consume_0"+ i.ToString(), true, true);
				}

				// Searches child components, including inactive ones, and gives every colour and
				// scale tween a delay of 0.1 seconds.
				Component[] uis = GetUI( "lottery_point_0"+ i.ToString() ).GetComponentsInChildren<Component>(true);
				for(int j=0 ; j < uis.Length ; ++j )
				{
					// The check compares exact types, so classes derived from TweenColor or
					// TweenScale are not matched.
					Type _type = uis[j].GetType();
					if ( _type == typeof(TweenColor) || _type == typeof(TweenScale) )
					{
						UITweener _comp = (UITweener)uis[j];
						_comp.delay = 0.1f;
					}
				}
			}

			// The iLastPoint newly gained points are revealed one at a time. Point 1 appears at
			// once with a sound. Points 2 to 5 come from coroutines after 0.3 × i seconds (0.6,
			// 0.9, 1.2 and 1.5), raising prev_rank to B, A, A+ and S. A number above 5 matches no
			// case.
			for ( int i=(iRank-iLastPoint+1); i<=iRank; ++i )
			{
				switch ( i )
				{
					case 1:
						ActiveUI( "lottery_point_01", true, true);
						PlayRewardPointSound();
						break;
					case 2:
						StartCoroutine(FinishedRewardPointEffect( 0.3f*i, "lottery_point_02", "result_rank_B"));
						break;
					case 3:
						StartCoroutine(FinishedRewardPointEffect( 0.3f*i, "lottery_point_03", "result_rank_A"));
						break;
					case 4:
						StartCoroutine(FinishedRewardPointEffect( 0.3f*i, "lottery_point_04", "result_rank_A+"));
						break;
					case 5:
						StartCoroutine(FinishedRewardPointEffect( 0.3f*i, "lottery_point_05", "result_rank_S"));
						break;
				}
			}
			
			// The last point's TweenScale names FinishedRewardPointEffect as its finish callback.
			// That resolves to the parameterless overload, which plays the sound and shows
			// result_rank. GetUI must find this point with a TweenScale on it.
			TweenScale ts = GetUI( "lottery_point_0"+ iRank.ToString() ).GetComponent<TweenScale>();
			ts.callWhenFinished = "FinishedRewardPointEffect";
		}
	}

	/// <summary>
	/// Plays the point sound only when the sound option is on.
	/// </summary>
	private void PlayRewardPointSound()
	{
		COptionControl optionControl = (COptionControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_OPTION_CONTROL );
		if (optionControl.ESound == COptionControl.E_SOUND.SOUND_ON)
		{
			CSoundControl soundControl = (CSoundControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_SOUND_CONTROL );
			soundControl.Play("ui_button4", 0f);
		}
	}

	/// <summary>
	/// Parameterless overload, reached by name from the tween's finish callback. The coroutine
	/// overload below has a different signature.
	/// </summary>
	private void FinishedRewardPointEffect()
	{
		COptionControl optionControl = (COptionControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_OPTION_CONTROL );
		if (optionControl.ESound == COptionControl.E_SOUND.SOUND_ON)
		{
			CSoundControl soundControl = (CSoundControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_SOUND_CONTROL );
			soundControl.Play("ui_button4", 0.3f);
		}

		ActiveUI("result_rank",true,true);
	}

	/// <summary>
	/// Waits, then raises the prev_rank sprite, shows the given point and plays its sound.
	/// </summary>
	IEnumerator FinishedRewardPointEffect(float fTime, string uiPointName, string uiRankName )
	{
		yield return new WaitForSeconds(fTime);
		
		EditUISprite( "prev_rank", uiRankName);
		ActiveUI( uiPointName, true, true);
		PlayRewardPointSound();
	}
	
	/// <summary>
	/// Runs every frame, but does nothing until FinishGoldAni has armed it and its half-second lead
	/// has passed. Both levels are derived again from the stored totals on each frame.
	/// </summary>
	void UpdateExpBar()
	{
		if (!m_bGoldAnimation)
			return;
		if (Time.time < m_fGoldAniFinishedTime)
			return;
	
		CUnitControl	unit 					= (CUnitControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_UNIT_CONTROL);

		int prevLevelStart		= unit.ExpToLevel(m_iPlayerPrevExp);
		int prevLevelExp		= unit.LevelToGainExp(m_iPlayerPrevExp);
		int prevLevelNextExp	= unit.LevelNeedExp(prevLevelStart);
		float prevLevelAmount	= CDefine.CalPercent(prevLevelNextExp,prevLevelExp);

		int endLevelStart		= unit.ExpToLevel(m_iPlayerExp);
		int endLevelExp			= unit.LevelToGainExp(m_iPlayerExp);
		int endLevelNextExp		= unit.LevelNeedExp(endLevelStart);
		float endLevelAmount	= CDefine.CalPercent(endLevelNextExp,endLevelExp);
		
		// Within a single level, the experience is interpolated between the start and end values
		// and then turned back into a fill of that same level.
		if ( m_iLevelDifference == 0 )
		{
			float upAmount	= CDefine.CalPercent( (endLevelAmount - prevLevelAmount), (Time.time - m_fGoldAniFinishedTime));
			// For example, starting at 200, ending at 600, with upAmount 0.5: (600 − 200) × 0.5 +
			// 200 = 400.
			int LevelUpExp	= (int)((endLevelExp - prevLevelExp) * upAmount) + prevLevelExp;
			float LevelUp	= CDefine.CalPercent(prevLevelNextExp,LevelUpExp);
			EditUILabelText( "txt_exp_num", (Mathf.Floor(LevelUp * 1000) / 10).ToString() + "%", null );
			EditUISpriteFillAmount( "uisprite_exp_bar", LevelUp);
			
			// Finishing clears the replay flag, sets UITweener.m_bAllPass, puts Time.timeScale
			// back to 1, shows the help text and sets m_bGoldEffected, which lets Update start
			// handling Escape.
			if ( 1.0f <= upAmount)
			{
				m_bGoldAnimation		= false;
				UITweener.m_bAllPass	= true;
				Time.timeScale			= 1.0f;

				ActiveUI("txt_help",true,true);

				m_bGoldEffected	= true;
			}
		}
		else
		{
			// The elapsed time is offset by prevLevelAmount (the starting fill) and rounded by
			// FloorPoint into UpTime, which is the level step the replay has reached.
			float UpTime	= CDefine.FloorPoint((Time.time + prevLevelAmount -m_fGoldAniFinishedTime), 0 );
			int iUpTime		= (int)UpTime;
			// On each new step, the level label shows the start level plus UpTime with an impact
			// effect. On the first frame both the stored step and the current step are 0, so
			// nothing is spawned.
			if (m_iExpUp != iUpTime)
			{
				EditUILabelText( "txt_Lv", "Lv. " + ((byte)(prevLevelStart + UpTime)).ToString(), null );
				AddImpactUI("txt_Lv", 0, 0.8f, true, false);
				// The level-up prefab is placed under Anchor, copying Anchor's local transform.
				// DestroyCopytxtLvUp removes it two seconds later.
				GameObject oCopyValue = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_equipment_levelup"));
				oCopyValue.transform.parent = GetUI("Anchor").gameObject.transform;
				oCopyValue.transform.localPosition = GetUI("Anchor").gameObject.transform.localPosition;
				oCopyValue.transform.localRotation = GetUI("Anchor").gameObject.transform.localRotation;
				oCopyValue.transform.localScale = GetUI("Anchor").gameObject.transform.localScale;
				oCopyValue.SetActive(true);
				StartCoroutine( DestroyCopytxtLvUp( 2f, oCopyValue ) );

				Component pObject = GetUI("txt_Lv_up");
				if ( pObject != null )
				{
					m_oDeleteObject = UnityEngine.Object.Instantiate(pObject.gameObject) as GameObject;
					m_oDeleteObject.transform.parent = pObject.gameObject.transform.parent;
					m_oDeleteObject.transform.localPosition = pObject.gameObject.transform.localPosition;
					m_oDeleteObject.transform.localRotation = pObject.gameObject.transform.localRotation;
					m_oDeleteObject.transform.localScale = pObject.gameObject.transform.localScale;
					m_oDeleteObject.SetActive(true);
				}
			}
			
			// Once the step reaches the level difference, the final level fills from empty towards
			// endLevelAmount, using the same finishing rules as the single-level branch.
			if (m_iLevelDifference <= (int)UpTime )
			{
				float upAmount	= CDefine.CalPercent( endLevelAmount, (Time.time + prevLevelAmount -m_fGoldAniFinishedTime - UpTime));
				int LevelUpExp	= (int)(endLevelExp * upAmount);
				float LevelUp	= CDefine.CalPercent(endLevelNextExp,LevelUpExp);
				EditUILabelText( "txt_exp_num", (Mathf.Floor(LevelUp * 1000) / 10).ToString() + "%", null );
				EditUISpriteFillAmount( "uisprite_exp_bar", LevelUp);
				EditUISpriteFillAmount( "uisprite_next_exp_bar", endLevelAmount);
				
				if ( 1.0f <= upAmount)
				{
					m_bGoldAnimation		= false;
					UITweener.m_bAllPass	= true;
					Time.timeScale			= 1.0f;

					ActiveUI("txt_help",true,true);

					m_bGoldEffected			= true;
				}
			}
			else
			{
				// Step 0 fills the rest of the starting level. For example, starting at 700 of
				// 1000 with upAmount 0.5 gives 700 + 300 × 0.5 = 850.
				if ( 0 == (int)UpTime )
				{
					float upAmount	= CDefine.CalPercent(1.0f, (Time.time + prevLevelAmount -m_fGoldAniFinishedTime));
					int LevelUpExp	= (int)((prevLevelNextExp - prevLevelExp) * upAmount) + prevLevelExp;
					float LevelUp	= CDefine.CalPercent(prevLevelNextExp,LevelUpExp);
					EditUILabelText( "txt_exp_num", (Mathf.Floor(LevelUp * 1000) / 10).ToString() + "%", null );
					EditUISpriteFillAmount( "uisprite_exp_bar", LevelUp);
				}
				else
				{
					// Steps in between fill from zero across the experience needed by the level
					// the replay is currently on.
					float upAmount	= CDefine.CalPercent(1.0f, (Time.time + prevLevelAmount -m_fGoldAniFinishedTime - UpTime));
					int MaxLevelTime= unit.LevelNeedExp((int)(prevLevelStart + UpTime));

					int LevelUpExp	= (int)(MaxLevelTime * upAmount);
					float LevelUp	= CDefine.CalPercent(MaxLevelTime,LevelUpExp);
					EditUILabelText( "txt_exp_num", (Mathf.Floor(LevelUp * 1000) / 10).ToString() + "%", null );
					EditUISpriteFillAmount( "uisprite_exp_bar", LevelUp);
				}
			}
			// Stored so the next frame can tell whether a new step has begun.
			m_iExpUp = iUpTime;
		}
	}

	/// <summary>
	/// After the delay, destroys the label copy currently held in m_oDeleteObject and the prefab
	/// copy passed in.
	/// </summary>
	IEnumerator DestroyCopytxtLvUp(float time, GameObject copyExpObject)
	{
		yield return new WaitForSeconds(time);
		Destroy(m_oDeleteObject);
		Destroy(copyExpObject);
	}
		
	/// <summary>
	/// 퀘스트 체크
	/// </summary>
	private void QuestCheck(CUnitControl.e_Rank eRank)
	{
		CQuestControl qc								= (CQuestControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_QUEST_CONTROL );
		GameServer.CGameClient oGameClient				= (GameServer.CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
		CMapControl mc									= (CMapControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_MAP_CONTROL );
		CUnitControl unitC								= (CUnitControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_UNIT_CONTROL);
		CSystemMessageControl systemMessageControl		= (CSystemMessageControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL );
		CUserInfo oUserInfo								= CSingleton<CClient>.Instance.GameUser.User_Info;
	
		// 캐릭터 레벨업 퀘스트 활성화
		List<CQuestProcess> list = qc.TypeQuestList(E_QUEST_TYPE.character_levelup);
		// Each level-up quest with BuyType at or below the current level and no clears yet
		// receives progress 1. The progress is sent to the server, applied locally and announced.
		// This repeats on every result while those conditions still hold.
		int playerLevel = unitC.ExpToLevel(oUserInfo.Exp);
		if ( list.Count > 0 )
		{
			foreach( CQuestProcess levelUpQuest in list )
			{
				if ( levelUpQuest.BuyType <= playerLevel && levelUpQuest.ClearedCount == 0 )
				{
					oGameClient.SendC_GS_QUEST_PROCESS( levelUpQuest.Index, 1 );
					levelUpQuest.QuestProcess(1);
					systemMessageControl.Add( E_SYS_MESSAGE.questitem, 5.0f, levelUpQuest.Name );
				}
			}

		}
		// 처치몬스터 횟수체크
		E_QUEST_TYPE eQeustType = E_QUEST_TYPE.hunt_monster;
		// Hunt quests come from the cleared map. A quest receives the count of each tallied
		// monster whose key equals its PlaceInfo. A PlaceInfo of 0 matches every key, so 3 of one
		// monster and 2 of another add 5 in two calls.
		list = qc.CheckQuestList( eQeustType, m_iSaveClearedMapIndex, 0);
		if ( list.Count > 0 )
		{
			foreach( CQuestProcess quest in list )
			{
				foreach(int monsterKey in CSingleton<CGlobalUI>.Instance.m_dicBattleDefeatMonster.Keys )
				{
					if ( quest.PlaceInfo == monsterKey || quest.PlaceInfo == 0)
					{
						oGameClient.SendC_GS_QUEST_PROCESS( quest.Index, CSingleton<CGlobalUI>.Instance.m_dicBattleDefeatMonster[ monsterKey ] );
						quest.QuestProcess( CSingleton<CGlobalUI>.Instance.m_dicBattleDefeatMonster[ monsterKey ] );
						if ( quest.CompleteNum == quest.ProgressNow )
						{
							systemMessageControl.Add( E_SYS_MESSAGE.questitem, 5.0f, quest.Name );
						}
					}
				}
			}
		}
		// The shared tally is cleared whatever the rank, so its counts cannot carry over into the
		// next battle.
		CSingleton<CGlobalUI>.Instance.m_dicBattleDefeatMonster.Clear();

		// Below rank C, the remaining quest checks are skipped.
		if ( eRank < CUnitControl.e_Rank.C)
		{	// C랭크 이상 달성시
			return;
		}

		// 조건별 체크 =====================================================
		if ( mc.Dic_MapInfo.ContainsKey( m_iSaveClearedMapIndex ) )
		{
			// 보상점수 달성
			list = qc.CheckQuestList(E_QUEST_TYPE.mission_score, m_iSaveClearedMapIndex, 0);
			if ( list.Count > 0 )
			{
				foreach( CQuestProcess quest in list )
				{
					// A mission score quest counts when its PlaceInfo is at or below the achieved
					// rank value.
					if ( quest.PlaceInfo <= (int)eRank)
					{
						oGameClient.SendC_GS_QUEST_PROCESS( quest.Index, 1 );
						quest.QuestProcess(1);
						if ( quest.CompleteNum == quest.ProgressNow )
						{
							systemMessageControl.Add( E_SYS_MESSAGE.questitem, 5.0f, quest.Name );
						}
					}
				}
			}
			// 임무 성공
			qc.CheckQuestMessage( E_QUEST_TYPE.mission_clear, m_iSaveClearedMapIndex, 0, 1);
			
			// 아이템 사용
			if ( oUserInfo.ConsumeItemIds.Count > 0 )
			{
				// An item quest with PlaceInfo 0 counts once. Otherwise it counts once for each
				// matching consumed id, so an item used twice adds 2.
				eQeustType = E_QUEST_TYPE.mission_useitem;
				list = qc.CheckQuestList(eQeustType, m_iSaveClearedMapIndex, 0);
				if ( list.Count > 0 )
				{
					foreach( CQuestProcess quest in list )
					{
						if ( quest.PlaceInfo == 0 )
						{
							oGameClient.SendC_GS_QUEST_PROCESS( quest.Index, 1 );
							quest.QuestProcess(1);
							if ( quest.CompleteNum == quest.ProgressNow )
							{
								systemMessageControl.Add( E_SYS_MESSAGE.questitem, 5.0f, quest.Name );
							}
						}
						else
						{
							for ( int i=0; i<oUserInfo.ConsumeItemIds.Count; i++ )
							{														
								if ( oUserInfo.ConsumeItemIds[i] == quest.PlaceInfo)
								{
									oGameClient.SendC_GS_QUEST_PROCESS( quest.Index, 1 );
									quest.QuestProcess(1);
									if ( quest.CompleteNum == quest.ProgressNow )
									{
										systemMessageControl.Add(E_SYS_MESSAGE.questitem, 5.0f, quest.Name );
									}
								}
							}
						}
					}
				}
				// The consumed item list is cleared only on this path: the map is known, the rank
				// is C or better and the list was not empty.
				oUserInfo.ConsumeItemIds.Clear();
			}
		}
		
		stMapInfo stSaveClearedMapInfo = mc.GetMapInfo(m_iSaveClearedMapIndex);
		
		// The chapter tallies are built only when the cleared map is a normal map.
		if (stSaveClearedMapInfo.en_MapType == stMapInfo.e_Type.normal)
		// 임무판 성공시에만 체크
		{
			// For each zone, these count all normal maps and the cleared maps at C or better, B or
			// better, A or better, S or better and SS.
			Dictionary<ushort,int> dicCheckMapCount	= new Dictionary<ushort, int>();
			Dictionary<ushort,int> dicCheckMapCountC	= new Dictionary<ushort, int>();
			Dictionary<ushort,int> dicCheckMapCountB	= new Dictionary<ushort, int>();
			Dictionary<ushort,int> dicCheckMapCountA	= new Dictionary<ushort, int>();
			Dictionary<ushort,int> dicCheckMapCountS	= new Dictionary<ushort, int>();
			Dictionary<ushort,int> dicCheckMapCountSS	= new Dictionary<ushort, int>();
			
			foreach ( int mapIndex in mc.Dic_MapInfo.Keys)
			{
				stMapInfo stCheckChapterClear = mc.Dic_MapInfo[mapIndex];
				
				if ( stCheckChapterClear.en_MapType == stMapInfo.e_Type.normal )
				{
					if (dicCheckMapCount.ContainsKey(mc.Dic_MapInfo[mapIndex].us_ZoneNum) == false)
					{
						dicCheckMapCount.Add(mc.Dic_MapInfo[mapIndex].us_ZoneNum, 0);
						dicCheckMapCountC.Add(mc.Dic_MapInfo[mapIndex].us_ZoneNum, 0);
						dicCheckMapCountB.Add(mc.Dic_MapInfo[mapIndex].us_ZoneNum, 0);
						dicCheckMapCountA.Add(mc.Dic_MapInfo[mapIndex].us_ZoneNum, 0);
						dicCheckMapCountS.Add(mc.Dic_MapInfo[mapIndex].us_ZoneNum, 0);
						dicCheckMapCountSS.Add(mc.Dic_MapInfo[mapIndex].us_ZoneNum, 0);
					}
					dicCheckMapCount[mc.Dic_MapInfo[mapIndex].us_ZoneNum] += 1;
					if (oUserInfo.ClearMapInfos.ContainsKey(mapIndex) == true)
					{
						// The counts are cumulative: an SS record increments all five rank
						// counters, while ranks below C increment none of them.
						switch (oUserInfo.ClearMapInfos[mapIndex].m_eRank)
						{
							case CUnitControl.e_Rank.C:
								dicCheckMapCountC[mc.Dic_MapInfo[mapIndex].us_ZoneNum] += 1;
								break;
							case CUnitControl.e_Rank.B:
								dicCheckMapCountC[mc.Dic_MapInfo[mapIndex].us_ZoneNum] += 1;
								dicCheckMapCountB[mc.Dic_MapInfo[mapIndex].us_ZoneNum] += 1;
								break;
							case CUnitControl.e_Rank.A:
								dicCheckMapCountC[mc.Dic_MapInfo[mapIndex].us_ZoneNum] += 1;
								dicCheckMapCountB[mc.Dic_MapInfo[mapIndex].us_ZoneNum] += 1;
								dicCheckMapCountA[mc.Dic_MapInfo[mapIndex].us_ZoneNum] += 1;
								break;
							case CUnitControl.e_Rank.S:
								dicCheckMapCountC[mc.Dic_MapInfo[mapIndex].us_ZoneNum] += 1;
								dicCheckMapCountB[mc.Dic_MapInfo[mapIndex].us_ZoneNum] += 1;
								dicCheckMapCountA[mc.Dic_MapInfo[mapIndex].us_ZoneNum] += 1;
								dicCheckMapCountS[mc.Dic_MapInfo[mapIndex].us_ZoneNum] += 1;
								break;
							case CUnitControl.e_Rank.SS:
								dicCheckMapCountC[mc.Dic_MapInfo[mapIndex].us_ZoneNum] += 1;
								dicCheckMapCountB[mc.Dic_MapInfo[mapIndex].us_ZoneNum] += 1;
								dicCheckMapCountA[mc.Dic_MapInfo[mapIndex].us_ZoneNum] += 1;
								dicCheckMapCountS[mc.Dic_MapInfo[mapIndex].us_ZoneNum] += 1;
								dicCheckMapCountSS[mc.Dic_MapInfo[mapIndex].us_ZoneNum] += 1;
								break;
						}
					}
				}
			}
			
			// 챕터별 임무판 클리어 체크
			ushort checkZone = stSaveClearedMapInfo.us_ZoneNum;
			// Only the cleared map's zone is tested. Parameter 0 is reported when every map is C
			// or better, then 5, 6, 7 and 8 for B, A, S and SS, each checked only if the previous
			// one held. Example: four maps ranked C, B, A and SS give a total of 4, C 4 and B 3,
			// so only parameter 0 is reported.
			foreach(ushort CheckZoneKey in dicCheckMapCount.Keys)
			{
				if ( checkZone == CheckZoneKey && dicCheckMapCount[CheckZoneKey] <= dicCheckMapCountC[CheckZoneKey])
				{
					qc.CheckQuestMessage( E_QUEST_TYPE.chapter_clear, CheckZoneKey, 0, 1);
					
					// C랭크->B~S~SS->AND
					if ( dicCheckMapCount[CheckZoneKey] <= dicCheckMapCountB[CheckZoneKey])
					{
						qc.CheckQuestMessage( E_QUEST_TYPE.chapter_clear, CheckZoneKey, 5, 1);
						
						// C랭크->A~S~SS->ANA
						if ( dicCheckMapCount[CheckZoneKey] <= dicCheckMapCountA[CheckZoneKey])
						{
							qc.CheckQuestMessage( E_QUEST_TYPE.chapter_clear, CheckZoneKey, 6, 1);
							
							// C랭크->S~SS->ANANS
							if ( dicCheckMapCount[CheckZoneKey] <= dicCheckMapCountS[CheckZoneKey])
							{
								qc.CheckQuestMessage( E_QUEST_TYPE.chapter_clear, CheckZoneKey, 7, 1);
								
								// C랭크->SS->ANANSSS
								if ( dicCheckMapCount[CheckZoneKey] <= dicCheckMapCountSS[CheckZoneKey])
								{
									qc.CheckQuestMessage( E_QUEST_TYPE.chapter_clear, CheckZoneKey, 8, 1);
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears its own flag and the leave-once flag before building the popup.
	/// </summary>
	private void ShowShareRewardChapterClearPopup()
	{
		m_bShowShareRewardChapterClearPopup = false;
		m_bShowResultCallOnce = false;

		// Every widget of this popup instance is addressed with this suffix added to its name.
		string sPre = "_chapter";

		GameObject popup = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_share_result"));
		AddDynamicUI(popup.transform,"Anchor",sPre);

		AddPopupUI( "popup_share_result(Clone)" + sPre );
		EditButtonLinkScript("Btt_touch" + sPre, this);
		EditButtonLinkFunction("Btt_touch" + sPre, "");
		
		ActiveUI ( "Btt_facebook_connect" + sPre, false, true );
		ActiveUI ( "popup_Btt_continue"   + sPre, false, true );
		ActiveUI ( "popup_bg_b"           + sPre, false, true );
		ActiveUI ( "Facebook_event_chapter"  + sPre, false, true );

		// 챕터 보스 활성화
		int playerChapter = CSingleton<CClient>.Instance.GameUser.User_Info.GetPlayerChapter()-1;
		// The chapter number is GetPlayerChapter() − 1. It is used in the boss widget name, in
		// place of %1 in the message, and as chapter + 2 in the quest name key. For example,
		// player chapter 3 gives chapter_boss_02, message 2 and Name_4.
		ActiveUI( "chapter_boss_0"+playerChapter.ToString() + sPre, true , true );

		// 메세지
		string msg = CLocalization.Get( "script_facebookshare_msg_type2" );
		msg = msg.Replace("%1", playerChapter.ToString() );
		CSoomlaManager.Instance.m_strMessage = msg;

		// 제목
		string szTitle = CLocalization.Get( "script_facebookshare_title_type2" );
		// Only the part after the first '-' is kept, so "X-Y" becomes "Y". Without a '-' the whole
		// title is kept.
		string[] pszTitle = szTitle.Split('-');
		if ( pszTitle.Length > 1 )
		{
			szTitle = pszTitle[1];
		}
		EditUILabelText( "ItemUILabel_txt"  + sPre, szTitle);
		EditUILabelText( "ItemUILabel"		+ sPre, null, "quests_table_quests_Name_" + (playerChapter+2).ToString() );

		// The screenshot and the delayed enable start together, and the buttons appear one second
		// later.
		StartCoroutine( CSoomlaManager.Instance.SoomlaTakeScreenshot( null ) );
		StartCoroutine( EnableShareChapterClearPopup( 1.0f ) );
	}

	/// <summary>
	/// 팝업 노출
	/// </summary>
	/// <returns></returns>
	IEnumerator EnableShareChapterClearPopup(float fTime)
	{
		// After the delay, links the share and continue buttons to this script and shows the
		// reward count.
		yield return new WaitForSeconds( fTime );

		string sPre = "_chapter";

		ActiveUI ( "Btt_facebook_connect"	+ sPre, true, true );
		EditButtonLinkFunction( "Btt_facebook_connect"	+ sPre, "EH_btn_ShareImage_Facebook");
		EditButtonLinkScript( "Btt_facebook_connect"		+ sPre, this);

		CUnitControl unitC = (CUnitControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_UNIT_CONTROL );
		EditUILabelText( "txt_facebook_request" + sPre, "x" + unitC.GetShareRewardValue(CUnitControl.E_SHARE_REWARD_TYPE.SHARE_REWARD_CHAPTERCLEAR));	// 공유 보상 갯수
		// The share button carries data 2 here, 6 in the level-up popup and 1 in the PvP popup.
		SetUIData( "Btt_facebook_connect" + sPre, 2);

		ActiveUI ( "popup_Btt_continue"	+ sPre, true, true );
		EditButtonLinkFunction( "popup_Btt_continue" + sPre, "EH_btn_Continue_Result" );
		EditButtonLinkScript( "popup_Btt_continue"   + sPre, this );
	}
	
	/// <summary>
	/// leveup 보상 팝업 생성
	/// </summary>
	private void ShowShareRewardLevelupPopup()
	{
		// The level-up state is read below for the texts before it is reset.
		m_bShowResultCallOnce = false;

		string sPre = "_levelup";

		GameObject popup = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_share_result"));
		AddDynamicUI(popup.transform,"Anchor",sPre);

		AddPopupUI( "popup_share_result(Clone)" + sPre );
		EditButtonLinkScript("Btt_touch" + sPre, this);
		EditButtonLinkFunction("Btt_touch" + sPre, "");

		ActiveUI( "Facebook_event" + sPre, true, true);
		// The integer Range excludes its maximum, so the background is one of sns_01 to sns_06.
		int randomNumber = UnityEngine.Random.Range(1, 7);
		string 	szImageTich = "sns_0" + randomNumber.ToString();
		EditUISprite( "Share_image_bg" + sPre, szImageTich );

		ActiveUI ( "Btt_facebook_connect"	+ sPre, false, true );
 		ActiveUI ( "popup_Btt_continue"	+ sPre, false, true );
		ActiveUI ( "popup_bg_b"           + sPre, false, true );

		// 메세지
		string msg = CLocalization.Get( "quests_table_quests_Info_61" );
		// Drops the last word and puts a space before each word kept. For example, "a b c" becomes
		// " a b", and then the integer value of the level-up state is appended directly.
		string[] pszMsg = msg.Split(' ');
		msg = string.Empty;
		for ( int i=0 ; i<pszMsg.Length ; ++i )
		{
			if ( i == pszMsg.Length-1 )
			{
				break;
			}
			msg += " " + pszMsg[i];
		}
		msg += (int)m_iShowShareRewardLevelupPopup;
		CSoomlaManager.Instance.m_strMessage = msg;
		
		// 제목
		string szTitle = CLocalization.Get( "quests_table_quests_Name_61" );
		// The title is built the same way as the message, from the quest name text.
		string[] pszTitle = szTitle.Split(' ');
		szTitle = string.Empty;
		
		for ( int i=0 ; i<pszTitle.Length ; ++i )
		{
			if ( i == pszTitle.Length-1 )
			{
				break;
			}
			szTitle += " " + pszTitle[i];
		}
		szTitle += (int)m_iShowShareRewardLevelupPopup;
		CSoomlaManager.Instance.m_strTitle = szTitle;

		// The labels show the strings just stored on the share manager.
		EditUILabelText( "ItemUILabel"  + sPre,CSoomlaManager.Instance.m_strMessage);
		EditUILabelText( "ItemUILabel_txt"		+ sPre, CSoomlaManager.Instance.m_strTitle);
		// Cleared once the texts have taken the level, so the next Escape moves on.
		m_iShowShareRewardLevelupPopup = CUnitControl.E_SHARE_REWARD_LEVELUP_LEVEL.NONE;

		StartCoroutine( CSoomlaManager.Instance.SoomlaTakeScreenshot( null ) );
		StartCoroutine( EnableShareLevelupPopup( 1.0f ) );
	}

	/// <summary>
	/// 팝업 노출
	/// </summary>
	/// <returns></returns>
	IEnumerator EnableShareLevelupPopup(float fTime)
	{
		// Unlike the chapter version, this enable also shows the popup_bg_b background.
		yield return new WaitForSeconds( fTime );

		string sPre = "_levelup";

		// 액션!
		ActiveUI ( "Btt_facebook_connect"	+ sPre, true, true );
		EditButtonLinkFunction( "Btt_facebook_connect"	+ sPre, "EH_btn_ShareImage_Facebook");
		EditButtonLinkScript( "Btt_facebook_connect"		+ sPre, this);

		ActiveUI ( "popup_bg_b"	+ sPre, true, true );

		CUnitControl unitC = (CUnitControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_UNIT_CONTROL );
		EditUILabelText( "txt_facebook_request" + sPre, "x" + unitC.GetShareRewardValue(CUnitControl.E_SHARE_REWARD_TYPE.SHARE_REWARD_LEVELUP));	// 공유 보상 갯수
		SetUIData( "Btt_facebook_connect" + sPre, 6);

		ActiveUI ( "popup_Btt_continue"	+ sPre, true, true );
		EditButtonLinkFunction( "popup_Btt_continue" + sPre, "EH_btn_Continue_Result" );
		EditButtonLinkScript( "popup_Btt_continue"   + sPre, this );
	}
	
	/// <summary>
	/// 공유보상 팝업 생성
	/// </summary>
	private void ShowShareRewardPopup()
	{	//공유보상 팝업 생성을 위한 3D UI 로드
		m_bShowShareRewardPopup = false;	//공유 보상 팝업은 '한번만' 생성되도록
		m_bShowResultCallOnce = false;

		// This popup is added with no suffix, so its widgets keep their plain names.
		GameObject popup = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_lotto_result"));
		AddDynamicUI(popup.transform,"Anchor",string.Empty);
		AddPopupUI( "popup_lotto_result(Clone)" );
		EditButtonLinkScript("Btt_close", this);
		EditButtonLinkFunction("Btt_close", "");
		
		// 이후 팝업들 비활성화		
		ActiveUI( "Fx_card_select", false, true);
		ActiveUI( "Fx_success_set", false, true);
		ActiveUI( "Fx_fail_set", false, true);		
		ActiveUI( "Btt_popup_set_ok_no_ok", false, true);
		ActiveUI( "Btt_popup_set_ok_no_no", false, true);
		ActiveUI( "Btt_GoBack_result", false, true);
		ActiveUI( "popup_image_gold", false, true);
		
		// 현재 팝업 활성화
		ActiveUI( "txt_popup_contents_win", true, true);
				
		// 배경 텍스쳐 비활성화		
		ActiveUI( "Background", false, true);
		
		// 실루엣 이미지 등록
		if ( CSoomlaManager.Instance.m_tex != null )
		{
			// The silhouette is applied only when the share manager holds a texture and bg_texture
			// has a UITexture.
			Component bg_texture = GetUI("bg_texture");
			if ( bg_texture != null)
			{
				UITexture texture = bg_texture.GetComponent<UITexture>();
				if ( texture != null )
				{
					texture.mainTexture = CSoomlaManager.Instance.m_tex;
				}
			}
		}
		
		// As with the other popups, the buttons appear one second after the screenshot starts.
		StartCoroutine( CSoomlaManager.Instance.SoomlaTakeScreenshot( null ) );
		StartCoroutine( EnableSharePopup( 1.0f ) );
	}

	/// <summary>
	/// 팝업 노출
	/// </summary>
	/// <returns></returns>
	IEnumerator EnableSharePopup( float fTime )
	{
		yield return new WaitForSeconds( fTime );
		
		ActiveUI( "Btt_popup_share_reward", true, true);
		EditButtonLinkFunction( "Btt_popup_share_reward", "EH_btn_ShareImage_Facebook");
		EditButtonLinkScript( "Btt_popup_share_reward", this);

		CUnitControl unitC = (CUnitControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_UNIT_CONTROL );
		// Shows the PvP share reward count. The share button then goes to
		// EH_btn_ShareImage_Facebook and the continue button to EH_btn_Continue_Result.
		EditUILabelText( "popup_txt_cost_num_share", "x" + unitC.GetShareRewardValue(CUnitControl.E_SHARE_REWARD_TYPE.SHARE_REWARD_PVP));	// 공유 보상 갯수
		SetUIData( "Btt_popup_share_reward", 1);

		ActiveUI ( "Btt_popup_share_continue", true, true );
		EditButtonLinkFunction( "Btt_popup_share_continue", "EH_btn_Continue_Result" );
		EditButtonLinkScript( "Btt_popup_share_continue", this );
	}
	
	private void EH_btn_Continue_Result()
	{//계속하기 버튼

		// Closes the popup and goes straight to EH_btn_GoReward, so any share flags still set are
		// not looked at again. The screenshot is destroyed afterwards.
		RemovePopupUI();

		//다시 결과창으로
		EH_btn_GoReward();

		CSoomlaManager.Instance.ScreenshotDestroy();
	}

	/// <summary>
	/// Leaves the result screen once. A PvP match goes to the PvP reward board; a stage goes to
	/// the mission reward board while the played map still has draws left, otherwise back to the
	/// mission selection.
	/// </summary>
	private void EH_btn_GoReward()
	{
		// Cleared first, so Update's Escape fallback cannot call this a second time.
		m_bShowResultCallOnce = false;

		if ( CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp )
		{
			CSingleton<CGlobalUI>.Instance.RewardType = CGlobalUI.E_REWARD_TYPE.REWARD_PVP;
			StartCoroutine(LoadScene(CDefine.SCENE_NAME_LOTTERY, 0.0f));
		}
		else if ( CSingleton<CClient>.Instance.GameUser.User_Info.GetClearMapReward(CSingleton<CClient>.Instance.GameMode.m_nStageID) > 0 )
		{
			CSingleton<CGlobalUI>.Instance.RewardType = CGlobalUI.E_REWARD_TYPE.REWARD_MISSION;
			StartCoroutine(LoadScene(CDefine.SCENE_NAME_LOTTERY, 0.0f));
		}
		else
		{
			// With no clear reward left on the played stage, the screen returns to the rank scene.
			StartCoroutine(LoadScene(CDefine.SCENE_NAME_RANK, 0.0f));
		}
	}
	
	public override void onProcessGS_C_SHARE_REWARD()
	{//공유 보상 수령시 
		// Once the share reward has arrived, the popup closes and the screen is left the same way
		// as with the continue button.
		RemovePopupUI();
	//다시 결과창으로
		EH_btn_GoReward();
		CSoomlaManager.Instance.ScreenshotDestroy();
	}
}
