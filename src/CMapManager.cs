/*
 * Loads one stage's scripted map data and runs it during play. The stage's map XML supplies
 * conditions, actions and spawn ("regen") groups, and a shared wave table is loaded after it; both
 * are read from streaming assets or as decrypted bundle files, and the game main manager is told
 * when loading is done. Each frame, Update drives the PvP background scroll when the map type is
 * pvp. It also evaluates the conditions of the current step, whose met conditions fire their
 * linked actions. Other parts of the game query the shared spawn, wave, kill, remove, gather and
 * kill-point tables, and GotoNextStep rebuilds the set of active conditions for the next step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Linq;

public class CMapManager : CManager
{
    /// <summary>
    /// A group of background renderers that scrolls across a PvP map and fades between opaque and
    /// transparent. UpdatePVPMap owns one instance per background root object; it calls FadeObject
    /// when the object crosses a threshold and calls UpdateFade every frame.
    /// </summary>
    private class CPvPBackObject
    {
        /// <summary>
        /// Serves both as the fade length in seconds and as the ceiling of currentFadeAlpha, so
        /// dividing the counter by it in UpdateFade yields an opacity between 0 and 1.
        /// </summary>
        private const float FADE_TIME = 0.5f;
        public GameObject oBackPvPMap;
        public Renderer[] renderers;
        public float currentFadeAlpha;
        public bool isFadeOut;
        /// <summary>
        /// Maps each material name to the shader it had at construction, so a full fade-in can put
        /// the original shader back in place of the fade shader. When several materials share a
        /// name, the first one found wins.
        /// </summary>
        private Dictionary<string, string> dicOriginMaterialShader = new Dictionary<string, string>();

        public CPvPBackObject(GameObject oParent)
        {
            List<Renderer> lstBase = new List<Renderer>();

            oBackPvPMap = oParent;
            // An object starts idle and fully opaque: the counter sits at its top and the fade
            // direction is "rising", so UpdateFade returns at once until FadeObject changes it.
            isFadeOut = true;
            currentFadeAlpha = FADE_TIME;
            // Passing true also collects renderers on inactive children. Mesh and skinned mesh
            // renderers are gathered in two passes and merged into one array.
            renderers = oBackPvPMap.GetComponentsInChildren<MeshRenderer>(true);
            lstBase = renderers.ToList();
            renderers = oBackPvPMap.GetComponentsInChildren<SkinnedMeshRenderer>(true);
            lstBase.AddRange(renderers.ToList());
            renderers = lstBase.ToArray();
            dicOriginMaterialShader.Clear();
            for (int i = 0; i < renderers.Length; ++i)
            {
                if (renderers[i] != null)
                {
                    for (int j = 0; j < renderers[i].materials.Length; ++j)
                    {
                        if (dicOriginMaterialShader.ContainsKey(renderers[i].materials[j].name) == false)
                        {
                            dicOriginMaterialShader.Add(renderers[i].materials[j].name, renderers[i].materials[j].shader.name);
                        }
                    }
                }
            }
        }

        public void FadeObject(bool isFadeIn)
        {
            // A repeated request for the direction already in effect does nothing, so calling this
            // every frame does not restart a running fade.
            if (isFadeOut == isFadeIn)
            {
                return;
            }

            // Fading in restarts from fully transparent (counter 0) and climbs, while fading out
            // restarts from fully opaque (counter at FADE_TIME) and falls.
            currentFadeAlpha = isFadeIn ? 0.0f : FADE_TIME;
            isFadeOut = isFadeIn;
        }

        /// <summary>
        /// Moves the counter by the frame time toward the end picked by FadeObject, clamps it, and
        /// pushes the resulting alpha into every material's _Color. Once the counter rests at its
        /// end, the method returns before touching any material.
        /// </summary>
        public void UpdateFade()
        {
            if (isFadeOut)
            {
                if (currentFadeAlpha >= FADE_TIME)
                {
                    return;
                }

                // Clamping keeps a long frame from overshooting, so full opacity lands exactly on
                // FADE_TIME and the equality test below can restore the shaders.
                currentFadeAlpha += Time.deltaTime;
                if (currentFadeAlpha > FADE_TIME)
                {
                    currentFadeAlpha = FADE_TIME;
                }
            }
            else
            {
                if (currentFadeAlpha <= 0.0f)
                {
                    return;
                }

                currentFadeAlpha -= Time.deltaTime;
                if (currentFadeAlpha < 0.0f)
                {
                    currentFadeAlpha = 0.0f;
                }
            }

            // Worked example: with the counter at 0.25, fAlpha is 0.25 / 0.5 = 0.5, so each
            // material gets the fade shader and half alpha.
            float fAlpha = currentFadeAlpha / FADE_TIME;
            for (int i = 0; i < renderers.Length; ++i)
            {
                if (renderers[i] != null)
                {
                    for (int j = 0; j < renderers[i].materials.Length; ++j)
                    {
                        // Only at full opacity is the recorded original shader loaded back; any
                        // partial alpha uses the fade shader from ResourceSwitcher so the _Color
                        // alpha can show. The lookup assumes the material name was recorded in the
                        // constructor.
                        if (fAlpha == 1.0f)
                        {
                            renderers[i].materials[j].shader = (Shader)ResourceSwitcher.Load(dicOriginMaterialShader[renderers[i].materials[j].name], typeof(Shader));
                        }
                        else
                        {
                            renderers[i].materials[j].shader = (Shader)ResourceSwitcher.Load("ixledex/unlit/fade", typeof(Shader));
                        }

                        // Materials without a _Color property keep their color; only their shader
                        // is swapped.
                        if (renderers[i].materials[j].HasProperty("_Color"))
                        {
                            Color origin = renderers[i].materials[j].GetColor("_Color");
                            origin.a = fAlpha;
                            renderers[i].materials[j].SetColor("_Color", origin);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Upper bound on the running preload count in LoadPreMonster; the wave preload only checks it
    /// on entry.
    /// </summary>
    private const int LOAD_MAX_COUNT = 10;
    /// <summary>
    /// Joined with the XML file name to form the decryption key when the map and wave files are
    /// read from the asset bundle path.
    /// </summary>
    private const string ASSET_KEY_PREFIX = "ASSET_KEY_PLACEHOLDER";

    public Dictionary<int, CMapAction> MapActions { get { return m_dicActions; } }
    public Dictionary<int, stWaveInfo> WaveInfo { get { return m_dicWaveInfo; } }
    public stMapInfo MapInfo { get { return m_MapInfo; } }
    public Terrain Terrain { get { return m_oTerrain; } }

    /// <summary>
    /// Background objects found on the first pvp Update; each entry is scrolled and faded by
    /// UpdatePVPMap.
    /// </summary>
    private List<CPvPBackObject> m_lstPvPBack = new List<CPvPBackObject>();
    /// <summary>
    /// Makes the search for background objects and the camera setup in Update run once.
    /// </summary>
    private bool m_InitBackObj = false;
    /// <summary>
    /// Default spawn entry returned by GetMapRegen when no entry matches.
    /// </summary>
    private stMapRegen m_Result = new stMapRegen();
    /// <summary>
    /// All conditions from the map file, keyed by row index. FirstCondition and the and/or check in
    /// UpdateMapCondition read their mbIgnore flag as "already met".
    /// </summary>
    private Dictionary<int, CMapCondition> m_dicMapCondition = new Dictionary<int, CMapCondition>();
    private Dictionary<int, CMapAction> m_dicActions = new Dictionary<int, CMapAction>();
    /// <summary>
    /// Spawn groups keyed by the raw index string of each group's head row. Later rows of a group
    /// are chained on in LoadMapInfo.
    /// </summary>
    private Dictionary<string, List<stMapRegen>> m_dicReges = new Dictionary<string, List<stMapRegen>>();
    private Dictionary<int, stWaveInfo> m_dicWaveInfo = new Dictionary<int, stWaveInfo>();
    /// <summary>
    /// Per-team totals for the four counters below. In each getter, team id 0 means the sum over
    /// all teams.
    /// </summary>
    private Dictionary<int, int> m_dicMonsterKillCount = new Dictionary<int, int>();
    private Dictionary<int, int> m_dicMonsterRemoveCount = new Dictionary<int, int>();
    private Dictionary<int, int> m_dicItemGatherCount = new Dictionary<int, int>();
    private Dictionary<int, int> m_dicKillPointCount = new Dictionary<int, int>();

    private stMapInfo m_MapInfo;
    private Terrain m_oTerrain;
    private List<CMapCondition> m_lstCurrentControl = new List<CMapCondition>();     // 동시에 돌아갈 수 잇는 컨디션

    /// <summary>
    /// Step counter advanced by GotoNextStep; -1 before the first step, so the first call selects
    /// step 0.
    /// </summary>
    private int m_iStepIndex = -1;

    public CMapManager(CManager.EManagerID eID, float fLoadOrder) : base(eID, fLoadOrder)
    {
    }

    public override void OnDestroy()
    {
    }

    /// <summary>
    /// Caches the scene's Terrain component for SampleHeight. If no object named "Terrain" exists,
    /// the field stays null and SampleHeight returns 0.
    /// </summary>
    public override void Init()
    {
        GameObject tempObject = GameObject.Find("Terrain");
        if (tempObject != null)
        {
            m_oTerrain = (Terrain)tempObject.GetComponent(typeof(Terrain));
        }
    }

    /// <summary>
    /// Resolves the current stage's map info, parses the map XML and then the wave table, and
    /// finally reports completion to the game main manager. Both files follow the same path: from
    /// streaming assets in Resources mode, otherwise from a decrypted copy under the bundle path.
    /// </summary>
    public override void LoadFromFile()
    {
        CControl pMapControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);
        CMapControl oMapControl = (CMapControl)pMapControl;

        m_MapInfo = oMapControl.GetMapInfo(CSingleton<CClient>.Instance.GameMode.m_nStageID);
        // An unknown stage id is only logged. Loading continues with the default map info and its
        // file name.
        if (m_MapInfo.i_MapIdx == 0)
        {
            CDefine.DebugLog("Error iSelectMap: " + CSingleton<CClient>.Instance.GameMode.m_nStageID);
        }

        {
            // 맵 데이터
            string filename = m_MapInfo.szMapFile + ".xml";
            XmlDocument doc = new XmlDocument();
            var path = ResourceSwitcher.StreamingAssetFilePath + filename;
            // In Resources mode the XML is read from streaming assets. Otherwise the file is read from
            // the update path under its bundle name and decrypted with a key built from the prefix
            // and file name.
            if (ResourceSwitcher.Mode == ResourceSwitcher.eMode.eResources)
            {
                Stream stream = CDefine.LoadStreamingAsset(path);
                doc.Load(stream);
            }
            else
            {
                path = ResourceSwitcher.LocalAssetBundlePath + ResourceSwitcher.GetXmlUpdateInfo(filename).completeName;
                Stream reader = new MemoryStream(CEncryptor.DecryptToByte(path, ASSET_KEY_PREFIX + Path.GetFileName(filename)));
                doc.Load(reader);
            }

            // Fills the condition, action and spawn dictionaries; later lookups depend on this
            // having run before play starts.
            LoadMapInfo(doc);
        }
        {
            // 웨이브 데이터
            string filename = "Map/wave_table.xml";
            XmlDocument doc = new XmlDocument();
            var path = ResourceSwitcher.StreamingAssetFilePath + filename;
            if (ResourceSwitcher.Mode == ResourceSwitcher.eMode.eResources)
            {
                Stream stream = CDefine.LoadStreamingAsset(path);
                doc.Load(stream);
            }
            else
            {
                path = ResourceSwitcher.LocalAssetBundlePath + ResourceSwitcher.GetXmlUpdateInfo(filename).completeName;
                Stream reader = new MemoryStream(CEncryptor.DecryptToByte(path, ASSET_KEY_PREFIX + Path.GetFileName(filename)));
                doc.Load(reader);
            }

            // Clears the active condition list and resets the step counter so that the first
            // GotoNextStep after loading starts again at step 0.
            m_lstCurrentControl.Clear();
            m_iStepIndex = -1;
            LoadWaveTable(doc);
        }

        // Tells the game main manager that this manager has finished loading.
        CGameMain pGMainControl = (CGameMain)(CManager)Manager(CManager.EManagerID.MI_GAME_MAIN);
        pGMainControl.AddManagerLoadComplete();
    }

    /// <summary>
    /// Walks the root's child sections "condition", "action" and "regen", each holding rows whose
    /// attributes describe one entry; other section names are ignored. Numeric attributes go
    /// through int, byte or float Parse, so a malformed value throws a FormatException and stops
    /// loading.
    /// </summary>
    void LoadMapInfo(XmlDocument doc)
    {
        XmlElement xeRoot = doc.DocumentElement;
        XmlNodeList nlChildInfos = xeRoot.ChildNodes;

        for (int i = 0; i < nlChildInfos.Count; i++)
        {
            string sName = nlChildInfos[i].Name;

            switch (sName)
            {
                case "condition":
                    {
                        XmlNodeList cols = nlChildInfos[i].ChildNodes;
                        XmlAttributeCollection attrs = null;
                        string sKey = string.Empty;

                        for (int j = 0; j < cols.Count; j++)
                        {
                            attrs = cols[j].Attributes;

                            sKey = "index";
                            // A row without an index, or with an empty one, is skipped entirely.
                            if (attrs[sKey] == null || attrs[sKey].Value == string.Empty)
                            {
                                continue;
                            }

                            int iIndex = 0;
                            int iStep = 0;
                            byte eType = 0;
                            float fTimer = 0.0f;    // 시간
                            List<int> lstValue = null; // 대상
                            int iValueCount = 0;   // 마리수
                            string sPlace = string.Empty; // 위치
                            bool bExist = false;    // 유무
                            int iItem = 0;  // 아이템
                            int iCount = 0; // 개수
                            int iAction = 0;
                            string sProgress = string.Empty;

                            // Numbered attributes are read from 1 upward until the first missing
                            // or empty one; for example, 대상1 and 대상2 set with 대상3 absent gives two
                            // targets. If 대상1 is absent, lstValue stays null.
                            byte byCount = 1;
                            {
                                sKey = "대상" + byCount;
                                if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                                {
                                    lstValue = new List<int>();
                                    while (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                                    {
                                        lstValue.Add(int.Parse(attrs[sKey].Value));
                                        sKey = "대상" + (++byCount);
                                    }
                                }
                            }

                            sKey = "index";
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                iIndex = int.Parse(attrs[sKey].Value);
                            }

                            sKey = "step";
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                iStep = int.Parse(attrs[sKey].Value);
                            }

                            sKey = "condition";
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                eType = byte.Parse(attrs[sKey].Value);
                            }

                            sKey = "시간";
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                fTimer = float.Parse(attrs[sKey].Value);
                            }

                            sKey = "마리수";
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                iValueCount = int.Parse(attrs[sKey].Value);
                            }

                            sKey = "위치_리젠포인트";
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                sPlace = attrs[sKey].Value;
                            }

                            sKey = "유무";
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                // Only the value 1 means true; any other number gives false.
                                bExist = byte.Parse(attrs[sKey].Value) == 1 ? true : false;
                            }

                            sKey = "아이템";
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                iItem = int.Parse(attrs[sKey].Value);
                            }

                            sKey = "개수";
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                iCount = int.Parse(attrs[sKey].Value);
                            }

                            sKey = "액션";
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                iAction = int.Parse(attrs[sKey].Value);
                            }

                            sKey = "Progress";
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                sProgress = attrs[sKey].Value;
                            }

                            CMapCondition newMapCondition = null;
                            // The condition attribute picks the subclass. A type with no case here
                            // leaves newMapCondition null, and the row is dropped.
                            CMapCondition.e_Condition eCondition = (CMapCondition.e_Condition)eType;
                            switch (eCondition)
                            {
                                case CMapCondition.e_Condition.none:
                                    newMapCondition = new CMapConNone();
                                    break;

                                case CMapCondition.e_Condition.destroy:
                                    newMapCondition = new CMapConDestroy(lstValue, iValueCount);
                                    break;

                                case CMapCondition.e_Condition.survival:
                                    newMapCondition = new CMapConSurvival(lstValue, iValueCount);
                                    break;

                                case CMapCondition.e_Condition.time:
                                    newMapCondition = new CMapConTime(fTimer);
                                    break;

                                case CMapCondition.e_Condition.place:
                                    newMapCondition = new CMapConPlace(lstValue, sPlace, bExist);
                                    break;

                                case CMapCondition.e_Condition.gatherItem:
                                    newMapCondition = new CMapConGatherItem(iItem, iCount);
                                    break;
                                case CMapCondition.e_Condition.actionComplete:
                                    newMapCondition = new CMapConActionComplete(iAction);
                                    break;

                                case CMapCondition.e_Condition.remove:
                                    newMapCondition = new CMapConRemove(lstValue, iValueCount);
                                    break;
                            }

                            if (newMapCondition == null)
                            {
                                continue;
                            }

                            // A duplicate index keeps the condition stored first. The later
                            // condition is still configured below but is never stored.
                            if (m_dicMapCondition.ContainsKey(iIndex) == false)
                            {
                                m_dicMapCondition.Add(iIndex, newMapCondition);
                            }

                            // Step receives the row index and StepCondition the step attribute;
                            // GotoNextStep activates a condition when StepCondition is 0 or equals
                            // the current step.
                            newMapCondition.Step = iIndex;
                            newMapCondition.StepCondition = iStep;
                            newMapCondition.mstrExp = sProgress;

                            byCount = 1;
                            // action1, action2, ... list the action indexes this condition fires
                            // when met.
                            sKey = "action" + byCount;
                            while (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                newMapCondition.mlstNextScript.Add(int.Parse(attrs[sKey].Value));
                                sKey = "action" + (++byCount);
                            }

                            byCount = 1;
                            // first_condi1, first_condi2, ... list the conditions that must
                            // already be met before this one is evaluated (see FirstCondition).
                            // The list is only created when at least one exists, so null means no
                            // prerequisites.
                            sKey = "first_condi" + byCount;
                            while (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                newMapCondition.FirstConditionIndexes = new List<int>();
                                while (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                                {
                                    newMapCondition.FirstConditionIndexes.Add(int.Parse(attrs[sKey].Value));
                                    sKey = "first_condi" + (++byCount);
                                }
                            }
                        }
                    }
                    break;

                case "action":
                    {
                        XmlNodeList cols = nlChildInfos[i].ChildNodes;
                        XmlAttributeCollection attrs = null;
                        string sKey = string.Empty;
                        for (int j = 0; j < cols.Count; j++)
                        {
                            attrs = cols[j].Attributes;

                            sKey = "index";
                            if (attrs[sKey] == null || attrs[sKey].Value == string.Empty)
                            {
                                continue;
                            }

                            int iIndex = 0;
                            byte eAction = 0;
                            // Unlike the condition section, the target, skill and place lists
                            // always exist here, possibly empty.
                            List<int> lstValue = new List<int>();
                            List<int> lstSkills = new List<int>();
                            List<string> lstPlaces = new List<string>();
                            stMapRegen.e_RegenType eType = stMapRegen.e_RegenType.reSpawn; // 타입
                            float fRegenDelayTime = 0.0f;    // 리젠선딜레이
                            float fRegenTime = 0.0f;    // 리젠시간
                            string sText = null;
                            int iWave = 0;
                            CMapAction.e_AndOr eAndOr = CMapAction.e_AndOr.and;

                            sKey = "index";
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                iIndex = int.Parse(attrs[sKey].Value);
                            }

                            sKey = "Text";
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                sText = attrs[sKey].Value;
                            }

                            sKey = "action";
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                eAction = byte.Parse(attrs[sKey].Value);
                            }

                            sKey = "리젠타입";
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                eType = (stMapRegen.e_RegenType)byte.Parse(attrs[sKey].Value);
                            }

                            sKey = "리젠선딜레이";
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                fRegenDelayTime = float.Parse(attrs[sKey].Value);
                            }

                            sKey = "리젠시간";
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                fRegenTime = float.Parse(attrs[sKey].Value);
                            }

                            sKey = "wave";
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                iWave = int.Parse(attrs[sKey].Value);
                            }

                            sKey = "and_or";
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                eAndOr = (CMapAction.e_AndOr)byte.Parse(attrs[sKey].Value);
                            }

                            // 대상N, 스킬N and 위치N are each read as consecutive numbered attributes
                            // until the first missing or empty one.
                            byte byCount = 1;
                            {
                                sKey = "대상" + byCount;
                                while (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                                {
                                    lstValue.Add(int.Parse(attrs[sKey].Value));
                                    sKey = "대상" + (++byCount);
                                }
                            }

                            byCount = 1;
                            {
                                sKey = "스킬" + byCount;
                                while (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                                {
                                    lstSkills.Add(int.Parse(attrs[sKey].Value));
                                    sKey = "스킬" + (++byCount);
                                }
                            }

                            byCount = 1;
                            {
                                sKey = "위치" + byCount;
                                while (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                                {
                                    lstPlaces.Add(attrs[sKey].Value);
                                    sKey = "위치" + (++byCount);
                                }
                            }

                            // The action attribute selects the subclass. Several subclasses reuse
                            // the spawn delay and spawn time attributes as general time values, as
                            // EditTime, FadeUI, ResetCam and ShakeCamera show.
                            CMapAction.e_Action eActionType = (CMapAction.e_Action)eAction;
                            CMapAction pMapAction = null;
                            switch (eActionType)
                            {
                                case CMapAction.e_Action.win:
                                    CMapActWin actWInit = new CMapActWin();
                                    pMapAction = actWInit;
                                    break;

                                case CMapAction.e_Action.lose:
                                    CMapActLose actLoseInit = new CMapActLose();
                                    pMapAction = actLoseInit;
                                    break;

                                case CMapAction.e_Action.createMonster:
                                    CMapActCreateMonster actCreateMonsterInit = new CMapActCreateMonster(lstValue, lstPlaces, eType, fRegenDelayTime, fRegenTime);
                                    pMapAction = actCreateMonsterInit;
                                    break;

                                case CMapAction.e_Action.destroyMonster:
                                    CMapActDestroyMonster actDestroyMonsterInit = new CMapActDestroyMonster(lstValue);
                                    pMapAction = actDestroyMonsterInit;
                                    break;

                                case CMapAction.e_Action.waveInvoke:
                                    CMapActWaveInvoke actWaveInit = new CMapActWaveInvoke(iWave);
                                    pMapAction = actWaveInit;
                                    break;

                                case CMapAction.e_Action.waveStop:
                                    CMapActWaveStop actStopWaveInit = new CMapActWaveStop(iWave);
                                    pMapAction = actStopWaveInit;
                                    break;

                                case CMapAction.e_Action.skillMonster:
                                    CMapActSkillMonster actSkillInit = new CMapActSkillMonster(lstValue, lstSkills);
                                    pMapAction = actSkillInit;
                                    break;

                                case CMapAction.e_Action.pvpResult:
                                    CMapActPVPResult actResultInit = new CMapActPVPResult();
                                    pMapAction = actResultInit;
                                    break;

                                case CMapAction.e_Action.MissionText:
                                    CMapActMissionText actMissionTextInit = new CMapActMissionText(sText);
                                    pMapAction = actMissionTextInit;
                                    break;

                                case CMapAction.e_Action.EditTime:
                                    CMapActEditTime actEditTimeInit = new CMapActEditTime(lstValue, fRegenDelayTime, fRegenTime);
                                    pMapAction = actEditTimeInit;
                                    break;

                                case CMapAction.e_Action.PauseTimer:
                                    CMapActPauseTimer actPauseTimerInit = new CMapActPauseTimer(lstValue);
                                    pMapAction = actPauseTimerInit;
                                    break;

                                case CMapAction.e_Action.ContinueTimer:
                                    CMapActContinueTimer actContinueTimerInit = new CMapActContinueTimer(lstValue);
                                    pMapAction = actContinueTimerInit;
                                    break;

                                case CMapAction.e_Action.PlayStepMessage:
                                    CMapActPlayStepMessage actPlayStepMessageInit = new CMapActPlayStepMessage(sText);
                                    pMapAction = actPlayStepMessageInit;
                                    break;

                                case CMapAction.e_Action.PauseAllMonster:
                                    CMapActPauseAllMonster actPauseAllMonsterInit = new CMapActPauseAllMonster();
                                    pMapAction = actPauseAllMonsterInit;
                                    break;

                                case CMapAction.e_Action.ContinueAllMonster:
                                    CMapActContinueAllMonster actContinueAllMonsterInit = new CMapActContinueAllMonster();
                                    pMapAction = actContinueAllMonsterInit;
                                    break;

                                case CMapAction.e_Action.GotoNextStep:
                                    CMapActGotoNextStep actGotoNextStepInit = new CMapActGotoNextStep();
                                    pMapAction = actGotoNextStepInit;
                                    break;

                                case CMapAction.e_Action.Tutorial:
                                    // These types read 대상 values by position: Tutorial, ActiveUI,
                                    // FadeUI and ActiveInput need 대상1 and 대상2, and ReStartAct and
                                    // ShakeCamera need 대상1. A missing value throws
                                    // ArgumentOutOfRangeException.
                                    CMapActTutorial actTutorialInit = new CMapActTutorial(lstValue[0], lstValue[1]);
                                    pMapAction = actTutorialInit;
                                    break;

                                case CMapAction.e_Action.ActiveUI:
                                    // For the flag arguments, a 대상 value of 1 means true and any
                                    // other value false.
                                    CMapActActiveUI actActiveUIInit = new CMapActActiveUI(sText, (lstValue[0] == 1 ? true : false), (lstValue[1] == 1 ? true : false));
                                    pMapAction = actActiveUIInit;
                                    break;

                                case CMapAction.e_Action.FadeUI:
                                    CMapActFadeUI actFadeUIInit = new CMapActFadeUI(sText, fRegenDelayTime, (lstValue[0] == 1 ? true : false), (lstValue[1] == 1 ? true : false));
                                    pMapAction = actFadeUIInit;
                                    break;

                                case CMapAction.e_Action.ReStartAct:
                                    CMapActReStartAct actReStartActInit = new CMapActReStartAct(lstValue[0]);
                                    pMapAction = actReStartActInit;
                                    break;

                                case CMapAction.e_Action.ResetCam:
                                    CMapActResetCam actResetCamInit = new CMapActResetCam(fRegenTime, fRegenDelayTime);
                                    pMapAction = actResetCamInit;
                                    break;

                                case CMapAction.e_Action.ActiveInput:
                                    CMapActActiveInput actActiveInputInit = new CMapActActiveInput((lstValue[0] == 1 ? true : false), (CInput.e_InputType)lstValue[1]);
                                    pMapAction = actActiveInputInit;
                                    break;
                                case CMapAction.e_Action.StepComplete:
                                    CMapActStepComplete actStepCompleteInit = new CMapActStepComplete();
                                    pMapAction = actStepCompleteInit;
                                    break;

                                case CMapAction.e_Action.ShakeCamera:
                                    CMapActShakeCamera actShakeCameraInit = new CMapActShakeCamera(lstValue[0], fRegenTime);
                                    pMapAction = actShakeCameraInit;
                                    break;

                                case CMapAction.e_Action.PlaySound:
                                    CMapActPlaySound actPlaySoundInit = new CMapActPlaySound(sText);
                                    pMapAction = actPlaySoundInit;
                                    break;
                                default:
                                    break;
                            }

                            // Unknown action types leave pMapAction null and the row is dropped.
                            if (pMapAction != null)
                            {
                                // AddMapAction keeps the first action stored for an index; for a
                                // duplicate, the And/Or mode and Belong list below are set on an
                                // object that is never stored.
                                AddMapAction(iIndex, pMapAction);
                                pMapAction.AndOr = eAndOr;

                                byCount = 1;
                                {
                                    // condition1, condition2, ... list the conditions this action
                                    // belongs to; UpdateMapCondition combines their met state with
                                    // the And/Or mode when there are two or more.
                                    sKey = "condition" + byCount;
                                    while (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                                    {
                                        pMapAction.Belong.Add(int.Parse(attrs[sKey].Value));
                                        sKey = "condition" + (++byCount);
                                    }
                                }
                            }
                        }
                    }
                    break;

                case "regen":
                    {
                        XmlNodeList cols = nlChildInfos[i].ChildNodes;
                        XmlAttributeCollection attrs = null;
                        string sKey = string.Empty;
                        // Collects every spawn row first. The loops after the row loop then split
                        // them into group heads and chained rows.
                        List<stMapRegen> lstRegen = new List<stMapRegen>();

                        for (int j = 0; j < cols.Count; j++)
                        {
                            attrs = cols[j].Attributes;

                            sKey = "index";
                            if (attrs[sKey] == null || attrs[sKey].Value == string.Empty)
                            {
                                continue;
                            }

                            stMapRegen newRegen = new stMapRegen();

                            sKey = "index";     // index
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                newRegen.iIndex = attrs[sKey].Value;
                            }

                            sKey = "child";     // child
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                newRegen.iParentIndex = attrs[sKey].Value;
                            }

                            sKey = "이동AI";     // 이동AI
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                newRegen.eMoveAI = (stMapRegen.e_MoveAI)byte.Parse(attrs[sKey].Value);
                            }

                            sKey = "pos_x";     // pos_x
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                newRegen.vecPosition.x = float.Parse(attrs[sKey].Value);
                            }

                            sKey = "pos_z";     // pos_z
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                newRegen.vecPosition.z = float.Parse(attrs[sKey].Value);
                            }

                            sKey = "pos_y";     // pos_y
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                newRegen.vecPosition.y = float.Parse(attrs[sKey].Value);
                            }

                            sKey = "범위";     // 범위
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                newRegen.fMeterArea = float.Parse(attrs[sKey].Value);
                            }

                            sKey = "배회범위m";     // 배회범위m
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                newRegen.fMeterRandom = float.Parse(attrs[sKey].Value);
                            }

                            sKey = "path_action";   // path_action
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                newRegen.eActionType = (stMapRegen.e_PathAction)byte.Parse(attrs[sKey].Value);
                            }

                            sKey = "p_action_time";     // p_action_time
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                newRegen.fActionTime = float.Parse(attrs[sKey].Value);
                            }

                            sKey = "path이동AI";    // path이동AI
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                newRegen.eTraceAI = (stMapRegen.e_MoveAI)byte.Parse(attrs[sKey].Value);
                            }

                            sKey = "re_target"; // re_target
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                newRegen.sReRegenIndex = attrs[sKey].Value;
                            }

                            sKey = "skill_index";   // skill_index
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                newRegen.iMonsterSkillIndex = int.Parse(attrs[sKey].Value);
                            }

                            sKey = "rotation_x";    // rotation_x
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                newRegen.vecRotation.x = float.Parse(attrs[sKey].Value);
                            }

                            sKey = "rotation_y";    // rotation_y
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                newRegen.vecRotation.y = float.Parse(attrs[sKey].Value);
                            }

                            sKey = "rotation_z";    // rotation_z
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                newRegen.vecRotation.z = float.Parse(attrs[sKey].Value);
                            }

                            sKey = "regen_effect";  // regen_effect
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                newRegen.sRegenEffectName = attrs[sKey].Value;
                            }

                            // Rows whose index starts with 'w' are flagged as wave spawns. The
                            // random pickers below skip keys containing "w", and chaining only
                            // joins rows with the same wave flag. The index is non-empty here
                            // because empty ones were skipped above.
                            if (newRegen.iIndex[0] == 'w')     // 웨이브는 컨트롤하지 않음
                            {
                                newRegen.bWave = true;
                            }

                            lstRegen.Add(newRegen);
                        }

                        // First pass: each row whose numeric index is below 1000 (integer division
                        // by 1000 gives 0 or less), or that has a non-zero parent, becomes the
                        // head of its own group keyed by its index string. Heads are removed from
                        // lstRegen, so only chained rows remain. Dictionary.Add throws if two head
                        // rows share an index string.
                        int i2 = 0;
                        while (i2 < lstRegen.Count)
                        {
                            int iRealIndex = CDefine.ParseIntRemoveW(lstRegen[i2].iIndex);
                            int iParentIndex = CDefine.ParseIntRemoveW(lstRegen[i2].iParentIndex);
                            if (iRealIndex / 1000 <= 0 || iParentIndex != 0)
                            {
                                List<stMapRegen> lstValue = new List<stMapRegen>();
                                lstValue.Add(lstRegen[i2]);
                                m_dicReges.Add(lstRegen[i2].iIndex, lstValue);
                                lstRegen.RemoveAt(i2);
                            }
                            else
                            {
                                i2++;
                            }
                        }

                        // Second pass, in file order: each remaining row without a parent is
                        // appended to every group whose head names it as parent, or whose current
                        // last row's number is exactly one less and shares its wave flag. Example:
                        // head "3" with child "1001" takes row "1001", then row "1002" follows it,
                        // giving [3, 1001, 1002].
                        for (int i3 = 0; i3 < lstRegen.Count; i3++)
                        {
                            int iParentIndex = CDefine.ParseIntRemoveW(lstRegen[i3].iParentIndex);

                            if (iParentIndex == 0)     // 포털이 아닐때만
                            {
                                foreach (string key in m_dicReges.Keys)
                                {
                                    bool bInsert = false;
                                    List<stMapRegen> lstValue = m_dicReges[key];

                                    // The head's parent is compared as a string, so the row index
                                    // must match the child attribute text exactly.
                                    if (lstValue[0].iParentIndex == lstRegen[i3].iIndex) // 부모만 있는 있을 경우
                                    {
                                        bInsert = true;
                                    }

                                    int iRealIndex1 = CDefine.ParseIntRemoveW(lstValue[lstValue.Count - 1].iIndex);
                                    int iRealIndex2 = CDefine.ParseIntRemoveW(lstRegen[i3].iIndex);
                                    if (iRealIndex1 == iRealIndex2 - 1)
                                    {
                                        if (lstValue[lstValue.Count - 1].bWave == lstRegen[i3].bWave)
                                        {
                                            bInsert = true;
                                        }
                                    }

                                    // The loop does not stop after a match, so one row can join
                                    // several groups.
                                    if (bInsert == true)
                                    {
                                        lstValue.Add(lstRegen[i3]);
                                    }
                                }
                            }
                        }
                    }
                    break;
            }

        }

        // The parsed document is emptied once its data has been copied into the dictionaries.
        doc.RemoveAll();
        doc = null;
    }


    /// <summary>
    /// Reads the shared wave table rows into m_dicWaveInfo keyed by wave_index. Rows without a
    /// wave_index are skipped. Each wave carries a placement mode, a per-repeat monster count, a
    /// spawn delay, a removal mode, a repeat count and lists of spawn keys and monster ids.
    /// </summary>
    void LoadWaveTable(XmlDocument doc)
    {
        XmlElement xeRoot = doc.DocumentElement;
        XmlNodeList nlChildInfos = xeRoot.ChildNodes;

        for (int i = 0; i < nlChildInfos.Count; i++)
        {
            string sName = nlChildInfos[i].Name;

            switch (sName)
            {
                case "wave":
                    {
                        XmlNodeList cols = nlChildInfos[i].ChildNodes;
                        XmlAttributeCollection attrs = null;
                        string sKey = string.Empty;

                        for (int j = 0; j < cols.Count; j++)
                        {
                            attrs = cols[j].Attributes;

                            sKey = "wave_index";
                            if (attrs[sKey] == null || attrs[sKey].Value == string.Empty)
                            {
                                continue;
                            }

                            stWaveInfo waveInfo = new stWaveInfo();
                            waveInfo.lstRegenKeys = new List<string>();
                            waveInfo.lstMID = new List<int>();

                            sKey = "wave_index";    // wave_index
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                waveInfo.iIndex = int.Parse(attrs[sKey].Value);
                            }

                            sKey = "random_place";  // random_place
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                waveInfo.eRandomPlace = (stWaveInfo.e_RandomPlace)byte.Parse(attrs[sKey].Value);
                            }
                            sKey = "count";   // count
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                waveInfo.byCount = byte.Parse(attrs[sKey].Value);
                            }

                            sKey = "regen_delay";   // regen_delay
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                waveInfo.fRegenDelay = float.Parse(attrs[sKey].Value);
                            }

                            sKey = "remove_mon";    // remove_mon
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                waveInfo.eRemoveMonster = (stWaveInfo.e_RemoveMonster)byte.Parse(attrs[sKey].Value);
                            }

                            sKey = "wave_count";    // wave_count
                            if (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                            {
                                waveInfo.wWaveCount = ushort.Parse(attrs[sKey].Value);
                            }

                            // regen_1, regen_2, ... and mon1, mon2, ... are read until the first
                            // missing or empty attribute, so a gap in numbering ends the list.
                            byte byCount = 1;
                            {
                                sKey = "regen_" + byCount;
                                while (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                                {
                                    waveInfo.lstRegenKeys.Add(attrs[sKey].Value);
                                    sKey = "regen_" + (++byCount);
                                }
                            }

                            byCount = 1;
                            {
                                sKey = "mon" + byCount;
                                while (attrs[sKey] != null && attrs[sKey].Value != string.Empty)
                                {
                                    waveInfo.lstMID.Add(int.Parse(attrs[sKey].Value));
                                    sKey = "mon" + (++byCount);
                                }
                            }

                            // On a duplicate wave index, the first row is kept and the later one
                            // is only logged.
                            if (m_dicWaveInfo.ContainsKey(waveInfo.iIndex) == false)
                            {
                                m_dicWaveInfo.Add(waveInfo.iIndex, waveInfo);
                            }
                            else
                            {
                                CDefine.DebugLog("m_dicWaveInfo 중복:" + waveInfo.iIndex);
                            }
                        }
                    }
                    break;

                default:
                    break;
            }

        }

        doc.RemoveAll();
        doc = null;
    }

    /// <summary>
    /// Preloads the visual models that the loaded actions will spawn. It appends each preloaded
    /// card index to lstMID and bumps iCount, and records visited waves in lstPreMapKey. Entries
    /// whose model fails to preload are skipped without counting. The caller's list and counter are
    /// shared with the wave helpers, so the limit spans all of them.
    /// </summary>
    public void LoadPreMonster(ref List<int> lstMID, ref List<int> lstPreMapKey, ref int iCount)
    {
        GameObject modelParent = GameObject.Find("ModelPlayer");
        CCardControl oCardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
        CVisualManager pVisualManager = (CVisualManager)(CManager)Manager(CManager.EManagerID.MI_START_INIT);
        CMapAction pMapAction = null;

        foreach (int key in m_dicActions.Keys)
        {
            pMapAction = m_dicActions[key];

            if (pMapAction == null)
            {
                continue;
            }

            if (pMapAction.Type == CMapAction.e_Action.createMonster)
            {
                CMapActCreateMonster actMonster = (CMapActCreateMonster)pMapAction;

                for (int i = 0; i < actMonster.GetCards.Count; ++i)
                {
                    stCardInfo pCardInfo = oCardControl.GetCardInfo(actMonster.GetCards[i]);
                    CVisual pVisual = pVisualManager.PreLoadVisual(pCardInfo.strModelNo, modelParent, true);
                    if (pVisual == null)
                    {
                        continue;
                    }
                    lstMID.Add(pCardInfo.nIndex);
                    iCount = iCount + 1;
                    // The whole scan ends once the counter exceeds LOAD_MAX_COUNT, that is, when
                    // it reaches 11.
                    if (LOAD_MAX_COUNT < iCount)
                    {
                        return;
                    }
                }
            }
            else if (pMapAction.Type == CMapAction.e_Action.waveInvoke)
            {
                CMapActWaveInvoke actWave = (CMapActWaveInvoke)pMapAction;
                // The wave path only checks the limit on entry, so one wave can push the counter
                // past it.
                LoadPreWaveMonster(ref lstMID, ref lstPreMapKey, actWave.nKey, ref iCount);
            }
        }
    }

    /// <summary>
    /// Preloads the monsters one wave could spawn. It does nothing if the limit is already passed,
    /// if the wave was handled before, or if it is unknown or has index 0.
    /// </summary>
    void LoadPreWaveMonster(ref List<int> lstMID, ref List<int> lstPreMapKey, int key, ref int iCount)
    {
        int iWaveKey = key;
        if (LOAD_MAX_COUNT < iCount)
        {
            return;
        }

        if (lstPreMapKey.Exists(t => iWaveKey == t))
        {
            return;
        }
        // The key is recorded before the existence check, so an unknown wave is also remembered
        // and not looked up again.
        lstPreMapKey.Add(iWaveKey);

        if (m_dicWaveInfo.ContainsKey(iWaveKey) == false)
        {
            return;
        }

        stWaveInfo pWaveInfo = m_dicWaveInfo[iWaveKey];
        if (pWaveInfo.iIndex == 0)
        {
            return;
        }

        GameObject modelParent = GameObject.Find("ModelPlayer");
        CCardControl oCardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
        CVisualManager pVisualManager = (CVisualManager)(CManager)Manager(CManager.EManagerID.MI_START_INIT);
        ushort wWaveCount = pWaveInfo.wWaveCount;
        // The number of repeats to preload is the wave's own count in keep mode, and 1 in the
        // remove and dieAll modes. A result of 0 becomes 2.
        switch (pWaveInfo.eRemoveMonster)
        {
            case stWaveInfo.e_RemoveMonster.keep:
                wWaveCount = pWaveInfo.wWaveCount;
                break;

            case stWaveInfo.e_RemoveMonster.remove:
                wWaveCount = 1;
                break;

            case stWaveInfo.e_RemoveMonster.dieAll:
                wWaveCount = 1;
                break;
        }
        if (wWaveCount == 0)
        {
            wWaveCount = 2;
        }

        for (ushort j = 0; j < wWaveCount; j++)
        {
            int iMID = 0;
            // For each repeat, byCount monsters are picked. Locked and random_place take lstMID[k]
            // and fall back to lstMID[0] past the end of the list. Example: byCount 3, ids [7, 8],
            // keep with count 0 gives 2 repeats of 7, 8, 7, so six preloads. An empty id list
            // throws here.
            for (byte k = 0; k < pWaveInfo.byCount; k++)
            {
                switch (pWaveInfo.eRandomPlace)
                {
                    case stWaveInfo.e_RandomPlace.locked:
                        {
                            if (pWaveInfo.lstMID.Count <= k)
                            {
                                iMID = pWaveInfo.lstMID[0];
                            }
                            else
                            {
                                iMID = pWaveInfo.lstMID[k];
                            }
                        }
                        break;

                    case stWaveInfo.e_RandomPlace.random:
                        {
                            // In random mode, the index into the monster id list comes from
                            // CRandomTable.
                            iMID = pWaveInfo.lstMID[CSingleton<CRandomTable>.Instance.GetRandom(5, 0, pWaveInfo.lstMID.Count)];
                        }
                        break;

                    case stWaveInfo.e_RandomPlace.random_place:
                        {
                            if (pWaveInfo.lstMID.Count <= k)
                            {
                                iMID = pWaveInfo.lstMID[0];
                            }
                            else
                            {
                                iMID = pWaveInfo.lstMID[k];
                            }
                        }
                        break;
                }

                // The counter is not checked inside these loops, so a wave adds all its picks even
                // after the limit is passed.
                stCardInfo pCardInfo = oCardControl.GetCardInfo(iMID);
                CVisual pVisual = pVisualManager.PreLoadVisual(pCardInfo.strModelNo, modelParent, true);
                if (pVisual == null)
                {
                    continue;
                }
                lstMID.Add(pCardInfo.nIndex);
                iCount = iCount + 1;
            }
        }
    }

    /// <summary>
    /// Follows the skills of every monster already in lstMID and preloads the waves those skills
    /// can summon. A skill counts if it invokes a wave itself, and so does its child skill; this
    /// covers both active skills and HP-triggered skills.
    /// </summary>
    public void LoadPreSpawnMonster(ref List<int> lstMID, ref List<int> lstPreMapKey, ref int iCount)
    {
        CCardControl oCardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
        List<int> _lstMID = new List<int>();

        // The loop is bounded by a snapshot count because LoadPreWaveMonster appends to lstMID
        // during the scan. Since the list only grows at its end, the first entries read below are
        // unchanged, and monsters added by this pass are not scanned in turn.
        for (int i = 0; i < lstMID.Count; ++i)
        {
            _lstMID.Add(lstMID[i]);
        }

        for (int i = 0; i < _lstMID.Count; ++i)
        {
            stCardInfo pCardInfo = oCardControl.GetCardInfo(lstMID[i]);
            if (pCardInfo.nIndex == 0)
            {
                continue;
            }

            // Skill sets are fetched by position from 0 up to 98, stopping at the first with
            // monster index 0.
            for (int j = 0; j < 99; ++j)
            {
                stMonsterSkillSet pMonsterLevelSkill = oCardControl.GetMonsterSkillSet(pCardInfo.nIndex, j);
                if (pMonsterLevelSkill.nMonIndex == 0)
                {
                    break;
                }

                if (pMonsterLevelSkill.listActiveSkill != null)
                {
                    for (int s = 0; s < pMonsterLevelSkill.listActiveSkill.Count; ++s)
                    {
                        for (int k = 0; k < pMonsterLevelSkill.listActiveSkill[s].listActiveSkill.Count; ++k)
                        {
                            stMonsterSkill pMonsterSkill = oCardControl.GetMonsterSkill(pMonsterLevelSkill.listActiveSkill[s].listActiveSkill[k]);
                            if (pMonsterSkill.nSkillIndex == 0)
                            {
                                continue;
                            }

                            if (pMonsterSkill.eType == stMonsterSkill.e_Type.waveInvoke)
                            {
                                for (int l = 0; l < pMonsterSkill.listSummonWaveIndex.Count; ++l)
                                {
                                    LoadPreWaveMonster(ref lstMID, ref lstPreMapKey, pMonsterSkill.listSummonWaveIndex[l], ref iCount);
                                }
                            }

                            // The child of each active skill is checked in the same way; a child
                            // index with no skill ends this entry.
                            pMonsterSkill = oCardControl.GetMonsterSkill(pMonsterSkill.nChildIndex);
                            if (pMonsterSkill.nSkillIndex == 0)
                            {
                                continue;
                            }

                            if (pMonsterSkill.eType == stMonsterSkill.e_Type.waveInvoke)
                            {
                                for (int l = 0; l < pMonsterSkill.listSummonWaveIndex.Count; ++l)
                                {
                                    LoadPreWaveMonster(ref lstMID, ref lstPreMapKey, pMonsterSkill.listSummonWaveIndex[l], ref iCount);
                                }
                            }
                        }
                    }
                }

                // HP-triggered skills are scanned like the active ones, each one followed by its
                // child skill.
                if (pMonsterLevelSkill.listHPSkill != null)
                {
                    for (int t = 0; t < pMonsterLevelSkill.listHPSkill.Count; ++t)
                    {
                        stMonsterSkill pMonsterSkill = oCardControl.GetMonsterSkill(pMonsterLevelSkill.listHPSkill[t].nIndex);
                        if (pMonsterSkill.nSkillIndex == 0)
                        {
                            continue;
                        }

                        if (pMonsterSkill.eType == stMonsterSkill.e_Type.waveInvoke)
                        {
                            for (int l = 0; l < pMonsterSkill.listSummonWaveIndex.Count; ++l)
                            {
                                LoadPreWaveMonster(ref lstMID, ref lstPreMapKey, pMonsterSkill.listSummonWaveIndex[l], ref iCount);
                            }
                        }

                        // HP 이후 스킬 사용
                        pMonsterSkill = oCardControl.GetMonsterSkill(pMonsterSkill.nChildIndex);

                        if (pMonsterSkill.nSkillIndex == 0)
                        {
                            continue;
                        }

                        if (pMonsterSkill.eType == stMonsterSkill.e_Type.waveInvoke)
                        {
                            for (int l = 0; l < pMonsterSkill.listSummonWaveIndex.Count; ++l)
                            {
                                LoadPreWaveMonster(ref lstMID, ref lstPreMapKey, pMonsterSkill.listSummonWaveIndex[l], ref iCount);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs every frame. On pvp maps it performs the one-time background setup and scrolls the
    /// background while the game is not over. In every map type, the event-state logic runs only
    /// when the state singleton's current state equals its changeState.
    /// </summary>
    public override void Update()
    {
        if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
        {
            CGameMain pGMain = (CGameMain)(CManager)Manager(CManager.EManagerID.MI_GAME_MAIN);

            if (m_InitBackObj == false)
            {
                byte byIndex = 0;
                m_InitBackObj = true;

                // Background roots are found by name, "G00" followed by 1, 2, ... ("G001", "G002",
                // ...), stopping at the first missing name; the tenth would be looked up as
                // "G0010".
                while (true)
                {
                    ++byIndex;
                    GameObject oBackPvPMap = GameObject.Find("G" + "00" + byIndex);
                    if (oBackPvPMap != null)
                    {
                        m_lstPvPBack.Add(new CPvPBackObject(oBackPvPMap));
                    }
                    else
                    {
                        break;
                    }
                }

                // Sets the main camera's far clip plane to 300 and switches the camera off and on
                // again right after. The code assumes an object named "Main Camera" with a Camera
                // component exists.
                GameObject oMainCamera = GameObject.Find("Main Camera");
                Camera camera = oMainCamera.GetComponent<Camera>();
                camera.farClipPlane = 300.0f;
                camera.enabled = false;
                camera.enabled = true;
            }

            if (CSingleton<CClient>.Instance.GameMode.m_bIsGameOver == false)
            {
                UpdatePVPMap();
            }
        }

        if (CSingleton<CState>.Instance.curState == CSingleton<CState>.Instance.changeState)
        {
            UpdateEventState();
        }
    }

    /// <summary>
    /// Scrolls every background object left by 30 units per second. An object that reaches x -180
    /// wraps to just behind the rightmost one and fades back in; one between -180 and -160 fades
    /// out first.
    /// </summary>
    void UpdatePVPMap()
    {
        float _vMove = (-30.0f * Time.deltaTime);

        // The rightmost x is measured before this frame's move, and the search starts at 0.
        // Example: objects at 0, 120 and 240 give 240 + 120 = 360, so a wrapped object lands at
        // 359.
        float fMaxX = 0.0f;
        for (int i = 0; i < m_lstPvPBack.Count; ++i)
        {
            CPvPBackObject pPvPBackObject = m_lstPvPBack[i];
            if (fMaxX < pPvPBackObject.oBackPvPMap.transform.position.x)
            {
                fMaxX = pPvPBackObject.oBackPvPMap.transform.position.x;
            }
        }
        fMaxX += 120.0f;

        for (int i = 0; i < m_lstPvPBack.Count; ++i)
        {
            CPvPBackObject pPvPBackObject = m_lstPvPBack[i];
            Vector3 v3Pos = pPvPBackObject.oBackPvPMap.transform.position;
            v3Pos.x += _vMove;
            pPvPBackObject.oBackPvPMap.transform.position = v3Pos;

            // The wrap check comes first, so an object at -180 or below wraps rather than fading
            // out. FadeObject(false) is repeated on each frame inside the band, but it returns
            // early after the first call.
            if (v3Pos.x <= -180.0f)
            {
                v3Pos.x = fMaxX - 1;
                pPvPBackObject.oBackPvPMap.transform.position = v3Pos;
                pPvPBackObject.FadeObject(true);
            }
            else if (v3Pos.x <= -160.0f)
            {
                pPvPBackObject.FadeObject(false);
            }
            pPvPBackObject.UpdateFade();
        }
    }

    /// <summary>
    /// Returns true when the condition has no prerequisites, or when every listed prerequisite that
    /// exists in m_dicMapCondition is already met (mbIgnore set). Unknown indexes and null entries
    /// do not block.
    /// </summary>
    bool FirstCondition(CMapCondition pMapCondition)
    {
        if (pMapCondition.FirstConditionIndexes == null)
        {
            return true;
        }

        CMapCondition temp;
        bool bEvent = true;
        foreach (int index in pMapCondition.FirstConditionIndexes)
        {
            if (m_dicMapCondition.ContainsKey(index))
            {
                temp = m_dicMapCondition[index];

                if (temp == null)
                {
                    continue;
                }

                if (temp.mbIgnore == false)
                {
                    bEvent = false;
                    break;
                }
            }
        }
        return bEvent;
    }

    /// <summary>
    /// Checks each active, not-yet-met condition. When its prerequisites hold and its own test
    /// passes, it is marked met and its linked actions are considered. Then every reserved action
    /// that has started but not finished gets another Action call.
    /// </summary>
    void UpdateMapCondition()
    {
        CGameMain gameMain = (CGameMain)(CManager)Manager(CManager.EManagerID.MI_GAME_MAIN);
        CMapAction pMapAction = null;
        List<CMapCondition> lstTmpCurrentControl = new List<CMapCondition>();

        // The pass iterates a copy, so m_lstCurrentControl can be cleared and refilled, as
        // GotoNextStep does, while this pass is still running.
        foreach (CMapCondition item in m_lstCurrentControl)
        {
            lstTmpCurrentControl.Add(item);
        }

        foreach (CMapCondition condition in lstTmpCurrentControl)
        {
            if (condition == null || condition.mbIgnore)
            {
                continue;
            }

            if (FirstCondition(condition) && condition.Condition(gameMain))
            {
                // Setting mbIgnore marks the condition as met: it is skipped on later frames and
                // counts as satisfied for prerequisites and and/or checks.
                condition.mbIgnore = true;
                condition.ProgressUpdated = true;

                foreach (int i in condition.mlstNextScript)
                {
                    if (m_dicActions.ContainsKey(i))
                    {
                        pMapAction = m_dicActions[i];

                        if (pMapAction != null)
                        {
                            bool bEvent = true;
                            // An action tied to zero or one condition runs as soon as a condition
                            // lists it. With two or more, the And/Or mode decides.
                            if (1 < pMapAction.Belong.Count)
                            {
                                CMapCondition actionConditon = null;
                                switch (pMapAction.AndOr)
                                {
                                    // And: every listed condition that exists must be met.
                                    // Example: Belong [3, 4] with 3 just met and 4 not gives
                                    // bEvent false; the action can still run later when a
                                    // condition listing it is met after 4.
                                    case CMapAction.e_AndOr.and:
                                        {
                                            for (int j = 0; j < pMapAction.Belong.Count; ++j)
                                            {
                                                if (m_dicMapCondition.ContainsKey(pMapAction.Belong[j]))
                                                {
                                                    actionConditon = m_dicMapCondition[pMapAction.Belong[j]];
                                                    if (actionConditon.mbIgnore == false)
                                                    {
                                                        bEvent = false;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        break;

                                    // Or: at least one listed, existing condition must be met.
                                    case CMapAction.e_AndOr.or:
                                        {
                                            bool bCount = false;
                                            for (int j = 0; j < pMapAction.Belong.Count; ++j)
                                            {
                                                if (m_dicMapCondition.ContainsKey(pMapAction.Belong[j]))
                                                {
                                                    actionConditon = m_dicMapCondition[pMapAction.Belong[j]];
                                                    if (actionConditon.mbIgnore)
                                                    {
                                                        bCount = true;
                                                        break;
                                                    }
                                                }
                                            }
                                            bEvent = bCount;
                                        }
                                        break;
                                }
                            }

                            if (bEvent)
                            {
                                switch (pMapAction.Type)
                                {
                                    // A win first starts the replay manager's final shot for the
                                    // winning condition type, unless the client's NoReal flag is
                                    // set; the action itself runs after the switch either way.
                                    case CMapAction.e_Action.win:
                                        if (CSingleton<CClient>.Instance.NoReal == false)
                                        {
                                            CReplayManager p = (CReplayManager)Manager(CManager.EManagerID.MI_REPLAY_MANAGER);
                                            p.StartFinalShoot(condition.mCondition, false);
                                        }

                                        break;

                                    // A lose shows the UI's lose-condition display unless
                                    // SkipLoseCondition is set; the lose action still runs.
                                    case CMapAction.e_Action.lose:
                                        if (CSingleton<CClient>.Instance.SkipLoseCondition == false)
                                        {
                                            CUIManager pUI = (CUIManager)(CManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
                                            pUI.ShowLoseCondition(condition);
                                        }
                                        break;
                                }

                                pMapAction.Action(gameMain);
                            }
                        }
                    }
                }
            }
        }

        // Reserved actions continue every frame they are started and incomplete, whether or not
        // any condition fired this frame.
        foreach (int i in m_dicActions.Keys)    // 스텝 클리어에 무관하게 돌아야함.
        {
            pMapAction = m_dicActions[i];
            if (pMapAction != null && pMapAction.IsReservedAction && pMapAction.IsStart && !pMapAction.IsComplete)
            {
                pMapAction.Action(gameMain);
            }
        }
    }

    /// <summary>
    /// Conditions are evaluated only in the playing state, and in the continue state only for
    /// multi-raid games; every other state does nothing here.
    /// </summary>
    void UpdateEventState()
    {
        switch (CSingleton<CState>.Instance.curState)
        {
            case CState.E_EVENT_STATES.ESTATE_INIT:
                break;

            case CState.E_EVENT_STATES.ESTATE_INTRO:
                break;

            case CState.E_EVENT_STATES.ESTATE_PLAYING:
                UpdateMapCondition();
                break;

            case CState.E_EVENT_STATES.ESTATE_RESULT:
                break;

            case CState.E_EVENT_STATES.ESTATE_CONTINUE:
                if (CSingleton<CClient>.Instance.GameMode.IsMultiRaidGame())
                {
                    UpdateMapCondition();
                }
                break;

            case CState.E_EVENT_STATES.ESTATE_END_GAME:
                break;
        }
    }

    /// <summary>
    /// Adds kills to the owner team's total. If the user's unit and player info exist, its kill and
    /// remove totals are refreshed from all teams combined and the rank and kill-count UI is
    /// updated.
    /// </summary>
    public void AddKillCount(int iOwnerTeamID, int iCount)
    {
        CUnitManager pUnitManager = (CUnitManager)(CManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUIManager pUI = (CUIManager)(CManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        CUnit pUnit = pUnitManager.GetUserUnit();

        if (m_dicMonsterKillCount.ContainsKey(iOwnerTeamID))
        {
            m_dicMonsterKillCount[iOwnerTeamID] += iCount;
        }
        else
        {
            m_dicMonsterKillCount.Add(iOwnerTeamID, iCount);
        }

        // The counter is updated even when no user unit exists; only the player fields and UI are
        // skipped.
        if (pUnit == null || pUnit.PlayerInfo == null)
        {
            return;
        }

        pUnit.PlayerInfo.totalRemoveCount = GetRemoveCount(0);
        pUnit.PlayerInfo.totalKillCount = GetKillCount(0);
        pUI.evt.ResetRankPointUI(pUnit.PlayerInfo.iRankRP, pUnit.PlayerInfo.iRankPoint, pUnit.PlayerInfo.totalKillCount, pUnit.PlayerInfo.totalRemoveCount, pUnit.PlayerInfo.m_iCurKillPoint, true, true);
        pUI.evt.ResetKillCountUI(pUnit.PlayerInfo.totalKillCount, true);
    }
    /// <summary>
    /// Team id 0 returns the sum over all teams; an unknown team gives 0.
    /// </summary>
    public int GetKillCount(int iTeamID)
    {
        if (iTeamID == 0)
        {
            int iCount = 0;
            foreach (int key in m_dicMonsterKillCount.Keys)
            {
                iCount += m_dicMonsterKillCount[key];
            }
            return iCount;
        }
        else
        {
            if (m_dicMonsterKillCount.ContainsKey(iTeamID))
            {
                return m_dicMonsterKillCount[iTeamID];
            }
        }
        return 0;
    }

    /// <summary>
    /// Same flow as AddKillCount for removed monsters, ending with the lost-count UI instead of the
    /// kill-count UI.
    /// </summary>
    public void AddRemoveCount(int iOwnerTeamID, int iCount)
    {
        CUnitManager pUnitManager = (CUnitManager)(CManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUIManager pUI = (CUIManager)(CManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        CUnit pUnit = pUnitManager.GetUserUnit();

        if (m_dicMonsterRemoveCount.ContainsKey(iOwnerTeamID))
        {
            m_dicMonsterRemoveCount[iOwnerTeamID] += iCount;
        }
        else
        {
            m_dicMonsterRemoveCount.Add(iOwnerTeamID, iCount);
        }

        if (pUnit == null || pUnit.PlayerInfo == null)
        {
            return;
        }

        pUnit.PlayerInfo.totalRemoveCount = GetRemoveCount(0);
        pUnit.PlayerInfo.totalKillCount = GetKillCount(0);
        pUI.evt.ResetRankPointUI(pUnit.PlayerInfo.iRankRP, pUnit.PlayerInfo.iRankPoint, pUnit.PlayerInfo.totalKillCount, pUnit.PlayerInfo.totalRemoveCount, pUnit.PlayerInfo.m_iCurKillPoint, true, true);
        pUI.evt.ResetLostCountUI(pUnit.PlayerInfo.totalRemoveCount, true);
    }

    /// <summary>
    /// Team id 0 returns the sum over all teams; an unknown team gives 0.
    /// </summary>
    public int GetRemoveCount(int iTeamID)
    {
        if (iTeamID == 0)
        {
            int iCount = 0;
            foreach (int key in m_dicMonsterRemoveCount.Keys)
            {
                iCount += m_dicMonsterRemoveCount[key];
            }

            return iCount;
        }
        else
        {
            if (m_dicMonsterRemoveCount.ContainsKey(iTeamID))
            {
                return m_dicMonsterRemoveCount[iTeamID];
            }
        }

        return 0;
    }

    /// <summary>
    /// Accumulates gathered items per team, creating the entry on first use.
    /// </summary>
    public void AddGatherCount(int iOwnerTeamID, int iCount)
    {
        if (m_dicItemGatherCount.ContainsKey(iOwnerTeamID) == false)
        {
            m_dicItemGatherCount.Add(iOwnerTeamID, iCount);
        }
        else
        {
            m_dicItemGatherCount[iOwnerTeamID] += iCount;
        }
    }

    /// <summary>
    /// Team id 0 returns the sum over all teams; an unknown team gives 0.
    /// </summary>
    public int GetGatherCount(int iOwnerTeamID)
    {
        if (iOwnerTeamID == 0)
        {
            int iCount = 0;
            foreach (ushort sKey in m_dicItemGatherCount.Keys)
            {
                iCount += m_dicItemGatherCount[sKey];
            }
            return iCount;
        }

        if (m_dicItemGatherCount.ContainsKey(iOwnerTeamID))
        {
            return m_dicItemGatherCount[iOwnerTeamID];
        }

        return 0;
    }

    /// <summary>
    /// Accumulates kill points per team until ClearKillPoint empties the table.
    /// </summary>
    public void AddKillPoint(int iOwnerTeamID, int iRankPoint)
    {
        if (m_dicKillPointCount.ContainsKey(iOwnerTeamID) == false)
        {
            m_dicKillPointCount.Add(iOwnerTeamID, iRankPoint);
        }
        else
        {
            m_dicKillPointCount[iOwnerTeamID] += iRankPoint;
        }
    }

    /// <summary>
    /// Team id 0 returns the sum over all teams; an unknown team gives 0.
    /// </summary>
    public int GetKillPoint(int iOwnerTeamID)
    {
        if (iOwnerTeamID == 0)
        {
            int iTotalKillPoint = 0;
            foreach (int key in m_dicKillPointCount.Keys)
            {
                iTotalKillPoint += m_dicKillPointCount[key];
            }
            return iTotalKillPoint;
        }

        if (m_dicKillPointCount.ContainsKey(iOwnerTeamID))
        {
            return m_dicKillPointCount[iOwnerTeamID];
        }

        return 0;
    }

    public void ClearKillPoint()
    {
        m_dicKillPointCount.Clear();
    }

    /// <summary>
    /// Exact lookup by group key; returns null when the key is missing, with no random choice.
    /// </summary>
    public List<stMapRegen> CheckedGetlstMapRegen(string sIndex)
    {
        if (m_dicReges.ContainsKey(sIndex))
        {
            return m_dicReges[sIndex];
        }

        return null;
    }
    /// <summary>
    /// "0" asks for a random group among keys without "w". For other keys, or when the random pass
    /// finds nothing, an exact lookup follows, and null means no group.
    /// </summary>
    public List<stMapRegen> GetlstMapRegen(string sIndex)
    {
        if (sIndex == "0")
        {
            int iCount = 0;
            foreach (string key in m_dicReges.Keys)
            {
                if (key.Contains("w") == false)
                {
                    ++iCount;
                }
            }
            // With no non-wave keys, the count is 0, Next(0, 0) returns 0 and no key matches, so
            // the code falls through to the lookup of "0".
            int iGetRandom = CDefine.RANDOM.Next(0, iCount);
            int iStack = 0;
            foreach (string key in m_dicReges.Keys)
            {
                if (key.Contains("w") == false) // 웨이브는 랜덤에서 제외
                {
                    if (iStack == iGetRandom)
                    {
                        return m_dicReges[key];
                    }
                    ++iStack;
                }
            }
        }

        if (m_dicReges.ContainsKey(sIndex))
        {
            return m_dicReges[sIndex];
        }
        return null;
    }

    /// <summary>
    /// "0" returns the head row of a random non-wave group. Other values are matched against every
    /// row's index in every group. m_Result is returned when nothing matches.
    /// </summary>
    public stMapRegen GetMapRegen(string regenIndex)
    {
        if (regenIndex == "0")
        {
            int iCount = 0;
            foreach (string key in m_dicReges.Keys)
            {
                if (key.Contains("w") == false)
                {
                    ++iCount;
                }
            }
            int iGetRandom = CDefine.RANDOM.Next(0, iCount);
            int iStack = 0;
            foreach (string key in m_dicReges.Keys)
            {
                if (key.Contains("w") == false) // 웨이브는 랜덤에서 제외
                {
                    // If the randomly chosen group is empty, the random pass ends without a result
                    // and the search by index "0" runs instead.
                    if (iStack == iGetRandom && 0 < m_dicReges[key].Count)
                    {
                        return m_dicReges[key][0];
                    }
                    ++iStack;
                }
            }
        }

        foreach (string key in m_dicReges.Keys)
        {
            foreach (stMapRegen regen in m_dicReges[key])
            {
                if (regen.iIndex == regenIndex)
                {
                    return regen;
                }
            }
        }
        return m_Result;
    }

    /// <summary>
    /// Picks a random non-wave group whose key parses to a number below 100 and returns that
    /// number, or -1 when there is none. Example: keys "1", "2", "150" and "w3" leave two
    /// candidates, and Next(2) chooses between them.
    /// </summary>
    public int TakePvPPath()
    {
        int iRealKey = 0;
        foreach (string key in m_dicReges.Keys)
        {
            if (key.Contains("w") == false)
            {
                if (int.Parse(key) < 100)
                {
                    ++iRealKey;
                }
            }
        }

        if (iRealKey > 0)
        {
            int iGetRandom = CDefine.RANDOM.Next(iRealKey);
            iRealKey = 0;

            foreach (string key in m_dicReges.Keys)
            {
                if (key.Contains("w") == false) // 웨이브는 랜덤에서 제외
                {
                    if (int.Parse(key) < 100)
                    {
                        // If the chosen group is empty, the method returns -1 rather than trying
                        // another group.
                        if (iRealKey == iGetRandom && 0 < m_dicReges[key].Count)
                        {
                            return int.Parse(key);
                        }
                        ++iRealKey;
                    }
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the index of the first row of the first group in dictionary enumeration order,
    /// skipping empty groups, or string.Empty when there are no rows.
    /// </summary>
    public string GetFirstRegen()
    {
        foreach (string key in m_dicReges.Keys)
        {
            foreach (stMapRegen regen in m_dicReges[key])
            {
                return regen.iIndex;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Freezes missiles, triggers and units; the game clock is paused only when bPauseTime is true.
    /// bSkillActivation is passed through to the unit manager.
    /// </summary>
    public void PauseAllMonster(bool bPauseTime, bool bSkillActivation = true)
    {
        CMissileManager pMissileManager = (CMissileManager)(CManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
        CTriggerManager pTriggerManager = (CTriggerManager)(CManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
        CUnitManager pUnitManager = (CUnitManager)(CManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        if (bPauseTime)
        {
            CGameMain pGameManager = (CGameMain)(CManager)Manager(CManager.EManagerID.MI_GAME_MAIN);
            pGameManager.PauseGameTime();
        }

        pMissileManager.ActivateAllMissile(false);
        pTriggerManager.ActivateAllTrigger(false);
        pUnitManager.ActivateAllUnit(false, bSkillActivation);
    }

    /// <summary>
    /// Reactivates missiles, triggers and units and always resumes the game clock, even if the
    /// matching pause left it running.
    /// </summary>
    public void ContinueAllMonster(bool bSkillActivation = true)
    {
        CMissileManager pMissileManager = (CMissileManager)(CManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
        CTriggerManager pTriggerManager = (CTriggerManager)(CManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
        CUnitManager pUnitManager = (CUnitManager)(CManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CGameMain pGameManager = (CGameMain)(CManager)Manager(CManager.EManagerID.MI_GAME_MAIN);

        pMissileManager.ActivateAllMissile(true);
        pTriggerManager.ActivateAllTrigger(true);
        pUnitManager.ActivateAllUnit(true, bSkillActivation);
        pGameManager.ContinueGameTime();
    }

    /// <summary>
    /// Marks every waveInvoke action that uses the given wave key as complete; other action types
    /// and other waves are untouched.
    /// </summary>
    public void WaveStop(int iWave)
    {
        foreach (int key in m_dicActions.Keys)
        {
            if (m_dicActions[key].Type != CMapAction.e_Action.waveInvoke)
            {
                continue;
            }

            CMapActWaveInvoke act = (CMapActWaveInvoke)m_dicActions[key];
            if (act == null)
            {
                continue;
            }
            if (act.nKey != iWave)
            {
                continue;
            }

            act.IsComplete = true;
        }
    }

    /// <summary>
    /// Reports the completion flag of the action with this index, or false when there is none.
    /// </summary>
    public bool ActionComplete(int iStep)
    {
        if (m_dicActions.ContainsKey(iStep))
        {
            return m_dicActions[iStep].IsComplete;
        }

        return false;
    }

    /// <summary>
    /// Returns the active conditions that have progress text, so only conditions with a Progress
    /// attribute appear.
    /// </summary>
    public List<CMapCondition> GetProgress()
    {
        List<CMapCondition> lstMapCondition = new List<CMapCondition>();

        foreach (CMapCondition mapCondition in m_lstCurrentControl)
        {
            if (mapCondition != null && !string.IsNullOrEmpty(mapCondition.mstrExp))
            {
                lstMapCondition.Add(mapCondition);
            }
        }

        return lstMapCondition;
    }

    public CMapCondition GetMapCondition(int iStep)
    {
        if (m_dicMapCondition.ContainsKey(iStep))
        {
            return m_dicMapCondition[iStep];
        }

        return null;
    }

    public CMapAction GetMapAction(int iAction)
    {
        if (m_dicActions.ContainsKey(iAction))
        {
            return m_dicActions[iAction];
        }

        return null;
    }

    /// <summary>
    /// Stores the action under the index and sets its Cardinal to that index. The first action
    /// stored for an index stays, and later ones are rejected with false.
    /// </summary>
    public bool AddMapAction(int iIndex, CMapAction transferCtrl)
    {
        if (!m_dicActions.ContainsKey(iIndex))
        {
            transferCtrl.Cardinal = iIndex;
            m_dicActions.Add(iIndex, transferCtrl);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Terrain.SampleHeight is relative to the terrain's own position, so the terrain's y is added
    /// to give a world height. Example: terrain at y -5 sampling 12 returns 7. Without a terrain,
    /// the result is 0.
    /// </summary>
    public float SampleHeight(Vector3 vecPos)
    {
        if (m_oTerrain == null)
        {
            return 0;
        }

        return m_oTerrain.transform.position.y + m_oTerrain.SampleHeight(vecPos);
    }

    /// <summary>
    /// Advances the step and rebuilds the active list from conditions for every step (StepCondition
    /// 0) plus those for the new step, then resets the step UI.
    /// </summary>
    public void GotoNextStep()
    {
        CUIManager uiManager = (CUIManager)(CManager)Manager(CManager.EManagerID.MI_UI_MANAGER);

        m_lstCurrentControl.Clear();
        m_iStepIndex++;
        foreach(int key in m_dicMapCondition.Keys)
        {
			if (m_dicMapCondition[key] != null)
			{
            	if (m_dicMapCondition[key].StepCondition == 0 || m_dicMapCondition[key].StepCondition == m_iStepIndex)
            	{
					// A time condition for exactly this step that is not yet met has the current
					// game time added to its nTime, so its limit counts from the step start.
					// Example: nTime 30 at game time 100 becomes 130. Step-0 conditions get this
					// shift only on the first step.
					if (m_dicMapCondition[key].mCondition == CMapCondition.e_Condition.time && m_dicMapCondition[key].mbIgnore == false && m_dicMapCondition[key].StepCondition == m_iStepIndex)
					{
						CGameMain pMain = (CGameMain)(CManager)Manager(CManager.EManagerID.MI_GAME_MAIN);
						((CMapConTime)m_dicMapCondition[key]).nTime += pMain.GameTime();
					}
                	m_lstCurrentControl.Add(m_dicMapCondition[key]);
            	}
			}
        }
        uiManager.ResetStep();
    }
}
