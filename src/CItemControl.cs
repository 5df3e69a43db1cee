/*
 * Loads the item table XML into lookup tables for item definitions, prices, lottery settings and
 * event shops, then uses those tables to create items, roll bot equipment and compute item power
 * and level-up steps. Init must create the per-part buckets before LoadFromFile runs. LoadFromFile
 * reads a plain or decrypted source, hands the document to LoadItem and then reports completion to
 * the client singleton. LoadItem walks each section under the root and routes every row into an
 * Add method keyed by index, level or chapter. Item lookups share a one-entry cache used by
 * GetItemInfo, SetItemInfo and NewItem, and power and price figures come from the unit control
 * taken from the client's control registry.
 */
using UnityEngine;
using System.Collections.Generic;

using System.IO;
using System.Xml;

public class CItemControl : CControl
{
	/// <summary>
	/// Sorted Rate values from the LotteryNormal section. The last entry is the upper bound for the
	/// random draw in PickLotteryNormal, and the field stays null until LoadItem finishes.
	/// </summary>
	int[] g_pLotteryNormalProb;

	public enum e_DropSaveType
	{
		userinfo = 0,
		inven,
		consume,
		etc
	}

	public enum e_Menu
	{
		none = 0,
		upgrade,
		rarityUp,
		sell,
		craft,
		align,
	}

	public enum e_PriceType
	{
		gold = 0,
		cash,
	}

	/// <summary>
	/// Packs an option id into the high 16 bits and its value into the low 16 bits of one int; for
	/// example 0x00030019 reads as option 3 with value 25.
	/// </summary>
	public struct stOption
	{
		public int option;

		public eItemOption eOption
		{
			get { return (eItemOption)(option >> 16 & 0xFFFF); }
		}

		public float fValue
		{
			// The value is a whole number from 0 to 65535 returned as a float, so it never has a
			// fractional part.
			get { return option & 0xFFFF; }
		}
	}

	/// <summary>
	/// Per chapter, a grid indexed first by lottery type and then by option slot, built by
	/// AddLotteryOption.
	/// </summary>
	private Dictionary<int, CLotteryOption[][]> _tdLotteryOption = new Dictionary<int, CLotteryOption[][]>();
	/// <summary>
	/// Per chapter, one rate entry per lottery type, filled by AddLotteryTypeRate.
	/// </summary>
	private Dictionary<int, CLotteryTypeRate[]> _tdLotteryTypeRate = new Dictionary<int, CLotteryTypeRate[]>();
	private Dictionary<int, CLotteryPrice> _tdLotteryPrice = new Dictionary<int, CLotteryPrice>();
	/// <summary>
	/// Keyed by the Level attribute of each Price row.
	/// </summary>
	private Dictionary<int, CItemPrice> _tdItemPrice = new Dictionary<int, CItemPrice>();
	/// <summary>
	/// Every loaded item definition by table index; the first row with a given index wins.
	/// </summary>
	private Dictionary<int, CItemInfo> _tdItemInfo = new Dictionary<int, CItemInfo>();
	/// <summary>
	/// The same definitions grouped by part for PickBotEquipItem; each part's bucket must already
	/// exist from Init before anything is added.
	/// </summary>
	private Dictionary<CItemInfo.e_Part, Dictionary<int, CItemInfo>> _ddItemList = new Dictionary<CItemInfo.e_Part, Dictionary<int, CItemInfo>>();

	private Dictionary<int, stOption> _tdOption = new Dictionary<int, stOption>();

	private stOption _sOption = new stOption();
	/// <summary>
	/// Wraps a packed option int so callers can read its id and value through the struct's
	/// properties.
	/// </summary>
	public stOption GetItemOption(int iOption)
	{
		return new stOption()
		{
			option = iOption
		};
	}

	/// <summary>
	/// One-entry cache holding the last definition found, written by SetItemInfo and read by
	/// GetItemInfo and NewItem right after it.
	/// </summary>
	private CItemInfo _sItemInfo = null;

	/// <summary>
	/// Event shops keyed by EventID, each holding up to three items built from EventShopItem rows.
	/// </summary>
	private Dictionary<int, CEventShop> _tdEventShop = new Dictionary<int, CEventShop>();

	public int[] p_pLotteryNormalProb
	{
		get { return g_pLotteryNormalProb; }
	}

	public Dictionary<int, CLotteryOption[][]> p_tdLotteryOption
	{
		get { return _tdLotteryOption; }
	}

	public Dictionary<int, CLotteryTypeRate[]> p_tdLotteryTypeRate
	{
		get { return _tdLotteryTypeRate; }
	}

	public Dictionary<int, CLotteryPrice> p_tdLotteryPrice
	{
		get { return _tdLotteryPrice; }
	}

	public Dictionary<int, CItemPrice> p_tdItemPrice
	{
		get { return _tdItemPrice; }
	}

	/// <summary>
	/// The setters replace the whole table, so anything still holding the old dictionary keeps
	/// seeing the old contents.
	/// </summary>
	public Dictionary<int, CItemInfo> p_tdItemInfo
	{
		get { return _tdItemInfo; }
		set { _tdItemInfo = value; }
	}

	public Dictionary<CItemInfo.e_Part, Dictionary<int, CItemInfo>> p_ddItemList
	{
		get { return _ddItemList; }
		set { _ddItemList = value; }
	}

	public Dictionary<int, CEventShop> p_tdEventShop
	{
		get { return _tdEventShop; }
		set { _tdEventShop = value; }
	}

	public CItemControl(EControlID eCI, float fInterval)
		: base(eCI, fInterval)
	{
	}

	/// <summary>
	/// Empties the definition table and then drops the reference, so item lookups can only be made
	/// before destruction; the per-part lists are left as they are.
	/// </summary>
	public override void OnDestroy()
	{
		ClearItemInfo();

		_tdItemInfo = null;
	}

	void ClearItemInfo()
	{
		// Keys are copied first because removing entries while enumerating the dictionary's own
		// key collection throws an InvalidOperationException.
		List<int> listT = new List<int>();

		foreach( int key in _tdItemInfo.Keys )
			listT.Add( key );

		for (int i = 0; i < listT.Count; i++)
		{
			_tdItemInfo[listT[i]] = null;
			_tdItemInfo.Remove(listT[i]);
		}

		_tdItemInfo.Clear();
		listT.Clear();
		listT = null;

		// Resets the lookup cache so it can't hand back a definition that is no longer in the
		// table.
		_sItemInfo = null;
	}


	public override void Init()
	{
		// Creates buckets for e_Part values 0 through 11. AddItemInfo indexes _ddItemList by part
		// without checking, so this must run before LoadFromFile, and a second call would throw on
		// the duplicate keys.
		for (byte ePart = 0; ePart < 12; ePart++)
		{
			_ddItemList.Add((CItemInfo.e_Part)ePart, new Dictionary<int, CItemInfo>());
		}
	}

	public override void LoadFromFile()
	{
		string path = "item_table.xml";

		XmlDocument xml = new XmlDocument ();
		
		var resUrl = ResourceSwitcher.StreamingAssetFilePath + path;
		// In eResources mode the table is read as a plain streaming asset from the base path.
		if (ResourceSwitcher.Mode == ResourceSwitcher.eMode.eResources)
		{
			Stream stream = CDefine.LoadStreamingAsset(resUrl);
			xml.Load(stream);
		}
		else
		{
			// Otherwise the path comes from the update info for this file name, and the file is
			// decrypted to bytes with a key made of a fixed prefix plus the file name, then
			// wrapped in a memory stream.
			resUrl = ResourceSwitcher.LocalAssetBundlePath + ResourceSwitcher.GetXmlUpdateInfo(path).completeName;
			Stream stream = new System.IO.MemoryStream(CEncryptor.DecryptToByte(resUrl, "zemi" + System.IO.Path.GetFileName(path)));
			xml.Load(stream);
		}

		LoadItem(xml);

		// Completion is reported only after LoadItem returns, so a parse exception above leaves
		// the load unreported.
		CSingleton<CClient>.Instance.AddControlLoadComplete();
	}

	/// <summary>
	/// Each child of the root is a section whose element name picks the switch case, and each child
	/// of a section is one row read from its attributes. An attribute that is missing or empty
	/// leaves the field at its default, while a present value that isn't a valid number makes Parse
	/// throw and stops the load.
	/// </summary>
	void LoadItem(XmlDocument xDoc)
	{
		XmlElement root = xDoc.DocumentElement;
		XmlNodeList nodesInfo = root.ChildNodes;

		// Collects LotteryNormal Rate values, which are sorted at the end.
		List<int> list = new List<int>();
		
		// Event-priced copies of items keyed by EventItemID. Only Eventshop rows read it, and it
		// is discarded when the method returns.
		Dictionary<int, CItemInfo> upMeritList = new Dictionary<int, CItemInfo>();

		for (int i = 0; i < nodesInfo.Count; i++)
		{
			XmlNodeList nodesTemp = nodesInfo[i].ChildNodes;
			XmlAttributeCollection attsInfo = null;

			string attName = string.Empty;

			for (int j = 0; j < nodesTemp.Count; j++)
			{
				attsInfo = nodesTemp [j].Attributes;

				// The switch is on the section name, so every row in a section takes the same
				// branch, and a continue inside it moves on to the next row.
				switch (nodesInfo [i].Name)
				{
				case "Weapon":
					attName = "Index";
					// Rows with no Index, or an empty one, are skipped before any object is made.
					if (attsInfo [attName] == null || attsInfo [attName].Value == string.Empty)
						continue;

					CItemInfoWeapon weaponInfo = new CItemInfoWeapon();
					weaponInfo.partType = CItemInfo.e_Part.weapon;
					attName = "Index";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						weaponInfo.tableIndex = int.Parse(attsInfo[attName].Value);
					attName = "Name";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						weaponInfo.name = attsInfo[attName].Value;
					attName = "Info";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						weaponInfo.desc = attsInfo[attName].Value;
					attName = "IconFile";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						weaponInfo.resName = attsInfo[attName].Value;
					attName = "Grade";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						weaponInfo.idxRarity = int.Parse(attsInfo[attName].Value);
					attName = "modelFile";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						weaponInfo.model = attsInfo[attName].Value;
					// Attribute names are matched exactly, Korean text included, so renaming a
					// column in the table needs the same change here.
					attName = "조준속도s";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						weaponInfo.fAimSpeed = float.Parse(attsInfo[attName].Value);
					attName = "Level";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						weaponInfo.minLevel = int.Parse(attsInfo[attName].Value);
					attName = "Max_Lv";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						weaponInfo.maxLevel = int.Parse(attsInfo[attName].Value);
					attName = "Chapter";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						weaponInfo.m_iIndexChapter = int.Parse(attsInfo[attName].Value);
					attName = "ShopType";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						weaponInfo.shopType = (CItemInfo.e_ShopType)byte.Parse(attsInfo[attName].Value);
					attName = "Price";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						weaponInfo.buyCost = int.Parse(attsInfo[attName].Value);

					attName = "OptionType";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						weaponInfo.m_iOptionType = int.Parse(attsInfo[attName].Value);
					attName = "OptionValue";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						weaponInfo.m_iOption = int.Parse(attsInfo[attName].Value);
					// A weapon whose Index is already loaded is dropped by AddItemInfo.
					AddItemInfo(weaponInfo);

					break;
				case "Armor":
					// Armor, Consume, Costume and Pet rows use a Korean-named index column instead
					// of Index.
					attName = "인덱스";
					if (attsInfo[attName] == null || attsInfo[attName].Value == string.Empty)
						continue;

					CItemInfoArmor armorInfo = new CItemInfoArmor();
					armorInfo.partType = CItemInfo.e_Part.armor;
					attName = "인덱스";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						armorInfo.tableIndex = int.Parse(attsInfo[attName].Value);
					attName = "타입";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						armorInfo.itemOptionType = (CItemInfo.e_OptionType)byte.Parse(attsInfo[attName].Value);
					attName = "Name";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						armorInfo.name = attsInfo[attName].Value;
					attName = "Info";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						armorInfo.desc = attsInfo[attName].Value;
					attName = "IconFile";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						armorInfo.resName = attsInfo[attName].Value;
					attName = "등급";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						armorInfo.idxRarity = int.Parse(attsInfo[attName].Value);
					// Armor takes its model from the modelFile_Woman column, as costumes do.
					attName = "modelFile_Woman";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						armorInfo.model = attsInfo[attName].Value;
					attName = "타입옵션";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						armorInfo.itemOptionValue = float.Parse(attsInfo[attName].Value);
					attName = "레벨";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						armorInfo.minLevel = int.Parse(attsInfo[attName].Value);
					attName = "Max_Lv";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						armorInfo.maxLevel = int.Parse(attsInfo[attName].Value);
					attName = "Chapter";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						armorInfo.m_iIndexChapter = int.Parse(attsInfo[attName].Value);
					attName = "ShopType";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						armorInfo.shopType = (CItemInfo.e_ShopType)byte.Parse(attsInfo[attName].Value);
					attName = "Price";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						armorInfo.buyCost = int.Parse(attsInfo[attName].Value);

					attName = "OptionType";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						armorInfo.m_iOptionType = int.Parse(attsInfo[attName].Value);
					attName = "OptionValue";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						armorInfo.m_iOption = int.Parse(attsInfo[attName].Value);
					AddItemInfo(armorInfo);

					break;
				case "Skill":
					attName = "Index";
					if (attsInfo[attName] == null || attsInfo[attName].Value == string.Empty)
						continue;

					// One Skill row yields a definition for each part from necklace through
					// earring in enum order, all sharing the row's data.
					for (CItemInfo.e_Part ePart = CItemInfo.e_Part.necklace; ePart <= CItemInfo.e_Part.earring; ePart++)
					{
						CItemInfo skillInfo = new CItemInfo();
						skillInfo.partType = ePart;
						attName = "Index";
						if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
							skillInfo.tableIndex = int.Parse(attsInfo[attName].Value);
						// Offsets the index by 100000 per step from necklace so each part gets its
						// own key; for example Index 501 becomes 501 for necklace and 100501 for
						// the next part. Indices of 100000 or more in this section would land in
						// another part's range.
						skillInfo.tableIndex += ((int)ePart - (int)CItemInfo.e_Part.necklace) * 100000;
						attName = "SkillName";
						if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
							skillInfo.name = attsInfo[attName].Value;
						attName = "Grade";
						if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
							skillInfo.idxRarity = int.Parse(attsInfo[attName].Value);
						attName = "Level";
						if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
							skillInfo.minLevel = int.Parse(attsInfo[attName].Value);
						attName = "IconFile";
						if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
							skillInfo.resName = attsInfo[attName].Value;
						attName = "Info";
						if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
							skillInfo.desc = attsInfo[attName].Value;
						attName = "Max_Lv";
						if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
							skillInfo.maxLevel = int.Parse(attsInfo[attName].Value);
						attName = "Chapter";
						if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
							skillInfo.m_iIndexChapter = int.Parse(attsInfo[attName].Value);
						attName = "ShopType";
						if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
							skillInfo.shopType = (CItemInfo.e_ShopType)byte.Parse(attsInfo[attName].Value);
						attName = "Price";
						if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
							skillInfo.buyCost = int.Parse(attsInfo[attName].Value);

						attName = "OptionType";
						if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
							skillInfo.m_iOptionType = int.Parse(attsInfo[attName].Value);
						attName = "OptionValue";
						if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
							skillInfo.m_iOption = int.Parse(attsInfo[attName].Value);
						// AddItemInfo runs inside the loop, once per part.
						AddItemInfo(skillInfo);
					}
					break;
				case "Consume":
					attName = "인덱스";
					if (attsInfo[attName] == null || attsInfo[attName].Value == string.Empty)
						continue;

					// Consume items use the base class and carry gold, cash and gift point fields
					// that the other sections don't set.
					CItemInfo consumeInfo = new CItemInfo();
					consumeInfo.partType = CItemInfo.e_Part.consume;
					attName = "인덱스";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						consumeInfo.tableIndex = int.Parse(attsInfo[attName].Value);
					attName = "타입";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						consumeInfo.itemOptionType = (CItemInfo.e_OptionType)byte.Parse(attsInfo[attName].Value);
					attName = "Name";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						consumeInfo.name = attsInfo[attName].Value;
					attName = "Info";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						consumeInfo.desc = attsInfo[attName].Value;
					attName = "IconFile";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						consumeInfo.resName = attsInfo[attName].Value;
					attName = "타입옵션";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						consumeInfo.itemOptionValue = float.Parse(attsInfo[attName].Value);
					attName = "골드";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						consumeInfo.iGold = int.Parse(attsInfo[attName].Value);
					attName = "캐시";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						consumeInfo.iCash = int.Parse(attsInfo[attName].Value);
					attName = "선물포인트";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						consumeInfo.iGainGift = int.Parse(attsInfo[attName].Value);
					AddItemInfo(consumeInfo);

					break;
				case "Costume":
					attName = "인덱스";
					if (attsInfo[attName] == null || attsInfo[attName].Value == string.Empty)
						continue;

					CItemInfoCostume costumeInfo = new CItemInfoCostume();
					// Kind defaults to 0 when the column is missing or empty, which places the
					// costume under costume_weapon.
					int eCostumeKind = 0;
					attName = "인덱스";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						costumeInfo.tableIndex = int.Parse(attsInfo[attName].Value);
					attName = "종류";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						eCostumeKind = int.Parse(attsInfo[attName].Value);
					attName = "IconFile";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						costumeInfo.resName = attsInfo[attName].Value;
					attName = "modelFile_Woman";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						costumeInfo.model = attsInfo[attName].Value;
					attName = "Name";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						costumeInfo.name = attsInfo[attName].Value;
					attName = "Info";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						costumeInfo.desc = attsInfo[attName].Value;
					attName = "ShopType";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						costumeInfo.shopType = (CItemInfo.e_ShopType)byte.Parse(attsInfo[attName].Value);
					attName = "Price";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						costumeInfo.buyCost = int.Parse(attsInfo[attName].Value);

					attName = "OptionType";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						costumeInfo.m_iOptionType = int.Parse(attsInfo[attName].Value);
					attName = "OptionValue";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						costumeInfo.m_iOption = int.Parse(attsInfo[attName].Value);

					// Part is set only after all attributes are read because it depends on the
					// kind: 0 means costume_weapon and any other value means costume_armor.
					if (eCostumeKind == 0)
						costumeInfo.partType = CItemInfo.e_Part.costume_weapon;
					else
						costumeInfo.partType = CItemInfo.e_Part.costume_armor;
					AddItemInfo(costumeInfo);

					break;
				case "Pet":
					attName = "인덱스";
					if (attsInfo[attName] == null || attsInfo[attName].Value == string.Empty)
						continue;
					// Pet rows add a model scale, an animation number and a texture number kept as
					// text.
					CItemInfoPet petInfo = new CItemInfoPet();
					petInfo.partType = CItemInfo.e_Part.pet;
					attName = "인덱스";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						petInfo.tableIndex = int.Parse(attsInfo[attName].Value);
					attName = "Name";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						petInfo.name = attsInfo[attName].Value;
					attName = "Info";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						petInfo.desc = attsInfo[attName].Value;
					attName = "IconFile";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						petInfo.resName = attsInfo[attName].Value;
					attName = "Grade";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						petInfo.idxRarity = int.Parse(attsInfo[attName].Value);
					attName = "modelFile";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						petInfo.model = attsInfo[attName].Value;
					attName = "모델Size";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						petInfo.m_fScale = float.Parse(attsInfo[attName].Value);
					attName = "애니No";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						petInfo.iAnimationNumber = int.Parse(attsInfo[attName].Value);
					attName = "텍스쳐No";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						petInfo.sTextureNumber = attsInfo[attName].Value;
					attName = "Level";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						petInfo.minLevel = int.Parse(attsInfo[attName].Value);
					attName = "Max_Lv";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						petInfo.maxLevel = int.Parse(attsInfo[attName].Value);
					attName = "Chapter";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						petInfo.m_iIndexChapter = int.Parse(attsInfo[attName].Value);
					attName = "ShopType";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						petInfo.shopType = (CItemInfo.e_ShopType)byte.Parse(attsInfo[attName].Value);
					attName = "Price";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						petInfo.buyCost = int.Parse(attsInfo[attName].Value);

					attName = "OptionType";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						petInfo.m_iOptionType = int.Parse(attsInfo[attName].Value);
					attName = "OptionValue";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						petInfo.m_iOption = int.Parse(attsInfo[attName].Value);
					AddItemInfo(petInfo);

					break;
				case "Price":
					attName = "Level";
					// Price rows are keyed by Level, which is read into Progress. AddItemPrice
					// uses Progress as the dictionary key, so two rows with the same Level make
					// Add throw.
					if (attsInfo[attName] == null || attsInfo[attName].Value == string.Empty)
						continue;
					CItemPrice itemPrice = new CItemPrice();
					attName = "RarityUpCashProb";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						itemPrice.m_iRarity_odin = int.Parse(attsInfo[attName].Value);
					attName = "RarityUpGoldProb";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						itemPrice.m_iRarity_gold = int.Parse(attsInfo[attName].Value);
					attName = "RarityUpCash";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						itemPrice.LevelupGem = int.Parse(attsInfo[attName].Value);
					attName = "RarityUpGold";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						itemPrice.LevelupGold = int.Parse(attsInfo[attName].Value);
					attName = "LotteryCash";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						itemPrice.ChapterupGem = int.Parse(attsInfo[attName].Value);
					attName = "ChapterUpCash";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						itemPrice.ChapterupGold = int.Parse(attsInfo[attName].Value);
					attName = "ChapterUp";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						itemPrice.Chapterup = int.Parse(attsInfo[attName].Value);
					attName = "LevelUp";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						itemPrice.Rarelevelup = int.Parse(attsInfo[attName].Value);
					attName = "Level";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						itemPrice.Progress = int.Parse(attsInfo[attName].Value);
					attName = "Sell";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						itemPrice.Sell = int.Parse(attsInfo[attName].Value);
					AddItemPrice(itemPrice);
					break;
				case "LotteryPrice":
					attName = "Chapter";
					// Rows without a Chapter are skipped. Chapter is the key in AddLotteryPrice,
					// where a repeated chapter throws.
					if (attsInfo[attName] == null || attsInfo[attName].Value == string.Empty)
						continue;

					CLotteryPrice lotteryPrice = new CLotteryPrice();
					attName = "PickGoldCount";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						lotteryPrice.m_iGoldResult = int.Parse(attsInfo[attName].Value);
					attName = "PickGoldInc";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						lotteryPrice.m_iGoldPlus = int.Parse(attsInfo[attName].Value);
					attName = "PickGold";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						lotteryPrice.m_iGoldValue = int.Parse(attsInfo[attName].Value);
					attName = "ResetCash";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						lotteryPrice.p_iCashR = int.Parse(attsInfo[attName].Value);
					attName = "ResetGold";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						lotteryPrice.m_iGoldReset = int.Parse(attsInfo[attName].Value);
					attName = "ResetTime";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						lotteryPrice.p_iTimeR = int.Parse(attsInfo[attName].Value);
					attName = "Chapter";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						lotteryPrice.iChapter = int.Parse(attsInfo[attName].Value);
					AddLotteryPrice(lotteryPrice);
					break;
				case "LotteryType":
					attName = "Chapter";
					if (attsInfo[attName] == null || attsInfo[attName].Value == string.Empty)
						continue;
					CLotteryTypeRate ltr = new CLotteryTypeRate();
					attName = "RangeLevel";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						ltr.p_fRangeLv = float.Parse(attsInfo[attName].Value);
					attName = "PickMean";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						ltr.p_iPickMean = int.Parse(attsInfo[attName].Value);
					attName = "PickMin";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						ltr.p_iPickMin = int.Parse(attsInfo[attName].Value);
					attName = "PickMax";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						ltr.p_iPickMax = int.Parse(attsInfo[attName].Value);
					attName = "Chapter";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						ltr.p_iChapter = int.Parse(attsInfo[attName].Value);
					attName = "Type";
					// Type becomes an array index in AddLotteryTypeRate, so it must lie between 0
					// and LOTTERY_TYPE_MAX minus one.
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						ltr.iLotteryType = int.Parse(attsInfo[attName].Value);
					attName = "Rate";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						ltr.rate = int.Parse(attsInfo[attName].Value);
					attName = "Mean";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						ltr.p_iMean = int.Parse(attsInfo[attName].Value);
					attName = "Min";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						ltr.p_iMin = int.Parse(attsInfo[attName].Value);
					attName = "Max";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						ltr.p_iMax = int.Parse(attsInfo[attName].Value);
					attName = "PriceCash";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						ltr.m_iCost = int.Parse(attsInfo[attName].Value);
					AddLotteryTypeRate(ltr);
					break;
				case "LotteryOption":
					attName = "Chapter";
					if (attsInfo[attName] == null || attsInfo[attName].Value == string.Empty)
						continue;
					CLotteryOption lopt = new CLotteryOption();
					attName = "PickMean";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						lopt.p_iPickMean = int.Parse(attsInfo[attName].Value);
					attName = "PickMin";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						lopt.p_iPickMin = int.Parse(attsInfo[attName].Value);
					attName = "PickMax";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						lopt.p_iPickMax = int.Parse(attsInfo[attName].Value);
					attName = "Chapter";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						lopt.p_iChapter = int.Parse(attsInfo[attName].Value);
					// EquipID becomes the type index and OptionID the slot index in the chapter's
					// grid in AddLotteryOption.
					attName = "EquipID";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						lopt.iLotteryType = int.Parse(attsInfo[attName].Value);
					attName = "Rate";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						lopt.p_iRate = int.Parse(attsInfo[attName].Value);
					attName = "Mean";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						lopt.p_iMean = int.Parse(attsInfo[attName].Value);
					attName = "Min";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						lopt.m_iMinOption = int.Parse(attsInfo[attName].Value);
					attName = "Max";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						lopt.m_iMaxOption = int.Parse(attsInfo[attName].Value);
					attName = "OptionID";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						lopt.eItemOptionInt = int.Parse(attsInfo[attName].Value);
					AddLotteryOption(lopt);
					break;
				// Only Rate is read, with no key check, so rows without a Rate add nothing; row
				// order doesn't matter because the list is sorted later.
				case "LotteryNormal":
					attName = "Rate";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						list.Add(int.Parse(attsInfo[attName].Value));
					break;
				// Eventshop rows have no skip guard, so every row makes a shop, keyed by EventID
				// or by 0 when that attribute is missing.
				case "Eventshop":
					CEventShop eShop = new CEventShop();
					eShop.lstItem = new List<CItemInfo>();
					int iEventItemID = 0;
					attName = "EventID";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						eShop.bIndex = int.Parse(attsInfo[attName].Value);

					attName = "ShopTime";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						eShop.iShopTime = int.Parse(attsInfo[attName].Value);

					attName = "ShopItem1";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						iEventItemID = int.Parse(attsInfo[attName].Value);
					else
						iEventItemID = 0;

					// Only items already in upMeritList are added, so EventShopItem rows must come
					// before this section in the file; an id of 0 or one not in the list is passed
					// over.
					if (upMeritList.ContainsKey(iEventItemID))
						eShop.lstItem.Add(upMeritList[iEventItemID]);

					attName = "ShopItem2";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						iEventItemID = int.Parse(attsInfo[attName].Value);
					else
						iEventItemID = 0;

					if (upMeritList.ContainsKey(iEventItemID))
						eShop.lstItem.Add(upMeritList[iEventItemID]);

					attName = "ShopItem3";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						iEventItemID = int.Parse(attsInfo[attName].Value);
					else
						iEventItemID = 0;

					if (upMeritList.ContainsKey(iEventItemID))
						eShop.lstItem.Add(upMeritList[iEventItemID]);

					// A repeated EventID keeps the first shop.
					AddEventShop(eShop);

					break;
				case "EventShopItem":
					int iEventID = 0;
					int iItemIndex = 0;
					attName = "EventItemID";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						iEventID = int.Parse(attsInfo[attName].Value);

					attName = "ItemIndex";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						iItemIndex = int.Parse(attsInfo[attName].Value);

					// Rows lacking either id are skipped.
					if (iEventID == 0 || iItemIndex == 0)
						continue;

					// The base definition is found only if its section was read earlier in the
					// same pass.
					CItemInfo itemInfo = GetItemInfo(iItemIndex);
					if (itemInfo == null)
						continue;

					// The copy gets the event overrides but is never put in _tdItemInfo, so it
					// keeps the base table index and reaches callers only through the event shop
					// list.
					CItemInfo upMeritItem = itemInfo.Copy();
					// Shop type is forced to odin for every event copy, whatever the base item
					// had.
					upMeritItem.shopType = CItemInfo.e_ShopType.odin;

					attName = "Grade";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						upMeritItem.idxRarity = int.Parse(attsInfo[attName].Value);

					attName = "Chapter";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						upMeritItem.m_iIndexChapter = int.Parse(attsInfo[attName].Value);

					attName = "Price";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						upMeritItem.buyCost = int.Parse(attsInfo[attName].Value);

					attName = "OptionID";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						upMeritItem.m_iOptionType = int.Parse(attsInfo[attName].Value);

					attName = "OptionValue";
					if (attsInfo[attName] != null && attsInfo[attName].Value != string.Empty)
						upMeritItem.m_iOption = int.Parse(attsInfo[attName].Value);

					// A repeated EventItemID makes Add throw.
					upMeritList.Add(iEventID, upMeritItem);

					break;
				}
					
			}
		}

		// Ascending sort lets PickLotteryNormal stop at the first entry above its draw; for
		// example rows 60, 10, 100 become 10, 60, 100.
		list.Sort(delegate(int a, int b)
		{
			return a - b;
		});

		g_pLotteryNormalProb = list.ToArray();

		// Drops the parsed nodes once every row has been copied out.
		root.RemoveAll ();
		xDoc = null;
	}

	public override void Update()
	{
	}

	/// <summary>
	/// Returns null only when the chapter is missing. Type and slot are used as array indices
	/// without a range check, and a slot that no row filled returns null from the grid.
	/// </summary>
	public CLotteryOption GetLotteryOption(int iChapter, int iType, int iNum)
	{
		lock (_tdLotteryOption)
		{
			if (_tdLotteryOption.ContainsKey(iChapter))
				return _tdLotteryOption[iChapter][iType][iNum];
		}

		return null;
	}

	void AddLotteryOption(CLotteryOption lo)
	{
		lock( _tdLotteryOption )
		{
			if( !_tdLotteryOption.ContainsKey( lo.p_iChapter ) )
			{
				// The first row of a chapter allocates the whole LOTTERY_TYPE_MAX by
				// LOTTERY_NUM_MAX grid; later rows fill or overwrite single slots.
				CLotteryOption[][] loa = new CLotteryOption[CLotteryItem.LOTTERY_TYPE_MAX][];

				for (int i = 0; i < CLotteryItem.LOTTERY_TYPE_MAX; i++)
					loa[i] = new CLotteryOption[CLotteryItem.LOTTERY_NUM_MAX];

				loa[lo.iLotteryType][lo.eItemOptionInt] = lo;

				_tdLotteryOption.Add(lo.p_iChapter, loa);
			}
			else
			{
				_tdLotteryOption[lo.p_iChapter][lo.iLotteryType][lo.eItemOptionInt] = lo;
			}
		}
	}

	void AddEventShop(CEventShop eShop)
	{
		lock (_tdEventShop)
		{ 
			if (!_tdEventShop.ContainsKey(eShop.bIndex))
			{
				_tdEventShop.Add(eShop.bIndex, eShop);
			}
		}
	}

	/// <summary>
	/// Returns null for an unknown event id.
	/// </summary>
	CEventShop GetEventShop(int _iEventID)
	{
		lock (_tdEventShop)
		{ 
			if (_tdEventShop.ContainsKey(_iEventID))
				return _tdEventShop[_iEventID];
		}

		return null;
	}

	/// <summary>
	/// Returns the stored list itself, so changes the caller makes show up in the shop; returns
	/// null for an unknown event.
	/// </summary>
	public List<CItemInfo> GetEventShopItemList(int _iEventID)
	{
		lock (_tdEventShop)
		{ 
			if (_tdEventShop.ContainsKey(_iEventID))
				return _tdEventShop[_iEventID].lstItem;
		}

		return null;
	}

	/// <summary>
	/// Picks a random definition of the given part for a bot and builds an item with GUID 0 from
	/// it. The part's bucket must hold at least one match for iLevelGroup, because an empty list
	/// makes the index lookup throw.
	/// </summary>
	public CItem PickBotEquipItem(CItemInfo.e_Part ePart, int iLevelGroup, int iCoLv)
	{
		Dictionary<int, CItemInfo> ddItemInfo = _ddItemList[ePart];
		List<CItemInfo> list = new List<CItemInfo>();

		switch( ePart )
		{
		case CItemInfo.e_Part.necklace:
		case CItemInfo.e_Part.ring:
		case CItemInfo.e_Part.earring:
		case CItemInfo.e_Part.pet:
			// Accessory parts and pets accept any chapter up to the group, so lower-chapter items
			// stay in the pool.
			foreach( int key in ddItemInfo.Keys )
			{
				if( ddItemInfo[key].m_iIndexChapter <= iLevelGroup )
					list.Add( ddItemInfo[key] );
			}
			break;
		default:
			// All other parts need an exact chapter match.
			foreach( int key in ddItemInfo.Keys )
			{
				if( ddItemInfo[key].m_iIndexChapter == iLevelGroup )
					list.Add( ddItemInfo[key] );
			}
			break;
		}

		// Each candidate has equal odds.
		CItemInfo item = list[CDefine.RANDOM.Next(list.Count)];
		int subIndex = 0;
	
		switch (ePart)
		{
		case CItemInfo.e_Part.necklace:
		case CItemInfo.e_Part.ring:
		case CItemInfo.e_Part.earring:
			// Accessories pass their table index again as the sub index; all other parts pass 0.
			subIndex = item.tableIndex;
			break;
		}

		long iGUID = 0;
		int iCode = item.tableIndex;
		int magicCount;
		// Replays use a fixed count of 1 instead of drawing from the shared random source.
		if ( CSingleton<CClient>.Instance.GameMode.isReplay )
			magicCount = 1;
		else
			magicCount = PickLotteryNormal(1, iCoLv, 12, 1.0f);
		return new CItem(iGUID, iCode, magicCount, iLevelGroup, 0, false, subIndex, 1);
	}

	/// <summary>
	/// Turns a draw on the sorted thresholds into a value between min and inc times maxlv. The
	/// lower half of the thresholds maps to min through inc times cpower, and the upper half maps
	/// to inc times cpower through inc times maxlv. At least one LotteryNormal Rate must be loaded.
	/// </summary>
	private int PickLotteryNormal(int min, int cpower, int maxlv, float inc)
	{
		float vmax = inc * cpower;
		float vmin = min;
		float c = 0;
		int maxv = g_pLotteryNormalProb[g_pLotteryNormalProb.Length - 1];
		// The draw is below the last threshold, so with the array sorted some entry always exceeds
		// it.
		int vrand = CDefine.RANDOM.Next(maxv);
		for (int i = 0; i < g_pLotteryNormalProb.Length; i++)
		{
			if (vrand < g_pLotteryNormalProb[i])
			{
				// c is the hit index scaled to the range 0 to 2; with five thresholds 10, 30, 60,
				// 90, 100 and a draw of 65, index 3 gives c = 1.5.
				c = 2f * i / (g_pLotteryNormalProb.Length - 1);
				break;
			}
		}
		// Keeps the range from running backwards when cpower times inc is below min.
		if (vmax < vmin)
		{
			vmax = vmin;
		}
		// Upper half: continuing the example with min 1, cpower 4, inc 1 and maxlv 12, c becomes
		// 0.5 and the range becomes 4 to 12.
		if (c > 1)
		{
			c--;
			vmin = vmax;
			vmax = inc * maxlv;
			if (vmax < vmin)
			{
				vmax = vmin;
			}
		}
		// Adds 0.5 and truncates, so 4 + 0.5 * 8 + 0.5 = 8.5 gives 8; a draw of 20 instead hits
		// index 1, giving c = 0.5 and (int)(1 + 0.5 * 3 + 0.5) = 3.
		return (int)(vmin + c * (vmax - vmin) + 0.5f);
	}

	/// <summary>
	/// Same pattern as AddLotteryOption, with one slot per lottery type; a repeated chapter and
	/// type overwrites the earlier entry.
	/// </summary>
	void AddLotteryTypeRate(CLotteryTypeRate ltr)
	{
		lock (_tdLotteryTypeRate)
		{
			if (!_tdLotteryTypeRate.ContainsKey(ltr.p_iChapter))
			{
				CLotteryTypeRate[] ltra = new CLotteryTypeRate[CLotteryItem.LOTTERY_TYPE_MAX];
				ltra[ltr.iLotteryType] = ltr;
				_tdLotteryTypeRate.Add(ltr.p_iChapter, ltra);
			}
			else
			{
				_tdLotteryTypeRate[ltr.p_iChapter][ltr.iLotteryType] = ltr;
			}
		}
	}

	/// <summary>
	/// Returns the chapter's per-type array itself, and types that no row filled stay null.
	/// </summary>
	public CLotteryTypeRate[] GetLotteryTypeRate(int iChapter)
	{
		lock (_tdLotteryTypeRate)
		{
			if (_tdLotteryTypeRate.ContainsKey(iChapter))
				return _tdLotteryTypeRate[iChapter];
		}

		return null;
	}

	void AddLotteryPrice( CLotteryPrice lp )
	{
		lock( _tdLotteryPrice )
		{
			// A second row with the same chapter makes Add throw an ArgumentException.
			_tdLotteryPrice.Add(lp.iChapter, lp);
		}
	}

	public CLotteryPrice GetLotteryPrice( int iChapter)	
	{
		lock( _tdLotteryPrice )
		{
			if( _tdLotteryPrice.ContainsKey( iChapter ) )
				return _tdLotteryPrice[ iChapter ];
		}

		return null;
	}

	void AddItemPrice( CItemPrice ip )
	{
		lock( _tdItemPrice )
		{
			// Keyed by Progress, which LoadItem fills from the Level column.
			_tdItemPrice.Add( ip.Progress, ip );
		}
	}

	/// <summary>
	/// Converts the three values into a price key with the unit control's GetItemCoLevel and looks
	/// that key up. CalcItemLevelup passes an item's ENHANCE_PLUS, ENHANCE and LEVEL in that order.
	/// </summary>
	public CItemPrice GetItemPrice( int iLevel, int iBaseIndex, int iOption)
	{ 
		return GetItemPrice(((CUnitControl)CSingleton<CClient>.Instance.Control(EControlID.CI_UNIT_CONTROL)).GetItemCoLevel(iLevel, iBaseIndex, iOption));       
	} 

	public CItemPrice GetItemPrice( int iLevel )
	{
		lock (_tdItemPrice)
		{
			if( _tdItemPrice.ContainsKey( iLevel ) )
				return _tdItemPrice[ iLevel ];
		}

		return null;
	}

	/// <summary>
	/// The first definition per table index wins. A duplicate is dropped and returns 0, which can't
	/// be told apart from a real index of 0, and the part bucket is filled only when the main table
	/// accepts the item.
	/// </summary>
	int AddItemInfo( CItemInfo ii )
	{
		if( !_tdItemInfo.ContainsKey( ii.tableIndex ) )
		{
			_tdItemInfo.Add( ii.tableIndex, ii );

			if( !_ddItemList[ii.partType].ContainsKey( ii.tableIndex ) )
			{
				_ddItemList[ii.partType].Add( ii.tableIndex, ii );
			}

			return ii.tableIndex;
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// Goes through SetItemInfo, so the result also becomes the cached definition.
	/// </summary>
	public CItemInfo GetItemInfo( int iIndex )
	{
		if (!SetItemInfo(iIndex))
			return null;

		return _sItemInfo;
	}

	/// <summary>
	/// Returns true on a hit and leaves the definition in _sItemInfo, and a repeated index is
	/// answered from the cache without a lookup. A miss clears the cache, so a following
	/// GetItemInfo or NewItem sees null.
	/// </summary>
	public bool SetItemInfo( int iIndex )
	{
		lock( _tdItemInfo )
		{
			if (_sItemInfo != null && _sItemInfo.tableIndex == iIndex)
				return true;

			_sItemInfo = null;
			if( _tdItemInfo.ContainsKey( iIndex ) )
			{
				_sItemInfo = _tdItemInfo[ iIndex ];
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns null for an unknown code; otherwise it returns a fresh item filled from the
	/// definition cached by SetItemInfo.
	/// </summary>
	public CItem NewItem( byte ucCenter, int iCode )
	{ 
		if( !SetItemInfo( iCode ) )
			return null; 

		CItem item = new CItem();
		FillItem( ucCenter, _sItemInfo, ref item );

		return item;
	}

	/// <summary>
	/// Resets the item and gives it a new GUID from the center byte. It then copies the chapter
	/// into ENHANCE, the rarity into ENHANCE_PLUS and the minimum level into LEVEL, with a count of
	/// 1.
	/// </summary>
	public void FillItem(byte ucCenter, CItemInfo ii, ref CItem item)
	{
		item.Clear();
		CDefine.CreateGUID(ref item.ID, ucCenter);

		item.Info = ii;

		item.ENHANCE = ii.m_iIndexChapter;
		item.ENHANCE_PLUS = ii.idxRarity;
		item.LEVEL = ii.minLevel;
		item.Count = 1;
		item.bDie = false;


	}

	public void FillLastEndTime(CItem item, CItem clone)
	{
		// Items with any other period type keep their END_DATE unchanged.
		if (item.Info.periodType != CItemInfo.E_PERIOD_TYPE.PERIOD_TYPE_TIME)
			return;

		// With no clone the period counts from now, and otherwise it extends the clone's end time.
		// For example, a clone ending on day 10 with daysToExpire 7 gives day 17.
		if (clone == null)
			item.END_DATE = System.DateTime.Now;
		else
			item.END_DATE = clone.END_DATE;

		item.END_DATE = item.END_DATE.AddDays(item.Info.daysToExpire);
	}

	/// <summary>
	/// Negative arguments mean defaults taken from the definition's chapter, rarity and minimum
	/// level. A null input, a chapter or magic count of 0 or less, or a negative level gives 0.
	/// Armor uses GetItemShield, weapons use GetItemAttack, the accessory parts use GetRuneAttack,
	/// and every other part gives 0.
	/// </summary>
	public int CalcItemPower(CItemInfo ii, int iMagicCount = -1, int iChapter = -1, int iLevel = -1)
	{    
		CUnitControl pUC = (CUnitControl)CSingleton<CClient>.Instance.Control(EControlID.CI_UNIT_CONTROL);   
		if (ii == null)	    
			return 0;   
		
		if (iChapter < 0)		
			iChapter = ii.m_iIndexChapter;	    

		if (iMagicCount < 0)        
			iMagicCount = ii.idxRarity;	   

		if (iLevel < 0)		
			iLevel = ii.minLevel;

		if (iChapter <= 0 || iMagicCount <= 0 || iLevel < 0)        
			return 0;   

		switch (ii.partType)	    
		{		    
		case CItemInfo.e_Part.armor:			
			return pUC.GetItemShield(iMagicCount, iChapter, iLevel);	    
		case CItemInfo.e_Part.weapon:			
			return pUC.GetItemAttack(iMagicCount, iChapter, iLevel);	   
		case CItemInfo.e_Part.necklace:
		case CItemInfo.e_Part.ring:
		case CItemInfo.e_Part.earring:
			return pUC.GetRuneAttack(iMagicCount, iChapter, iLevel);
		}	    

		return 0;	
	}

	/// <summary>
	/// Defaults come from the item's own ENHANCE, ENHANCE_PLUS and LEVEL rather than from its
	/// definition. After the checks all three are non-negative, so the definition overload uses
	/// them as given.
	/// </summary>
	public int CalcItemPower(CItem item, int iMagicCount = -1, int iChapter = -1, int iLevel = -1)
	{	   
		if (item == null)
			return 0;	  
		
		if (iChapter < 0)		
			iChapter = item.ENHANCE;	    

		if (iMagicCount < 0)        
			iMagicCount = item.ENHANCE_PLUS;	   

		if (iLevel < 0)		
			iLevel = item.LEVEL;	    

		if (iChapter <= 0 || iMagicCount <= 0 || iLevel < 0)        
			return 0;	   

		return CalcItemPower(item.Info, iMagicCount, iChapter, iLevel);	
	}

	/// <summary>
	/// Works out the next upgrade step for an item and returns it through the ref values. Below
	/// iChapterMax it moves up one chapter; otherwise it raises the level until it reaches the
	/// definition's maxLevel. When both limits are reached it returns false.
	/// </summary>
	public bool CalcItemLevelup(CItem item, int iChapterMax, ref int iMagicCount, ref int iChapter, ref int iLevel, ref int iPower, ref int iPrice)
	{
		if (item == null)
			return false;

		CItemPrice price = GetItemPrice(item.ENHANCE_PLUS, item.ENHANCE, item.LEVEL);
		int iPowNow = CalcItemPower(item);

		// A missing price leaves every ref value as the caller passed it.
		if (price == null)
			return false;
		
		iChapter = item.ENHANCE;
		iMagicCount = item.ENHANCE_PLUS;
		iLevel = item.LEVEL;
		
		iPower = iPowNow;		
		iPrice = 0;				
		// Chapter step, priced by the item's part: magic count resets to 1 and level starts at 0,
		// then climbs until the new chapter's power reaches the current power. For example, a
		// current power of 120, with 90, 100 and 125 at levels 0 to 2, stops at level 2 with power
		// 125. The loop ends only if power rises with level to at least the current value.
		if (iChapter < iChapterMax)
		{		    
			iPrice = price.GetChapterup(item.Part);		   
			iChapter++;			
			iMagicCount = 1;			
			iLevel = 0;			
			iPower = CalcItemPower(item, iMagicCount, iChapter, iLevel);		   
			while (iPower < iPowNow)		   
			{
			    iLevel++;		       
			    iPower = CalcItemPower(item, iMagicCount, iChapter, iLevel);		   
			}
		}		
		else if (iLevel < item.Info.maxLevel)		
		{		    
			// Level step keeps the chapter and magic count and raises the level by one.
			iPrice = price.GetLevelup(item.Part);		    
			iLevel++;		    
			iPower = CalcItemPower(item, iMagicCount, iChapter, iLevel);		
		}		
		else		
		{		    
			// When false is returned here, the ref values already hold the current state with a
			// price of 0.
			return false;		
		}

		return true;
	}
}
