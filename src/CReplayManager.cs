/*
 * Runs the end-of-match finishing sequence. During play, other code records hit data here: the
 * nearest target point of each hit, the latest damage effect and floating texts. StartFinalShoot
 * locks input and either jumps straight to the finish or starts the camera replay with monsters
 * paused and damage effects hidden. SetReplayShootEnd resumes monsters, shows the effect again,
 * halves time speed and starts a wait, which Update ends by restoring normal time and moving to
 * the result state. konState carries the sequence between these calls.
 */
using System.Collections.Generic;
using UnityEngine;



public class CReplayManager : CManager
{
    private const float kfMIN_TIMESCALE_TIME = 0.5f;
    /// <summary>
    /// Added to kopTimeScale to give the length of the wait after the replay ends.
    /// </summary>
    private const float kfRESULT_POPUP_DELAY = 0.2f;

    private E_REPLAY_STATES konState;
    private float kofSkillVolumeScale;
    /// <summary>
    /// Holds a wait length in seconds. GetFinalShootTargetPosition sets it per target, and
    /// _fShootingChecker exposes it.
    /// </summary>
    private float kopTimeScale;
    private float knoWaitTime;
    /// <summary>
    /// Shader layer of the last target whose HP had reached 0 when CalcHitPointSave ran.
    /// DisableDamageEffect restores its shader.
    /// </summary>
    private short knmDamageFxEffectLayer;

    private struct st3DText
    {
        public Vector3 kmPosition;
        public string knoAdd;
        public string knnTrueHPText;
        public string kmGreen;
    }
    private List<st3DText> km3DTextInfo = new List<st3DText>();

    private struct stDamageFx
    {
        public Vector3 knpFxPosition;
        public short knmFxLayer;
        public string knFxName;
    }
    /// <summary>
    /// Holds only the most recent damage effect, because each AddDamageFX call overwrites it.
    /// </summary>
    private stDamageFx kmDamageFxData = new stDamageFx();

    struct stTargetInfo
    {
        public Vector3 kmTargetPosition;
        public CUnit kmTargetUnit;
        public string kmTargetType;
        public float koTimeCumulation;
    }
    /// <summary>
    /// Grows with every recorded hit and is emptied only in OnDestroy. resetReplay leaves it
    /// untouched.
    /// </summary>
    List<stTargetInfo> kmTargetInfoList = new List<stTargetInfo>();

    /// <summary>
    /// Looked up when the manager is constructed, so a CUI object must already exist in the scene
    /// then.
    /// </summary>
    private CUI uiCtrl = (CUI)Object.FindObjectOfType(typeof(CUI));

    public CReplayManager(CManager.EManagerID eManagerID, float fLoadingTime) : base(eManagerID, fLoadingTime)
    {
    }

    public override void OnDestroy()
    {
        resetReplay();
        kmTargetInfoList.Clear();
    }

    public override void Update()
    {
        switch (konState)
        {
            case E_REPLAY_STATES.REPLAY_PLAYWAIT:
                {
                    // Time.time is scaled, so the half speed set in SetReplayShootEnd stretches
                    // this wait. Example: a player target gives kopTimeScale 1.2, so the wait is
                    // 1.4 game seconds, about 2.8 real seconds at 0.5.
                    if ((Time.time - knoWaitTime) > kfRESULT_POPUP_DELAY + kopTimeScale)
                    {
                        konState = E_REPLAY_STATES.REPLAY_FINISH;
                        Time.timeScale = 1.0f;
                    }
                }
                break;

            case E_REPLAY_STATES.REPLAY_FINISH:
                {
                    // The finish step runs once. It switches to the result state and then resets
                    // konState to REPLAY_NONE, so Update does nothing further.
                    CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_RESULT);

                    CSingleton<CState>.Instance.AddEventStateChangeTime(0.0f, true);

                    // Outside PVP maps, m_bIsGameOver and m_bWin are also set.
                    if (CSingleton<CClient>.Instance.GameMode.GetMapType() != stMapInfo.e_Type.pvp)
                    {
                        CSingleton<CClient>.Instance.GameMode.m_bIsGameOver = true;
                        CSingleton<CClient>.Instance.GameMode.m_bWin = true;
                    }
                    else
                    {
                        // A PVP match, ended by its last turn or a player's death, goes to the side
                        // with more HP left (the PVP result action).
                        new CMapActPVPResult().Action((CGameMain)Manager(CManager.EManagerID.MI_GAME_MAIN));
                    }

                    konState = E_REPLAY_STATES.REPLAY_NONE;
                }
                break;
        }
    }

    public override void Init()
    {
    }

    public override void LoadFromFile()
    {
        CGameMain pGameMain = (CGameMain)Manager(CManager.EManagerID.MI_GAME_MAIN);
        pGameMain.AddManagerLoadComplete();
    }

    /// <summary>
    /// Overwrites the single stored effect. Only the latest call is shown again after the replay.
    /// </summary>
    public void AddDamageFX(string strType, Vector3 vPosition, short nLayer)
    {
        kmDamageFxData.knFxName = strType;
        kmDamageFxData.knpFxPosition = vPosition;
        kmDamageFxData.knmFxLayer = nLayer;
    }

    /// <summary>
    /// The pair knoAdd + knnTrueHPText later becomes the key whose alpha is set to zero during the
    /// replay.
    /// </summary>
    public void Add3DText(string strAdd, Vector3 vPosition, string strCritical, string strHitHPText)
    {
        st3DText st;
        st = new st3DText();
        st.kmPosition = vPosition;
        st.kmGreen = strCritical;
        st.knnTrueHPText = strHitHPText;
        st.knoAdd = strAdd;

        km3DTextInfo.Add(st);
    }

    /// <summary>
    /// Clears only the floating texts. The target list and the damage effect are kept.
    /// </summary>
    public void resetReplay()
    {
        km3DTextInfo.Clear();
    }

    /// <summary>
    /// Finds which of the target's named points lies nearest the hit and records it together with
    /// the hit position. Example: points at distances 0.8, 0.3 and 0.5 keep the 0.3 one. Null
    /// points are skipped, and a target with none records nothing.
    /// </summary>
    public void CalcHitPointSave(CUnit pTargetUnit, Vector3 vHitPoint)
    {
        string strType = string.Empty;
        float fDistance = 0.0f;
        float fLastDistance = 0.0f;

        // 타겟 포인트를 검사
        foreach (string key in pTargetUnit.Visual.bipSockets.Keys)
        {
            if (pTargetUnit.Visual.bipSockets[key] == null)
            {
                continue;
            }

            fDistance = Vector3.Distance(pTargetUnit.Visual.bipSockets[key].position, vHitPoint);


            // 가장 먼저 검사한 것이거나 가장 짧은 거리에 있을 경우 
            if (fLastDistance == 0.0f || fLastDistance > fDistance)
            {
                // 가장 짧은 타겟 포인트 정보를 저장
                fLastDistance = fDistance;
                strType = key;
            }
        }

        // 타격한 위치에서 가장 가까운 타겟위치 정보를 저장
        if (!string.IsNullOrEmpty(strType))
        {
            stTargetInfo kTargetInfo;
            kTargetInfo = new stTargetInfo();
            kTargetInfo.kmTargetType = strType;
            kTargetInfo.kmTargetPosition = vHitPoint;
            // koTimeCumulation holds the winning distance, not a time.
            kTargetInfo.koTimeCumulation = fLastDistance;
            kTargetInfo.kmTargetUnit = pTargetUnit;
            kmTargetInfoList.Add(kTargetInfo);

            // 플레이어에게 타격이 적용되었는지 체크
            if (kTargetInfo.kmTargetUnit.UnitInfo.CUR_HP <= 0)
            {
                knmDamageFxEffectLayer = kTargetInfo.kmTargetUnit.iModelShaderLayer;
            }
        }
    }

    //피니쉬어 슛 시작
    public void StartFinalShoot(CMapCondition.e_Condition eCondition = CMapCondition.e_Condition.destroy, bool isMatchingEnd = false)
    {
        CCameraManager pCameraManager = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
        CUIManager pUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);

        // The camera is reset to the normal view on both paths below.
        pCameraManager.m_ePCView = CCameraManager.e_PlayingCameraView.normal;
        pCameraManager.fLerpValue = 0.0f;

        // 무조건 입력을 제한
        CSingleton<CInput>.Instance.EnableInput = false;
        CSingleton<CInput>.Instance.EnableMove = false;
        CSingleton<CInput>.Instance.EnableAttack = false;
        CSingleton<CInput>.Instance.EnableSkill = false;
        pUIManager.evt.OnDisableInput();

        #region Finisher Shot 없애기
        //몬스터 처치 조건이 아닐 경우 피니쉬어 슛 연출은 진행 하지 않음
        if (eCondition != CMapCondition.e_Condition.destroy && isMatchingEnd == false)
        {
            // With the replay skipped, Update goes to the finish step on the next frame.
            konState = E_REPLAY_STATES.REPLAY_FINISH;
            return;
        }


        CMapManager pMapManager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
        pCameraManager.mGamecam.StartReplay();
        // Monsters stay paused for the replay and are resumed in SetReplayShootEnd.
        pMapManager.PauseAllMonster(true, false);

        // 피니쉬 슛시 Hit fx 숨김
        DisableDamageEffect();

        // SetReplayShootEnd acts only while this state is set.
        konState = E_REPLAY_STATES.REPLAY_FINALSHOOT;
        #endregion
    }

    //Finisher Shot 없앨떄 해야할 부분만 따로 빼놨다.
    public Vector3 GetFinalShootTargetPosition()
    {
        Vector3 targetPosition = Vector3.zero;

        if (kmTargetInfoList.Count <= 0)
        {
            return targetPosition;
        }

        // 역순으로 검색
        for (int i = kmTargetInfoList.Count - 1; i >= 0; i--)
        {
            if (kmTargetInfoList[i].kmTargetUnit != null)
            {
                // The target's bound radius is kept for GetMonsterVolume.
                kofSkillVolumeScale = kmTargetInfoList[i].kmTargetUnit.fContainBoundRadius;
                targetPosition = kmTargetInfoList[i].kmTargetPosition;

                #region Finisher Shot 없애기

                if (kmTargetInfoList[i].kmTargetUnit.UnitType != CUnit.e_UnitType.user)
                {
                    kopTimeScale = kmTargetInfoList[i].kmTargetUnit.ExcelInfo.fDieTime;
                }
                else
                {
                    // Player targets use a fixed wait of 1.2; monsters use their own fDieTime value.
                    kopTimeScale = 1.2f;
                }

                if (kmTargetInfoList[i].kmTargetUnit.UnitInfo != null)
                {
                    // Forces the target's CUR_HP to 0 and sets m_bDie, so the unit shown in the shot
                    // counts as finished.
                    if (kmTargetInfoList[i].kmTargetUnit.UnitInfo.CUR_HP > 0)
                    {
                        kmTargetInfoList[i].kmTargetUnit.UnitInfo.m_bDie = true;
                        kmTargetInfoList[i].kmTargetUnit.UnitInfo.CUR_HP = 0;
                    }
                }
                #endregion
                break;
            }
        }

        return targetPosition;
    }

    #region Finisher Shot 없애기
    public float GetMonsterVolume()
    {
        return kofSkillVolumeScale;
    }

    public void SetReplayShootEnd()
    {
        // Calls outside the final shot are ignored, so a second call cannot restart the wait.
        if (konState != E_REPLAY_STATES.REPLAY_FINALSHOOT)
        {
            return;
        }

        CMapManager pMapManager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
        pMapManager.ContinueAllMonster(false);

        // hit fx 를 다시 보여줌.
        VisibleDamageEffect();

        // 리플레이가 끝난 이후 세팅까지 대기해야할 시간을 기록
        knoWaitTime = Time.time;
        // 리플레이 끝난 이후를 대기
        konState = E_REPLAY_STATES.REPLAY_PLAYWAIT;


        // 피니쉬 슛 1/2 로 느려지기
        Time.timeScale = 0.5f;
    }

    private void DisableDamageEffect()
    {
        CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        pVisualManager.RestoreShader(knmDamageFxEffectLayer);
        pVisualManager.ActiveEnable(kmDamageFxData.knmFxLayer, false);

        foreach (st3DText st in km3DTextInfo)
        {
            // Each recorded text is hidden by the key built from knoAdd and knnTrueHPText.
            // VisibleDamageEffect does not bring these texts back.
            uiCtrl.SetAlpha(st.knoAdd + st.knnTrueHPText, 0.0f, false);
        }
    }

    private void VisibleDamageEffect()
    {
        CUIManager pUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        // Shows only the stored damage effect again; the floating texts hidden earlier stay
        // hidden.
        pUIManager.AddDamageFX(kmDamageFxData.knFxName, kmDamageFxData.knpFxPosition, true);
    }
    #endregion

    /// <summary>
    /// Direct access to konState. Setting it skips the steps that StartFinalShoot and
    /// SetReplayShootEnd perform.
    /// </summary>
    public E_REPLAY_STATES m_eReplayState
    {
        get { return konState; }
        set { konState = value; }
    }
    /// <summary>
    /// Reads and writes kopTimeScale, the wait length Update uses in the REPLAY_PLAYWAIT state.
    /// </summary>
    public float _fShootingChecker
    {
        get { return kopTimeScale; }
        set { kopTimeScale = value; }
    }

    /// <summary>
    /// The replay command in force; normal during ordinary play. The pet moves only then.
    /// </summary>
    public CReplayData.eCommand m_Command = CReplayData.eCommand.normal;
}
