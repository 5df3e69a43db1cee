/*
 * Holds a table of projectile definitions read from an XML file and manages the projectiles fired
 * during play. LoadFromFile parses the table into a dictionary keyed by index, which
 * GetMissileInfo, LoadPreMissile and CreateMissile all read, so loading must finish before those
 * run. CreateMissile builds a motion object from the entry's type, registers it in a list with a
 * growing id, and attaches a pooled visual under the root found in Init. Each frame Update
 * advances launched projectiles and, in the playing state, copies positions to visuals. LateUpdate
 * drops expired ones and returns their visuals to the pool.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;
using UnityEngine;

public class CMissileManager : CManager
{
    /// <summary>
    /// Extra seconds a projectile stays in the list after its ENDTIME before LateUpdate removes
    /// it.
    /// </summary>
    private const float kfMISSILE_REMOVE_DELAY = 0.5f;
    /// <summary>
    /// Live projectiles in creation order. Removal uses RemoveAt, so the remaining order is kept.
    /// Update, LateUpdate, UpdatePosition and every removal method walk this one list.
    /// </summary>
    private System.Collections.Generic.List<CMissile> m_MissileList;
    /// <summary>
    /// Filled only by LoadMissileTable. For a repeated index the first row read wins.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, stMissileInfo> m_MissileDictionary = new System.Collections.Generic.Dictionary<int, stMissileInfo>();
    /// <summary>
    /// Set by ActivateAllMissile. While false, Update freezes projectiles by shifting their times
    /// instead of advancing them.
    /// </summary>
    private bool m_bActivate = true;
    /// <summary>
    /// Returned by GetMissileInfo for unknown indexes. It is never assigned, so its iIndex stays 0, and
    /// callers treat iIndex == 0 as "no such projectile".
    /// </summary>
    private stMissileInfo m_EmptyMissileInfo;
    /// <summary>
    /// Parent for every projectile visual and the root passed to each PreLoadVisual call. Init
    /// looks it up by name, so CreateMissile and LoadPreMissile depend on Init having run and on a
    /// scene object named ModelMissile existing.
    /// </summary>
    private GameObject m_ModelMissileRoot;
    /// <summary>
    /// Counter for MISSILEINDEX ids. It only grows, so ids stay unique for the lifetime of this manager even
    /// after projectiles are removed.
    /// </summary>
    private int m_iMissileIdentification;


    public CMissileManager(CManager.EManagerID eManagerID, float fLoadingTime)
        : base(eManagerID, fLoadingTime)
    {
        // The list must exist before any other method runs, since every one of them reads it
        // without a null check.
        m_MissileList = new List<CMissile>();
    }

    public override void OnDestroy()
    {
        // Clears first so visuals and danger marks are destroyed while the list still holds them.
        // After the list is nulled, any later call on this manager that reads it throws.
        ClearMissile();

        m_MissileList = null;
    }

    /// <summary>
    /// Removes every projectile at once. DANGERMARK is destroyed here, while the single removals below go
    /// through RemoveDynamicUI instead. Visuals are destroyed rather than returned to the pool.
    /// </summary>
    public void ClearMissile()
    {
        // Only this method checks the visual manager for null; the other methods call it directly.
        CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

        CMissile pMissile = null;

        for (int i = 0; i < m_MissileList.Count; ++i)
        {
            pMissile = m_MissileList[i];

            if (pMissile == null)
            {
                continue;
            }

            Object.Destroy(pMissile.DANGERMARK);
            pMissile.DANGERMARK = null;

            if (pVisualManager != null)
            {
                pVisualManager.DestroyVisual(pMissile.VISUALID);
            }

            m_MissileList[i] = null;
        }

        m_MissileList.Clear();
    }

    public override void Init()
    {

        // GameObject.Find returns null when no active object has this name, and CreateMissile then
        // fails when it parents the visual.
        m_ModelMissileRoot = GameObject.Find("ModelMissile");
    }

    /// <summary>
    /// In resources mode the table is read from streaming assets. Otherwise it is read from the
    /// update path and decrypted into memory first. The manager reports load completion to
    /// CGameMain only after the table has been parsed.
    /// </summary>
    public override void LoadFromFile()
    {
        string strFileName = "missile_table.xml";

        XmlDocument xml_doc = new XmlDocument();
        // With no resolver, the parser does not fetch external entities or DTDs referenced by the
        // file.
        xml_doc.XmlResolver = null;
        string filePath = ResourceSwitcher.StreamingAssetFilePath + strFileName;

        if (ResourceSwitcher.Mode == ResourceSwitcher.eMode.eResources)
        {
            // In resources mode the file is read as a plain stream from the streaming assets path
            // built above.
            Stream iStream = CDefine.LoadStreamingAsset(filePath);
            xml_doc.Load(iStream);
        }
        else
        {
            // Outside resources mode the path is replaced. The file name is mapped through the
            // update info to its downloaded name under the local asset bundle path, then decrypted
            // whole into a MemoryStream for XmlDocument.Load.
            filePath = ResourceSwitcher.LocalAssetBundlePath + ResourceSwitcher.GetXmlUpdateInfo(strFileName).completeName;
            Stream info = new MemoryStream(CEncryptor.DecryptToByte(filePath, "XML_PASSWORD_PLACEHOLDER" + Path.GetFileName(strFileName)));
            xml_doc.Load(info);
        }

        // A parse error throws here, before AddManagerLoadComplete, so a bad table leaves this
        // manager's load uncounted.
        LoadMissileTable(xml_doc);

        CGameMain pGameMain_ = (CGameMain)Manager(CManager.EManagerID.MI_GAME_MAIN);
        pGameMain_.AddManagerLoadComplete();


    }

    /// <summary>
    /// Both "missile" and "user_missile" sections feed one dictionary keyed by iIndex, so their index
    /// ranges must not overlap.
    /// </summary>
    private void LoadMissileTable(XmlDocument xml_doc)
    {
        // Only direct children of the root named missile or user_missile are read. Any other
        // element is ignored.
        XmlElement xr = xml_doc.DocumentElement;
        XmlNodeList xnl = xr.ChildNodes;

        for (int i = 0; i < xnl.Count; i++)
        {

            switch (xnl[i].Name)
            {
                case "missile":
                case "user_missile":
                    {
                        XmlNodeList xnl_table = xnl[i].ChildNodes;
                        XmlAttributeCollection xac = null;
                        string strName = string.Empty;

                        for (int j = 0; j < xnl_table.Count; j++)
                        {
                            // Each child of a section is one row, described entirely by its
                            // attributes.
                            xac = xnl_table[j].Attributes;

                            strName = "index";

                            // Rows with a missing or empty index attribute are skipped before
                            // anything is parsed.
                            if (xac[strName] == null || xac[strName].Value == string.Empty)
                            {
                                continue;
                            }

                            // Every field not present in the row keeps its default value, so
                            // absent numbers read as 0.
                            stMissileInfo missileInfo = new stMissileInfo();

                            strName = "index";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                // int.Parse throws on non-numeric text, which aborts the whole
                                // table load.
                                missileInfo.iIndex = int.Parse(xac[strName].Value);
                            }

                            strName = "공격방향";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                // Enum fields are parsed as byte first, so values outside 0..255
                                // throw OverflowException. Any byte value is accepted even if the
                                // enum has no matching member.
                                missileInfo.eDirection = (stMissileInfo.e_Direction)byte.Parse(xac[strName].Value);
                            }

                            strName = "타입";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                missileInfo.eType = (stMissileInfo.e_Type)byte.Parse(xac[strName].Value);
                            }

                            strName = "파괴";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                missileInfo.eDestroy = (stMissileInfo.e_Destroy)byte.Parse(xac[strName].Value);
                            }

                            strName = "모델No";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                // This string is the resource path later handed to PreLoadVisual
                                // and AddNotUseVisual.
                                missileInfo.strModel = xac[strName].Value;
                            }

                            strName = "모델Size";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                missileInfo.fModelSize = float.Parse(xac[strName].Value);
                            }

                            strName = "개수";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                missileInfo.byCount = byte.Parse(xac[strName].Value);
                            }

                            // A missing or zero count is raised to 1, so every entry describes at
                            // least one projectile.
                            if (missileInfo.byCount == 0)
                            {
                                missileInfo.byCount = 1;
                            }

                            strName = "간격딜레이";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                missileInfo.fIntervalDelay = float.Parse(xac[strName].Value);
                            }

                            strName = "간격x";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                missileInfo.v3Interval.x = float.Parse(xac[strName].Value);
                            }

                            strName = "간격y";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                missileInfo.v3Interval.y = float.Parse(xac[strName].Value);
                            }

                            strName = "간격z";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                missileInfo.v3Interval.z = float.Parse(xac[strName].Value);
                            }

                            strName = "공격력계수";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                missileInfo.fAttackFactor = float.Parse(xac[strName].Value);
                            }

                            strName = "타격범위m";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                missileInfo.fHitRange = float.Parse(xac[strName].Value);
                            }

                            strName = "오차범위";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                missileInfo.fSpread = float.Parse(xac[strName].Value);
                            }

                            strName = "투사체속도s";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                missileInfo.fSpeedSec = float.Parse(xac[strName].Value);
                            }

                            strName = "투사체속도m_s";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                missileInfo.fSpeed = float.Parse(xac[strName].Value);
                            }

                            strName = "투사체타격시간";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                missileInfo.fHitTime = float.Parse(xac[strName].Value);
                            }

                            strName = "Degree";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                missileInfo.fDegree = float.Parse(xac[strName].Value);
                            }

                            strName = "Delta";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                missileInfo.fDelta = float.Parse(xac[strName].Value);
                            }

                            strName = "Force";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                missileInfo.fForce = float.Parse(xac[strName].Value);
                            }

                            strName = "rotationX";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                missileInfo.v3Rotation.x = float.Parse(xac[strName].Value);
                            }

                            strName = "rotationY";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                missileInfo.v3Rotation.y = float.Parse(xac[strName].Value);
                            }

                            strName = "rotationZ";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                missileInfo.v3Rotation.z = float.Parse(xac[strName].Value);
                            }

                            strName = "이펙트이름";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                missileInfo.strHitEffect = xac[strName].Value;
                            }

                            strName = "이펙트Size";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                missileInfo.fHitEffectSize = float.Parse(xac[strName].Value);
                            }

                            // A missing or zero hit effect size becomes 1.0. fModelSize is
                            // different: a 0 there is kept, and CreateMissile reads it as "no
                            // scaling".
                            if (missileInfo.fHitEffectSize == 0)
                            {
                                missileInfo.fHitEffectSize = 1.0f;
                            }

                            strName = "발사사운드";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                missileInfo.strLaunchSound = xac[strName].Value;
                            }

                            strName = "폭발사운드";
                            if (xac[strName] != null && xac[strName].Value != string.Empty)
                            {
                                missileInfo.strExplosionSound = xac[strName].Value;
                            }

                            // A repeated index keeps the earlier row and only logs the duplicate,
                            // so table order decides which definition wins.
                            if (!m_MissileDictionary.ContainsKey(missileInfo.iIndex))
                            {
                                m_MissileDictionary.Add(missileInfo.iIndex, missileInfo);
                            }
                            else
                            {
                                CDefine.DebugLog("미사일 중복키:" + missileInfo.iIndex);
                            }
                        }
                    }
                    break;
            }
        }
        // Drops the parsed nodes once every row has been copied into the dictionary.
        xml_doc.RemoveAll();
        xml_doc = null;
    }

    /// <summary>
    /// Warms the visual pool before play. For every user slot it preloads the projectile and effect
    /// prefabs of the skills on their equipped items. For each card in the deck it preloads the
    /// card's attack projectile and the projectiles of its throwStone monster skills. Nothing is
    /// created here.
    /// </summary>
    public void LoadPreMissile(List<int> playerCardDeckList)
    {
        CCardControl pCardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
        CVisualManager visualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        CUserControl pUserControl = (CUserControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_USER_CONTROL);
        CSkillControl pSkillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);

        // Null users in the slot dictionary are skipped.
        foreach (long userKey in pUserControl._UserSlotDic.Keys)
        {
            CUser user = pUserControl._UserSlotDic[userKey];
            if (user == null)
            {
                continue;
            }

            // The entry with index 10001 is looked up and its model preloaded once for every user.
            stMissileInfo userMissileInfo = GetMissileInfo(10001);
            visualManager.PreLoadVisual(userMissileInfo.strModel, m_ModelMissileRoot, false);

            long itemId = 0;
            // Slots 0, 1 and 2 read the necklace, ring and earring ids in that order. The three FX
            // prefabs are requested on every pass, so three times per user.
            for (int slot = 0; slot < 3; slot++)
            {
                visualManager.PreLoadVisual("Prefabs/FX/FX_Star", m_ModelMissileRoot, false);
                visualManager.PreLoadVisual("Prefabs/FX/FX_Tentacle", m_ModelMissileRoot, false);
                visualManager.PreLoadVisual("Prefabs/FX/FX_Skull", m_ModelMissileRoot, false);

                switch (slot)
                {
                    case 0:
                        itemId = user.User_Info.EquipNecklaceId;
                        break;
                    case 1:
                        itemId = user.User_Info.EquipRingId;
                        break;
                    case 2:
                        itemId = user.User_Info.EquipEarringId;
                        break;
                }

                // When GetItem cannot resolve the id, the skill projectiles for this slot are
                // skipped.
                CItem item = user.User_Info.GetItem(itemId);
                if (item != null)
                {
                    // The item's skill gives the projectile index through _S_iMissile and the
                    // start, shot and arrow effect names preloaded below.
                    stSkillInfo userSkillInfo = pSkillControl.GetSkillInfo(item.Skill._S_iIndex);
                    userMissileInfo = GetMissileInfo(userSkillInfo._S_iMissile);
                    visualManager.PreLoadVisual(userMissileInfo.strModel, m_ModelMissileRoot, false);
                    visualManager.PreLoadVisual(userMissileInfo.strHitEffect, m_ModelMissileRoot, false);
                    visualManager.PreLoadVisual(userMissileInfo.strHitEffect, m_ModelMissileRoot, false);
                    visualManager.PreLoadVisual(userMissileInfo.strHitEffect, m_ModelMissileRoot, false);
                    visualManager.PreLoadVisual(userSkillInfo._S_sStartEffect, m_ModelMissileRoot, false);
                    visualManager.PreLoadVisual(userSkillInfo._S_sShotEffect, m_ModelMissileRoot, false);
                    visualManager.PreLoadVisual(userSkillInfo._S_sArrowEffect, m_ModelMissileRoot, false);
                }
            }
        }

        for (int i = 0; i < playerCardDeckList.Count; i++)
        {



            // 카드 미사일
            stCardInfo cardInfo = pCardControl.GetCardInfo(playerCardDeckList[i]);
            // Cards whose nIndex is 0 have no monster skill set and are skipped entirely.
            if (cardInfo.nIndex == 0)
            {
                continue;
            }

            // The card's own attack projectile is preloaded without the iIndex check used for
            // skill projectiles.
            stMissileInfo missileInfo = GetMissileInfo(cardInfo.nAtkMissileIndex);

            visualManager.PreLoadVisual(missileInfo.strModel, m_ModelMissileRoot, false);
            visualManager.PreLoadVisual(missileInfo.strHitEffect, m_ModelMissileRoot, false);

            // With a bound of 1, only the skill set at index 0 of each card is examined.
            for (int skillIndex = 0; skillIndex < 1; skillIndex++)
            {
                stMonsterSkillSet skillSet = pCardControl.GetMonsterSkillSet(cardInfo.nIndex, skillIndex);
                // A skill set with nMonIndex == 0 ends the scan for this card.
                if (skillSet.nMonIndex == 0)
                {
                    break;
                }

                stMonsterSkill skillInfo;
                // listActiveSkill is two levels deep: each outer entry holds its own
                // listActiveSkill of skill ids.
                if (skillSet.listActiveSkill != null)
                {
                    for (int i2 = 0; i2 < skillSet.listActiveSkill.Count; i2++)
                    {
                        for (int j = 0; j < skillSet.listActiveSkill[i2].listActiveSkill.Count; j++)
                        {
                            skillInfo = pCardControl.GetMonsterSkill(skillSet.listActiveSkill[i2].listActiveSkill[j]);
                            if (skillInfo.nSkillIndex == 0)
                            {
                                continue;
                            }

                            // Only throwStone skills launch projectiles. Every id they list is
                            // preloaded, and ids missing from the table come back with iIndex == 0 and
                            // are skipped.
                            if (skillInfo.eType == stMonsterSkill.e_Type.throwStone)
                            {
                                if (skillInfo.listAtkMissileIndex != null)
                                {
                                    for (int k = 0; k < skillInfo.listAtkMissileIndex.Count; k++)
                                    {
                                        missileInfo = GetMissileInfo(skillInfo.listAtkMissileIndex[k]);
                                        if (missileInfo.iIndex == 0)
                                        {
                                            continue;
                                        }

                                        visualManager.PreLoadVisual(missileInfo.strModel, m_ModelMissileRoot, false);
                                    }
                                }
                            }
                        }
                    }
                }

                // HP skills hold their skill id in nIndex and are looked up one level deep.
                if (skillSet.listHPSkill != null)
                {
                    for (int i2 = 0; i2 < skillSet.listHPSkill.Count; i2++)
                    {
                        skillInfo = pCardControl.GetMonsterSkill(skillSet.listHPSkill[i2].nIndex);
                        if (skillInfo.nSkillIndex == 0)
                        {
                            continue;
                        }

                        if (skillInfo.eType == stMonsterSkill.e_Type.throwStone)
                        {
                            if (skillInfo.listAtkMissileIndex != null)
                            {
                                for (int j = 0; j < skillInfo.listAtkMissileIndex.Count; j++)
                                {
                                    missileInfo = GetMissileInfo(skillInfo.listAtkMissileIndex[j]);
                                    if (missileInfo.iIndex == 0)
                                    {
                                        continue;
                                    }

                                    visualManager.PreLoadVisual(missileInfo.strModel, m_ModelMissileRoot, false);
                                }
                            }
                        }
                    }
                }

                // The create-use, hit-use and die-use skills are checked in that order, each a
                // single skill id.
                skillInfo = pCardControl.GetMonsterSkill(skillSet.nCreateUseSkillIndex);
                if (skillInfo.nSkillIndex == 0)
                {
                    // This continue, and the two after it, end the whole skill-set pass rather
                    // than just this skill. An empty nCreateUseSkillIndex, nHitUseSkillIndex or nDieUseSkillIndex therefore also skips the skHitSkillIndex
                    // entries below.
                    continue;
                }

                if (skillInfo.eType == stMonsterSkill.e_Type.throwStone)
                {
                    if (skillInfo.listAtkMissileIndex != null)
                    {
                        for (int j = 0; j < skillInfo.listAtkMissileIndex.Count; j++)
                        {
                            missileInfo = GetMissileInfo(skillInfo.listAtkMissileIndex[j]);
                            if (missileInfo.iIndex == 0)
                            {
                                continue;
                            }

                            visualManager.PreLoadVisual(missileInfo.strModel, m_ModelMissileRoot, false);
                        }
                    }
                }

                skillInfo = pCardControl.GetMonsterSkill(skillSet.nHitUseSkillIndex);
                if (skillInfo.nSkillIndex == 0)
                {
                    continue;
                }

                if (skillInfo.eType == stMonsterSkill.e_Type.throwStone)
                {
                    if (skillInfo.listAtkMissileIndex != null)
                    {
                        for (int j = 0; j < skillInfo.listAtkMissileIndex.Count; j++)
                        {
                            missileInfo = GetMissileInfo(skillInfo.listAtkMissileIndex[j]);
                            if (missileInfo.iIndex == 0)
                            {
                                continue;
                            }

                            visualManager.PreLoadVisual(missileInfo.strModel, m_ModelMissileRoot, false);
                        }
                    }
                }

                skillInfo = pCardControl.GetMonsterSkill(skillSet.nDieUseSkillIndex);
                if (skillInfo.nSkillIndex == 0)
                {
                    continue;
                }

                if (skillInfo.eType == stMonsterSkill.e_Type.throwStone)
                {
                    if (skillInfo.listAtkMissileIndex != null)
                    {
                        for (int j = 0; j < skillInfo.listAtkMissileIndex.Count; j++)
                        {
                            missileInfo = GetMissileInfo(skillInfo.listAtkMissileIndex[j]);
                            if (missileInfo.iIndex == 0)
                            {
                                continue;
                            }

                            visualManager.PreLoadVisual(missileInfo.strModel, m_ModelMissileRoot, false);
                        }
                    }
                }

                // The three hit skills follow the same throwStone rule as above, but an empty
                // entry here skips only that entry.
                for (int j = 0; j < 3; j++)
                {
                    // Assumes skHitSkillIndex holds at least three entries.
                    skillInfo = pCardControl.GetMonsterSkill(skillSet.skHitSkillIndex[j].nSkillIndex);
                    if (skillInfo.nSkillIndex == 0)
                    {
                        continue;
                    }

                    if (skillInfo.eType == stMonsterSkill.e_Type.throwStone)
                    {
                        if (skillInfo.listAtkMissileIndex != null)
                        {
                            for (int k = 0; k < skillInfo.listAtkMissileIndex.Count; k++)
                            {
                                missileInfo = GetMissileInfo(skillInfo.listAtkMissileIndex[k]);
                                if (missileInfo.iIndex == 0)
                                {
                                    continue;
                                }

                                visualManager.PreLoadVisual(missileInfo.strModel, m_ModelMissileRoot, false);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Never throws on an unknown index; the caller must check iIndex != 0.
    /// </summary>
    public stMissileInfo GetMissileInfo(int iIndex)
    {
        // Returns the stored entry for a known index and m_EmptyMissileInfo otherwise.
        if (m_MissileDictionary.ContainsKey(iIndex))
        {
            return m_MissileDictionary[iIndex];
        }
        else
        {
            return m_EmptyMissileInfo;
        }
    }

    /// <summary>
    /// Takes effect on the next Update. false freezes every listed projectile and true resumes
    /// them. LateUpdate keeps running either way.
    /// </summary>
    public void ActivateAllMissile(bool bOnOff)
    {
        m_bActivate = bOnOff;
    }

    /// <summary>
    /// Runs after every projectile has updated. It removes those whose ENDTIME is more than
    /// kfMISSILE_REMOVE_DELAY in the past.
    /// </summary>
    public override void LateUpdate()
    {
        CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

        CMissile pMissile = null;

        int i = 0;
        // i advances only when nothing is removed, because RemoveAt shifts the next projectile
        // into slot i. Example: removing index 2 of 5 moves the old index 3 to slot 2, which is
        // checked next.
        while (i < m_MissileList.Count)
        {
            pMissile = m_MissileList[i];

            // Example: with ENDTIME = 10.0, the projectile is removed on the first frame where
            // Time.time is greater than 10.5.
            if (pMissile.ENDTIME + kfMISSILE_REMOVE_DELAY < Time.time)
            {
                // The danger mark is removed through the UI event handler by its object name, then
                // the reference is cleared.
                if (pMissile.DANGERMARK != null)
                {
                    CUIManager pUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
                    pUIManager.evt.RemoveDynamicUI(pMissile.DANGERMARK.name);
                    pMissile.DANGERMARK = null;
                }
                // Returns the visual to the pool by its VISUALID instead of destroying it.
                pVisualManager.SetUseVisual(pMissile.VISUALID, false);
                m_MissileList.RemoveAt(i);
                pMissile = null;
            }
            else
            {
                ++i;
            }
        }
    }

    public override void Update()
    {
        // While active, launched projectiles advance and play their sounds. While paused, the else
        // branch shifts their times instead.
        if (m_bActivate == true)
        {
            CSoundManager pSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
            for (int i = 0; i < m_MissileList.Count; i++)
            {
                // STARTTIME is an absolute launch time. Until it passes, the projectile neither moves nor
                // makes a sound.
                if (m_MissileList[i].STARTTIME < Time.time)
                {
                    // IsAttacked latches true, so the launch sound plays exactly once per projectile.
                    if (m_MissileList[i].IsAttacked == false)
                    {
                        pSoundManager.AddPlay(m_MissileList[i].SHOTSOUND);
                        m_MissileList[i].IsAttacked = true;
                    }
                    // Each launched projectile advances itself here. Positions reach the visuals
                    // only afterwards, in UpdatePosition.
                    m_MissileList[i].Update();
                }
            }

            // Positions are applied only when curState equals changeState, and UpdateEventState then does so
            // only in the playing state.
            if (CSingleton<CState>.Instance.curState == CSingleton<CState>.Instance.changeState)
            {
                UpdateEventState();
            }
        }
        else
        {
            // While paused, STARTTIME and ENDTIME move forward by each frame's deltaTime, which
            // keeps their distance from Time.time fixed. LateUpdate therefore does not expire
            // frozen projectiles, and pending launches stay pending. Example: after a 2 second
            // pause, an ENDTIME of 10 becomes about 12.
            foreach (CMissile cMissile in m_MissileList)
            {
                cMissile.STARTTIME += Time.deltaTime;
                cMissile.ENDTIME += Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Only ESTATE_PLAYING does any work. Every other state leaves the visuals where they are.
    /// </summary>
    void UpdateEventState()
    {
        CState.E_EVENT_STATES eventState = CSingleton<CState>.Instance.curState;

        switch (eventState)
        {
            case CState.E_EVENT_STATES.ESTATE_INIT:
                {
                }
                break;

            case CState.E_EVENT_STATES.ESTATE_INTRO:
                {
                }
                break;

            case CState.E_EVENT_STATES.ESTATE_PLAYING:
                {
                    UpdatePosition();
                }
                break;

            case CState.E_EVENT_STATES.ESTATE_RESULT:
                {
                }
                break;

            case CState.E_EVENT_STATES.ESTATE_END_GAME:
                {
                }
                break;
        }
    }

    /// <summary>
    /// Builds one projectile from table entry iMissileIndex, flying from the owner's shoot point
    /// toward targetPosition. The parameters map as follows: fDamawgeDelay becomes ADDDAMAGERATE,
    /// fSpeedScale becomes SPEED and strTargetEndPosition becomes SHOTSOUND, the launch sound
    /// Update plays. iFindNameLoop goes to every collision process on the visual.
    /// </summary>
    public void CreateMissile(
        CUnit pOwner,
        CUnit pTarget,
        Vector3 targetPosition,
        int iMissileIndex,
        int iAttackPower,
        string strTargetEndPosition,
        int iFindNameLoop,
        float fDamawgeDelay,
        float fStartDelay,
        float fSpeedScale = 1.0f,
        string strShootPosition = "",
        CUnit.e_UnitType eTargetObjType = CUnit.e_UnitType.user,
        Vector3 vector3TargetRotation = default(Vector3))
    {
        // For an unknown index the method returns without registering anything.
        stMissileInfo missileInfo = GetMissileInfo(iMissileIndex);
        if (missileInfo.iIndex == 0)
        {
            return;
        }

        System.Random random;

        // In PVP the generator is seeded from the owner's lUnitServerIndex, so the same seed yields the same
        // spread sequence on every client. Outside PVP the shared CDefine.RANDOM generator is used.
        if (CSingleton<CClient>.Instance.GameMode.NeedPVPNetWork())
        {
            // The long server index is truncated to int for the seed. A new generator is built on
            // every call, so calls with the same owner and fSpread draw the same two offsets.
            random = new System.Random((int)pOwner.lUnitServerIndex);
        }
        else
        {
            random = CDefine.RANDOM;
        }

        CMissile cMissile = null;
        // Only the trajectory, straight and parabola types create a projectile, and the parabola
        // motion also receives iAttackPower. The private CreateMissile overload registers the
        // projectile in the list before any visual is attached.
        switch (missileInfo.eType)
        {
            case stMissileInfo.e_Type.trajectory:
                {
                    cMissile = CreateMissile(new CMissileTrajectory());
                }
                break;

            case stMissileInfo.e_Type.straight:
                {
                    cMissile = CreateMissile(new CMissileStraight());
                }
                break;
            case stMissileInfo.e_Type.parabola:
                {
                    cMissile = CreateMissile(new CMissileParabola(iAttackPower));
                }
                break;

        }
        // cMissile is null when the type matched no case, and nothing more is done.
        if (cMissile != null)
        {
            Vector3 vector3ShootPosition;
            // Falls back to the owner's v3OffsetOrgBoundCenter when no named shoot point is given or the name is not
            // among the owner's points.
            if (string.IsNullOrEmpty(strShootPosition) == true || pOwner.Visual.bipSockets.ContainsKey(strShootPosition) == false)
            {
                vector3ShootPosition = pOwner.v3OffsetOrgBoundCenter;
            }
            else
            {
                vector3ShootPosition = pOwner.Visual.bipSockets[strShootPosition].position;
            }

            // START is the shoot point. END is targetPosition, possibly shifted by spread below,
            // where only x and z change and y stays.
            Vector3 vector3TemporaryTargetPosition = vector3ShootPosition;
            Vector3 vector3TempTargetPosition = targetPosition;

            // Spread applies only to player targets. Example: with fSpread = 2, constant is 100 and
            // Next(200) - 100 gives -100..99, so x and z each move by -1.00..0.99 units. An fSpread
            // below 0.02 rounds constant down to 0, and Next(0) then always returns 0, so no
            // spread is applied.
            if (eTargetObjType == CUnit.e_UnitType.user && missileInfo.fSpread != 0)
            {
                // A negative fSpread gives a negative bound, which Random.Next rejects with
                // ArgumentOutOfRangeException.
                int constant = (int)(50 * missileInfo.fSpread);
                vector3TempTargetPosition.x += (random.Next(2 * constant) - constant) / 100f;
                vector3TempTargetPosition.z += (random.Next(2 * constant) - constant) / 100f;
            }

            cMissile.MISSILEINFO = missileInfo;
            cMissile.TARGET_UNIT = pTarget;
            cMissile.OWNER = pOwner;
            // A nonzero fStartDelay is stored as-is as the absolute launch time, not added to
            // Time.time. A 0.3 second delay must therefore be passed as Time.time + 0.3, and zero
            // means launch now.
            cMissile.STARTTIME = fStartDelay == 0 ? Time.time : fStartDelay;
            cMissile.ADDDAMAGERATE = fDamawgeDelay;
            cMissile.SPEED = fSpeedScale;
            cMissile.SHOTSOUND = strTargetEndPosition;
            cMissile.START = vector3TemporaryTargetPosition;
            cMissile.END = vector3TempTargetPosition;

            // InitMissile runs before the visual exists, so it must not touch VISUAL or VISUALID.
            cMissile.InitMissile();

            CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
            // The visual comes from the pool. Its IDVisual becomes VISUALID, the handle used later to return
            // it with SetUseVisual(false).
            cMissile.VISUAL = pVisualManager.AddNotUseVisual(cMissile.MISSILEINFO.strModel, false, default(Vector3), default(Quaternion));
            cMissile.VISUALID = cMissile.VISUAL.IDVisual;

            // Parents the visual under m_ModelMissileRoot, which must be non-null here.
            cMissile.VISUAL.cGameObj.transform.parent = m_ModelMissileRoot.transform;

            COptionControl pOptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
            // On the low graphics setting, a TrailRenderer on the visual's root object is switched
            // off. Child objects are not searched.
            if (pOptionControl.EGraphic == COptionControl.E_GRAPHIC.GRAPHIC_LOW)
            {
                TrailRenderer trailRenderer = cMissile.VISUAL.cGameObj.GetComponent<TrailRenderer>();
                if (trailRenderer != null)
                {
                    trailRenderer.enabled = false;
                }
            }

            // The visual starts at START before the projectile's first Update.
            cMissile.VISUAL.cGameObj.transform.position = cMissile.START;
            // Scale is reset to originalScale first, so a pooled visual reused from an earlier
            // projectile of another size does not keep the old size.
            cMissile.VISUAL.cGameObj.transform.localScale = cMissile.VISUAL.originalScale;
            // Scale 0 means the table gave no size, so the prefab's base scale originalScale is kept.
            if (cMissile.MISSILEINFO.fModelSize != 0)
            {
                cMissile.VISUAL.cGameObj.transform.localScale = cMissile.VISUAL.originalScale * cMissile.MISSILEINFO.fModelSize;

                // Passing true includes inactive children, so particle systems that are currently
                // switched off are resized too.
                ParticleSystem[] effectObjectValues = cMissile.VISUAL.cGameObj.GetComponentsInChildren<ParticleSystem>(true);
                if (effectObjectValues != null)
                {
                    for (int k = 0; k < effectObjectValues.Length; k++)
                    {
                        // Particle sizes are scaled by the ratio of the new size to the size last
                        // applied to this pooled visual, which is stored in switchScale. That keeps reuse
                        // from compounding. For example, a previous size of 2 and a new size of 3
                        // turn base*2 into base*3.
                        effectObjectValues[k].startSize *= cMissile.MISSILEINFO.fModelSize;
                        effectObjectValues[k].startSize /= cMissile.VISUAL.switchScale;
                    }
                    cMissile.VISUAL.switchScale = cMissile.MISSILEINFO.fModelSize;
                }
            }
            // Inactive children are included as well. Each collision process gets the owner, this
            // projectile and iFindNameLoop before the projectile flies.
            CCollisionProcess[] collisionProcesses =
                cMissile.VISUAL.cGameObj.GetComponentsInChildren<CCollisionProcess>(true);

            foreach (CCollisionProcess process in collisionProcesses)
            {
                process.InitProcess(pOwner, cMissile, iFindNameLoop);
            }

            // Only projectiles fired by non-player units get a danger mark. It is keyed by the
            // projectile's MISSILEINDEX.
            if (pOwner.UnitType != CUnit.e_UnitType.user)
            {
                CUIManager pUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
                // The mark's name is what LateUpdate and the removal methods later pass to
                // RemoveDynamicUI.
                cMissile.DANGERMARK = pUIManager.CreateAttachDangerMark(null, cMissile, cMissile.MISSILEINDEX.ToString());
            }
        }
    }

    /// <summary>
    /// Assigns the next MISSILEINDEX and registers the projectile. This must run before any lookup by id.
    /// </summary>
    CMissile CreateMissile(CMissile pMissile)
    {
        // Post-increment, so the first projectile gets id 0, the next 1, and so on.
        pMissile.MISSILEINDEX = m_iMissileIdentification++;

        m_MissileList.Add(pMissile);

        return pMissile;
    }

    /// <summary>
    /// Linear search by id. Ids are unique, so the loop stops at the first match, and an unknown id
    /// removes nothing.
    /// </summary>
    public void RemoveMissile(int identifiation)
    {
        CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

        CMissile pMissile = null;

        for (int i = 0; i < m_MissileList.Count; ++i)
        {
            pMissile = m_MissileList[i];

            if (m_MissileList[i].MISSILEINDEX == identifiation)
            {
                if (pMissile.DANGERMARK != null)
                {
                    CUIManager pUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
                    pUIManager.evt.RemoveDynamicUI(pMissile.DANGERMARK.name);
                    pMissile.DANGERMARK = null;
                }

                pVisualManager.SetUseVisual(pMissile.VISUALID, false);

                m_MissileList.RemoveAt(i);
                pMissile = null;
                break;
            }
        }
    }

    /// <summary>
    /// Matches only when the runtime type equals type exactly, so passing a base class such as
    /// CMissile finds no subclass instance.
    /// </summary>
    public void RemoveMissile(int identifiation, System.Type type)
    {
        CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

        CMissile pMissile = null;

        for (int i = 0; i < m_MissileList.Count; ++i)
        {
            pMissile = m_MissileList[i];

            if (m_MissileList[i].GetType() == type && m_MissileList[i].MISSILEINDEX == identifiation)
            {
                if (pMissile.DANGERMARK != null)
                {
                    CUIManager pUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
                    pUIManager.evt.RemoveDynamicUI(pMissile.DANGERMARK.name);
                    pMissile.DANGERMARK = null;
                }

                pVisualManager.SetUseVisual(pMissile.VISUALID, false);

                m_MissileList.RemoveAt(i);
                pMissile = null;
                break;
            }
        }
    }

    /// <summary>
    /// Removes only the first projectile of this owner that has not launched yet, meaning Time.time
    /// is still at or before STARTTIME. Projectiles already in flight are left alone.
    /// </summary>
    public void RemoveMissileBeforeStartDelay(CUnit pOwner)
    {
        CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

        CMissile pMissile = null;

        for (int i = 0; i < m_MissileList.Count; ++i)
        {
            pMissile = m_MissileList[i];

            // Owners are compared by iUnitID, so a different CUnit object with the same id also
            // matches.
            if (pMissile.OWNER.iUnitID == pOwner.iUnitID && Time.time <= pMissile.STARTTIME)
            {
                if (pMissile.DANGERMARK != null)
                {
                    CUIManager pUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
                    pUIManager.evt.RemoveDynamicUI(pMissile.DANGERMARK.name);
                    pMissile.DANGERMARK = null;
                }

                pVisualManager.SetUseVisual(pMissile.VISUALID, false);

                m_MissileList.RemoveAt(i);
                pMissile = null;
                break;
            }
        }
    }

    /// <summary>
    /// Copies each projectile's MOVE position and rotation onto its visual and moves its danger
    /// mark with it. It runs only from UpdateEventState in the playing state, and projectiles not
    /// yet launched are positioned too.
    /// </summary>
    void UpdatePosition()
    {
        CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

        CUIManager pUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);

        CMissile pMissile = null;
        for (int i = 0; i < m_MissileList.Count; ++i)
        {
            pMissile = m_MissileList[i];

            if (pMissile.VISUAL == null)
            {
                continue;
            }

            pVisualManager.SetPosition(pMissile.VISUALID, pMissile.MOVE.m_Position);
            pVisualManager.ResetRotation(pMissile.VISUALID);
            pVisualManager.SetRotation(pMissile.VISUALID, pMissile.MOVE.CurRotEuler);

            // DANGERMARK is null for projectiles fired by users, and that null is still passed
            // here.
            pUIManager.UpdatePositionToDangerMark(pMissile.DANGERMARK, pMissile.MOVE.m_Position, pMissile.VISUAL);
        }
    }
}
