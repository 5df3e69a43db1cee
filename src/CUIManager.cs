/*
 * Drives the in-game battle UI through the CGamePlayUI held in evt. Each Update pass shows and
 * expires timed result labels, then shows, moves and expires the floating texts in damageText,
 * then refreshes the mission-condition labels. On frames with no pending state change it also runs
 * the intro setup. Other managers call the Add and Update methods to spawn effects, floating 2D
 * and 3D texts, danger and target marks, HP bars and skill gauges. Floating texts get a "|n"
 * suffix from effectIdx, and their child widgets are looked up by that suffix. ResetStep fills
 * MissionCondition and cnt_array, which later map each condition to one of six UI slots. Init must
 * run first, because it sets evt and ModelParent.
 */
using UnityEngine;
using System.Collections.Generic;

public class CUIManager : CManager
{
	/// <summary>
	/// One floating UI item kept in damageText. UpdataDamageUI activates it once, updates it every
	/// frame according to type, and releases it 2 seconds after life_time.
	/// </summary>
	public class cGameText
	{
        public CVisual visual;

		/// <summary>
		/// A timestamp taken from Time.time, not a duration. UpdataDamageUI drops the entry once
		/// life_time + 2 is less than Time.time. AddText2DUI resets this value to keep an existing
		/// HP bar alive.
		/// </summary>
		public float life_time;
        /// <summary>
        /// Chooses the per-frame work in UpdataDamageUI. hpbar follows the unit's head and shows
        /// its HP, damage lays out digit sprites and follows message_position, and none only gets
        /// activated and later expired.
        /// </summary>
        public enum e_Type
        {
            none,
            hpbar,
            damage,
        };
        public e_Type type;

        ////////////////// hp bar
        public CUnit unit = null;

        ////////////////// text
        public Vector3 message_position = Vector3.zero;

        ////////////////// damage
        public int damage;
        /// <summary>
        /// Starts false. The first UpdataDamageUI pass sets it, so activation and digit setup run
        /// only once per entry.
        /// </summary>
        public bool play;
		/// <summary>
		/// The "|n" suffix read back from the visual's name. It is appended to child widget names
		/// such as "UISprite_num1" or "sprite_play_monsterHP" so each copy can be addressed on its
		/// own.
		/// </summary>
		public string idx;
	}

    /// <summary>
    /// A named result label scheduled by AddResultText. DrawResultText shows it once Time.time
    /// passes add_time, and hides and removes it once Time.time passes destroy_time.
    /// </summary>
    class CResultText
    {
        public string name;
        /// <summary>
        /// Kept as passed in and compared straight with Time.time, so callers give an absolute
        /// time. destroy_time, by contrast, is stored as the current time plus the given delay.
        /// </summary>
        public float add_time;
        public float destroy_time;
        public bool is_added;
    }

	int idx = new int();
	/// <summary>
	/// Source of the unique "|n" suffixes for floating texts. It goes up by one after every
	/// floating visual is created and is never reset here, so suffixes run "|0", "|1" and on.
	/// </summary>
	int effectIdx = new int();

    bool is_missile_over;
    List<CResultText> released_text;
    CGamePlayUI gamePlayUI;
    /// <summary>
    /// Found by name in Init. Effects, damage effects, stun stars and tentacles are reparented
    /// under it once created.
    /// </summary>
    GameObject ModelParent;
    /// <summary>
    /// The current step's conditions. The position of each one in this list is the index into
    /// cnt_array, both in ResetStep and in UpdateConditionProgress.
    /// </summary>
    List<CMapCondition> MissionCondition = new List<CMapCondition>();
	List<cGameText> damageText = new List<cGameText>();
    /// <summary>
    /// Maps a condition's list position to its UI slot number. ResetStep gives objective slots 0 to
    /// 2 and fail-condition slots 3 to 5, so the array is sized for six slots.
    /// </summary>
    int[] cnt_array = new int[6];
    /// <summary>
    /// The boss HP prefab name, which is different on pvp maps. The same string plus "(Clone)boss"
    /// is the name used to find and remove the live bar.
    /// </summary>
    public string bossHpUI
    {
        get
        {
            if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
                return "play_PVP_HP";

            return "play_bossHP";
        }
    }

    /// <summary>
    /// The scene's CGamePlayUI, found in Init. Nearly every UI change in this class goes through it
    /// by object name.
    /// </summary>
    public CGamePlayUI evt
    {
        get { return gamePlayUI; }
        set { gamePlayUI = value; }
    }

    /// <summary>
    /// Only released_text is created here; the other lists are created where they are declared.
    /// </summary>
    public CUIManager(EManagerID ManagerID, float fProcessFrame) : base(ManagerID, fProcessFrame)
    {
        released_text = new List<CResultText>();
    }
    /// <summary>
    /// Empties and drops released_text. No result-text method can be used after this, since they
    /// all read the list.
    /// </summary>
    public override void OnDestroy()
    {
        for (int i = 0; i < released_text.Count; i++)
            released_text[i] = null;

        released_text.Clear();
        released_text = null;
    }

    /// <summary>
    /// Forgets every pending or shown result entry without hiding each one by name. Only the
    /// "txt_result" object is turned off.
    /// </summary>
    public void ClearResultText()
    {
        for (int i = 0; i < released_text.Count; i++)
            released_text[i] = null;

        released_text.Clear();

        evt.ActiveUI("txt_result", false);
    }

    /// <summary>
    /// Looks up the scene UI and ModelParent, then derives the touch area from the attack button.
    /// This must run before any method that uses evt or ModelParent.
    /// </summary>
    public override void Init()
    {
        evt = (CGamePlayUI)GameObject.FindObjectOfType(typeof(CGamePlayUI));
        ModelParent = GameObject.Find("ModelMissile");

        CDefine.EMPTY_TOUCH = evt.GetLocalPosition("btt_attack0_set");

        // Builds the area around the button's position: x is center.x minus half the sprite width,
        // y is center.y minus half the height, then the full width and height. For example, a
        // center of (100, -50) and an 80x60 sprite gives (60, -80, 80, 60).
        CDefine.TOUCH_EMPTY_AREA.Set(
            CDefine.EMPTY_TOUCH.x - evt.GetUISpriteWidth("ui_btt_attack0_bg") * 0.5f,
            CDefine.EMPTY_TOUCH.y - evt.GetUISpriteHeight("ui_btt_attack0_bg") * 0.5f,
            evt.GetUISpriteWidth("ui_btt_attack0_bg"),
            evt.GetUISpriteHeight("ui_btt_attack0_bg"));

        // The panel is created once and put on layer 8. Target marks, danger marks, 2D texts and
        // in-game UI are later attached to it by name.
        if (evt.GetUI("dynamicUIPanel") == null)
        {
            GameObject panel = new GameObject("dynamicUIPanel");
            evt.AddDynamicUI(panel.transform, "Anchor");
            evt.SetLayer(panel.name, 8, true);
        }
    }

    /// <summary>
    /// Loads nothing itself. It only reports completion to the game main manager, so that manager's
    /// count of loaded managers advances.
    /// </summary>
    public override void LoadFromFile()
    {
        CGameMain gameMain = (CGameMain)Manager(EManagerID.MI_GAME_MAIN);
        gameMain.AddManagerLoadComplete();
    }

    /// <summary>
    /// Result labels first, then floating texts, then mission labels. Intro handling runs last and
    /// only when no state change is pending.
    /// </summary>
    public override void Update()
    {
        DrawResultText();
		UpdataDamageUI ();
        UpdateConditionProgress();

        // curState equal to changeState means no transition is queued. UpdateEventState is called
        // only on such frames.
        if (CSingleton<CState>.Instance.curState == CSingleton<CState>.Instance.changeState)
            UpdateEventState();
    }

    /// <summary>
    /// Only ESTATE_INTRO has work. It rebuilds the buff icon list from the user's consumed items,
    /// clears the conditions and asks the map manager for the next step.
    /// </summary>
    void UpdateEventState()
    {
        switch (CSingleton<CState>.Instance.curState)
        {
            case CState.E_EVENT_STATES.ESTATE_INIT:
                break;
            case CState.E_EVENT_STATES.ESTATE_INTRO:
                {
                    GameObject prefab;

                    ////////////////// burf list

                    prefab = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/ui_burf_icon"));
                    evt.AddDynamicUI(prefab.transform, "Anchor");

                    CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);

                    GameObject element = null;

                    // The consume part of the item list. It is keyed by item id, and those same
                    // ids are used as name suffixes for the list elements.
                    Dictionary<int, CItemInfo> consume = itemControl.p_ddItemList[CItemInfo.e_Part.consume];

                    CItemInfo consume_item = null;

                    // Removes any element left for every known consume item, so the list is
                    // rebuilt from nothing each time.
                    foreach (int idx in consume.Keys)
                    {
                        evt.RemoveDynamicUI("ui_burf_element(Clone)" + idx);
                    }

                    prefab = (GameObject)ResourceSwitcher.Load("Prefabs/UI/ui_burf_element");
                    // Every id the user consumed must be a key of consume, since the indexer is
                    // used. The null check only skips entries whose stored value is null.
                    foreach (int idx in CSingleton<CClient>.Instance.GameUser.User_Info.ConsumeItemIds)
                    {
                        consume_item = consume[idx];

                        if (consume_item == null)
                            continue;

                        // An element is added only if none with this id suffix exists yet. The
                        // suffix passed to AddDynamicUI is the id, matching the name checked here.
                        if (evt.GetUI("ui_burf_element(Clone)" + idx) == null)
                        {
                            element = (GameObject)GameObject.Instantiate(prefab);

                            evt.AddDynamicUI(element.transform, "list_grid", idx.ToString());
                            evt.EditUISprite("image_item" + idx, consume_item.resName);
                        }
                    }
                    // Repositions the grid right away so the new elements are laid out on this
                    // frame.
                    evt.SetUIGridRepositionNow("list_grid", true);

                    // The old conditions are dropped before advancing, so UpdateConditionProgress
                    // has nothing to draw until ResetStep fills the list again.
                    MissionCondition.Clear();
                    ((CMapManager)Manager(EManagerID.MI_MAP_MANAGER)).GotoNextStep();
                }
                break;
            case CState.E_EVENT_STATES.ESTATE_PLAYING:
                break;
            case CState.E_EVENT_STATES.ESTATE_RESULT:
                break;
            case CState.E_EVENT_STATES.ESTATE_END_GAME:
                break;
        }
    }

    /// <summary>
    /// Assigns each condition a UI slot and sets up its label. Conditions whose next scripts hold a
    /// lose action take fail slots 3, 4 and 5 in order; the rest take objective slots 0, 1 and 2.
    /// For example, conditions [win, lose, win] give cnt_array [0, 3, 1], fail_cnt ends at 4 and
    /// success_cnt at 2. Both header labels are then shown, and slots 4, 5 and 2 are hidden.
    /// </summary>
    public void ResetStep()
    {
        CMapManager mapManager = (CMapManager)Manager(EManagerID.MI_MAP_MANAGER);
        MissionCondition = mapManager.GetProgress();

        int fail_cnt = 3;
        int success_cnt = 0;
        int idx = 0;
        foreach (CMapCondition iter in MissionCondition)
        {
            bool is_need_lose = false;
            // Unknown action ids are skipped. The first lose action found settles the condition as
            // a fail condition.
            foreach (int action in iter.mlstNextScript)
            {
                CMapAction action_info = mapManager.GetMapAction(action);
                if (action_info == null)
                    continue;

                if (action_info.Type == CMapAction.e_Action.lose)
                {
                    is_need_lose = true;
                    break;
                }
            }

            if (is_need_lose == true)
            {
                cnt_array[idx] = fail_cnt;
                fail_cnt++;
                // A timed fail condition keeps its original color, while any other fail condition
                // is drawn red.
                if (iter.mCondition == CMapCondition.e_Condition.time)
                {
                    evt.RevertOriginalColor("mission_name_" + cnt_array[idx], false);
                }
                else
                    evt.SetColor("mission_name_" + cnt_array[idx], Color.red, false);
            }
            else
            {
                cnt_array[idx] = success_cnt;
                success_cnt++;
                evt.RevertOriginalColor("mission_name_" + cnt_array[idx], false);
            }

            // Stops any tween left running in this slot from an earlier step and restores its
            // scale, so every slot starts still.
            evt.EnableSelfTweener("mission_index_ani_" + cnt_array[idx], false);
            evt.RevertOriginalScale("mission_index_ani_" + cnt_array[idx], false);

            evt.EditUILabelText("mission_name_" + cnt_array[idx], null, iter.mstrExp);
            evt.ActiveUI("mission_name_" + cnt_array[idx], true, false);

            // place and actionComplete conditions have no count or clock, so their value label is
            // hidden.
            switch (iter.mCondition)
            {
                case CMapCondition.e_Condition.place:
                case CMapCondition.e_Condition.actionComplete:
                    evt.ActiveUI("mission_value_" + cnt_array[idx], false, false);
                    break;
                default:
                    evt.ActiveUI("mission_value_" + cnt_array[idx], true, false);
                    break;
            }
            idx++;
        }

        // fail_cnt starts at 3, so a value above 3 means at least one fail condition exists.
        evt.ActiveUI("label_fail_condition", fail_cnt > 3 ? true : false, false);
        evt.ActiveUI("label_objective", success_cnt > 0 ? true : false, false);

        // Hides the fail slots left unused, from the next free one up to slot 5.
        for (; fail_cnt < 6; fail_cnt++)
        {
            evt.EnableSelfTweener("mission_index_ani_" + fail_cnt, false);
            evt.RevertOriginalScale("mission_index_ani_" + fail_cnt, false);

            evt.ActiveUI("mission_value_" + fail_cnt, false, false);
            evt.ActiveUI("mission_name_" + fail_cnt, false, false);
        }

        // Hides the objective slots left unused, from the next free one up to slot 2.
        for (; success_cnt < 3; success_cnt++)
        {
            evt.EnableSelfTweener("mission_index_ani_" + success_cnt, false);
            evt.RevertOriginalScale("mission_index_ani_" + success_cnt, false);

            evt.ActiveUI("mission_value_" + success_cnt, false, false);
            evt.ActiveUI("mission_name_" + success_cnt, false, false);
        }
    }

    /// <summary>
    /// Creates the boss bar only when no "(Clone)boss" object exists and fills it at full. A
    /// mercenary's name goes in the second argument of EditUILabelText and any other unit's name in
    /// the third, with the other left empty or null.
    /// </summary>
    public void AddBossHP(CUnit unit)
    {
        if (evt.GetUI(bossHpUI + "(Clone)" + "boss") == null)
        {
            GameObject prefab = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/" + bossHpUI));
            string unit_name = string.Empty;
            string mon_name = null;

            if (unit.UnitType == CUnit.e_UnitType.mercenary)
                unit_name = unit.ExcelInfo.strName;
            else
                mon_name = unit.ExcelInfo.strName;

            evt.AddDynamicUI(prefab.transform, "Anchor", "boss");

            evt.EditUILabelText("uilabel_name" + "boss", unit_name, mon_name);
            evt.EditUILabelText("uilabel_hp" + "boss", CDefine.FloorPoint(unit.UnitInfo.CUR_HP, 0) + "/" + CDefine.FloorPoint(unit.UnitInfo.MaxHP, 0));

            evt.EditUISpriteFillAmount("hp_bar_fill" + "boss", 1f);
        }

        // Incremented on every call, including calls where the bar already existed.
        idx++;
    }
    /// <summary>
    /// Makes sure the bar exists, then refreshes its name, HP text and fill. A non-zero back_fill
    /// also animates the back bar from back_fill's share of MaxHP to the current share. The bar is
    /// removed one second after HP reaches zero.
    /// </summary>
    public void UpdateBossHP(CUnit unit, float back_fill = 0)
    {
        AddBossHP(unit);

        string AddBossHPUI = "boss";

        string unit_name = string.Empty;
        string mon_name = null;

        if (unit.UnitType == CUnit.e_UnitType.mercenary)
            unit_name = unit.ExcelInfo.strName;
        else
            mon_name = unit.ExcelInfo.strName;

        float cur_hp = unit.UnitInfo.CUR_HP;

        // A living unit with fractional HP reads as 1, so 0.4 HP shows "1/..." and not "0/...".
        // The fill still uses the raw CUR_HP, and the clamped value also keeps the removal check
        // below from firing.
        if (0f < cur_hp && cur_hp < 1f)
            cur_hp = 1f;
			
        evt.EditUILabelText("uilabel_name" + AddBossHPUI, unit_name, mon_name);
        evt.EditUILabelText("uilabel_hp" + AddBossHPUI, CDefine.FloorPoint(cur_hp, 0) + "/" + CDefine.FloorPoint(unit.UnitInfo.MaxHP, 0));

        evt.EditUISpriteFillAmount("hp_bar_fill" + AddBossHPUI, CDefine.CalPercent(unit.UnitInfo.MaxHP, unit.UnitInfo.CUR_HP));

        if (back_fill != 0)
            evt.AddUISpriteFillAmount("hp_bar_fill_back" + AddBossHPUI, 0f, 1f, CDefine.CalPercent(unit.UnitInfo.MaxHP, back_fill), CDefine.CalPercent(unit.UnitInfo.MaxHP, unit.UnitInfo.CUR_HP));

        // Removal is left to a coroutine on evt with a 1 second delay, so the emptied bar stays
        // visible briefly.
        if (cur_hp <= 0f)
            evt.StartCoroutine(evt.DelayRemoveDynamicUI(1f, bossHpUI + "(Clone)" + AddBossHPUI));
    }

    /// <summary>
    /// Walks the list with a manual index that advances only when the entry stays. A due entry is
    /// shown and every other shown entry is hidden, so only the newest result is visible. An entry
    /// whose destroy_time passes before its add_time is removed without ever being shown; for
    /// example, at time 1 with add_time 5 and delay 3, destroy_time is 4 and the entry is dropped
    /// at 4.1.
    /// </summary>
    public void DrawResultText()
    { 
        for (int i = 0; i < released_text.Count; )
        {
            CResultText released = released_text[i];

            if (released.is_added == false && released.add_time < Time.time)
            {
                released.is_added = true;
                this.evt.ActiveUI(released.name, true);
                OffOtherResult(released.name);
                ++i;
            }
            else if (released.destroy_time < Time.time)
            {
                this.evt.ActiveUI(released.name, false);
                released_text.RemoveAt(i);
                released = null;
            }
            else
                ++i;
        }
    }
    /// <summary>
    /// Forwards with false for the last argument.
    /// </summary>
    public void AddResultText(string obj, float add_time, float destroy_time)
    {
        AddResultText(obj, add_time, destroy_time, false);
    }
    /// <summary>
    /// If an entry with this name is already shown, its destroy_time is pushed out to now plus
    /// destroy_time and nothing is added. Otherwise a new pending entry is queued. Pending entries
    /// are not matched, so repeated calls before the first one shows queue more than one entry.
    /// </summary>
    public void AddResultText(string obj, float add_time, float destroy_time, bool flawed_same_name )
    {
        CResultText _result_text;

        bool already_init = false;

        for (int i = 0; i < released_text.Count; i++)
        {
            _result_text = released_text[i];
            if (_result_text.is_added == true && _result_text.name == obj)
            {
                _result_text.destroy_time = Time.time + destroy_time;
                already_init = true;
                break;
            }
        }

        if (already_init == false)
        {
            _result_text = new CResultText();
            _result_text.name = obj;
            _result_text.add_time = add_time;
            _result_text.destroy_time = Time.time + destroy_time;
            _result_text.is_added = false;

            released_text.Add(_result_text);
        }   
    }
    /// <summary>
    /// Hides every shown entry except the given name. Hidden entries stay in the list until their
    /// destroy_time, and DrawResultText does not show them again.
    /// </summary>
    public void OffOtherResult(string the_other)
    {
        for (int i = 0; i < released_text.Count; i++)
        {
            CResultText released = released_text[i];
            if (released.is_added == true && released.name != the_other)
                this.evt.ActiveUI(released.name, false);
        }
    }

    #region HitParticleSpawn
    /// <summary>
    /// Turns off the whole "FX_set" object in one call.
    /// </summary>
    public void OffAllParticle()
    {
        this.evt.ActiveUI("FX_set", false);
    }
    #endregion

    #region TargetMark
    /// <summary>
    /// Creates a main mark and a sub mark for the unit and stores them on it. Both are attached to
    /// dynamicUIPanel with the unit id as suffix and start hidden. A null unit is ignored.
    /// </summary>
    public void AttachTargetMark(CUnit unit)
    {
        if (unit == null)
            return;
		
        unit.TargetMark = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/play_target_main"));
        unit.TargetArrow = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/play_target_sub"));

        unit.TargetMark.name = "UnitTargetMarkM";
        unit.TargetArrow.name = "UnitTargetMarkS";

        evt.AddDynamicUI(unit.TargetMark.transform, "dynamicUIPanel", unit.iUnitID.ToString());
        evt.AddDynamicUI(unit.TargetArrow.transform, "dynamicUIPanel", unit.iUnitID.ToString());

        unit.TargetMark.SetActive(false);
        unit.TargetArrow.SetActive(false);
    }
    #endregion

    #region DangerMark
    /// <summary>
    /// A unit takes priority over a missile. Mercenaries get no mark, and neither do Object units
    /// with zero attack range. The mark is returned hidden on layer 8, and the caller keeps it and
    /// passes it to UpdatePositionToDangerMark. If both arguments are null the result is null.
    /// </summary>
    public GameObject CreateAttachDangerMark(CUnit unit, CMissile missile, string uid)
    {
        if (unit != null)
        {
            if (unit.UnitType == CUnit.e_UnitType.mercenary)
                return null;

            if (unit.UnitType == CUnit.e_UnitType.Object)
            {
                if (unit.ExcelInfo.fAtkRange == 0f)
                    return null;
            }

            GameObject danger = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/danger_mark"));
            danger.name = "UnitDangerMark";

            evt.AddDynamicUI(danger.transform, "dynamicUIPanel", uid);
            evt.SetLayer(danger.name, 8, true);

            danger.SetActive(false);

            return danger;
        }

        if(missile != null)
        {
            GameObject danger = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/danger_mark"));
            danger.name = "MissileDangerMark";

            evt.AddDynamicUI(danger.transform, "dynamicUIPanel", uid);
            evt.SetLayer(danger.name, 8, true);

            danger.SetActive(false);

            return danger;
        }

        return null;
    }

    /// <summary>
    /// Puts the danger mark at the screen edge nearest its target and shows it only when the target
    /// falls outside the box. Nothing happens if either object is null, and the mark is hidden
    /// while is_missile_over is set.
    /// </summary>
    public void UpdatePositionToDangerMark(GameObject dangerMark, Vector3 m_vPos, CVisual testMark)
    {
        if (testMark == null)
            return;

        if (dangerMark == null)
            return;

        CCameraManager cameraManager = (CCameraManager)Manager(EManagerID.MI_CAMERA_MANAGER);

        if (is_missile_over)
        {
            dangerMark.SetActive(false);
            return;
        }

        // When the visual has a head socket, its position replaces the one passed in.
        if (testMark.bipSockets != null && testMark.bipSockets.ContainsKey("Bip01 Head"))
        {
            m_vPos = testMark.bipSockets["Bip01 Head"].transform.position;
        }

        // After conversion, z is cleared so the mark sits on the UI plane.
        cameraManager.Convert3Dto2D(m_vPos, ref m_vPos);
        m_vPos.z = 0f;

        // Clamps to x in [-370, 370] and y in [-215, 215], and notes whether any clamp happened.
        // For example, (500, 100) becomes (370, 100) and is shown, while (100, 100) stays as it is
        // and is hidden.
        bool is_outside = false;
        if (m_vPos.x < -370f)
        {
            m_vPos.x = -370f;
            is_outside = true;
        }
        else if (370f < m_vPos.x)
        {
            m_vPos.x = 370f;
            is_outside = true;
        }

        if (m_vPos.y < -215f)
        {
            m_vPos.y = -215f;
            is_outside = true;
        }
        else if (215f < m_vPos.y)
        {
            m_vPos.y = 215f;
            is_outside = true;
        }

        // SetActive is called only when visibility must change.
        if (dangerMark.activeInHierarchy != is_outside)
            dangerMark.SetActive(is_outside);

        // Only a visible mark is moved, and only when its position differs.
        if (dangerMark.activeInHierarchy && dangerMark.transform.localPosition != m_vPos)
            dangerMark.transform.localPosition = m_vPos;
    }
    #endregion

    #region FX
    /// <summary>
    /// Spawns a one-shot effect at a position and rotation and releases it after its particle time.
    /// A null or empty name does nothing, and so does a null visual.
    /// </summary>
    public void AddFX(string name, Vector3 vPos, Quaternion quaternion, float fSize)
    {
        if (name == null)
            return;

        if (name == string.Empty)
            return;

        CVisualManager visualManager = (CVisualManager)Manager(EManagerID.MI_START_INIT);
        CVisual visual = visualManager.AddNotUseVisual(name, false, vPos, quaternion);
        if (visual == null)
            return;

        visualManager.SetPosition(visual.IDVisual, vPos);
        visualManager.SetRotation(visual.IDVisual, quaternion);

        // An fSize of 0 means keep the current scale.
        if (fSize != 0)
            visualManager.SetScale(visual.IDVisual, fSize);

        // Includes inactive children, so particle systems that are switched off are still
        // rescaled.
        ParticleSystem[] ps = visual.cGameObj.GetComponentsInChildren<ParticleSystem>(true);

        float particle_duration = 0f;
        if (ps != null)
        {
            COptionControl optionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
            for (int i = 0; i < ps.Length; i++)
            {
                if (fSize != 0)
                {
                    // Dividing by the previous switchScale before multiplying by the new size
                    // stops repeated reuse from compounding. For example, startSize 4 with
                    // switchScale 2 returns to 2 and becomes 6 for fSize 3.
                    ps[i].startSize /= visual.switchScale;
                    ps[i].startSize *= fSize;
                }

                // Takes delay plus duration from the first system whose sum is non-zero.
                if (particle_duration == 0)
                    particle_duration = ps[i].startDelay + ps[i].duration;
            }

            if (fSize != 0)
                visual.switchScale = fSize;   ///나중에 다시 돌릴 때를 대비해서.
        }

        CTriggerManager trigger = (CTriggerManager)Manager(EManagerID.MI_TRIGGER_MANAGER);

        // Falls back to 2 seconds when no particle time was found.
        if (particle_duration == 0)
            particle_duration = 2.0f;
        // Schedules a CTriggerSetUseVisual with false at the end time, the same release call used
        // for damage effects and tentacles.
        trigger.CreateTrigger(new CTriggerSetUseVisual(Time.time + particle_duration, 0f, visual.IDVisual, false));

        visual.cGameObj.transform.parent = ModelParent.transform;
    }

    /// <summary>
    /// Forwards with a default-constructed Quaternion as the rotation.
    /// </summary>
    public void AddMissileBoom(string name, Vector3 vPos, float fSize)
    {
        AddFX(name, vPos, new Quaternion(), fSize);
    }
    #endregion

    #region DamageUI
    /// <summary>
    /// Queues a damage number in dynamicUIPanel. The object is hidden here, and the first
    /// UpdataDamageUI pass activates it and lays out its digits when type is damage. position is a
    /// world point that is followed every frame.
    /// </summary>
    public void AddDamage2DUI(string name, Vector3 position, int damage, cGameText.e_Type type = cGameText.e_Type.none)
    {
        CVisualManager visualManager = (CVisualManager)Manager(EManagerID.MI_START_INIT);
        CVisual visual = visualManager.AddNotUseVisual(name, false, new Vector3(), new Quaternion());

        GameObject Visual = visual.cGameObj;

        // An empty suffix is passed when the name already contains "|". In either case, the suffix
        // used afterwards is read back from the name, from its first "|" to the end.
        string unique = string.Empty;
        if(!Visual.name.Contains("|"))
            unique = "|" + effectIdx;

        evt.AddDynamicUI(Visual.transform, "dynamicUIPanel", unique);

        int idx = Visual.name.IndexOf("|");
        unique = Visual.name.Substring(idx, Visual.name.Length - idx);

        // Stays hidden until UpdataDamageUI's first pass for this entry.
        evt.ActiveUI(Visual.name, false);

        cGameText text = new cGameText();
        text.life_time = Time.time;
        text.visual = visual;

        text.message_position = position;
        text.damage = damage;
        text.type = type;
        text.idx = unique;
        damageText.Add(text);
        
        effectIdx++;
    }

    /// <summary>
    /// Queues a floating 2D item tied to a unit. For an hpbar with a unit, an existing entry for
    /// the same unit id is only refreshed, whatever that entry's type, so one bar per unit stays
    /// alive while hits keep coming.
    /// </summary>
    public void AddText2DUI(string name, CUnit unit = null, cGameText.e_Type type = cGameText.e_Type.none)
    {
        if (type == cGameText.e_Type.hpbar && 0 < damageText.Count && unit != null)
        {
            for (int i = 0; i < damageText.Count; i++)
            {
                if (damageText[i].unit == null)
                    continue;

                if (damageText[i].unit.iUnitID == unit.iUnitID)
                {
                    cGameText text_ref = damageText[i];
                    // Resetting life_time restarts the 2 second expiry counted in UpdataDamageUI.
                    text_ref.life_time = Time.time;
                    return;
                }
            }
        }

        CVisualManager visualManager = (CVisualManager)Manager(EManagerID.MI_START_INIT);
        CVisual visual = visualManager.AddNotUseVisual(name, false, new Vector3(), new Quaternion());

        GameObject Visual = visual.cGameObj;

        string unique = string.Empty;
        if (!Visual.name.Contains("|"))
            unique = "|" + effectIdx;

        evt.AddDynamicUI(Visual.transform, "dynamicUIPanel", unique);

        int idx = Visual.name.IndexOf("|");
        unique = Visual.name.Substring(idx, Visual.name.Length - idx);

        cGameText text = new cGameText();
        text.life_time = Time.time;
        text.visual = visual;

        text.unit = unit;
        text.type = type;
        
        // HP bars start hidden until UpdataDamageUI first positions them over the unit.
        if (type == cGameText.e_Type.hpbar)
            evt.ActiveUI(Visual.name, false);

        text.idx = unique;
        damageText.Add(text);

        effectIdx++;
    }

    /// <summary>
    /// Plays a hit effect at a world position and releases it after its particle time. It is also
    /// recorded for replay unless flawed_replay is true. A null or empty name, or a null visual,
    /// does nothing.
    /// </summary>
    public void AddDamageFX(string name, Vector3 position, bool flawed_replay = false)
    {
        if (name == null)
            return;

        if (name == string.Empty)
            return;

        CVisualManager visualManager = (CVisualManager)Manager(EManagerID.MI_START_INIT);
        CVisual visual = visualManager.AddNotUseVisual(name, false, position, new Quaternion());

        if (visual != null)
        {
            if (flawed_replay == false)
            {
                CReplayManager replayManager = (CReplayManager)Manager(EManagerID.MI_REPLAY_MANAGER);
                replayManager.AddDamageFX(name, position, visual.IDVisual);
            }

            visualManager.SetPosition(visual.IDVisual, position);

            CTriggerManager trigger = (CTriggerManager)Manager(EManagerID.MI_TRIGGER_MANAGER);

            float particle_duration = 0f;
            // Reads only the root object's ParticleSystem, unlike AddFX, which scans children. The
            // time falls back to 2 seconds.
            ParticleSystem ps = (ParticleSystem)visual.cGameObj.GetComponent(typeof(ParticleSystem));
            if (ps != null)
                particle_duration = ps.startDelay + ps.duration;

            if (particle_duration == 0)
                particle_duration = 2.0f;
            trigger.CreateTrigger(new CTriggerSetUseVisual(Time.time + particle_duration, 0f, visual.IDVisual, false));

            // The camera-facing component is added only when missing, so a reused visual keeps the
            // one it has.
            CRotationToCamera rotation = (CRotationToCamera)visual.cGameObj.GetComponent(typeof(CRotationToCamera));
            if (rotation == null)
            {
                rotation = (CRotationToCamera)visual.cGameObj.AddComponent(typeof(CRotationToCamera));
                CCameraManager cameraManager = (CCameraManager)Manager(EManagerID.MI_CAMERA_MANAGER);
                rotation.lookingCamera = cameraManager.GetCamera(CCameraManager.E_CAMERA.CAMERA_MAIN);
            }

            visual.cGameObj.transform.parent = ModelParent.transform;
        }
    }
	#endregion
	
	#region 3DDamageUI

	/// <summary>
	/// Shows a number sprite "num_" plus count above the unit. A count of 0 shows nothing. The item
	/// is tracked in damageText as type none, so it is released after 2 seconds.
	/// </summary>
	public void Count3DText(string name, CUnit unit, string image, int count)
    {
        if (count == 0)
            return;

        Vector3 position = unit.Move.m_Position;

        // Raised by the unit's height so the number appears above the unit.
        position.y += unit.GetHeight();

        CVisualManager visualManager = (CVisualManager)Manager(EManagerID.MI_START_INIT);
        CVisual visual = visualManager.AddNotUseVisual(name, false, new Vector3(), new Quaternion());

        GameObject Visual = visual.cGameObj;

        string unique = string.Empty;
        if (!Visual.name.Contains("|"))
            unique = "|" + effectIdx;

        evt.AddDynamicUI(Visual.transform, "InGame3DUI", unique);

        int idx = Visual.name.IndexOf("|");
        unique = Visual.name.Substring(idx, Visual.name.Length - idx);

        evt.SetTweenerEnable(Visual.name, true);
        evt.SetLayer(Visual.name, 0, true);

        evt.EditUISprite("UISprite_txt" + unique, "num_" + count);
        // The digit sprite is scaled to 50 by 70.
        evt.SetLocalScale("UISprite_txt" + unique, new Vector3(50f, 70f));

        evt.SetLocalPosition(Visual.name, position);

        // Shown, then ActiveUI is called with false, true and 0.4; the 3D texts below use the same
        // pattern with 1.
        evt.ActiveUI(Visual.name, true);
        evt.ActiveUI(Visual.name, false, true, 0.4f);

        CCameraManager cameraManager = (CCameraManager)Manager(EManagerID.MI_CAMERA_MANAGER);
        CRotationToCamera rotation = (CRotationToCamera)Visual.AddComponent(typeof(CRotationToCamera));
        rotation.lookingCamera = cameraManager.GetCamera(CCameraManager.E_CAMERA.CAMERA_MAIN);

        cGameText text = new cGameText();
        text.life_time = Time.time;
        text.visual = visual;
        text.idx = unique;
        damageText.Add(text);

        effectIdx++;
    }
    /// <summary>
    /// Shows a sprite in the 3D UI at a world position, rising through AddMovingUI and facing the
    /// main camera. It is recorded for replay unless flawed_text is true, and the replay gets the
    /// same suffix.
    /// </summary>
    public void Add3DText(string name, Vector3 position, string sprite, bool flawed_text = false)
    {
        CCameraManager cameraManager = (CCameraManager)Manager(EManagerID.MI_CAMERA_MANAGER);

        CVisualManager visualManager = (CVisualManager)Manager(EManagerID.MI_START_INIT);

        CVisual visual = visualManager.AddNotUseVisual(name, false, new Vector3(), new Quaternion());

        GameObject Visual = visual.cGameObj;

        string unique = string.Empty;
        if (!Visual.name.Contains("|"))
            unique = "|" + effectIdx;

        evt.AddDynamicUI(Visual.transform, "InGame3DUI", unique);

        int idx = Visual.name.IndexOf("|");
        unique = Visual.name.Substring(idx, Visual.name.Length - idx);

        if (flawed_text == false)
        {
            CReplayManager replayManager = (CReplayManager)Manager(EManagerID.MI_REPLAY_MANAGER);
            replayManager.Add3DText(name, position, sprite, unique);
        }

        evt.SetLayer(Visual.name, 0, true);
        evt.EditUISprite("UISprite_txt" + unique, sprite);
        evt.SetLocalPosition(Visual.name, position);

        evt.AddMovingUI(Visual.name, 0, 1f, CUI.E_MOVING_UI_POSITION.E_TOP_CENTER, 0.5f, false, true, true);

        evt.ActiveUI(Visual.name, true);
        evt.ActiveUI(Visual.name, false, true, 1f);

        CRotationToCamera rotation = (CRotationToCamera)Visual.AddComponent(typeof(CRotationToCamera));
        rotation.lookingCamera = cameraManager.GetCamera(CCameraManager.E_CAMERA.CAMERA_MAIN);

        cGameText text = new cGameText();
        text.life_time = Time.time;
        text.visual = visual;
        text.idx = unique;
        damageText.Add(text);

        effectIdx++;
    }

    /// <summary>
    /// Same as Add3DText, but shows label text in place of a sprite and records no replay.
    /// </summary>
    public void Add3DTextUI(string name, Vector3 position, string text, cGameText.e_Type type = cGameText.e_Type.none)
    {
        CCameraManager cameraManager = (CCameraManager)Manager(EManagerID.MI_CAMERA_MANAGER);

        CVisualManager visualManager = (CVisualManager)Manager(EManagerID.MI_START_INIT);

        CVisual visual = visualManager.AddNotUseVisual(name, false, new Vector3(), new Quaternion());

        GameObject Visual = visual.cGameObj;

        string unique = string.Empty;
        if (!Visual.name.Contains("|"))
            unique = "|" + effectIdx;

        evt.AddDynamicUI(Visual.transform, "InGame3DUI", unique);

        int idx = Visual.name.IndexOf("|");
        unique = Visual.name.Substring(idx, Visual.name.Length - idx);

        evt.SetLayer(Visual.name, 0, true);
        evt.EditUILabelText("UISprite_txt" + unique, text);
        evt.SetLocalPosition(Visual.name, position);

        evt.AddMovingUI(Visual.name, 0, 1f, CUI.E_MOVING_UI_POSITION.E_TOP_CENTER, 0.5f, false, true, true);

        evt.ActiveUI(Visual.name, true);
        evt.ActiveUI(Visual.name, false, true, 1f);

        CRotationToCamera rotation = (CRotationToCamera)Visual.AddComponent(typeof(CRotationToCamera));
        rotation.lookingCamera = cameraManager.GetCamera(CCameraManager.E_CAMERA.CAMERA_MAIN);

        cGameText add_text = new cGameText();
        add_text.life_time = Time.time;
        add_text.visual = visual;
        add_text.idx = unique;
        damageText.Add(add_text);

        effectIdx++;
    }

    /// <summary>
    /// Creates the damage number prefab in the 3D UI at a position, hidden. It is tracked as type
    /// none, so the first UpdataDamageUI pass only activates it.
    /// </summary>
    public void AddDamageText(Vector3 position, int damage)
    {
        CCameraManager cameraManager = (CCameraManager)Manager(EManagerID.MI_CAMERA_MANAGER);

        CVisualManager visualManager = (CVisualManager)Manager(EManagerID.MI_START_INIT);

        CVisual visual = visualManager.AddNotUseVisual("Prefabs/UI/UISprite_damage_set", false, new Vector3(), new Quaternion());

        GameObject Visual = visual.cGameObj;

        string unique = string.Empty;
        if (!Visual.name.Contains("|"))
            unique = "|" + effectIdx;

        evt.AddDynamicUI(Visual.transform, "InGame3DUI", unique);

        int idx = Visual.name.IndexOf("|");
        unique = Visual.name.Substring(idx, Visual.name.Length - idx);

        evt.SetLayer(Visual.name, 0, true);
        evt.SetLocalPosition(Visual.name, position);

        evt.AddMovingUI(Visual.name, 0, 1f, CUI.E_MOVING_UI_POSITION.E_TOP_CENTER, 0.5f, false, true, true);

        evt.ActiveUI(Visual.name, false);

        CRotationToCamera rotation = (CRotationToCamera)Visual.AddComponent(typeof(CRotationToCamera));
        rotation.lookingCamera = cameraManager.GetCamera(CCameraManager.E_CAMERA.CAMERA_MAIN);

        cGameText text = new cGameText();
        text.life_time = Time.time;
        text.visual = visual;
        text.idx = unique;
        damageText.Add(text);

        effectIdx++;
    }
    #endregion

    #region Tentacle
    /// <summary>
    /// Attaches a stun effect that follows a bone of the parent unit and is destroyed after time
    /// seconds. For mercenaries the bone is always "Bip01 HeadNub", whatever was passed.
    /// </summary>
    public void AddStunStar(CUnit parent, string name, Vector3 position, float time, string boneName = "", float anime_speed_per_sec = 1f)
    {
        if (parent.UnitType == CUnit.e_UnitType.mercenary)
            boneName = "Bip01 HeadNub";

        CVisualManager visualManager = (CVisualManager)Manager(EManagerID.MI_START_INIT);
        CVisual visual = visualManager.AddNotUseVisual(name, false, new Vector3(), new Quaternion());

        if (visual != null)
        {
            // Scales up only for tall units: height 6 gives a factor of 2, and height 3 or less
            // leaves the scale unchanged.
            if (parent.GetHeight() / 3f > 1f)
                visual.cGameObj.transform.localScale *= parent.GetHeight() / 3f;

            CStunStartPosition stun = (CStunStartPosition)visual.cGameObj.AddComponent(typeof(CStunStartPosition));
            stun.SetParentUnit(parent, boneName);

            visual.cGameObj.transform.parent = ModelParent.transform;
            visualManager.AnimationSpeed(visual.IDVisual, "Turn", anime_speed_per_sec);

            CTriggerManager trigger = (CTriggerManager)Manager(EManagerID.MI_TRIGGER_MANAGER);
            // Uses CTriggerDestroyVisual, unlike the release call used by the other effects here.
            trigger.CreateTrigger(new CTriggerDestroyVisual(Time.time + time, 0f, visual.IDVisual));
        }
    }

    /// <summary>
    /// Spawns a tentacle at the unit scaled by its height, plays the rise animation and then queues
    /// idle loops. It is released after time seconds and reparented under ModelParent.
    /// </summary>
    public void AddTentacle(string name, CUnit parent, float time)
    {
        CVisualManager visualManager = (CVisualManager)Manager(EManagerID.MI_START_INIT);
        CVisual visual = visualManager.AddNotUseVisual(name, false, new Vector3(), new Quaternion());
        if (visual != null)
        {
            float scale = parent.GetHeight();

            visualManager.SetPosition(visual.IDVisual, parent.Move.m_Position);
            visualManager.SetScale(visual.IDVisual, new Vector3(scale, scale, scale));
            visualManager.AnimationPlay(visual.IDVisual, "Tentacle_up");

            CTentaclePosition tentacle = (CTentaclePosition)visual.cGameObj.AddComponent(typeof(CTentaclePosition));
            tentacle.SetParentUnit(parent);

            // Queues ceil(time * 5) idle loops: time 2 gives 10, and time 1.1 gives 6, because the
            // loop runs while i is below 5.5.
            for (int i = 0; i < time * 5; ++i)
                visualManager.AnimationPlayQueued(visual.IDVisual, "Tentacle_idle");

            CTriggerManager trigger = (CTriggerManager)Manager(EManagerID.MI_TRIGGER_MANAGER);
            trigger.CreateTrigger(new CTriggerSetUseVisual(Time.time + time, 0f, visual.IDVisual, false));

            visual.cGameObj.transform.parent = ModelParent.transform;
        }
    }
    #endregion

    #region InGameUI
    /// <summary>
    /// Creates the prefab once under dynamicUIPanel. On that first creation, a true flawed_add
    /// leaves it hidden and stops. Otherwise it is turned off and on again to restart, then either
    /// loops its tween for good when forEver is true, or ping-pongs with a hide request after 1.
    /// </summary>
    public void Add2DInGameUI(string name, bool forEver = false, bool flawed_add = false)
    {
        if (evt.GetUI(name + "(Clone)") == null)
        {
            GameObject prefab = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/" + name));
            evt.AddDynamicUI(prefab.transform, "dynamicUIPanel");

            if (flawed_add)
            {
                evt.ActiveUI(name + "(Clone)", false);
                return;
            }
        }

        evt.ActiveUI(name + "(Clone)", false);
        evt.ActiveUI(name + "(Clone)", true);
        if (forEver == true)
            evt.SetTweenerStyle(name + "(Clone)", UITweener.Style.Loop);
        else
        {
            evt.SetTweenerStyle(name + "(Clone)", UITweener.Style.PingPong);
            evt.ActiveUI(name + "(Clone)", false, true, 1f);
        }
        evt.SetTweenerEnable(name + "(Clone)", true);
    }

    /// <summary>
    /// Removes the object only while it is active; an inactive copy stays in place.
    /// </summary>
    public void Remove2DInGameUI(string name)
    {
        if (evt.GetActiveUI(name + "(Clone)") == true)
            evt.RemoveDynamicUI(name + "(Clone)");
    }
    #endregion

    #region DamageUI
    /// <summary>
    /// Removes every floating item's UI entry and destroys its GameObject, rather than handing it
    /// back with SetUseVisual as the other paths do. Index 0 is removed each pass until the list is
    /// empty.
    /// </summary>
    public void ClearDamageUI()
    {
		for(int i=0; i<damageText.Count; )
		{
			cGameText text = damageText[i];
			
			evt.RemoveDynamicUI(text.visual.cGameObj.name);
			GameObject.Destroy(text.visual.cGameObj);
			damageText.RemoveAt(i);
		}
		
		damageText.Clear();
    }

    /// <summary>
    /// Releases and hides only the hpbar entries, and keeps the other floating texts. The index
    /// advances only past entries that are kept.
    /// </summary>
    public void ClearTargetHPBarUI()
    {
        CVisualManager visualManager = (CVisualManager)Manager(EManagerID.MI_START_INIT);

        for (int i = 0; i < damageText.Count; )
        {
            if (damageText[i].type == cGameText.e_Type.hpbar)
            {
                visualManager.SetUseVisual(damageText[i].visual.IDVisual, false);
                evt.ActiveUI(damageText[i].visual.cGameObj.name, false);
                damageText.RemoveAt(i);
            }
            else
                ++i;
        }
    }

	/// <summary>
	/// Expires entries 2 seconds after life_time by releasing, hiding and removing them, without
	/// advancing the index. Live entries are activated on their first pass and then updated by type
	/// each frame.
	/// </summary>
	void UpdataDamageUI()
	{
		for(int i=0; i < damageText.Count; )
		{
			cGameText text = damageText[i];
			
			if(text.life_time + 2f < Time.time)
			{
				CVisualManager visualManager = (CVisualManager)Manager(EManagerID.MI_START_INIT);
				visualManager.SetUseVisual(text.visual.IDVisual, false);
				
				evt.ActiveUI(text.visual.cGameObj.name, false);
				
				damageText.RemoveAt(i);
			}
			else
			{
				if(text.play == false)
				{
					text.play = true;
					
					evt.ActiveUI(text.visual.cGameObj.name, true);

                    if (text.type == cGameText.e_Type.damage)
                    {
                        // Uses one digit slot per character, with slots 1 to 5; unused slots get
                        // alpha 0. For example, 347 sets num1 to "num_3", num2 to "num_4" and num3
                        // to "num_7", and hides num4 and num5. Values with more than five digits
                        // show only their first five.
                        int cnt = text.damage.ToString().Length;
                        for (int j = 1; j < 6; j++)
                        {
                            if (j <= cnt)
                            {
                                evt.SetAlpha("UISprite_num" + j + text.idx, 1f);
                                evt.EditUISprite("UISprite_num" + j + text.idx, "num_" + text.damage.ToString()[j - 1]);
                            }
                            else
                                evt.SetAlpha("UISprite_num" + j + text.idx, 0f);
                        }

                        // The inner part is reset to zero before the rising move, so a reused
                        // object starts from its base position.
                        evt.SetLocalPosition("update_damage" + text.idx, Vector3.zero);
                        evt.AddMovingUI("update_damage" + text.idx, 0.2f, 0.5f, CUI.E_MOVING_UI_POSITION.E_TOP_CENTER, 30f, false, true, true);
                        evt.SetTweenerEnable(text.visual.cGameObj.name, true);
                    }
				}
                if (text.type == cGameText.e_Type.hpbar)
                {
                    if (text.unit != null && text.unit.UnitInfo != null)
                    {
                        CCameraManager cameraManager = (CCameraManager)Manager(EManagerID.MI_CAMERA_MANAGER);

                        Vector3 head_pos = Vector3.zero;

                        // Uses the head socket if there is one, otherwise the unit's position
                        // raised by its height. With neither, the bar stays at the origin.
                        if (text.unit.Visual != null && text.unit.Visual.bipSockets != null && text.unit.Visual.bipSockets.ContainsKey("Bip01 Head"))
                            head_pos = text.unit.Visual.bipSockets["Bip01 Head"].position;
                        else if (text.unit.Move != null)
                            head_pos = text.unit.Move.m_Position + new Vector3(0f, text.unit.GetHeight(), 0f);

                        // Converted into the shared CDefine.HP_POSITION, then offset by (63, 70)
                        // so the bar sits above and to the right of the head.
                        cameraManager.Convert3Dto2D(head_pos, ref CDefine.HP_POSITION);
						CDefine.HP_POSITION.x += 63f;
						CDefine.HP_POSITION.y += 70f;
                        evt.SetLocalPosition(text.visual.cGameObj.name, CDefine.HP_POSITION);

                        evt.EditUISpriteFillAmount("sprite_play_monsterHP" + text.idx, CDefine.CalPercent(text.unit.UnitInfo.MaxHP, text.unit.UnitInfo.CUR_HP));

                        float cur_hp = text.unit.UnitInfo.CUR_HP;

                        // Fractional HP reads as 1, as in UpdateBossHP, while the fill uses the
                        // raw value.
                        if (0f < cur_hp && cur_hp < 1f)
                            cur_hp = 1f;

                        evt.EditUILabelText("txt_play_monsterHP" + text.idx, CDefine.FloorPoint(cur_hp, 0) + " / " + CDefine.FloorPoint(text.unit.UnitInfo.MaxHP, 0));
                    }
                }
                else if (text.type == cGameText.e_Type.damage)
                {
                    // Damage numbers track their stored world point each frame, so they stay over
                    // the hit as the camera moves.
                    CCameraManager cameraManager = (CCameraManager)Manager(EManagerID.MI_CAMERA_MANAGER);

                    Vector3 message_position = text.message_position;
                    cameraManager.Convert3Dto2D(message_position, ref CDefine.HP_POSITION);

                    evt.SetLocalPosition(text.visual.cGameObj.name, CDefine.HP_POSITION);
                }
				
				++i;
			}
		}
	}
    #endregion

    /// <summary>
    /// Finds the first condition with the same Step in the current list and starts the tween on its
    /// slot's "mission_index_set_" object. Nothing happens if there is no match.
    /// </summary>
    public void ShowLoseCondition(CMapCondition condition)
    {
        int idx = 0;
        foreach (CMapCondition iter in MissionCondition)
        {
            if (condition.Step == iter.Step)
            {
                evt.EnableSelfTweener("mission_index_set_" + cnt_array[idx], true);
                return;
            }
            idx++;
        }
    }

    /// <summary>
    /// Refreshes each condition's value label every frame and flags when it is close to done. Only
    /// fail slots (3 and up) start their warning animation, and only once, since is_colored latches
    /// it. ProgressUpdated is read at the start and cleared after its tweens start, so each update
    /// plays once.
    /// </summary>
    void UpdateConditionProgress()
    {
        int idx = 0;

        foreach (CMapCondition iter in MissionCondition)
        {
            bool idx_flawed = iter.ProgressUpdated;
            bool point_set_flawed = false;

            switch (iter.mCondition)
            {
                case CMapCondition.e_Condition.destroy:
                    {
                        CGameMain gameManager = (CGameMain)Manager(EManagerID.MI_GAME_MAIN);

                        CMapConDestroy destroy = (CMapConDestroy)iter;
                        int kill_count = destroy.KillCount(gameManager);

                        // The count is capped at the target. With a target of 10, a count of 12
                        // becomes 10, leaving 0 and raising the flag; a count of 7 leaves 3 and
                        // does not.
                        if (destroy.nKillCount < kill_count)
                            kill_count = destroy.nKillCount;

                        if (destroy.nKillCount - kill_count < 3)
                            point_set_flawed = true;

                        SetMissionProgressCountUI(idx, kill_count.ToString() + " / " + destroy.nKillCount);
                    }
                    break;
                case CMapCondition.e_Condition.survival:
                    {
                        CGameMain gameManager = (CGameMain)Manager(EManagerID.MI_GAME_MAIN);

                        CMapConSurvival survival = (CMapConSurvival)iter;
                        int kill_count = survival.KillCount(gameManager);

                        if (survival.nKillCount < kill_count)
                            kill_count = survival.nKillCount;

                        if (kill_count < 3)
                            point_set_flawed = true;

                        SetMissionProgressCountUI(idx, kill_count.ToString() + " / " + survival.nKillCount);
                    }
                    break;
                case CMapCondition.e_Condition.gatherItem:
                    {
                        CGameMain gameManager = (CGameMain)Manager(EManagerID.MI_GAME_MAIN);

                        CMapConGatherItem gather = (CMapConGatherItem)iter;
                        int collect_count = gather.KillCount(gameManager);

                        if (gather.nCount < collect_count)
                            collect_count = gather.nCount;

                        SetMissionProgressCountUI(idx, collect_count.ToString() + " / " + gather.nCount);
                    }
                    break;
                case CMapCondition.e_Condition.time:
                    {
                        CMapConTime time = (CMapConTime)iter;
                        if(time.nTime != 0)
                        {
                            CGameMain gameManager = (CGameMain)Manager(EManagerID.MI_GAME_MAIN);

                            // Remaining time is clamped at 0 and written as zero-padded MM:SS. For
                            // example, 125.7 seconds gives "02:05". A zero nTime skips this
                            // condition entirely.
                            float term = time.nTime - gameManager.GameTime();
                            string clock = string.Empty;

                            if (term < 0)
                                term = 0;

                            int minute = (int)(term / 60);
                            int second = (int)(term % 60);

                            if (10 <= minute)
                                clock += minute;
                            else
                                clock += "0" + minute;

                            clock += ":";

                            if (10 <= second)
                                clock += second;
                            else
                                clock += "0" + second;

                            // The label is written only when the text changes. The near-end flag
                            // can therefore be raised only on a change, once the remaining time is
                            // 10 seconds or less.
                            if (clock.CompareTo(evt.GetUILabelText("mission_value_" + cnt_array[idx])) != 0 )
                            {
                                evt.EditUILabelText("mission_value_" + cnt_array[idx], clock);
                                if (minute == 0 && second < 11)
                                    point_set_flawed = true;
                            }
                        }
                    }
                    break;
                case CMapCondition.e_Condition.place:
                case CMapCondition.e_Condition.actionComplete:
                    // A condition with mbIgnore set turns green, and the color is set only when it
                    // is not green already.
                    if(iter.mbIgnore == true && evt.GetColor("mission_name_" + cnt_array[idx]) != Color.green)
                        evt.SetColor("mission_name_" + cnt_array[idx], Color.green, false);
                    break;
                case CMapCondition.e_Condition.remove:
                    {
                        CGameMain gameManager = (CGameMain)Manager(EManagerID.MI_GAME_MAIN);

                        CMapConRemove remove = (CMapConRemove)iter;
                        int erase_count = remove.RemoveCount(gameManager);

                        if (remove.nKillCount < erase_count)
                            erase_count = remove.nKillCount;

                        if (remove.nKillCount - erase_count < 3)
                            point_set_flawed = true;

                        SetMissionProgressCountUI(idx, erase_count.ToString() + " / " + remove.nKillCount);
                    }
                    break;
            }

            if(cnt_array[idx] >= 3 && point_set_flawed == true && iter.is_colored == false)
            {
                evt.EnableSelfTweener("mission_index_ani_" + cnt_array[idx], true);
                iter.is_colored = true;
            }

            if (idx_flawed == true)
            {
                evt.EnableSelfTweener("mission_index_set_ani_" + cnt_array[idx], true);
                evt.EnableSelfTweener("mission_value_" + cnt_array[idx], true);
                evt.EnableSelfTweener("mission_name_" + cnt_array[idx], true);

                iter.ProgressUpdated = false;
            }

            idx++;
        }
    }

    /// <summary>
    /// Writes the slot's value label only when the text changes. It tweens only after the first
    /// second of game time, so the values filled in at the start do not animate.
    /// </summary>
    void SetMissionProgressCountUI(int idx, string result)
    {
        string ui_name = "mission_value_" + cnt_array[idx];
        if (result.CompareTo(evt.GetUILabelText(ui_name)) != 0)
        {
            CGameMain gameManager = (CGameMain)Manager(EManagerID.MI_GAME_MAIN);

            evt.EditUILabelText(ui_name, result);
            if (1f < gameManager.GameTime())
            {
                evt.SetTweenerEnable(ui_name, true);
            }
        }
    }

    /// <summary>
    /// For the local player, the main HP labels and the rank point UI are refreshed. Other units
    /// are skipped on pvp maps and use the "team_" labels otherwise. A non-zero back_fill animates
    /// the back bar from that value's share to the current share.
    /// </summary>
    public void UpdateHPBarLabel(CUnit unit, float back_fill = 0)
    {
        CPlayerInfo hp_info = unit.PlayerInfo;

        float fill_hp = hp_info.CUR_HP;

        string team = string.Empty;
        if(unit.lUnitServerIndex != CSingleton<CClient>.Instance.GameUser.AccountID)
        {
            if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
                return;

            team = "team_";
        }
        else
        {
            evt.ResetRankPointUI(hp_info.iRankRP, hp_info.iRankPoint, hp_info.totalKillCount, hp_info.totalRemoveCount, hp_info.m_iCurKillPoint, true, true);
        }

        if (0f < fill_hp && fill_hp < 1f)
            fill_hp = 1f;
		
        evt.EditUILabelText(team + "uilabel_hp", CDefine.FloorPoint(fill_hp, 0) + "/" + CDefine.FloorPoint(hp_info.MaxHP, 0));

        evt.EditUISpriteFillAmount(team + "hp_bar_fill", CDefine.CalPercent(hp_info.MaxHP, hp_info.CUR_HP));

        if (back_fill != 0)
        {
            evt.AddUISpriteFillAmount(team + "hp_bar_fill_back", 0f, 1f, CDefine.CalPercent(hp_info.MaxHP, back_fill), CDefine.CalPercent(hp_info.MaxHP, hp_info.CUR_HP));
            evt.SetTweenerEnable(team + "hp_bar_fill_back", true);
        }
    }

    /// <summary>
    /// Low-health overlay and warning voice for a mercenary or the local player, only while playing and
    /// not switching to result. At 30 percent or less the overlay loops; above that it plays once;
    /// at zero it is removed.
    /// </summary>
    public void UpdateFXBlood(CUnit unit)
    {
        if (unit.UnitType == CUnit.e_UnitType.mercenary || unit.lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID)
        {
            if (CSingleton<CState>.Instance.curState == CState.E_EVENT_STATES.ESTATE_PLAYING
                && CSingleton<CState>.Instance.changeState != CState.E_EVENT_STATES.ESTATE_RESULT)
            {
                CSoundManager soundManager = (CSoundManager)Manager(EManagerID.MI_SOUND_MANAGER);

                if (unit.UnitInfo.CUR_HP <= 0)
                {
                    // Remove2DInGameUI acts only while the overlay is active, so repeated calls at
                    // zero HP do nothing further.
                    Remove2DInGameUI("Fx_blood");
                    soundManager.StopMotionSound(unit.ExcelInfo.nIndex, "사망직전");
                }
                else if (unit.UnitInfo.CUR_HP / unit.UnitInfo.MaxHP * 100f <= 30f)
                {
                    soundManager.PlayMotionSound(unit.ExcelInfo.nIndex, "사망직전", true);
                    Add2DInGameUI("Fx_blood", true);
                }
				else
				{
					soundManager.StopMotionSound(unit.ExcelInfo.nIndex, "사망직전");
					Add2DInGameUI("Fx_blood");
				}
            }
        }
    }

    /// <summary>
    /// Handles only the local player's unit; any other unit returns at once.
    /// </summary>
    public void UpdateSkillGageUI(CUnit unit)
    {
        CPlayerInfo player_info;

        if (unit.lUnitServerIndex != CSingleton<CClient>.Instance.GameUser.AccountID)
            return;
        else
            player_info = unit.PlayerInfo;

        // Fill is computed from the uses left against the skill's uses; the bar updates only while its
        // button is active.
        CSkillControl skillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
        for (byte slot = 0; slot < player_info.m_EquipSkillList.Count; slot++)
        {
            CPlayerInfo.cEquipSkill cooltime = player_info.m_EquipSkillList[slot];
            if (cooltime == null)
                continue;

            //gage ui 출력
            // Of the slot's three bars (1 to 3 parts), the one of the skill's uses (skill table) shows.
            byte uses = skillControl.GetSkillInfo(cooltime.m_iSkillID)._S_byReUse;
            if (evt.GetActiveUI("btt_skill_set" + cooltime.m_iSlotNum))
                evt.EditUISpriteFillAmount("skill_bar_fill" + cooltime.m_iSlotNum + "_" + uses, CDefine.CalPercent(uses, cooltime.m_iLeftCount)); 
        }
    }

    /// <summary>
    /// Resets each equipped skill's bar for the local player to full and activates it. The bar is
    /// found by slot number and the skill's uses count, the same name UpdateSkillGageUI fills, and
    /// missing bars are skipped.
    /// </summary>
    public void InitSkillGageUI(CUnit unit)
    {
        CPlayerInfo player_info;

        if (unit.lUnitServerIndex != CSingleton<CClient>.Instance.GameUser.AccountID)
            return;
        else
            player_info = unit.PlayerInfo;

        CSkillControl skillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
        for (byte slot = 0; slot < player_info.m_EquipSkillList.Count; slot++)
        {
            CPlayerInfo.cEquipSkill cooltime = player_info.m_EquipSkillList[slot];
            if (cooltime == null)
                continue;

            UnityEngine.Component prefab = evt.GetUI("skill_bar_fill" + cooltime.m_iSlotNum + "_" + skillControl.GetSkillInfo(cooltime.m_iSkillID)._S_byReUse);
            if (prefab != null && prefab.gameObject != null)
            {
                evt.EditUISpriteFillAmount(prefab.gameObject.name, 1f);
                prefab.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Creates the shot effect once under "Anchor" and leaves it hidden for ShootEffect to replay.
    /// </summary>
    public void ShootEffectCreate()
    {
        if (evt.GetUI("Fx_Shot_start(Clone)") == null)
        {
            GameObject prefab = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/Fx_Shot_start"));
            evt.AddDynamicUI(prefab.transform, "Anchor");
            evt.ActiveUI("Fx_Shot_start(Clone)", false);
        }
    }

    /// <summary>
    /// Turns the object off and then on so its effect restarts on each shot. It relies on
    /// ShootEffectCreate having made the object first.
    /// </summary>
    public void ShootEffect()
    {
        evt.ActiveUI("Fx_Shot_start(Clone)", false);
        evt.ActiveUI("Fx_Shot_start(Clone)", true);
    }
}
