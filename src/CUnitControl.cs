/*
 * Loads two XML tuning tables at startup and turns them into the game's level, experience, stat,
 * rank and bot-generation formulas. LoadFromFile reads each table from streaming assets or from a
 * decrypted asset-bundle file. LoadArrowTable overwrites the static factors (including some held
 * on CItemPrice and CGamePlayUI) and fills m_dictRank; LoadPlayerTable fills ListPVPClass.
 * LoadFromFile must finish before GetRank, the rank-point methods and GetPVPClass are called,
 * since those read the loaded collections directly. Most numeric methods funnel through
 * GetLevelFactor, which lazily caches a geometric series in listLevel, so later changes to its
 * factors do not affect entries already cached.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Linq;

// 게임에 사용되는 수식에 대한 테이블을 생성한다(surface).
public class CUnitControl : CControl
{
	/// <summary>
	/// Maps root child element names of player_table.xml to switch cases in LoadPlayerTable; it is
	/// created on first use and shared by all instances.
	/// </summary>
	static Dictionary<string, int> table;
	/// <summary>
	/// Maps root child element names of arrow_num_table.xml ("arrow", "rank") to switch cases in
	/// LoadArrowTable; it is created lazily like table.
	/// </summary>
	static Dictionary<string, int> rank_table;

	/// <summary>
	/// Rank order matters: GetRank walks F through SS in declaration order, and Count marks a row
	/// with no Rank attribute so it is skipped.
	/// </summary>
	public enum e_Rank
	{
		Base,
		F,
		E,
		D,
		C,
		B,
		A,
		S,
		SS,
		Count,
	}

	/// <summary>
	/// One row of the rank table: iPoint is the threshold a score must stay below to get this rank,
	/// and iBonus is returned by GetRankBonus.
	/// </summary>
	public class CRank
	{
		public int iPoint;
		public int iBonus;

		public CRank(int p, int b)
		{
			iPoint = p;
			iBonus = b;
		}
	}

	/// <summary>
	/// Filled only from "rank" rows; GetRank needs F through SS, and the rank-point methods need
	/// Base, D and SS, or the dictionary lookup throws.
	/// </summary>
	Dictionary<e_Rank, CRank> m_dictRank = new Dictionary<e_Rank, CRank>();
	/// <summary>
	/// Cache for GetLevelFactor: entry k holds fLevel_Factor raised to (iLevel_Base + k), grown on
	/// demand and never cleared.
	/// </summary>
	List<float> listLevel = new List<float>();
	/// <summary>
	/// PvP classes in file order with rising end honor points; GetPVPClass and the span computed in
	/// LoadPlayerTable both depend on that order.
	/// </summary>
	List<CPVPClass> ListPVPClass = new List<CPVPClass>();

	// 난이도 레벨 상수
	// PvP 스킬 타격 시 사용되는 현재 타격 ID
	public static int m_nCurrentHitID = 0;

	/// <summary>
	/// Defaults below apply until LoadArrowTable finds a non-empty attribute of the same meaning;
	/// they are static, so every instance sees the loaded values.
	/// </summary>
	static float fAttack_Factor = 100.0f;
	static float fShield_Factor = 50.0f;
	static float fItem_Factor = 1.5f;
	static float fExp_Factor = 117.0f;
	static float fHP_Factor = 500.0f;
	static float fLevel_Factor = 1.020f;
	static float fBase_Factor = 1.020f;

	static float fPvPPetDamage_Factor = 0.2f;
	/// <summary>
	/// Loaded from the "fPvPDamage" attribute and exposed as fPvPDamage.
	/// </summary>
	static float fLevel_A = 0.25f;

	static int iChapter_Level_Inc = 27;
	static int iGrade_Level_Inc = 1;
	static int iBase_Level_Inc = 2;
	static int iLevel_Base = 10;
	static int iChar_Level_Inc = 4;
	static int iBotItemLevel = 7;


	// 공유 보상 수치(참여보상, 스테이지 클리어 보상, 뽑기 공유, 등급업 공유, 튜토리얼 클리어 보상)
	public static int s_ShareRewardPVP = 1;
	public static int s_ShareRewardChapterClear = 5;
	public static int s_ShareRewardLottery = 1;
	public static int s_ShareRewardRarityup = 1;
	public static int s_ShareRewardTutorialClear = 20;
	/// <summary>
	/// No attribute in the arrow table sets this one, so it stays 1.
	/// </summary>
	public static int s_ShareRewardLevelup = 1;

	public enum E_SHARE_REWARD_TYPE
	{
		NONE = 0,
		SHARE_REWARD_PVP		= 1,
		SHARE_REWARD_CHAPTERCLEAR	= 2,
		SHARE_REWARD_LOTTERY		= 3,
		SHARE_REWARD_RARITYUP		= 4,
		SHARE_REWARD_TUTORIALCLEAR	= 5,
		SHARE_REWARD_LEVELUP		= 6
	}

	/// <summary>
	/// Each value is the player level itself, so casting a level straight to this enum hits a
	/// member only at 5, 10, 15, 20 or 25.
	/// </summary>
	public enum E_SHARE_REWARD_LEVELUP_LEVEL
	{
		NONE = 0,
		LEVEL_1 = 5,
		LEVEL_2 = 10,
		LEVEL_3 = 15,
		LEVEL_4 = 20,
		LEVEL_5 = 25,
	}


	public CUnitControl(CControl.EControlID e, float t) : base(e, t) { }

	public override void OnDestroy()
	{
	}
	public override void Init ()
	{
	}
	
	/// <summary>
	/// The arrow table loads first, then the player table, and the load-complete count is raised
	/// only after both; an exception in either skips that call. m_dictRank and ListPVPClass are
	/// appended to without clearing, so a second load on the same instance adds the PvP classes
	/// again and throws on the first repeated rank.
	/// </summary>
	public override void LoadFromFile ()
	{
		#region 난이도 테이블 로드
		{
			string fileName = "arrow_num_table.xml";

			XmlDocument pDoc = new XmlDocument();

			string path = ResourceSwitcher.StreamingAssetFilePath + fileName;

			// In resource mode the plain XML comes from streaming assets; otherwise the file named
			// by the update info is read from the local bundle path and decrypted with a key built
			// from a fixed prefix plus the file name.
			if(ResourceSwitcher.Mode == ResourceSwitcher.eMode.eResources) {

				Stream stream = CDefine.LoadStreamingAsset( path );
				
				// 해당 Stream을 로드해서 DOM을 구성한다.
				pDoc.Load( stream );

			} else {
				path = ResourceSwitcher.LocalAssetBundlePath + ResourceSwitcher.GetXmlUpdateInfo( fileName ).completeName;
				Stream pStream = new MemoryStream( CEncryptor.DecryptToByte( path, "YOUR_ASSET_KEY_PREFIX" + Path.GetFileName(fileName) ) );
				// 해당 Stream을 로드해서 DOM을 구성한다.
				pDoc.Load( pStream );			
			}

			LoadArrowTable( pDoc );
		}
		#endregion

		#region 유저 테이블 로드
		{
			string fileName = "player_table.xml";
			// 해당 XML 파일을 메모리에 로드시킨다.
			XmlDocument pDoc = new XmlDocument();
			
			string path = ResourceSwitcher.StreamingAssetFilePath + fileName;

			if(ResourceSwitcher.Mode == ResourceSwitcher.eMode.eResources) {

				Stream stream = CDefine.LoadStreamingAsset( path );
				
				// 해당 Stream을 로드해서 DOM을 구성한다.
				pDoc.Load( stream );

			} else {
				path = ResourceSwitcher.LocalAssetBundlePath + ResourceSwitcher.GetXmlUpdateInfo( fileName ).completeName;
				Stream pStream = new MemoryStream( CEncryptor.DecryptToByte( path, "YOUR_ASSET_KEY_PREFIX" + Path.GetFileName(fileName) ) );
				// 해당 Stream을 로드해서 DOM을 구성한다.
				pDoc.Load( pStream );			
			}

			LoadPlayerTable( pDoc );
		}
		#endregion

		// 테이블 로드가 완료 되었으면 카운트를 증가 시킨다.
		CSingleton<CClient>.Instance.AddControlLoadComplete();
	}

	/// <summary>
	/// Reads each row under a "PVPClass" element into a CPVPClass and appends it; rows whose index
	/// is missing or empty are skipped, and Int32.Parse throws on a non-numeric value.
	/// </summary>
	void LoadPlayerTable( XmlDocument doc ) {
		XmlElement rootNode = doc.DocumentElement;	// 최상위 노드를 가져온다
		XmlNodeList nodes = rootNode.ChildNodes;	// 루트의 하위 노드를 전부 가져온다
		for( int i = 0; i < nodes.Count; i++ ) {
			XmlNodeList childNodes = nodes[i].ChildNodes;
			XmlAttributeCollection childAttributes = null;
			string attName = string.Empty;
			if( table == null )
				table = new Dictionary<string, int>() {
					{ "PVPClass", 0 },
				};
			int nTableType;
			if( table.TryGetValue( nodes[i].Name, out nTableType ))
				switch( nTableType ) {
					case 0:
					{
						for( int j = 0; j < childNodes.Count; j++ ) {
							childAttributes = childNodes[j].Attributes;
							attName = "index";
							if (childAttributes[attName] == null || childAttributes[attName].Value == string.Empty)
								continue;
							CPVPClass pPVPClass = new CPVPClass( );
							attName = "index";
							if( childAttributes[attName] != null && childAttributes[attName].Value != string.Empty )
								pPVPClass.m_nIndex = System.Int32.Parse( childAttributes[attName].Value );
							attName = "MaxPoint";
							if( childAttributes[attName] != null && childAttributes[attName].Value != string.Empty )
								pPVPClass.m_nEndHonorPoint = System.Int32.Parse( childAttributes[attName].Value );
							attName = "Chapter";
							if( childAttributes[attName] != null && childAttributes[attName].Value != string.Empty )
								pPVPClass.m_nChapter = System.Int32.Parse( childAttributes[attName].Value );
							attName = "GoldBonus";
							if( childAttributes[attName] != null && childAttributes[attName].Value != string.Empty )
								pPVPClass.m_nGoldBonus = System.Int32.Parse( childAttributes[attName].Value );
							attName = "Class";
							if( childAttributes[attName] != null && childAttributes[attName].Value != string.Empty )
								pPVPClass.m_nClass = System.Int32.Parse( childAttributes[attName].Value );
							// m_nMaxHonorPoint is the width of this class's honor band: with end
							// points 100 then 300, the first class gets 100 and the second 300 -
							// 100 = 200.
							if( ListPVPClass.Count == 0 )
								pPVPClass.m_nMaxHonorPoint = pPVPClass.m_nEndHonorPoint;
							else
								pPVPClass.m_nMaxHonorPoint = pPVPClass.m_nEndHonorPoint - ListPVPClass.Last().m_nEndHonorPoint;
							ListPVPClass.Add( pPVPClass );
						}
					}
						break;
				}
		}
		// 사용이 끝났으니 메모리 정리
		doc.RemoveAll( );
		doc = null;
	}

	/// <summary>
	/// Reads "arrow" rows into the static tuning values and "rank" rows into m_dictRank. Every
	/// attribute is optional: missing or empty leaves the current value, and if several arrow rows
	/// exist, later rows overwrite earlier ones. Floats parse with the invariant culture while ints
	/// use int.Parse with the current culture.
	/// </summary>
	void LoadArrowTable(XmlDocument doc)
	{
		XmlElement rootNode = doc.DocumentElement;		// 최상위 노드를 가져온다

		XmlNodeList nodes = rootNode.ChildNodes;		// 루트의 하위 노드를 전부 가져온다
		for (int i = 0; i < nodes.Count; i++)
		{
			XmlNodeList childNodes = nodes[i].ChildNodes;
			XmlAttributeCollection childAttributes = null;
			string attName = string.Empty;

			if (rank_table == null)
				rank_table = new Dictionary<string, int>()
				{
					{ "arrow", 0 },
					{ "rank", 1 },
				};
			int nTableType;
			if( rank_table.TryGetValue( nodes[i].Name, out nTableType ))
				switch( nTableType ) {
					case 0:
					{
						for( int j = 0; j < childNodes.Count; j++ ) {
							childAttributes = childNodes[j].Attributes;
							attName = "fAttack_Factor";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								fAttack_Factor = float.Parse(childAttributes[attName].Value, CultureInfo.InvariantCulture);
							attName = "fShield_Factor";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								fShield_Factor = float.Parse(childAttributes[attName].Value, CultureInfo.InvariantCulture);
							attName = "fItem_Factor";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								fItem_Factor = float.Parse(childAttributes[attName].Value, CultureInfo.InvariantCulture);
							attName = "fExp_Factor";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								fExp_Factor = float.Parse(childAttributes[attName].Value, CultureInfo.InvariantCulture);
							attName = "fHP_Factor";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								fHP_Factor = float.Parse(childAttributes[attName].Value, CultureInfo.InvariantCulture);
							attName = "fLevel_Factor";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								fLevel_Factor = float.Parse(childAttributes[attName].Value, CultureInfo.InvariantCulture);
							attName = "fBase_Factor";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								fBase_Factor = float.Parse(childAttributes[attName].Value, CultureInfo.InvariantCulture);

							attName = "iLevel_Base";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								iLevel_Base = int.Parse(childAttributes[attName].Value);
							attName = "iBotItemLevel";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								iBotItemLevel = int.Parse(childAttributes[attName].Value);
							attName = "iChapter_Level_Inc";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								iChapter_Level_Inc = int.Parse(childAttributes[attName].Value);
							attName = "iGrade_Level_Inc";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								iGrade_Level_Inc = int.Parse(childAttributes[attName].Value);
							attName = "iBase_Level_Inc";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								iBase_Level_Inc = int.Parse(childAttributes[attName].Value);
							attName = "iChar_Level_Inc";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								iChar_Level_Inc = int.Parse(childAttributes[attName].Value);

							// These three multipliers are the weights GetUserItemCoLevel gives
							// weapon, armor and accessory slots, and fGem_Factor also scales
							// GetRuneAttack.
							attName = "fWeapon_Factor";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								CItemPrice.m_fWeaponBoxPriceMultiplier = float.Parse(childAttributes[attName].Value, CultureInfo.InvariantCulture);
							attName = "fArmor_Factor";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								CItemPrice.m_fArmorBoxPriceMultiplier = float.Parse(childAttributes[attName].Value, CultureInfo.InvariantCulture);
							attName = "fGem_Factor";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								CItemPrice.m_fAccessoryBoxPriceMultiplier = float.Parse(childAttributes[attName].Value, CultureInfo.InvariantCulture);
							attName = "fPvPPetDamage";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								fPvPPetDamage_Factor = float.Parse(childAttributes[attName].Value, CultureInfo.InvariantCulture);
							attName = "fPvPDamage";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								fLevel_A = float.Parse(childAttributes[attName].Value, CultureInfo.InvariantCulture);
							attName = "fBotSkillDelay";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								CGamePlayUI.fBotMaxTimer = float.Parse(childAttributes[attName].Value, CultureInfo.InvariantCulture);
							attName = "fBotAimBound";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								CGamePlayUI.fBotRange = float.Parse(childAttributes[attName].Value, CultureInfo.InvariantCulture);
							attName = "fBotAIDelay";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								CGamePlayUI.fBotAutoHitTimer = float.Parse(childAttributes[attName].Value, CultureInfo.InvariantCulture);
							attName = "iBotSkillRate";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								CGamePlayUI.nSelectEffectCount = int.Parse(childAttributes[attName].Value);
							attName = "iBotAimRate";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								CGamePlayUI.nSelectSkillCount = int.Parse(childAttributes[attName].Value);
							attName = "iBotFullChargeRate";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								CGamePlayUI.nRandomShootCount = int.Parse(childAttributes[attName].Value);
							attName = "iBotChargeBase";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								CGamePlayUI.nShootSuccessRate = int.Parse(childAttributes[attName].Value);


							// 공유보상 수치
							attName = "iShareRewardPVP";
							if(childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								s_ShareRewardPVP = int.Parse(childAttributes[attName].Value);

							attName = "iShareRewardChapterClear";
							if(childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								s_ShareRewardChapterClear = int.Parse(childAttributes[attName].Value);

							attName = "iShareRewardLottery";
							if(childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								s_ShareRewardLottery = int.Parse(childAttributes[attName].Value);

							attName = "iShareRewardRarityup";
							if(childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								s_ShareRewardRarityup = int.Parse(childAttributes[attName].Value);
							
							attName = "iShareRewardTutorialClear";
							if(childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								s_ShareRewardTutorialClear = int.Parse(childAttributes[attName].Value);
						}
					}
						break;
					case 1:
					{
						for( int j = 0; j < childNodes.Count; j++ ) {
							// Count is the "no rank given" marker; such rows, and ranks at or past
							// Count, are not stored, while a repeated rank makes Dictionary.Add
							// throw.
							e_Rank rank = e_Rank.Count;
							int nPoint = 0;
							int nBonus = 0;
							childAttributes = childNodes[j].Attributes;
							attName = "Rank";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								rank = (e_Rank)Int32.Parse(childAttributes[attName].Value);
							attName = "Point";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								nPoint = Int32.Parse(childAttributes[attName].Value);
							attName = "Bonus";
							if (childAttributes[attName] != null && childAttributes[attName].Value != string.Empty)
								nBonus = Int32.Parse(childAttributes[attName].Value);
							if( rank < e_Rank.Count )
								m_dictRank.Add( rank, new CRank( nPoint, nBonus ) );
						}
					}
						break;
				}
		}

		// 사용이 끝났으니 메모리 정리
		doc.RemoveAll();
		doc = null;

	}

	public override void Update ()
	{

	}

	/// <summary>
	/// Picks the last class in list order whose end point is at or below point and whose chapter is
	/// at or below chapter. With end points 100, 300 and 600 all in chapter 1, point 350 returns
	/// the 300 class. When none match it falls back to the first class, which throws if the list is
	/// empty.
	/// </summary>
	public CPVPClass GetPVPClass( int point, int chapter)
	{
		int p = point;
		int c = chapter;
		lock (ListPVPClass)
		{
			CPVPClass pvpClass = ListPVPClass.LastOrDefault(delegate(CPVPClass x) 
			{
				return x.m_nEndHonorPoint <= p && x.m_nChapter <= c;
			});
			if( pvpClass == null )
				pvpClass = ListPVPClass.First();
			return pvpClass;
		}
	}

	// 레벨 가중치
	public float GetLevelFactor(int level)
	{
		// Levels 0 and 1 both map to cache index 0, so level L uses fLevel_Factor^(iLevel_Base + L
		// - 1) minus fBase_Factor.
		if (level > 0)
			level--;

		if (level < listLevel.Count)
		{
			return listLevel[level] - fBase_Factor;
		}
		else
		{
			int iStart = listLevel.Count;
			if (iStart <= 0)
			{
				// With defaults the seed is 1.02^10 ≈ 1.219, so GetLevelFactor(1) ≈ 1.219 - 1.02 ≈
				// 0.199.
				listLevel.Add(Mathf.Pow(fLevel_Factor, (float)iLevel_Base));
				iStart = 0;
			}
			else
			{
				// Steps back so the loop starts at the last cached entry and appends from there;
				// with 1 cached entry and level 2 it appends indexes 1 and 2.
				iStart--;
			}

			for (int i = iStart; i < level; i++)
			{
				listLevel.Add(listLevel[i] * fLevel_Factor);
			}

			return listLevel[level] - fBase_Factor;
		}
	}

	/// <summary>
	/// 해당 레벨을 도달하는데 필요한 경험치량
	/// </summary>
	/// <returns>필요 경험치</returns>
	/// <param name="level">레벨</param>
	public int LevelNeedExp(int level)
	{
		// Each character level spans iChar_Level_Inc sublevels of the factor curve: with the
		// default 4, level 1 sums factors for 1 to 4 and level 2 for 5 to 8. Each term is
		// truncated to int before adding.
		if (level > 0)
			level--;

		int myLevel = (level * iChar_Level_Inc) + 1;
		int needExp = 0;
		for (int i = 0; i < iChar_Level_Inc; i++)
		{
			needExp += (int)(fExp_Factor * GetLevelFactor(myLevel + i));
		}
		return needExp;
	}

	/// <summary>
	/// Total experience at the start of a level: the sum of LevelNeedExp for levels 1 to level - 1,
	/// so any level of 1 or below gives 0.
	/// </summary>
	public int LevelToExp(int level)
	{
		int exp = 0;
		for (int i = 1; i < level; i++)
		{
			exp += LevelNeedExp(i);
		}
		return exp;
	}

	/// <summary>
	/// Walks the cumulative requirement until it exceeds exp; exp exactly on a threshold counts as
	/// the next level. If level 1 needs 100, exp 100 returns 2.
	/// </summary>
	public int ExpToLevel(int exp)
	{
		int needExp = LevelNeedExp(1);
		int level = 1;
		while (needExp <= exp)
		{
			needExp += LevelNeedExp(++level);
		}
		return level;
	}

	/// <summary>
	/// Returns experience gained inside the current level, that is exp minus
	/// LevelToExp(ExpToLevel(exp)); after the loop needExp is the cumulative total through that
	/// level, so adding back its own requirement gives the level's start.
	/// </summary>
	public int LevelToGainExp(int exp)
	{
		int needExp = LevelNeedExp(1);
		int level = 1;
		while (needExp <= exp)
		{
			needExp += LevelNeedExp(++level);
		}
		return exp + LevelNeedExp(level) - needExp;
	}

	/// <summary>
	/// Each t is progress inside a level divided by the requirement of the level passed in as the
	/// grade byte. For grades 2 and 3 with t0 0.25 and t1 0.75 the first branch returns 1 + 0.5 =
	/// 1.5.
	/// </summary>
	public float DiffExpGrowUpPercent(int nExp0, byte bGrade0, int nExp1, byte bGrade1)
	{
		int diffGrade = bGrade1 - bGrade0;
		float t0 = (float)LevelToGainExp(nExp0) / LevelNeedExp(bGrade0);
		float t1 = (float)LevelToGainExp(nExp1) / LevelNeedExp(bGrade1);

		if (t0 < t1)
			return diffGrade + (t1 - t0);
		else
			return diffGrade - 1 + (1 - t1 + t0);
	}

	/// <summary>
	/// Ignores nGrade and always returns 7.
	/// </summary>
	public int GetArrowNumber(int nGrade)
	{
		return 7;
	}

	/// <summary>
	/// Uses the factor at sublevel iChar_Level_Inc * n; with defaults n = 1 gives (int)(500 *
	/// (1.02^13 - 1.02)) = 136.
	/// </summary>
	public int GetHP(int n)
	{
		return (int)(fHP_Factor * GetLevelFactor(iChar_Level_Inc * n));
	}

	public int GetAttack(int n)
	{
		return (int)(fAttack_Factor * GetLevelFactor(iChar_Level_Inc * n));
	}

	public int GetShield(int n)
	{
		return (int)(fShield_Factor * GetLevelFactor(iChar_Level_Inc * n));
	}

	/// <summary>
	/// Converts character level, grade and level increment into a point on the factor curve;
	/// 1-based counts drop by one first. With defaults, 3, 2 and 5 give 2*2 + 27*1 + 1*5 + 1 = 37.
	/// </summary>
	public int GetItemCoLevel(int nCharLevel, int nGrade, int nLevelIncrement)
	{
		if (nGrade > 0)
			nGrade--;
		if (nCharLevel > 0)
			nCharLevel--;
		return (iBase_Level_Inc * nCharLevel) + (iChapter_Level_Inc * nGrade) + (iGrade_Level_Inc * nLevelIncrement) + 1;
	}


	// 강화 보석의 경우 장비 등급보다 보석 등급의 난이도가 더 중요해서 따로 계산한다.
	public int GetRuneAttack(int n, int nGradeLevel, int nLevel)
	{
		return (int)(CItemPrice.m_fAccessoryBoxPriceMultiplier * fAttack_Factor * GetLevelFactor(GetItemCoLevel(n, nGradeLevel, nLevel)));
	}

	public int GetItemAttack(int n, int nGradeLevel, int nLevel)
	{
		return (int)(fItem_Factor * fAttack_Factor * GetLevelFactor(GetItemCoLevel(n, nGradeLevel, nLevel)));
	}

	public int GetItemShield(int n, int nGradeLevel, int nLevel)
	{
		return (int)(fItem_Factor * fShield_Factor * GetLevelFactor(GetItemCoLevel(n, nGradeLevel, nLevel)));
	}

	/// <summary>
	/// Returns the first rank from F upward whose threshold is above iPoint; a score at or above
	/// the SS threshold falls through to SS, and a score below F's threshold gets F.
	/// </summary>
	public CUnitControl.e_Rank GetRank( int iPoint )
	{
		for( e_Rank e = CUnitControl.e_Rank.F; e < e_Rank.Count; e++ ) {
			if( iPoint < m_dictRank[e].iPoint ) {
				return e;
			}
		}
		return e_Rank.SS;
	}

	/// <summary>
	/// PvP uses the D..SS score range and non-PvP uses Base..D. In survival with iRankingMax &gt;
	/// 0, the range is split into iRankingMax bands and iLosePoint (capped at max - 1) picks one:
	/// range 0..100, max 4, lose 1 gives 25..50. The span above iBase is then scaled by kills over
	/// kills plus team wasted kills, then by 30% plus 70% of deaths over the rebirth gauge. Non-PvP
	/// with Base 0, D 101, 3 kills, 1 wasted, 5 of 10 deaths gives 100*3/4 = 75, then 75*65/100 =
	/// 48.
	/// </summary>
	public int GetRankPoint( stMapInfo.e_Type eType, int iDeath, int iRebirthGauge, int iKill, int iTeamWastedKill, int iLosePoint, int iRankingMax, bool bPVP )
	{
		int iBest = GetBestRankPoint( bPVP );
		int iBase = GetBaseRankPoint( bPVP );
		int iCalc = iBest - iBase;
		if (eType == stMapInfo.e_Type.survival
			&& iRankingMax > 0)
		{
			if (iLosePoint >= iRankingMax)
				iLosePoint = iRankingMax - 1;
			iBest = iBase + (iCalc * (iLosePoint + 1) / iRankingMax);
			iBase = iBase + (iCalc * iLosePoint / iRankingMax);
		}
		iCalc = iKill + iTeamWastedKill;
		iBest -= iBase;
		if (iCalc > 0)
			iBest = iBest * iKill / iCalc;
		if (iRebirthGauge > 0)
		{
			if (iDeath > iRebirthGauge)
				iDeath = iRebirthGauge;
			iBest = iBest * (30 + (70 * iDeath / iRebirthGauge)) / 100;
		}
		return iBase + iBest;
	}

	public int GetBestRankPoint( bool bPVP )
	{
		// One below the next rank's threshold, the highest score still inside the top rank of the
		// range.
		return m_dictRank[bPVP ? e_Rank.SS : e_Rank.D].iPoint - 1;
	}

	public int GetBaseRankPoint( bool bPVP )
	{
		return m_dictRank[bPVP ? e_Rank.D : e_Rank.Base].iPoint;
	}

	public int GetRankBonus( CUnitControl.e_Rank eRank )
	{
		return m_dictRank[eRank].iBonus;
	}

	/// <summary>
	/// Weighted mean with weight 1 on the character and fItem_Factor on items: 20 and 30 with 1.5
	/// give (20 + 45) / 2.5 = 26.
	/// </summary>
	public float GetUserTotalCoLevel(float char_level, float item_level)
	{		
		return (char_level + fItem_Factor * item_level) / (1 + fItem_Factor);
	}

	public float GetUserTotalCoLevel( CUserInfo i )
	{
		return GetUserTotalCoLevel( GetUserCharCoLevel( i ), GetUserItemCoLevel( i ) );
	}

	/// <summary>
	/// Weighted mean of the co-levels of five slots with weights weapon, armor and three times
	/// accessory; an empty slot adds nothing to the sum but still counts in the divisor, so it
	/// pulls the mean down as a zero.
	/// </summary>
	public float GetUserItemCoLevel(CUserInfo i)
	{
		float item_level = 0;

		CItem pItem = i.GetItemParts( CItemInfo.e_Part.weapon );
		if( pItem != null ) {
			item_level = CItemPrice.m_fWeaponBoxPriceMultiplier * GetItemCoLevel( pItem.ENHANCE_PLUS, pItem.ENHANCE, pItem.LEVEL );
		}
		pItem = i.GetItemParts( CItemInfo.e_Part.armor );
		if( pItem != null ) {
			item_level += CItemPrice.m_fArmorBoxPriceMultiplier * GetItemCoLevel( pItem.ENHANCE_PLUS, pItem.ENHANCE, pItem.LEVEL );
		}
		pItem = i.GetItemParts( CItemInfo.e_Part.earring );
		if( pItem != null ) {
			item_level += CItemPrice.m_fAccessoryBoxPriceMultiplier * GetItemCoLevel( pItem.ENHANCE_PLUS, pItem.ENHANCE, pItem.LEVEL );
		}
		pItem = i.GetItemParts( CItemInfo.e_Part.necklace );
		if( pItem != null ) {
			item_level += CItemPrice.m_fAccessoryBoxPriceMultiplier * GetItemCoLevel( pItem.ENHANCE_PLUS, pItem.ENHANCE, pItem.LEVEL );
		}
		pItem = i.GetItemParts( CItemInfo.e_Part.ring );
		if( pItem != null ) {
			item_level += CItemPrice.m_fAccessoryBoxPriceMultiplier * GetItemCoLevel( pItem.ENHANCE_PLUS, pItem.ENHANCE, pItem.LEVEL );
		}

		return item_level / ( CItemPrice.m_fWeaponBoxPriceMultiplier + CItemPrice.m_fArmorBoxPriceMultiplier + 3 * CItemPrice.m_fAccessoryBoxPriceMultiplier );
	}

	public float GetUserCharCoLevel(CUserInfo i)
	{		
		return iChar_Level_Inc * ExpToLevel( i.Exp );
	}

	/// <summary>
	/// Returns -2 while the user control is dismantling; otherwise r of 0 gives +1, 1 or 2 gives
	/// -1, and anything else gives 0.
	/// </summary>
	int GetBotRandomPartLevel()
	{
		if( ((CUserControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_USER_CONTROL)).isDismantlement )
			return -2;

		int r = CDefine.RANDOM.Next(10);

		int botPartLevelInc;
		if (r < 1)
			botPartLevelInc = 1;
		else if (r < 3)
			botPartLevelInc = -1;
		else
			botPartLevelInc = 0;

		return botPartLevelInc;
	}

	// 유저 값(maxlevel, level, CO)을 기반으로 캐릭터를 하나 생성한다.
	public CUser CreateBotUser( CUserInfo main_user_info, string pid )
	{
		// The item control is fetched from the client under the CI_START_INIT ID.
		CItemControl pItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
		CUser bot = new CUser();		

		// 유저의 CO로부터 파츠 레벨 계산
		float CO_item = GetUserItemCoLevel(main_user_info);
		float CO_char = GetUserCharCoLevel(main_user_info);
		// CO_char is iChar_Level_Inc times the user's level, so this is the user's level plus the
		// random offset, never below 3.
		int char_level = (int)(CO_char / iChar_Level_Inc) + GetBotRandomPartLevel();
		int ChapterNumber = main_user_info.GetPlayerChapter();

		if (char_level < 3)
			char_level = 3;

		bot.szUID = Int64.MaxValue.ToString();
		bot.AccountID = Int64.MaxValue;
		bot.User_Info.strSID = main_user_info.strSID;
		// LevelToExp puts the bot exactly at the start of char_level.
		bot.User_Info.Exp = LevelToExp(char_level);
		bot.User_Info.iTitleID = 0;
		bot.User_Info.iExpBoosterRemained = 0;
		bot.User_Info.iGoldBoosterRemained = 0;
		bot.User_Info.iHonorPoint = 0;
		bot.User_Info.iRankPoint = 0;
		bot.User_Info.strGuildName = string.Empty;
		bot.Name = pid;
		bot.User_Info._byUserState = 0;
		bot.User_Info.iBattleLevel = 1;

		// Removes the chapter offset so the rest works relative to the chapter's first level.
		CO_char = CO_char - (iChapter_Level_Inc * (ChapterNumber - 1));
		CO_item = CO_item - (iChapter_Level_Inc * (ChapterNumber - 1));

		// Rescales by (iBotItemLevel * iBase_Level_Inc) / iChapter_Level_Inc, 14/27 with defaults;
		// then the item co-level is capped at it. CO_char 40 and CO_item 45 in chapter 1 give
		// about 20.74 for both and levelIncrement 10.
		CO_char = CO_char * (iBotItemLevel * iBase_Level_Inc) / iChapter_Level_Inc; // 결과를 iLevelIncrement단위로 맞춰준다
		if (CO_item > CO_char)
			CO_item = CO_char;
		// character 장비를 더한다
		int levelIncrement = (int)(CO_item / iBase_Level_Inc);
		if (levelIncrement < 1)
			levelIncrement = 1;
		{
			for (CItemInfo.e_Part e = CItemInfo.e_Part.weapon; e < CItemInfo.e_Part.accessory; e++)
			{
				CItem item = pItemControl.PickBotEquipItem( e, ChapterNumber, levelIncrement );
				// Item IDs count down from Int64.MaxValue by part value, so they stay distinct
				// from each other and from the pet's Int64.MaxValue - 11.
				item.ID = Int64.MaxValue - (int)e;
				item.m_bEquip = true;
				bot.User_Info.AddItem(item);
			}

			// Pets, 1
			CItem pet = pItemControl.PickBotEquipItem( CItemInfo.e_Part.pet, ChapterNumber, levelIncrement );
			pet.ID = Int64.MaxValue - 11;
			pet.m_bEquip = true;
			bot.User_Info.AddItem(pet);
		}

		// 영웅 장착
		bot.User_Info.EquipNecklaceId = Int64.MaxValue - 2;
		bot.User_Info.EquipRingId = Int64.MaxValue - 3;
		bot.User_Info.EquipEarringId = Int64.MaxValue - 4;
		// Runs after all items are added, so it sees the bot's full equipment.
		bot.User_Info.ResetStatsPoint();

		return bot;
	}

	/// <summary>
	/// Read-only views of the loaded statics; fScaleBase returns fItem_Factor and fPvPDamage
	/// returns fLevel_A.
	/// </summary>
	public static int iCharLevelIncrae{
		get{ return iChar_Level_Inc; }
	}
	public static int iChapLevelIncrea{
		get{ return iChapter_Level_Inc; }
	}
	public static int iBaseLevelIncrae{
		get{ return iBase_Level_Inc; }
	}
	public static float fScaleBase{
		get{ return fItem_Factor; }
	}
	public static float fPvPPetDamage{
		get{ return fPvPPetDamage_Factor; }
	}
	public static float fPvPDamage{
		get{ return fLevel_A; }
	}

	#region 공유 보상 수치
	/// <summary>
	/// NONE or any value outside the listed cases returns 0.
	/// </summary>
	public int GetShareRewardValue(E_SHARE_REWARD_TYPE eType)
	{
		switch(eType)
		{
		case E_SHARE_REWARD_TYPE.SHARE_REWARD_PVP:
			return s_ShareRewardPVP;
		case E_SHARE_REWARD_TYPE.SHARE_REWARD_CHAPTERCLEAR:
			return s_ShareRewardChapterClear;
		case E_SHARE_REWARD_TYPE.SHARE_REWARD_LOTTERY:
			return s_ShareRewardLottery;
		case E_SHARE_REWARD_TYPE.SHARE_REWARD_RARITYUP:
			return s_ShareRewardRarityup;
		case E_SHARE_REWARD_TYPE.SHARE_REWARD_TUTORIALCLEAR:
			return s_ShareRewardTutorialClear;
		case E_SHARE_REWARD_TYPE.SHARE_REWARD_LEVELUP:
			return s_ShareRewardLevelup;
		}
		return 0;
	}

	/// <summary>
	/// Only the exact levels 5, 10, 15, 20 and 25 map to a member; every other level returns NONE.
	/// </summary>
	public E_SHARE_REWARD_LEVELUP_LEVEL GetShareRewardLevelup(int nLevel)
	{
		switch((E_SHARE_REWARD_LEVELUP_LEVEL)nLevel)
		{
			case E_SHARE_REWARD_LEVELUP_LEVEL.LEVEL_1:
				return E_SHARE_REWARD_LEVELUP_LEVEL.LEVEL_1;
			case E_SHARE_REWARD_LEVELUP_LEVEL.LEVEL_2:
				return E_SHARE_REWARD_LEVELUP_LEVEL.LEVEL_2;
			case E_SHARE_REWARD_LEVELUP_LEVEL.LEVEL_3:
				return E_SHARE_REWARD_LEVELUP_LEVEL.LEVEL_3;
			case E_SHARE_REWARD_LEVELUP_LEVEL.LEVEL_4:
				return E_SHARE_REWARD_LEVELUP_LEVEL.LEVEL_4;
			case E_SHARE_REWARD_LEVELUP_LEVEL.LEVEL_5:
				return E_SHARE_REWARD_LEVELUP_LEVEL.LEVEL_5;
		}
		return E_SHARE_REWARD_LEVELUP_LEVEL.NONE;
	}

	/// <summary>
	/// Returns the level number as text, such as "5" for LEVEL_1, and an empty string for NONE.
	/// </summary>
	public string GetShareRewardLevelToString(E_SHARE_REWARD_LEVELUP_LEVEL eLevel)
	{
		switch(eLevel)
		{
			case E_SHARE_REWARD_LEVELUP_LEVEL.LEVEL_1:
				return ((int)E_SHARE_REWARD_LEVELUP_LEVEL.LEVEL_1).ToString();
			case E_SHARE_REWARD_LEVELUP_LEVEL.LEVEL_2:
				return ((int)E_SHARE_REWARD_LEVELUP_LEVEL.LEVEL_2).ToString();
			case E_SHARE_REWARD_LEVELUP_LEVEL.LEVEL_3:
				return ((int)E_SHARE_REWARD_LEVELUP_LEVEL.LEVEL_3).ToString();
			case E_SHARE_REWARD_LEVELUP_LEVEL.LEVEL_4:
				return ((int)E_SHARE_REWARD_LEVELUP_LEVEL.LEVEL_4).ToString();
			case E_SHARE_REWARD_LEVELUP_LEVEL.LEVEL_5:
				return ((int)E_SHARE_REWARD_LEVELUP_LEVEL.LEVEL_5).ToString();
		}
		return string.Empty;
	}
	#endregion
}
public class CPVPClass
{
	public int m_nIndex;
	public int m_nEndHonorPoint;
	public int m_nMaxHonorPoint;
	public int m_nChapter;
	public int m_nGoldBonus;
	public int m_nClass;

	public CPVPClass()
	{}
	/// <summary>
	/// Honor already earned inside this class's band: with band 200, end 300 and start 250 it
	/// returns 200 - 50 = 150.
	/// </summary>
	public int GetHonor( int nStartHonorPoint)
	{
		return m_nMaxHonorPoint - ( m_nEndHonorPoint - nStartHonorPoint );
	}
	/// <summary>
	/// Grants nPoint in full while it stays below the band's end or when nChapter is past this
	/// class's chapter; otherwise caps it at the end, so current 280, point 50, end 300 gives 20.
	/// </summary>
	public int RewardHonor( int nCurrentHonorPoint, int nPoint, int nChapter )
	{
		if( nCurrentHonorPoint + nPoint < m_nEndHonorPoint )
			return nPoint;
		if( nChapter > m_nChapter )
			return nPoint;
		return Mathf.Min( nPoint, m_nEndHonorPoint - nCurrentHonorPoint );
	}
};
