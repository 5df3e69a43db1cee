/*
 * Runs the in-game tutorial. LoadFromFile reads tutorial.xml into a two-level table keyed by
 * tutorial type and step number. ActivateTutorial, GoToNextStep and ResetTutorial apply a step's
 * settings to the gameplay UI and record it as the current type and step. Each frame, Update looks
 * up that entry and, by its proc value, checks whether the player has aimed, shot, rolled or has a
 * skill ready, then advances, falls back to an earlier step, or nudges the player with a drag
 * arrow or a skill refill. The current type and step, the roll and refill deadlines, and the
 * highlighted UI element with its original parent are fields shared by all these calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using EManagerID = CManager.EManagerID;

/// <summary>
/// The loader skips rows of type none, so while tutorial_type_current is none Update finds no entry
/// and does nothing.
/// </summary>
public class CTutorialControl : CControl
{
    /// <summary>
    /// The values are parsed as integers from the XML Type attribute, so each number must stay
    /// matched to the rows of the data file.
    /// </summary>
    public enum e_Type
    {
        none = 0,               // 미정

        shot1 = 1,              // 장애물 사격 안내
        shot2 = 2,              // 몬스터 등장 알림
        dodge = 3,              // 적 공격 메시지
        bolt = 4,               // 볼트 유니크 튜토리얼
        spear = 5,              // 창 유니크 튜토리얼

        finish = 6,             // 튜토리얼 끝남

        total = 7,              // 튜토리얼 전체 개수

        pvp_attack = 8,         // PVP 사격 알림
        pvp_select_avoid = 9,   // PVP 회피 알림
        pvp_skill_avoid = 10,   // PVP 스킬 회피 알림
        pvp_normal_avoid = 11,  // PVP 기본 회피 알림

        hint = 12,              // 강화, 코어 꾸미기 설명
    }

    /// <summary>
    /// Chooses which check Update runs for a step. It is parsed as an integer from the Proc
    /// attribute. A step with none, or with a value outside this enum, is never advanced by Update
    /// and only moves on through some other call such as GoToNextStep.
    /// </summary>
    public enum e_Proc
    {
        none = 0,

        push = 1,               // 대기
        drag = 2,               // 드래깅
        shot = 3,               // 발사
        dodge = 4,              // 캐릭터 회피
        skill = 5,              // 스킬 게이지 충전
        step = 6                // 다음 단계
    }

    /// <summary>
    /// Zero means no refill is pending. Otherwise it holds the Time.time at which RefillSkill
    /// restores the empty skill, and RefillSkill sets it back to zero after the refill.
    /// </summary>
    private float skill_refill_time = 0f;       // 스킬 충전 시간
    /// <summary>
    /// Zero until a roll is seen during a dodge step. After that it holds the deadline used to
    /// advance. Only CloseTutorial clears it.
    /// </summary>
    private float auto_avoid_time = 0f;         // 자동 회피 시간
    /// <summary>
    /// Kill count recorded by CheckTargetCount during a demo-mode push step of the spear tutorial.
    /// RefillSkill counts new kills from this baseline.
    /// </summary>
    private int target_count = 0;               // 튜토리얼 타겟몬스터 수
    
    private e_Type tutorial_type_current = e_Type.none;        // 현재 튜토리얼 타입
    private int tutorial_step_current = 0;      // 현재 튜토리얼 단계

    /// <summary>
    /// Subtracted from the highlighted element's local z when it is moved under the mask and added
    /// back when it is released, so the two adjustments must stay paired.
    /// </summary>
    private const float HIGHLIGHT_DEPTH_PLUS = 40f;
    private const float AUTO_AVOID_TIME = 2.0f;
    /// <summary>
    /// Seconds after a roll starts before a dodge step may advance.
    /// </summary>
    private const float AUTO_AVOID_MAX_TIME = 2.5f;
    /// <summary>
    /// Fixed world point used by the spear tutorial both to judge aim and to point its arrow. It is
    /// static, so every instance shares it.
    /// </summary>
    private static Vector3 tmp_target_position = new Vector3(2.5f, 1.0f, 20f);
    /// <summary>
    /// Largest absolute screen x, in the coordinates Convert3Dto2D returns, at which the spear
    /// target point still counts as in aim.
    /// </summary>
    private const float  TARGET_MAX_2D_DISTANCE_X = 50f; // 조준점 인식 거리
    private const int TARGET_KILL_COUNT = 3;          // 스킬 튜토리얼 타겟 처치 수
    private const int SKILL_SLOT_INDEX_BOLT = 2;     // 장비 스킬 인덱스
    private const int TUTORIAL_STEP_SPEAR_RESET = 8;  // 창 튜토리얼 재시작 단계
    private const int SKILL_SLOT_INDEX_SPEAR = 3;     // 장비 스킬 인덱스
    /// <summary>
    /// Key passed to GetKillCount in both reads of the spear tutorial's kill count.
    /// </summary>
    private const int TABLE_KEY_BOLT = 8 * 128 + 5;  // 처치 수 확인용 테이블 키
    /// <summary>
    /// Compared with m_UseSkillIndex and passed to GetEquipSkill for the bolt tutorial.
    /// </summary>
    private const byte EQUIP_SKILL_INDEX_BOLT = 0;     // 장비 스킬 인덱스
    /// <summary>
    /// Compared with m_UseSkillIndex and passed to GetEquipSkill for the spear tutorial.
    /// </summary>
    private const byte EQUIP_SKILL_INDEX_SPEAR = 2;     // 장비 스킬 인덱스
    /// <summary>
    /// UI element currently lifted under the tutorial mask. It is null when nothing is highlighted.
    /// </summary>
    private Component highlight_component;
    /// <summary>
    /// Parent that highlight_component is returned to by ReleaseActiveUI.
    /// </summary>
    private Transform highlight_parent_cache;

    // 테이블 ============================================================ //
    private class CTutorialType
    {
        /// <summary>
        /// Name looked up by ResetActiveUI and moved above the mask. If it is empty, nothing is
        /// highlighted.
        /// </summary>
        public string activate_ui;              // 활성화할 UI이름
        /// <summary>
        /// Function name linked to the mask_img click, only for steps with blockui set.
        /// </summary>
        public string action;                  // 사라지게 할 UI의 버튼이벤트 이름
        /// <summary>
        /// ResetContent shows the element with this name and hides every other step's base UI.
        /// </summary>
        public string baseui;                   // 튜토리얼 하달 UI의 이름
        public string bgtext;                   // 배경 메시지
        
        /// <summary>
        /// Read by Update to choose which completion check applies to this step.
        /// </summary>
        public e_Proc proc;                     // 진행 상황 처리(각 튜토리얼의 알맞은 동작이 일어났는지 체크하는 곳에 사용됨)
        public bool stopmonster;                // 몬스터 멈춤 유무
        public bool blockui;                    // 화면 막음 유무
        /// <summary>
        /// Applied to mask_img only when blockui is true.
        /// </summary>
        public float blockalpha;                // 화면 막음 알파값

        /// <summary>
        /// The string fields stay null, so a missing XML attribute reaches ResetTutorial's
        /// null-or-empty checks as "no value".
        /// </summary>
        public CTutorialType()
        {
            proc = e_Proc.none;
            stopmonster = false;
            blockui = false;
            blockalpha = 0f;
        }
    }
    
    /// <summary>
    /// Maps type, then step, to an entry. GoToNextStep always moves to step + 1, so a gap in the
    /// step numbers ends a tutorial at the gap.
    /// </summary>
    private Dictionary<e_Type, Dictionary<int, CTutorialType>> tutorial_table = new Dictionary<e_Type, Dictionary<int, CTutorialType>>();

    public CTutorialControl(EControlID id, float priority)
        : base(id, priority)
    {
        highlight_component = null;
    }

    public override void OnDestroy()
    {
    }

    public override void Init()
    {

    }

    // - Load Data ------------------------------------------------------- //
    // 런타임중 데이터 다시 불러오기
    public override void LoadFromFile()
    {
        // A null resolver keeps the loader from fetching external DTDs or entities while parsing.
        XmlDocument xml = new XmlDocument();
        xml.XmlResolver = null;
        
        string fileName = "tutorial.xml";
        string filePath = ResourceSwitcher.StreamingAssetFilePath + fileName;
        
        // In eResources mode the plain file is read from streaming assets. Otherwise the updated
        // copy in the local bundle folder is decrypted to bytes and parsed from memory.
        if (ResourceSwitcher.Mode == ResourceSwitcher.eMode.eResources)
        {
            Stream stream = CDefine.LoadStreamingAsset(filePath);
            xml.Load(stream);
        }
        else
        {
            // The actual file name on disk comes from GetXmlUpdateInfo's completeName, not from
            // fileName itself.
            filePath = ResourceSwitcher.LocalAssetBundlePath + ResourceSwitcher.GetXmlUpdateInfo(fileName).completeName;
            // The decryption key is a fixed prefix joined with the file name.
            Stream stream = new MemoryStream(CEncryptor.DecryptToByte(filePath, "KEY_PREFIX_PLACEHOLDER" + Path.GetFileName(fileName)));
            xml.Load(stream);
        }
        
        // The table is never cleared first, so reloading at runtime merges into existing entries:
        // attributes present in the new file overwrite old values, and absent ones keep them.
        LoadTutorialTable(xml);
        // Completion is reported only after the table has been filled.
        CSingleton<CClient>.Instance.AddControlLoadComplete();
    }

    // - Load Binary ----------------------------------------------------- //

    private void LoadTutorialTable(XmlDocument XmlDoc)
    {        
        // Only root children named "content" are read. Each child of such a node is one step row
        // carrying attributes.
        XmlElement Root = XmlDoc.DocumentElement;
        XmlNodeList DataNodes = Root.ChildNodes;

        for (int i = 0; i < DataNodes.Count; i++)
        {            
            XmlNodeList ItemDataNodes = DataNodes[i].ChildNodes;
            for (int j = 0; j < ItemDataNodes.Count; j++)
            {                
                XmlAttributeCollection ItemDataItemAttributes = ItemDataNodes[j].Attributes;
                // Rows under any other group name match no case and are skipped.
                switch (DataNodes[i].Name)
                {
                    case "content":
                        {
                            // Rows with no Type value are skipped before anything is parsed.
                            if (ItemDataItemAttributes["Type"] == null || ItemDataItemAttributes["Type"].Value == string.Empty)
                                continue;

                            CTutorialType ctTutorial = null;
                            e_Type type = e_Type.none;
                            int step = 0;

                            if (ItemDataItemAttributes["Type"] != null && ItemDataItemAttributes["Type"].Value != string.Empty)
                                type = (e_Type)int.Parse(ItemDataItemAttributes["Type"].Value);
                            // A missing Step attribute files the row under step 0.
                            if (ItemDataItemAttributes["Step"] != null && ItemDataItemAttributes["Step"].Value != string.Empty)
                                step = int.Parse(ItemDataItemAttributes["Step"].Value);
                            // Type 0 is discarded, which keeps the none key out of the table.
                            if (type == e_Type.none)
                                continue;

                            // 정보가 없으면 넣어주고 있으면 가져오고
                            if (!tutorial_table.ContainsKey(type))
                            {
                                // A first row for a (type, step) pair creates its entry. A later
                                // row with the same pair edits that same entry, so its attributes
                                // overwrite the earlier values.
                                Dictionary<int, CTutorialType> cs_bramerex = new Dictionary<int, CTutorialType>();
                                ctTutorial = new CTutorialType();
                                cs_bramerex.Add(step, ctTutorial);
                                tutorial_table.Add(type, cs_bramerex);
                            }
                            else if (!tutorial_table[type].ContainsKey(step))
                            {
                                ctTutorial = new CTutorialType();
                                tutorial_table[type].Add(step, ctTutorial);
                            }
                            else
                                ctTutorial = tutorial_table[type][step];

                            // 몬스터 정지
                            if (ItemDataItemAttributes["StopMonster"] != null && ItemDataItemAttributes["StopMonster"].Value != string.Empty)
                                ctTutorial.stopmonster = (int.Parse(ItemDataItemAttributes["StopMonster"].Value) == 1 ? true : false);

                            // 화면 막음
                            if (ItemDataItemAttributes["BlockUI"] != null && ItemDataItemAttributes["BlockUI"].Value != string.Empty)
                                ctTutorial.blockui = (int.Parse(ItemDataItemAttributes["BlockUI"].Value) == 1 ? true : false);

                            if (ItemDataItemAttributes["ActiveUI"] != null && ItemDataItemAttributes["ActiveUI"].Value != string.Empty)
                                ctTutorial.activate_ui = ItemDataItemAttributes["ActiveUI"].Value;

                            if (ItemDataItemAttributes["Action"] != null && ItemDataItemAttributes["Action"].Value != string.Empty)
                                ctTutorial.action = ItemDataItemAttributes["Action"].Value;

                            if (ItemDataItemAttributes["BaseUI"] != null && ItemDataItemAttributes["BaseUI"].Value != string.Empty)
                                ctTutorial.baseui = ItemDataItemAttributes["BaseUI"].Value;

                            if (ItemDataItemAttributes["BGText"] != null && ItemDataItemAttributes["BGText"].Value != string.Empty)
                                ctTutorial.bgtext = ItemDataItemAttributes["BGText"].Value;

                            // float.Parse(string) uses the current thread culture's decimal
                            // separator.
                            if (ItemDataItemAttributes["BlockAlpha"] != null && ItemDataItemAttributes["BlockAlpha"].Value != string.Empty)
                                ctTutorial.blockalpha = float.Parse(ItemDataItemAttributes["BlockAlpha"].Value);

                            // The cast is unchecked; an integer outside e_Proc is stored as is.
                            if (ItemDataItemAttributes["Proc"] != null && ItemDataItemAttributes["Proc"].Value != string.Empty)
                                ctTutorial.proc = (e_Proc)int.Parse(ItemDataItemAttributes["Proc"].Value);
                        }
                        break;
                }
            }            
        }
        // Clears the parsed document once every value has been copied into the table.
        XmlDoc.RemoveAll();
        XmlDoc = null;
    }

    // ------------------------------------------------------------------- //

    // - Update ---------------------------------------------------------- //
    public override void Update()
    {
        // 현재 튜토리얼 타입을 가지고 옴
        CTutorialType type = this.GetTutorialType(this.tutorial_type_current, this.tutorial_step_current);
        // Covers both "no tutorial active" and a (type, step) pair with no row.
        if (type == null)
            return;

        // 현재 튜토리얼 진행 조건에 맞는 작업 처리 (문제가 생길 경우 튜토리얼 다시 진행)
        switch (type.proc)
        {
            // In demo mode, GoToNextStep runs first, so CheckTargetCount and UpdateShotDragUI see
            // the new step. If that call closed the tutorial, the type is none and both do
            // nothing.
            case e_Proc.push:
                if (CSingleton<CClient>.Instance.GameUser.demo_mode == true)        // 데모모드인 경우 실행
                {
                    CUIManager ui_manager = (CUIManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_UI_MANAGER);
                    CUI gamePlay_UI = ui_manager.evt;

                    this.GoToNextStep(gamePlay_UI);

                    // 몬스터 제거 체크
                    this.CheckTargetCount();

                    // 드래그 유도 화살표 생성
                    this.UpdateShotDragUI(gamePlay_UI);
                }
                else
                {
                    // Outside demo mode a push step waits while IsSkillReady is true, then
                    // restarts step - 1. For example, step 4 falls back to step 3, so such a step
                    // needs a row at step - 1.
                    if (this.IsSkillReady() == false)
                    {
                        CUIManager ui_manager = (CUIManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_UI_MANAGER);
                        CUI gamePlay_UI = ui_manager.evt;

                        // 현재 진행 단계 재시도
                        this.ResetTutorial(gamePlay_UI, this.GetTutorialType(tutorial_type_current, tutorial_step_current - 1), tutorial_type_current, tutorial_step_current - 1);
                    }
                }
                break;

            case e_Proc.drag:

                // Outside demo mode a drag step always falls back, two steps for bolt or spear and
                // one for the rest. In demo mode it advances once TargetInAim is true and keeps
                // the arrow updated until then.
                CUIManager ui_manager_drag = (CUIManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_UI_MANAGER);
                CUI gamePlay_UI_drag = ui_manager_drag.evt;
                if (CSingleton<CClient>.Instance.GameUser.demo_mode == false)
                {
                    // 현재 진행 단계 재시도
                    this.ResetTutorial(gamePlay_UI_drag, this.GetTutorialType(tutorial_type_current, GetDragPrevStep()), tutorial_type_current, GetDragPrevStep());
                }
                else if (true == TargetInAim())
                {
                    this.GoToNextStep(gamePlay_UI_drag);
                }
                else
                {
                    // 드래그 유도 화살표 생성
                    this.UpdateShotDragUI(gamePlay_UI_drag);
                }

                break;

            case e_Proc.shot:
                CUIManager ui_manager3 = (CUIManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_UI_MANAGER);
                CUI gamePlay_UI3 = ui_manager3.evt;

                // Finishing the shot wins over losing aim. Only when the shot is unfinished and
                // the target is also out of aim does the step fall back one and redraw the arrow.
                if (this.IsShotFinished())
                {                                                                    
                    // 다음 진행으로 진입
                    this.GoToNextStep(gamePlay_UI3);
                }
                else if (this.TargetInAim() == false)
                {
                    this.ResetTutorial(gamePlay_UI3, this.GetTutorialType(tutorial_type_current, tutorial_step_current - 1), tutorial_type_current, tutorial_step_current - 1);
                    // 드래그 유도 화살표 생성
                    this.UpdateShotDragUI(gamePlay_UI3);
                }
                break;

            case e_Proc.dodge:
                CUnitManager unit_manager = (CUnitManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_UNIT_MANAGER);
                CUnit user_unit = unit_manager.GetUserUnit();
                
                // The deadline is set on the first frame of the roll only. For a roll starting at
                // Time.time 10.0, auto_avoid_time becomes 12.5.
                if (user_unit.AnimCurState == CAnimatorController.e_State.Roll)
                {
                    if (this.auto_avoid_time <= 0f)
                    {
                        this.auto_avoid_time = Time.time + AUTO_AVOID_MAX_TIME;
                    }
                }
                else
                {
                    // 회피 후 제한시간이 지나면 넘어감
                    if (this.auto_avoid_time > 0f && this.auto_avoid_time < Time.time)
                    {
                        CUIManager ui_manager4 = (CUIManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_UI_MANAGER);
                        CUI gamePlay_UI4 = ui_manager4.evt;

                        // 다음 진행으로 진입
                        this.GoToNextStep(gamePlay_UI4);

                        // 다시 전투 개시
                        CMapManager map_manager = (CMapManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_MAP_MANAGER);
                        // Runs after GoToNextStep, so the map advances even when that call closed
                        // the tutorial.
                        map_manager.GotoNextStep();
                    }
                }
                break;

            case e_Proc.skill:
                // Checked every frame. Until the skill is ready, RefillSkill keeps forcing the
                // gauge and may itself jump to another step.
                if (this.IsSkillReady())
                {
                    CUIManager ui_manager5 = (CUIManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_UI_MANAGER);
                    CUI gamePlay_UI5 = ui_manager5.evt;

                    // 다음 진행으로 진입
                    this.GoToNextStep(gamePlay_UI5);
                }
                else
                {
                    // 스킬 게이지 강제 충전
                    this.RefillSkill();
                }
                break;

            case e_Proc.step:
                CUIManager ui_manager6 = (CUIManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_UI_MANAGER);
                CUI gamePlay_UI6 = ui_manager6.evt;
                // A step row with proc step lasts a single frame: the first Update advances both
                // the tutorial and the map.
                this.GoToNextStep(gamePlay_UI6);

                CMapManager map_manager2 = (CMapManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_MAP_MANAGER);
                map_manager2.GotoNextStep();
                break;
        }
    }

    // - Method ---------------------------------------------------------- //

    public void GoToNextStep(CUI ui)
    {
        // For example, at (bolt, 4) this looks up (bolt, 5). A missing row means the tutorial has
        // ended.
        CTutorialType tutorial_type = this.GetTutorialType(tutorial_type_current, tutorial_step_current + 1);

        // 다음이 없으면 튜토리얼 종료
        if (tutorial_type == null)
        {
            CMapManager map_manager = (CMapManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_MAP_MANAGER);
            // The same call ResetTutorial makes for steps that don't stop monsters, so monsters a
            // step paused are not left paused after the close.
            map_manager.ContinueAllMonster(false);

            this.CloseTutorial(ui);
        }
        else
            this.ResetTutorial(ui, tutorial_type, tutorial_type_current, tutorial_step_current + 1);
    }

    /// <summary>
    /// Entry point for starting a tutorial at any step. Unknown pairs are ignored. It does not
    /// clear the roll or refill deadlines.
    /// </summary>
    public void ActivateTutorial( CUI ui, e_Type type,int step )
    {
        // 튜토리얼에 존재 하지 않는 값인 경우 시행하지 않음
        CTutorialType cTutorial = this.GetTutorialType(type, step);
        if (cTutorial == null)
            return;

        // 튜토리얼 초기화
        this.ResetTutorial(ui, cTutorial, type, step);
    }

    // 타겟 마릿수를 검사함(스킬 튜토리얼 발동 전 조건 확인용)
    private void CheckTargetCount()
    {
        // Only the spear tutorial records a baseline. Calling this again replaces the baseline
        // with the current count.
        switch (this.tutorial_type_current)
        {
            case e_Type.spear:
                CMapManager map_manager = (CMapManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_MAP_MANAGER);
                this.target_count = map_manager.GetKillCount(TABLE_KEY_BOLT);
                break;
        }
    }

    // 사격이 끝났는지 체크 함(발동 끝나는 조건)
    private bool IsShotFinished()
    {
        // In demo mode this is always false. Outside it, shot1 and shot2 finish at once, while
        // bolt and spear finish only once m_UseSkillIndex reads 255.
        switch (this.tutorial_type_current)
        {
            case e_Type.bolt:
            case e_Type.spear:
                if (CSingleton<CClient>.Instance.GameUser.demo_mode == false)
                {
                    CUnitManager unit_manager = (CUnitManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_UNIT_MANAGER);
                    CUnit user_unit = unit_manager.GetUserUnit();
                    if (user_unit.PlayerInfo.m_UseSkillIndex == 255)
                    {
                        return true;
                    }
                }
                break;
            case e_Type.shot1:
            case e_Type.shot2:
                {
                    if (CSingleton<CClient>.Instance.GameUser.demo_mode == false)
                    {
                        return true;
                    }
                }
                break;
        }
        return false;
    }

    // 스킬 사용 가능 상태확인
    private bool IsSkillReady()
    {
        // Types other than spear and bolt always count as ready. Spear and bolt are ready only
        // when their own skill index is selected and the unit is not in AttackShoot.
        switch (this.tutorial_type_current)
        {
            case e_Type.spear:
                {
                    CUnitManager unit_manager = (CUnitManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_UNIT_MANAGER);
                    CUnit user_unit = unit_manager.GetUserUnit();
                    if (user_unit.PlayerInfo.m_UseSkillIndex != EQUIP_SKILL_INDEX_SPEAR || user_unit.AnimCurState == CAnimatorController.e_State.AttackShoot)
                    {
                        return false;
                    }
                }
                break;
            case e_Type.bolt:

                {
                    CUnitManager unit_manager = (CUnitManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_UNIT_MANAGER);
                    CUnit user_unit = unit_manager.GetUserUnit();
                    if (user_unit.PlayerInfo.m_UseSkillIndex != EQUIP_SKILL_INDEX_BOLT || user_unit.AnimCurState == CAnimatorController.e_State.AttackShoot)
                    {
                        return false;
                    }
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// For example, bolt at step 5 falls back to step 3, while shot1 at step 5 falls back to step
    /// 4.
    /// </summary>
    private int GetDragPrevStep()
    {
        switch (this.tutorial_type_current)
        {
            case e_Type.bolt:
            case e_Type.spear:
                return tutorial_step_current - 2;
        }
        return tutorial_step_current - 1;
    }

    // 스킬 튜토리얼에 사용되는 스킬의 게이지를 채워 줌
    private void RefillSkill()
    {
        // Works in two passes. The first pass picks the skill slot and the step to return to after
        // a refill. The second pass drives the 2-second refill timer and the mask visibility.
        // Other types match neither pass.
        CUIManager ui_manager = (CUIManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_UI_MANAGER);
        CUI gamePlay_UI = ui_manager.evt;

        // Stays at 255 for types that match no case; the second pass then does nothing for them.
        byte equip_skill_index = 255;
        int next_step = 0;

        switch (this.tutorial_type_current)
        {
            case e_Type.bolt:
                equip_skill_index = EQUIP_SKILL_INDEX_BOLT;
                next_step = 2;
                break;
            case e_Type.spear:
                {
                    CMapManager map_manager = (CMapManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_MAP_MANAGER);
                    // The 3 and 8 here have the same values as TARGET_KILL_COUNT and
                    // TUTORIAL_STEP_SPEAR_RESET. For example, with a baseline of 10 kills,
                    // reaching 13 jumps to step 8 and skips the refill.
                    if (map_manager.GetKillCount(TABLE_KEY_BOLT) - this.target_count >= 3)
                    {
                        this.ResetTutorial(gamePlay_UI, this.GetTutorialType(tutorial_type_current, 8), tutorial_type_current, 8);
                        return;
                    }
                }
                next_step = 3;
                equip_skill_index = EQUIP_SKILL_INDEX_SPEAR;
                break;
        }

        switch (this.tutorial_type_current)
        {
            case e_Type.bolt:
            case e_Type.spear:
                {
                    CUnitManager unit_manager = (CUnitManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_UNIT_MANAGER);
                    // The whole mask set is hidden while the refill waits and shown again when the
                    // gauge is restored.
                    Component skill_gage_effect = gamePlay_UI.GetUI("tutorial_mask_set(Clone)");
                    CUnit user_unit = unit_manager.GetUserUnit();
                    CPlayerInfo.cEquipSkill equip_skill = user_unit.PlayerInfo.GetEquipSkill(equip_skill_index);

                    // A null equip_skill skips the refill branch and only adjusts the mask
                    // visibility below.
                    if (equip_skill != null && equip_skill.m_iLeftCount <= 0)
                    {
                        if (this.skill_refill_time <= 0f)
                        {
                            // If the gauge first reads empty at Time.time 20, the refill happens
                            // on the first frame at or after 22.
                            this.skill_refill_time = Time.time + 2f;
                            skill_gage_effect.gameObject.SetActive(false);
                        }
                        else if (this.skill_refill_time <= Time.time)
                        {
                            CUIManager ui_manager2 = (CUIManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_UI_MANAGER);

                            // The remaining count is restored to the skill's _S_byReUse value, and
                            // the gauge UI is redrawn with it.
                            equip_skill.m_iLeftCount = ((CSkillControl)CSingleton<CClient>.Instance.Control(EControlID.CI_SKILL_CONTROL)).GetSkillInfo(equip_skill.m_iSkillID)._S_byReUse;
                            skill_gage_effect.gameObject.SetActive(true);
                            ui_manager2.UpdateSkillGageUI(user_unit);
                            // The deadline is cleared after the step is reset, so the next empty
                            // gauge starts a fresh 2-second wait.
                            this.ResetTutorial(gamePlay_UI, this.GetTutorialType(tutorial_type_current, next_step), tutorial_type_current, next_step);
                            this.skill_refill_time = 0f;
                        }
                    }
                    else if (user_unit.AnimCurState == CAnimatorController.e_State.AttackShoot)
                    {
                        // While the unit is shooting, the mask is hidden only if a skill index is
                        // in use (not 255).
                        if (skill_gage_effect.gameObject.activeSelf)
                        {
                            if (user_unit.PlayerInfo.m_UseSkillIndex != (byte)255)      // 돌발 이벤트 완료 체크용
                                skill_gage_effect.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        if (!skill_gage_effect.gameObject.activeSelf)
                            skill_gage_effect.gameObject.SetActive(true);
                    }
                }
                break;
        }
    }

    // 타겟이 조준점 안에 있는지 체크 함(자동 발동 제외한 스킬 튜토리얼 단계에서 사용되는 조건)
    private bool TargetInAim()
    {
        // Spear uses a fixed world point, bolt uses the unit's cOtherAttackUnit, and shot1 and
        // shot2 use the camera's aim target. Every other type is never in aim.
        switch (this.tutorial_type_current)
        {
            case e_Type.spear:
                {
                    CCameraManager camera_manager = (CCameraManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_CAMERA_MANAGER);
                    Vector3 dest_position = Vector3.zero;
                    camera_manager.Convert3Dto2D(tmp_target_position, ref dest_position);
                    // Only the horizontal offset counts. For example, a projected x of -30 gives
                    // 30, which is under 50 and so in aim; an x of 60 is not.
                    dest_position.x = Mathf.Abs(dest_position.x);
                    dest_position.y = 0f;
                    dest_position.z = 0f;
                    if (dest_position.x < TARGET_MAX_2D_DISTANCE_X)
                    {
                        return true;
                    }
                }
                break;
            case e_Type.bolt:
                {
                    CUnitManager unit_manager = (CUnitManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_UNIT_MANAGER);
                    CUnit user_unit = unit_manager.GetUserUnit();
                    if (user_unit.cOtherAttackUnit != null)
                        return true;
                }
                break;
            case e_Type.shot1:
            case e_Type.shot2:
                {
                    CCameraManager camera_manager = (CCameraManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_CAMERA_MANAGER);
                    if (camera_manager.UpdateAimTarget() != null)
                    {
                        return true;
                    }
                }
                break;
        }
        return false;
    }

    // 타겟을 향해 표시되는 UI를 활성화
    private void UpdateShotDragUI(CUI ui)
    {
        CUnitManager unit_manager = (CUnitManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_UNIT_MANAGER);
        // Searched once up front. It is null when no enemy is found, which the second pass handles
        // before the third uses it.
        CUnit target_unit = unit_manager.SearchToNearestEnemy(unit_manager.GetUserUnit(), false, true);
        CCameraManager camera_manager = (CCameraManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_CAMERA_MANAGER);
        Component drag_ani = null;
        Vector3 dest_position = Vector3.zero;

        // The first pass picks which animation object to move. shot2 uses wait_target_ani, while
        // shot1, bolt and spear share drag_target_ani.
        switch (this.tutorial_type_current)
        {
            case e_Type.shot2:  // 몬스터가 안보이면 비활성화
                drag_ani = ui.GetUI("wait_target_ani");

                break;
            case e_Type.shot1: // 몬스터가 화면에 보이는 경우도 비활성화 함
            case e_Type.bolt:
            case e_Type.spear:
                drag_ani = ui.GetUI("drag_target_ani");
                break;
        }

        switch (this.tutorial_type_current)
        {
            case e_Type.spear: // 몬스터가 보이든 안보이든 화살표 이펙트가 작동되는건 멈추고 싶다 함
                // For spear the moving marker is always hidden, and only the arrow in the third
                // pass shows direction.
                drag_ani.gameObject.SetActive(false);
                break;
            case e_Type.shot1: // 몬스터가 화면에 보일때 레이더 표시가 발동안되야함
            case e_Type.shot2:
            case e_Type.bolt:
                // Returning here also skips the third pass, which would read target_unit's
                // position.
                if (target_unit == null)
                {
                    drag_ani.gameObject.SetActive(false);
                    return;
                }
                else
                    drag_ani.gameObject.SetActive(true);

                // Places the marker above the target by adding its height along the main camera's
                // up vector, then projects that point to screen space.
                dest_position = target_unit.Move.m_Position  +  target_unit.GetHeight()  * camera_manager.GetCamera(CCameraManager.E_CAMERA.CAMERA_MAIN).transform.up;
                camera_manager.Convert3Dto2D(dest_position, ref dest_position);
                // The marker's own z is kept, so only its screen x and y change.
                dest_position.z = drag_ani.transform.localPosition.z;
                drag_ani.transform.localPosition = dest_position;

                break;
        }

        // The third pass rotates drag_img_ani so that its down axis points from the screen origin
        // toward the projected point. shot2 has no case here and keeps its current rotation.
        switch (this.tutorial_type_current)
        {
            case e_Type.spear: // 화살표가 고정된 방향을 가리킴
                camera_manager.Convert3Dto2D(tmp_target_position, ref dest_position);
                drag_ani = ui.GetUI("drag_img_ani");
                dest_position.z = 0f;
                drag_ani.transform.localRotation = Quaternion.FromToRotation(Vector3.down, dest_position.normalized);
                break;
            case e_Type.shot1:  // 가장 가까운 몬스터를 가리킴
            case e_Type.bolt:
                {
                    CCameraManager c_camera_manager = (CCameraManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_CAMERA_MANAGER);
                    // Uses the target's base position without the height offset the marker uses.
                    c_camera_manager.Convert3Dto2D(target_unit.Move.m_Position, ref dest_position);
                    drag_ani = ui.GetUI("drag_img_ani");
                    dest_position.z = 0f;
                    drag_ani.transform.localRotation = Quaternion.FromToRotation(Vector3.down, dest_position.normalized);
                }
                break;
        }
    }

    // 진행 단계 재시도
    private void ResetTutorial(CUI ui, CTutorialType tutorial, e_Type type, int step)
    {
        // Applies one step's settings to the UI and makes that step current. The tutorial argument
        // must be non-null; callers pass GetTutorialType results.
        CMapManager map_manager = (CMapManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_MAP_MANAGER);

        // 튜토리얼 마스크 UI가 없으면 생성
        Component tutorial_UI = ui.GetUI("tutorial_mask_set(Clone)");
        if (tutorial_UI == null)
        {
            // Instantiated once. Unity names the copy with a "(Clone)" suffix, which is the name
            // every later lookup in this class uses.
            GameObject asset = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/tutorial_mask_set"));
            ui.AddDynamicUI(asset.transform, "Anchor");
        }

        // 모든 몬스터 일시정지
        if (tutorial.stopmonster == true)
            map_manager.PauseAllMonster(true);
        else
            map_manager.ContinueAllMonster(false);

        // 화면 막음 마스크 활성화 여부
        ui.ActiveUI("mask_img", tutorial.blockui, false);

        // 메시지를 터치할 수 있는 경우
        if (tutorial.blockui == true)
        {
            // A tap on the blocking mask sends the step's action to ui, so the row's Action
            // decides what tapping does.
            ui.EditButtonLinkFunction("mask_img", tutorial.action, UIButtonMessage.Trigger.OnClick);
            ui.EditButtonLinkScript("mask_img", ui, UIButtonMessage.Trigger.OnClick);
            ui.SetAlpha("mask_img", tutorial.blockalpha, false);
        }

        // 배경 텍스트 설정
        if (string.IsNullOrEmpty(tutorial.bgtext) == false)
        {
            ui.EditUILabelText("tutorial_center_msg_text", null, tutorial.bgtext);
        }
        else
        {
            // Clearing the text keeps the previous step's message from staying on screen.
            ui.EditUILabelText("tutorial_center_msg_text", string.Empty);
        }

        // 현재 진행하는 튜토리얼 타입 저장
        this.tutorial_type_current = type;
        this.tutorial_step_current = step;

        // UI 위치 조정
        ResetActiveUI(ui, tutorial.activate_ui);
        
        // 하달 UI의 내용 변경 이벤트 전달
        ResetContent(ui, tutorial.baseui);
        
        // Shows the mask set again if CloseTutorial or RefillSkill left it hidden.
        if (ui.GetActiveUI("tutorial_mask_set(Clone)") == false)
        {
            ui.ActiveUI("tutorial_mask_set(Clone)", true, false);
        }

    }

    //-------------------------------------------------------------------- //

    private CTutorialType GetTutorialType(e_Type type, int step)
    {
        // Returns null when the type or the step is missing. ActivateTutorial and GoToNextStep
        // check for this; Update's fallbacks and RefillSkill pass the result straight on.
        if (tutorial_table.ContainsKey(type) == false || tutorial_table[type].ContainsKey(step) == false)
            return null;

        return tutorial_table[type][step];
    }

    // 하달 UI에게 내용 변경 이벤트 전달
    private void ResetContent(CUI ui, string current_base_ui)
    {
        // Visits every row with a base UI name. Matching names are shown and all others hidden, so
        // a null or empty current_base_ui hides every base UI.
        foreach (e_Type type_key in this.tutorial_table.Keys)
        {
            foreach (int step_key in this.tutorial_table[type_key].Keys)
            {
                if(string.IsNullOrEmpty(tutorial_table[type_key][step_key].baseui) == false )
                    ui.ActiveUI(tutorial_table[type_key][step_key].baseui, (tutorial_table[type_key][step_key].baseui == current_base_ui ? true : false), false);
            }
        }
    }

    // 튜토리얼 진행을 종료 조취를 취함
    public void CloseTutorial(CUI ui)
    {
        // The highlight is returned to its parent before the mask is hidden, so it does not
        // disappear along with the mask.
        this.ReleaseActiveUI(ui);

        ui.ActiveUI("tutorial_mask_set(Clone)", false, false);

        // With the type back to none, Update stops at its null check until ActivateTutorial runs
        // again.
        this.tutorial_type_current = e_Type.none;
        this.tutorial_step_current = 0;
        this.auto_avoid_time = 0f;

    }

    private void ResetActiveUI(CUI ui, string ui_name)
    {
        this.ReleaseActiveUI(ui);

        // An empty name, or an element GetUI cannot find, leaves nothing highlighted.
        if ( string.IsNullOrEmpty(ui_name) == true )
        {
            return;
        }
        else
            highlight_component = ui.GetUI(ui_name);

        if (highlight_component == null)
        {
            return;
        }

        // Assumes the mask set exists; ResetTutorial creates it before calling this.
        Component tutorial_mask = ui.GetUI("tutorial_mask_set(Clone)");

        // The parent is recorded before reparenting so ReleaseActiveUI can restore it.
        this.highlight_parent_cache = highlight_component.gameObject.transform.parent;
        highlight_component.gameObject.transform.localPosition -= new Vector3(0f, 0f, HIGHLIGHT_DEPTH_PLUS);
        ui.ChangeParent(highlight_component.gameObject, tutorial_mask.gameObject.transform);
    }

    private void ReleaseActiveUI(CUI ui)
    {
        // Uses UnityEngine.Object's bool conversion, which is false for null and for destroyed
        // objects alike.
        if (this.highlight_component)
        {
            highlight_component.gameObject.transform.localPosition += new Vector3(0f, 0f, HIGHLIGHT_DEPTH_PLUS);
            ui.ChangeParent(this.highlight_component.gameObject, this.highlight_parent_cache);

            // Both fields are cleared, so a second call does nothing.
            this.highlight_component = null;
            this.highlight_parent_cache = null;
        }
    }
}
