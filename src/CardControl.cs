/*
 * Loads one XML table and serves lookups from three in-memory tables: cards keyed by index,
 * monster skills keyed by skill index, and skill sets keyed by monster index and then page.
 * LoadFromFile chooses a plain or decrypted source by ResourceSwitcher.Mode and hands the parsed
 * document to LoadCardTable. It then reports completion to the CClient singleton, so the tables
 * hold data only after that call. Each Get method returns an unassigned fallback field when its
 * key is absent. OnDestroy empties and drops only the card table.
 */
using UnityEngine;
using System.Xml;

using System.Collections.Generic;




/// <summary>
/// Init and Update are empty, so the tables change only through LoadFromFile, OnDestroy and the
/// MonsterCardInfo setter.
/// </summary>
public class CCardControl : CControl
{
    /// <summary>
    /// Card rows from the monster, mercenary and object sections, keyed by the "인덱스" attribute;
    /// when an index repeats, the first row is kept.
    /// </summary>
    private Dictionary<int, stCardInfo> mDicCardInfo = new Dictionary<int, stCardInfo>();
    /// <summary>
    /// Fallback for GetCardInfo and GetFirstCardInfo; nothing in this class assigns it, so callers
    /// get its default value.
    /// </summary>
    private stCardInfo mskCardInfo;

    /// <summary>
    /// Rows of the mon_skill section keyed by skill_index, plus one extra entry under int.MaxValue
    /// that is added after that section is read.
    /// </summary>
    private Dictionary<int, stMonsterSkill> mDicMonsterSkill = new Dictionary<int, stMonsterSkill>();
    /// <summary>
    /// Fallback for both GetMonsterSkill overloads; nothing in this class assigns it.
    /// </summary>
    private stMonsterSkill mskMonsterSkill;

    /// <summary>
    /// Keyed first by mon_index and then by page, so one monster can hold several pages of skill
    /// sets.
    /// </summary>
    private Dictionary<int, Dictionary<int, stMonsterSkillSet>> mDicMonsterSkillSet = new Dictionary<int, Dictionary<int, stMonsterSkillSet>>();
    /// <summary>
    /// Fallback for GetMonsterSkillSet; as a default struct, its list and array fields are null.
    /// </summary>
    private stMonsterSkillSet mskMonsterSkillSet;


    public CCardControl(EControlID kCID, float fDPS) : base(kCID, fDPS)
    {
    }

    /// <summary>
    /// Only the card table is cleared and set to null; the two skill tables keep their rows. Any
    /// card lookup after this call reads a null dictionary and throws, so OnDestroy has to come
    /// last.
    /// </summary>
    public override void OnDestroy()
    {
        ClearCardInfo();
        mDicCardInfo = null;
    }

    private void ClearCardInfo()
    {
        // The keys are copied first because removing entries while enumerating mDicCardInfo.Keys
        // throws InvalidOperationException.
        List<int> kListInt = new List<int>();
        foreach (int key in mDicCardInfo.Keys)
        {
            kListInt.Add(key);
        }

        for (int i = 0; i < kListInt.Count; i++)
        {
            mDicCardInfo.Remove(kListInt[i]);
        }

        mDicCardInfo.Clear();
        kListInt.Clear();
        kListInt = null;
    }

    public override void Init()
    {
    }

    /// <summary>
    /// Any exception from reading, decrypting or parsing propagates out of this method, and the
    /// completion report at the end is then skipped.
    /// </summary>
    public override void LoadFromFile()
    {
        // This single file feeds all three tables.
        string xmlPath = "monster_table.xml";

        XmlDocument kXmlDoc = new XmlDocument();
        string strXmlPath = ResourceSwitcher.StreamingAssetFilePath + xmlPath;

        // eResources mode streams the file from the streaming-assets path. Any other mode reads
        // the copy named by the update info under the local bundle path and decrypts it to bytes
        // before parsing.
        if (ResourceSwitcher.Mode == ResourceSwitcher.eMode.eResources)
        {
            System.IO.Stream kStream = CDefine.LoadStreamingAsset(strXmlPath);
            kXmlDoc.Load(kStream);
        }
        else
        {
            strXmlPath = ResourceSwitcher.LocalAssetBundlePath + ResourceSwitcher.GetXmlUpdateInfo(xmlPath).completeName;
            // The decryption key is a fixed prefix joined with the file name, so it changes
            // whenever xmlPath does.
            System.IO.Stream kStream = new System.IO.MemoryStream(CEncryptor.DecryptToByte(strXmlPath, "KEY_PLACEHOLDER" + System.IO.Path.GetFileName(xmlPath)));
            kXmlDoc.Load(kStream);
        }

        // The client hears of the load only after all sections are parsed, so code waiting on that
        // report sees every table already filled.
        LoadCardTable(kXmlDoc);
        CSingleton<CClient>.Instance.AddControlLoadComplete();
    }

    /// <summary>
    /// Walks the direct children of the root element and routes each by exact name: monster,
    /// mercenary and object fill cards, mon_skill fills skills, and skill_set fills skill sets. Any
    /// other name is skipped. Inside a section, each child is one row, and its fields come from
    /// that row's attributes; an absent or empty attribute leaves its field at the default.
    /// </summary>
    private void LoadCardTable(XmlDocument kXmlDoc)
    {
        XmlElement kXmlElem = kXmlDoc.DocumentElement;

        XmlNodeList kXmlNodeList = kXmlElem.ChildNodes;

        for (int i = 0; i < kXmlNodeList.Count; i++)
        {
            string strName = kXmlNodeList[i].Name;

            switch (strName)
            {
                case "monster":
                case "mercenary":
                case "object":
                    {
                        XmlNodeList kXmlMonWaveRowList = kXmlNodeList[i].ChildNodes;
                        XmlAttributeCollection kCols = null;

                        // Holds the name of the attribute being read; each line sets it first, so
                        // the same name feeds both the presence test and the parse.
                        string 속성 = string.Empty;

                        for (int j = 0; j < kXmlMonWaveRowList.Count; j++)
                        {
                            kCols = kXmlMonWaveRowList[j].Attributes;

                            속성 = "인덱스";
                            // A row without a non-empty "인덱스" is skipped whole, and no card is
                            // created for it.
                            if (kCols[속성] == null || kCols[속성].Value == string.Empty)
                            {
                                continue;
                            }

                            stCardInfo kTemp = new stCardInfo();
                            // Set before NoCount is read, so a row without NoCount is counted.
                            kTemp.bCount = true;

                            // The Parse calls throw FormatException on text that is not a number,
                            // and OverflowException when the value does not fit the target type.
                            // Either one aborts the whole load.
                            속성 = "인덱스"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.nIndex = int.Parse(kCols[속성].Value); }
                            // Enum fields go through byte.Parse, so their table values must lie in
                            // 0..255; the cast itself accepts numbers that the enum does not name.
                            속성 = "타입"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.eAttackType = (stCardInfo.e_AttackType)byte.Parse(kCols[속성].Value); }
                            속성 = "등급"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.eGrade = (stCardInfo.e_Grade)byte.Parse(kCols[속성].Value); }
                            속성 = "Ob타입"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.eObType = (stCardInfo.e_ObType)byte.Parse(kCols[속성].Value); }
                            속성 = "우호"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.eDivisionPlayer = (stCardInfo.e_ObType)byte.Parse(kCols[속성].Value); }
                            속성 = "Name"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.strName = kCols[속성].Value; }

                            // 레벨 is parsed as a short, so its value must lie in -32768..32767.
                            속성 = "레벨"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.nLevel = short.Parse(kCols[속성].Value); }
                            속성 = "경험치"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.nExp = int.Parse(kCols[속성].Value); }
                            속성 = "점수"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.nScore = int.Parse(kCols[속성].Value); }

                            속성 = "모델No"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.strModelNo = kCols[속성].Value; }
                            속성 = "모델Size"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fModelScale = float.Parse(kCols[속성].Value); }
                            // 애니No and 링크 use ushort.Parse, so a negative value such as "-1"
                            // throws OverflowException.
                            속성 = "애니No"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.nAnimationIndex = ushort.Parse(kCols[속성].Value); }
                            속성 = "약점uiSize"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fWeakSize = float.Parse(kCols[속성].Value); }

                            속성 = "DieFXDelay"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fDieFXDelay = float.Parse(kCols[속성].Value); }
                            속성 = "FadeDelay"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fFadeDelay = float.Parse(kCols[속성].Value); }
                            속성 = "DieTime"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fDieTime = float.Parse(kCols[속성].Value); }
                            // Only the exact value 1 turns counting off: NoCount="1" gives bCount
                            // false, while "0", "2" or a missing attribute leave it true.
                            속성 = "NoCount"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.bCount = int.Parse(kCols[속성].Value) != 1 ? true : false; }
                            속성 = "사망이펙트"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.strDieEffect = kCols[속성].Value; }

                            속성 = "이동속도m_s"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fWalkSpeed = float.Parse(kCols[속성].Value); }
                            속성 = "뛰기속도m_s"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fRunSpeed = float.Parse(kCols[속성].Value); }
                            속성 = "장애물"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.eObstacle = (stCardInfo.e_Obstacle)byte.Parse(kCols[속성].Value); }
                            속성 = "방어력"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fDef = float.Parse(kCols[속성].Value); }
                            속성 = "체력"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fMaxHP = float.Parse(kCols[속성].Value); }
                            속성 = "공격력"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fAtkPoint = float.Parse(kCols[속성].Value); }
                            속성 = "공격속도s"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fAtkSpeed = float.Parse(kCols[속성].Value); }
                            속성 = "AI체크타임s"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fAtkAICheckTime = float.Parse(kCols[속성].Value); }
                            속성 = "공격AI"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.eAtkAI = (stCardInfo.e_AttackAI)byte.Parse(kCols[속성].Value); }
                            속성 = "미사일Index"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.nAtkMissileIndex = int.Parse(kCols[속성].Value); }
                            속성 = "미사일발사위치"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.strAtkShootPointName = kCols[속성].Value; }
                            속성 = "미사일선딜레이"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fAtkShootFXDelay = float.Parse(kCols[속성].Value); }
                            속성 = "퀵타임이벤트"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.eQTE = (stCardInfo.e_QTE)byte.Parse(kCols[속성].Value); }
                            속성 = "사정거리m"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fAtkRange = float.Parse(kCols[속성].Value); }
                            속성 = "탐색범위m"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fAtkSearchArea = float.Parse(kCols[속성].Value); }
                            속성 = "피격시간"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fHittedTime = float.Parse(kCols[속성].Value); }
                            속성 = "링크"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.nLinkMonWave = ushort.Parse(kCols[속성].Value); }
                            속성 = "공격판정시작"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fAtkCheckStart = float.Parse(kCols[속성].Value); }
                            속성 = "공격판정끝"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fAtkCheckEnd = float.Parse(kCols[속성].Value); }

                            // Texture parts are numbered from 1 and read until the first missing
                            // or empty number. Example: 텍스쳐Part1="body", 텍스쳐Part1No1="a",
                            // 텍스쳐Part1No2="b" and no 텍스쳐Part2 give dicPartType {"body": ["a",
                            // "b"]}. If Part1 and Part3 exist but Part2 does not, reading stops
                            // after Part1.
                            byte ncont = 1;

                            속성 = "텍스쳐Part" + ncont;
                            if (kCols[속성] != null && kCols[속성].Value != string.Empty)
                            {
                                // Created only when 텍스쳐Part1 exists, so dicPartType is null for
                                // rows without parts.
                                kTemp.dicPartType = new Dictionary<string, List<string>>();

                                while (kCols[속성] != null && kCols[속성].Value != string.Empty)
                                {
                                    string sKey = kCols[속성].Value;
                                    // Two parts with the same value collide on Add and throw
                                    // ArgumentException.
                                    kTemp.dicPartType.Add(sKey, new List<string>());

                                    byte n1cont = 1;
                                    속성 = "텍스쳐Part" + ncont + "No" + n1cont;

                                    while (kCols[속성] != null && kCols[속성].Value != string.Empty)
                                    {
                                        kTemp.dicPartType[sKey].Add(kCols[속성].Value);
                                        // The pre-increment moves to the next number before the
                                        // name is built, so No2 is tested right after No1.
                                        속성 = "텍스쳐Part" + ncont + "No" + ++n1cont;
                                    }

                                    속성 = "텍스쳐Part" + ++ncont;
                                }


                            }

                    

                            // Only the three card sections reach this point, so exactly one case
                            // matches and eType is always set.
                            switch (kXmlNodeList[i].Name)
                            {
                                case "monster":
                                    kTemp.eType = stCardInfo.e_Type.monster;
                                    break;
                                case "mercenary":
                                    kTemp.eType = stCardInfo.e_Type.mercenary;
                                    break;
                                case "object":
                                    kTemp.eType = stCardInfo.e_Type.Object;
                                    break;
                            }

                            // A repeated index is logged and dropped, so the row that comes first
                            // in the document wins.
                            if (false == mDicCardInfo.ContainsKey(kTemp.nIndex))
                            {
                                mDicCardInfo.Add(kTemp.nIndex, kTemp);

                            }
                            else
                            {
                                CDefine.DebugLog("Error 카드 중복키:" + kTemp.nIndex);
                            }
                        }
                    }
                    break;
                // Each row with a non-empty skill_index becomes one skill entry; after the last
                // row, a sentinel entry is added.
                case "mon_skill":
                    {
                        XmlNodeList kXmlMonWaveRowList = kXmlNodeList[i].ChildNodes;
                        XmlAttributeCollection kCols = null;

                        string 속성 = string.Empty;

                        for (int j = 0; j < kXmlMonWaveRowList.Count; j++)
                        {
                            kCols = kXmlMonWaveRowList[j].Attributes;

                            속성 = "skill_index";
                            if (kCols[속성] == null || kCols[속성].Value == string.Empty)
                            {
                                continue;
                            }

                            stMonsterSkill kTemp = new stMonsterSkill();

                            속성 = "skill_index"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.nSkillIndex = int.Parse(kCols[속성].Value); }

                            // type goes through int.Parse, not byte.Parse, so any int is accepted
                            // and cast to e_Type.
                            속성 = "type"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.eType = (stMonsterSkill.e_Type)(int.Parse(kCols[속성].Value)); }
                            속성 = "child"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.nChildIndex = int.Parse(kCols[속성].Value); }

                            속성 = "name"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.strName = kCols[속성].Value; }
                            속성 = "comment"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.strComment = kCols[속성].Value; }

                            속성 = "time"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fTime = float.Parse(kCols[속성].Value); }

                            속성 = "jump_angle"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fJumpAngle = float.Parse(kCols[속성].Value); }
                            // jump_camera, jump_attck, 돌진유도 and 슈퍼아머 are parsed as bytes, so their
                            // values must lie in 0..255.
                            속성 = "jump_camera"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.nJumpCamera = byte.Parse(kCols[속성].Value); }
                            속성 = "jump_attck"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.bJumpAttck = byte.Parse(kCols[속성].Value); }

                            속성 = "damage_per"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fDamagePercent = float.Parse(kCols[속성].Value); }

                            속성 = "효과종류"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.eOption = (stMonsterSkill.e_Option)byte.Parse(kCols[속성].Value); }
                            속성 = "속성효과"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fOptionValue = float.Parse(kCols[속성].Value); }

                            속성 = "regen_index"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.strRegenIndex = kCols[속성].Value; }
                            속성 = "스킬후딜레이"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.bCoolTime = float.Parse(kCols[속성].Value); }
                            속성 = "애니메이션"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.strAniName = kCols[속성].Value; }
                            속성 = "애니_속도"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fAniSpeed = float.Parse(kCols[속성].Value); }

                            속성 = "공격판정시작"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fAtkCheckStart = float.Parse(kCols[속성].Value); }
                            속성 = "공격판정끝"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fAtkCheckEnd = float.Parse(kCols[속성].Value); }


                            속성 = "돌진유도"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.bAtkDashTracking = byte.Parse(kCols[속성].Value); }
                            속성 = "슈퍼아머"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.bAtkSuperArmor = byte.Parse(kCols[속성].Value); }

                            속성 = "링크_범위"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fLinkRange = float.Parse(kCols[속성].Value); }
                            속성 = "링크_선딜레이"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.fLinkDelay = float.Parse(kCols[속성].Value); }

                            byte ncont = 1;

                            속성 = "summon_wave_index" + ncont;
                            // Created for every row, so it is empty rather than null when
                            // summon_wave_index1 is absent. Example: summon_wave_index1="5" and
                            // summon_wave_index2="7" give [5, 7].
                            kTemp.listSummonWaveIndex = new List<int>();
                            while (kCols[속성] != null && kCols[속성].Value != string.Empty)
                            {
                                kTemp.listSummonWaveIndex.Add(int.Parse(kCols[속성].Value));
                                속성 = "summon_wave_index" + ++ncont;
                            }


                            ncont = 1;

                            // All four missile lists are created only when 미사일Index1 exists.
                            // Without it they stay null, and any shoot-point, delay or position
                            // attributes are ignored.
                            속성 = "미사일Index" + ncont;
                            if (kCols[속성] != null && kCols[속성].Value != string.Empty)
                            {
                                kTemp.listAtkMissileIndex = new List<int>();
                                kTemp.listAtkShootPointName = new List<string>();
                                kTemp.listCoolTime = new List<float>();
                                kTemp.listAtkShootPointPos = new List<Vector3>();

                                while (kCols[속성] != null && kCols[속성].Value != string.Empty)
                                {
                                    kTemp.listAtkMissileIndex.Add(int.Parse(kCols[속성].Value));
                                    속성 = "미사일Index" + ++ncont;
                                }


                                ncont = 1;

                                // Names, delays and positions each count from 1 on their own, so
                                // their lengths can differ from listAtkMissileIndex.
                                속성 = "미사일발사위치" + ncont;
                                if (kCols[속성] != null && kCols[속성].Value != string.Empty)
                                {
                                    while (kCols[속성] != null && kCols[속성].Value != string.Empty)
                                    {
                                        kTemp.listAtkShootPointName.Add(kCols[속성].Value);
                                        속성 = "미사일발사위치" + ++ncont;
                                    }
                                }

                                ncont = 1;

                                속성 = "미사일선딜레이" + ncont;
                                if (kCols[속성] != null && kCols[속성].Value != string.Empty)
                                {
                                    while (kCols[속성] != null && kCols[속성].Value != string.Empty)
                                    {
                                        kTemp.listCoolTime.Add(float.Parse(kCols[속성].Value));
                                        속성 = "미사일선딜레이" + ++ncont;
                                    }
                                }

                                ncont = 1;

                                // Positions are built in three passes. xN appends the vector (xN,
                                // 0, 0), then yN and zN overwrite the y and z of the element at
                                // N-1. Each yN or zN needs a matching xN, or the indexer throws
                                // ArgumentOutOfRangeException. Example: x1="1", y1="2" and no z1
                                // give (1, 2, 0).
                                속성 = "x" + ncont;
                                if (kCols[속성] != null && kCols[속성].Value != string.Empty)
                                {
                                    while (kCols[속성] != null && kCols[속성].Value != string.Empty)
                                    {
                                        kTemp.listAtkShootPointPos.Add(new Vector3(float.Parse(kCols[속성].Value), 0, 0));
                                        속성 = "x" + ++ncont;
                                    }
                                }

                                ncont = 1;

                                속성 = "y" + ncont;
                                if (kCols[속성] != null && kCols[속성].Value != string.Empty)
                                {
                                    while (kCols[속성] != null && kCols[속성].Value != string.Empty)
                                    {
                                        // The list indexer returns a copy of the Vector3, so the
                                        // element is copied into the static CDefine.VEC3_MOVE,
                                        // changed there and written back. Assigning .y on the
                                        // indexer result directly would not compile.
                                        CDefine.VEC3_MOVE = kTemp.listAtkShootPointPos[ncont - 1];
                                        CDefine.VEC3_MOVE.y = float.Parse(kCols[속성].Value);
                                        kTemp.listAtkShootPointPos[ncont - 1] = CDefine.VEC3_MOVE;
                                        속성 = "y" + ++ncont;
                                    }
                                }

                                ncont = 1;

                                속성 = "z" + ncont;
                                if (kCols[속성] != null && kCols[속성].Value != string.Empty)
                                {
                                    while (kCols[속성] != null && kCols[속성].Value != string.Empty)
                                    {
                                        CDefine.VEC3_MOVE = kTemp.listAtkShootPointPos[ncont - 1];
                                        CDefine.VEC3_MOVE.z = float.Parse(kCols[속성].Value);
                                        kTemp.listAtkShootPointPos[ncont - 1] = CDefine.VEC3_MOVE;
                                        속성 = "z" + ++ncont;
                                    }
                                }
                            }

                            ncont = 1;

                            속성 = "헤엄y" + ncont;
                            if (kCols[속성] != null && kCols[속성].Value != string.Empty)
                            {
                                // Stays null unless 헤엄y1 is present; the heights are read until
                                // the first gap.
                                kTemp.listSwimHeight = new List<float>();

                                while (kCols[속성] != null && kCols[속성].Value != string.Empty)
                                {
                                    kTemp.listSwimHeight.Add(float.Parse(kCols[속성].Value));
                                    속성 = "헤엄y" + ++ncont;
                                }
                            }

                            // Skill indexes are not checked for repeats here, so a repeated
                            // skill_index makes Add throw ArgumentException and stops the load.
                            mDicMonsterSkill.Add(kTemp.nSkillIndex, kTemp);
                        }

                        // The sentinel is a delay-type skill stored under int.MaxValue, with every
                        // other field at its default. It is added once per mon_skill section, so a
                        // second such section throws on the duplicate key.
                        stMonsterSkill kNull = new stMonsterSkill();
                        kNull.nSkillIndex = int.MaxValue;
                        kNull.eType = stMonsterSkill.e_Type.delay;

                        mDicMonsterSkill.Add(kNull.nSkillIndex, kNull);
                    }
                    break;
                case "skill_set":
                    {
                        XmlNodeList kXmlMonWaveRowList = kXmlNodeList[i].ChildNodes;
                        XmlAttributeCollection kCols = null;

                        string 속성 = string.Empty;

                        for (int j = 0; j < kXmlMonWaveRowList.Count; j++)
                        {
                            kCols = kXmlMonWaveRowList[j].Attributes;

                            속성 = "mon_index";
                            if (kCols[속성] == null || kCols[속성].Value == string.Empty)
                            {
                                continue;
                            }

                            stMonsterSkillSet kTemp = new stMonsterSkillSet();
                            // The hit-skill array and both lists are created before any attribute
                            // is read, so a row that names no skills gets empty lists, not null
                            // ones.
                            kTemp.skHitSkillIndex = new stHittedSkill[3];
                            kTemp.listPassiveSkill = new List<int>();
                            kTemp.listActiveSkill = new List<stMonsterSkillSet.stActive>();

                            속성 = "mon_index"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.nMonIndex = int.Parse(kCols[속성].Value); }
                            속성 = "page"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.nPage = int.Parse(kCols[속성].Value); }

                            속성 = "create_use_skill"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.nCreateUseSkillIndex = int.Parse(kCols[속성].Value); }
                            속성 = "hit_use_skill"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.nHitUseSkillIndex = int.Parse(kCols[속성].Value); }
                            속성 = "die_use_skill"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.nDieUseSkillIndex = int.Parse(kCols[속성].Value); }

                            // The normal, skill and weak groups fill slots 2, 0 and 1, matching
                            // stSkillAction.e_Type. A group whose attributes are absent leaves its
                            // slot at the default.
                            속성 = "normal_att_use_skill"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.skHitSkillIndex[2].nSkillIndex = int.Parse(kCols[속성].Value); }
                            속성 = "normal_att_count"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.skHitSkillIndex[2].nCount = int.Parse(kCols[속성].Value); }
                            속성 = "normal_att_per"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.skHitSkillIndex[2].fPer = float.Parse(kCols[속성].Value); }

                            속성 = "skill_att_use_skill"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.skHitSkillIndex[0].nSkillIndex = int.Parse(kCols[속성].Value); }
                            속성 = "skill_att_count"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.skHitSkillIndex[0].nCount = int.Parse(kCols[속성].Value); }
                            속성 = "skill_att_per"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.skHitSkillIndex[0].fPer = float.Parse(kCols[속성].Value); }

                            속성 = "weak_att_use_skill"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.skHitSkillIndex[1].nSkillIndex = int.Parse(kCols[속성].Value); }
                            속성 = "weak_att_count"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.skHitSkillIndex[1].nCount = int.Parse(kCols[속성].Value); }
                            속성 = "weak_att_per"; if (kCols[속성] != null && kCols[속성].Value != string.Empty) { kTemp.skHitSkillIndex[1].fPer = float.Parse(kCols[속성].Value); }

                            // Passive skills are read from passive_1 upward until the first gap;
                            // passive_1="10" and passive_2="11" give [10, 11].
                            byte nPassKey = 1;

                            속성 = "passive_" + nPassKey;
                            while (kCols[속성] != null && kCols[속성].Value != string.Empty)
                            {
                                kTemp.listPassiveSkill.Add(int.Parse(kCols[속성].Value));
                                속성 = "passive_" + ++nPassKey;
                            }

                            // Each set_cycle_N opens one active group, with its cycle time taken
                            // from that attribute; groups are read until the first missing number.
                            byte nActiveSetKey = 1;

                            속성 = "set_cycle_" + nActiveSetKey;
                            while (kCols[속성] != null && kCols[속성].Value != string.Empty)
                            {
                                stMonsterSkillSet.stActive stTemp = new stMonsterSkillSet.stActive();
                                stTemp.listActiveSkill = new List<int>();
                                stTemp.fCycle = float.Parse(kCols[속성].Value);


                                byte nActKet = 1;
                                // The group and skill numbers are joined with no separator, so
                                // group 1, skill 2 is read from skill_12 and group 2, skill 1 from
                                // skill_21.
                                string stAct = "skill_" + nActiveSetKey + nActKet;
                                while (kCols[stAct] != null && kCols[stAct].Value != string.Empty)
                                {
                                    stTemp.listActiveSkill.Add(int.Parse(kCols[stAct].Value));
                                    stAct = "skill_" + nActiveSetKey + ++nActKet;
                                }




                                kTemp.listActiveSkill.Add(stTemp);

                                속성 = "set_cycle_" + ++nActiveSetKey;
                            }


                            byte nHPSkillKey = 1;

                            속성 = "hp_skill" + nHPSkillKey;
                            // listHPSkill stays null unless hp_skill1 exists. Each hp_skillN
                            // requires hpN to be present, or reading its value throws
                            // NullReferenceException. Example: hp_skill1="30" and hp1="0.5" add
                            // the pair (30, 0.5).
                            if (kCols[속성] != null && kCols[속성].Value != string.Empty)
                            {
                                kTemp.listHPSkill = new List<stMonsterSkillSet.stHPSkill>();

                                while (kCols[속성] != null && kCols[속성].Value != string.Empty)
                                {
                                    kTemp.listHPSkill.Add(new stMonsterSkillSet.stHPSkill(int.Parse(kCols[속성].Value), float.Parse(kCols["hp" + nHPSkillKey].Value)));
                                    속성 = "hp_skill" + ++nHPSkillKey;
                                }
                            }


                            // A monster's first page creates its inner dictionary, and later pages
                            // are added to it. A repeated page for the same monster throws
                            // ArgumentException.
                            if (false == mDicMonsterSkillSet.ContainsKey(kTemp.nMonIndex))
                            {
                                Dictionary<int, stMonsterSkillSet> dicTemp = new Dictionary<int, stMonsterSkillSet>();
                                dicTemp.Add(kTemp.nPage, kTemp);
                                mDicMonsterSkillSet.Add(kTemp.nMonIndex, dicTemp);
                            }
                            else
                            {
                                mDicMonsterSkillSet[kTemp.nMonIndex].Add(kTemp.nPage, kTemp);
                            }
                        }
                    }
                    break;
            }
        }

        // Releases the parsed nodes once all three tables are filled.
        kXmlDoc.RemoveAll();
        kXmlDoc = null;
    }

    public override void Update()
    {
    }

    /// <summary>
    /// Returns the stored row, or mskCardInfo when the index is absent, so a miss does not throw
    /// while the table exists.
    /// </summary>
    public stCardInfo GetCardInfo(int nCardIndex)
    {
        if (mDicCardInfo.ContainsKey(nCardIndex))
        {
            return mDicCardInfo[nCardIndex];
        }

        return mskCardInfo;
    }

    /// <summary>
    /// Returns whichever row the dictionary enumerates first, or mskCardInfo when the table is
    /// empty. Dictionary does not document its enumeration order.
    /// </summary>
    public stCardInfo GetFirstCardInfo()
    {
        foreach (int key in mDicCardInfo.Keys)
        {
            return mDicCardInfo[key];
        }

        return mskCardInfo;
    }

    /// <summary>
    /// Exposes the live dictionary; setting it replaces the table that the getters read and
    /// OnDestroy clears.
    /// </summary>
    public Dictionary<int, stCardInfo> MonsterCardInfo { get { return mDicCardInfo; } set { mDicCardInfo = value; } }

    /// <summary>
    /// Index int.MaxValue finds the sentinel added during loading, provided a mon_skill section was
    /// read.
    /// </summary>
    public stMonsterSkill GetMonsterSkill(int nSkillIndex)
    {
        if (mDicMonsterSkill.ContainsKey(nSkillIndex))
        {
            return mDicMonsterSkill[nSkillIndex];
        }

        return mskMonsterSkill;
    }

    /// <summary>
    /// Scans linearly and returns the first skill of the given type in enumeration order, or
    /// mskMonsterSkill when none matches. For e_Type.delay, the result can be the sentinel or a
    /// table row.
    /// </summary>
    public stMonsterSkill GetMonsterSkill(stMonsterSkill.e_Type eType)
    {
        foreach (int key in mDicMonsterSkill.Keys)
        {
            if (mDicMonsterSkill.ContainsKey(key))
            {
                stMonsterSkill st = mDicMonsterSkill[key];

                if (st.eType == eType)
                {
                    return mDicMonsterSkill[key];
                }
            }
        }

        return mskMonsterSkill;
    }

    /// <summary>
    /// Both the monster and the page must exist; otherwise the fallback is returned, and its list
    /// and array fields are null.
    /// </summary>
    public stMonsterSkillSet GetMonsterSkillSet(int nMonIndex, int nPage)
    {
        if (mDicMonsterSkillSet.ContainsKey(nMonIndex) && mDicMonsterSkillSet[nMonIndex].ContainsKey(nPage))
        {
            return mDicMonsterSkillSet[nMonIndex][nPage];
        }
        return mskMonsterSkillSet;
    }

    /// <summary>
    /// Gives kUnitInfo a new identifier built from unOwnerKey, then the card data, and only then
    /// resets its stat points, so the reset runs with the new card in place.
    /// </summary>
    public void FillCard(byte unOwnerKey, stCardInfo st, CUnitInfo kUnitInfo)
    {
        CDefine.CreateGUID(ref kUnitInfo.CharacterID, unOwnerKey);
        kUnitInfo.CharInfo = st;
        kUnitInfo.ResetStatsPoint();
    }
}

/// <summary>
/// Because this is a struct, every copy returned by GetMonsterSkillSet still shares its lists and
/// array with the stored entry, so changing one of them changes the table.
/// </summary>
public struct stMonsterSkillSet
{
    public int nMonIndex;
    public int nPage;
    public List<int> listPassiveSkill;

    public List<stActive> listActiveSkill;

    /// <summary>
    /// Pairs the skill index from hp_skillN with the value parsed from the matching hpN attribute.
    /// </summary>
    public struct stHPSkill
    {
        public int nIndex;
        public float hp;

        public stHPSkill(int index, float health)
        {
            nIndex = index;
            hp = health;
        }
    }

    public List<stHPSkill> listHPSkill;

    /// <summary>
    /// One active group: the cycle from set_cycle_N and the skills read from skill_N1, skill_N2 and
    /// onward.
    /// </summary>
    public struct stActive
    {
        public float fCycle;
        public List<int> listActiveSkill;
    }

    public struct stSkillAction
    {
        /// <summary>
        /// Slots of the hit-triggered skills, in the order of skHitSkillIndex: 0 skill hit,
        /// 1 weak-point hit, 2 normal hit. MAX is the slot count.
        /// </summary>
        public enum e_Type
        {
            Critical = 0,
            SuperCritical,
            Hit,
            MAX
        }
    }



    public int nCreateUseSkillIndex;
    public int nHitUseSkillIndex;
    public int nDieUseSkillIndex;

    /// <summary>
    /// Holds three slots, filled by LoadCardTable from the normal, skill and weak attribute groups.
    /// </summary>
    public stHittedSkill[] skHitSkillIndex;
}
