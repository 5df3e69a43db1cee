// Stands in for the game server's account store and its item, shop and lottery rules: a user's account, begun as the
// data file's GS_C_MAIN_ENTER describes and kept for the run, and the replies that act on it, computed from the
// request and from the game's tables (item_table.xml, shop_table.xml, arrow_num_table.xml and Map/stage_table.xml in
// Assets/StreamingAssets).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using GameServer;
using NetworkLibrary;
using NetworkLibrary.PacketType;

namespace Servers
{
	/// <summary>
	/// Gold, cash and life move with each purchase, sale, upgrade and pick, and each reply reports the new totals in
	/// the fields the client reads them from. A request the account can't afford, or about an item it lacks, gets
	/// sError 1. Prices follow the client's own rules on the same tables: an item's price row is its co-level
	/// (CUnitControl.GetItemCoLevel), scaled by its part's factor (CItemPrice.CalcValue). The account has cleared
	/// no chapter, so the lottery prices are chapter 1's, and a rarity try succeeds at its price row's rate. Random
	/// choices (a rarity try, a lottery pick) follow the data file's "seed". The lottery board is the data file's
	/// GS_C_GET_LOTTERYBOARD cards; a reset deals them anew for ResetGold, free once the free reset is due. A stage
	/// start costs the stage's 행동력 in life and the ticked consumables' prices; its reply's other fields (the life
	/// cap, the dungeon points) come from the data file.
	/// A stage or PVP result adds its rewards (the data file's) to the account's experience and gold, and a PVP
	/// result to its wins or losses. A won stage leaves the map's reward draws (clearMap.full); each mission reward
	/// draw (C_GS_SELECT_REWARD) spends one and wins a card of the data file's GS_C_SELECT_REWARD board at random.
	/// A nickname the client registers (C_GS_NICKNAME, when its reply carries no error) becomes the account's name in
	/// the later login and lobby replies; a deletion cancelled with no error leaves the later logins' bIsFenreto off.
	/// </summary>
	partial class Account
	{
		const int ERROR = 1;
		const int PLAYER_CHAPTER = 1;

		readonly Service m_service;
		readonly Random m_random;
		readonly XElement m_itemTable;
		readonly XElement m_shopTable;
		readonly XElement m_stageTable;
		readonly int m_iBaseLevelInc;
		readonly int m_iChapterLevelInc;
		readonly int m_iGradeLevelInc;
		readonly float[] m_afPartFactor;

		int m_iGold;
		int m_iCash;
		int m_iLife;
		int m_iPlays;
		int m_iWins;
		int m_iLosses;
		string m_strNick;
		bool m_bDeletionCancelled;
		readonly Dictionary<int, int> m_dicDraws = new Dictionary<int, int>();
		long m_lLastUidx;
		readonly List<CGamePacket.PackItem> m_listItem = new List<CGamePacket.PackItem>();
		readonly Dictionary<long, byte> m_dicRateCount = new Dictionary<long, byte>();

		readonly CGamePacket.GS_C_GET_LOTTERYBOARD m_board;
		readonly CGamePacket.PackItem[] m_boardItems;
		readonly int[] m_boardValues;
		readonly int[] m_pickStates;
		int m_iPicks;
		DateTime m_dtFreeReset;

		readonly CGamePacket.GS_C_EVENT_SHOP m_eventShop;

		public Account(Service service, int iSeed)
		{
			m_service = service;
			m_random = iSeed != 0 ? new Random(iSeed) : new Random();

			string strTables = FindTables(AppContext.BaseDirectory);
			m_itemTable = XElement.Load(Path.Combine(strTables, "item_table.xml"));
			m_shopTable = XElement.Load(Path.Combine(strTables, "shop_table.xml"));
			m_stageTable = XElement.Load(Path.Combine(strTables, "Map", "stage_table.xml"));
			XElement factors = XElement.Load(Path.Combine(strTables, "arrow_num_table.xml")).Descendants("row").First();
			m_iBaseLevelInc = (int)factors.Attribute("iBase_Level_Inc");
			m_iChapterLevelInc = (int)factors.Attribute("iChapter_Level_Inc");
			m_iGradeLevelInc = (int)factors.Attribute("iGrade_Level_Inc");
			m_afPartFactor = new[] { (float?)factors.Attribute("fWeapon_Factor") ?? CItemPrice.m_fWeaponBoxPriceMultiplier,
				(float?)factors.Attribute("fArmor_Factor") ?? CItemPrice.m_fArmorBoxPriceMultiplier,
				(float?)factors.Attribute("fGem_Factor") ?? CItemPrice.m_fAccessoryBoxPriceMultiplier };

			CGamePacket.GS_C_MAIN_ENTER enter = (CGamePacket.GS_C_MAIN_ENTER)service.MakeMessage("GS_C_MAIN_ENTER");
			m_iGold = enter.gold.n;
			m_iCash = enter.cash.n;
			m_iLife = enter.battery.n;
			m_iWins = enter.pvpWin.n;
			m_iLosses = enter.pvpLose.n;
			foreach (CGamePacket.PackItem item in enter.items.array)
			{
				m_listItem.Add(item);
				m_lLastUidx = Math.Max(m_lLastUidx, item.uidx.n);
			}

			// The board's cards: item cards take the next of itemMy, the others the next of reward.
			m_board = (CGamePacket.GS_C_GET_LOTTERYBOARD)service.MakeMessage("GS_C_GET_LOTTERYBOARD");
			int iCards = m_board.lotto.array.Length;
			m_boardItems = new CGamePacket.PackItem[iCards];
			m_boardValues = new int[iCards];
			m_pickStates = new int[iCards];
			for (int i = 0, iItem = 0, iValue = 0; i < iCards; i++)
			{
				if (IsItemCard(m_board.lotto.array[i].n))
					m_boardItems[i] = m_board.itemMy.array[iItem++];
				else
					m_boardValues[i] = m_board.reward.array[iValue++].n;
			}
			m_dtFreeReset = DateTime.Now.AddSeconds(LotteryPrice("ResetTime"));

			m_eventShop = (CGamePacket.GS_C_EVENT_SHOP)service.MakeMessage("GS_C_EVENT_SHOP");
		}

		static string FindTables(string strStart)
		{
			for (DirectoryInfo dir = new DirectoryInfo(strStart); dir != null; dir = dir.Parent)
			{
				string strPath = Path.Combine(dir.FullName, "Assets", "StreamingAssets");
				if (Directory.Exists(strPath))
					return strPath;
			}
			throw new DirectoryNotFoundException("no Assets/StreamingAssets above " + strStart);
		}

		/// <summary>
		/// Sets the reply's values that depend on the request and the account (after the data file's values).
		/// </summary>
		public void Answer(Packet.PKS_PACKET request, Packet.PKS_PACKET reply)
		{
			lock (this)
			{
				switch (request)
				{
					case CGamePacket.C_GS_MAIN_ENTER:
						CGamePacket.GS_C_MAIN_ENTER enter = (CGamePacket.GS_C_MAIN_ENTER)reply;
						enter.gold.n = m_iGold;
						enter.cash.n = m_iCash;
						enter.battery.n = m_iLife;
						enter.pvpWin.n = m_iWins;
						enter.pvpLose.n = m_iLosses;
						enter.items.array = m_listItem.ToArray();
						enter.nick.str = m_strNick ?? enter.nick.str;
						break;
					case CGamePacket.C_GS_REQ_LOGIN:
						CGamePacket.GS_C_RES_LOGIN login = (CGamePacket.GS_C_RES_LOGIN)reply;
						login.serverTime.str = m_strNick ?? login.serverTime.str;
						login.bIsFenreto.b &= !m_bDeletionCancelled;
						break;
					case CGamePacket.C_GS_NICKNAME nickname:
						m_strNick = reply.sError == 0 ? nickname.nick.str : m_strNick;
						break;
					case CGamePacket.C_GS_DIS_ACCOUNT_CANCEL:
						m_bDeletionCancelled |= reply.sError == 0;
						break;
					case CGamePacket.C_GS_TYPE_ITEM typeItem:
						AnswerTypeItem(typeItem, (CGamePacket.GS_C_TYPE_ITEM)reply);
						break;
					case CGamePacket.C_GS_EQUIP_ITEM equip:
						CGamePacket.GS_C_EQUIP_ITEM equipped = (CGamePacket.GS_C_EQUIP_ITEM)reply;
						equipped.uidx.n = equip.uidx.n;
						equipped.type.n = equip.type.n;
						if (Find(equip.uidx.n) == null)
							reply.sError = ERROR;
						break;
					case CGamePacket.C_GS_SELL_ITEM sell:
						AnswerSell(sell, (CGamePacket.GS_C_SELL_ITEM)reply);
						break;
					case CGamePacket.C_GS_UPGRADE_ITEM upgrade:
						AnswerUpgrade(upgrade, (CGamePacket.GS_C_UPGRADE_ITEM)reply);
						break;
					case CGamePacket.C_GS_RARITY_UP_ITEM rarity:
						AnswerRarityUp(rarity, (CGamePacket.GS_C_RARITY_UP_ITEM)reply);
						break;
					case CGamePacket.C_GS_SHOP_GOLD shopGold:
						AnswerShopGold(shopGold, (CGamePacket.GS_C_SHOP_GOLD)reply);
						break;
					case CGamePacket.C_GS_SHOP_LIFE shopLife:
						AnswerShopLife(shopLife, (CGamePacket.GS_C_SHOP_LIFE)reply);
						break;
					case CGamePacket.C_GS_SHOP_PURCHASE purchase:
						AnswerPurchase(purchase, (CGamePacket.GS_C_SHOP_PURCHASE)reply);
						break;
					case CGamePacket.C_GS_SHOP_CASH shopCash:
						AnswerShopCash(shopCash, (CGamePacket.GS_C_SHOP_CASH)reply);
						break;
					case CGamePacket.C_GS_SHOP_ITEM shopItem:
						AnswerShopItem(shopItem, (CGamePacket.GS_C_SHOP_ITEM)reply);
						break;
					case CGamePacket.C_GS_GET_LOTTERYBOARD board:
						AnswerLotteryBoard(board, (CGamePacket.GS_C_GET_LOTTERYBOARD)reply);
						break;
					case CGamePacket.C_GS_PICK_LOTTERY pick:
						AnswerPickLottery(pick, (CGamePacket.GS_C_PICK_LOTTERY)reply);
						break;
					case CGamePacket.C_GS_GAME_RESULT stage:
						AnswerGameResult(stage, (CGamePacket.GS_C_GAME_RESULT)reply);
						break;
					case CGamePacket.C_GS_PVP_GAME_RESULT match:
						AnswerPvpResult(match, (CGamePacket.GS_C_PVP_GAME_RESULT)reply);
						break;
					case CGamePacket.C_GS_SELECT_REWARD draw:
						AnswerSelectReward(draw, (CGamePacket.GS_C_SELECT_REWARD)reply);
						break;
					case CGamePacket.C_GS_GAME_START start:
						AnswerGameStart(start, (CGamePacket.GS_C_GAME_START)reply);
						break;
				}
			}
		}

		// A stage's result (the request's kill is the map, isWin the win, defeat the kills, score the monsters lost, lp
		// the rounds reached) for that map with the counts sent; a stage lost clears nothing (no rank, no draws).
		void AnswerGameResult(CGamePacket.C_GS_GAME_RESULT request, CGamePacket.GS_C_GAME_RESULT reply)
		{
			reply.clearMap.idx.n = request.kill.n;
			reply.m_iAssistCount.n = request.defeat.n;
			reply.m_iFallCount.n = request.score.n;
			reply.m_iMaxRound.n = request.lp.n;
			if (request.isWin.b)
			{
				reply.clearMap.time.time = DateTime.Now;
				m_dicDraws[request.kill.n] = reply.clearMap.full.n;
			}
			else
			{
				reply.score.n = 0;
				reply.clearMap.star.n = 0;
				reply.clearMap.full.n = 0;
			}
			m_iExp += reply.xp.n + reply.m_iEventUserExp.n;
			m_iGold += reply.m_iReward.n + reply.m_iEventUserGold.n;
			reply.m_iTotalExp.n = m_iExp;
			reply.m_iTotalGold.n = m_iGold;
		}

		// A draw on the mission reward board of a map (the request's itemIdx) that has draws left: one card at random.
		void AnswerSelectReward(CGamePacket.C_GS_SELECT_REWARD request, CGamePacket.GS_C_SELECT_REWARD reply)
		{
			int iDraws;
			m_dicDraws.TryGetValue(request.itemIdx.n, out iDraws);
			int iCards = reply.aiResultType.array.Length;
			if (iDraws <= 0 || iCards == 0)
			{
				reply.sError = ERROR;
				return;
			}
			m_dicDraws[request.itemIdx.n] = --iDraws;
			reply.iStage.n = request.itemIdx.n;
			reply.iReward.n = iDraws;

			int iCard = m_random.Next(iCards);
			int iItem = 0, iValue = 0;
			for (int i = 0; i < iCard; i++)
			{
				if (IsItemCard(reply.aiResultType.array[i].n))
					iItem++;
				else
					iValue++;
			}
			int iType = reply.aiResultType.array[iCard].n;
			reply.sResult.n = (short)iCard;
			reply.iSelectedType.n = iType;
			if (IsItemCard(iType))
			{
				reply.iSelectedCount.n = 1;
				reply.i64ItemId.n = AddItem(reply.itemList.array[iItem]).uidx.n;
			}
			else
			{
				int iAmount = reply.aiResult.array[iValue].n;
				Give(iType, iAmount);
				reply.iSelectedCount.n = iAmount;
			}
			reply.ucLeftLife.n = (byte)Math.Min(m_iLife, byte.MaxValue);
			reply.dCash.n = m_iCash;
			reply.dGold.n = m_iGold;
		}

		// A PVP match's result (the request's is_end is the win, kill the player's dodge count): a win or, if not won, a
		// loss.
		void AnswerPvpResult(CGamePacket.C_GS_PVP_GAME_RESULT request, CGamePacket.GS_C_PVP_GAME_RESULT reply)
		{
			reply.is_win.b = request.is_end.b;
			reply.m_IsAvoid.b = !request.is_end.b;
			reply.reward_killcount.n = request.kill.n;
			if (request.is_end.b)
				m_iWins++;
			else
				m_iLosses++;
			m_iExp += reply.reward_xp.n + reply.m_iEventUserExp.n;
			m_iGold += reply.reward_gold.n + reply.m_iEventUserGold.n;
			reply.m_iTotalExp.n = m_iExp;
			reply.m_iTotalGold.n = m_iGold;
			reply.m_iTotalMatchWin.n = m_iWins;
			reply.m_iTotalMatchLose.n = m_iLosses;
		}

		// The items of the tab asked for, each with its failed rarity tries.
		void AnswerTypeItem(CGamePacket.C_GS_TYPE_ITEM request, CGamePacket.GS_C_TYPE_ITEM reply)
		{
			List<CGamePacket.PackItem> items = m_listItem.FindAll(item => (int)PartOf(item.idx.n) == request.kind.n);
			reply.itemList.array = items.ToArray();
			reply.type.n = request.kind.n;
			reply.bitNum.array = items.Select(item => new PByte { n = RateCount(item) }).ToArray();
		}

		void AnswerSell(CGamePacket.C_GS_SELL_ITEM request, CGamePacket.GS_C_SELL_ITEM reply)
		{
			List<CGamePacket.PackItem> sold = new List<CGamePacket.PackItem>();
			foreach (CGamePacket.PackItem asked in request.itemList.array)
			{
				CGamePacket.PackItem item = Find(asked.uidx.n);
				if (item == null)
				{
					reply.sError = ERROR;
					return;
				}
				sold.Add(item);
			}
			foreach (CGamePacket.PackItem item in sold)
			{
				m_iGold += ItemPrice(item, "Sell");
				m_listItem.Remove(item);
			}
			reply.price.n = m_iGold;
			reply.itemList.array = sold.ToArray();
		}

		// One level up to the item's Max_Lv, for the table's LevelUp gold.
		void AnswerUpgrade(CGamePacket.C_GS_UPGRADE_ITEM request, CGamePacket.GS_C_UPGRADE_ITEM reply)
		{
			CGamePacket.PackItem item = Find(request.uidx.n);
			if (item == null || item.point.n >= Number(FindItem(item.idx.n), "Max_Lv") || !Pay(ItemPrice(item, "LevelUp"), 0))
			{
				reply.sError = ERROR;
				return;
			}
			item.point.n++;
			reply.item.Assign(item);
			reply.price.n = m_iGold;
		}

		// A try succeeds at the table's rate (in hundredths of a percent) plus 10 points a failed try with cash, 5 with
		// gold, as the client shows it; gold can raise rarity up to GOLD (6), cash up to MAX_RARITY (13).
		void AnswerRarityUp(CGamePacket.C_GS_RARITY_UP_ITEM request, CGamePacket.GS_C_RARITY_UP_ITEM reply)
		{
			bool bCash = request.is_all.b;
			CGamePacket.PackItem item = Find(request.uidx.n);
			if (item == null || item.kind.n >= (int)CItemInfo.e_Rarity.MAX_RARITY || (!bCash && item.kind.n > (int)CItemInfo.e_Rarity.GOLD)
				|| !(bCash ? Pay(0, ItemPrice(item, "RarityUpCash")) : Pay(ItemPrice(item, "RarityUpGold"), 0)))
			{
				reply.sError = ERROR;
				return;
			}
			int iRate = (int)PriceRow(item).Attribute(bCash ? "RarityUpCashProb" : "RarityUpGoldProb") / 100
				+ RateCount(item) * (bCash ? 10 : 5);
			bool bSuccess = m_random.Next(100) < Math.Min(iRate, 100);
			if (bSuccess)
			{
				item.kind.n++;
				m_dicRateCount[item.uidx.n] = 0;
			}
			else
				m_dicRateCount[item.uidx.n] = (byte)(RateCount(item) + 1);
			reply.item.Assign(item);
			reply.price.n = m_iGold;
			reply.up_pay.n = m_iCash;
			reply.is_upgrade.b = bSuccess;
			reply.is_status.n = RateCount(item);
		}

		// A pack gives its count plus its bonus, for its price in cash.
		void AnswerShopGold(CGamePacket.C_GS_SHOP_GOLD request, CGamePacket.GS_C_SHOP_GOLD reply)
		{
			XElement pack = ShopRow("gold", request.idx.n);
			if (pack == null || !Pay(0, (int)pack.Attribute("pricecash")))
			{
				reply.sError = ERROR;
				return;
			}
			m_iGold += (int)pack.Attribute("count") + (int)pack.Attribute("bonus");
			reply.gold.n = request.idx.n;
			reply.cash.n = m_iCash;
			reply.pkgIdx.n = m_iGold;
		}

		void AnswerShopLife(CGamePacket.C_GS_SHOP_LIFE request, CGamePacket.GS_C_SHOP_LIFE reply)
		{
			XElement pack = ShopRow("life", request.idx.n);
			if (pack == null || !Pay(0, (int)pack.Attribute("pricecash")))
			{
				reply.sError = ERROR;
				return;
			}
			m_iLife += (int)pack.Attribute("count") + (int)pack.Attribute("bonus");
			reply.battery.n = request.idx.n;
			reply.cash.n = m_iCash;
			reply.pkgIdx.n = m_iGold;
			reply.buildTime.n = m_iLife;
		}

		// The order of a cash pack: the client hands the pack, an order id and the product to the store.
		void AnswerPurchase(CGamePacket.C_GS_SHOP_PURCHASE request, CGamePacket.GS_C_SHOP_PURCHASE reply)
		{
			XElement pack = ShopRow("cash", request.idx.n);
			if (pack == null)
			{
				reply.sError = ERROR;
				return;
			}
			reply.errCode.n = request.idx.n;
			reply.wallet.n = m_iCash;
			reply.guid.guid = Guid.NewGuid();
			reply.mailList.array = new[] { new PString { str = (string)pack.Attribute("name") } };
		}

		// The store's receipt of a paid cash pack: the pack's cash is added, and the reply names the receipt (its
		// purchase token, which the client sends last) so that the client deletes it.
		void AnswerShopCash(CGamePacket.C_GS_SHOP_CASH request, CGamePacket.GS_C_SHOP_CASH reply)
		{
			XElement pack = ShopRow("cash", request.idx.n);
			reply.goodId.str = request.currency.str;
			if (pack == null)
			{
				reply.sError = ERROR;
				return;
			}
			m_iCash += (int)pack.Attribute("count") + (int)pack.Attribute("bonus");
			reply.wallet.n = m_iCash;
			reply.pkgIdx.n = request.idx.n;
		}

		// count 0: the table item idx at its table price; count 1: the event shop's item at position idx, at the event
		// price. Both are paid in the item's shop currency (ShopType 2 cash, otherwise gold).
		void AnswerShopItem(CGamePacket.C_GS_SHOP_ITEM request, CGamePacket.GS_C_SHOP_ITEM reply)
		{
			CGamePacket.PackItem item = new CGamePacket.PackItem();
			int iPrice;
			if (request.count.n == 1)
			{
				if (request.idx.n < 0 || request.idx.n >= m_eventShop.eggs.array.Length)
				{
					reply.sError = ERROR;
					return;
				}
				item.Assign(m_eventShop.eggs.array[request.idx.n]);
				iPrice = m_eventShop.count.array[request.idx.n].n;
			}
			else
			{
				XElement row = FindItem(request.idx.n);
				if (row == null)
				{
					reply.sError = ERROR;
					return;
				}
				item = TableItem(request.idx.n, 1);
				iPrice = Number(row, "Price");
			}
			bool bCash = Number(FindItem(item.idx.n), "ShopType") == (int)CItemInfo.e_ShopType.odin;
			if (!(bCash ? Pay(0, iPrice) : Pay(iPrice, 0)))
			{
				reply.sError = ERROR;
				return;
			}
			reply.item.Assign(AddItem(item));
			reply.gold.n = m_iCash;
			reply.itemIdx.n = m_iGold;
		}

		void AnswerLotteryBoard(CGamePacket.C_GS_GET_LOTTERYBOARD request, CGamePacket.GS_C_GET_LOTTERYBOARD reply)
		{
			if (request.bronze.b)
			{
				if (DateTime.Now < m_dtFreeReset && !Pay(LotteryPrice("ResetGold"), 0))
				{
					reply.sError = ERROR;
					return;
				}
				m_iPicks = 0;
				Array.Clear(m_pickStates, 0, m_pickStates.Length);
				m_dtFreeReset = DateTime.Now.AddSeconds(LotteryPrice("ResetTime"));
			}
			reply.eventCount.n = m_iPicks;
			reply.lottoEvent.array = m_pickStates.Select(state => new PInteger { n = state }).ToArray();
			reply.getFree.n = Math.Max(0, (int)(m_dtFreeReset - DateTime.Now).TotalSeconds);
			reply.iCash.n = m_iCash;
			reply.iGold.n = m_iGold;
		}

		// lottoNum 0: a pick for gold (PickGold, PickGoldInc more each pick, PickGoldCount picks a board) that hits one
		// of the cards or none; 1 to 3: that card bought for its cash price. A card not yet taken is won.
		void AnswerPickLottery(CGamePacket.C_GS_PICK_LOTTERY request, CGamePacket.GS_C_PICK_LOTTERY reply)
		{
			int iCard;
			if (request.lottoNum.n == 0)
			{
				if (m_iPicks >= LotteryPrice("PickGoldCount") || !Pay(LotteryPrice("PickGold") + LotteryPrice("PickGoldInc") * m_iPicks, 0))
				{
					reply.sError = ERROR;
					return;
				}
				m_iPicks++;
				iCard = m_random.Next(m_pickStates.Length + 1) - 1;
			}
			else
			{
				iCard = request.lottoNum.n - 1;
				if (iCard < 0 || iCard >= m_pickStates.Length || m_pickStates[iCard] != 0 || !Pay(0, CardPrice(iCard)))
				{
					reply.sError = ERROR;
					return;
				}
			}

			reply.itemCount.n = (short)iCard;
			reply.itemUidx.n = (int)eContentType.gold;
			if (iCard >= 0 && m_pickStates[iCard] == 0)
			{
				m_pickStates[iCard] = 1;
				int iType = m_board.lotto.array[iCard].n;
				reply.itemUidx.n = iType;
				if (m_boardItems[iCard] != null)
					reply.isEvent.n = (int)AddItem(m_boardItems[iCard]).uidx.n;
				else
				{
					int iValue = m_boardValues[iCard];
					Give(iType, iValue);
					reply.lottoKind.n = (byte)Math.Min(iValue, byte.MaxValue);
				}
			}
			reply.battery.n = m_iLife;
			reply.curhave.n = m_iCash;
			reply.hit.n = m_iGold;
		}

		// The stage's 행동력 in life and each consumable's 골드 and 캐시 (the Consume rows); the reply hands back the life
		// left, the cash, the gold, the consumables in use and a new play key.
		void AnswerGameStart(CGamePacket.C_GS_GAME_START request, CGamePacket.GS_C_GAME_START reply)
		{
			XElement stage = m_stageTable.Element("stage").Elements().FirstOrDefault(row => (int)row.Attribute("index") == request.mapIdx.n);
			PInteger[] items = request.items.array ?? new PInteger[0];
			XElement[] consumes = items.Select(item => m_itemTable.Element("Consume").Elements()
				.FirstOrDefault(row => Number(row, "인덱스") == item.n)).ToArray();
			int iLife = stage != null ? Number(stage, "행동력") : 0;
			if (stage == null || consumes.Contains(null) || m_iLife < iLife
				|| !Pay(consumes.Sum(row => Number(row, "골드")), consumes.Sum(row => Number(row, "캐시"))))
			{
				reply.sError = ERROR;
				return;
			}
			m_iLife -= iLife;
			reply.err_code.n = m_iLife;
			reply.next_reward_time.n = m_iCash;
			reply.battery.n = m_iGold;
			reply.history.array = items.Select(item => new PInteger { n = item.n }).ToArray();
			reply.leftTime.str = "play-" + request.mapIdx.n + "-" + (++m_iPlays);
		}

		// What the client shows on a card: an item's LotteryCash, the others' type PriceCash of the chapter.
		int CardPrice(int iCard)
		{
			if (m_boardItems[iCard] != null)
				return ItemPrice(m_boardItems[iCard], "LotteryCash");
			int iType = m_board.lotto.array[iCard].n;
			return (int)m_itemTable.Element("LotteryType").Elements()
				.First(row => (int)row.Attribute("Chapter") == PLAYER_CHAPTER && (int)row.Attribute("Type") == iType).Attribute("PriceCash");
		}

		static bool IsItemCard(int iType)
		{
			return iType != (int)eContentType.life && iType != (int)eContentType.gold && iType != (int)eContentType.cash;
		}

		// A copy of the item as a new item of the account.
		CGamePacket.PackItem AddItem(CGamePacket.PackItem source)
		{
			CGamePacket.PackItem item = new CGamePacket.PackItem();
			item.Assign(source);
			item.uidx.n = ++m_lLastUidx;
			m_listItem.Add(item);
			return item;
		}

		// An amount of life, gold or cash (eContentType) into the account.
		void Give(int iType, int iAmount)
		{
			if (iType == (int)eContentType.gold)
				m_iGold += iAmount;
			else if (iType == (int)eContentType.cash)
				m_iCash += iAmount;
			else
				m_iLife += iAmount;
		}

		bool Pay(int iGold, int iCash)
		{
			if (m_iGold < iGold || m_iCash < iCash)
				return false;
			m_iGold -= iGold;
			m_iCash -= iCash;
			return true;
		}

		CGamePacket.PackItem Find(long lUidx)
		{
			return m_listItem.Find(item => item.uidx.n == lUidx);
		}

		byte RateCount(CGamePacket.PackItem item)
		{
			byte count;
			return m_dicRateCount.TryGetValue(item.uidx.n, out count) ? count : (byte)0;
		}

		int LotteryPrice(string strName)
		{
			return (int)m_itemTable.Element("LotteryPrice").Elements().First(row => (int)row.Attribute("Chapter") == PLAYER_CHAPTER).Attribute(strName);
		}

		XElement ShopRow(string strSection, int iIndex)
		{
			return m_shopTable.Element(strSection).Elements().FirstOrDefault(row => (int)row.Attribute("index") == iIndex);
		}

		// The Price row of an item's co-level (rarity, chapter and level, as CUnitControl.GetItemCoLevel adds them).
		XElement PriceRow(CGamePacket.PackItem item)
		{
			int iLevel = m_iBaseLevelInc * Math.Max(item.kind.n - 1, 0) + m_iChapterLevelInc * Math.Max(item.level.n - 1, 0)
				+ m_iGradeLevelInc * item.point.n + 1;
			return m_itemTable.Element("Price").Elements().First(row => (int)row.Attribute("Level") == iLevel);
		}

		// A Price row's value scaled by the item's part, as CItemPrice.CalcValue does with the factors that
		// CUnitControl loads from arrow_num_table.xml (fWeapon_Factor, fArmor_Factor, fGem_Factor).
		int ItemPrice(CGamePacket.PackItem item, string strName)
		{
			int iValue = (int)PriceRow(item).Attribute(strName);
			switch (PartOf(item.idx.n))
			{
				case CItemInfo.e_Part.weapon:
					return (int)(iValue * m_afPartFactor[0]) + 1;
				case CItemInfo.e_Part.armor:
					return (int)(iValue * m_afPartFactor[1]) + 1;
				case CItemInfo.e_Part.necklace:
				case CItemInfo.e_Part.ring:
				case CItemInfo.e_Part.earring:
					return (int)(iValue * m_afPartFactor[2]) + 1;
			}
			return iValue;
		}

		// The item table's row of an item code; a Skill row stands for a necklace, a ring (+100000) and an earring
		// (+200000), as the client's loader makes them.
		XElement FindItem(int iCode)
		{
			CItemInfo.e_Part part;
			return FindItem(iCode, out part);
		}

		CItemInfo.e_Part PartOf(int iCode)
		{
			CItemInfo.e_Part part;
			FindItem(iCode, out part);
			return part;
		}

		XElement FindItem(int iCode, out CItemInfo.e_Part part)
		{
			foreach (XElement row in m_itemTable.Elements().SelectMany(section => section.Elements()))
			{
				int iIndex = Number(row, "Index", "인덱스");
				switch (row.Parent.Name.LocalName)
				{
					case "Weapon": part = CItemInfo.e_Part.weapon; break;
					case "Armor": part = CItemInfo.e_Part.armor; break;
					case "Costume": part = Number(row, "종류") == 0 ? CItemInfo.e_Part.costume_weapon : CItemInfo.e_Part.costume_armor; break;
					case "Pet": part = CItemInfo.e_Part.pet; break;
					case "Skill":
						if (iCode < iIndex || (iCode - iIndex) % 100000 != 0 || iCode - iIndex > 200000)
							continue;
						part = CItemInfo.e_Part.necklace + (iCode - iIndex) / 100000;
						return row;
					default: continue;
				}
				if (iIndex == iCode)
					return row;
			}
			part = CItemInfo.e_Part.max;
			return null;
		}

		// The row's number under the first of the names it has; 0 without one (or for a code the table lacks).
		static int Number(XElement row, params string[] names)
		{
			foreach (string strName in names)
			{
				XAttribute attribute = row?.Attribute(strName);
				if (attribute != null && attribute.Value.Length > 0)
					return (int)attribute;
			}
			return 0;
		}
	}
}
