/*
 * Defines the log records a game server sends to the log server, one nested PKS_PACKET per SUB
 * code in the GS_LS range; no reply packets are defined for them. Nearly all records open with
 * nServerTime, sUserLoginID and nUserGameIndex in that order, then add the values of one event,
 * such as a purchase, upgrade, gacha draw, game result or admin edit. Each constructor copies its
 * members into the base fields slots in a fixed order and passes the slot count to the base.
 * GetLastObject builds these records when the SUP is GS_LS. Items and mails reuse PackItem and
 * PackMail from CGamePacket, so their layout follows the game packets.
 */
using NetworkLibrary;
using NetworkLibrary.PacketType;

using GameServer;
using CommonData;

using PackItem = GameServer.CGamePacket.PackItem;
using PackMail = GameServer.CGamePacket.PackMail;

namespace LogServer
{
		public partial class CLogPacket : Packet
		{
			/// <summary>
			/// Login record. After the common prefix come the connecting IP string and port, the
			/// game-data UID and market strings, and the login type and error code bytes.
			/// </summary>
			public class GS_LS_LOG_LOGIN : PKS_PACKET
			{
				public PLong	nServerTime		= new PLong();
				public PString	sUserLoginID		= new PString();
				public PLong	nUserGameIndex		= new PLong();
				
				public PString	sConnectionIP		= new PString();
				public PShort	nConnectionPort		= new PShort();
				
				public PString	sGameDataUID		= new PString();
				public PString	sOSMARKET		= new PString();
				
				public PByte	nLoginType		= new PByte();
				public PByte	nErrorCode		= new PByte();
				
				
				public GS_LS_LOG_LOGIN ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_LOGIN, 9)
				{
					// n counts the slots filled. After the ninth assignment it equals 9, the count
					// handed to the base, so both must change together when a member is added or
					// removed.
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= sConnectionIP;
					fields [n++]	= nConnectionPort;
					
					fields [n++]	= sGameDataUID;
					fields [n++]	= sOSMARKET;
					
					fields [n++]	= nLoginType;
					fields [n++]	= nErrorCode;
				}
			}

			/// <summary>
			/// Logout record: the same three-member prefix as GS_LS_LOG_LOGIN followed only by an
			/// error byte, four slots in all.
			/// </summary>
			public class GS_LS_LOG_LOGOUT : PKS_PACKET
			{
				public PLong	nServerTime		= new PLong();
				public PString	sUserLoginID		= new PString();
				public PLong	nUserGameIndex		= new PLong();
				
				public PByte	nErrorCode		= new PByte();
				
				
				public GS_LS_LOG_LOGOUT ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_LOGOUT, 4)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= nErrorCode;
				}
			}

			/// <summary>
			/// Snapshot taken on entering the main screen, and the widest record here at 22 slots.
			/// It holds currency and life totals, the equipped item with its slot, level, grade and
			/// option values, best score and stage, a start type, a random-box flag, the whole
			/// BackPack and the attendance state.
			/// </summary>
			public class GS_LS_LOG_MAIN_ENTER : PKS_PACKET
			{
				public PLong	nServerTime		= new PLong();
				public PString	sUserLoginID		= new PString();
				public PLong	nUserGameIndex		= new PLong();
				
				public PInteger	nUserGold		= new PInteger();
				public PInteger	nUserCash		= new PInteger();
				
				public PInteger	nUserLife		= new PInteger();
				
				public PInteger	nUserEquip		= new PInteger();
				
				public PByte	nEquipSlotIndex		= new PByte();
				
				public PInteger	nEquipLevel		= new PInteger();
				public PInteger	nEquipGrade		= new PInteger();
				
				public PInteger	nEquipOption	= new PInteger();
				public PInteger	nEquipPushOne	= new PInteger();
				
				public PInteger	nMaxScore		= new PInteger();		
				public PInteger	nMaxStage		= new PInteger();		

				public PInteger	nCraftProb		= new PInteger();				
				public PByte	nStartType		= new PByte();				
				
				public PBool	bRandomBox		= new PBool();				
				
				public PInteger	nBlockSpin		= new PInteger();				
				
				/// <summary>
				/// The only collection in this record. It takes the nineteenth slot, between
				/// nBlockSpin and the attendance bytes, so its length can differ from one record to
				/// the next.
				/// </summary>
				public PArray<PackItem>	BackPack		= new PArray<PackItem>();
				
				public PByte	nAttendIndex	= new PByte();				
				public PByte	nAttendFlag		= new PByte();				
				
				public PInteger	nAttendTimestamp	= new PInteger();				
				
				public GS_LS_LOG_MAIN_ENTER ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_MAIN_ENTER, 22)
				{
					// Slots are assigned in declaration order, and n ends at 22, matching the base
					// argument.
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= nUserGold;
					fields [n++]	= nUserCash;
					
					fields [n++]	= nUserLife;
					fields [n++]	= nUserEquip;
					
					fields [n++]	= nEquipSlotIndex;
					
					fields [n++]	= nEquipLevel;
					fields [n++]	= nEquipGrade;
					
					fields [n++]	= nEquipOption;
					fields [n++]	= nEquipPushOne;
					
					fields [n++]	= nMaxScore;
					fields [n++]	= nMaxStage;

					fields [n++]	= nCraftProb;
					fields [n++]	= nStartType;
					
					fields [n++]	= bRandomBox;

					fields [n++]	= nBlockSpin;

					fields [n++]	= BackPack;
					
					fields [n++]	= nAttendIndex;
					fields [n++]	= nAttendFlag;
					
					fields [n++]	= nAttendTimestamp;
				}
			}
			

			/// <summary>
			/// Records one chosen reward, twelve slots: the PackItem received, a sale type byte and
			/// value, a case number, bytes for times, mode and stage, and the integers nWidthIndex
			/// and nHeightCursor.
			/// </summary>
			public class GS_LS_LOG_SELECT_REWARD : PKS_PACKET
			{
				public PLong	nServerTime		= new PLong();
				public PString	sUserLoginID		= new PString();
				public PLong	nUserGameIndex		= new PLong();
				
				/// <summary>
				/// A whole PackItem occupies one slot, so its inner layout comes from
				/// CGamePacket.PackItem rather than from this class.
				/// </summary>
				public PackItem	Reward		= new PackItem();
				public PByte	nSaleType		= new PByte();
				
				public PInteger	nSaleValue		= new PInteger();
				public PInteger	nCaseNo		= new PInteger();
				
				public PByte	nGameTimes		= new PByte();
				public PByte	nGameMode		= new PByte();
				public PByte	nGameStage		= new PByte();
				
				public PInteger	nWidthIndex		= new PInteger();
				public PInteger	nHeightCursor		= new PInteger();
				
				
				public GS_LS_LOG_SELECT_REWARD ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_SELECT_REWARD, 12)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= Reward;
					fields [n++]	= nSaleType;
					
					fields [n++]	= nSaleValue;
					fields [n++]	= nCaseNo;
					
					fields [n++]	= nGameTimes;
					fields [n++]	= nGameMode;
					fields [n++]	= nGameStage;
					
					fields [n++]	= nWidthIndex;
					fields [n++]	= nHeightCursor;
					
				}
			}
			

			/// <summary>
			/// Avatar choice: the prefix, a game mode byte and the chosen avatar slot byte; five
			/// slots.
			/// </summary>
			public class GS_LS_LOG_SELECT_AVATAR : PKS_PACKET
			{
				public PLong	nServerTime		= new PLong();
				public PString	sUserLoginID		= new PString();
				public PLong	nUserGameIndex		= new PLong();
				
				public PByte	nGameMode		= new PByte();
				
				public PByte	nAvatarSlotIndex	= new PByte();
				
				
				public GS_LS_LOG_SELECT_AVATAR ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_SELECT_AVATAR, 5)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= nGameMode;
					
					fields [n++]	= nAvatarSlotIndex;
					
				}
			}
			

			/// <summary>
			/// Equip event: the prefix, the equipped PackItem, its nItemIndex and the target slot
			/// byte; six slots.
			/// </summary>
			public class GS_LS_LOG_EQUIP_ITEM : PKS_PACKET
			{
				public PLong	nServerTime		= new PLong();
				public PString	sUserLoginID		= new PString();
				public PLong	nUserGameIndex		= new PLong();
				
				public PackItem	ItemInfo		= new PackItem();
				public PInteger	nItemIndex		= new PInteger();
				
				public PByte	nItemSlotIndex		= new PByte();
				
				
				public GS_LS_LOG_EQUIP_ITEM ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_EQUIP_ITEM, 6)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= ItemInfo;
					fields [n++]	= nItemIndex;
					
					fields [n++]	= nItemSlotIndex;
					
				}
			}

			/// <summary>
			/// Sale event, eight slots: the sold PackItem, then nOldMoney, nModMoney and nNewMoney,
			/// then a money type byte.
			/// </summary>
			public class GS_LS_LOG_SELL_ITEM : PKS_PACKET
			{
				public PLong	nServerTime		= new PLong();
				public PString	sUserLoginID		= new PString();
				public PLong	nUserGameIndex		= new PLong();
				
				public PackItem	ItemInfo		= new PackItem();	// 판매 가격이 여기 있다.
				
				/// <summary>
				/// The three money values are separate members, and nothing in this class derives
				/// nNewMoney from the other two. The sender must set all three, as in every
				/// Old/Mod/New group below.
				/// </summary>
				public PInteger	nOldMoney		= new PInteger();
				public PInteger	nModMoney		= new PInteger();
				public PInteger	nNewMoney		= new PInteger();
				
				public PByte	nMoneyType		= new PByte();
				
				
				public GS_LS_LOG_SELL_ITEM ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_SELL_ITEM, 8)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= ItemInfo;
					
					fields [n++]	= nOldMoney;
					fields [n++]	= nModMoney;
					fields [n++]	= nNewMoney;
					
					fields [n++]	= nMoneyType;
				}
			}

			/// <summary>
			/// Upgrade event, 18 slots. It has no sUserLoginID, so the second slot is
			/// nUserGameIndex and the third nUpgradeType; code that reads the usual three-member
			/// prefix by position does not fit this record. Grade, jevel and money each follow as
			/// Old/Mod/New triples, then the money type, slot byte, two item-state bytes and the
			/// success flag.
			/// </summary>
			public class GS_LS_LOG_UPGRADE_ITEM : PKS_PACKET
			{
				public PLong	nServerTime		= new PLong();
				public PLong	nUserGameIndex		= new PLong();
				public PByte	nUpgradeType		= new PByte();
				
				public PInteger	nItemIndex		= new PInteger();
				
				public PInteger	nOldGrade		= new PInteger();
				public PInteger	nModGrade		= new PInteger();
				public PInteger	nNewGrade		= new PInteger();
				
				public PInteger	nOldJevel		= new PInteger();
				public PInteger	nModJevel		= new PInteger();
				public PInteger	nNewJevel		= new PInteger();
				
				public PInteger	nOldMoney			= new PInteger();
				public PInteger	nModMoney			= new PInteger();
				public PInteger	nNewMoney			= new PInteger();
				
				/// <summary>
				/// Money type is a PString here. GS_LS_LOG_SELL_ITEM, the shop records and
				/// GS_LS_LOG_MAIL_ITEM send their money or currency type as a PByte.
				/// </summary>
				public PString	sMoneyType		= new PString();
				public PByte	nItemSlotIndex	= new PByte();
				public PByte	nOldItemState		= new PByte();					// 기존 새로운가?
				public PByte	nNewItemState		= new PByte();
				
				public PBool	isSuccess		= new PBool();
				
				/// <summary>
				/// nServerTime and nUserGameIndex fill the first two slots. n ends at 18 with
				/// isSuccess last, matching the base argument.
				/// </summary>
				public GS_LS_LOG_UPGRADE_ITEM ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_UPGRADE_ITEM, 18)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= nUserGameIndex;
					fields [n++]	= nUpgradeType;
					
					fields [n++]	= nItemIndex;
					
					fields [n++]	= nOldGrade;
					fields [n++]	= nModGrade;
					fields [n++]	= nNewGrade;
					
					fields [n++]	= nOldJevel;
					fields [n++]	= nModJevel;
					fields [n++]	= nNewJevel;
					
					fields [n++]	= nOldMoney;
					fields [n++]	= nModMoney;
					fields [n++]	= nNewMoney;
					
					fields [n++]	= sMoneyType;
					fields [n++]	= nItemSlotIndex;
					fields [n++]	= nOldItemState;
					fields [n++]	= nNewItemState;
					
					fields [n++]	= isSuccess;
				}
			}

			/// <summary>
			/// Craft event, eleven slots: the consumed items as a PArray of PackItem and the result
			/// as one PackItem, then the craft index, the grade ratio and increment, the mode
			/// ratio, the rune ratio and the slot byte.
			/// </summary>
			public class GS_LS_LOG_CRAFT_ITEM : PKS_PACKET
			{
				public PLong				nServerTime		= new PLong();
				public PString			sUserLoginID		= new PString();
				public PLong				nUserGameIndex		= new PLong();
				
				/// <summary>
				/// Input items form a list while the result is a single item, so one record ties
				/// several consumed items to one product.
				/// </summary>
				public PArray<PackItem>	OldItemInfo		= new PArray<PackItem>();
				public PackItem			NewItemInfo		= new PackItem();
				
				public PInteger			nCraftIndex		= new PInteger();
				
				public PInteger			nGradeProbRatio	= new PInteger();
				public PInteger			nGradeProbInc		= new PInteger();
				public PInteger			nModeProbRatio		= new PInteger();
				
				public PInteger			nRuneProbRatio		= new PInteger();
				
				public PByte				nItemSlotIndex	= new PByte();
				
				
				public GS_LS_LOG_CRAFT_ITEM ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_CRAFT_ITEM, 11)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= OldItemInfo;
					fields [n++]	= NewItemInfo;
					fields [n++]	= nCraftIndex;
					
					fields [n++]	= nGradeProbRatio;
					fields [n++]	= nGradeProbInc;
					fields [n++]	= nModeProbRatio;
					
					fields [n++]	= nRuneProbRatio;
					
					fields [n++]	= nItemSlotIndex;
				}
			}
			
			/// <summary>
			/// Gacha reward event, eight slots: the PackItem won, the gacha type byte, nProbValue,
			/// nArrayIndex and isRecond, which is a PByte rather than a PBool.
			/// </summary>
			public class GS_LS_LOG_GIFT_GACHA : PKS_PACKET
			{
				public PLong	nServerTime		= new PLong();
				public PString	sUserLoginID		= new PString();
				public PLong	nUserGameIndex		= new PLong();
				
				public PackItem	ItemInfo		= new PackItem();
				
				public PByte	nGachaType		= new PByte();
				
				public PInteger	nProbValue		= new PInteger();		// 확률 획득시 => 해당값, 천장 -1, 보급 0
				public PInteger	nArrayIndex		= new PInteger();
				
				public PByte	isRecond		= new PByte();
				
				
				public GS_LS_LOG_GIFT_GACHA ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_GIFT_GACHA, 8)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= ItemInfo;
					
					fields [n++]	= nGachaType;
					
					fields [n++]	= nProbValue;
					fields [n++]	= nArrayIndex;
					
					fields [n++]	= isRecond;
				}
			}
			

			/// <summary>
			/// Shop gacha purchase, thirteen slots. The drawn items come as a PArray, so one record
			/// can hold several results. Probability and money follow as Old/Mod/New triples after
			/// the shop index, then the money and gacha type bytes.
			/// </summary>
			public class GS_LS_LOG_SHOP_GACHA : PKS_PACKET
			{
				public PLong				nServerTime			= new PLong();
				public PString			sUserLoginID			= new PString();
				public PLong				nUserGameIndex			= new PLong();
				
				public PArray<PackItem>	GachaResult			= new PArray<PackItem>();
				
				public PInteger			nShopIndex			= new PInteger();
				
				public PInteger			nOldProbValue		= new PInteger();
				public PInteger			nModProbValue		= new PInteger();
				public PInteger			nNewProbValue		= new PInteger();
				
				public PInteger			nOldMoney			= new PInteger();
				public PInteger			nModMoney			= new PInteger();
				public PInteger			nNewMoney			= new PInteger();
				
				public PByte				nMoneyType			= new PByte();
				public PByte				nGachaType			= new PByte();
				
				/// <summary>
				/// GachaResult takes the fourth slot, directly after the prefix, and n ends at 13.
				/// </summary>
				public GS_LS_LOG_SHOP_GACHA ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_SHOP_GACHA, 13)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= GachaResult;
					
					fields [n++]	= nShopIndex;
					
					fields [n++]	= nOldProbValue;
					fields [n++]	= nModProbValue;
					fields [n++]	= nNewProbValue;
					
					fields [n++]	= nOldMoney;
					fields [n++]	= nModMoney;
					fields [n++]	= nNewMoney;
					
					fields [n++]	= nMoneyType;
					fields [n++]	= nGachaType;
				}
			}

			/// <summary>
			/// Shop item purchase, thirteen slots: the bought PackItem, shop index and price,
			/// nProbValue and nArrayIndex (the same pair as in GS_LS_LOG_GIFT_GACHA), a money
			/// triple, then the money type and an nResult byte.
			/// </summary>
			public class GS_LS_LOG_SHOP_ITEM : PKS_PACKET
			{
				public PLong				nServerTime			= new PLong();
				public PString			sUserLoginID			= new PString();
				public PLong				nUserGameIndex			= new PLong();
				
				public PackItem			BuyItem			= new PackItem();
				
				public PInteger			nShopIndex			= new PInteger();
				public PInteger			nPrice				= new PInteger();
				
				public PInteger			nProbValue			= new PInteger();
				public PInteger			nArrayIndex			= new PInteger();
				
				public PInteger			nOldMoney			= new PInteger();
				public PInteger			nModMoney			= new PInteger();
				public PInteger			nNewMoney			= new PInteger();
				
				public PByte				nMoneyType			= new PByte();
				public PByte				nResult				= new PByte();
				
				public GS_LS_LOG_SHOP_ITEM ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_SHOP_ITEM, 13)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= BuyItem;
					
					fields [n++]	= nShopIndex;
					fields [n++]	= nPrice;
					
					fields [n++]	= nProbValue;
					fields [n++]	= nArrayIndex;
					
					fields [n++]	= nOldMoney;
					fields [n++]	= nModMoney;
					fields [n++]	= nNewMoney;
					
					fields [n++]	= nMoneyType;
					fields [n++]	= nResult;
				}
			}

			/// <summary>
			/// Cash purchase, 16 slots. nPrice is a PFloat here, while the other shop records send
			/// price as a PInteger. The record also carries a charge-bonus flag, a transaction ID
			/// string, payment, charge and consume type codes, and sUserJID as its last slot.
			/// </summary>
			public class GS_LS_LOG_SHOP_CASH : PKS_PACKET
			{
				public PLong	nServerTime			= new PLong();
				public PString	sUserLoginID			= new PString();
				public PLong	nUserGameIndex			= new PLong();
				
				public PInteger	nShopIndex			= new PInteger();
				public PFloat	nPrice				= new PFloat();
				
				public PInteger	nMoney				= new PInteger();
				public PInteger	nPackageItem		= new PInteger();		// 패키지 번호가 있을 경우 아이템 번호, 없을시 총 결제값
				
				public PInteger	nOldMoney			= new PInteger();
				public PInteger	nModMoney			= new PInteger();
				public PInteger	nNewMoney			= new PInteger();
				
				public PBool	isChargeBonus		= new PBool();
				
				public PString	sTransactionID		= new PString();
				
				public PInteger	nPaymentType		= new PInteger();
				public PByte	nChargeOrMoneyType	= new PByte();
				public PByte	nConsumeType		= new PByte();
				
				/// <summary>
				/// The JID travels as a string here, but as the PLong nUserJID in the PVP records.
				/// </summary>
				public PString	sUserJID		= new PString();
				
				public GS_LS_LOG_SHOP_CASH ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_SHOP_CASH, 16)
				{
					// nPrice is the fifth slot, and n ends at 16 with sUserJID.
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= nShopIndex;
					fields [n++]	= nPrice;
					
					fields [n++]	= nMoney;
					fields [n++]	= nPackageItem;
					
					fields [n++]	= nOldMoney;
					fields [n++]	= nModMoney;
					fields [n++]	= nNewMoney;
					
					fields [n++]	= isChargeBonus;
					
					fields [n++]	= sTransactionID;
					
					fields [n++]	= nPaymentType;
					fields [n++]	= nChargeOrMoneyType;
					fields [n++]	= nConsumeType;
					
					fields [n++]	= sUserJID;
				}
			}

			/// <summary>
			/// Gold shop purchase, thirteen slots: shop index and price, a money triple, a life
			/// triple, then the gold-or-life type and consume type bytes.
			/// </summary>
			public class GS_LS_LOG_SHOP_GOLD : PKS_PACKET
			{
				public PLong	nServerTime			= new PLong();
				public PString	sUserLoginID			= new PString();
				public PLong	nUserGameIndex			= new PLong();
				
				public PInteger	nShopIndex			= new PInteger();
				public PInteger	nPrice				= new PInteger();
				
				public PInteger	nOldMoney			= new PInteger();
				public PInteger	nModMoney			= new PInteger();
				public PInteger	nNewMoney			= new PInteger();
				
				public PInteger	nOldLife			= new PInteger();
				public PInteger	nModLife			= new PInteger();
				public PInteger	nNewLife			= new PInteger();
				
				public PByte	nGoldOrLifeType		= new PByte();
				
				public PByte	nConsumeType		= new PByte();
				
				public GS_LS_LOG_SHOP_GOLD ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_SHOP_GOLD, 13)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= nShopIndex;
					fields [n++]	= nPrice;
					
					fields [n++]	= nOldMoney;
					fields [n++]	= nModMoney;
					fields [n++]	= nNewMoney;
					
					fields [n++]	= nOldLife;
					fields [n++]	= nModLife;
					fields [n++]	= nNewLife;
					
					fields [n++]	= nGoldOrLifeType;
					
					fields [n++]	= nConsumeType;
				}
			}

			/// <summary>
			/// Same members, types and slot order as GS_LS_LOG_SHOP_GOLD; only the SUB code tells a
			/// receiver which of the two it holds.
			/// </summary>
			public class GS_LS_LOG_SHOP_LIFE : PKS_PACKET
			{
				public PLong	nServerTime			= new PLong();
				public PString	sUserLoginID			= new PString();
				public PLong	nUserGameIndex			= new PLong();
				
				public PInteger	nShopIndex			= new PInteger();
				public PInteger	nPrice				= new PInteger();
				
				public PInteger	nOldMoney			= new PInteger();
				public PInteger	nModMoney			= new PInteger();
				public PInteger	nNewMoney			= new PInteger();
				
				public PInteger	nOldLife			= new PInteger();
				public PInteger	nModLife			= new PInteger();
				public PInteger	nNewLife			= new PInteger();
				
				public PByte	nGoldOrLifeType		= new PByte();
				
				public PByte	nConsumeType		= new PByte();
				
				public GS_LS_LOG_SHOP_LIFE ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_SHOP_LIFE, 13)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= nShopIndex;
					fields [n++]	= nPrice;
					
					fields [n++]	= nOldMoney;
					fields [n++]	= nModMoney;
					fields [n++]	= nNewMoney;
					
					fields [n++]	= nOldLife;
					fields [n++]	= nModLife;
					fields [n++]	= nNewLife;
					
					fields [n++]	= nGoldOrLifeType;
					
					fields [n++]	= nConsumeType;
				}
			}
			
			
			/// <summary>
			/// Game start snapshot, 17 slots: random seed, avatar slot table, guest flag, game type
			/// and stage, block order, HP type and count, cash used, current gold, cash and life,
			/// and bytes for life change and attendance index.
			/// </summary>
			public class GS_LS_LOG_GAME_START : PKS_PACKET
			{
				public PLong	nServerTime			= new PLong();
				public PString	sUserLoginID			= new PString();
				public PLong	nUserGameIndex			= new PLong();
				
				public PInteger	nRandomSeed			= new PInteger();
				/// <summary>
				/// A PArray of PInteger, so the table length is not fixed by this class.
				/// </summary>
				public PArray<PInteger>	avatarSlotTable	= new PArray<PInteger>();
				
				/// <summary>
				/// A PBool despite its n prefix; the member of the same name in
				/// GS_LS_LOG_GAME_RESULT is also a PBool.
				/// </summary>
				public PBool	nGuestPlay			= new PBool();
				
				public PInteger	nGameType			= new PInteger();
				public PInteger	nGameStage			= new PInteger();
				public PInteger	nBlockOrder			= new PInteger();
				public PInteger	nBlockHPType		= new PInteger();
				public PInteger	nBlockNum			= new PInteger();
				public PInteger	nUseCash			= new PInteger();
				
				public PInteger	nUserGold			= new PInteger();
				public PInteger	nUserCash			= new PInteger();
				
				public PInteger	nUserLife			= new PInteger();
				
				public PByte	nLifeChange			= new PByte();
				public PByte	nAttendIndex		= new PByte();
				
				public GS_LS_LOG_GAME_START ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_GAME_START, 17)
				{
					// n ends at 17, and avatarSlotTable takes the fifth slot right after the seed.
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= nRandomSeed;
					fields [n++]	= avatarSlotTable;
					
					fields [n++]	= nGuestPlay;
					
					fields [n++]	= nGameType;
					fields [n++]	= nGameStage;
					fields [n++]	= nBlockOrder;
					fields [n++]	= nBlockHPType;
					fields [n++]	= nBlockNum;
					fields [n++]	= nUseCash;
					
					fields [n++]	= nUserGold;
					fields [n++]	= nUserCash;
					
					fields [n++]	= nUserLife;
					
					fields [n++]	= nLifeChange;
					fields [n++]	= nAttendIndex;
				}
			}
			
			/// <summary>
			/// Game result, 20 slots: previous max stage, guest and reward-box flags, stage
			/// completion, star bonus and play time, mode, gold and cash, block and cash-used
			/// counts, life, case number, total and added score, and the continue flag and bonus.
			/// </summary>
			public class GS_LS_LOG_GAME_RESULT : PKS_PACKET
			{
				public PLong	nServerTime			= new PLong();
				public PString	sUserLoginID			= new PString();
				public PLong	nUserGameIndex			= new PLong();
				
				public PInteger	nOrgMaxStage			= new PInteger();
				public PBool	nGuestPlay			= new PBool();
				
				public PBool	RewardBoxResult		= new PBool();			
				
				/// <summary>
				/// Carried as a PInteger despite its b prefix, so it is not limited to two values.
				/// </summary>
				public PInteger	bStageComplete		= new PInteger();
				
				public PInteger	nStarBonus			= new PInteger();
				public PInteger	nPlayTime			= new PInteger();
				
				public PByte	nGameMode			= new PByte();
				
				public PInteger	nUserGold			= new PInteger();
				public PInteger	nUserCash			= new PInteger();
				
				public PInteger	nBlockNum			= new PInteger();
				public PInteger	nUseCash			= new PInteger();
				
				public PInteger	nUserLife			= new PInteger();
				
				public PInteger	nCaseNo				= new PInteger();
				
				public PInteger	nUserScore			= new PInteger();
				public PInteger	nAddScore			= new PInteger();
				
				public PBool	isContinue			= new PBool();
				
				public PByte	nContinueBonus		= new PByte();
				
				public GS_LS_LOG_GAME_RESULT ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_GAME_RESULT, 20)
				{
					// Twenty assignments, ending with nContinueBonus, match the 20 given to the
					// base.
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= nOrgMaxStage;
					fields [n++]	= nGuestPlay;
					
					fields [n++]	= RewardBoxResult;
					
					fields [n++]	= bStageComplete;
					
					fields [n++]	= nStarBonus;
					fields [n++]	= nPlayTime;
					
					fields [n++]	= nGameMode;
					
					fields [n++]	= nUserGold;
					fields [n++]	= nUserCash;
					
					fields [n++]	= nBlockNum;
					fields [n++]	= nUseCash;
					
					fields [n++]	= nUserLife;
					
					fields [n++]	= nCaseNo;
					
					fields [n++]	= nUserScore;
					fields [n++]	= nAddScore;
					
					fields [n++]	= isContinue;
					
					fields [n++]	= nContinueBonus;
				}
			}
			
			
			/// <summary>
			/// PVP room creation, 15 slots. The fourth to eleventh slots hold the seed, the avatar
			/// table and the six game and block members, in the same order as GS_LS_LOG_GAME_START
			/// but without its guest flag. After them come nUserJID, a short nMatchingRoomExp, the
			/// room count and a room state byte.
			/// </summary>
			public class GS_LS_LOG_PVP_CREATE_ROOM : PKS_PACKET
			{
				public PLong	nServerTime			= new PLong();
				public PString	sUserLoginID			= new PString();
				public PLong	nUserGameIndex			= new PLong();
				
				public PInteger	nRandomSeed			= new PInteger();
				public PArray<PInteger>	avatarSlotTable	= new PArray<PInteger>();
				
				public PInteger	nGameType			= new PInteger();
				public PInteger	nGameStage			= new PInteger();
				public PInteger	nBlockOrder			= new PInteger();
				public PInteger	nBlockHPType		= new PInteger();
				public PInteger	nBlockNum			= new PInteger();
				public PInteger	nUseCash			= new PInteger();
				
				public PLong	nUserJID			= new PLong();		// nUserGameIndex UserJid
				public PShort	nMatchingRoomExp		= new PShort();			
				
				public PInteger	nMatchingRoomCount		= new PInteger();			
				
				public PByte	nRoomStateCode		= new PByte();
				
				public GS_LS_LOG_PVP_CREATE_ROOM ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_PVP_CREATE_ROOM, 15)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= nRandomSeed;
					fields [n++]	= avatarSlotTable;
					
					fields [n++]	= nGameType;
					fields [n++]	= nGameStage;
					fields [n++]	= nBlockOrder;
					fields [n++]	= nBlockHPType;
					fields [n++]	= nBlockNum;
					fields [n++]	= nUseCash;
					
					fields [n++]	= nUserJID;
					fields [n++]	= nMatchingRoomExp;
					
					fields [n++]	= nMatchingRoomCount;
					
					fields [n++]	= nRoomStateCode;
				}
			}

					
			
			/// <summary>
			/// PVP registration: the prefix and nMatchingRoomCount only, four slots.
			/// </summary>
			public class GS_LS_LOG_PVP_REG : PKS_PACKET
			{
				public PLong	nServerTime			= new PLong();
				public PString	sUserLoginID		= new PString();
				public PLong	nUserGameIndex		= new PLong();
				
				public PInteger	nMatchingRoomCount		= new PInteger();
				
				public GS_LS_LOG_PVP_REG ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_PVP_REG, 4)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= nMatchingRoomCount;
					
				}
			}
						
			
			/// <summary>
			/// PVP outcome, 18 slots: result and type, star and fuel, combo and max combo, block
			/// count and play screen, then JID, nickname, room exp and count, max score with its
			/// isMaxScore flag, and the BackPack array as the final slot.
			/// </summary>
			public class GS_LS_LOG_PVP_RECORD : PKS_PACKET
			{
				public PLong	nServerTime			= new PLong();
				public PString	sUserLoginID			= new PString();
				public PLong	nUserGameIndex			= new PLong();
				
				public PInteger	nResult				= new PInteger();	// 승리여부		
				public PInteger	nType				= new PInteger();	// 1인가 2인가
				
				public PInteger	nStar				= new PInteger();	// 점수도 같이	
				public PInteger	nFuel				= new PInteger();	// 연료 
				
				public PInteger	nComboCount			= new PInteger();	
				public PInteger	nComboCountMax		= new PInteger();	
				
				public PInteger	nBlockCount			= new PInteger();	
				public PInteger	nPlayScreen			= new PInteger();	
				
				/// <summary>
				/// nUserJID, nMatchingRoomExp and nMatchingRoomCount have the same types here as in
				/// GS_LS_LOG_PVP_CREATE_ROOM: PLong, PShort and PInteger.
				/// </summary>
				public PLong	nUserJID				= new PLong();
				public PString	sNickname				= new PString();
				public PShort	nMatchingRoomExp		= new PShort();			
				
				public PInteger	nMatchingRoomCount		= new PInteger();			
				
				public PInteger	nMaxScore			= new PInteger();			
				public PBool	isMaxScore			= new PBool();			
				
				public PArray<PackItem>	BackPack		= new PArray<PackItem>();				
				
				public GS_LS_LOG_PVP_RECORD ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_PVP_RECORD, 18)
				{
					// BackPack is the eighteenth and last slot, so every fixed member comes before
					// the array.
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= nResult;
					fields [n++]	= nType;
					
					fields [n++]	= nStar;
					fields [n++]	= nFuel;
					
					fields [n++]	= nComboCount;
					fields [n++]	= nComboCountMax;
					
					fields [n++]	= nBlockCount;
					fields [n++]	= nPlayScreen;
					
					fields [n++]	= nUserJID;
					fields [n++]	= sNickname;
					fields [n++]	= nMatchingRoomExp;
					
					fields [n++]	= nMatchingRoomCount;
					
					fields [n++]	= nMaxScore;
					fields [n++]	= isMaxScore;
					
					fields [n++]	= BackPack;
				}
			}
			
			/// <summary>
			/// Tutorial reward, 13 slots: the reward item, nWidth, the tutorial step and reward
			/// state, two Org/Mod level pairs, and the sale type and game-times bytes.
			/// </summary>
			public class GS_LS_LOG_TUTORIAL_REWARD : PKS_PACKET
			{
				public PLong	nServerTime			= new PLong();
				public PString	sUserLoginID			= new PString();
				public PLong	nUserGameIndex			= new PLong();
				
				public PackItem	Reward				= new PackItem();	// 튜토리얼 보상
				
				public PInteger	nWidth				= new PInteger();
				
				public PInteger	nUserTutorialStep		= new PInteger();			// 튜토리얼 완료 스탭
				/// <summary>
				/// A PInteger here, but GS_LS_LOG_TUTORIAL_SAVE sends the member of the same name
				/// as a PByte.
				/// </summary>
				public PInteger	nUserTutorialReward		= new PInteger();			// 튜토리얼 보상 받았나
				
				public PInteger	nOrgLevel1			= new PInteger();
				public PInteger	nModLevel1			= new PInteger();
				
				public PInteger	nOrgLevel2			= new PInteger();
				public PInteger	nModLevel2			= new PInteger();
				
				public PByte	nSaleType			= new PByte();
				public PByte	nGameTimes			= new PByte();

				public GS_LS_LOG_TUTORIAL_REWARD ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_TUTORIAL_REWARD, 13)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= Reward;
					
					fields [n++]	= nWidth;
					
					fields [n++]	= nUserTutorialStep;
					fields [n++]	= nUserTutorialReward;
					
					fields [n++]	= nOrgLevel1;
					fields [n++]	= nModLevel1;
					
					fields [n++]	= nOrgLevel2;
					fields [n++]	= nModLevel2;
					
					fields [n++]	= nSaleType;
					fields [n++]	= nGameTimes;
				}
			}

			
			/// <summary>
			/// Tutorial progress: an event byte, the step as a PInteger and the reward state as a
			/// PByte; six slots.
			/// </summary>
			public class GS_LS_LOG_TUTORIAL_SAVE : PKS_PACKET
			{
				public PLong	nServerTime			= new PLong();
				public PString	sUserLoginID			= new PString();
				public PLong	nUserGameIndex			= new PLong();
				
				
				public PByte	nEvent				= new PByte();
				public PInteger	nTutorialStep		= new PInteger();	// 튜토리얼 진행 스탭
				public PByte	nUserTutorialReward		= new PByte();			// 튜토리얼 보상 받았나
				
				
				public GS_LS_LOG_TUTORIAL_SAVE ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_TUTORIAL_SAVE, 6)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= nEvent;
					fields [n++]	= nTutorialStep;
					fields [n++]	= nUserTutorialReward;
				}
			}
			

			/// <summary>
			/// Records a registration-ID update: the data UID and sGameRegID strings and an error
			/// byte after the prefix; six slots.
			/// </summary>
			public class GS_LS_LOG_OPTION_GCMID : PKS_PACKET
			{
				public PLong	nServerTime			= new PLong();
				public PString	sUserLoginID			= new PString();
				public PLong	nUserGameIndex			= new PLong();
				
				public PString	sGameDataUID			= new PString();
				public PString	sGameRegID			= new PString();
				
				
				public PByte	nErrorCode			= new PByte();
				
				
				public GS_LS_LOG_OPTION_GCMID ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_OPTION_GCMID, 6)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= sGameDataUID;
					fields [n++]	= sGameRegID;
					
					fields [n++]	= nErrorCode;
				}
			}
			
			
			/// <summary>
			/// Continue event, eight slots: current cash and cash used, life, a life-change byte
			/// and an error byte. The cash, life and life-change members repeat those of
			/// GS_LS_LOG_GAME_START under the same names and types.
			/// </summary>
			public class GS_LS_LOG_GAME_CONTINUE : PKS_PACKET
			{
				public PLong	nServerTime			= new PLong();
				public PString	sUserLoginID			= new PString();
				public PLong	nUserGameIndex			= new PLong();
				
				public PInteger	nUserCash			= new PInteger();
				public PInteger	nUseCash			= new PInteger();
				
				public PInteger	nUserLife			= new PInteger();
				
				public PByte	nLifeChange			= new PByte();
				public PByte	nErrorCode			= new PByte();
				
				
				public GS_LS_LOG_GAME_CONTINUE ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_GAME_CONTINUE, 8)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= nUserCash;
					fields [n++]	= nUseCash;
					
					fields [n++]	= nUserLife;
					
					fields [n++]	= nLifeChange;
					fields [n++]	= nErrorCode;
				}
			}
			
			
			/// <summary>
			/// Daily attendance reward, ten slots: the granted item, attendance index, item index,
			/// attendance flag, a validation byte, reward index and error byte. The attendance
			/// index and flag are bytes, as in GS_LS_LOG_MAIN_ENTER.
			/// </summary>
			public class GS_LS_LOG_DAILY_CHECK : PKS_PACKET
			{
				public PLong	nServerTime		= new PLong();
				public PString	sUserLoginID		= new PString();
				public PLong	nUserGameIndex		= new PLong();
				
				public PackItem	ItemInfo		= new PackItem();
				
				public PByte	nUserAttendIndex	= new PByte();
				public PInteger	nItemIndex		= new PInteger();
				public PByte	nUserAttendFlag		= new PByte();
				public PByte	nRewardValidate		= new PByte();
				public PByte	nRewardIndex		= new PByte();
				
				public PByte	nErrorCode		= new PByte();
				
				public GS_LS_LOG_DAILY_CHECK ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_DAILY_CHECK, 10)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= ItemInfo;
					
					fields [n++]	= nUserAttendIndex;
					fields [n++]	= nItemIndex;
					fields [n++]	= nUserAttendFlag;
					fields [n++]	= nRewardValidate;
					fields [n++]	= nRewardIndex;
					
					fields [n++]	= nErrorCode;
				}
			} 


			/// <summary>
			/// Mail claim, eight slots. The success flag and nReturn code come before the data,
			/// then the PackMail, the PackItem it gave and the currency type byte.
			/// </summary>
			public class GS_LS_LOG_MAIL_ITEM : PKS_PACKET
			{
				public PLong			nServerTime		= new PLong();
				public PString			sUserLoginID		= new PString();
				public PLong			nUserGameIndex		= new PLong();
				
				public PBool			isSuccess		= new PBool();
				public PInteger			nReturn			= new PInteger();
				
				/// <summary>
				/// The only PackMail in these log records; its layout comes from CGamePacket.
				/// </summary>
				public PackMail			MailInfo		= new PackMail();
				public PackItem			ItemInfo		= new PackItem();
				
				public PByte			nCurrencyType		= new PByte();
				
				public GS_LS_LOG_MAIL_ITEM ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_MAIL_ITEM, 8)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= isSuccess;
					fields [n++]	= nReturn;
					
					fields [n++]	= MailInfo;
					fields [n++]	= ItemInfo;
					
					fields [n++]	= nCurrencyType;
				}
			} 


			/// <summary>
			/// Nickname change: the previous and new nickname strings after the prefix; five slots.
			/// </summary>
			public class GS_LS_LOG_NICKNAME : PKS_PACKET
			{
				public PLong			nServerTime		= new PLong();
				public PString			sUserLoginID		= new PString();
				public PLong			nUserGameIndex		= new PLong();
				
				public PString			sExNickname		= new PString();
				public PString			sNewNickname		= new PString();
				
				public GS_LS_LOG_NICKNAME ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_NICKNAME, 5)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= sExNickname;
					fields [n++]	= sNewNickname;
				}
			} 

			
			/// <summary>
			/// Item creation, ten slots: the made PackItem, rewardIndex as a PInteger array and
			/// rewardValue as a PShort array, three ratio integers and the nRedStarType byte. The
			/// ratios come in grade, rune, mode order, which differs from the grade, mode, rune
			/// order in GS_LS_LOG_CRAFT_ITEM.
			/// </summary>
			public class GS_LS_LOG_MAKE_ITEM : PKS_PACKET
			{
				public PLong			nServerTime		= new PLong();
				public PString			sUserLoginID		= new PString();
				public PLong			nUserGameIndex		= new PLong();
				
				public PackItem			MakeItem		= new PackItem();
				
				/// <summary>
				/// The two arrays are separate members with different element types, and nothing in
				/// this class keeps their lengths equal.
				/// </summary>
				public PArray<PInteger>	rewardIndex	= new PArray<PInteger>();
				public PArray<PShort>	rewardValue	= new PArray<PShort>();
				
				public PInteger			nGradeProbRatio	= new PInteger();
				public PInteger			nRuneProbRatio	= new PInteger();
				public PInteger			nModeProbRatio	= new PInteger();
				
				public PByte			nRedStarType	= new PByte();
				
				public GS_LS_LOG_MAKE_ITEM ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_MAKE_ITEM, 10)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= MakeItem;
					
					fields [n++]	= rewardIndex;
					fields [n++]	= rewardValue;
					
					fields [n++]	= nGradeProbRatio;
					fields [n++]	= nRuneProbRatio;
					fields [n++]	= nModeProbRatio;
					
					fields [n++]	= nRedStarType;
				}
			} 
			
			
			/// <summary>
			/// Admin level change. The new value fills the fourth slot and the old value the fifth,
			/// the reverse of the Old-before-New order used elsewhere. The life, gold and cash
			/// admin records below keep the same new-then-old order.
			/// </summary>
			public class GS_LS_LOG_ADMIN_LEVEL : PKS_PACKET
			{
				public PLong			nServerTime		= new PLong();
				public PString			sUserLoginID		= new PString();
				public PLong			nUserGameIndex		= new PLong();
				
				public PInteger			nNewLevel		= new PInteger();
				public PInteger			nOldLevel		= new PInteger();
				
				public GS_LS_LOG_ADMIN_LEVEL ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_ADMIN_LEVEL, 5)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= nNewLevel;
					fields [n++]	= nOldLevel;
				}
			} 

			
			/// <summary>
			/// Admin item grant: the prefix plus the granted PackItem, four slots.
			/// </summary>
			public class GS_LS_LOG_ADMIN_ITEM : PKS_PACKET
			{
				public PLong			nServerTime		= new PLong();
				public PString			sUserLoginID		= new PString();
				public PLong			nUserGameIndex		= new PLong();
				
				public PackItem			NewItem	= new PackItem();
				
				public GS_LS_LOG_ADMIN_ITEM ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_ADMIN_ITEM, 4)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= NewItem;
				}
			} 
			
			/// <summary>
			/// Admin life change: nNewLife before nOldLife, five slots.
			/// </summary>
			public class GS_LS_LOG_ADMIN_LIFE : PKS_PACKET
			{
				public PLong			nServerTime		= new PLong();
				public PString			sUserLoginID		= new PString();
				public PLong			nUserGameIndex		= new PLong();
				
				public PInteger			nNewLife		= new PInteger();
				public PInteger			nOldLife		= new PInteger();
				
				public GS_LS_LOG_ADMIN_LIFE ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_ADMIN_LIFE, 5)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= nNewLife;
					fields [n++]	= nOldLife;
				}
			} 
			
			/// <summary>
			/// Admin gold change, laid out like GS_LS_LOG_ADMIN_LIFE but with gold members.
			/// </summary>
			public class GS_LS_LOG_ADMIN_GOLD : PKS_PACKET
			{
				public PLong			nServerTime		= new PLong();
				public PString			sUserLoginID		= new PString();
				public PLong			nUserGameIndex		= new PLong();
				
				public PInteger			nNewGold		= new PInteger();
				public PInteger			nOldGold		= new PInteger();
				
				public GS_LS_LOG_ADMIN_GOLD ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_ADMIN_GOLD, 5)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= nNewGold;
					fields [n++]	= nOldGold;
				}
			} 
			
			/// <summary>
			/// Admin cash change, laid out like GS_LS_LOG_ADMIN_LIFE but with cash members.
			/// </summary>
			public class GS_LS_LOG_ADMIN_CASH : PKS_PACKET
			{
				public PLong			nServerTime		= new PLong();
				public PString			sUserLoginID		= new PString();
				public PLong			nUserGameIndex		= new PLong();
				
				public PInteger			nNewCash		= new PInteger();
				public PInteger			nOldCash		= new PInteger();
				
				public GS_LS_LOG_ADMIN_CASH ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_ADMIN_CASH, 5)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
					
					fields [n++]	= nNewCash;
					fields [n++]	= nOldCash;
				}
			} 
			
			/// <summary>
			/// Admin reset of one user: the prefix alone, three slots, so the SUB code is the only
			/// thing that marks the action.
			/// </summary>
			public class GS_LS_LOG_ADMIN_RESET : PKS_PACKET
			{
				public PLong			nServerTime		= new PLong();
				public PString			sUserLoginID		= new PString();
				public PLong			nUserGameIndex		= new PLong();
				
				public GS_LS_LOG_ADMIN_RESET ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_ADMIN_RESET, 3)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nUserGameIndex;
				}
			} 
			
			/// <summary>
			/// Three slots like GS_LS_LOG_ADMIN_RESET, but the third is the PLong nRange rather
			/// than nUserGameIndex, so this record names no single user.
			/// </summary>
			public class GS_LS_LOG_ADMIN_RESETALL : PKS_PACKET
			{
				public PLong			nServerTime		= new PLong();
				public PString			sUserLoginID		= new PString();
				public PLong			nRange		= new PLong();
				
				public GS_LS_LOG_ADMIN_RESETALL ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_ADMIN_RESETALL, 3)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= sUserLoginID;
					fields [n++]	= nRange;
				}
			} 

			/// <summary>
			/// Friend gift record with no sUserLoginID or nUserGameIndex, five slots: server time,
			/// nTargetGameIndex, a type byte, an index and a result byte.
			/// </summary>
			public class GS_LS_LOG_FRIEND_GIFT : PKS_PACKET
			{
				public PLong			nServerTime		= new PLong();
				public PLong			nTargetGameIndex		= new PLong();
				
				public PByte			bType		= new PByte();
				public PInteger			nIndex		= new PInteger();
				public PByte			nResult		= new PByte();
				
				public GS_LS_LOG_FRIEND_GIFT ()
				 	: base((int)SUP.GS_LS, (int)SUB.GS_LS_LOG_FRIEND_GIFT, 5)
				{
					int n = 0;
					
					fields [n++]	= nServerTime;
					fields [n++]	= nTargetGameIndex;
					
					fields [n++]	= bType;
					fields [n++]	= nIndex;
					fields [n++]	= nResult;
				}
			}



		}
}
