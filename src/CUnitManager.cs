/*
 * Keeps every unit on the battlefield (players, monsters, mercenaries and objects) in one list and
 * handles their spawning, lookup, targeting, damage and death. CreateUser builds players directly.
 * Monsters are either built at once by CreateMonster or queued by ReserveCreateMonster, and Update
 * releases the queue at most one entry per 0.1 s of active play; under PVP networking, creation
 * and removal without force only send a sync message. A hit goes through DamageProcess: it picks
 * the critical and immunity cases, takes its number from CalcDamage, writes HP and passes on to
 * HitMotionProcess, HitAfterAttackedSkillAction, HitAfterUseSkill and DieProcess. AttackAble is
 * the one hostility rule behind the target searches, hit tests and collision toggles. Init must
 * run before any unit is created, because every model is parented under the root object it finds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Other managers are fetched through Manager(EManagerID) each time a method needs them, never
/// stored in fields, so each call works with whatever instance that lookup returns at that moment.
/// </summary>
public class CUnitManager : CManager
{
    /// <summary>
    /// Outcome of the critical roll, which DamageProcess makes only for user attackers. CalcDamage
    /// turns critical into a 1.2 multiplier and super_critical into 1.4; none leaves damage at 1.0.
    /// </summary>
    public enum e_CriticalType
    {
        none,
        critical,
        super_critical,
    }

    /// <summary>
    /// One queued CreateMonster call. The fields match its parameters one to one, and nInstanceID
    /// is also the key UpdateReserveCreateMonster uses to find the map action that gets told the
    /// new unit's ID.
    /// </summary>
    public struct stReserveCreateMonster
    {
        public int nInstanceID;
        public byte pgIndex;
        public int nMonsterCardID;
        public string strRegenPointName;
        public bool force;
    }

    /// <summary>
    /// Holds every unit this manager creates, in creation order: monsters, mercenaries and objects
    /// as well as users. The linear searches below return the first match, and the nearest-unit
    /// searches keep the earliest unit on equal distance, so list order settles ties.
    /// </summary>
    private List<CUnit> m_listUser;
    /// <summary>
    /// Time.time of the last reserve-queue check. While user control is off, Update adds each
    /// frame's deltaTime to it, which keeps its gap to Time.time unchanged, so the 0.1 s spawn
    /// throttle counts only active time.
    /// </summary>
    private float          m_fLastCreateMonsterTime = 0.0f;
    /// <summary>
    /// First-in first-out list of reserved spawns. ReserveCreateMonster fills it,
    /// UpdateReserveCreateMonster takes one entry per throttle tick, and ClearReserveMonster
    /// empties it all at once.
    /// </summary>
    private Queue<stReserveCreateMonster> m_queueReserveCreateMonster = new Queue<stReserveCreateMonster>();

    /// <summary>
    /// Parent of every unit and pet model. Init sets it from the scene object named ModelPlayer,
    /// and CreateUser and CreateMonster use it without a null check.
    /// </summary>
    private GameObject     m_rootUnit;
    private GameObject        m_rootTempFx;
    /// <summary>
    /// Last unit ID handed out. CreateUser and CreateMonster pre-increment it, so IDs start at 1
    /// and are shared by all unit kinds, and 0 never names a unit, which lets lookups treat 0 as no
    /// unit.
    /// </summary>
    private int m_nInstanceID = 0;

    /// <summary>
    /// When true, DamageProcess and DieProcess play no sounds. DamageProcess also skips the replay
    /// save, the hit flag and the death check, so HP can drop to zero or below without DieProcess
    /// running.
    /// </summary>
    public bool m_bTestCollisionView = false;
    /// <summary>
    /// Only ActivateAllUnit writes this. While it is false, Update does nothing except push the
    /// spawn timer forward, so reserved monsters wait.
    /// </summary>
    private bool           m_bUserControl = true;

    /// <summary>
    /// Only creates the empty unit list; no models are touched until Init has found the root
    /// object.
    /// </summary>
    public CUnitManager(EManagerID eManagerID, float fSortValue) : base(eManagerID, fSortValue) 
    {
        m_listUser = new List<CUnit>();
    }
    /// <summary>
    /// Tears down every unit and then sets the list to null, so no member that walks m_listUser may
    /// be called on this manager afterwards.
    /// </summary>
    public override void OnDestroy() 
    {
        ClearUnit();
        m_listUser = null;
    }

    /// <summary>
    /// For each unit, destroys its target mark, target arrow and danger mark objects, then calls
    /// the unit's own OnDestroy and clears the slot; the list is emptied only after the loop, so
    /// the indexes stay valid during it.
    /// </summary>
    private void ClearUnit()
    {
        for (int i = 0; i < m_listUser.Count; i++)
        {
            GameObject.Destroy(m_listUser[i].TargetMark);
            GameObject.Destroy(m_listUser[i].TargetArrow);
            GameObject.Destroy(m_listUser[i].DangerMark);
            m_listUser[i].OnDestroy();
            m_listUser[i] = null;
        }
        m_listUser.Clear();
    }

    /// <summary>
    /// Looks up the root once by name. If the scene has no object named ModelPlayer the field stays
    /// null, and the first CreateUser or CreateMonster call stops when it parents a model.
    /// </summary>
    public override void Init() 
    {
        m_rootUnit = GameObject.Find("ModelPlayer");
    }
    /// <summary>
    /// There is nothing of its own to load, so it reports completion to the game main manager at
    /// once.
    /// </summary>
    public override void LoadFromFile() 
    {
        CGameMain gameMain = (CGameMain)Manager(EManagerID.MI_GAME_MAIN);
        gameMain.AddManagerLoadComplete();
    }
 
    /// <summary>
    /// Runs every frame. Spawn processing waits both while user control is off and while an event
    /// state change is still pending.
    /// </summary>
    public override void Update()
    {
        if (m_bUserControl == false)
        {
            // Moving the timestamp forward by the frame time keeps pace with Time.time, so the
            // throttle resumes with the same remaining wait it had at the pause. For example, a
            // check 0.04 s before a 5 s pause still leaves 0.06 s to wait after it.
            m_fLastCreateMonsterTime += Time.deltaTime;
            return;
        }

        // curState differs from changeState while a state change is pending; returning here holds
        // back reserved spawns until the change has settled.
        if (CSingleton<CState>.Instance.curState != CSingleton<CState>.Instance.changeState)
        {
            return;
        }

        UpdateEventState();  

		UpdateReserveCreateMonster();
    }

    private void UpdateEventState()
    {
        switch (CSingleton<CState>.Instance.curState)
        {
            case CState.E_EVENT_STATES.ESTATE_INIT:
                break;

            case CState.E_EVENT_STATES.ESTATE_INTRO:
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
    /// Update does not call this, so the caller decides when positions and marks refresh. Each unit
    /// moves first and then updates its own target mark, so the mark follows the position of the
    /// same frame.
    /// </summary>
    public void UpdatePosition()
    {
        for (int i = 0; i < m_listUser.Count; i++)
        {
            m_listUser[i].UpdatePosition();
            m_listUser[i].UpdateTargetMark();
        }
    }

    /// <summary>
    /// Builds a player unit from the fixed player prefab: picks the spawn point, snaps it to the
    /// NavMesh outside PVP, sets up the animator and shadow and adds the unit to the list. In PVP
    /// it also builds a pet and places the player on the pet's bone. pdbID is compared with the
    /// local account ID throughout to tell the local player from the opponent.
    /// </summary>
    public void CreateUser(CPlayerInfo user, long pdbID, byte pgIndex)
    {
        CVisualManager visualManager = (CVisualManager)Manager(EManagerID.MI_START_INIT);
        CUIManager uiManager = (CUIManager)Manager(EManagerID.MI_UI_MANAGER);      
        CMapManager mapManager = (CMapManager)Manager(EManagerID.MI_MAP_MANAGER);

        //
        CUnit userInfo = new CUnit();
        // Pre-increment, so the first unit created after load gets ID 1.
        userInfo.iUnitID = ++m_nInstanceID;
        userInfo.UnitType = CUnit.e_UnitType.user;
        userInfo.UnitInfo = user;
        userInfo.lUnitServerIndex = pdbID;
        userInfo.InitUnit();
        //
        Vector3 pos = mapManager.MapInfo.v_Start;

        string fileStr = @"Prefabs/Player/cr_woman";

        // Only a PVP opponent, meaning any account other than the local one, gets the danger and
        // target marks and starts at v_Start2. The local player, and every user outside PVP,
        // starts at v_Start.
        if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp && pdbID != CSingleton<CClient>.Instance.GameUser.AccountID)
        {
            userInfo.DangerMark = uiManager.CreateAttachDangerMark(userInfo, null, userInfo.iUnitID.ToString());
            uiManager.AttachTargetMark(userInfo);

            //
            pos = mapManager.MapInfo.v_Start2;
        }

        //
        if (CSingleton<CClient>.Instance.GameMode.GetMapType() != stMapInfo.e_Type.pvp && NavMesh.SamplePosition(pos, out CDefine.NAVMESH_HIT, 100, -1))
        {
            // Outside PVP, only the spawn height is replaced, by the nearest NavMesh point found
            // within 100 units; x and z stay as given. The hit and vector are static fields of
            // CDefine shared by every caller, so their values hold only right after
            // SamplePosition.
            CDefine.VEC3_MOVE = CDefine.NAVMESH_HIT.position;
            pos.y = CDefine.VEC3_MOVE.y;
        }

        //
        userInfo.Visual = visualManager.AddNotUseVisual(fileStr, true, pos, Quaternion.identity);
        // The visual's ID is reused as the unit's shader layer. The visual manager calls below key
        // on it, and GetUnit(short) finds units by it.
        userInfo.iModelShaderLayer = userInfo.Visual.IDVisual;
        // Names the model from the account and slot; for example, account 1234 with pgIndex 2
        // gives 1234c2.
        userInfo.Visual.cGameObj.name = pdbID + "c" + pgIndex;

        userInfo.Visual.cGameObj.transform.parent = m_rootUnit.transform;

        userInfo.AnimatorController = userInfo.Visual.cGameObj.GetComponentInChildren<CAnimatorUser>();

        // Without a CAnimatorUser component, the animation override, the idle state and the shadow
        // setup are all skipped, but the unit is still placed, added and given collision.
        if (userInfo.AnimatorController != null)
        {
            if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
            {
                // In PVP the animator gets a flying override controller; the opponent gets the _R
                // variant of it.
                fileStr = "Prefabs/Animator/user_wooman_flying";

                if (pdbID != CSingleton<CClient>.Instance.GameUser.AccountID)
                {
                    fileStr = "Prefabs/Animator/user_wooman_flying_R";
                }

                userInfo.Visual.cGameObj.GetComponentInChildren<Animator>().runtimeAnimatorController = (AnimatorOverrideController)ResourceSwitcher.Load(fileStr, typeof(AnimatorOverrideController));
            }

            userInfo.AnimatorController.SetAnimState(CAnimatorController.e_State.Idle, false, false);
            userInfo.AnimatorController.SetUnit(userInfo);

            COptionControl optionCtrl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);

            // Shadows are shown only under the normal graphics setting. GetComponentInChildren
            // without includeInactive finds only components on active objects, so null here means
            // the projector child is missing or inactive; the named child is switched on if it
            // exists.
            if (optionCtrl.EGraphic == COptionControl.E_GRAPHIC.GRAPHIC_NORMAL)
            {
                Projector projector = (Projector)userInfo.Visual.cGameObj.GetComponentInChildren(typeof(Projector));

                if (projector == null)
                {
                    Transform shadow = userInfo.Visual.cGameObj.transform.FindChild("Blob Shadow Projector");

                    if (shadow != null)
                        shadow.gameObject.SetActive(true);
                }
            }
        }

        // The chained assignment gives the transform and the movement model's current, initial and
        // network positions the same spawn point.
        userInfo.Visual.cGameObj.transform.position = userInfo.Move.m_Position = userInfo.Move.InitPos = userInfo.Move.networkPos = pos;
        userInfo.Move.CurRotEuler = Vector3.zero;

        userInfo.Visual.cGameObj.transform.rotation = Quaternion.identity;

        m_listUser.Add(userInfo);

        // DamageProcess passes the HP from before the hit as the second argument; at creation 0 is
        // passed.
        uiManager.UpdateHPBarLabel(userInfo, 0.0f);

        // In PVP every user gets a pet. Its model and scale come from the item in the user's pet
        // slot, otherwise a default dragon model at 0.75 scale; an item scale of 0 or less keeps
        // 0.75.
        if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
        {
            CPetInfo pet = new CPetInfo();
            pet.m_manager = ManagerList;
            userInfo.PlayerInfo.m_PetInfo = pet;

            CItem item = userInfo.cUser.User_Info.GetItemParts(CItemInfo.e_Part.pet);

            //
            float fScale = 0.75f;

            //
            string fileStrPet = "Prefabs/Pet/Dragon_A_Blue";

            if (item != null)
            {
                fileStrPet = ((CItemInfoPet)item.Info).model;
                if (((CItemInfoPet)item.Info).m_fScale > 0f)
                    fScale = ((CItemInfoPet)item.Info).m_fScale;
            }

            pet.m_PetModel = visualManager.AddNotUseVisual(fileStrPet, true, pos, Quaternion.Euler(new Vector3(0f, 90f, 0f)));
            // Marks whether the pet belongs to the local account, using the same pdbID comparison
            // as the player above.
            pet.m_bMyPet = CSingleton<CClient>.Instance.GameUser.AccountID == pdbID ? true : false;


            // Pet objects are named after their rider with a pet: prefix, for example pet:1234c2.
            pet.m_PetModel.cGameObj.name = "pet:" + pdbID + "c" + pgIndex;
            pet.m_goFollowPoint = pos;
            pet.m_Position = pos;
            // The pet's visual ID is stored as its active index; the bone lookups further down use
            // it to find this pet's model.
            pet.m_ActiveIndex = pet.m_PetModel.IDVisual;
            
            // Scales from the visual's original scale, so a scale of 0.75 always gives three
            // quarters of the prefab size and never stacks with an earlier scale.
            pet.m_PetModel.cGameObj.transform.localScale = pet.m_PetModel.originalScale * fScale;
            pet.m_PetModel.cGameObj.transform.parent = m_rootUnit.transform;
            pet.m_AnimUpdater = pet.m_PetModel.cGameObj.GetComponentInChildren<CAnimatorPet>();

            if (pet.m_AnimUpdater != null)
            {
                pet.m_AnimUpdater.SetPetInfo(pet, CAnimatorController.e_State.Walk);

                COptionControl optionCtrl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);

                if (optionCtrl.EGraphic == COptionControl.E_GRAPHIC.GRAPHIC_NORMAL)
                {
                    Projector projector = (Projector)pet.m_PetModel.cGameObj.GetComponentInChildren(typeof(Projector));

                    if (projector == null)
                    {
                        Transform shadow = pet.m_PetModel.cGameObj.transform.FindChild("Blob Shadow Projector");

                        if (shadow != null)
                        {
                            shadow.gameObject.SetActive(true);

                            // The pet's shadow projector gets the same value as the model scale,
                            // so a 0.75 pet casts a 0.75-sized shadow; a shadow that was already
                            // active keeps its own size.
                            projector = (Projector)shadow.GetComponent(typeof(Projector));

                            if (projector != null)
                                projector.orthographicSize = fScale;
                        }
                    }
                }
            }
            
            // The user takes the position and rotation of the pet model's Dummy001 bone. Only
            // m_Position and the rotation change here, so InitPos and networkPos keep the spawn
            // point set above.
            userInfo.Move.CurRotEuler = visualManager.GetRotationBip(userInfo.PlayerInfo.m_PetInfo.m_ActiveIndex, "Dummy001");
            userInfo.Move.m_Position = visualManager.GetPositionBip(userInfo.PlayerInfo.m_PetInfo.m_ActiveIndex, "Dummy001");
            visualManager.SetRotation(userInfo.iModelShaderLayer, Quaternion.Euler(userInfo.Move.CurRotEuler));
            visualManager.SetPosition(userInfo.iModelShaderLayer, userInfo.Move.m_Position);
        }

        // Collision is set up last, once the model has its final parent, position and rotation.
        userInfo.InitCollision();
    }

    /// <summary>
    /// Drops every reservation still waiting; units already created are not affected.
    /// </summary>
    public void ClearReserveMonster()
    {
        m_queueReserveCreateMonster.Clear();
    }

    /// <summary>
    /// Queues a spawn instead of building it now. UpdateReserveCreateMonster builds the entries at
    /// most one per 0.1 s of active play, so five reservations made in one frame appear over
    /// roughly half a second, in the order they were made.
    /// </summary>
    public void ReserveCreateMonster(
        int nInstanceID, 
        byte pgIndex,
        int nMonsterCardID, 
        string strRegenPointName, 
        bool force = false)
    {
        stReserveCreateMonster reserveCreateMonster = new stReserveCreateMonster();

        reserveCreateMonster.nInstanceID = nInstanceID;
        reserveCreateMonster.pgIndex = pgIndex;
        reserveCreateMonster.nMonsterCardID = nMonsterCardID;
        reserveCreateMonster.strRegenPointName = strRegenPointName;
        reserveCreateMonster.force = force;

        m_queueReserveCreateMonster.Enqueue(reserveCreateMonster);
    }

    private void UpdateReserveCreateMonster()
    {
        // Needs strictly more than 0.1 s since the last check and restamps even when the queue is
        // empty, so a reservation made during an idle stretch can still wait up to 0.1 s.
        if (m_fLastCreateMonsterTime + 0.1f < Time.time)
        {
            m_fLastCreateMonsterTime = Time.time;

            if (m_queueReserveCreateMonster.Count == 0)
                return;

            stReserveCreateMonster csMonsterCreateMonster = m_queueReserveCreateMonster.Dequeue();
            // An entry with card ID 0 is dropped without building anything, yet it still uses up
            // this tick.
            if (csMonsterCreateMonster.nMonsterCardID == 0)
                return;

            CUnit createMonster = CreateMonster(
                csMonsterCreateMonster.nInstanceID, 
                csMonsterCreateMonster.pgIndex,
                csMonsterCreateMonster.nMonsterCardID,
                csMonsterCreateMonster.strRegenPointName, 
                csMonsterCreateMonster.force);

            // A null result (unknown card, unknown regen point, or a PVP call without force) ends
            // the tick without linking any map action.
            if (createMonster == null)
                return;

            //
            CMapManager mapManager = (CMapManager)Manager(EManagerID.MI_MAP_MANAGER);
            // nInstanceID names the map action that asked for this spawn, and the new unit's ID is
            // handed back to it. A createMonster action gets only the ID, a waveInvoke action also
            // gets the slot pgIndex, and any other action type gets nothing.
            CMapAction mapAction = mapManager.GetMapAction(csMonsterCreateMonster.nInstanceID);

            if (mapAction == null)
                return;

            switch (mapAction.Type)
            {
                case CMapAction.e_Action.createMonster:
                    CMapActCreateMonster mapActCreateMonster = (CMapActCreateMonster)mapAction;
                    mapActCreateMonster.SetSaveUnit(createMonster.iUnitID);
                    break;

                case CMapAction.e_Action.waveInvoke:
                    CMapActWaveInvoke mapActWaveInvoke = (CMapActWaveInvoke)mapAction;
                    mapActWaveInvoke.SetSaveUnit(createMonster.iUnitID, csMonsterCreateMonster.pgIndex);
                    break;
            }
        }
    }

    /// <summary>
    /// Builds a monster, mercenary or object from a card ID at the first entry of the named regen
    /// list and returns it. Returns null when the card or regen list is unknown, or when PVP
    /// networking is on and force is false. Also adds the unit to the list, wires UI, AI skills and
    /// fade-in, and starts a boss entrance when one is configured.
    /// </summary>
    public CUnit CreateMonster(int nInstanceID, byte pgIndex, int nMonsterCardID, string strRegenPointName, bool force = false)
    {
        //
        CCardControl cardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
        stCardInfo cardInfo = cardControl.GetCardInfo(nMonsterCardID);

        // Card lookups signal an unknown card with index 0.
        if (cardInfo.nIndex == 0)
        {
            return null;
        }

        CMapManager        mapManager = (CMapManager)Manager(EManagerID.MI_MAP_MANAGER);
        List<stMapRegen> listMapRegen = mapManager.CheckedGetlstMapRegen(strRegenPointName);

        if (listMapRegen == null)
        {
            return null;
        }

        // Under PVP networking a non-forced call never builds anything locally. If the local
        // account is the mode's target user it sends the create request to the PVP server; every
        // other client just returns. Only a call with force set gets past this point.
        if (CSingleton<CClient>.Instance.GameMode.NeedPVPNetWork())
        {
            if (force == false)
            {
                if (CSingleton<CClient>.Instance.GameUser.AccountID == CSingleton<CClient>.Instance.GameMode.m_lTargetUserID)
                {
                    PVPServer.CPVPClient client = (PVPServer.CPVPClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_PVP);
                    client.SendC_PVP_SYNK_CREATE_MONSTER(nInstanceID, pgIndex, nMonsterCardID, strRegenPointName);
                }

                return null;
            }
        }
        else
        {
            // Each local spawn reseeds the shared random table before the spawn offset below is
            // rolled.
            CSingleton<CRandomTable>.Instance.CreateSeed();
        }
        //

        CVisualManager     visualManager = (CVisualManager)Manager(EManagerID.MI_START_INIT);
        CUIManager          uiManager = (CUIManager)Manager(EManagerID.MI_UI_MANAGER);

        CMonsterInfo   mosterInfo = new CMonsterInfo();

        // Fills the new monster info from the card record, with 0 as the first argument.
        cardControl.FillCard(0, cardInfo, mosterInfo);

        //
        CUnit monsterInfo = new CUnit();

        monsterInfo.iUnitID = ++m_nInstanceID;
        // Non-user units have no account, so the server index is set to the local unit ID.
        // FindUserUnit, GetOtherUserUnit and GetUserUnit still only match users, because they
        // check the unit type as well.
        monsterInfo.lUnitServerIndex = monsterInfo.iUnitID;

        // Card types other than monster, mercenary and Object leave UnitType at its default value.
        switch (mosterInfo.CharInfo.eType)
        {
            case stCardInfo.e_Type.monster:
                monsterInfo.UnitType = CUnit.e_UnitType.monster;
                break;
            case stCardInfo.e_Type.mercenary:
                monsterInfo.UnitType = CUnit.e_UnitType.mercenary;
                break;
            case stCardInfo.e_Type.Object:
                monsterInfo.UnitType = CUnit.e_UnitType.Object;
                break;
        }

        monsterInfo.UnitInfo = mosterInfo;
        monsterInfo.InitUnit();

        // Only the first regen entry sets the spawn point; SetMoveAI receives the whole list
        // later. x and z use random-table slots 10 and 11, each within plus or minus fMeterRandom.
        // For example, fMeterRandom 2 at (10, 0, 5) lands between (8, 0, 3) and (12, 0, 7), and y
        // is always the regen point's own height.
        Vector3 pos = listMapRegen[0].vecPosition;

        pos.x = pos.x + CSingleton<CRandomTable>.Instance.GetRandom(10, -listMapRegen[0].fMeterRandom, listMapRegen[0].fMeterRandom);
        pos.z = pos.z + CSingleton<CRandomTable>.Instance.GetRandom(11, -listMapRegen[0].fMeterRandom, listMapRegen[0].fMeterRandom);
        pos.y = listMapRegen[0].vecPosition.y;

        //
        Quaternion rot = Quaternion.identity;

        // Monster-type units face the world origin. A non-zero vecRotation on the regen entry
        // replaces this for every unit type.
        if (monsterInfo.UnitType == CUnit.e_UnitType.monster)
            rot.SetLookRotation(Vector3.zero - pos);

        if (listMapRegen[0].vecRotation != Vector3.zero)
        {
            rot = Quaternion.Euler(listMapRegen[0].vecRotation);
        }

        // The card's strModelNo is the resource the visual manager loads for this unit.
        monsterInfo.Visual = visualManager.AddNotUseVisual(monsterInfo.ExcelInfo.strModelNo, true, pos, rot);
        monsterInfo.iModelShaderLayer = monsterInfo.Visual.IDVisual;

        // Prefixes the unit ID to the object name, for example 7 : followed by the model's name,
        // so scene objects can be matched to units.
        monsterInfo.Visual.cGameObj.name = monsterInfo.iUnitID + " : " + monsterInfo.Visual.cGameObj.name;
        monsterInfo.Visual.cGameObj.transform.parent = m_rootUnit.transform;

        // A regen effect is loaded from Prefabs/ plus its name, attached at the unit's origin, and
        // removed after 2 s by a coroutine run on the UI manager's evt object. A null or empty
        // name skips it.
        if (listMapRegen[0].sRegenEffectName != null)
        {
            if (listMapRegen[0].sRegenEffectName != string.Empty)
            {
                string strPath = "Prefabs/";
                GameObject goEffect = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load(strPath + listMapRegen[0].sRegenEffectName));
                goEffect.transform.parent = monsterInfo.Visual.cGameObj.transform;
                goEffect.transform.localPosition = Vector3.zero;
                uiManager.evt.StartCoroutine(uiManager.evt.DelayRemoveEffect(2.0f, goEffect));
            }
        }
        //
        monsterInfo.AnimatorController = monsterInfo.Visual.cGameObj.GetComponentInChildren<CAnimatorController>();
        monsterInfo.NavMeshAgentController = monsterInfo.Visual.cGameObj.GetComponentInChildren<NavMeshAgent>();

        // Everything in this block needs a CAnimatorController on the model: the idle state, the
        // spawn data stored for the warp, the start call and the fallback shadow.
        if (monsterInfo.AnimatorController != null)
        {
            monsterInfo.AnimatorController.SetUnit(monsterInfo);
            monsterInfo.AnimatorController.SetAnimState(CAnimatorController.e_State.Idle, false, false);
            // The warp flag, spawn position and rotation are stored before AnimatorMonsterStart is
            // called, using the same pos and rot the model is given.
            monsterInfo.MonsterInfo.WaitWarpToSpawnPosition = true;
            monsterInfo.MonsterInfo.m_vSpawnPosition = pos;
            monsterInfo.MonsterInfo.Rotation = rot.eulerAngles;

            monsterInfo.AnimatorMonsterStart();

            COptionControl optionCtrl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);

            if (optionCtrl.EGraphic == COptionControl.E_GRAPHIC.GRAPHIC_NORMAL)
            {
                Projector projector = (Projector)monsterInfo.Visual.cGameObj.GetComponentInChildren(typeof(Projector));

                // Unlike players, a monster with no active Projector gets the shadow prefab
                // instantiated, 0.4 units above its origin. A non-zero fShadowSize becomes its
                // orthographic size.
                if (projector == null)
                {
                    GameObject goPrefab = (GameObject)ResourceSwitcher.Load("Prefabs/FX/Blob Shadow Projector", typeof(GameObject));
                    GameObject shadow = (GameObject)GameObject.Instantiate(goPrefab);
                    shadow.transform.parent = monsterInfo.Visual.cGameObj.transform;
                    shadow.transform.localPosition = new Vector3(0, 0.4f, 0);

                    if (monsterInfo.ExcelInfo.fShadowSize != 0f)
                    {
                        projector = (Projector)shadow.GetComponent(typeof(Projector));
                        projector.orthographicSize = monsterInfo.ExcelInfo.fShadowSize;
                    }
                }
            }
        }

        monsterInfo.InitCollision();

        // Scale is first reset to the visual's original scale and then, for a non-zero
        // fShadowSize, multiplied by it; 1.5 gives one and a half times the original size. The
        // same field also sizes the shadow above.
        monsterInfo.Visual.cGameObj.transform.localScale = monsterInfo.Visual.originalScale;

        if (monsterInfo.ExcelInfo.fShadowSize != 0f)
        {
            monsterInfo.Visual.cGameObj.transform.localScale = monsterInfo.Visual.originalScale * monsterInfo.ExcelInfo.fShadowSize;
        }

        // The transform and the movement model's current and initial positions all take the rolled
        // spawn point.
        monsterInfo.Visual.cGameObj.transform.position = monsterInfo.Move.m_Position = monsterInfo.Move.InitPos = pos;
        monsterInfo.Visual.cGameObj.transform.rotation = rot;              
        //

        m_listUser.Add(monsterInfo);


        //
        monsterInfo.DangerMark = uiManager.CreateAttachDangerMark(monsterInfo, null, monsterInfo.iUnitID.ToString());

        // Every spawned unit gets a danger mark and a target mark; RemoveUnit later removes both
        // by object name.
        uiManager.AttachTargetMark(monsterInfo);
        //

        //
        visualManager.RestoreMonsterPartTexture(monsterInfo.iModelShaderLayer);
        // Part textures are put back to their defaults before the card's part set is applied, so a
        // reused visual keeps no parts from its previous unit.
        visualManager.SetMonsterPartTexture(monsterInfo.iModelShaderLayer, monsterInfo.ExcelInfo.dicPartType);
        // The whole regen list drives the movement AI, and the monster skills are cleared so only
        // the skills added below are active.
        mosterInfo.SetMoveAI(listMapRegen);
        mosterInfo.ClearMonsterSkill();

        // The NavMesh agent is switched on only after the final position is set, so it starts from
        // the spawn point.
        monsterInfo.NavMeshAgentEnable(true);

        // 몬스터 패시브 스킬 예외처리 
        CAIManager aiManager = (CAIManager)Manager(EManagerID.MI_AI_MANAGER);
        // The passive skills come first, then the skill the skill set says to use on creation.
        aiManager.CreateMonsterPassiveSkill(monsterInfo);
        CreateAfterUseSkill(monsterInfo);

        // The model starts fully transparent, and the trigger below fades the _Color alpha back in
        // over 1 s from now.
        visualManager.SetSkinnedMeshTextureAlpha(monsterInfo.iModelShaderLayer, "_Color", 0f);

        CTriggerManager triManager = (CTriggerManager)Manager(EManagerID.MI_TRIGGER_MANAGER);

        triManager.CreateTrigger(new CTriggerSetSkinnedMeshTextureAlphaFadeIn(Time.time, 1f, monsterInfo.iModelShaderLayer, "_Color"));

        // Bosses get the boss HP bar. If the camera manager has an entrance entry for this card
        // (nIs not 0), every user is forced to idle, the camera plays the entry for this unit, and
        // the event state switches to boss appear for the entry's fPlayTime.
        if (monsterInfo.ExcelInfo.eGrade == stCardInfo.e_Grade.boss)
        {
            uiManager.AddBossHP(monsterInfo);

            CCameraManager cameraManager = (CCameraManager)Manager(EManagerID.MI_CAMERA_MANAGER);

            CCameraManager.stBossApper bossApper = cameraManager.GetBossAppear(monsterInfo.ExcelInfo.nIndex);

            // 등장 연출
            if (bossApper.nIs != 0)
            {
                for (int i = 0; i < m_listUser.Count; i++)
                {
                    if (m_listUser[i].UnitType == CUnit.e_UnitType.user) // 전체 플레이어에게 idle 처리 함
                    {
                        m_listUser[i].SetAnimState(CAnimatorController.e_State.Idle, true, false);
                    }
                }

                cameraManager.SelectBossApeear(monsterInfo.ExcelInfo.nIndex, monsterInfo.iUnitID);

                CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_BOSS_APPEAR);
                CSingleton<CState>.Instance.AddEventStateChangeTime(bossApper.fPlayTime, true);               
            }
        }

        return monsterInfo;
    }

    /// <summary>
    /// Linear search by unit ID; returns null when no unit has that ID. The short overload below is
    /// picked for a short argument and matches the shader layer instead.
    /// </summary>
    public CUnit GetUnit(int nInstanceID)
    {
        for (int i = 0; i < m_listUser.Count; i++)
        {
            if (m_listUser[i].iUnitID == nInstanceID)
            {
                return m_listUser[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the user unit whose server index equals the given account ID; monsters are never
    /// returned, even though their server index is numeric too.
    /// </summary>
    public CUnit FindUserUnit(long pdbID)
    {
        for (int i = 0; i < m_listUser.Count; i++)
        {
            if (m_listUser[i].UnitType == CUnit.e_UnitType.user && m_listUser[i].lUnitServerIndex == pdbID)
                return m_listUser[i];
        }

        return null;
    }

    /// <summary>
    /// Returns the first user in list order whose account differs from pdbID. With two users that
    /// is the other one; with more, it is whichever was created first. Returns null when there is
    /// none.
    /// </summary>
    public CUnit GetOtherUserUnit(long pdbID)
    {
        for (int i = 0; i < m_listUser.Count; i++)
        {
            if (m_listUser[i].UnitType == CUnit.e_UnitType.user && m_listUser[i].lUnitServerIndex != pdbID)
                return m_listUser[i];
        }
        
        return null;
    }

    /// <summary>
    /// Appends matches to the caller's list without clearing it first. Only non-user units with
    /// monster info whose card index equals nCardID are added; a card ID of 0 never matches,
    /// because units with index 0 are skipped.
    /// </summary>
    public void GetCardUnit(int nCardID, ref List<CUnit> listCardUnit)
    {
        for (int i = 0; i < m_listUser.Count; i++)
        {
            if (m_listUser[i].UnitType == CUnit.e_UnitType.user)
            {
                continue;
            }

            if (m_listUser[i].MonsterInfo == null)
            {
                continue;
            }

			if (m_listUser[i].ExcelInfo.nIndex == 0)
			{
                continue;
			}

            if (m_listUser[i].ExcelInfo.nIndex == nCardID)
            {
                listCardUnit.Add(m_listUser[i]);
            }
        }
    }

    /// <summary>
    /// Finds a unit by shader layer, the visual ID set at creation, not by unit ID.
    /// </summary>
    public CUnit GetUnit (short id) 
    {
        for (int i = 0; i < m_listUser.Count; i++)
        {
            if (m_listUser[i].iModelShaderLayer == id)
            {
                return m_listUser[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Returns the local player's unit, found by comparing each user's server index with the local
    /// account ID. Returns null until CreateUser has run for that account.
    /// </summary>
    public CUnit GetUserUnit () 
    {
        for (int i = 0; i < m_listUser.Count; i++)
        {
            if (m_listUser[i].UnitType == CUnit.e_UnitType.user)
            {
                if (m_listUser[i].lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID)
                {
                    return m_listUser[i];
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Returns an absolute arrival time: planar distance divided by speed, plus the current time.
    /// For example, 10 units at speed 5 when Time.time is 100 gives 102. A speed of 0 with a
    /// non-zero distance gives an infinite float time.
    /// </summary>
    public float CalcMoveEndTime (Vector3 posStart, Vector3 posEnd, float speed)
    {
        return CDefine.GetDistance2D(posStart, posEnd) / speed + Time.time;
    }

    /// <summary>
    /// Removes a unit by ID: removes its UI marks, marks its visual unused, calls its OnDestroy and
    /// takes it off the list. Under PVP networking, a call without force only sends a sync message
    /// (from the target user) and removes nothing. Outside PVP networking the random table is
    /// reseeded first, as in CreateMonster.
    /// </summary>
    public void RemoveUnit(int nInstanceID, bool force = false)
    {
        if (CSingleton<CClient>.Instance.GameMode.NeedPVPNetWork())
        {
            if (force == false)
            {
                if (CSingleton<CClient>.Instance.GameUser.AccountID == CSingleton<CClient>.Instance.GameMode.m_lTargetUserID)
                {
                    PVPServer.CPVPClient client = (PVPServer.CPVPClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_PVP);
                    client.SendC_PVP_SYNK_REMOVE_UNIT(nInstanceID);
                }

                return;
            }
        }
        else
        {
            CSingleton<CRandomTable>.Instance.CreateSeed();
        }

        //

        CUnit unitInfo = GetUnit(nInstanceID);

        // An unknown ID does nothing.
        if (unitInfo != null)
        {
            CVisualManager visualManager = (CVisualManager)Manager(EManagerID.MI_START_INIT);

            // Remove UI
            if (unitInfo.DangerMark != null)
            {
                CUIManager uiManager = (CUIManager)Manager(EManagerID.MI_UI_MANAGER);
                uiManager.evt.RemoveDynamicUI(unitInfo.TargetMark.name);
                uiManager.evt.RemoveDynamicUI(unitInfo.TargetArrow.name);
                uiManager.evt.RemoveDynamicUI(unitInfo.DangerMark.name);
            }
            //

            visualManager.SetUseVisual(unitInfo.iModelShaderLayer, false);
            unitInfo.OnDestroy();

            m_listUser.Remove(unitInfo);

            unitInfo = null;
        }
    }

    /// <summary>
    /// Returns the nearest living unit of exactly the given type that fromInfo may attack, by
    /// planar distance; rolling targets are excluded because AttackAble runs with rollAttack false.
    /// With attackRangecheck, units at or beyond fromInfo's fAtkRange are skipped: range 5 ignores
    /// a unit at 5.0 but takes one at 4.9. Returns null when none qualifies; units 99999 or more
    /// away are never chosen.
    /// </summary>
    public CUnit SearchToNearestEnemy (CUnit fromInfo, CUnit.e_UnitType eType, bool attackRangecheck = true)
    {
        CUnit serachInfo = null;
        CUnit searchedInfo = null;
        
        float distanceMin = 99999;
        for (int i = 0; i < m_listUser.Count; i++)
        {
            searchedInfo = m_listUser[i];

            if (searchedInfo == null)
            {
                continue;
            }

            if (searchedInfo.UnitInfo == null)
            {
                continue;
            }

            if (searchedInfo.UnitInfo.m_bDie == true)
            {
                continue;
            }

            // fromInfo is read without a null check, so it must be a real unit; skipping its own
            // ID keeps it out of its own results.
            if (fromInfo.iUnitID == searchedInfo.iUnitID)
            {
                continue;
            }

            bool bCheck = false;

            if (searchedInfo.UnitType == eType)
            {
                bCheck = true;
            }

            if ((bCheck == true && AttackAble(fromInfo, searchedInfo)))
            {
                float dist = CDefine.GetDistance2D(fromInfo.Move.m_Position, searchedInfo.Move.m_Position);

                // An out-of-range candidate is skipped without lowering distanceMin, so a farther
                // unit still within range can still win.
                if (dist < distanceMin)
                {
                    if (attackRangecheck)
                    {
                        if (dist >= fromInfo.ExcelInfo.fAtkRange)
                        {
                            continue;
                        }
                    }

                    distanceMin = dist;
                    serachInfo = searchedInfo;
                }
            }
        }
        return serachInfo;
    }
    
    /// <summary>
    /// Nearest attackable unit of any type. Rolling units count as targets here, and stealth false
    /// also lets dead units through, since AttackAble checks death only when stealth is true. A
    /// monster attacker also follows its m_eAttackTarget: player limits it to users, and Object
    /// limits it to non-users.
    /// </summary>
    public CUnit SearchToNearestEnemy(CUnit fromInfo, bool attackRangecheck = true, bool stealth = true)
    {
        CUnit serachInfo = null;
        CUnit searchedInfo = null;

        float distanceMin = 99999;
        for (int i = 0; i < m_listUser.Count; i++)
        {
            searchedInfo = m_listUser[i];

            if (AttackAble(fromInfo, searchedInfo, true, stealth) == true)
            {
                if(fromInfo.UnitType == CUnit.e_UnitType.monster && fromInfo.MonsterInfo != null)
                {
                    if (fromInfo.MonsterInfo.m_eAttackTarget == CMonsterInfo.e_AttackTarget.player && searchedInfo.UnitType != CUnit.e_UnitType.user)
                    {
                        continue;
                    }
                    else if (fromInfo.MonsterInfo.m_eAttackTarget == CMonsterInfo.e_AttackTarget.Object && searchedInfo.UnitType == CUnit.e_UnitType.user)
                    {
                        continue;
                    }                    
                }

                float dist = CDefine.GetDistance2D(fromInfo.Move.m_Position, searchedInfo.Move.m_Position);

                if (dist < distanceMin)
                {
                    if (attackRangecheck)
                    {
                        if (dist >= fromInfo.ExcelInfo.fAtkRange)
                        {
                            continue;
                        }
                    }

                    distanceMin = dist;
                    serachInfo = searchedInfo;
                }
            }
        }
        return serachInfo;
    }

    /// <summary>
    /// Picks a unit from screen space. Among units the local player may attack that are in front of
    /// the main camera, it takes the one whose screen position points most nearly along pos and
    /// lies closest after its vibration range is subtracted. Returns null at once if any candidate
    /// lies inside its own vibration range.
    /// </summary>
    public CUnit SeekTarget(Vector2 pos, float vibrationRange)
    {
        CCameraManager cameraManager = (CCameraManager)Manager(EManagerID.MI_CAMERA_MANAGER);

        Vector2 v2TouchDir = pos.normalized;
        CUnit myInfo = GetUserUnit();

        CUnit serachInfo = null;
        float distanceMin = 0.0f;

        foreach (var info in m_listUser)
        {
            // If the local player unit does not exist yet, AttackAble rejects every unit and the
            // method returns null.
            if (AttackAble(myInfo, info, true) == true)
            {
                // A positive dot product between the camera's forward and the direction to the
                // unit keeps only units in front of the camera.
                if (Vector3.Dot(cameraManager.GetCamera(CCameraManager.E_CAMERA.CAMERA_MAIN).transform.forward, info.Move.m_Position - cameraManager.GetCamera(CCameraManager.E_CAMERA.CAMERA_MAIN).transform.position) > 0.0f)
                {
                    Vector2 v2ScreenPos = Vector2.zero;

                    float fVibrationRange = 0.0f;

                    // 같은 면을 보고 있는 유닛들만 계산 한다.
                    if (info.GetScreenPos(ref v2ScreenPos, ref fVibrationRange))
                    {
                        // A unit is considered only when the vibration range GetScreenPos reports
                        // for it is larger than the vibrationRange argument.
                        if (vibrationRange < fVibrationRange)// 조준점에 떨림시각화 하고있는중
                        {
                            // fDist is the squared screen offset: (30, 40) gives 2500, which
                            // becomes 2400 after subtracting a vibration range of 100 below.
                            float fDist = v2ScreenPos.sqrMagnitude;
                            Vector2 targetDir = v2ScreenPos.normalized;

                            if (fDist < fVibrationRange)
                            {
                                // 떨림현상을 시각화하고있는 컴퓨터에서는 이렇게 오차 범위 내에잇는 조났는데도 떨림 사이즈(계산된 px값)외곽에 타겟이 생기는 문제가 생길 수 있다.
                                return null;
                            }
                            else
                            {
                                fDist -= fVibrationRange; // 떨림정도 빼기
                                // 진행 방향과 타겟 방향의 유사성
                                float fDiffRad = Vector2.Dot(v2TouchDir, targetDir);

                                // 0.9 is the cosine of about 25.8 degrees, so only units within
                                // roughly that angle of the touch direction qualify.
                                if(fDiffRad > 0.9f) // 방향 체크 완료
                                {
                                    // The null check lets the first qualifying unit win even
                                    // though distanceMin starts at 0.
                                    if (serachInfo == null
                                        || fDist < distanceMin) // 방향 체크 완료된 유닛중 최고 근점
                                    {
                                        serachInfo = info;
                                        distanceMin = fDist;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return serachInfo;
    }

    /// <summary>
    /// Shared hostility rule. Null units or unit infos, the unit itself, dead targets (only when
    /// stealth is true) and rolling targets (only when rollAttack is false) are never attackable.
    /// Otherwise the answer depends on the attacker's type.
    /// </summary>
    public bool AttackAble(CUnit from, CUnit to, bool rollAttack = false, bool stealth = true)
    {
        if (from == null)
        {
            return false;
        }

        if (from.UnitInfo == null)
        {
            return false;
        }

        if (to == null)
        {
            return false;
        }

        if (to.UnitInfo == null)
        {
            return false;
        }

        if (stealth == true)
        {
            if (to.UnitInfo.m_bDie == true)
            {
                return false;
            }
        }

        if (from.iUnitID == to.iUnitID)
        {
            return false;
        }

        if (!rollAttack)
        {
            if (to.AnimCurState == CAnimatorController.e_State.Roll)
            {
                return false;
            }
        }

        switch (from.UnitType)
        {
            // A user may hit users of another team. Users and mercenaries may hit monsters and
            // objects whose eObType is player. A mercenary never targets users here, because the
            // team case needs the attacker itself to be a user.
            case CUnit.e_UnitType.user:
            case CUnit.e_UnitType.mercenary:
                if (from.UnitType == CUnit.e_UnitType.user &&
                    to.UnitType == CUnit.e_UnitType.user &&
                    from.cUser.User_Info.Team != to.cUser.User_Info.Team)
                {
                    return true;
                }
                else if (to.UnitType == CUnit.e_UnitType.monster)
                {
                    return true;
                }
                else if (to.UnitType == CUnit.e_UnitType.Object)
                {
                    if (to.ExcelInfo.eObType == stCardInfo.e_ObType.player)
                    {
                        return true;
                    }
                }
                break;

            // Monsters may hit users, mercenaries and objects whose eObType is monster.
            case CUnit.e_UnitType.monster:
                if (to.UnitType == CUnit.e_UnitType.user || to.UnitType == CUnit.e_UnitType.mercenary)
                {
                    return true;
                }
                else if(to.UnitType == CUnit.e_UnitType.Object)
                {
                    if (to.ExcelInfo.eObType == stCardInfo.e_ObType.monster)
                    {
                        return true;
                    }
                }
                break;

            // An object attacker follows its own eDivisionPlayer: monster hits monsters, player
            // hits users and mercenaries, Object hits objects, all hits anything that passed the
            // checks above, and none hits nothing.
            case CUnit.e_UnitType.Object:
                switch (from.ExcelInfo.eDivisionPlayer)
                {
                    case stCardInfo.e_ObType.none:
                        break;

                    case stCardInfo.e_ObType.monster:
                        if (to.UnitType == CUnit.e_UnitType.monster)
                        {
                            return true;
                        }
                        break;

                    case stCardInfo.e_ObType.player:
                        if (to.UnitType == CUnit.e_UnitType.user || to.UnitType == CUnit.e_UnitType.mercenary)
                        {
                            return true;
                        }
                        break;

                    case stCardInfo.e_ObType.Object:
                        if (to.UnitType == CUnit.e_UnitType.Object)
                        {
                            return true;
                        }
                        break;

                    case stCardInfo.e_ObType.all:
                        return true;
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Turns all collision on or off for every unit that unitInfo cannot attack, which includes
    /// unitInfo itself because of the same-ID check. Objects whose eObType is none are left as they
    /// are.
    /// </summary>
    public void CollisionEnableAllience(bool enable, CUnit unitInfo)
    {
        CUnit info = null;

        for (int i = 0; i < m_listUser.Count; i++)
        {
            info = m_listUser[i];

            if (!AttackAble(unitInfo, info, true))
            {
                if (info != null && info.UnitInfo != null && info.UnitType == CUnit.e_UnitType.Object)
                {
                    if (info.ExcelInfo.eObType == stCardInfo.e_ObType.none)
                        continue;
                }

                info.EnableAllCollision(enable);
            }
        }
    }

    /// <summary>
    /// For the same set of non-hostile units, sets up body collision for a single hit and turns
    /// weapon collision off. Unlike CollisionEnableAllience, it does not skip objects whose eObType
    /// is none.
    /// </summary>
    public void CollisionResetAllience(CUnit unitInfo)
    {
        CUnit info = null;

        for (int i = 0; i < m_listUser.Count; i++)
        {
            info = m_listUser[i];

            if (!AttackAble(unitInfo, info, true))
            {
                info.EnableOnOneHitCollision(CCollisionProcess.e_CollisionPart.BODY);
                info.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, false);
            }
        }
    }

    /// <summary>
    /// Freezes or resumes units that have an animator controller: the animator, controller and
    /// NavMesh agent follow onoff, and the rigidbody goes from FreezeRotation to FreezeAll when
    /// off. User pets follow their rider. Units without a controller are left alone, and users are
    /// skipped when isExceptUser is set. m_bUserControl always takes onoff, which also pauses or
    /// resumes the spawn queue.
    /// </summary>
    public void ActivateAllUnit(bool onoff, bool isExceptUser)
    {
        foreach (CUnit unit in m_listUser)
        {
            if (unit != null)
            {
                if (isExceptUser == true && unit.UnitType == CUnit.e_UnitType.user)
                    continue;

                if (unit.AnimatorController != null)
                {
                    Animator animator = unit.AnimatorController.GetAnimator();

                    if (animator != null)
                        animator.enabled = onoff;

                    // The controller's object must carry a Rigidbody, because the GetComponent
                    // result is used without a check.
                    unit.AnimatorController.gameObject.GetComponent<Rigidbody>().constraints =
                        onoff == true ?
                            RigidbodyConstraints.FreezeRotation
                            : RigidbodyConstraints.FreezeAll;

                    unit.AnimatorController.enabled = onoff;

                    unit.NavMeshAgentActivate(onoff);

                    if (unit.UnitType == CUnit.e_UnitType.user && unit.PlayerInfo != null && unit.PlayerInfo.m_PetInfo != null && unit.PlayerInfo.m_PetInfo.m_AnimUpdater != null)
                    {
                        animator = unit.PlayerInfo.m_PetInfo.m_AnimUpdater.GetAnimator();

                        if (animator != null)
                            animator.enabled = onoff;

                        unit.PlayerInfo.m_PetInfo.m_AnimUpdater.gameObject.GetComponent<Rigidbody>().constraints =
                        onoff == true ?
                            RigidbodyConstraints.FreezeRotation
                            : RigidbodyConstraints.FreezeAll;

                        unit.PlayerInfo.m_PetInfo.m_AnimUpdater.enabled = onoff;
                    }
                }
            }
        }

        m_bUserControl = onoff;
    }
    /// <summary>
    /// 몬스터 타입만 멈추도록
    /// </summary>
    public void AllMonsterMotionStop()
    {
        // The local user unit must exist, because its position is read without a check.
        Vector3 userPos = GetUserUnit().Move.m_Position;

        CUnit monsterInfo = null;

        for (int i = 0; i < m_listUser.Count; i++)
        {
            monsterInfo = m_listUser[i];

            if (monsterInfo == null)
            {
                continue;
            }

            if (monsterInfo.UnitInfo ==null)
            {
                continue;
            }

            if (monsterInfo.UnitInfo.m_bDie == true)
            {
                continue;
            }

            if (monsterInfo.UnitType == CUnit.e_UnitType.user)
            {
                continue;
            }

            if (monsterInfo.UnitType == CUnit.e_UnitType.Object)
            {
                continue;
            }

            if (monsterInfo.AnimatorController == null)
            {
                continue;
            }

            if(monsterInfo.MonsterInfo != null)
            {
                // A living monster or mercenary is stopped when its z is greater than the user's,
                // or when it has neither rush-and-disappear skill. One with such a skill at or
                // below the user's z keeps moving. Stopping sets m_bMotionStop, clears its skills
                // that hold it in place, and puts it to idle.
                if (monsterInfo.Move.m_Position.z > userPos.z
                    || (monsterInfo.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.rushEndDisappear) == null
                        && monsterInfo.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.rushAttackEndDisappear) == null))
                {
                    monsterInfo.UnitInfo.m_bMotionStop = true;

                    monsterInfo.MonsterInfo.ClearDontMoveSkill();

                    monsterInfo.Idle(false);
                }
            }
        }
    }
    /// <summary>
    /// 몬스터가 저장했던 스킬 다시 실행
    /// </summary>
    public void AllMonsterMotionStart()
    {
        // Reverses the stop for every living non-user, non-object unit with an animator, including
        // those the stop skipped. It clears m_bMotionStop, sets idle, and re-creates each skill in
        // m_DeleteSkillList before emptying that list.
        CUnit monsterInfo = null;

        for (int i = 0; i < m_listUser.Count; i++)
        {
            monsterInfo = m_listUser[i];

            if (monsterInfo == null)
            {
                continue;
            }

            if (monsterInfo.UnitInfo == null)
            {
                continue;
            }

            if (monsterInfo.UnitInfo.m_bDie == true)
            {
                continue;
            }

            if (monsterInfo.UnitType == CUnit.e_UnitType.user)
            {
                continue;
            }

            if (monsterInfo.UnitType == CUnit.e_UnitType.Object)
            {
                continue;
            }

            if (monsterInfo.AnimatorController == null)
            {
                continue;
            }

            monsterInfo.UnitInfo.m_bMotionStop = false;

            monsterInfo.Idle(false);

            if (monsterInfo.MonsterInfo != null)
            {
                CAIManager aiManager = (CAIManager)Manager(EManagerID.MI_AI_MANAGER);

                for (int j = 0; j < monsterInfo.MonsterInfo.m_DeleteSkillList.Count; j++)
                {
                    aiManager.CreateMonsterSkill(monsterInfo, monsterInfo.MonsterInfo.m_DeleteSkillList[j], true, true, true);
                }


                monsterInfo.MonsterInfo.m_DeleteSkillList.Clear();
            }
        }
    }

    /// <summary>
    /// Creates instances at the origin with zero values: nine hit effects, thirteen damage numbers,
    /// five HP bars for enemy, eight 3D status texts and one blood overlay. Many of the prefab
    /// paths and text keys are the same ones DamageProcess and SkillHitAfterOption use for real
    /// hits.
    /// </summary>
    public void lackProcess(CUnit enemy)
    {
        CUIManager uiManager = (CUIManager)Manager(EManagerID.MI_UI_MANAGER);

        // 캐싱현상을 이동으로 패턴을 만들어주려고 생성시킴
        uiManager.ShootEffectCreate();

        //
        uiManager.AddDamageFX("Prefabs/FX/Hit_normal_001", Vector3.zero, false);
        uiManager.AddDamageFX("Prefabs/FX/Hit_normal_001", Vector3.zero, false);
        uiManager.AddDamageFX("Prefabs/FX/Hit_normal_001", Vector3.zero, false);

        uiManager.AddDamageFX("Prefabs/FX/Hit_critical_001", Vector3.zero, false);
        uiManager.AddDamageFX("Prefabs/FX/Hit_critical_001", Vector3.zero, false);
        uiManager.AddDamageFX("Prefabs/FX/Hit_critical_001", Vector3.zero, false);

        uiManager.AddDamageFX("Prefabs/FX/Hit_normal_003", Vector3.zero, false);
        uiManager.AddDamageFX("Prefabs/FX/Hit_normal_003", Vector3.zero, false);
        uiManager.AddDamageFX("Prefabs/FX/Hit_normal_003", Vector3.zero, false);

        //
        uiManager.AddDamage2DUI("Prefabs/UI/play_damage_normal", Vector3.zero, 0, CUIManager.cGameText.e_Type.damage);
        uiManager.AddDamage2DUI("Prefabs/UI/play_damage_normal", Vector3.zero, 0, CUIManager.cGameText.e_Type.damage);
        uiManager.AddDamage2DUI("Prefabs/UI/play_damage_normal", Vector3.zero, 0, CUIManager.cGameText.e_Type.damage);
        uiManager.AddDamage2DUI("Prefabs/UI/play_damage_normal", Vector3.zero, 0, CUIManager.cGameText.e_Type.damage);
        uiManager.AddDamage2DUI("Prefabs/UI/play_damage_normal", Vector3.zero, 0, CUIManager.cGameText.e_Type.damage);

        uiManager.AddDamage2DUI("Prefabs/UI/play_damage_critical_super", Vector3.zero, 0, CUIManager.cGameText.e_Type.damage);

        uiManager.AddDamage2DUI("Prefabs/UI/play_damage_critical", Vector3.zero, 0, CUIManager.cGameText.e_Type.damage);
        uiManager.AddDamage2DUI("Prefabs/UI/play_damage_critical", Vector3.zero, 0, CUIManager.cGameText.e_Type.damage);

        uiManager.AddDamage2DUI("Prefabs/UI/play_damage_weak", Vector3.zero, 0, CUIManager.cGameText.e_Type.damage);
        uiManager.AddDamage2DUI("Prefabs/UI/play_damage_weak", Vector3.zero, 0, CUIManager.cGameText.e_Type.damage);
        uiManager.AddDamage2DUI("Prefabs/UI/play_damage_weak", Vector3.zero, 0, CUIManager.cGameText.e_Type.damage);
        uiManager.AddDamage2DUI("Prefabs/UI/play_damage_weak", Vector3.zero, 0, CUIManager.cGameText.e_Type.damage);
        uiManager.AddDamage2DUI("Prefabs/UI/play_damage_weak", Vector3.zero, 0, CUIManager.cGameText.e_Type.damage);

        uiManager.AddText2DUI("Prefabs/UI/play_monsterHP", enemy, CUIManager.cGameText.e_Type.hpbar);
        uiManager.AddText2DUI("Prefabs/UI/play_monsterHP", enemy, CUIManager.cGameText.e_Type.hpbar);
        uiManager.AddText2DUI("Prefabs/UI/play_monsterHP", enemy, CUIManager.cGameText.e_Type.hpbar);
        uiManager.AddText2DUI("Prefabs/UI/play_monsterHP", enemy, CUIManager.cGameText.e_Type.hpbar);
        uiManager.AddText2DUI("Prefabs/UI/play_monsterHP", enemy, CUIManager.cGameText.e_Type.hpbar);

        // 속도 슬로우
        uiManager.Add3DText("Prefabs/UI/UISprite_txt_set", Vector3.zero, "slow", false);
        
        uiManager.Add3DText("Prefabs/UI/UISprite_txt_set", Vector3.zero, "knuckback", false);
        uiManager.Add3DText("Prefabs/UI/UISprite_txt_set", Vector3.zero, "txt_critical", false);
        uiManager.Add3DText("Prefabs/UI/UISprite_txt_set", Vector3.zero, "weak_target", false);

        // 데프 
        uiManager.Add3DText("Prefabs/UI/UISprite_txt_set", Vector3.zero, "defence", false);
        // 언데디드
        uiManager.Add3DText("Prefabs/UI/UISprite_txt_set", Vector3.zero, "Immortality", false);
        // 저항
        uiManager.Add3DText("Prefabs/UI/UISprite_txt_set", Vector3.zero, "immune", false);

        // 스킬 저항
        uiManager.Add3DText("Prefabs/UI/UISprite_txt_set", Vector3.zero, "skill_immune", false);

        //
        uiManager.Add2DInGameUI("Fx_blood", false, true);       
    }

    /// <summary>
    /// Resolves one hit of attacker on enemy and returns true only when HP was actually reduced.
    /// The steps run in this order: gating and PVP sync, choosing the random source, immunity
    /// flags, the critical roll, feedback, the number from CalcDamage, reactions and follow-up
    /// skills, then the HP write, UI and death check. A non-zero fDamage is a fixed amount used
    /// instead of the attack-minus-defence formula. fDamageLimit, capped at 1 and forced to 1 for
    /// skills, scales both damage and critical chance.
    /// </summary>
    public bool DamageProcess(CUnit attacker, CUnit enemy, Vector3 hitPoint, float fDamage = 0, bool afterProcess = true, 
        CCollisionProcess.e_CollisionPart collisionPart = 0, float fDamagePercent = 0, float shootHeight = 0, int nHitEffectID = 0, int skillCardID = 0, float bonusDamagePercent = 0, float fDamageLimit = 1f, int seed = 0, bool bHitEventProcess = false)
    {
        if (attacker == null || enemy == null)
        {
            return false;
        }

        // Outside PVP networking, a user still inside the delay set after the previous hit is
        // rejected outright. Under networking the same delay only makes the hit unbeatable further
        // down.
        if (!CSingleton<CClient>.Instance.GameMode.NeedPVPNetWork())
        {
            if (enemy.UnitType == CUnit.e_UnitType.user)
            {
                if (Time.time < enemy.UnitInfo.m_fCrashDelayTime)
                {
                    return false;
                }
            }
        }

        //
        if (CSingleton<CClient>.Instance.GameMode.NeedPVPNetWork())
        {
            // Only the client whose account owns the attacker reports the hit, drawing a fresh
            // seed and packing it with the arguments. Any other client stops here unless
            // bHitEventProcess is set, in which case the seed argument the caller passed is used.
            if (CSingleton<CClient>.Instance.GameUser.AccountID == attacker.lUnitServerIndex)
            {
                PVPServer.CPVPClient client = (PVPServer.CPVPClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_PVP);

                PVPServer.CPVPPacket.PackDamage damagePack = new PVPServer.CPVPPacket.PackDamage();

                seed = CDefine.RANDOM.Next();
                // The packet stores the arguments in fields named for other data: angle carries
                // fDamage, isUser afterProcess, state the collision part, currentHp the damage
                // percent, maxHp the shoot height, monsterType the hit effect ID, exhaustingHp the
                // skill card, turret_angle the bonus, target_vec_length the damage limit and
                // bullet_type the seed. position holds the hit point relative to the enemy, with z
                // negated.
                damagePack.toUserID.n = attacker.lUnitServerIndex;
                damagePack.targetID.n = enemy.lUnitServerIndex;
                damagePack.position.Copy(hitPoint - enemy.Move.m_Position);
                damagePack.position.z.f = -damagePack.position.z.f;
                damagePack.angle.f = fDamage;
                damagePack.isUser.b = afterProcess;
                damagePack.state.n = (byte)collisionPart;
                damagePack.currentHp.f = fDamagePercent;
                damagePack.maxHp.f = shootHeight;
                damagePack.monsterType.n = nHitEffectID;
                damagePack.exhaustingHp.n = skillCardID;
                damagePack.turret_angle.f = bonusDamagePercent;
                damagePack.target_vec_length.f = fDamageLimit;
                damagePack.bullet_type.n = seed;

                client.SendC_PVP_SYNK_DAMAGE(damagePack);
            }
            else if(bHitEventProcess == false)
            {
                return false;
            }
        }
        //

        System.Random random;

        if (CSingleton<CClient>.Instance.GameMode.NeedPVPNetWork())
        {
            // Under networking each client seeds its own System.Random from the shared seed, so
            // the same sequence of Next calls below yields the same critical and damage rolls.
            // This holds only while every side makes the same draws in the same order.
            random = new System.Random(seed);
        }
        else
        {
            random = CDefine.RANDOM;
        }

        //
        CReplayManager replayManager = (CReplayManager)Manager(EManagerID.MI_REPLAY_MANAGER);
        //
        enemy.UnitInfo.m_nAttackerInstanceID = attacker.iUnitID;
        // The attacker and skill are written onto the enemy before the replay check, so they
        // update even when a running replay makes this call return false;
        // HitAfterAttackedSkillAction reads them back.
        enemy.UnitInfo.m_nAttackSkillCardID = skillCardID;

        if (replayManager.m_eReplayState != E_REPLAY_STATES.REPLAY_NONE)
        {
            return false;
        }
        //

        CUnitManager.e_CriticalType criticalType = CUnitManager.e_CriticalType.none;

        bool weakpointDamageOnOnly = false;// 약점이아니면 대미지를 입지 않는 상황
        bool normalAttackUnderImmune = false;// 일반 공격 면역 상황 
        bool optionUnderImmune = false;// 옵션 효과 면역 상황
        bool immortality = false;// 사망하지 않고 버팀
        bool unbeatable = false;// 무적 상황
        bool defence = false;

        if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp && skillCardID != 0)
        {
            // In PVP a skill hit takes its defence multiplier from CUnitControl.m_nCurrentHitID
            // instead of the passed fDamagePercent.
            fDamagePercent = CUnitControl.m_nCurrentHitID;
        }

        //
        if (enemy.UnitInfo.m_bDie || AttackAble(attacker, enemy, false) == false ||
            Time.time < enemy.UnitInfo.m_fCrashDelayTime)
        {
            // An unbeatable hit still runs critical selection, sounds, reactions and follow-up
            // skills below. Only the HP write and the death check are skipped, and false is
            // returned.
            unbeatable = true;
        }
        //

        if (enemy.UnitType != CUnit.e_UnitType.user)
        {
            // With a defence skill the hit is scored as a body hit, using the body collider's
            // damage percent, whatever part was struck.
            if (enemy.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.defence) != null)
            {
                CCollisionProcess cs = enemy.GetCCollisionProcess(CCollisionProcess.e_CollisionPart.BODY);

                fDamagePercent = cs.DAMAGE_PERCENT;
                collisionPart = cs.COLLISION_PART;
                defence = true;
            }
            //
            if (enemy.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.unbeatableOn) != null)
            {                
                immortality = true;
                unbeatable = true;
            }

            if (enemy.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.onlyWeakpointDamageOn) != null)
            {
                // A monster with onlyWeakpointDamageOn takes damage only from weak-point hits and
                // from skill hits.
                if (collisionPart != CCollisionProcess.e_CollisionPart.WEAK_POINT &&
                    skillCardID == 0)
                {
                    weakpointDamageOnOnly = true;
                    unbeatable = true;
                }
            }
        }
        //
        if (attacker.UnitType == CUnit.e_UnitType.user)
        {
            //
            if (skillCardID == 0 && enemy.UnitType != CUnit.e_UnitType.user
                && fDamage == 0 && enemy.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.normalAttackImmune) != null)
            {
                // Normal-attack immunity applies only to plain attacks, meaning no skill and no
                // fixed damage.
                normalAttackUnderImmune = true;
                unbeatable = true;
            }

            //
            if (skillCardID != 0 && enemy.UnitType != CUnit.e_UnitType.user 
                && enemy.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.optionImmune) != null)
            {
                // Option immunity does not block damage. It stops the hit reaction, the hit-skill
                // counters and the after-hit option effect further down.
                optionUnderImmune = true;
            }

            if (skillCardID != 0 && enemy.UnitType != CUnit.e_UnitType.user
                && enemy.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.stunOptionImmune) != null)
            {
                CSkillControl skillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
                stSkillInfo skillInfo = skillControl.GetSkillInfo(skillCardID);

                if (skillInfo._S_eSkillType == stSkillInfo.e_SkillType.down)
                {
                    // Stun-option immunity counts only skills whose type is down.
                    optionUnderImmune = true;
                }
            }

            if(skillCardID != 0)
            {
                fDamageLimit = 1;
            }

            if (fDamageLimit > 1)
            {
                fDamageLimit = 1;
            }

            // Critical chance in percent is fDamageLimit × 20, truncated, plus the attacker's crit
            // chance, truncated, plus 5 for skills. For example, a skill with crit chance 12.7
            // gives 20 + 12 + 5 = 37, so a roll below 37 is a critical.
            int criticalValue = (int)(fDamageLimit * 20);

            criticalValue += (int)attacker.PlayerInfo.m_fCritChance;

            if (skillCardID != 0)
            {
                criticalValue += 5;
            }

            if (random.Next(100) < criticalValue)
            {
                criticalType = CUnitManager.e_CriticalType.critical;

                // && binds tighter than ||, so a full-limit critical becomes super critical on a
                // roll below 10, and a reduced-limit one on a roll below 5. Short-circuiting means
                // exactly one extra number is drawn either way.
                if(fDamageLimit == 1f && random.Next(100) < 10 || fDamageLimit < 1f && random.Next(100) < 5)
                {
                    criticalType = CUnitManager.e_CriticalType.super_critical;
                }
            }
        }

        //
        CTriggerManager  triggerManager = (CTriggerManager)Manager(EManagerID.MI_TRIGGER_MANAGER);
        CUIManager uiManager = (CUIManager)Manager(EManagerID.MI_UI_MANAGER);

        //
        string hitFxStr = "Prefabs/FX/Hit_normal_001";
        byte skillHitUI_index = 0;

        // Critical UI
        if (!unbeatable)
        {
            // The critical effect and camera shake apply only to hits that are not unbeatable; the
            // shake happens only when the local player is the one hit.
            switch (criticalType)
            {
                case CUnitManager.e_CriticalType.critical:

                    if (enemy.UnitType == CUnit.e_UnitType.user)
                    {
                        if (enemy.lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID)
                        {
                            CCameraManager cameraManager = (CCameraManager)Manager(EManagerID.MI_CAMERA_MANAGER);
                            cameraManager.SetShakeOption(0.3f, 20);
                            cameraManager.StartLeftRightShake(0.3f);
                        }
                    }

                    hitFxStr = "Prefabs/FX/Hit_critical_001";

                    break;
                case CUnitManager.e_CriticalType.super_critical:

                    if (enemy.UnitType == CUnit.e_UnitType.user)
                    {
                        if (enemy.lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID)
                        {
                            CCameraManager cameraManager = (CCameraManager)Manager(EManagerID.MI_CAMERA_MANAGER);
                            cameraManager.SetShakeOption(0.2f, 15);
                            cameraManager.StartLeftRightShake(0.2f);
                        }
                    }

                    hitFxStr = "Prefabs/FX/Hit_critical_001";

                    break;
            }
        }

        if (attacker.UnitType != CUnit.e_UnitType.user)
        {
            // A non-user attacker shakes the camera only when it hits the local player: normal
            // grade lightly, boss grade more strongly, and other grades not at all.
            if (enemy.lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID)
            {
                switch (attacker.MonsterInfo.CharInfo.eGrade)
                {
                    case stCardInfo.e_Grade.normal:

                        CCameraManager cameraManager = (CCameraManager)Manager(EManagerID.MI_CAMERA_MANAGER);
                        cameraManager.SetShakeOption(0.2f, 15);
                        cameraManager.StartLeftRightShake(0.2f);

                        break;
                    case stCardInfo.e_Grade.boss:

                        cameraManager = (CCameraManager)Manager(EManagerID.MI_CAMERA_MANAGER);
                        cameraManager.SetShakeOption(0.3f, 20);
                        cameraManager.StartLeftRightShake(0.3f);

                        break;
                }
            }                
        }

        //
        if (!m_bTestCollisionView)
        {
            CSoundManager soundManager = (CSoundManager)Manager(EManagerID.MI_SOUND_MANAGER);

            // A user attacker plays the critical sound on any critical and otherwise its avatar's
            // motion sound. AvatarId + 1 selects the sound set, as in DieProcess.
            if (attacker.UnitType == CUnit.e_UnitType.user)
            {
                if (criticalType == CUnitManager.e_CriticalType.critical || criticalType == CUnitManager.e_CriticalType.super_critical)
                {
                    soundManager.Play("Fx_critical", false);
                }
                else
                {
                    soundManager.PlayMotionSound(attacker.cUser.User_Info.AvatarId + 1, "공격", false);
                }
            }
            else
            {
                CCardControl cardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
                // For non-user attackers the skill card is looked up as a monster skill; only
                // rushEndDisappear plays a sound.
                stMonsterSkill monsterSkill = cardControl.GetMonsterSkill(skillCardID);

                switch (monsterSkill.eType)
                {
                    case stMonsterSkill.e_Type.rushEndDisappear:

                        soundManager.Play("Fx_crash", false);

                        break;
                }
            }
        }
        //

        if (enemy.UnitType == CUnit.e_UnitType.user)
        {
            // 끝내는 조건 레이어에서 미리 계산 //
            // 플레이중일때만
            if (CSingleton<CState>.Instance.curState == CState.E_EVENT_STATES.ESTATE_PLAYING &&
                CSingleton<CState>.Instance.changeState != CState.E_EVENT_STATES.ESTATE_RESULT)
            {
                // A user's hit counter advances only during play while no switch to the result
                // state is pending.
                enemy.PlayerInfo.m_iHit++;
            }
            // 끝내는 조건 //

            CMissileManager missileManager = (CMissileManager)Manager(EManagerID.MI_MISSILE_MANAGER);
            stMissileInfo missileInfo = missileManager.GetMissileInfo(nHitEffectID);

            // When the missile for nHitEffectID has a model, no hit effect is spawned on a user.
            if (missileInfo.strModel == null || missileInfo.strModel == string.Empty)
            {
                uiManager.AddDamageFX(hitFxStr, hitPoint, false);
            }
        }
        else
        {
            uiManager.AddDamageFX(hitFxStr, hitPoint, false);

            // 끝내는 조건 레이어에서 미리 계산 //
            if (CSingleton<CState>.Instance.curState == CState.E_EVENT_STATES.ESTATE_PLAYING &&
                CSingleton<CState>.Instance.changeState != CState.E_EVENT_STATES.ESTATE_RESULT)
            {
                if (attacker.UnitType == CUnit.e_UnitType.user)
                {
                    if (criticalType == CUnitManager.e_CriticalType.super_critical)
                    {
                        attacker.PlayerInfo.m_nSuperCritical++;
                    }

                    if (skillCardID == 0)
                    {
                        // Increments on every normal attack that reaches this point during play,
                        // whether or not it was a critical.
                        attacker.PlayerInfo.m_nCriticalNormalAttack++;
                    }
                }

                if (!optionUnderImmune)
                {
                    if (enemy.UnitType != CUnit.e_UnitType.user)
                    {
                        // All three hit-action flags are cleared and then set again from the
                        // monster's current skill page. Hit is set on every hit, Critical only on
                        // skill hits, SuperCritical on any critical. A slot is set when its count
                        // or chance is positive, and its counter advances only when a count is
                        // set. HitAfterUseSkill reads these flags and counters.
                        enemy.MonsterInfo.m_bSkillActions[(int)stMonsterSkillSet.stSkillAction.e_Type.Hit] = false;
                        enemy.MonsterInfo.m_bSkillActions[(int)stMonsterSkillSet.stSkillAction.e_Type.Critical] = false;
                        enemy.MonsterInfo.m_bSkillActions[(int)stMonsterSkillSet.stSkillAction.e_Type.SuperCritical] = false;

                        CCardControl cardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
                        stMonsterSkillSet monsterSkillSet = cardControl.GetMonsterSkillSet(enemy.ExcelInfo.nIndex, enemy.MonsterInfo.nPageSkill);

                        // A skill set with nMonIndex 0 means this monster has no set for its
                        // current page.
                        if (monsterSkillSet.nMonIndex != 0)
                        {
                            if (0 < monsterSkillSet.skHitSkillIndex[(int)stMonsterSkillSet.stSkillAction.e_Type.Hit].nCount ||
                                0f < monsterSkillSet.skHitSkillIndex[(int)stMonsterSkillSet.stSkillAction.e_Type.Hit].fPer)
                            {
                                if (0 < monsterSkillSet.skHitSkillIndex[(int)stMonsterSkillSet.stSkillAction.e_Type.Hit].nCount)
                                {
                                    enemy.MonsterInfo.m_nSkillActionCounters[(int)stMonsterSkillSet.stSkillAction.e_Type.Hit]++;
                                }

                                enemy.MonsterInfo.m_bSkillActions[(int)stMonsterSkillSet.stSkillAction.e_Type.Hit] = true;
                            }
        
                            if (skillCardID != 0)
                            {
                                if (0 < monsterSkillSet.skHitSkillIndex[(int)stMonsterSkillSet.stSkillAction.e_Type.Critical].nCount ||
                                    0f < monsterSkillSet.skHitSkillIndex[(int)stMonsterSkillSet.stSkillAction.e_Type.Critical].fPer)
                                {
                                    if (0 < monsterSkillSet.skHitSkillIndex[(int)stMonsterSkillSet.stSkillAction.e_Type.Critical].nCount)
                                    {
                                        enemy.MonsterInfo.m_nSkillActionCounters[(int)stMonsterSkillSet.stSkillAction.e_Type.Critical]++;
                                    }

                                        enemy.MonsterInfo.m_bSkillActions[(int)stMonsterSkillSet.stSkillAction.e_Type.Critical] = true;
                                }
                            }

                            if (criticalType == CUnitManager.e_CriticalType.critical || criticalType == CUnitManager.e_CriticalType.super_critical)
                            {
                                if (0 < monsterSkillSet.skHitSkillIndex[(int)stMonsterSkillSet.stSkillAction.e_Type.SuperCritical].nCount ||
                                    0f < monsterSkillSet.skHitSkillIndex[(int)stMonsterSkillSet.stSkillAction.e_Type.SuperCritical].fPer)
                                {
                                    if (0 < monsterSkillSet.skHitSkillIndex[(int)stMonsterSkillSet.stSkillAction.e_Type.SuperCritical].nCount)
                                    {
                                        enemy.MonsterInfo.m_nSkillActionCounters[(int)stMonsterSkillSet.stSkillAction.e_Type.SuperCritical]++;
                                    }

                                    enemy.MonsterInfo.m_bSkillActions[(int)stMonsterSkillSet.stSkillAction.e_Type.SuperCritical] = true;
                                }
                            }
                        }
                    }
                }
            }            
        }
        // 끝내는 조건 끝

        // 데프 
        if (defence)
        {
            // Status texts sit 1 unit back on z and 0.5 up, and appear 0.5 s apart in this order:
            // defence, Immortality, immune for weak-point-only, immune for normal-attack immunity,
            // skill_immune. For example, defence together with immortality shows at now and at now
            // + 0.5 s.
            Vector3 ctHitPoint = hitPoint;
            ctHitPoint.z = ctHitPoint.z - 1;
            ctHitPoint.y = ctHitPoint.y + 0.5f; // 윗머리 쯤에 폰트 UI 배치

            triggerManager.CreateTrigger(new CTriggerAdd3DText(Time.time + skillHitUI_index * 0.5f, 0.0f, "Prefabs/UI/UISprite_txt_set", ctHitPoint, "defence", false));
            skillHitUI_index++;
        }
        // 언데디드
        if (immortality)
        {
            Vector3 ctHitPoint = hitPoint;
            ctHitPoint.z = ctHitPoint.z - 1;
            ctHitPoint.y = ctHitPoint.y + 0.5f; // 윗머리 쯤에 폰트 UI 배치

            triggerManager.CreateTrigger(new CTriggerAdd3DText(Time.time + skillHitUI_index * 0.5f, 0.0f, "Prefabs/UI/UISprite_txt_set", ctHitPoint, "Immortality", false));
            skillHitUI_index++;
        }

        if (weakpointDamageOnOnly)
        {
            Vector3 ctHitPoint = hitPoint;
            ctHitPoint.z = ctHitPoint.z - 1;
            ctHitPoint.y = ctHitPoint.y + 0.5f; // 윗머리 쯤에 폰트 UI 배치

            triggerManager.CreateTrigger(new CTriggerAdd3DText(Time.time + skillHitUI_index * 0.5f, 0.0f, "Prefabs/UI/UISprite_txt_set", ctHitPoint, "immune", false));
            skillHitUI_index++;
        }

        // 저항
        if (normalAttackUnderImmune)
        {
            Vector3 ctHitPoint = hitPoint;
            ctHitPoint.z = ctHitPoint.z - 1;
            ctHitPoint.y = ctHitPoint.y + 0.5f; // 윗머리 쯤에 폰트 UI 배치

            triggerManager.CreateTrigger(new CTriggerAdd3DText(Time.time + skillHitUI_index * 0.5f, 0.0f, "Prefabs/UI/UISprite_txt_set", ctHitPoint, "immune", false));
            skillHitUI_index++;
        }   
        // 스킬 저항
        if (optionUnderImmune)
        {
            Vector3 ctHitPoint = hitPoint;
            ctHitPoint.z = ctHitPoint.z - 1;
            ctHitPoint.y = ctHitPoint.y + 0.5f; // 윗머리 쯤에 폰트 UI 배치

            triggerManager.CreateTrigger(new CTriggerAdd3DText(Time.time + skillHitUI_index * 0.5f, 0.0f, "Prefabs/UI/UISprite_txt_set", ctHitPoint, "skill_immune", false));
            skillHitUI_index++;
        }

        // The seeded random is passed on so CalcDamage's roll comes from the same sequence as the
        // critical rolls.
        float fRealDamage = CalcDamage(attacker, enemy, fDamage, criticalType, fDamagePercent, nHitEffectID, skillCardID, bonusDamagePercent, fDamageLimit, random);

        // 체력 변경값 스킬 외부에서 업데이트 됨.
        float fBeforeHP = enemy.UnitInfo.CUR_HP;
        // fAfterHP is only calculated here; it is written to the enemy later, and only when the
        // hit is not unbeatable.
        float fAfterHP = enemy.UnitInfo.CUR_HP - fRealDamage;

        if (!optionUnderImmune && 0f < fAfterHP) // 옵션 효과 바뀌기 전에 살았을 때만 스킬뜨도록
        {
            // A reaction and the after-hit option need an enemy that survives this hit's numbers
            // and is not option-immune. They run before HP is written, and even for unbeatable
            // hits.
            HitMotionProcess(enemy);
            HitAfterAttackedSkillAction(enemy, hitPoint, shootHeight, random);
        }

        // 스킬 진행 완료 상태
        if (enemy.UnitType != CUnit.e_UnitType.user)
        {
            // Hit-triggered monster skills run after every hit that gets this far, including
            // unbeatable ones.
            HitAfterUseSkill(enemy);   
        }
        // 끝
        
        //무적
        if (unbeatable)
        {
            // For an unbeatable hit the bars are refreshed with the unchanged HP and the method
            // returns false.
            if (enemy.UnitType == CUnit.e_UnitType.user)
            {
                uiManager.UpdateHPBarLabel(enemy, fBeforeHP);

                if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp && enemy.lUnitServerIndex != CSingleton<CClient>.Instance.GameUser.AccountID)
                {
                    uiManager.UpdateBossHP(enemy, fBeforeHP);
                }
            }
            else
            {
                if (enemy.ExcelInfo.eGrade == stCardInfo.e_Grade.boss)
                {
                    uiManager.UpdateBossHP(enemy, fBeforeHP);
                }
                else
                {
                    uiManager.AddText2DUI("Prefabs/UI/play_monsterHP", enemy, CUIManager.cGameText.e_Type.hpbar);
                }
            }

            return false;
        }
        else // 무적 아닐 때
        {
            if (attacker.UnitType == CUnit.e_UnitType.user)
            {
                // Damage numbers are shown only for user attackers and rounded down, so 57.9 shows
                // as 57.
                int nDamageValue = Mathf.FloorToInt(fRealDamage);

                {
                    Vector3 ctHitPoint = hitPoint;
                    ctHitPoint.z = ctHitPoint.z - 1;
                    ctHitPoint.y = ctHitPoint.y + 0.5f; // 윗머리 쯤에 폰트 UI 배치

                    string hitUIStr = "Prefabs/UI/play_damage_normal";

                    switch(criticalType)
                    {
                        case e_CriticalType.super_critical:
                            // A super critical with a damage limit below 1 shows the ordinary
                            // critical prefab.
                            if (fDamageLimit == 1f)
                            {
                                hitUIStr = "Prefabs/UI/play_damage_critical_super";
                            }
                            else
                            {
                                hitUIStr = "Prefabs/UI/play_damage_critical";
                            }
                            break;
                        case e_CriticalType.critical:
                            hitUIStr = "Prefabs/UI/play_damage_critical";
                            break;

                    }
                    uiManager.AddDamage2DUI(hitUIStr, ctHitPoint, nDamageValue, CUIManager.cGameText.e_Type.damage);
                }
            }

            // 끝내는 조건 레이어에서 미리 계산 //
            enemy.UnitInfo.CUR_HP = fAfterHP;
            // 끝

            uiManager.UpdateFXBlood(enemy);
            
            // The model flashes a white outline for 0.2 s, and the restore trigger fires when the
            // flash ends.
            triggerManager.CreateTrigger(new CTriggerChangeShaderColor(Time.time, 0.2f, enemy.iUnitID, enemy.iModelShaderLayer, "m4story/outline", "_Color", Color.white, "_OutlineColor", Color.white));
            triggerManager.CreateTrigger(new CTriggerRestoreShader(Time.time + 0.2f, 0.0f, enemy.iUnitID, enemy.iModelShaderLayer));

            //
            if (!m_bTestCollisionView)
            {
                if (attacker.lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID && afterProcess)
                {
                    // The hit point is stored for the replay only when the local account made the
                    // hit and afterProcess is set.
                    replayManager.CalcHitPointSave(enemy, hitPoint);
                }

                // 끝내는 조건 레이어에서 미리 계산 //
                if (enemy.UnitInfo.CUR_HP <= 0.0f)
                {
                    if (enemy.UnitType != CUnit.e_UnitType.user)
                    {
                        // 몬스터 헌트 퀘스트 OK
                        if (CSingleton<CGlobalUI>.Instance.m_dicBattleDefeatMonster.ContainsKey(enemy.MonsterInfo.CharInfo.nIndex))
                        {
                            // Counts defeats per card index for this battle: an existing entry
                            // goes up by one, and a first defeat adds the key with 1.
                            CSingleton<CGlobalUI>.Instance.m_dicBattleDefeatMonster[enemy.MonsterInfo.CharInfo.nIndex] = CSingleton<CGlobalUI>.Instance.m_dicBattleDefeatMonster[enemy.MonsterInfo.CharInfo.nIndex] + 1;
                        }
                        else
                        {
                            CSingleton<CGlobalUI>.Instance.m_dicBattleDefeatMonster.Add(enemy.MonsterInfo.CharInfo.nIndex, 1);
                        }

                        CQuestControl QuestCtrl = (CQuestControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_QUEST_CONTROL);
                        // Tells the quest control which card was defeated in the current stage.
                        QuestCtrl.HuntQuestMessage(CSingleton<CClient>.Instance.GameMode.m_nStageID, enemy.MonsterInfo.CharInfo.nIndex);
                        //

                    }

                    if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp && attacker.lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID)
                    {                   
                        // In PVP a kill by the local account stores a localized message and starts
                        // a screenshot coroutine with a 1 s delay.
                        string msg = CLocalization.Get("script_facebookshare_msg_type1");
                        CSoomlaManager.Instance.m_strMessage = msg;

                        CFileControl cfileCtrl = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
                        cfileCtrl.m_clsNGUIControlItem.StartCoroutine(CSoomlaManager.Instance.SoomlaTakeScreenshotDelay(1f, "uilabel_nameboss", false));
                    }

                    // HP at or below zero hands over to DieProcess with the same afterProcess
                    // flag. A surviving enemy only gets m_bHit.
                    DieProcess(attacker, enemy, afterProcess);
                }
                else
                {
                    enemy.UnitInfo.m_bHit = true;
                }
            }
            //

            if (enemy.UnitType == CUnit.e_UnitType.user)
            {
                uiManager.UpdateHPBarLabel(enemy, fBeforeHP);

                if (CSingleton<CClient>.Instance.GameMode.GetMapType() != stMapInfo.e_Type.pvp)
                {
                    // Outside PVP a hit user gets 1.5 s of protection, which is checked at the
                    // start of this method. In PVP the opponent's HP goes to the boss HP bar
                    // instead.
                    enemy.UnitInfo.m_fCrashDelayTime = Time.time + 1.5f;
                }
                else if (enemy.lUnitServerIndex != CSingleton<CClient>.Instance.GameUser.AccountID)
                {
                    uiManager.UpdateBossHP(enemy, fBeforeHP);
                }
            }
            else
            {                
                if (enemy.ExcelInfo.eGrade == stCardInfo.e_Grade.boss)
                {
                    uiManager.UpdateBossHP(enemy, fBeforeHP);
                }
                else
                {
                    uiManager.AddText2DUI("Prefabs/UI/play_monsterHP", enemy, CUIManager.cGameText.e_Type.hpbar);
                }

                if (afterProcess)
                {
                    // Only hits on non-user units pass on to the attacker's DamageAfterProcess,
                    // and only when afterProcess is set.
                    attacker.DamageAfterProcess(enemy, hitPoint, skillCardID, bonusDamagePercent);
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Base damage is ATK times a roll from 0.9 to 1.1 (Next(201) / 1000 added to 0.9), scaled by
    /// the damage limit. Then come the bonus, missile factor and monster-skill percent, the defence
    /// subtraction and multiplier (or skillDamage in their place), the critical multiplier, flat
    /// bonuses and the target's percent reduction. Example: ATK 100, roll 1.0 and limit 0.5 give
    /// 67.5; DEF 20 with multiplier 1 leaves 47.5; a critical makes it 57.
    /// </summary>
    public float CalcDamage(CUnit attacker, CUnit enemy, float skillDamage = 0.0f, CUnitManager.e_CriticalType criticalType = 0,float fDamagePercent = 0.0f, int nHitEffectID = 0, int skillCardID = 0, float bonusDamagePercent = 0, float fDamageLimit = 1f, System.Random random = null)
    {
        // With no random passed in, the shared CDefine.RANDOM is used, so that call draws from the
        // same sequence as other unseeded rolls.
        if(random == null)
        {
            random = CDefine.RANDOM;
        }

        //
        float fRealDamage = attacker.UnitInfo.ATK * (0.9f + random.Next(200 + 1) / 1000.0f);

        float criticalModifier = 1.0f;

        switch (criticalType)
        {
            case e_CriticalType.super_critical:
                criticalModifier = 1.4f;
                break;

            case e_CriticalType.critical:
                criticalModifier = 1.2f;
                break;
        }

        if (skillCardID != 0)
        {
            fDamageLimit = 1f;
        }

        if (fDamageLimit > 1f)
        {
            fDamageLimit = 1f;
        }

        // 0.35 + 0.65 × limit: a limit of 1 keeps full damage, 0 keeps 35% and 0.5 keeps 67.5%.
        fRealDamage *= 0.35f + 0.65f * fDamageLimit;

        if (attacker.UnitType == CUnit.e_UnitType.user && 0f < bonusDamagePercent)
        {
            // For user attackers, bonusDamagePercent is added as a flat amount before defence.
            fRealDamage += bonusDamagePercent;
        }

        if (nHitEffectID != 0)
        {
            CMissileManager missileManager = (CMissileManager)Manager(EManagerID.MI_MISSILE_MANAGER);
            stMissileInfo missileInfo = missileManager.GetMissileInfo(nHitEffectID);

            // The missile's attack factor applies only when both its byCount and the factor are
            // non-zero.
            if (missileInfo.byCount != 0)
            {
                if (missileInfo.fAttackFactor != 0f)
                {
                    fRealDamage = fRealDamage * missileInfo.fAttackFactor;
                }
            }
        }

        float defence = enemy.UnitInfo.DEF;
        float damage = fRealDamage;
        float multipleDefence = 1.0f;

        // A damage percent of 0 means no multiplier, so defence is subtracted as is.
        if (fDamagePercent != 0)
        {
            multipleDefence = fDamagePercent;
        }

        //
        if (attacker.UnitType != CUnit.e_UnitType.user && skillCardID != 0)
        {
            CCardControl cardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
            stMonsterSkill monsterSkill = cardControl.GetMonsterSkill(skillCardID);

            if (monsterSkill.fDamagePercent != 0f)
            {
                // A monster skill's damage percent scales the damage before defence is subtracted.
                damage *= monsterSkill.fDamagePercent;
            }
        }
        //

        // 옵션무시면역
        if (enemy.UnitType != CUnit.e_UnitType.user && skillCardID != 0 && enemy.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.damagePercentImmune) != null)
        {
            // A monster with damagePercentImmune ignores both defence and the multiplier against
            // skill hits, so the full damage lands.
            multipleDefence = 1.0f;
            defence = 0.0f;
        }

        // A skillDamage of exactly 0 selects the formula. Any other value is used as given, still
        // multiplied by the critical modifier, so defence does not reduce fixed damage.
        float realDamage = (criticalModifier * (skillDamage == 0 ? (damage - defence) * multipleDefence : skillDamage));

        if (attacker.UnitType == CUnit.e_UnitType.user &&
            attacker.PlayerInfo.m_fDamageUp > 0f)
        {
            realDamage += attacker.PlayerInfo.m_fDamageUp;
        }
        //

        if (attacker.UnitType == CUnit.e_UnitType.user &&
            attacker.PlayerInfo.m_fCriticalDamage > 0f &&
            criticalType != e_CriticalType.none)
        {
            realDamage += attacker.PlayerInfo.m_fCriticalDamage;
        }
        //

        if (enemy.UnitType == CUnit.e_UnitType.user &&
            enemy.PlayerInfo.m_fDamageDown > 0f)
        {
            // m_fDamageDown is a percentage: 25 cuts 80 down to 60.
            realDamage = realDamage - realDamage * (enemy.PlayerInfo.m_fDamageDown / 100);
        }
        //

        if (realDamage < 1)
        {
            // Results below 1, including negative ones where defence exceeds damage, become 1, so
            // a hit that is not unbeatable always costs at least 1 HP.
            realDamage = 1;
        }

        return realDamage;
    }

    /// <summary>
    /// Applies a death. A user killer gets kill points during play; then the user or monster branch
    /// runs; and in every case the unit ends marked dead with 0 HP. A dead monster is not removed
    /// here: a trigger removes it after fDieTime + 0.2 s.
    /// </summary>
    public void DieProcess(CUnit attacker, CUnit enemy, bool afterProcess = false, bool isStatistics = true)
    {
        if (enemy == null)
        {
            return;
        }

        // 끝내는 조건 레이어에서 미리 계산 //
        if (attacker != null && attacker.UnitType == CUnit.e_UnitType.user)
        {
            // 플레이중일때만
            if (CSingleton<CState>.Instance.curState == CState.E_EVENT_STATES.ESTATE_PLAYING &&
                CSingleton<CState>.Instance.changeState != CState.E_EVENT_STATES.ESTATE_RESULT)
            {
                if (enemy.UnitType != CUnit.e_UnitType.user)
                {
                    // Killing a non-user adds that card's score under its card index. Killing a
                    // user of another team adds 100 under index 0.
                    attacker.PlayerInfo.AddKillPoint(enemy.ExcelInfo.nIndex, enemy.ExcelInfo.nScore);
                }

                if (enemy.UnitType == CUnit.e_UnitType.user && attacker.cUser.User_Info.Team != enemy.cUser.User_Info.Team)
                {
                    attacker.PlayerInfo.AddKillPoint(0, 100);
                }
            }
        }
        // 
        CSoundManager soundManager = (CSoundManager)Manager(EManagerID.MI_SOUND_MANAGER);

        if (enemy.UnitType == CUnit.e_UnitType.user)
        {
            // 플레이중일때만
            if (CSingleton<CState>.Instance.curState == CState.E_EVENT_STATES.ESTATE_PLAYING &&
                CSingleton<CState>.Instance.changeState != CState.E_EVENT_STATES.ESTATE_RESULT)
            {
                if (enemy.AnimatorController != null)
                {
                    CTriggerManager triggerManager = (CTriggerManager)Manager(EManagerID.MI_TRIGGER_MANAGER);

                    // In survival, the local user plays the hit reaction instead of the die state.
                    if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.survival && enemy.lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID) // 데스 모션이 없어서 상황에 따라 다른 모션을 취하였다.
                    {
                        HitMotionProcess(enemy);
                    }
                    else
                    {
                        enemy.AnimatorController.SetAnimState(CAnimatorController.e_State.Die, false, false);
                    }

                    //
                    triggerManager.RemoveTrigger(enemy.iUnitID);

                    // The dead user's pending triggers are removed first. In PVP its model then
                    // fades out over 1 s, starting 1 s later.
                    if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
                    {
                        triggerManager.CreateTrigger(new CTriggerSetSkinnedMeshTextureAlphaFadeOut(Time.time + 1.0f, 1f, enemy.iModelShaderLayer, "_Color"));
                    }
                }

                if (!m_bTestCollisionView)
                {
                    soundManager.PlayMotionSound(enemy.cUser.User_Info.AvatarId + 1, "사망", false);
                }

                if (CSingleton<CClient>.Instance.GameMode.IsMultiRaidGame())
                {
                    // In a multi raid only the local player's death ends the game, with the result
                    // state following after 1 s.
                    if (enemy.lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID)
                    {
                        CSingleton<CClient>.Instance.GameMode.m_bMultiPlayGameOver = true;

                        //
                        CSingleton<CClient>.Instance.GameMode.m_bIsGameOver = true;
                        CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_RESULT);
                        CSingleton<CState>.Instance.AddEventStateChangeTime(1.0f, true);                        
                    }
                }
                else
                {
                    if (enemy.lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID)
                    {
                        // Outside a multi raid, a local death sets both game-over flags, while
                        // another user's death sets only m_bGameOverCheck.
                        CSingleton<CClient>.Instance.GameMode.m_bMultiPlayGameOver = true;

                        //
                        CSingleton<CClient>.Instance.GameMode.m_bIsGameOver = true;
                    }
                    else
                    {
                        CSingleton<CClient>.Instance.GameMode.m_bGameOverCheck = true;
                    }

                    //
                    if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
                    {
                        // In PVP any user death starts the final-shot replay. Elsewhere any user
                        // death, local or not, ends the stage as a loss: the result state follows
                        // after 1 s, the playing camera resets and monsters are stopped.
                        CReplayManager replayManager = (CReplayManager)Manager(EManagerID.MI_REPLAY_MANAGER);
                        replayManager.StartFinalShoot(CMapCondition.e_Condition.none, true);
                    }
                    else
                    {
                        CCameraManager cameraManager = (CCameraManager)Manager(EManagerID.MI_CAMERA_MANAGER);
                        CSingleton<CClient>.Instance.GameMode.m_bLose = true;
                        CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_RESULT);
                        CSingleton<CState>.Instance.AddEventStateChangeTime(1.0f, true);
                        cameraManager.m_ePCView = CCameraManager.e_PlayingCameraView.normal;
                        cameraManager.m_fStateTime = 0;

                        AllMonsterMotionStop();
                    }
                }
            }
        }
        else
        {
            if (enemy.AnimatorController != null)
            {
                // Non-user units go to the die state only when they have an animator controller;
                // the sound, effects and removal below happen either way.
                enemy.AnimatorController.SetAnimState(CAnimatorController.e_State.Die, false, false);

                if (enemy.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.jump) != null)
                {
                    // A monster with a jump skill that dies above the NavMesh is dropped onto it
                    // by a trigger that starts 0.5 s later and lasts 0.05 s per unit of height; 4
                    // units up gives 0.2 s.
                    if (NavMesh.SamplePosition(enemy.Move.m_Position, out CDefine.NAVMESH_HIT, 100, -1))
                    {
                        CDefine.VEC3_MOVE = CDefine.NAVMESH_HIT.position;

                        if (enemy.Visual.cGameObj.transform.position.y - CDefine.VEC3_MOVE.y > 0.0f)
                        {
                            CTriggerManager triggerManager = (CTriggerManager)Manager(EManagerID.MI_TRIGGER_MANAGER);
                            triggerManager.CreateTrigger(new CTriggerMoveY(Time.time + 0.5f, (enemy.Visual.cGameObj.transform.position.y - CDefine.VEC3_MOVE.y) * 0.05f, enemy.iUnitID, CDefine.VEC3_MOVE));
                        }
                    }
                }
            }

            if (!m_bTestCollisionView)
            {
                // Monster death sounds are chosen by the card's animation index instead of an
                // avatar ID.
                soundManager.PlayMotionSound(enemy.ExcelInfo.nAnimationIndex, "사망", false);
            }

            if (enemy.UnitType != CUnit.e_UnitType.user)
            {
                CTriggerManager triggerManager = (CTriggerManager)Manager(EManagerID.MI_TRIGGER_MANAGER);

                // The death effect is spawned after fDieFXDelay at the unit's current position and
                // rotation, with fShadowSize as its last argument.
                if (!string.IsNullOrEmpty(enemy.ExcelInfo.strDieEffect))
                {
                    triggerManager.CreateTrigger(new CTriggerAddFX(
                        Time.time + enemy.ExcelInfo.fDieFXDelay,
                        enemy.ExcelInfo.strDieEffect,
                        enemy.Move.m_Position,
                        Quaternion.Euler(enemy.Move.CurRotEuler),
                        enemy.ExcelInfo.fShadowSize));
                }

                enemy.RemoveSkillEffectTrigger();

                // The fade starts at fFadeDelay and lasts 0.2 s; removal comes at fDieTime + 0.2.
                // With both set to 1, the fade runs from 1 s to 1.2 s and the unit is removed at
                // 1.2 s.
                triggerManager.CreateTrigger(new CTriggerSetSkinnedMeshTextureAlphaFadeOut(Time.time + enemy.ExcelInfo.fFadeDelay, 0.2f, enemy.iModelShaderLayer, "_Color"));
                triggerManager.CreateTrigger(new CTriggerRemoveUnit(Time.time + enemy.ExcelInfo.fDieTime + 0.2f, 0.0f, enemy.iUnitID));
            }

            // Collision is switched off at once, while the model stays until the removal trigger
            // fires.
            enemy.EnableAllCollision(false);

            if (isStatistics)
            {
                if (CSingleton<CState>.Instance.curState == CState.E_EVENT_STATES.ESTATE_PLAYING &&
                    CSingleton<CState>.Instance.changeState != CState.E_EVENT_STATES.ESTATE_RESULT)
                {
                    CMapManager mapManager = (CMapManager)Manager(EManagerID.MI_MAP_MANAGER);
                    // The map's kill count advances only during play, with no switch to the result
                    // state pending, and only when isStatistics is set.
                    mapManager.AddKillCount(enemy.ExcelInfo.nIndex, 1);
                }
            }

            CMissileManager missileManager = (CMissileManager)Manager(EManagerID.MI_MISSILE_MANAGER);
            // Calls RemoveMissileBeforeStartDelay for the dead unit.
            missileManager.RemoveMissileBeforeStartDelay(enemy);

            DieAfterUseSkill(enemy);
        }

        // Every death, user or not, ends with the dead flag set and HP at exactly 0, so later
        // checks see the unit as dead.
        enemy.UnitInfo.m_bDie = true;
        enemy.UnitInfo.CUR_HP = 0;
    }

    /// <summary>
    /// Runs the skill the monster's current skill page lists for creation, if any; the page comes
    /// from the card index and nPageSkill.
    /// </summary>
    private void CreateAfterUseSkill(CUnit fromInfo)
    {
        if (fromInfo == null)
        {
            return;
        }

        CAIManager aiManager = (CAIManager)Manager(EManagerID.MI_AI_MANAGER);

        //
        CCardControl cardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
        stMonsterSkillSet monsterSkillSet = cardControl.GetMonsterSkillSet(fromInfo.ExcelInfo.nIndex, fromInfo.MonsterInfo.nPageSkill);

        if (monsterSkillSet.nCreateUseSkillIndex != 0)
        {
            aiManager.CreateMonsterSkill(fromInfo, monsterSkillSet.nCreateUseSkillIndex, true, true, true);
        }
    }

    /// <summary>
    /// Runs the hit-triggered skills of a monster's current skill page. The page's common hit skill
    /// fires on every call. Each action slot then fires either when its counter reaches nCount,
    /// which resets the counter, or, when not counted, with chance fPer if DamageProcess set that
    /// slot's flag.
    /// </summary>
    public void HitAfterUseSkill(CUnit enemy)
    {
        if (enemy == null)
        {
            return;
        }

        CAIManager aiManager = (CAIManager)Manager(EManagerID.MI_AI_MANAGER);

        CCardControl cardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
        stMonsterSkillSet monsterSkillSet = cardControl.GetMonsterSkillSet(enemy.ExcelInfo.nIndex, enemy.MonsterInfo.nPageSkill);

        if (monsterSkillSet.nMonIndex == 0)
        {
            return;
        }

        // 체력관련된 공통 실행 스킬
        if (monsterSkillSet.nHitUseSkillIndex != 0)
        {
            aiManager.CreateMonsterSkill(enemy, monsterSkillSet.nHitUseSkillIndex, true, true, true);
        }
        //

        // 체력관련된 각각 실행 스킬
        if (monsterSkillSet.skHitSkillIndex != null)
        {
            bool bCheckUsePlay = false;
            int nPlaySkillCardID = 0;

            // 카운팅에 의한 스킬실행
            for (byte i = 0; i < (byte)stMonsterSkillSet.stSkillAction.e_Type.MAX; i++)
            {
                // A slot with skill index 0 is unused.
                if (0 != monsterSkillSet.skHitSkillIndex[i].nSkillIndex)
                {
                    // A count-based slot fires on the nCount-th counted hit; with nCount 3 it
                    // fires on the third hit and its counter goes back to 0.
                    if (0 != monsterSkillSet.skHitSkillIndex[i].nCount && monsterSkillSet.skHitSkillIndex[i].nCount <= enemy.MonsterInfo.m_nSkillActionCounters[i])
                    {
                        enemy.MonsterInfo.m_nSkillActionCounters[i] = 0;

                        bCheckUsePlay = true;
                        nPlaySkillCardID = monsterSkillSet.skHitSkillIndex[i].nSkillIndex;

                        aiManager.CreateMonsterSkill(enemy, monsterSkillSet.skHitSkillIndex[i].nSkillIndex, true, true, true);
                    }
                    else if (enemy.MonsterInfo.m_bSkillActions[i])
                    {
                        // Random-table slot 14 + i gives each action slot its own random sequence.
                        // The value is in 0 to 100, so fPer 30 fires about 30% of the time.
                        float fRandValue = CSingleton<CRandomTable>.Instance.GetRandom(14 + i, 0.0f, 100.0f);

                        if (fRandValue < monsterSkillSet.skHitSkillIndex[i].fPer)
                        {
                            aiManager.CreateMonsterSkill(enemy, monsterSkillSet.skHitSkillIndex[i].nSkillIndex, true, true, true);
                        }
                    }
                }
            }
            //

            if (bCheckUsePlay)
            {
                // After a count-based skill fires, every slot with the same skill index also
                // restarts its count. Only the last fired skill ID is tracked.
                for (byte i = 0; i < (byte)stMonsterSkillSet.stSkillAction.e_Type.MAX; i++)
                {
                    if (monsterSkillSet.skHitSkillIndex[i].nSkillIndex == nPlaySkillCardID)
                    {
                        enemy.MonsterInfo.m_nSkillActionCounters[i] = 0;
                    }
                }
            }
        }
        //
    }

    /// <summary>
    /// Runs the death skill of the monster's current skill page, if any; its last argument is
    /// false, unlike the create and hit paths.
    /// </summary>
    public void DieAfterUseSkill(CUnit fromInfo)
    {
        if (fromInfo == null)
        {
            return;
        }

        CAIManager aiManager = (CAIManager)Manager(EManagerID.MI_AI_MANAGER);

        //
        CCardControl cardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
        stMonsterSkillSet monsterSkillSet = cardControl.GetMonsterSkillSet(fromInfo.ExcelInfo.nIndex, fromInfo.MonsterInfo.nPageSkill);

        if (monsterSkillSet.nDieUseSkillIndex != 0)
        {
            aiManager.CreateMonsterSkill(fromInfo, monsterSkillSet.nDieUseSkillIndex, true, true, false);
        }
    }

    /// <summary>
    /// Plays a hit reaction that depends on the current animation state, then calls
    /// RemoveMissileBeforeStartDelay and, in PVP, also plays a hit on a user's pet. Units without
    /// an animator controller get nothing.
    /// </summary>
    private void HitMotionProcess(CUnit enemy)
    {
        if (enemy.AnimatorController != null)
        {
            // 전장 모션은 끝까지 출력
            bool bCheck = true;

            // A super-armor monster does not react unless it is in the bounce state.
            if (enemy.UnitType != CUnit.e_UnitType.user && enemy.AnimCurState != CAnimatorController.e_State.mon_bounce_108 && enemy.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.superArmor) != null)
            {
                bCheck = false;
            }

            if (bCheck)
            {
                if (enemy.AnimCurState == CAnimatorController.e_State.AttackReady ||
                    enemy.AnimCurState == CAnimatorController.e_State.AttackIdle)
                {
                    // An attack being readied is cancelled before the hit plays.
                    enemy.CancelAttack();
                    enemy.PlayState(CAnimatorController.e_State.Hit, 0, 0);
                }
                else if (enemy.AnimCurState == CAnimatorController.e_State.mon_bounce_108)
                {
                    // A bouncing unit gets the lying hit, and a falling one gets the falling hit.
                    enemy.PlayState(CAnimatorController.e_State.mon_liehit_108, 0, 0);
                }
                //
                else if (enemy.AnimCurState == CAnimatorController.e_State.mon_fall_mid ||
                         enemy.AnimCurState == CAnimatorController.e_State.mon_fall_hit)
                {
                    enemy.PlayState(CAnimatorController.e_State.mon_fall_hit, 0, 0);
                }
                //
                else if (
                    enemy.AnimCurState == CAnimatorController.e_State.mon_fall_start ||
                    enemy.AnimCurState == CAnimatorController.e_State.mon_fall_end ||
                    enemy.AnimCurState == CAnimatorController.e_State.mon_jump_start ||
                    enemy.AnimCurState == CAnimatorController.e_State.mon_jump_mid ||
                    enemy.AnimCurState == CAnimatorController.e_State.mon_jump_end ||
                    enemy.AnimCurState == CAnimatorController.e_State.AttackShoot ||
                    enemy.AnimCurState == CAnimatorController.e_State.Attack)
                {
                    // During jump, fall start or end, shooting or attacking there is no reaction,
                    // and the missile removal is skipped too.
                    bCheck = false;
                }
                else
                {
                    enemy.PlayState(CAnimatorController.e_State.Hit, 0, 0);
                }
            }

            if (bCheck)
            {
                CMissileManager missileManager = (CMissileManager)Manager(EManagerID.MI_MISSILE_MANAGER);
                missileManager.RemoveMissileBeforeStartDelay(enemy);


                // 펫 모션
                if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp &&
                    enemy.UnitType == CUnit.e_UnitType.user &&
                    enemy.PlayerInfo != null &&
                    enemy.PlayerInfo.m_PetInfo != null &&
                    enemy.PlayerInfo.m_PetInfo.m_AnimUpdater != null)
                {
                    enemy.PlayerInfo.m_PetInfo.m_AnimUpdater.PlayState(CAnimatorController.e_State.Hit, 0, 0);
                }
                //
            }
        }
    }

    //////////////////////////////////////////
    // after attacked skill action / 대미지 이후 스킬 실행들....
    public void HitAfterAttackedSkillAction(CUnit enemy, Vector3 hitPoint, float shootHeight, System.Random random)
    {
        if (enemy == null)
        {
            return;
        }

        //
        CUnit attacker = GetUnit(enemy.UnitInfo.m_nAttackerInstanceID);

        if (attacker == null)
            return;

        //
        if (attacker.UnitType == CUnit.e_UnitType.user)
        {
            CSkillControl skillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
            stSkillInfo skillInfo = skillControl.GetSkillInfo(enemy.UnitInfo.m_nAttackSkillCardID);

            // A user skill hit passes the target and hit data to the matching player skill, if the
            // attacker has that skill.
            if (skillInfo._S_iIndex != 0)
            {
                CPlayerSkill playerSkill = attacker.PlayerInfo.GetHavePlayerSkill(skillInfo._S_iIndex);

                if (playerSkill != null)
                {
                    playerSkill.m_TargetUnit = enemy;
                    playerSkill.HitAfterProcess(hitPoint, shootHeight, random);
                }
            }
            else if (shootHeight != 0)
            {
                // A plain user shot with a shoot height slows the target for 2 s with value
                // shootHeight × 100.
                SkillHitAfterOption(enemy, enemy.UnitInfo.m_nAttackerInstanceID, stMonsterSkill.e_Option.slow, 2.0f, hitPoint, shootHeight * 100);
            }
        }
        else
        {
            CCardControl cardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
            stMonsterSkill monsterSkill = cardControl.GetMonsterSkill(enemy.UnitInfo.m_nAttackSkillCardID);

            if (monsterSkill.nSkillIndex == 0)
                return;

            if (monsterSkill.eOption != stMonsterSkill.e_Option.none)
            {
                // For monsters, the skill's fOptionValue is passed as the duration, the option
                // value is left at 0, and the skill index and shoot height follow.
                SkillHitAfterOption(enemy, enemy.UnitInfo.m_nAttackerInstanceID, monsterSkill.eOption, monsterSkill.fOptionValue, hitPoint, 0f, monsterSkill.nSkillIndex, shootHeight);
            }
        }
    }

    /// <summary>
    /// Applies an after-hit option to enemy for fTime. Each option is carried out by triggers that
    /// start now and end fTime later.
    /// </summary>
    public void SkillHitAfterOption(CUnit enemy, int nAttacker, stMonsterSkill.e_Option eOption, float fTime, Vector3 hitPoint, float fOptionValue = 0f, int skillCardID = 0, float shootHeight = 0)
    {
        //
        if (shootHeight != 0f)
        {
            // A non-zero shootHeight turns every option into slow. Slow lasts at least 2 s and
            // takes fOptionValue × shootHeight, or shootHeight × 100 when no value is given:
            // height 0.3 gives 30. Any other option, none included, calls this method again as a 2
            // s slow; the repeated call has shootHeight 0, so it does not loop.
            switch (eOption)
            {
                case stMonsterSkill.e_Option.slow:

                    if (fTime < 2f)
                    {
                        fTime = 2f;
                    }

                    if (fOptionValue != 0)
                    {
                        fOptionValue *= shootHeight;
                    }
                    else
                    {
                        fOptionValue = shootHeight * 100;
                    }

                    break;

                default:

                    SkillHitAfterOption(enemy, nAttacker, stMonsterSkill.e_Option.slow, 2f, hitPoint, shootHeight * 100, skillCardID);

                    return;
            }
        }
        //

        if (eOption != stMonsterSkill.e_Option.none)
        {
            //
            if (enemy.UnitType == CUnit.e_UnitType.user)
            {
                // Any real option plays the hit sound: a user's is chosen by its animator
                // character plus 1, a monster's by the card's animation index.
                CSoundManager soundManager = (CSoundManager)Manager(EManagerID.MI_SOUND_MANAGER);
                soundManager.PlayMotionSound((int)enemy.GetAnimatorUser().character + 1, "피격", false);

            }
            else
            {
                CSoundManager soundManager = (CSoundManager)Manager(EManagerID.MI_SOUND_MANAGER);
                soundManager.PlayMotionSound(enemy.ExcelInfo.nAnimationIndex, "피격", false);
            }
        }
        //

        switch (eOption)
        {
            // Stun: a user cancels its attack and plays the lose state, a monster goes groggy.
            // Then motion stops, a star effect shows for fTime, and a move trigger from the
            // current position to itself holds the unit in place.
            case stMonsterSkill.e_Option.stune:
                {
                    // 스킬이 1~2명 타격을 하니 들어왔을 때 트리거로 조정

                    // stun 상태로 바꾸기
                    if (enemy.UnitType == CUnit.e_UnitType.user)
                    {
                        enemy.CancelAttack();
                        enemy.PlayState(CAnimatorController.e_State.Lose, 0, 0);
                    }
                    else
                    {
                        enemy.SetAnimState(CAnimatorController.e_State.mon_groggy, true, false);
                    }
                    //

                    CTriggerManager triManager = (CTriggerManager)Manager(EManagerID.MI_TRIGGER_MANAGER);
                    triManager.CreateTrigger(new CTriggerMotionStop(Time.time, fTime, enemy.iUnitID));
                    triManager.CreateTrigger(new CTriggerMove(Time.time, fTime, enemy.iUnitID, enemy.Move.m_Position, enemy.Move.m_Position));
                    triManager.CreateTrigger(new CTriggerAddStunStar(Time.time, 0.0f, enemy.iUnitID, "Prefabs/FX/FX_Star", fTime, string.Empty, 1f));

                    if (enemy.UnitType != CUnit.e_UnitType.user && CSingleton<CClient>.Instance.GameMode.GetMapType() != stMapInfo.e_Type.pvp)
                    {
                        // After fTime, monsters outside PVP walk again; every other unit returns
                        // to idle.
                        triManager.CreateTrigger(new CTriggerAnimStateChange(Time.time + fTime, 0.0f, enemy.iUnitID, CAnimatorController.e_State.Walk, true));
                    }
                    else // 현재 pvp 조이스틱 타입이 아니므로 강제해준다.
                    {
                        triManager.CreateTrigger(new CTriggerAnimStateChange(Time.time + fTime, 0.0f, enemy.iUnitID, CAnimatorController.e_State.Idle, true));
                    }
                    //
                }
                break;

            // Freeze: a blue outline, no motion and animation speed 0 for fTime, then the shader
            // is restored.
            case stMonsterSkill.e_Option.freeze:
                {
                    // freeze 상태로 바꾸기
                    CTriggerManager triManager = (CTriggerManager)Manager(EManagerID.MI_TRIGGER_MANAGER);

                    triManager.CreateTrigger(new CTriggerChangeShaderColor(Time.time, fTime, enemy.iUnitID, enemy.iModelShaderLayer, "m4story/outline", "_Color", Color.white, "_OutlineColor", Color.blue));
                    triManager.CreateTrigger(new CTriggerRestoreShader(Time.time + fTime, 0.0f, enemy.iUnitID, enemy.iModelShaderLayer));
                    triManager.CreateTrigger(new CTriggerMotionStop(Time.time, fTime, enemy.iUnitID));
                    triManager.CreateTrigger(new CTriggerMove(Time.time, fTime, enemy.iUnitID, enemy.Move.m_Position, enemy.Move.m_Position));
                    triManager.CreateTrigger(new CTriggerAnimSpeed(Time.time, fTime, enemy.iUnitID, 0.0f));
                }
                break;

            // Electric shock goes through the same steps as stun.
            case stMonsterSkill.e_Option.electricShock:
                {
                    // 스킬이 1~2명 타격을 하니 들어왔을 때 트리거로 조정

                    // electricShock 상태로 바꾸기
                    if (enemy.UnitType == CUnit.e_UnitType.user)
                    {
                        enemy.CancelAttack();
                        enemy.PlayState(CAnimatorController.e_State.Lose, 0, 0);
                    }
                    else
                    {
                        enemy.SetAnimState(CAnimatorController.e_State.mon_groggy, true, false);
                    }
                    //

                    CTriggerManager triManager = (CTriggerManager)Manager(EManagerID.MI_TRIGGER_MANAGER);
                    triManager.CreateTrigger(new CTriggerMotionStop(Time.time, fTime, enemy.iUnitID));
                    triManager.CreateTrigger(new CTriggerMove(Time.time, fTime, enemy.iUnitID, enemy.Move.m_Position, enemy.Move.m_Position));
                    triManager.CreateTrigger(new CTriggerAddStunStar(Time.time, 0.0f, enemy.iUnitID, "Prefabs/FX/FX_Star", fTime, string.Empty, 1f));

                    if (enemy.UnitType != CUnit.e_UnitType.user && CSingleton<CClient>.Instance.GameMode.GetMapType() != stMapInfo.e_Type.pvp)
                    {
                        triManager.CreateTrigger(new CTriggerAnimStateChange(Time.time + fTime, 0.0f, enemy.iUnitID, CAnimatorController.e_State.Walk, true));
                    }
                    else // 현재 pvp 조이스틱 타입이 아니므로 강제해준다.
                    {
                        triManager.CreateTrigger(new CTriggerAnimStateChange(Time.time + fTime, 0.0f, enemy.iUnitID, CAnimatorController.e_State.Idle, true));
                    }
                    //
                }
                break;

            case stMonsterSkill.e_Option.slow:
                {
                    CTriggerManager triManager = (CTriggerManager)Manager(EManagerID.MI_TRIGGER_MANAGER);

                    triManager.CreateTrigger(new CTriggerChangeShaderColor(Time.time, fTime, enemy.iUnitID, enemy.iModelShaderLayer, "m4story/outline", "_Color", Color.white, "_OutlineColor", Color.blue));
                    triManager.CreateTrigger(new CTriggerRestoreShader(Time.time + fTime, 0.0f, enemy.iUnitID, enemy.iModelShaderLayer));
                    // Slow: a blue outline and the animation speed set to fOptionValue for fTime,
                    // plus a slow label above the hit point.
                    triManager.CreateTrigger(new CTriggerAnimSpeed(Time.time, fTime, enemy.iUnitID, fOptionValue));

                    Vector3 ctHitPoint = hitPoint;
                    ctHitPoint.z = ctHitPoint.z - 1;
                    ctHitPoint.y = ctHitPoint.y + 0.5f; // 윗머리 쯤에 폰트 UI 배치


                    CUIManager uiManager = (CUIManager)Manager(EManagerID.MI_UI_MANAGER);
                    uiManager.Add3DText("Prefabs/UI/UISprite_txt_set", ctHitPoint, "slow", false);
                }
                break;

            case stMonsterSkill.e_Option.dotDamage:
                {
                    // dotDamage 상태로 바꾸기
                    CTriggerManager triManager = (CTriggerManager)Manager(EManagerID.MI_TRIGGER_MANAGER);

                    // Damage over time is a CTriggerDamage lasting 5 s from now, with fTime passed
                    // as its last argument.
                    triManager.CreateTrigger(new CTriggerDamage(Time.time, 5f, nAttacker, enemy.iUnitID, fTime));
                }
                break;

            // Chaos: the unit keeps moving, with a skull effect and stopped motion for fTime. A
            // non-user walks if it has a walk speed and otherwise idles. A PVP user gets no
            // movement at all.
            case stMonsterSkill.e_Option.chaos:
                {
                    //

                    bool allowNavMeshAgent = true;

                    CMonsterInfo.e_WalkState v_WalkState = CMonsterInfo.e_WalkState.walk;

                    if (enemy.UnitType == CUnit.e_UnitType.user)
                    {
                        //
                        if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
                        {
                        }
                        else
                        {
                            enemy.SetAnimState(CAnimatorController.e_State.Walk, false, false);
                        }
                        //
                    }
                    else
                    {
                        if (enemy.ExcelInfo.fWalkSpeed == 0f)
                        {
                            allowNavMeshAgent = false;
                        }

                        // The walk state is saved so the trigger at the end of fTime can restore
                        // it.
                        v_WalkState = enemy.MonsterInfo.m_eWalkState;

                        if (allowNavMeshAgent)
                        {
                            enemy.MonsterInfo.m_eWalkState = CMonsterInfo.e_WalkState.walk;
                            enemy.Walk(true);
                        }
                        else
                        {
                            enemy.Idle(true);
                        }
                    }
                    
                    CTriggerManager triManager = (CTriggerManager)Manager(EManagerID.MI_TRIGGER_MANAGER);
                    triManager.CreateTrigger(new CTriggerMotionStop(Time.time, fTime, enemy.iUnitID));
                    triManager.CreateTrigger(new CTriggerAddStunStar(Time.time, 0.0f, enemy.iUnitID, "Prefabs/FX/FX_Skull", fTime, string.Empty, 0.6f));

                    //
                    if (enemy.UnitType == CUnit.e_UnitType.user && CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
                    {
                    }
                    else
                    {
                        triManager.CreateTrigger(new CTriggerAnimStateChange(Time.time + fTime, 0.0f, enemy.iUnitID, CAnimatorController.e_State.Walk, true));

                        // With the agent allowed, it is turned off for fTime, and the unit walks
                        // back and forth along x around its position, facing each leg, before its
                        // rotation, agent and walk state are restored. For fTime 4 it moves to +1
                        // in 1 s, across to -1 in 2 s, and back home in 1 s.
                        if (allowNavMeshAgent)
                        {
                            triManager.CreateTrigger(new CTriggerNavMeshAgentEnable(Time.time, 0.0f, enemy.iUnitID, false));
                            triManager.CreateTrigger(new CTriggerNavMeshAgentEnable(Time.time + fTime, 0.0f, enemy.iUnitID, true));
                            triManager.CreateTrigger(new CTriggerChangeWalkState(Time.time + fTime, 0.0f, enemy.iUnitID, v_WalkState));

                            triManager.CreateTrigger(new CTriggerRotation(Time.time, 0.0f, enemy.iUnitID,
                                CDefine.GetRotation2D(enemy.Move.m_Position, enemy.Move.m_Position + new Vector3(fTime / 4, enemy.Move.m_Position.y, 0))));

                            triManager.CreateTrigger(new CTriggerMove(Time.time, fTime / 4, enemy.iUnitID,
                                enemy.Move.m_Position, enemy.Move.m_Position + new Vector3(fTime / 4, enemy.Move.m_Position.y, 0)));

                            //

                            triManager.CreateTrigger(new CTriggerRotation(Time.time + fTime / 4, 0.0f, enemy.iUnitID,
                                CDefine.GetRotation2D(enemy.Move.m_Position + new Vector3(fTime / 4, enemy.Move.m_Position.y, 0), enemy.Move.m_Position + new Vector3(-fTime / 4, enemy.Move.m_Position.y, 0))));

                            triManager.CreateTrigger(new CTriggerMove(Time.time + fTime / 4, fTime / 2, enemy.iUnitID,
                                enemy.Move.m_Position + new Vector3(fTime / 4, enemy.Move.m_Position.y, 0), enemy.Move.m_Position + new Vector3(-fTime / 4, enemy.Move.m_Position.y, 0)));

                            //

                            triManager.CreateTrigger(new CTriggerRotation(Time.time + fTime / 4 + fTime / 2, 0.0f, enemy.iUnitID,
                                CDefine.GetRotation2D(enemy.Move.m_Position + new Vector3(-fTime / 4, enemy.Move.m_Position.y, 0), enemy.Move.m_Position)));

                            triManager.CreateTrigger(new CTriggerMove(Time.time + fTime / 4 + fTime / 2, fTime / 4, enemy.iUnitID,
                                enemy.Move.m_Position + new Vector3(-fTime / 4, enemy.Move.m_Position.y, 0), enemy.Move.m_Position));

                            triManager.CreateTrigger(new CTriggerRotation(Time.time + fTime, 0.0f, enemy.iUnitID, enemy.Move.CurRotEuler));
                        }
                    }
                    //
                }
                break;

            // Restraint: the unit idles and is held in place for fTime, takes skill damage over
            // that time, and a tentacle effect is shown on it.
            case stMonsterSkill.e_Option.restraint:
                {
                    //restraint 상태로 바꾸기
                    if (enemy.UnitType == CUnit.e_UnitType.user)
                    {
                        enemy.SetAnimState(CAnimatorController.e_State.Idle, false, false);
                    }
                    else
                    {
                        enemy.Idle(true);
                    }
                    //

                    CTriggerManager triManager = (CTriggerManager)Manager(EManagerID.MI_TRIGGER_MANAGER);
                    triManager.CreateTrigger(new CTriggerMotionStop(Time.time, fTime, enemy.iUnitID));
                    triManager.CreateTrigger(new CTriggerMove(Time.time, fTime, enemy.iUnitID, enemy.Move.m_Position, enemy.Move.m_Position));
                    triManager.CreateTrigger(new CTriggerSkillDamage(Time.time, fTime, nAttacker, enemy.iUnitID, skillCardID));

                    CUIManager uiManager = (CUIManager)Manager(EManagerID.MI_UI_MANAGER);
                    uiManager.AddTentacle("Prefabs/FX/FX_Tentacle", enemy, fTime);
                }
                break;
        }
    }

    /// <summary>
    /// Returns the units around hitPoint, nearest first, that targetInfo may attack and that lie in
    /// front of targetInfo, excluding ignorTargetInfo. Returns null when there is no target or
    /// visual, or when the skill range is 0 or less.
    /// </summary>
    public List<CUnit> GetSkillSubTarget(CUnit targetInfo, CUnit ignorTargetInfo, Vector3 hitPoint, stSkillInfo skill)
    {
        if (targetInfo == null || targetInfo.Visual == null || skill._S_fRange <= 0.0f)
        {
            return null;
        }

        Dictionary<int, float> dicDistance = new Dictionary<int, float>();
        List<CUnit> subTarget = new List<CUnit>();
        //
        float maxDistanceSquare = skill._S_fRange * skill._S_fRange;

        foreach (CUnit info in m_listUser)
        {
            if (info != ignorTargetInfo)
            {
                if (AttackAble(targetInfo, info, true) == true)
                {
                    // A positive dot product with the forward of targetInfo's model keeps only
                    // units in front of it.
                    if (Vector3.Dot(targetInfo.Visual.cGameObj.transform.forward,
                        info.Move.m_Position - targetInfo.Move.m_Position) > 0.0f)
                    {
                        Vector3 distance = info.Move.m_Position - hitPoint;
                        float realDistance1 = distance.sqrMagnitude;


                        // Squared distances are compared with the squared range: range 5 admits
                        // units under 25 squared units from the hit point.
                        if (realDistance1 < maxDistanceSquare)
                        {
                            dicDistance.Add(info.iUnitID, realDistance1);

                            subTarget.Add(info);
                        }
                    }
                }
            }
        }

        // Sorts nearest first by the squared distances stored per unit ID; unit IDs are unique, so
        // the dictionary never sees the same key twice.
        subTarget.Sort((CUnit left, CUnit right) =>
        {
            int nResult;
            if ((dicDistance[left.iUnitID] - dicDistance[right.iUnitID]) > 0.0f)
            {
                nResult = 1;
            }
            else
            {
                nResult = -1;
            }
            return nResult;
        });

        return subTarget;
    }

    /// <summary>
    /// Shows the main target mark on target and arrows on the nearest secondary targets around it,
    /// as seen from attacker, and hides both marks on every other unit. A null attacker or target
    /// hides all marks.
    /// </summary>
    public void ResetTargetMark(CUnit attacker, CUnit target, stSkillInfo skill)
    {
        if (attacker == null || target == null)
        {
            ResetTargetMark();
            return;
        }

        //

        List<CUnit> subTarget = GetSkillSubTarget(attacker, target, target.Move.m_Position, skill);

        Dictionary<int, CUnit> dicTarget = new Dictionary<int, CUnit>();

        if (subTarget != null)
        {
            // With more than one arrow, the count is arrows minus one, since the main target takes
            // one; otherwise every unit in range counts. It is then capped at the number found: 3
            // arrows with 5 in range marks the 2 nearest.
            int nTargetCount = skill._S_iArrowCount > 1 ?
                skill._S_iArrowCount - 1 // 외형상 메인 타겟 그림을 제외하고 하나 갯수를 더 뺴버려야 한다.
                : subTarget.Count;

            if (nTargetCount > subTarget.Count) nTargetCount = subTarget.Count;

            for (int i = 0; i < nTargetCount; i++)
            {
                dicTarget.Add(subTarget[i].iUnitID, subTarget[i]);
            }

            subTarget.Clear();
            subTarget = null;
        }
        //

        foreach (CUnit info in m_listUser)
        {
            if (info == target)
            {
                // activeInHierarchy is checked first, so SetActive is called only when the state
                // actually changes.
                if (info.TargetMark != null && info.TargetMark.activeInHierarchy == false)
                {
                    info.TargetMark.SetActive(true);
                }

                if (info.TargetArrow != null && info.TargetArrow.activeInHierarchy == true)
                {
                    info.TargetArrow.SetActive(false);
                }

            }
            else if (dicTarget.ContainsKey(info.iUnitID))
            {
                if (info.TargetMark != null && info.TargetMark.activeInHierarchy == true)
                {
                    info.TargetMark.SetActive(false);
                }

                if (info.TargetArrow != null && info.TargetArrow.activeInHierarchy == false)
                {
                    info.TargetArrow.SetActive(true);
                }
            }
            else
            {
                if (info.TargetMark != null && info.TargetMark.activeInHierarchy == true)
                {
                    info.TargetMark.SetActive(false);
                }

                if (info.TargetArrow != null && info.TargetArrow.activeInHierarchy == true)
                {
                    info.TargetArrow.SetActive(false);
                }
            }
        }

        dicTarget.Clear();
        dicTarget = null;
    }

    /// <summary>
    /// Hides every unit's target mark and arrow.
    /// </summary>
    public void ResetTargetMark()
    {
        foreach (CUnit info in m_listUser)
        {
            if (info.TargetMark != null)
            {
                info.TargetMark.SetActive(false);
            }

            if (info.TargetArrow != null)
            {
                info.TargetArrow.SetActive(false);
            }
        }
    }

    //
    public CUnit HitTest(CUnit attacker, Ray ray, ref float fDistance, bool hasArrowSpeed)
    {
        // fDistance is passed by reference through each unit's test, so each test sees the value
        // left by the earlier ones, and the last unit reporting a hit is returned. hasArrowSpeed
        // turns on movement prediction, using each unit's fCurSpeedAverage.
        CUnit enemy = null;

        foreach (CUnit info in m_listUser)
        {
            if (HitTest(attacker, info, ray, (hasArrowSpeed ? info.fCurSpeedAverage : 0), ref fDistance))
            {
                enemy = info;
            }
        }

        return enemy;
    }

    /// <summary>
    /// Raycasts against info. When fArrowSpeed is non-zero it first predicts where info will be
    /// when the shot reaches its path and moves the ray instead of the unit.
    /// </summary>
    private bool HitTest(CUnit attacker, CUnit info, Ray ray, float fArrowSpeed, ref float fDistance)
    {
        if (AttackAble(attacker, info, true) == true)
        {
            // With no speed, a plain raycast against the unit's current collider is used.
            if (fArrowSpeed == 0)
                return info.Raycast(ray, ref fDistance);

            Vector2 v2TargetPos = new Vector2(info.Move.m_Position.x, info.Move.m_Position.z);

            Vector2 v2TargetRay = new Vector2(ray.origin.x, ray.origin.z) - v2TargetPos;
            // When v2MoveSpeed is unit length, this leaves the part of the origin-to-target offset
            // that is perpendicular to the target's motion.
            v2TargetRay = Vector2.Dot(v2TargetRay, info.v2MoveSpeed) * info.v2MoveSpeed - v2TargetRay; // 타겟을 화살 진행방향 법선으로 놓고 수직투영한 화살진행 위치 벡터

            Vector2 v2TargetDir = new Vector2(ray.direction.x, ray.direction.z);

            // A ray at right angles to that offset is parallel to the target's path, so a plain
            // raycast is used.
            if (Vector2.Dot(v2TargetRay, v2TargetDir) == 0)
                return info.Raycast(ray, ref fDistance);

            float fCalcTargetRayMagnitude = v2TargetRay.magnitude;
            v2TargetRay = v2TargetRay / fCalcTargetRayMagnitude; // 정규화

            // The perpendicular distance divided by the cosine between the ray and that offset is
            // how far the ray travels to cross the target's path: 3 units at 60 degrees gives 6.
            // That distance goes to attacker.GetArrowTime, and a result of 0 or less falls back to
            // a plain raycast.
            fCalcTargetRayMagnitude = attacker.GetArrowTime(fCalcTargetRayMagnitude / Vector2.Dot(v2TargetRay, v2TargetDir.normalized));

            if (fCalcTargetRayMagnitude <= 0)
                return info.Raycast(ray, ref fDistance);

            // 화살에 대한 오차
            v2TargetPos = v2TargetPos + fCalcTargetRayMagnitude * fArrowSpeed * info.v2MoveSpeed;

            // The target is moved along v2MoveSpeed by that result × fArrowSpeed, keeping its
            // current height.
            Vector3 v3TargetPos = new Vector3(v2TargetPos.x, info.Move.m_Position.y, v2TargetPos.y);

            if (CSingleton<CClient>.Instance.GameMode.GetMapType() != stMapInfo.e_Type.pvp)
            {
                // Outside PVP the predicted point is snapped to the NavMesh height; with no
                // NavMesh within 100 units the test counts as a miss.
                if (!NavMesh.SamplePosition(v3TargetPos, out CDefine.NAVMESH_HIT, 100, -1))
                {
                    return false;
                }

                v3TargetPos.y = CDefine.NAVMESH_HIT.position.y;
            }

            // The ray origin is shifted by current position minus predicted position, so
            // raycasting against the current collider tests the predicted one: a target at x 0
            // predicted at x 2 moves the ray by -2 on x.
            ray.origin += info.Move.m_Position - v3TargetPos;

            return info.Raycast(ray, ref fDistance);
        }

        return false;
    }
    //

    public int GetUserCount()
    {
        // Counts every unit in the list, monsters and objects included, not just users.
        return m_listUser.Count;
    }

    /// <summary>
    /// Gives direct access to the internal list, so changes callers make to it change this
    /// manager's units; the setter replaces the list outright.
    /// </summary>
    public List<CUnit> UserList
    {
        get
        {
            return m_listUser;
        }
        set
        {
            m_listUser = value;
        }
    }

    /// <summary>
    /// Set once the game's units are created; CSimulationManager resets it after setup.
    /// </summary>
    public bool m_bCreateComplete;
}
