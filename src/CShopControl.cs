/*
 * Loads two XML tables at startup, shop prices and gacha and reward data, and answers lookups
 * against them for the rest of the game. LoadFromFile reads each table either from streaming
 * assets or from a decrypted local bundle file. It passes the parsed document to LoadShopTable or
 * LoadGachaTable, then reports completion to the client. The loaders fill the four shop
 * dictionaries, the reward lists, the map material dictionary and the PVP season dictionary, and
 * the getters only read that state afterwards, so a lookup made before loading finishes sees empty
 * collections. Most getters return a default value or the last list row when nothing matches.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Holds the parsed shop and gacha tables for the lifetime of the control, plus one guild ID used
/// by the ranker check.
/// </summary>
public class CShopControl : CControl
{
    //document.
    private const string TABLE_COLUMN_INDEX = "index";

    /// <summary>
    /// Cost text given to every shop entry at load time; SetShopCashPrice later overwrites it on
    /// matching cash entries.
    /// </summary>
    private const string ATTR_VALUE_UNDEFINED = "N/A";

    /// <summary>
    /// Child element names under the shop table root. Each name sends its rows into one of the four
    /// shop dictionaries, and any other element name is ignored.
    /// </summary>
    private const string SHOP_LIFE_ROOT_NAME = "life";
    private const string SHOP_GOLD_ROOT_NAME = "gold";
    private const string SHOP_CASH_ROOT_NAME = "cash";
    private const string SHOP_GACHA_ROOT_NAME = "gacha";

    //var.
    private stShopPrice m_sdefShopPrice;
    /// <summary>
    /// Guild ID read by CheckRanker and replaced by SetRanker. It holds its default until SetRanker
    /// is called.
    /// </summary>
    private long m_lRankerGuilID;

    /// <summary>
    /// Shop entries keyed by their index attribute. Each property hands out the live dictionary, so
    /// changes made by callers show up in later lookups.
    /// </summary>
    private Dictionary<int, stShopPrice> m_dicShopLife = new Dictionary<int, stShopPrice>(); //생명력 상점 리스트.
    public Dictionary<int, stShopPrice> dicShopLife { get { return m_dicShopLife; } }

    private Dictionary<int, stShopPrice> m_dicShopGold = new Dictionary<int, stShopPrice>(); //골드 상점 리스트.
    public Dictionary<int, stShopPrice> dicShopGold { get { return m_dicShopGold; } }

    private Dictionary<int, stShopPrice> m_dicShopCash = new Dictionary<int, stShopPrice>(); //캐쉬 상점 리스트.
    public Dictionary<int, stShopPrice> dicShopCash { get { return m_dicShopCash; } }

    private Dictionary<int, stShopPrice> m_dicShopGacha = new Dictionary<int, stShopPrice>(); //가챠 상점 리스트.
    public Dictionary<int, stShopPrice> dicShopGacha { get { return m_dicShopGacha; } }

    #region 가챠 보상 리스트.
    /// <summary>
    /// Reward rows kept in file order. The threshold getters below scan them front to back, so the
    /// table rows must be sorted by ascending threshold.
    /// </summary>
    private List<stGachaElement> mc_liAddReward = new List<stGachaElement>();
    private List<stGachaElement> mc_liGoldGachaReward = new List<stGachaElement>();
    private List<stGachaElement> mc_liCashGachaReward = new List<stGachaElement>();
    private List<stGachaElement> mc_liPresentPointGachaReward = new List<stGachaElement>();
    private List<stGachaElement> mc_liBaseReward = new List<stGachaElement>();
    /// <summary>
    /// The rune lists are looked up by 1-based position rather than by threshold, so the row order
    /// in the file decides which grade or count each row serves.
    /// </summary>
    private List<stGachaElement> mc_liRuneOption = new List<stGachaElement>();
    private List<stGachaElement> mc_liRuneSkill = new List<stGachaElement>();
    private List<stGachaElement> mc_liRuneCraft = new List<stGachaElement>();
    #endregion

    /// <summary>
    /// Season number mapped to a dictionary keyed by the row's type byte, filled from the "PVP시즌"
    /// section.
    /// </summary>
    private Dictionary<int, Dictionary<byte, stPVPSeason>> mc_dicPVPSeason = new Dictionary<int, Dictionary<byte, stPVPSeason>>();

    public CShopControl(EControlID type, float initDelay) : base(type, initDelay) { }

    public override void OnDestroy() { }
    public override void Init() { }

    /// <summary>
    /// Both tables must load here, shop table first and gacha table second, before the client is
    /// told this control is ready.
    /// </summary>
    public override void LoadFromFile()
    {
        //상점 정보 테이블 로딩.
        string strTableName = "shop_table.xml";
        XmlDocument docShopTable = new XmlDocument();
        // Streaming-asset path, used as is in eResources mode and replaced in the other branch.
        string strFilePath = ResourceSwitcher.StreamingAssetFilePath + strTableName;

        // The resource mode decides the source: a plain streaming asset, or an encrypted file in
        // the local asset bundle folder.
        if (ResourceSwitcher.Mode == ResourceSwitcher.eMode.eResources)
        {
            Stream xmlStream = CDefine.LoadStreamingAsset(strFilePath);
            docShopTable.Load(xmlStream);
        }
        else
        {
            // The file name on disk comes from the XML update info for this table, so it can
            // differ from the logical table name.
            strFilePath = ResourceSwitcher.LocalAssetBundlePath + ResourceSwitcher.GetXmlUpdateInfo(strTableName).completeName;
            // The file is decrypted to bytes with a key made of a fixed prefix plus the table's
            // file name, then wrapped in a MemoryStream for XmlDocument.Load.
            Stream xmlStream = new MemoryStream(CEncryptor.DecryptToByte(strFilePath, "KEY_PREFIX_PLACEHOLDER" + Path.GetFileName(strTableName)));
            docShopTable.Load(xmlStream);
        }

        // LoadShopTable clears the document when it finishes, so a new XmlDocument is built for
        // the next table.
        LoadShopTable(docShopTable);

        //카드 정보 테이블 로딩.
        strTableName = "gacha_table.xml";
        // A fresh document is needed because the previous one was emptied by LoadShopTable.
        docShopTable = new XmlDocument();
        strFilePath = ResourceSwitcher.StreamingAssetFilePath + strTableName;

        if (ResourceSwitcher.Mode == ResourceSwitcher.eMode.eResources)
        {
            Stream xmlStream = CDefine.LoadStreamingAsset(strFilePath);
            docShopTable.Load(xmlStream);
        }
        else
        {
            strFilePath = ResourceSwitcher.LocalAssetBundlePath + ResourceSwitcher.GetXmlUpdateInfo(strTableName).completeName;
            Stream xmlStream = new MemoryStream(CEncryptor.DecryptToByte(strFilePath, "KEY_PREFIX_PLACEHOLDER" + Path.GetFileName(strTableName)));
            docShopTable.Load(xmlStream);
        }

        LoadGachaTable(docShopTable);

        // Runs only after both tables have been parsed. A parse or load exception in either table
        // skips this call.
        CSingleton<CClient>.Instance.AddControlLoadComplete();
    }

    /// <summary>
    /// Walks the root's children and, for each of the four shop sections, turns every row element
    /// into an stShopPrice. Each attribute is read only when it is present and non-empty, so
    /// missing columns keep the struct's initial values.
    /// </summary>
    private void LoadShopTable(XmlDocument docShopTable)
    {
        XmlElement VarElementRoot = docShopTable.DocumentElement;
        XmlNodeList liVarList = VarElementRoot.ChildNodes;

        // Children of the root are matched by element name; unknown sections fall through to the
        // default case and are ignored.
        for (int i = 0; i < liVarList.Count; i++)
        {
            switch (liVarList[i].Name)
            {
                case SHOP_LIFE_ROOT_NAME:
                case SHOP_GOLD_ROOT_NAME:
                case SHOP_CASH_ROOT_NAME:
                case SHOP_GACHA_ROOT_NAME:
                    {
                        // Rows of the current section, each read through its attribute collection.
                        XmlNodeList liContentList = liVarList[i].ChildNodes;
                        XmlAttributeCollection attrItem = null;
                        string strKeyValue = string.Empty;

                        for (int j = 0; j < liContentList.Count; j++)
                        {
                            // Looking up a missing attribute by name gives null, which is why
                            // every read below checks for null before using Value.
                            attrItem = liContentList[j].Attributes; ;
                            strKeyValue = TABLE_COLUMN_INDEX;

                            //아이템 인덱스가 정의 되지 않은 영역은 무시.
                            if (attrItem[strKeyValue] == null ||
                                attrItem[strKeyValue].Value == string.Empty)
                            { continue; }

                            // A new entry is built per row and filled one attribute at a time.
                            stShopPrice stShop = new stShopPrice();

                            //인덱스.
                            strKeyValue = TABLE_COLUMN_INDEX;
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stShop.m_iIndex = int.Parse(attrItem[strKeyValue].Value); }

                            //name
                            strKeyValue = "name";
                            // Text columns are copied as is; numeric columns further down are
                            // parsed and throw on bad text.
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stShop.m_strName = attrItem[strKeyValue].Value; }

                            strKeyValue = "caption";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stShop.m_strCaption = attrItem[strKeyValue].Value; }

                            strKeyValue = "captionNaver";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stShop.m_strCaptionNaver = attrItem[strKeyValue].Value; }

                            strKeyValue = "itempack_sprite";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stShop.m_strIcon = attrItem[strKeyValue].Value; }

                            //count
                            strKeyValue = "count";
                            // Item count for the pack; it stays at its initial value when the
                            // column is blank.
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stShop.m_iCount = int.Parse(attrItem[strKeyValue].Value); }

                            //bonus
                            strKeyValue = "bonus";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stShop.m_iBonus = int.Parse(attrItem[strKeyValue].Value); }

                            strKeyValue = "bonusNaver";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stShop.m_iBonusNaver = int.Parse(attrItem[strKeyValue].Value); }

                            //pricepoint
                            strKeyValue = "presentpoint";
                            // Two separate point prices are read: "presentpoint" into
                            // m_iPricePresentPoint and "pricepoint" into m_iPricePoint.
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stShop.m_iPricePresentPoint = int.Parse(attrItem[strKeyValue].Value); }

                            strKeyValue = "pricepoint";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stShop.m_iPricePoint = int.Parse(attrItem[strKeyValue].Value); }

                            //pricegold.
                            strKeyValue = "pricegold";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stShop.m_iPriceGold = int.Parse(attrItem[strKeyValue].Value); }

                            //pricecash.
                            strKeyValue = "pricecash";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stShop.m_iPriceCash = int.Parse(attrItem[strKeyValue].Value); }

                            //pricemoney.
                            strKeyValue = "pricemoney";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stShop.m_iPriceMoney = int.Parse(attrItem[strKeyValue].Value); }

                            //이벤트 구분.
                            strKeyValue = "이벤트구분";
                            // Parsed as a byte and cast to the event enum, so values above 255
                            // throw OverflowException.
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stShop.m_eEventType = (CItemInfo.e_EventType)byte.Parse(attrItem[strKeyValue].Value); }

                            //세일 가격.
                            strKeyValue = "salepricepoint";
                            // Sale prices are kept separately from the regular prices read above.
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stShop.m_iSalePricePoint = int.Parse(attrItem[strKeyValue].Value); }

                            strKeyValue = "salepricegold";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stShop.m_iSalePriceGold = int.Parse(attrItem[strKeyValue].Value); }

                            strKeyValue = "salepricecash";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stShop.m_iSalePriceCash = int.Parse(attrItem[strKeyValue].Value); }

                            //인앱 구매 코드.
                            strKeyValue = "codeiOS";
                            // Store purchase codes per platform. GetShopCash(string) and
                            // SetShopCashPrice match only on the Android code.
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stShop.m_strPriceCodeIos = attrItem[strKeyValue].Value; }

                            strKeyValue = "codeAndroid";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stShop.m_strPriceCodeAndroid = attrItem[strKeyValue].Value; }

                            strKeyValue = "codeNaver";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stShop.m_strPriceCodeNaver = attrItem[strKeyValue].Value; }

                            strKeyValue = "IconFile";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stShop.m_strSpriteName = attrItem[strKeyValue].Value; }

                            // Every entry starts with the placeholder cost text until
                            // SetShopCashPrice supplies a real one.
                            stShop.m_strCostText = ATTR_VALUE_UNDEFINED;

                            // The section name is checked again to pick the target dictionary. Add
                            // throws on a duplicate index within one section, while the same index
                            // may repeat across different sections.
                            switch (liVarList[i].Name)
                            {
                                case SHOP_LIFE_ROOT_NAME: { m_dicShopLife.Add(stShop.m_iIndex, stShop); } break; //생명력 상점 리스트.
                                case SHOP_GOLD_ROOT_NAME: { m_dicShopGold.Add(stShop.m_iIndex, stShop); } break; //골드 상점 리스트.
                                case SHOP_CASH_ROOT_NAME: { m_dicShopCash.Add(stShop.m_iIndex, stShop); } break; //캐쉬 상점 리스트.
                                case SHOP_GACHA_ROOT_NAME: { m_dicShopGacha.Add(stShop.m_iIndex, stShop); } break; //가챠 상점 리스트.
                            }
                        }
                    }
                    break;

                default:
                    break;
            } //End "swicth(table element name)"
        }

        //메모리 해제.
        docShopTable.RemoveAll();
        // This only clears the method's own parameter. The RemoveAll above empties the caller's
        // document itself, so that document holds no nodes after this call.
        docShopTable = null;
    }

    /// <summary>
    /// Reads every known section of the gacha table. Five sections share one pattern: a key
    /// attribute both gates the row and becomes its threshold in probability, and the other
    /// attributes become tags. The rune sections read fixed columns, and the map material and PVP
    /// sections build their own types.
    /// </summary>
    private void LoadGachaTable(XmlDocument docShopTable)
    {
        XmlElement VarElementRoot = docShopTable.DocumentElement;
        XmlNodeList liVarList = VarElementRoot.ChildNodes;

        for (int i = 0; i < liVarList.Count; i++)
        {
            switch (liVarList[i].Name)
            {
                // Rows here go into mc_liAddReward, keyed by "던전레벨".
                case "추가보상":
                    {
                        XmlNodeList liContentList = liVarList[i].ChildNodes;
                        XmlAttributeCollection attrItem = null;
                        string strKeyValue = string.Empty;

                        for (int j = 0; j < liContentList.Count; j++)
                        {
                            attrItem = liContentList[j].Attributes; ;
                            strKeyValue = "던전레벨";

                            // Rows without the key attribute, or with it empty, are skipped
                            // entirely.
                            if (attrItem[strKeyValue] == null ||
                                attrItem[strKeyValue].Value == string.Empty)
                            { continue; }

                            stGachaElement stGacha = new stGachaElement();
                            // Each row gets its own tag dictionary, so rows never share tag data.
                            stGacha.tagList = new Dictionary<string, float>();

                            strKeyValue = "던전레벨";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stGacha.probability = float.Parse(attrItem[strKeyValue].Value); }

                            // Every remaining attribute becomes a tag except the key column, "총합"
                            // and any name starting with 'F'. Example: 던전레벨="10" 총합="100" F1="x"
                            // A="40" B="60" gives probability 10 and tags {A:40, B:60}.
                            for (int k = 0; k < attrItem.Count; k++)
                            {
                                if (string.IsNullOrEmpty(attrItem[k].Name))
                                { continue; }

                                if (attrItem[k].Name == "던전레벨")
                                { continue; }

                                if (attrItem[k].Name == "총합")
                                { continue; }

                                if (attrItem[k].Name[0] == 'F')
                                { continue; }

                                // Kept attribute values must parse as floats or the load throws.
                                // XML forbids repeated attribute names, so this Add cannot
                                // collide.
                                stGacha.tagList.Add(attrItem[k].Name, float.Parse(attrItem[k].Value));
                            }

                            mc_liAddReward.Add(stGacha);
                        }
                    }
                    break;

                // Rows go into mc_liGoldGachaReward, with "레벨구간" as both gate and threshold.
                case "코인뽑기":
                    {
                        XmlNodeList liContentList = liVarList[i].ChildNodes;
                        XmlAttributeCollection attrItem = null;
                        string strKeyValue = string.Empty;

                        for (int j = 0; j < liContentList.Count; j++)
                        {
                            attrItem = liContentList[j].Attributes; ;
                            strKeyValue = "레벨구간";

                            if (attrItem[strKeyValue] == null ||
                                attrItem[strKeyValue].Value == string.Empty)
                            { continue; }

                            stGachaElement stGacha = new stGachaElement();
                            stGacha.tagList = new Dictionary<string, float>();

                            strKeyValue = "레벨구간";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stGacha.probability = float.Parse(attrItem[strKeyValue].Value); }

                            for (int k = 0; k < attrItem.Count; k++)
                            {
                                if (string.IsNullOrEmpty(attrItem[k].Name))
                                { continue; }

                                if (attrItem[k].Name == "레벨구간")
                                { continue; }

                                if (attrItem[k].Name == "총합")
                                { continue; }

                                if (attrItem[k].Name[0] == 'F')
                                { continue; }

                                stGacha.tagList.Add(attrItem[k].Name, float.Parse(attrItem[k].Value));
                            }

                            mc_liGoldGachaReward.Add(stGacha);
                        }
                    }
                    break;

                // Rows go into mc_liCashGachaReward, with "캐시소모카운트" as both gate and threshold.
                case "캐시뽑기":
                    {
                        XmlNodeList liContentList = liVarList[i].ChildNodes;
                        XmlAttributeCollection attrItem = null;
                        string strKeyValue = string.Empty;

                        for (int j = 0; j < liContentList.Count; j++)
                        {
                            attrItem = liContentList[j].Attributes; ;
                            strKeyValue = "캐시소모카운트";

                            if (attrItem[strKeyValue] == null ||
                                attrItem[strKeyValue].Value == string.Empty)
                            { continue; }

                            stGachaElement stGacha = new stGachaElement();
                            stGacha.tagList = new Dictionary<string, float>();

                            strKeyValue = "캐시소모카운트";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stGacha.probability = float.Parse(attrItem[strKeyValue].Value); }

                            for (int k = 0; k < attrItem.Count; k++)
                            {
                                if (string.IsNullOrEmpty(attrItem[k].Name))
                                { continue; }

                                if (attrItem[k].Name == "캐시소모카운트")
                                { continue; }

                                if (attrItem[k].Name == "총합")
                                { continue; }

                                if (attrItem[k].Name[0] == 'F')
                                { continue; }

                                stGacha.tagList.Add(attrItem[k].Name, float.Parse(attrItem[k].Value));
                            }

                            mc_liCashGachaReward.Add(stGacha);
                        }
                    }
                    break;

                // Rows go into mc_liPresentPointGachaReward, with "레벨구간" as both gate and
                // threshold.
                case "선물뽑기":
                    {
                        XmlNodeList liContentList = liVarList[i].ChildNodes;
                        XmlAttributeCollection attrItem = null;
                        string strKeyValue = string.Empty;

                        for (int j = 0; j < liContentList.Count; j++)
                        {
                            attrItem = liContentList[j].Attributes; ;
                            strKeyValue = "레벨구간";

                            if (attrItem[strKeyValue] == null ||
                                attrItem[strKeyValue].Value == string.Empty)
                            { continue; }

                            stGachaElement stGacha = new stGachaElement();
                            stGacha.tagList = new Dictionary<string, float>();

                            strKeyValue = "레벨구간";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stGacha.probability = float.Parse(attrItem[strKeyValue].Value); }

                            for (int k = 0; k < attrItem.Count; k++)
                            {
                                if (string.IsNullOrEmpty(attrItem[k].Name))
                                { continue; }

                                if (attrItem[k].Name == "레벨구간")
                                { continue; }

                                if (attrItem[k].Name == "총합")
                                { continue; }

                                if (attrItem[k].Name[0] == 'F')
                                { continue; }

                                stGacha.tagList.Add(attrItem[k].Name, float.Parse(attrItem[k].Value));
                            }

                            mc_liPresentPointGachaReward.Add(stGacha);
                        }
                    }
                    break;

                // "룬등급" only decides whether a row is kept; its value is not stored.
                case "룬옵션":
                    {
                        XmlNodeList liContentList = liVarList[i].ChildNodes;
                        XmlAttributeCollection attrItem = null;
                        string strKeyValue = string.Empty;

                        for (int j = 0; j < liContentList.Count; j++)
                        {
                            attrItem = liContentList[j].Attributes; ;
                            strKeyValue = "룬등급";

                            if (attrItem[strKeyValue] == null ||
                                attrItem[strKeyValue].Value == string.Empty)
                            { continue; }

                            stGachaElement stGacha = new stGachaElement();
                            stGacha.tagList = new Dictionary<string, float>();

                            // The slot count is stored in the probability field even though the lookup
                            // indexes by position.
                            strKeyValue = "슬롯개수";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stGacha.probability = float.Parse(attrItem[strKeyValue].Value); }

                            // Only the eight fixed columns "옵션0" to "옵션7" are read, and a missing
                            // or empty one is simply absent from tagList.
                            strKeyValue = "옵션0";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stGacha.tagList.Add(strKeyValue, float.Parse(attrItem[strKeyValue].Value)); }

                            strKeyValue = "옵션1";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stGacha.tagList.Add(strKeyValue, float.Parse(attrItem[strKeyValue].Value)); }

                            strKeyValue = "옵션2";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stGacha.tagList.Add(strKeyValue, float.Parse(attrItem[strKeyValue].Value)); }

                            strKeyValue = "옵션3";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stGacha.tagList.Add(strKeyValue, float.Parse(attrItem[strKeyValue].Value)); }

                            strKeyValue = "옵션4";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stGacha.tagList.Add(strKeyValue, float.Parse(attrItem[strKeyValue].Value)); }

                            strKeyValue = "옵션5";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stGacha.tagList.Add(strKeyValue, float.Parse(attrItem[strKeyValue].Value)); }

                            strKeyValue = "옵션6";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stGacha.tagList.Add(strKeyValue, float.Parse(attrItem[strKeyValue].Value)); }

                            strKeyValue = "옵션7";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stGacha.tagList.Add(strKeyValue, float.Parse(attrItem[strKeyValue].Value)); }

                            mc_liRuneOption.Add(stGacha);
                        }
                    }
                    break;

                // Same fixed option columns as the "룬옵션" section, but probability is never set
                // here and keeps its initial value.
                case "스킬옵션":
                    {
                        XmlNodeList liContentList = liVarList[i].ChildNodes;
                        XmlAttributeCollection attrItem = null;
                        string strKeyValue = string.Empty;

                        for (int j = 0; j < liContentList.Count; j++)
                        {
                            attrItem = liContentList[j].Attributes; ;
                            strKeyValue = "룬등급";

                            if (attrItem[strKeyValue] == null ||
                                attrItem[strKeyValue].Value == string.Empty)
                            { continue; }

                            stGachaElement stGacha = new stGachaElement();
                            stGacha.tagList = new Dictionary<string, float>();

                            // Option columns are stored under their own names, so callers look
                            // them up by the literal key, such as "옵션0".
                            strKeyValue = "옵션0";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stGacha.tagList.Add(strKeyValue, float.Parse(attrItem[strKeyValue].Value)); }

                            strKeyValue = "옵션1";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stGacha.tagList.Add(strKeyValue, float.Parse(attrItem[strKeyValue].Value)); }

                            strKeyValue = "옵션2";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stGacha.tagList.Add(strKeyValue, float.Parse(attrItem[strKeyValue].Value)); }

                            strKeyValue = "옵션3";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stGacha.tagList.Add(strKeyValue, float.Parse(attrItem[strKeyValue].Value)); }

                            strKeyValue = "옵션4";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stGacha.tagList.Add(strKeyValue, float.Parse(attrItem[strKeyValue].Value)); }

                            strKeyValue = "옵션5";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stGacha.tagList.Add(strKeyValue, float.Parse(attrItem[strKeyValue].Value)); }

                            strKeyValue = "옵션6";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stGacha.tagList.Add(strKeyValue, float.Parse(attrItem[strKeyValue].Value)); }

                            strKeyValue = "옵션7";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stGacha.tagList.Add(strKeyValue, float.Parse(attrItem[strKeyValue].Value)); }

                            mc_liRuneSkill.Add(stGacha);
                        }
                    }
                    break;

                // One row per rune grade, looked up later by position through GetRuneCraftPercent.
                case "조합":
                    {
                        XmlNodeList liContentList = liVarList[i].ChildNodes;
                        XmlAttributeCollection attrItem = null;
                        string strKeyValue = string.Empty;

                        for (int j = 0; j < liContentList.Count; j++)
                        {
                            attrItem = liContentList[j].Attributes; ;
                            strKeyValue = "룬등급";

                            if (attrItem[strKeyValue] == null ||
                                attrItem[strKeyValue].Value == string.Empty)
                            { continue; }

                            stGachaElement stGacha = new stGachaElement();
                            stGacha.tagList = new Dictionary<string, float>();

                            // The upgrade chance is kept as a float in the probability field, and the
                            // gold cost goes in m_iCost.
                            strKeyValue = "등업시도율";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stGacha.probability = float.Parse(attrItem[strKeyValue].Value); }

                            strKeyValue = "룬합성비용골드";
                            // The gold cost is parsed as int and throws on non-numeric text.
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stGacha.m_iCost = int.Parse(attrItem[strKeyValue].Value); }

                            mc_liRuneCraft.Add(stGacha);
                        }
                    }
                    break;

                // Builds one stClearMaterial per map, each holding a numbered list of possible
                // reward drops.
                case "맵별재료보상":
                    {
                        XmlNodeList liContentList = liVarList[i].ChildNodes;
                        XmlAttributeCollection attrItem = null;
                        string strKeyValue = string.Empty;

                        for (int j = 0; j < liContentList.Count; j++)
                        {
                            attrItem = liContentList[j].Attributes; ;
                            strKeyValue = "맵인덱스";

                            if (attrItem[strKeyValue] == null ||
                                attrItem[strKeyValue].Value == string.Empty)
                            { continue; }

                            // Each map row gets its own list of drop entries.
                            stClearMaterial stClearMat = new stClearMaterial();
                            stClearMat.m_lslistData = new List<stMaterialPercent>();

                            strKeyValue = "맵인덱스";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stClearMat.m_iMapIndex = int.Parse(attrItem[strKeyValue].Value); }

                            strKeyValue = "맵이름";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stClearMat.m_strMapName = attrItem[strKeyValue].Value; }

                            strKeyValue = "총합";
                            // The total is stored but GetClearMapMaterial does not read it; the
                            // roll there sums the individual percents.
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stClearMat.m_fTotal = float.Parse(attrItem[strKeyValue].Value); }

                            // Drop groups are numbered from 1 through attribute suffixes such as
                            // "보상1", "min1", "max1" and "확률1".
                            byte byPercentIndex = 1;

                            // Reading stops at the first number where any of the four attributes
                            // is missing or empty. Example: group 1 is complete but "확률2" is
                            // blank, so only one entry is read and later groups are never seen.
                            while( attrItem["보상" + byPercentIndex] != null && attrItem["보상" + byPercentIndex].Value != string.Empty
                                && attrItem["min" + byPercentIndex] != null && attrItem["min" + byPercentIndex].Value != string.Empty
                                && attrItem["max" + byPercentIndex] != null && attrItem["max" + byPercentIndex].Value != string.Empty
                                && attrItem["확률" + byPercentIndex] != null && attrItem["확률" + byPercentIndex].Value != string.Empty)
                            {
                                stMaterialPercent stPercent = new stMaterialPercent();

                                stPercent.m_dwRewardIndex = int.Parse(attrItem["보상" + byPercentIndex].Value);
                                // Min and max are parsed as bytes, so values above 255 throw.
                                stPercent.m_byMin = byte.Parse( attrItem["min" + byPercentIndex].Value);
                                stPercent.m_byMax = byte.Parse( attrItem["max" + byPercentIndex].Value);
                                stPercent.m_iPercent = int.Parse( attrItem["확률" + byPercentIndex].Value);

                                stClearMat.m_lslistData.Add(stPercent);
                                // Moves on to the next numbered group of four attributes.
                                ++byPercentIndex;
                            }

                            // Keyed by map index; a repeated map index throws ArgumentException.
                            m_dicClearMapMaterial.Add(stClearMat.m_iMapIndex, stClearMat);
                        }

                        // The fallback drop used when a roll misses. It is filled only when this
                        // section exists in the file and stays zeroed otherwise.
                        m_sdefClearMaterial.m_dwRewardIndex = 700999;
                        m_sdefClearMaterial.m_iPercent = 100;
                        m_sdefClearMaterial.m_byMin = 1;
                        m_sdefClearMaterial.m_byMax = 1;
                    }
                    break;

                // Groups rows by season and then by type, each with up to three mail rewards.
                case "PVP시즌":
                    {
                        XmlNodeList liContentList = liVarList[i].ChildNodes;
                        XmlAttributeCollection attrItem = null;
                        string strKeyValue = string.Empty;

                        int iSeason = 0;
                        byte byRewardType = 0;
                        int iRewardValue = 0;

                        Dictionary<byte, stPVPSeason> dicSeasonType;

                        for (int j = 0; j < liContentList.Count; j++)
                        {
                            attrItem = liContentList[j].Attributes;

                            //시즌 정보가 없으면 넘어감.
                            strKeyValue = "season";
                            // Rows without a season number are skipped.
                            if (attrItem[strKeyValue] == null || attrItem[strKeyValue].Value == string.Empty)
                            {
                                continue;
                            }

                            iSeason = int.Parse(attrItem[strKeyValue].Value);

                            // The first row of a season creates its inner dictionary, and later
                            // rows of that season reuse it.
                            if (!mc_dicPVPSeason.ContainsKey(iSeason))
                            {
                                dicSeasonType = new Dictionary<byte, stPVPSeason>();
                                mc_dicPVPSeason.Add(iSeason, dicSeasonType);
                            }

                            // A new record per row, with its own reward list.
                            stPVPSeason data = new stPVPSeason();

                            data.m_iSeason = iSeason;
                            data.m_liRewards = new List<stMailReward>();

                            strKeyValue = "type";
                            // Without a "type" value the record keeps its initial type.
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { data.m_byType = byte.Parse(attrItem[strKeyValue].Value); }

                            // Reads reward slots 1, 2 and 3 through the suffixed column names.
                            for (int iRewardMailIndex = 1; iRewardMailIndex < 4; iRewardMailIndex++)
                            {
                                // Reset per slot so a blank column never inherits the previous
                                // slot's values.
                                byRewardType = 0;
                                iRewardValue = 0;

                                strKeyValue = "reward_type" + iRewardMailIndex;
                                if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                                { byRewardType = byte.Parse(attrItem[strKeyValue].Value); }

                                strKeyValue = "reward_value" + iRewardMailIndex;
                                if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                                { iRewardValue = int.Parse(attrItem[strKeyValue].Value); }

                                // A slot is kept only when its value is positive. A type with a
                                // zero, negative or missing value is dropped.
                                if (iRewardValue > 0)
                                {
                                    stMailReward data2 = new stMailReward();
                                    data2.m_type = (stGachaElement.e_GachaRewardType)byRewardType;
                                    data2.m_iValue = iRewardValue;

                                    data.m_liRewards.Add(data2);
                                }
                            }
                            
                            // A second row with the same type in the same season throws on Add.
                            mc_dicPVPSeason[iSeason].Add(data.m_byType, data);
                        }
                    }
                    break;

                // Rows go into mc_liBaseReward, with "레벨구간" as both gate and threshold.
                case "기본보상":
                    {
                        XmlNodeList liContentList = liVarList[i].ChildNodes;
                        XmlAttributeCollection attrItem = null;
                        string strKeyValue = string.Empty;

                        for (int j = 0; j < liContentList.Count; j++)
                        {
                            attrItem = liContentList[j].Attributes; ;
                            strKeyValue = "레벨구간";

                            if (attrItem[strKeyValue] == null ||
                                attrItem[strKeyValue].Value == string.Empty)
                            { continue; }

                            stGachaElement stGacha = new stGachaElement();
                            stGacha.tagList = new Dictionary<string, float>();

                            strKeyValue = "레벨구간";
                            if (attrItem[strKeyValue] != null && attrItem[strKeyValue].Value != string.Empty)
                            { stGacha.probability = float.Parse(attrItem[strKeyValue].Value); }

                            for (int k = 0; k < attrItem.Count; k++)
                            {
                                if (string.IsNullOrEmpty(attrItem[k].Name))
                                { continue; }

                                if (attrItem[k].Name == "레벨구간")
                                { continue; }

                                if (attrItem[k].Name == "총합")
                                { continue; }

                                if (attrItem[k].Name[0] == 'F')
                                { continue; }

                                stGacha.tagList.Add(attrItem[k].Name, float.Parse(attrItem[k].Value));
                            }

                            mc_liBaseReward.Add(stGacha);
                        }
                    }
                    break;

                default:
                    break;
            } //End "switch( liVarList[i].Name )"
        }

        //메모리 해제.
        docShopTable.RemoveAll();
        // As in LoadShopTable, the document is emptied above and only the local reference is
        // cleared here.
        docShopTable = null;
    }

    public override void Update() { }

    //상점 데이터 가져오기.
    public stShopPrice GetShopLife(int iShopIndex)
    {
        // An index that was never loaded returns the shared default entry instead of throwing.
        if (m_dicShopLife.ContainsKey(iShopIndex)) { return m_dicShopLife[iShopIndex]; }
        return m_sdefShopPrice;
    }

    //상점 데이터 가져오기.
    public stShopPrice GetShopGold(int iShopIndex)
    {
        // Same lookup as GetShopLife, against the gold dictionary.
        if (m_dicShopGold.ContainsKey(iShopIndex)) { return m_dicShopGold[iShopIndex]; }
        return m_sdefShopPrice;
    }

    //상점 데이터 가져오기.
    public stShopPrice GetShopCash(int iShopIndex)
    {
        // Same lookup, against the cash dictionary by index.
        if (m_dicShopCash.ContainsKey(iShopIndex)) { return m_dicShopCash[iShopIndex]; }
        return m_sdefShopPrice;
    }

    public stShopPrice GetShopCash(string strCode)
    {
        // Linear scan comparing only the Android purchase code. When several entries share a code,
        // the first one in enumeration order wins.
        foreach(int key in m_dicShopCash.Keys)
        {
            if (m_dicShopCash.ContainsKey(key))
            { 
                stShopPrice data = m_dicShopCash[key];
                if (data.m_strPriceCodeAndroid == strCode)
                    return m_dicShopCash[key];
            }
        }
        // No match returns the shared default entry.
        return m_sdefShopPrice;
    }

    public void SetShopCashPrice(string strCode, string strValue)
    {
        // Finds the first cash entry whose Android code matches and replaces its cost text.
        // Without a match nothing changes.
        foreach (int key in m_dicShopCash.Keys)
        {
            if (m_dicShopCash.ContainsKey(key))
            {
                if(m_dicShopCash[key].m_strPriceCodeAndroid == strCode)
                {
                    stShopPrice data = m_dicShopCash[key];
                    data.m_strCostText = strValue;

                    // The modified copy is stored again under the same key.
                    m_dicShopCash.Remove(key);
                    m_dicShopCash.Add(key, data);
                    // Changing the dictionary during foreach would make the next MoveNext throw
                    // InvalidOperationException; leaving the loop here avoids that.
                    break;
                }
            }
        }
    }

    //상점 데이터 가져오기.
    public stShopPrice GetShopGacha(int iShopIndex)
    {
        // Same lookup, against the gacha shop dictionary.
        if (m_dicShopGacha.ContainsKey(iShopIndex)) { return m_dicShopGacha[iShopIndex]; }
        return m_sdefShopPrice;
    }

    //캐쉬 잔류 포인트로 뽑기할 때 가챠 확률 정보: 정보 가져오기.
    public stGachaElement GetAddRewardPercent(byte byUsePoint)
    {
        stGachaElement stGacha;
        // Returns the first row whose threshold in probability is above the input. Example:
        // thresholds 10, 20, 30 and input 15 give the second row, while input 30 matches none and
        // falls to the last row.
        for (int i = 0; i < mc_liAddReward.Count; i++)
        {
            stGacha = mc_liAddReward[i];
            if (byUsePoint < stGacha.probability)
            { return stGacha; }
        }
        // An empty list makes this index -1, and the indexer throws ArgumentOutOfRangeException.
        return mc_liAddReward[mc_liAddReward.Count - 1];
    }

    //캐쉬 잔류 포인트로 뽑기할 때 가챠 확률 정보: 정보 가져오기.
    public stGachaElement GetBaseRewardPercent(byte byUsePoint)
    {
        stGachaElement stGacha;
        // Same threshold scan as GetAddRewardPercent, over the base reward rows.
        for (int i = 0; i < mc_liBaseReward.Count; i++)
        {
            stGacha = mc_liBaseReward[i];
            if (byUsePoint < stGacha.probability)
            { return stGacha; }
        }
        return mc_liBaseReward[mc_liBaseReward.Count - 1];
    }

    //코인 뽑기 가챠 확률 정보: 정보 가져오기.
    public stGachaElement GetGoldGachaPercent(int iLevel)
    {
        // Same threshold scan with the player level as input; levels at or above every threshold
        // get the last row.
        stGachaElement stGacha;
        for (int i = 0; i < mc_liGoldGachaReward.Count; i++)
        {
            stGacha = mc_liGoldGachaReward[i];
            if (iLevel < stGacha.probability)
            { return stGacha; }
        }
        return mc_liGoldGachaReward[mc_liGoldGachaReward.Count - 1];
    }

    //캐시 뽑기 가챠 확률 정보: 정보 가져오기.
    public stGachaElement GetCashGachaPercent(int iCashCount)
    {
        // Same threshold scan using the cash count as input.
        stGachaElement stGacha;
        for (int i = 0; i < mc_liCashGachaReward.Count; i++)
        {
            stGacha = mc_liCashGachaReward[i];
            if (iCashCount < stGacha.probability)
            { return stGacha; }
        }
        return mc_liCashGachaReward[mc_liCashGachaReward.Count - 1];
    }

    //Present Point 뽑기 가챠 확률 정보: 정보 가져오기.
    public stGachaElement GetPresentPointGachaPercent(int iLevel)
    {
        // Same threshold scan over the present point rows.
        stGachaElement stGacha;
        for (int i = 0; i < mc_liPresentPointGachaReward.Count; i++)
        {
            stGacha = mc_liPresentPointGachaReward[i];
            if (iLevel < stGacha.probability)
            { return stGacha; }
        }
        return mc_liPresentPointGachaReward[mc_liPresentPointGachaReward.Count - 1];
    }

    public stGachaElement GetRuneOptionGachaPercent(byte byOptionCount)
    {
        // Looks up by 1-based position. Example: with 5 rows, a count of 3 gives index 2 and 7
        // gives the last row. A value of 0 passes the check and indexes -1, which throws.
        if (byOptionCount <= mc_liRuneOption.Count) { return mc_liRuneOption[byOptionCount - 1]; }
        return mc_liRuneOption[mc_liRuneOption.Count - 1];
    }

    public stGachaElement GetRuneSkillGachaPercent(byte byOptionGrade)
    {
        // Same 1-based position lookup over the skill option rows, clamped to the last row.
        if (byOptionGrade <= mc_liRuneSkill.Count) { return mc_liRuneSkill[byOptionGrade - 1]; }
        return mc_liRuneSkill[mc_liRuneSkill.Count - 1];
    }

    public stGachaElement GetRuneCraftPercent(byte byRuneGrade)
    {
        // Same 1-based position lookup by rune grade, clamped to the last row.
        if (byRuneGrade <= mc_liRuneCraft.Count) { return mc_liRuneCraft[byRuneGrade - 1]; }
        return mc_liRuneCraft[mc_liRuneCraft.Count - 1];
    }

    /// <summary>
    /// Craft probabilities keyed by item group name.
    /// </summary>
    Dictionary<string, cCraftProbability> mc_dicCraftProbability = new Dictionary<string, cCraftProbability>();
    public float GetItemCraftPercent(string strItemGroup)
    {
        // Returns the grade 3 increase probability for a known group and 0 for any other group.
        if (mc_dicCraftProbability.ContainsKey(strItemGroup))
        { return mc_dicCraftProbability[strItemGroup].grade3IncProbability; }
        return 0.0f;
    }

    /// <summary>
    /// Map index mapped to its drop table. The property returns the live dictionary.
    /// </summary>
    Dictionary<int, stClearMaterial> m_dicClearMapMaterial = new Dictionary<int, stClearMaterial>();
    public Dictionary<int, stClearMaterial> dicClearMapMaterial { get { return m_dicClearMapMaterial; } }

    /// <summary>
    /// Returned for unknown maps or when a roll falls past every entry's share.
    /// </summary>
    stMaterialPercent m_sdefClearMaterial = new stMaterialPercent();
    public stMaterialPercent GetClearMapMaterial(int iMapIndex)
    {
        if (m_dicClearMapMaterial.ContainsKey(iMapIndex))
        {
            stClearMaterial stData = m_dicClearMapMaterial[iMapIndex];

            // Next(1, 101) gives a roll from 1 to 100 inclusive.
            int iPercent = CDefine.RANDOM.Next(1, 101);
            int iPercentCount = 0;

            // Running sum of the percents. Example: percents 30, 50, 20 and roll 45 give sums 30
            // then 80, so the second entry is returned.
            for(int i = 0; i < stData.m_lslistData.Count; i++)
            {
                iPercentCount += stData.m_lslistData[i].m_iPercent;

                if(iPercentCount >= iPercent)
                {
                    return stData.m_lslistData[i];
                }
            }

            // Reached when the percents add up to less than the roll, for example a total of 80
            // and a roll of 90.
            return m_sdefClearMaterial;
        }

        return m_sdefClearMaterial;
    }

    /// <summary>
    /// True only when the ID equals the value last passed to SetRanker.
    /// </summary>
    public bool CheckRanker(long iCompare) { return m_lRankerGuilID == iCompare; }
    public void SetRanker(long iValue) { m_lRankerGuilID = iValue; }

    /// <summary>
    /// Returns the live season dictionary built by LoadGachaTable.
    /// </summary>
    public Dictionary<int, Dictionary<byte, stPVPSeason>> dicPVPSeason { get { return mc_dicPVPSeason; } }
}
