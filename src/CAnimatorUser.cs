/*
 * Drives a player avatar's Animator and the gameplay tied to it: assembling armor and weapon
 * models at start, reacting to animation state changes, moving the unit, handling aiming, shots
 * and skills, regenerating HP, and blinking while invulnerable. Start builds the visual once;
 * Update reacts to state transitions and per-frame aim and IK; FixedUpdate applies movement,
 * target outlines, map bounds and regeneration. Aim UI, the camera aim timer and the outline
 * dictionary are shared state that BeginShot, EndShot, SetAimPercent and ResetOutLineMonster keep
 * in step. Most UI, camera and IK work runs only when the unit's server index equals the local
 * account ID.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


[RequireComponent(typeof(Animator))]
public class CAnimatorUser : CAnimatorController {

    /// <summary>
    /// Cast to int and offset by one to pick the motion sound set, so woman (0) plays set 1 and man
    /// (1) plays set 2.
    /// </summary>
    public enum e_Character {
        woman = 0,
        man = 1
    }
    public e_Character character;
    /// <summary>
    /// Time of the last regeneration tick or the last fixed step at full HP; RecoverHP measures its
    /// 10 second interval from it.
    /// </summary>
    private float lastRecoverTime;
    /// <summary>
    /// Seconds since the last blink toggle, reset after it passes 0.04.
    /// </summary>
    private float blinkTimer;
    /// <summary>
    /// True while the mesh is at 0.55 alpha during the blink, so the next toggle restores full
    /// alpha.
    /// </summary>
    private bool blinkTransparent;
    /// <summary>
    /// Set once full alpha has been reapplied after invulnerability ends, so the restore runs only
    /// on the first frame past the deadline.
    /// </summary>
    private bool colorRestored;

    /// <summary>
    /// Units currently outlined as the aim target, keyed by unit ID; ResetOutLineMonster restores
    /// their shaders and empties it.
    /// </summary>
    private Dictionary<int, CUnit> outlinedTargets = new Dictionary<int, CUnit>();
    /// <summary>
    /// Picks armor and weapon models, attaches them to the avatar, then runs the base setup and
    /// finalizes the skeleton and shaders; parts must be attached before base.Start and before the
    /// Bip01 move and Generate calls that rely on them.
    /// </summary>
    void Start()
    {
        GameObject armorObject = null;
        GameObject weaponObject = null;
        CUserControl cUserControl = (CUserControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_USER_CONTROL);
        // The account ID is the part of the object name before the first 'c', so a name like
        // "42c..." gives user 42; a name with no 'c' makes IndexOf return -1 and Substring throw.
        int separatorIndex = base.transform.name.IndexOf('c');
        string userIdText = base.transform.name.Substring(0, separatorIndex);
        CUser user = cUserControl.GetUser(long.Parse(userIdText));
        CItemControl cItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        // Preview indices come from the global UI and are zeroed at the end of Start, so a preview
        // costume or item is applied to one avatar build only.
        CItemInfo itemInfo = cItemControl.GetItemInfo(CSingleton<CGlobalUI>.Instance.m_iPreview_CostumeIndex);
        CItem itemParts;
        string path = string.Empty;
        string armorModel = string.Empty;
        // Armor priority: preview item (only on the local account's own avatar), then equipped
        // costume armor, then equipped armor; with none, armorModel stays empty and the default
        // body parts stay visible.
        if (itemInfo != null && user.AccountID == CSingleton<CClient>.Instance.GameUser.AccountID)
        {
            armorModel = this.GetPreviewModel(itemInfo);
        }
        else if (null != (itemParts = user.User_Info.GetItemParts(CItemInfo.e_Part.costume_armor)))
        {
            CItemInfoCostume cItemInfoCostume = (CItemInfoCostume)itemParts.Info;
            armorModel = cItemInfoCostume.model;
        }
        else if (null != (itemParts = user.User_Info.GetItemParts(CItemInfo.e_Part.armor)))
        {
            CItemInfoArmor cItemInfoArmor = (CItemInfoArmor)itemParts.Info;
            armorModel = cItemInfoArmor.model;
        }
        // Attaching armor hides the stock body, face, option, hair and skin parts so only the
        // attached model shows.
        if (armorModel != string.Empty)
        {
            switch (this.character)
            {
                case CAnimatorUser.e_Character.man:
                    {
                        base.VisualControl.Visual.ActiveParts("body", false);
                        base.VisualControl.Visual.ActiveParts("face", false);
                        base.VisualControl.Visual.ActiveParts("option", false);
                        base.VisualControl.Visual.ActiveParts("hair", false);
                        base.VisualControl.Visual.ActiveParts("skin", false);
                        armorObject = base.VisualControl.Visual.AttachParts(base.VisualControl.Visual.cGameObj, path, true);
                        break;
                    }
                case CAnimatorUser.e_Character.woman:
                    {
                        base.VisualControl.Visual.ActiveParts("body", false);
                        base.VisualControl.Visual.ActiveParts("face", false);
                        base.VisualControl.Visual.ActiveParts("option", false);
                        base.VisualControl.Visual.ActiveParts("hair", false);
                        base.VisualControl.Visual.ActiveParts("hiar", false);
                        base.VisualControl.Visual.ActiveParts("skin", false);
                        armorObject = base.VisualControl.Visual.AttachParts(base.VisualControl.Visual.cGameObj, armorModel, true);
                        break;
                    }
            }
        }
        // Weapon choice follows the same order as armor: preview item for the local user, then
        // costume weapon, then weapon.
        itemInfo = cItemControl.GetItemInfo(CSingleton<CGlobalUI>.Instance.m_iPreview_ItemIndex);
        string weaponModel = string.Empty;
        if (itemInfo != null && user.AccountID == CSingleton<CClient>.Instance.GameUser.AccountID)
        {
            weaponModel = this.GetPreviewModel(itemInfo);
        }
        else if (null != (itemParts = user.User_Info.GetItemParts(CItemInfo.e_Part.costume_weapon)))
        {
            CItemInfoCostume cItemInfoCostume2 = (CItemInfoCostume)itemParts.Info;
            weaponModel = cItemInfoCostume2.model;
        }
        else if (null != (itemParts = user.User_Info.GetItemParts(CItemInfo.e_Part.weapon)))
        {
            CItemInfoWeapon cItemInfoWeapon = (CItemInfoWeapon)itemParts.Info;
            weaponModel = cItemInfoWeapon.model;
        }
        // The built-in "Bow" part is hidden only when a weapon model replaces it.
        if (weaponModel != string.Empty)
        {
            base.VisualControl.Visual.ActiveParts("Bow", false);
            weaponObject = base.VisualControl.Visual.AttachParts(base.VisualControl.Visual.cGameObj, weaponModel, false);
        }
        base.Start();
        // Layer 1 is given full weight only when the controller has at least two layers, avoiding
        // an out-of-range layer index.
        if (base.m_Animator.layerCount >= 2)
        {
            base.SetLayerWeight(1, 1f);
        }
        // Attached parts are moved under the avatar's Bip01 before Generate, SetBipSocket and
        // SetDicShader run on the assembled object.
        base.VisualControl.Visual.MoveChildBip01(base.VisualControl.Visual.cGameObj, weaponObject);
        base.VisualControl.Visual.MoveChildBip01(base.VisualControl.Visual.cGameObj, armorObject);
        base.VisualControl.Visual.Generate(base.VisualControl.Visual.cGameObj);
        base.VisualControl.Visual.SetBipSocket();
        base.VisualControl.Visual.SetDicShader();
        CSingleton<CGlobalUI>.Instance.m_iPreview_ItemIndex = 0;
        CSingleton<CGlobalUI>.Instance.m_iPreview_CostumeIndex = 0;
        // IK setup needs a scene object named "ikPosition"; without it Start stops here and tMe is
        // left unset by Start.
        GameObject ikObject = GameObject.Find("ikPosition");
        if (ikObject == null)
        {
            return;
        }
        this.tMe = (Transform)ikObject.GetComponent(typeof(Transform));
        this.InitIK();
    }
    /// <summary>
    /// Maps an item's part type to the matching info subclass to read its model name; any other
    /// part type yields an empty string, which callers treat as nothing to attach.
    /// </summary>
    private string GetPreviewModel(CItemInfo itemInfo)
    {
        switch (itemInfo.partType)
        {
            case CItemInfo.e_Part.weapon:
                return ((CItemInfoWeapon)itemInfo).model;
            case CItemInfo.e_Part.armor:
                return ((CItemInfoArmor)itemInfo).model;
            case CItemInfo.e_Part.costume_weapon:
            case CItemInfo.e_Part.costume_armor:
                return ((CItemInfoCostume)itemInfo).model;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Fires the selected skill in PvP; when Shoot succeeds it frees the skill slot, plays its
    /// effect and, for the local player, restores the skill bar color, kicks recoil and, outside
    /// PvP, ends the skill state.
    /// </summary>
    private void onShot()
    {
        CPlayerSkill havePlayerSkill = base.VisualControl.PlayerInfo.GetHavePlayerSkill(base.VisualControl.PlayerInfo.m_UseSkillIndex);
        if (havePlayerSkill == null)
        {
            return;
        }
        if (havePlayerSkill.Shoot())
        {
            base.VisualControl.PlayerInfo.RemoveSkillLeaveMaxSkillSlot();
            havePlayerSkill.ShotEffect();
            if (base.VisualControl.lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID)
            {
                CCameraManager cCameraManager = (CCameraManager)this.Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
                CUIManager cUIManager = (CUIManager)this.Manager(CManager.EManagerID.MI_UI_MANAGER);
                // The UI element name is built from slot number and reuse value, so slot 2 with
                // reuse 1 gives "skill_bar_fill2_1".
                cUIManager.evt.RevertOriginalColor(string.Concat(new object[]
				{
					"skill_bar_fill",
					havePlayerSkill.m_EquipSkillInfo.m_iSlotNum,
					"_",
					havePlayerSkill.m_stInfo._S_byReUse
				}), true);
                cCameraManager.mGamecam.StartRecoil();
                cUIManager.ShootEffect();
                if (CSingleton<CClient>.Instance.GameMode.GetMapType() != stMapInfo.e_Type.pvp)
                {
                    this.EndSkill();
                }
            }
        }
    }
    /// <summary>
    /// Handles animation state changes and per-frame aim logic; outside the level UI it only
    /// records the state and pushes end states to Max, inside it runs only for user-type units.
    /// </summary>
    void Update()
    {
        if (base.m_Animator == null)
        {
            return;
        }
        if (null == base.VisualControl)
        {
            return;
        }
        CVisualControl cVisualControl = (CVisualControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);
        if (cVisualControl.m_clsNGUIControlItem == null)
        {
            return;
        }
        CAnimatorController.e_State animState = base.GetAnimState();
        // Outside the level UI, Die, Win, Lose and UI are forwarded once to state Max on the frame
        // the state changes.
        if (cVisualControl.m_clsNGUIControlItem.m_strCurUI != CDefine.gLevelName)
        {
            if (animState != this.eAnimState)
            {
                this.eAnimState = animState;
                this.eAnimOldState = animState;
                switch (animState)
                {
                    case CAnimatorController.e_State.Die:
                    case CAnimatorController.e_State.Win:
                    case CAnimatorController.e_State.Lose:
                    case CAnimatorController.e_State.UI:
                        {
                            base.SetAnimState(CAnimatorController.e_State.Max, false, false);
                            break;
                        }
                }
            }
        }
        else if (!(CUnit.e_UnitType.user != base.VisualControl.UnitType))
        {
            // Entry actions run once, when the Animator reports a real state that differs from the
            // stored one.
            if (CAnimatorController.e_State.None != animState && this.eAnimState != animState)
            {
                switch (this.eAnimState)
                {
                    // Leaving Roll re-enables body collision, grants 0.2 seconds of
                    // invulnerability and clears the hit flag.
                    case CAnimatorController.e_State.Roll:
                        {
                            base.VisualControl.EnableOnOneHitCollision(CCollisionProcess.e_CollisionPart.BODY);
                            base.VisualControl.PlayerInfo.m_fUnbeatableTime = Time.time + 0.2f;
                            base.VisualControl.UnitInfo.m_bHit = false;
                            break;
                        }
                }
                this.eAnimState = animState;
                this.eAnimOldState = animState;
                // Playback speed resets to the unit's magnification on every change; AttackReady
                // then overrides it to 3.
                base.SetSpeed(base.VisualControl.fMagnification);
                switch (this.eAnimState)
                {
                    case CAnimatorController.e_State.Select:
                        {
                            break;
                        }
                    case CAnimatorController.e_State.Idle:
                    case CAnimatorController.e_State.Run:
                        {
                            base.VisualControl.UnitInfo.m_bHit = false;
                            break;
                        }
                    case CAnimatorController.e_State.AttackReady:
                        {
                            CSoundManager cSoundManager = (CSoundManager)this.Manager(CManager.EManagerID.MI_SOUND_MANAGER);
                            // Entering AttackReady plays a motion sound for this character and,
                            // for the local player, opens the aim UI and resets aim to zero
                            // through BeginShot.
                            cSoundManager.PlayMotionSound((int)(this.character + 1), "조준", false);
                            if (base.VisualControl.lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID)
                            {
                                this.BeginShot();
                            }
                            base.VisualControl.UnitInfo.m_bHit = false;
                            base.SetSpeed(3f);
                            break;
                        }
                    case CAnimatorController.e_State.AttackShoot:
                        {
                            CCameraManager cCameraManager = (CCameraManager)this.Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
                            // Each shot spends one arrow; reaching zero marks the game lost and
                            // schedules the result state one second later.
                            base.VisualControl.PlayerInfo.m_iArrowCount--;
                            if (base.VisualControl.PlayerInfo.m_iArrowCount <= 0)
                            {
                                CSingleton<CClient>.Instance.GameMode.m_bLose = true;
                                CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_RESULT);
                                CSingleton<CState>.Instance.AddEventStateChangeTime(1f, true);
                            }
                            CSoundManager cSoundManager2 = (CSoundManager)this.Manager(CManager.EManagerID.MI_SOUND_MANAGER);
                            cSoundManager2.StopMotionSound((int)(this.character + 1), "조준");
                            // m_UseSkillIndex 255 is the plain-arrow case; any other value takes
                            // the skill path.
                            if (base.VisualControl.PlayerInfo.m_UseSkillIndex != 255)
                            {
                                if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
                                {
                                    CUIManager cUIManager = (CUIManager)this.Manager(CManager.EManagerID.MI_UI_MANAGER);
                                    // In PvP, when AvoidArea is set, the opponent's unit dodges:
                                    // it gets 0.6 seconds of invulnerability, an avoid count, a
                                    // Roll on its pet animator and a dodge label shown 0.4 seconds
                                    // later below its bound center along the camera's up vector.
                                    if (cUIManager.evt.AvoidArea)
                                    {
                                        CUnitManager cUnitManager = (CUnitManager)this.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
                                        CUnit otherUserUnit = cUnitManager.GetOtherUserUnit(base.VisualControl.lUnitServerIndex);
                                        if (otherUserUnit != null && otherUserUnit.PlayerInfo != null && otherUserUnit.PlayerInfo.m_PetInfo != null && otherUserUnit.PlayerInfo.m_PetInfo.m_AnimUpdater != null)
                                        {
                                            CTriggerManager cTriggerManager = (CTriggerManager)this.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                                            cTriggerManager.CreateTrigger(new CTriggerAdd3DTextUI(Time.time + 0.4f, 0f, "Prefabs/UI/UIText_set", otherUserUnit.v3OffsetOrgBoundCenter - otherUserUnit.fContainBoundRadius * cCameraManager.GetCamera(CCameraManager.E_CAMERA.CAMERA_MAIN).transform.up, CLocalization.Get("prefab_play_pvp_set_dodge")));
                                            otherUserUnit.PlayerInfo.m_fUnbeatableTime = Time.time + 0.6f;
                                            otherUserUnit.PlayerInfo.m_iAvoidCount++;
                                            otherUserUnit.PlayerInfo.m_PetInfo.m_AnimUpdater.PlayState(CAnimatorController.e_State.Roll, 0f, 0f);
                                        }
                                    }
                                    // PvP skills resolve immediately through onShot; outside PvP
                                    // the local player enters the skill state instead.
                                    this.onShot();
                                }
                                else if (base.VisualControl.lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID)
                                {
                                    this.BeginSkill();
                                }
                            }
                            else
                            {
                                if (base.VisualControl.lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID)
                                {
                                    ((CUIManager)this.Manager(CManager.EManagerID.MI_UI_MANAGER)).ShootEffect();
                                    cCameraManager.mGamecam.StartRecoil();
                                }
                                // Shots are counted only while playing and not already switching
                                // to the result state.
                                if (CSingleton<CState>.Instance.curState == CState.E_EVENT_STATES.ESTATE_PLAYING && CSingleton<CState>.Instance.changeState != CState.E_EVENT_STATES.ESTATE_RESULT)
                                {
                                    base.VisualControl.PlayerInfo.m_iShotCount++;
                                }
                                CMissileManager cMissileManager = (CMissileManager)this.Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
                                stMissileInfo missileInfo = cMissileManager.GetMissileInfo(10000);
                                // A zero missile index skips creation; remote players' arrows use
                                // the PvP launch sound and the local player's use the missile's
                                // own sound.
                                if (0 != missileInfo.iIndex)
                                {
                                    cMissileManager.CreateMissile(base.VisualControl, null, base.VisualControl.v3PlayersVec, missileInfo.iIndex, 0, (base.VisualControl.lUnitServerIndex != CSingleton<CClient>.Instance.GameUser.AccountID) ? "fx_arrow_shot_PvP" : missileInfo.strLaunchSound, 0, 0f, Time.time, base.VisualControl.fAimPercent, "arrow01", CUnit.e_UnitType.user, default(Vector3));
                                }
                            }
                            break;
                        }
                    case CAnimatorController.e_State.Roll:
                        {
                            CSoundManager cSoundManager3 = (CSoundManager)this.Manager(CManager.EManagerID.MI_SOUND_MANAGER);
                            cSoundManager3.PlayMotionSound((int)(this.character + 1), "회피", false);
                            break;
                        }

                    case CAnimatorController.e_State.HitByAttack:
                    case CAnimatorController.e_State.Hit:
                        {
                            CSoundManager cSoundManager4 = (CSoundManager)this.Manager(CManager.EManagerID.MI_SOUND_MANAGER);
                            cSoundManager4.PlayMotionSound((int)(this.character + 1), "피격", false);
                            break;
                        }
                    case CAnimatorController.e_State.Die:
                    case CAnimatorController.e_State.Win:
                    case CAnimatorController.e_State.Lose:
                    case CAnimatorController.e_State.UI:
                        {
                            base.SetAnimState(CAnimatorController.e_State.Max, false, false);
                            break;
                        }
                }
            }
            // Per-frame work for the current stored state, run every frame inside the level for
            // user units.
            switch (this.eAnimState)
            {
                case CAnimatorController.e_State.AttackShoot:
                    {
                        // While shooting, IK and look-at are switched off so the release animation
                        // plays unmodified.
                        base.SetIK(false, true, Vector3.zero);
                        base.SetLookAt(false, Vector3.zero);
                        break;
                    }
                case CAnimatorController.e_State.AttackReady:
                case CAnimatorController.e_State.AttackIdle:
                    {
                        if (base.VisualControl.lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID)
                        {
                            CCameraManager cCameraManager2 = (CCameraManager)this.Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
                            // Aim time grows by frame time and is capped at fAimSpread; with a
                            // skill selected it jumps to the cap at once, giving full aim
                            // immediately.
                            cCameraManager2.fAimTime += Time.deltaTime;
                            if (base.VisualControl.PlayerInfo.fAimSpread < cCameraManager2.fAimTime || base.VisualControl.PlayerInfo.m_UseSkillIndex != 255)
                            {
                                cCameraManager2.fAimTime = base.VisualControl.PlayerInfo.fAimSpread;
                            }
                            this.SetAimPercent(CDefine.CalPercent(base.VisualControl.PlayerInfo.fAimSpread, cCameraManager2.fAimTime));
                        }
                        this.InitIK();
                        // Aim IK and look-at target the synced camera position only for the local
                        // player, and only once net sync data is checked or the mode needs no PvP
                        // network.
                        if (base.VisualControl.lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID && (PVPServer.CPVPPacket.isNetSyncDataCheck || !CSingleton<CClient>.Instance.GameMode.NeedPVPNetWork()))
                        {
                            base.SetIK(true, true, CSingleton<CClient>.Instance.GameUser.MyInputSnyk.Pos_Rot_Cam.Vector3());
                            base.SetLookAt(true, CSingleton<CClient>.Instance.GameUser.MyInputSnyk.Pos_Rot_Cam.Vector3());
                        }
                        break;
                    }
                default:
                    {
                        // Leaving aim states, EndShot runs when aim is not at its resting value:
                        // above 0 with no skill, or below 1 with a skill; EndShot sets it back
                        // through SetAimPercent (0, or forced to 1 with a skill), so this fires
                        // once per exit.
                        if (base.VisualControl.lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID && ((base.VisualControl.PlayerInfo.m_UseSkillIndex == 255 && base.VisualControl.fAimPercent > 0f) || (base.VisualControl.PlayerInfo.m_UseSkillIndex != 255 && base.VisualControl.fAimPercent < 1f)))
                        {
                            this.EndShot();
                        }
                        base.SetIK(false, true, Vector3.zero);
                        base.SetLookAt(false, Vector3.zero);
                        break;
                    }
            }
            // The invulnerability blink runs after state handling every level frame.
            this.UnBeatableTimeColor();
        }
    }
    /// <summary>
    /// Stores the aim fraction on the unit and, for the local player, updates aim reticle scale,
    /// label and fill bar; any selected skill or value above 1 is forced to 1.
    /// </summary>
    public void SetAimPercent(float percent)
    {
        if (base.VisualControl.PlayerInfo.m_UseSkillIndex != 255 || 1f < percent)
        {
            percent = 1f;
        }
        if (base.VisualControl.lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID)
        {
            CUIManager cUIManager = (CUIManager)this.Manager(CManager.EManagerID.MI_UI_MANAGER);
            // Reticle scale shrinks as aim fills: 0 gives 3, 0.5 gives 2, 1 gives 1.
            CDefine.VEC3_LIMIT.x = (CDefine.VEC3_LIMIT.y = 3f - 2f * percent);
            // The full-aim sound and reticle tween fire only on the step that crosses from below 1
            // to 1, not on every call at full aim.
            if (base.VisualControl.fAimPercent < 1f && 1f <= percent)
            {
                CSoundManager cSoundManager = (CSoundManager)this.Manager(CManager.EManagerID.MI_SOUND_MANAGER);
                cSoundManager.PlayMotionSound((int)(this.character + 1), "full_aim", false);
                cUIManager.evt.EnableSelfTweener("aim_round", true);
            }
            if (CDefine.VEC3_LIMIT.x < 1f)
            {
                CDefine.VEC3_LIMIT = Vector3.one;
            }
            if (cUIManager.evt.GetActiveUI("aim_round"))
            {
                cUIManager.evt.EditScale("aim_round", CDefine.VEC3_LIMIT);
            }
            if (cUIManager.evt.GetActiveUI("txt_aim_num"))
            {
                // The label truncates to a whole percent, so 0.456 shows "45 / 100".
                cUIManager.evt.EditUILabelText("txt_aim_num", (int)(percent * 100f) + " / 100", null);
            }
            if (cUIManager.evt.GetActiveUI("uisprite_aim_bar"))
            {
                cUIManager.evt.EditUISpriteFillAmount("uisprite_aim_bar", percent);
            }
        }
        base.VisualControl.fAimPercent = percent;
    }
    /// <summary>
    /// Cancels the local player's attack: ends an active skill outside PvP, then closes aiming with
    /// EndShot.
    /// </summary>
    public void CancelAttack()
    {
        if (base.VisualControl.lUnitServerIndex != CSingleton<CClient>.Instance.GameUser.AccountID)
        {
            return;
        }
        if (CSingleton<CClient>.Instance.GameMode.GetMapType() != stMapInfo.e_Type.pvp && 255 != base.VisualControl.PlayerInfo.m_UseSkillIndex)
        {
            this.EndSkill();
        }
        this.EndShot();
    }
    /// <summary>
    /// Physics-step movement for user units in the level: moves along X by state, outlines the
    /// aimed target, clamps to map bounds and regenerates HP; other unit types only regenerate.
    /// </summary>
    private void FixedUpdate()
    {
        if (base.m_Animator == null)
        {
            return;
        }
        if (null == base.VisualControl)
        {
            return;
        }
        CVisualControl cVisualControl = (CVisualControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);
        if (cVisualControl.m_clsNGUIControlItem.m_strCurUI != CDefine.gLevelName)
        {
            return;
        }
        CAnimatorController.e_State animState = base.GetAnimState();
        if (CUnit.e_UnitType.user != base.VisualControl.UnitType)
        {
            this.RecoverHP();
            return;
        }
        // Cleared only when an aim target is found this step; otherwise the local player's
        // outlines are reset below.
        bool resetOutline = true;
        switch (animState)
        {
            case CAnimatorController.e_State.Idle:
            case CAnimatorController.e_State.Run:
                {
                    if (!base.VisualControl.UnitInfo.m_bMotionStop)
                    {
                        // Running moves three times faster than walking while aiming; with
                        // magnification 1, speed 2, input 1 and a 0.02 step it moves 0.12, versus
                        // 0.04 in attack states.
                        float runDistance = base.VisualControl.fMagnification * base.VisualControl.Move.m_Speed * base.VisualControl.Move.m_InputMoveDirection2D.x * Time.deltaTime * 3f;
                        // In PvP the unit whose server index is not the room ID moves with X
                        // negated, so input in the same direction moves the two sides oppositely.
                        if (CSingleton<CClient>.Instance.GameMode.GetMapType() != stMapInfo.e_Type.pvp || base.VisualControl.lUnitServerIndex == CSingleton<CClient>.Instance.GameMode.m_lRoomID)
                        {
                            base.VisualControl.Move.m_Position.x += runDistance;
                        }
                        else
                        {
                            base.VisualControl.Move.m_Position.x -= runDistance;
                        }
                        base.SetMoveSpeed(base.VisualControl.Move.m_Speed);
                        base.SetMoveX(base.VisualControl.Move.m_InputMoveDirection2D.x);
                        if (base.VisualControl.Move.m_Speed != 0f)
                        {
                            CSoundManager cSoundManager = (CSoundManager)this.Manager(CManager.EManagerID.MI_SOUND_MANAGER);
                            cSoundManager.PlayMotionSound((int)(this.character + 1), "달리기", true);
                        }
                        else
                        {
                            CSoundManager cSoundManager2 = (CSoundManager)this.Manager(CManager.EManagerID.MI_SOUND_MANAGER);
                            cSoundManager2.StopMotionSound((int)(this.character + 1), "달리기");
                            cSoundManager2.StopMotionSound((int)(this.character + 1), "걷기");
                        }
                    }
                    break;
                }
            case CAnimatorController.e_State.AttackReady:
            case CAnimatorController.e_State.AttackIdle:
            case CAnimatorController.e_State.AttackShoot:
                {
                    if (!base.VisualControl.UnitInfo.m_bMotionStop)
                    {
                        float walkDistance = base.VisualControl.fMagnification * base.VisualControl.Move.m_Speed * base.VisualControl.Move.m_InputMoveDirection2D.x * Time.deltaTime;
                        base.SetSpeed(base.VisualControl.fMagnification);
                        if (CSingleton<CClient>.Instance.GameMode.GetMapType() != stMapInfo.e_Type.pvp || base.VisualControl.lUnitServerIndex == CSingleton<CClient>.Instance.GameMode.m_lRoomID)
                        {
                            base.VisualControl.Move.m_Position.x += walkDistance;
                        }
                        else
                        {
                            base.VisualControl.Move.m_Position.x -= walkDistance;
                        }
                        base.SetMoveSpeed(base.VisualControl.Move.m_Speed);
                        base.SetMoveX(base.VisualControl.Move.m_InputMoveDirection2D.x);
                        base.SetMoveZ(base.VisualControl.Move.m_InputMoveDirection2D.y);
                        if (base.VisualControl.Move.m_Speed != 0f)
                        {
                            CSoundManager cSoundManager3 = (CSoundManager)this.Manager(CManager.EManagerID.MI_SOUND_MANAGER);
                            cSoundManager3.PlayMotionSound((int)(this.character + 1), "걷기", true);
                        }
                    }
                    // Target picking runs during aim states except AttackShoot, and only for the
                    // local player.
                    if (animState != CAnimatorController.e_State.AttackShoot && CSingleton<CClient>.Instance.GameUser.AccountID == base.VisualControl.lUnitServerIndex)
                    {
                        CCameraManager cCameraManager = (CCameraManager)this.Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
                        CUnit cUnit = cCameraManager.UpdateAimTarget();
                        if (cUnit != null)
                        {
                            CVisualManager cVisualManager = (CVisualManager)this.Manager(CManager.EManagerID.MI_START_INIT);
                            // A new target first clears previous outlines and HP bars, then is
                            // recorded, given an HP bar, and tints the reticle red.
                            if (!this.outlinedTargets.ContainsKey(cUnit.iUnitID))
                            {
                                CUIManager cUIManager = (CUIManager)this.Manager(CManager.EManagerID.MI_UI_MANAGER);
                                this.ResetOutLineMonster();
                                this.outlinedTargets.Add(cUnit.iUnitID, cUnit);
                                cUIManager.AddText2DUI("Prefabs/UI/play_monsterHP", cUnit, CUIManager.cGameText.e_Type.hpbar);
                                cUIManager.evt.SetColor("aim_round", Color.red, false);
                            }
                            // Outline shader is applied only if not already active, and in PvP
                            // also to the target's active pet.
                            if (cVisualManager.GetShaderName(cUnit.iModelShaderLayer) != "m4story/outline")
                            {
                                cVisualManager.ChangeShaderColor(cUnit.iModelShaderLayer, "m4story/outline", "_Color", Color.white, "_OutlineColor", Color.cyan);
                                if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp && cUnit.PlayerInfo != null && cUnit.PlayerInfo.m_PetInfo != null)
                                {
                                    cVisualManager.ChangeShaderColor(cUnit.PlayerInfo.m_PetInfo.m_ActiveIndex, "m4story/outline", "_Color", Color.white, "_OutlineColor", Color.cyan);
                                }
                            }
                            resetOutline = false;
                        }
                    }
                    break;
                }
            case CAnimatorController.e_State.AttackReload:
                {
                    break;
                }
            case CAnimatorController.e_State.Roll:
                {
                    // Roll moves by the unit's fMoveX at 6.5 times per second scaled by
                    // magnification, with the same PvP direction flip as walking.
                    float rollDistance = base.VisualControl.fMagnification * base.VisualControl.fMoveX * Time.deltaTime * 6.5f;
                    if (CSingleton<CClient>.Instance.GameMode.GetMapType() != stMapInfo.e_Type.pvp || base.VisualControl.lUnitServerIndex == CSingleton<CClient>.Instance.GameMode.m_lRoomID)
                    {
                        base.VisualControl.Move.m_Position.x += rollDistance;
                    }
                    else
                    {
                        base.VisualControl.Move.m_Position.x -= rollDistance;
                    }
                    break;
                }
        }
        if (CSingleton<CClient>.Instance.GameUser.AccountID == base.VisualControl.lUnitServerIndex && resetOutline)
        {
            this.ResetOutLineMonster();
        }
        CMapManager cMapManager = (CMapManager)this.Manager(CManager.EManagerID.MI_MAP_MANAGER);
        // Position is clamped to the map's left and right limits; touching either limit also snaps
        // Z back to the start Z.
        if (base.VisualControl.Move.m_Position.x < cMapManager.MapInfo.f_MoveL)
        {
            base.VisualControl.Move.m_Position.x = cMapManager.MapInfo.f_MoveL;
            base.VisualControl.Move.m_Position.z = cMapManager.MapInfo.v_Start.z;
        }
        else if (cMapManager.MapInfo.f_MoveR < base.VisualControl.Move.m_Position.x)
        {
            base.VisualControl.Move.m_Position.x = cMapManager.MapInfo.f_MoveR;
            base.VisualControl.Move.m_Position.z = cMapManager.MapInfo.v_Start.z;
        }
        this.RecoverHP();
    }
    /// <summary>
    /// Adds HP_R every 10 seconds while damaged and alive, capped at MaxHP; zero regen or death
    /// skips it.
    /// </summary>
    private void RecoverHP()
    {
        if (base.VisualControl.PlayerInfo.m_bDie)
        {
            return;
        }
        if (0f == base.VisualControl.PlayerInfo.HP_R)
        {
            return;
        }
        // At full HP the timer keeps refreshing, so the first tick comes 10 seconds after HP last
        // stood at max.
        if (base.VisualControl.PlayerInfo.MaxHP == base.VisualControl.PlayerInfo.CUR_HP)
        {
            this.lastRecoverTime = Time.time;
        }
        else if (this.lastRecoverTime + 10f < Time.time)
        {
            this.lastRecoverTime = Time.time;
            base.VisualControl.PlayerInfo.CUR_HP += base.VisualControl.PlayerInfo.HP_R;
            if (base.VisualControl.PlayerInfo.MaxHP < base.VisualControl.PlayerInfo.CUR_HP)
            {
                base.VisualControl.PlayerInfo.CUR_HP = base.VisualControl.PlayerInfo.MaxHP;
            }
            CUIManager cUIManager = (CUIManager)this.Manager(CManager.EManagerID.MI_UI_MANAGER);
            cUIManager.UpdateHPBarLabel(base.VisualControl, 0f);
            // Blood FX updates for the local player only when this tick lifts HP from at or below
            // 30 percent to above it.
            if (base.VisualControl.lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID && (base.VisualControl.PlayerInfo.CUR_HP - base.VisualControl.PlayerInfo.HP_R) / base.VisualControl.UnitInfo.MaxHP * 100f <= 30f && base.VisualControl.PlayerInfo.CUR_HP / base.VisualControl.UnitInfo.MaxHP * 100f > 30f)
            {
                cUIManager.UpdateFXBlood(base.VisualControl);
            }
        }
    }
    /// <summary>
    /// Rebuilds the local player's IK target from tMe: 12 units ahead along Z (behind for the
    /// flipped PvP side), then lowered by 1 for man or 8 for woman.
    /// </summary>
    private void InitIK()
    {
        if (base.VisualControl.lUnitServerIndex != CSingleton<CClient>.Instance.GameUser.AccountID)
        {
            return;
        }
        CSingleton<CClient>.Instance.GameUser.MyInputSnyk.Pos_Rot_Cam.Copy(this.tMe.position);
        if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp && base.VisualControl.lUnitServerIndex != CSingleton<CClient>.Instance.GameMode.m_lRoomID)
        {
            CSingleton<CClient>.Instance.GameUser.MyInputSnyk.Pos_Rot_Cam.z.f -= 12f;
        }
        else
        {
            CSingleton<CClient>.Instance.GameUser.MyInputSnyk.Pos_Rot_Cam.z.f += 12f;
        }
        if (this.character == CAnimatorUser.e_Character.man)
        {
            CSingleton<CClient>.Instance.GameUser.MyInputSnyk.Pos_Rot_Cam.y.f -= 1f;
        }
        else if (this.character == CAnimatorUser.e_Character.woman)
        {
            CSingleton<CClient>.Instance.GameUser.MyInputSnyk.Pos_Rot_Cam.y.f -= 8f;
        }
    }
    /// <summary>
    /// Enters the skill state for the local player: hides aim UI, drops a target that can no longer
    /// be aimed at, turns camera and body toward the target or aim point, optionally pauses
    /// monsters, sets time scale and disables all collision.
    /// </summary>
    private void BeginSkill()
    {
        CPlayerSkill havePlayerSkill = base.VisualControl.PlayerInfo.GetHavePlayerSkill(base.VisualControl.PlayerInfo.m_UseSkillIndex);
        if (havePlayerSkill == null)
        {
            return;
        }
        CUIManager cUIManager = (CUIManager)this.Manager(CManager.EManagerID.MI_UI_MANAGER);
        cUIManager.evt.ActiveUI("aim_round", false, true);
        cUIManager.evt.ActiveUI("aim_point", false, true);
        if (base.VisualControl.cOtherAttackUnit != null && !base.VisualControl.CanAimTarget(base.VisualControl.cOtherAttackUnit))
        {
            base.VisualControl.cOtherAttackUnit = null;
        }
        switch (havePlayerSkill.m_stInfo._S_eTarget)
        {
            case stSkillInfo.e_Target.follow:
                if (base.VisualControl.cOtherAttackUnit != null)
                {
                    // Direction from a point offset (0.5, 1.3, 0) from the unit to the target
                    // center; a zero vector is skipped because LookRotation needs a direction.
                    Vector3 vector = base.VisualControl.cOtherAttackUnit.v3OffsetOrgBoundCenter - base.VisualControl.Move.m_Position - new Vector3(0.5f, 1.3f, 0f);
                    if (Vector3.zero != vector)
                    {
                        vector = Quaternion.LookRotation(vector).eulerAngles;
                        // Euler angles come back in 0 to 360; values above 180 are shifted to
                        // negative, so 350 becomes -10 for the camera reset.
                        if (180f < vector.x)
                        {
                            vector.x -= 360f;
                        }
                        if (180f < vector.y)
                        {
                            vector.y -= 360f;
                        }
                        CCameraManager cCameraManager = (CCameraManager)this.Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
                        cCameraManager.mGamecam.Reset(vector.y, vector.x, 90f);
                    }
                    base.gameObject.transform.LookAt(base.VisualControl.cOtherAttackUnit.v3OffsetOrgBoundCenter);
                }
                else
                {
                    base.gameObject.transform.LookAt(base.VisualControl.v3PlayersVec);
                }
                break;
            case stSkillInfo.e_Target.front:
                {
                    CCameraManager cCameraManager2 = (CCameraManager)this.Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
                    cCameraManager2.mGamecam.ResetY(0f, 90f);
                    base.gameObject.transform.LookAt(base.VisualControl.v3PlayersVec);
                    break;
                }
            default:
                {
                    base.gameObject.transform.LookAt(base.VisualControl.v3PlayersVec);
                    break;
                }
        }
        if (havePlayerSkill.m_stInfo._S_bStopScene)
        {
            CMapManager cMapManager = (CMapManager)this.Manager(CManager.EManagerID.MI_MAP_MANAGER);
            cMapManager.PauseAllMonster(true, true);
        }
        // Time scale stays at the skill's value until EndSkill restores 1.
        Time.timeScale = havePlayerSkill.m_stInfo._S_fTimeScale;
        base.VisualControl.EnableAllCollision(false);
    }
    /// <summary>
    /// Leaves the skill state: resumes monsters, restores time scale 1, re-enables only body
    /// collision and grants 0.03 seconds of invulnerability.
    /// </summary>
    private void EndSkill()
    {
        CMapManager cMapManager = (CMapManager)this.Manager(CManager.EManagerID.MI_MAP_MANAGER);
        cMapManager.ContinueAllMonster(true);
        Time.timeScale = 1f;
        base.VisualControl.EnableOnOneHitCollision(CCollisionProcess.e_CollisionPart.BODY);
        base.VisualControl.PlayerInfo.m_fUnbeatableTime = Time.time + 0.03f;
        base.VisualControl.UnitInfo.m_bHit = false;
    }
    /// <summary>
    /// Opens aiming for the local player by showing the aim bar and reticle and resetting aim to
    /// zero.
    /// </summary>
    private void BeginShot()
    {
        CUIManager cUIManager = (CUIManager)this.Manager(CManager.EManagerID.MI_UI_MANAGER);
        cUIManager.evt.ActiveUI("aim_bar_set", true, true);
        cUIManager.evt.ActiveUI("aim_round", true, true);
        this.SetAimPercent(0f);
    }
    /// <summary>
    /// Closes aiming: stops the reticle tween unless at full skill aim, swaps aim UI visibility,
    /// zeroes camera aim time, clears outlines, resets the sub state and aim, faces the unit toward
    /// +Z and clears the camera's aim target.
    /// </summary>
    private void EndShot()
    {
        CCameraManager cCameraManager = (CCameraManager)this.Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
        CUIManager cUIManager = (CUIManager)this.Manager(CManager.EManagerID.MI_UI_MANAGER);
        if (255 == base.VisualControl.PlayerInfo.m_UseSkillIndex || base.VisualControl.fAimPercent < 1f)
        {
            cUIManager.evt.EnableSelfTweener("aim_round", false);
        }
        cUIManager.evt.ActiveUI("aim_bar_set", false, true);
        cUIManager.evt.ActiveUI("aim_point", true, true);
        cUIManager.evt.ActiveUI("aim_round", false, true);
        cUIManager.evt.ActiveUI("aim_round", true, false);
        cCameraManager.fAimTime = 0f;
        this.ResetOutLineMonster();
        base.SetAnimSubState(0f);
        this.SetAimPercent(0f);
        base.gameObject.transform.LookAt(base.VisualControl.Move.m_Position + Vector3.forward);
        cCameraManager.ResetAimTarget();
    }
    /// <summary>
    /// Restores shaders on every outlined unit, plus its pet in PvP, disables weak points, then
    /// resets reticle color and target HP bars; the UI reset runs even when nothing was outlined.
    /// </summary>
    public void ResetOutLineMonster()
    {
        CVisualManager cVisualManager = (CVisualManager)this.Manager(CManager.EManagerID.MI_START_INIT);
        CUIManager cUIManager = (CUIManager)this.Manager(CManager.EManagerID.MI_UI_MANAGER);
        foreach (int key in this.outlinedTargets.Keys)
        {
            CUnit cUnit = this.outlinedTargets[key];
            if (cUnit != null)
            {
                cVisualManager.RestoreShader(cUnit.iModelShaderLayer);
                if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp && cUnit.PlayerInfo != null && cUnit.PlayerInfo.m_PetInfo != null)
                {
                    cVisualManager.RestoreShader(cUnit.PlayerInfo.m_PetInfo.m_ActiveIndex);
                }
                cUnit.EnableWeekPoint(false);
            }
        }
        cUIManager.evt.RevertOriginalColor("aim_round", true);
        cUIManager.ClearTargetHPBarUI();
        this.outlinedTargets.Clear();
    }
    /// <summary>
    /// While UnitInfo's invulnerability deadline is ahead, toggles the mesh alpha between 0.55 and
    /// 1 whenever more than 0.04 seconds accumulate; after it passes, alpha returns to 1 once.
    /// </summary>
    public void UnBeatableTimeColor()
    {
        CVisualControl cVisualControl = (CVisualControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);
        if (cVisualControl.m_clsNGUIControlItem.m_strCurUI != CDefine.gLevelName)
        {
            return;
        }
        if (Time.time < base.VisualControl.UnitInfo.m_fUnbeatableTime)
        {
            this.blinkTimer += Time.deltaTime;
            if (0.04f < this.blinkTimer)
            {
                this.blinkTimer = 0f;
                if (!this.blinkTransparent)
                {
                    CVisualManager cVisualManager = (CVisualManager)this.Manager(CManager.EManagerID.MI_START_INIT);
                    cVisualManager.SetSkinnedMeshTextureAlpha(base.VisualControl.iModelShaderLayer, "_Color", 0.55f);
                }
                else
                {
                    CVisualManager cVisualManager2 = (CVisualManager)this.Manager(CManager.EManagerID.MI_START_INIT);
                    cVisualManager2.SetSkinnedMeshTextureAlpha(base.VisualControl.iModelShaderLayer, "_Color", 1f);
                }
                this.blinkTransparent = !this.blinkTransparent;
            }
            this.colorRestored = false;
        }
        else if (!this.colorRestored)
        {
            CVisualManager cVisualManager3 = (CVisualManager)this.Manager(CManager.EManagerID.MI_START_INIT);
            cVisualManager3.SetSkinnedMeshTextureAlpha(base.VisualControl.iModelShaderLayer, "_Color", 1f);
            this.colorRestored = true;
        }
    }
}
