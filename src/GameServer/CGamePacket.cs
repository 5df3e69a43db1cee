/*
 * Catalogues every message exchanged between game clients and the game server, and builds an empty
 * instance of any one of them from its two numeric codes. GetLastObject casts the first code to
 * SUP to choose a direction, then passes the second code, cast to SUB, to one of two switch
 * factories that return a new packet object or null. Each nested packet class gives the PKS_PACKET
 * base its SUP, its SUB and a slot count, then stores its members in the inherited fields array in
 * a fixed order. Composite elements such as PackItem, PackMail and PackPVPUser derive from
 * PrimitiveType and write, read, size and copy their members in one shared order, so they can sit
 * inside packets or inside PArray lists.
 */
using System.Collections.Generic;
using NetworkLibrary;
using NetworkLibrary.PacketType;

namespace GameServer
{
    /// <summary>
    /// Packet subclass whose only override is GetLastObject. Every nested type below is either a
    /// message it can build or a record embedded in one. CGamePacket declares no fields of its own,
    /// so two lookups never hand back the same object; each call constructs a new one.
    /// </summary>
    public class CGamePacket : Packet
    {
		/// <summary>
		/// Adds nothing to the base construction. The behaviour of this class lives entirely in
		/// GetLastObject and the two private factories.
		/// </summary>
		public CGamePacket()
            : base()
        {
        }
        /// <summary>
        /// Maps a client-to-server SUB code to a new request object whose members still hold their
        /// initial values. Only C_GS_ codes appear as cases, so NONE, MAX, any GS_C_ code or an
        /// integer outside the enum falls to default and yields null. For example, SUB 1801 gives a
        /// memberless C_GS_INVEN_ITEM, while 1802, the matching response code, gives null here. A
        /// new request class has to get a case in this switch, or GetLastObject can never produce
        /// it.
        /// </summary>
        private object GetPacketCltToSvr(SUB sub)
        {
            switch (sub)
            {
                // The cases follow no numeric order. Matching in a C# switch does not depend on
                // case order, so a new case can go anywhere as long as its label is not repeated;
                // the compiler rejects a duplicate label.
                case SUB.C_GS_REQ_LOGIN:
                    return new C_GS_REQ_LOGIN();

                case SUB.C_GS_UPDATE_ID:
                    return new C_GS_UPDATE_ID();

                case SUB.C_GS_KEEP_ALIVE:
                    return new C_GS_KEEP_ALIVE();

                case SUB.C_GS_MAIN_ENTER:
                    return new C_GS_MAIN_ENTER();

                case SUB.C_GS_SELECT_REWARD:
                    return new C_GS_SELECT_REWARD();

                case SUB.C_GS_PVP_REWARD:
                    return new C_GS_PVP_REWARD();

                case SUB.C_GS_SELECT_AVATAR:
                    return new C_GS_SELECT_AVATAR();

                case SUB.C_GS_INVEN_ITEM:
                    return new C_GS_INVEN_ITEM();

                case SUB.C_GS_EQUIP_ITEM:
                    return new C_GS_EQUIP_ITEM();

                case SUB.C_GS_UPGRADE_ITEM:
                    return new C_GS_UPGRADE_ITEM();

                case SUB.C_GS_RARITY_UP_ITEM:
                    return new C_GS_RARITY_UP_ITEM();

                case SUB.C_GS_SELL_ITEM:
                    return new C_GS_SELL_ITEM();

                case SUB.C_GS_CRAFT_ITEM:
                    return new C_GS_CRAFT_ITEM();

                case SUB.C_GS_GIFT_GACHA:
                    return new C_GS_GIFT_GACHA();

                case SUB.C_GS_SHOP_GACHA:
                    return new C_GS_SHOP_GACHA();

                case SUB.C_GS_SHOP_ITEM:
                    return new C_GS_SHOP_ITEM();

                case SUB.C_GS_SHOP_PURCHASE:
                    return new C_GS_SHOP_PURCHASE();

                case SUB.C_GS_SHOP_CASH:
                    return new C_GS_SHOP_CASH();

                // SUB gives the two store-specific cash requests, C_GS_SHOP_CASH_IPHONE and
                // C_GS_SHOP_CASH_NAVER, no GS_C_ code of their own, so the response factory has no
                // partner case for either.
                case SUB.C_GS_SHOP_CASH_IPHONE:
                    return new C_GS_SHOP_CASH_IPHONE();

                case SUB.C_GS_SHOP_CASH_NAVER:
                    return new C_GS_SHOP_CASH_NAVER();

				case SUB.C_GS_SHOP_GOLD:
					return new C_GS_SHOP_GOLD();

				case SUB.C_GS_SHOP_LIFE:
					return new C_GS_SHOP_LIFE();

                case SUB.C_GS_GAME_START:
                    return new C_GS_GAME_START();

                case SUB.C_GS_GAME_END:
                    return new C_GS_GAME_END();

                case SUB.C_GS_GAME_RESULT:
                    return new C_GS_GAME_RESULT();

                case SUB.C_GS_ADMIN_LEVEL:
                    return new C_GS_ADMIN_LEVEL();

                case SUB.C_GS_ADMIN_ITEM:
                    return new C_GS_ADMIN_ITEM();

                case SUB.C_GS_ADMIN_LIFE:
                    return new C_GS_ADMIN_LIFE();

                case SUB.C_GS_ADMIN_GOLD:
                    return new C_GS_ADMIN_GOLD();

                case SUB.C_GS_ADMIN_CASH:
                    return new C_GS_ADMIN_CASH();

                case SUB.C_GS_ADMIN_RESET:
                    return new C_GS_ADMIN_RESET();

                case SUB.C_GS_ADMIN_RESETALL:
                    return new C_GS_ADMIN_RESETALL();

                case SUB.C_GS_SERVER_CHECK_INFO:
                    return new C_GS_SERVER_CHECK_INFO();

                case SUB.C_GS_OVERLAP_USER:
                    return new C_GS_OVERLAP_USER();

                case SUB.C_GS_PVP_READY_ENTER:
                    return new C_GS_PVP_READY_ENTER();

                case SUB.C_GS_PVP_RECORD:
                    return new C_GS_PVP_RECORD();

                case SUB.C_GS_PVP_REQ_INVITE_FRIEND:
                    return new C_GS_PVP_REQ_INVITE_FRIEND();

                case SUB.C_GS_PVP_RES_INVITE_FRIEND:
                    return new C_GS_PVP_RES_INVITE_FRIEND();

                case SUB.C_GS_PVP_REG:
                    return new C_GS_PVP_REG();

                case SUB.C_GS_PVP_UN_REG:
                    return new C_GS_PVP_UN_REG();

                case SUB.C_GS_PVP_GAME_RESULT:
                    return new C_GS_PVP_GAME_RESULT();

                case SUB.C_GS_TUTORIAL_REWARD:
                    return new C_GS_TUTORIAL_REWARD();

                case SUB.C_GS_TUTORIAL_SAVE:
                    return new C_GS_TUTORIAL_SAVE();

                case SUB.C_GS_OPTION_ALARM:
                    return new C_GS_OPTION_ALARM();

                case SUB.C_GS_OPTION_GCMID:
                    return new C_GS_OPTION_GCMID();

                case SUB.C_GS_OPTION_APNID:
                    return new C_GS_OPTION_APNID();

                case SUB.C_GS_OPTION_BATTLE_INVITE:
                    return new C_GS_OPTION_BATTLE_INVITE();

                case SUB.C_GS_OPTION_PVP_WIN_MENT:
                    return new C_GS_OPTION_PVP_WIN_MENT();

                case SUB.C_GS_OPTION_REVIEW:
                    return new C_GS_OPTION_REVIEW();

                case SUB.C_GS_DAILY_CHECK:
                    return new C_GS_DAILY_CHECK();

                case SUB.C_GS_MAIL_LIST:
                    return new C_GS_MAIL_LIST();

                case SUB.C_GS_MAIL_CHECK:
                    return new C_GS_MAIL_CHECK();

                case SUB.C_GS_MAIL_ITEM:
                    return new C_GS_MAIL_ITEM();

                case SUB.C_GS_NICKNAME:
                    return new C_GS_NICKNAME();

                case SUB.C_GS_CLEAR_MAP_LIST:
                    return new C_GS_CLEAR_MAP_LIST();

                case SUB.C_GS_FLAG_EGG:
                    return new C_GS_FLAG_EGG();

                case SUB.C_GS_TYPE_ITEM:
                    return new C_GS_TYPE_ITEM();

                case SUB.C_GS_DIS_ACCOUNT_REGIST:
                    return new C_GS_DIS_ACCOUNT_REGIST();

                case SUB.C_GS_DIS_ACCOUNT_CANCEL:
                    return new C_GS_DIS_ACCOUNT_CANCEL();

                case SUB.C_GS_FRIEND_LIST:
                    return new C_GS_FRIEND_LIST();

                case SUB.C_GS_FRIEND_RECOMMEND:
                    return new C_GS_FRIEND_RECOMMEND();

                case SUB.C_GS_FRIEND_INVITE_LIST:
                    return new C_GS_FRIEND_INVITE_LIST();

                case SUB.C_GS_FRIEND_GIFT:
                    return new C_GS_FRIEND_GIFT();

                case SUB.C_GS_FRIEND_REMOVE:
                    return new C_GS_FRIEND_REMOVE();

                case SUB.C_GS_FRIEND_INVITE:
                    return new C_GS_FRIEND_INVITE();

                case SUB.C_GS_FRIEND_INVITE_REQUEST:
                    return new C_GS_FRIEND_INVITE_REQUEST();

                case SUB.C_GS_FRIEND_INVITE_CANCEL:
                    return new C_GS_FRIEND_INVITE_CANCEL();

                case SUB.C_GS_FRIEND_SET:
                    return new C_GS_FRIEND_SET();

                case SUB.C_GS_FRIEND_VIEW:
                    return new C_GS_FRIEND_VIEW();

                case SUB.C_GS_KAKAO_INVITE_LIST:
                    return new C_GS_KAKAO_INVITE_LIST();

                case SUB.C_GS_KAKAO_INVITE:
                    return new C_GS_KAKAO_INVITE();

                case SUB.C_GS_QUEST_LIST:
                    return new C_GS_QUEST_LIST();

                case SUB.C_GS_QUEST_PROCESS:
                    return new C_GS_QUEST_PROCESS();

                case SUB.C_GS_QUEST_FRIEND:
                    return new C_GS_QUEST_FRIEND();

                case SUB.C_GS_QUEST_REWARD:
                    return new C_GS_QUEST_REWARD();

                case SUB.C_GS_EVENT_LIST:
                    return new C_GS_EVENT_LIST();

                case SUB.C_GS_EVENT_CONTINUE:
                    return new C_GS_EVENT_CONTINUE();

                case SUB.C_GS_EVENT_COUPON:
                    return new C_GS_EVENT_COUPON();

                case SUB.C_GS_EVENT_REVIEW:
                    return new C_GS_EVENT_REVIEW();

				case SUB.C_GS_GET_ITEM_MESSAGE:
					return new C_GS_GET_ITEM_MESSAGE();

				case SUB.C_GS_GET_LOTTERYBOARD:
					return new C_GS_GET_LOTTERYBOARD();

				case SUB.C_GS_PICK_LOTTERY:
					return new C_GS_PICK_LOTTERY();

				case SUB.C_GS_SHARE_REWARD:
					return new C_GS_SHARE_REWARD();

				case SUB.C_GS_EVENT_SHOP:
					return new C_GS_EVENT_SHOP();

                // Reached by every code without a case, including values that SUB defines but that
                // have no request class listed above. Callers of GetLastObject must therefore be
                // ready for a null result.
                default:
                    return null;
            }
        }

		/// <summary>
		/// Mirror of the request factory for server-to-client codes: each case builds a new
		/// response object with its members at their initial values. Only GS_C_ codes have cases,
		/// so a C_GS_ code returns null here. For example, 1802 gives GS_C_INVEN_ITEM, 20037 gives
		/// GS_C_OPTION_REVIEW_CONFORM, and 1801 gives null.
		/// </summary>
		private object GetPacketSvrToClt(SUB sub)
        {
            switch (sub)
            {
                case SUB.GS_C_RES_LOGIN:
                    return new GS_C_RES_LOGIN();

                case SUB.GS_C_UPDATE_ID:
                    return new GS_C_UPDATE_ID();

                case SUB.GS_C_KEEP_ALIVE:
                    return new GS_C_KEEP_ALIVE();

                case SUB.GS_C_MAIN_ENTER:
                    return new GS_C_MAIN_ENTER();

                case SUB.GS_C_SELECT_REWARD:
                    return new GS_C_SELECT_REWARD();

                case SUB.GS_C_PVP_REWARD:
                    return new GS_C_PVP_REWARD();

                case SUB.GS_C_SELECT_AVATAR:
                    return new GS_C_SELECT_AVATAR();

                case SUB.GS_C_INVEN_ITEM:
                    return new GS_C_INVEN_ITEM();

                case SUB.GS_C_EQUIP_ITEM:
                    return new GS_C_EQUIP_ITEM();

                case SUB.GS_C_UPGRADE_ITEM:
                    return new GS_C_UPGRADE_ITEM();

                case SUB.GS_C_RARITY_UP_ITEM:
                    return new GS_C_RARITY_UP_ITEM();

                case SUB.GS_C_SELL_ITEM:
                    return new GS_C_SELL_ITEM();

                case SUB.GS_C_CRAFT_ITEM:
                    return new GS_C_CRAFT_ITEM();

                case SUB.GS_C_GIFT_GACHA:
                    return new GS_C_GIFT_GACHA();

                case SUB.GS_C_SHOP_GACHA:
                    return new GS_C_SHOP_GACHA();

                case SUB.GS_C_SHOP_ITEM:
                    return new GS_C_SHOP_ITEM();

                case SUB.GS_C_SHOP_PURCHASE:
                    return new GS_C_SHOP_PURCHASE();

                case SUB.GS_C_SHOP_CASH:
                    return new GS_C_SHOP_CASH();

                case SUB.GS_C_SHOP_GOLD:
                    return new GS_C_SHOP_GOLD();

                case SUB.GS_C_SHOP_LIFE:
                    return new GS_C_SHOP_LIFE();

                case SUB.GS_C_GAME_START:
                    return new GS_C_GAME_START();

                case SUB.GS_C_GAME_RESULT:
                    return new GS_C_GAME_RESULT();

                case SUB.GS_C_TUTORIAL_REWARD:
                    return new GS_C_TUTORIAL_REWARD();

                case SUB.GS_C_ADMIN_LEVEL:
                    return new GS_C_ADMIN_LEVEL();

                case SUB.GS_C_ADMIN_ITEM:
                    return new GS_C_ADMIN_ITEM();

                case SUB.GS_C_ADMIN_LIFE:
                    return new GS_C_ADMIN_LIFE();

                case SUB.GS_C_ADMIN_GOLD:
                    return new GS_C_ADMIN_GOLD();

                case SUB.GS_C_ADMIN_CASH:
                    return new GS_C_ADMIN_CASH();

                case SUB.GS_C_ADMIN_RESET:
                    return new GS_C_ADMIN_RESET();

                case SUB.GS_C_ADMIN_RESETALL:
                    return new GS_C_ADMIN_RESETALL();

                case SUB.GS_C_SERVER_CHECK_INFO:
                    return new GS_C_SERVER_CHECK_INFO();

                case SUB.GS_C_OVERLAP_USER:
                    return new GS_C_OVERLAP_USER();

                case SUB.GS_C_PVP_READY_ENTER:
                    return new GS_C_PVP_READY_ENTER();

                case SUB.GS_C_PVP_RECORD:
                    return new GS_C_PVP_RECORD();

                case SUB.GS_C_PVP_REQ_INVITE_FRIEND:
                    return new GS_C_PVP_REQ_INVITE_FRIEND();

                case SUB.GS_C_PVP_RES_INVITE_FRIEND:
                    return new GS_C_PVP_RES_INVITE_FRIEND();

                case SUB.GS_C_PVP_REG:
                    return new GS_C_PVP_REG();

                case SUB.GS_C_PVP_UN_REG:
                    return new GS_C_PVP_UN_REG();

                // PVP_USER_LIST and PVP_CREATE_ROOM exist only in this direction. SUB has no C_GS_
                // code for either, so only this factory can build them.
                case SUB.GS_C_PVP_USER_LIST:
                    return new GS_C_PVP_USER_LIST();

                case SUB.GS_C_PVP_CREATE_ROOM:
                    return new GS_C_PVP_CREATE_ROOM();

                case SUB.GS_C_PVP_GAME_RESULT:
                    return new GS_C_PVP_GAME_RESULT();

                case SUB.GS_C_DAILY_CHECK:
                    return new GS_C_DAILY_CHECK();

                case SUB.GS_C_MAIL_LIST:
                    return new GS_C_MAIL_LIST();

                case SUB.GS_C_MAIL_CHECK:
                    return new GS_C_MAIL_CHECK();

                case SUB.GS_C_MAIL_ITEM:
                    return new GS_C_MAIL_ITEM();

                case SUB.GS_C_NICKNAME:
                    return new GS_C_NICKNAME();

                case SUB.GS_C_CLEAR_MAP_LIST:
                    return new GS_C_CLEAR_MAP_LIST();

                case SUB.GS_C_TYPE_ITEM:
                    return new GS_C_TYPE_ITEM();

                case SUB.GS_C_DIS_ACCOUNT_REGIST:
                    return new GS_C_DIS_ACCOUNT_REGIST();

                case SUB.GS_C_DIS_ACCOUNT_CANCEL:
                    return new GS_C_DIS_ACCOUNT_CANCEL();

                case SUB.GS_C_OPTION_REVIEW:
                    return new GS_C_OPTION_REVIEW();

                case SUB.GS_C_FRIEND_LIST:
                    return new GS_C_FRIEND_LIST();

                case SUB.GS_C_FRIEND_RECOMMEND:
                    return new GS_C_FRIEND_RECOMMEND();

                case SUB.GS_C_FRIEND_INVITE_LIST:
                    return new GS_C_FRIEND_INVITE_LIST();

                case SUB.GS_C_FRIEND_GIFT:
                    return new GS_C_FRIEND_GIFT();

                case SUB.GS_C_FRIEND_REMOVE:
                    return new GS_C_FRIEND_REMOVE();

                case SUB.GS_C_FRIEND_INVITE:
                    return new GS_C_FRIEND_INVITE();

                case SUB.GS_C_FRIEND_INVITE_REQUEST:
                    return new GS_C_FRIEND_INVITE_REQUEST();

                case SUB.GS_C_FRIEND_INVITE_CANCEL:
                    return new GS_C_FRIEND_INVITE_CANCEL();

                case SUB.GS_C_FRIEND_SET:
                    return new GS_C_FRIEND_SET();

                case SUB.GS_C_FRIEND_VIEW:
                    return new GS_C_FRIEND_VIEW();

                case SUB.GS_C_KAKAO_INVITE_LIST:
                    return new GS_C_KAKAO_INVITE_LIST();

                case SUB.GS_C_KAKAO_INVITE:
                    return new GS_C_KAKAO_INVITE();

                case SUB.GS_C_QUEST_LIST:
                    return new GS_C_QUEST_LIST();

                case SUB.GS_C_QUEST_PROCESS:
                    return new GS_C_QUEST_PROCESS();

                case SUB.GS_C_QUEST_FRIEND:
                    return new GS_C_QUEST_FRIEND();

                case SUB.GS_C_QUEST_REWARD:
                    return new GS_C_QUEST_REWARD();

                case SUB.GS_C_EVENT_LIST:
                    return new GS_C_EVENT_LIST();

                case SUB.GS_C_EVENT_CONTINUE:
                    return new GS_C_EVENT_CONTINUE();

                case SUB.GS_C_EVENT_COUPON:
                    return new GS_C_EVENT_COUPON();

                case SUB.GS_C_EVENT_REVIEW:
                    return new GS_C_EVENT_REVIEW();

				case SUB.GS_C_GET_ITEM_MESSAGE:
					return new GS_C_GET_ITEM_MESSAGE();

				case SUB.GS_C_GET_LOTTERYBOARD:
					return new GS_C_GET_LOTTERYBOARD();

				case SUB.GS_C_PICK_LOTTERY:
					return new GS_C_PICK_LOTTERY();

				case SUB.GS_C_SHARE_REWARD:
					return new GS_C_SHARE_REWARD();

				case SUB.GS_C_EVENT_SHOP:
					return new GS_C_EVENT_SHOP();

				// The review confirmation uses 20037, far from GS_C_OPTION_REVIEW at 1514. A
				// lookup therefore cannot assume that a response code is always its request code
				// plus one.
				case SUB.GS_C_OPTION_REVIEW_CONFORM:
					return new GS_C_OPTION_REVIEW_CONFORM();

                // Any code not handled above ends here as null, just as in the request factory.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Turns a pair of wire codes into an empty packet. sup chooses the factory: 0 (C_GS) goes
        /// to GetPacketCltToSvr, 1 (GS_C) goes to GetPacketSvrToClt, and any other value gives
        /// null. Traced cases: (0, 101) yields a C_GS_REQ_LOGIN, (1, 102) a GS_C_RES_LOGIN, (1,
        /// 101) null because 101 has only a request case, and (2, 101) null from the default
        /// branch. Casting an int to an enum never throws in C#, so unknown numbers reach the
        /// switches and end in null rather than an exception.
        /// </summary>
        public override object GetLastObject(int sup, int sub)
        {
            switch ((SUP)sup)
            {
                case SUP.GS_C:
                    return this.GetPacketSvrToClt((SUB)sub);

                case SUP.C_GS:
                    return this.GetPacketCltToSvr((SUB)sub);

                default:
                    break;
            }

            return null;
        }

        /// <summary>
        /// Direction of a message, carried as the first code. C_GS = 0 is client to server and GS_C
        /// = 1 is server to client. GS_C takes its value implicitly, so a member inserted before it
        /// would change the number every packet below passes to its base constructor.
        /// </summary>
        public enum SUP
        {
            C_GS = 0,
            GS_C,
        }

        /// <summary>
        /// Message codes. Most pairs put the request on an odd value and its response on the next
        /// value: C_GS_REQ_LOGIN = 101 makes GS_C_RES_LOGIN 102. A member without an initializer
        /// takes the previous value plus one, so inserting a member among such members renumbers
        /// everything after it up to the next explicit value, and the numbers on the wire change
        /// with it. Direction is decided by SUP, not by parity, because several codes below break
        /// the odd/even pattern.
        /// </summary>
        public enum SUB
        {
            /// <summary>
            /// Zero has a case in neither factory, so any lookup with it returns null.
            /// </summary>
            NONE = 0,

            //--------------------------------------------------------------------------------
            // Common
            C_GS_REQ_LOGIN = 101,
            GS_C_RES_LOGIN,

            C_GS_UPDATE_ID = 103,
            GS_C_UPDATE_ID,

            C_GS_MAIN_ENTER = 107,
            GS_C_MAIN_ENTER,

            C_GS_NICKNAME = 109,
            GS_C_NICKNAME,

            C_GS_CLEAR_MAP_LIST = 111,
            GS_C_CLEAR_MAP_LIST,

            C_GS_FLAG_EGG = 113,
            GS_C_FLAG_EGG,

            /// <summary>
            /// The keep-alive pair sits at 1001/1002, apart from the 101–113 block above. Both
            /// keep-alive classes pass a slot count of 0 and declare no members.
            /// </summary>
            C_GS_KEEP_ALIVE = 1001,
            GS_C_KEEP_ALIVE,

            //--------------------------------------------------------------------------------
            // Game
            C_GS_GAME_START = 1101,
            GS_C_GAME_START,

            C_GS_GAME_RESULT = 1103,
            GS_C_GAME_RESULT,

            C_GS_GAME_END = 1105,
            GS_C_GAME_END,

            C_GS_DAILY_CHECK = 1201,
            GS_C_DAILY_CHECK,

            C_GS_SELECT_REWARD = 1301,
            GS_C_SELECT_REWARD,

            C_GS_PVP_REWARD = 1303,
            GS_C_PVP_REWARD,

            C_GS_GIFT_GACHA = 1305,
            GS_C_GIFT_GACHA,

            C_GS_SELECT_AVATAR = 1401,
            GS_C_SELECT_AVATAR,

            //--------------------------------------------------------------------------------
            // Option
            C_GS_DIS_ACCOUNT_REGIST = 1501,
            GS_C_DIS_ACCOUNT_REGIST,

            C_GS_DIS_ACCOUNT_CANCEL = 1503,
            GS_C_DIS_ACCOUNT_CANCEL,

            C_GS_OPTION_ALARM = 1505,
            GS_C_OPTION_ALARM,

            /// <summary>
            /// From here the values run on implicitly: C_GS_OPTION_APNID is 1508, the BATTLE_INVITE
            /// pair is 1509/1510, the PVP_WIN_MENT pair 1511/1512 and the OPTION_REVIEW pair
            /// 1513/1514. Because GCMID and APNID are both requests and take 1507 and 1508, the
            /// pairs after them still put requests on odd values.
            /// </summary>
            C_GS_OPTION_GCMID = 1507,
            C_GS_OPTION_APNID,

            C_GS_OPTION_BATTLE_INVITE,
            GS_C_OPTION_BATTLE_INVITE,

            C_GS_OPTION_PVP_WIN_MENT,
            GS_C_OPTION_PVP_WIN_MENT,

            C_GS_OPTION_REVIEW,
            GS_C_OPTION_REVIEW,

            //--------------------------------------------------------------------------------
            // Mail
            C_GS_MAIL_LIST = 1601,
            GS_C_MAIL_LIST,

            C_GS_MAIL_CHECK = 1603,
            GS_C_MAIL_CHECK,

            C_GS_MAIL_ITEM = 1605,
            GS_C_MAIL_ITEM,

            //--------------------------------------------------------------------------------
            // Friend
            C_GS_FRIEND_LIST = 1701,
            GS_C_FRIEND_LIST,

            C_GS_FRIEND_RECOMMEND = 1703,
            GS_C_FRIEND_RECOMMEND,

            C_GS_FRIEND_INVITE_LIST = 1705,
            GS_C_FRIEND_INVITE_LIST,

            C_GS_FRIEND_GIFT = 1707,
            GS_C_FRIEND_GIFT,

            C_GS_FRIEND_REMOVE = 1709,
            GS_C_FRIEND_REMOVE,

            C_GS_FRIEND_INVITE = 1711,
            GS_C_FRIEND_INVITE,

            C_GS_FRIEND_INVITE_REQUEST = 1713,
            GS_C_FRIEND_INVITE_REQUEST,

            C_GS_FRIEND_INVITE_CANCEL = 1715,
            GS_C_FRIEND_INVITE_CANCEL,

            C_GS_FRIEND_SET = 1717,
            GS_C_FRIEND_SET,

            C_GS_FRIEND_VIEW = 1719,
            GS_C_FRIEND_VIEW,

            C_GS_KAKAO_INVITE_LIST = 1721,
            GS_C_KAKAO_INVITE_LIST,

            C_GS_KAKAO_INVITE = 1723,
            GS_C_KAKAO_INVITE,

            //--------------------------------------------------------------------------------
            // Item
            C_GS_INVEN_ITEM = 1801,
            GS_C_INVEN_ITEM,

            C_GS_EQUIP_ITEM = 1803,
            GS_C_EQUIP_ITEM,

            C_GS_UPGRADE_ITEM = 1805,
            GS_C_UPGRADE_ITEM,

            C_GS_RARITY_UP_ITEM = 1807,
            GS_C_RARITY_UP_ITEM,

            C_GS_SELL_ITEM = 1809,
            GS_C_SELL_ITEM,

            C_GS_CRAFT_ITEM = 1811,
            GS_C_CRAFT_ITEM,

            C_GS_TYPE_ITEM = 1813,
            GS_C_TYPE_ITEM,

            //--------------------------------------------------------------------------------
            // Tutorial
            C_GS_TUTORIAL_REWARD = 1901,
            GS_C_TUTORIAL_REWARD,

            C_GS_TUTORIAL_SAVE = 1903,
            GS_C_TUTORIAL_SAVE,

            //--------------------------------------------------------------------------------
            // Shop
            C_GS_SHOP_GACHA = 2001,
            GS_C_SHOP_GACHA,

            C_GS_SHOP_ITEM = 2003,
            GS_C_SHOP_ITEM,

            C_GS_SHOP_LIFE = 2101,
            GS_C_SHOP_LIFE,

            C_GS_SHOP_GOLD = 2201,
            GS_C_SHOP_GOLD,

            C_GS_SHOP_PURCHASE = 2301,
            GS_C_SHOP_PURCHASE,

            /// <summary>
            /// C_GS_SHOP_CASH is 2303 and its response is 2304. The two store variants follow
            /// implicitly: C_GS_SHOP_CASH_NAVER takes 2305 and C_GS_SHOP_CASH_IPHONE takes 2306, an
            /// even value for a request.
            /// </summary>
            C_GS_SHOP_CASH = 2303,
            GS_C_SHOP_CASH,
            C_GS_SHOP_CASH_NAVER,
            C_GS_SHOP_CASH_IPHONE,

            //--------------------------------------------------------------------------------
            // Quest
            C_GS_QUEST_LIST = 2401,
            GS_C_QUEST_LIST,

            C_GS_QUEST_PROCESS = 2403,
            GS_C_QUEST_PROCESS,

            C_GS_QUEST_FRIEND = 2405,
            GS_C_QUEST_FRIEND,

            C_GS_QUEST_REWARD = 2407,
            GS_C_QUEST_REWARD,

            //--------------------------------------------------------------------------------
            // Event
            C_GS_EVENT_LIST = 2501,
            GS_C_EVENT_LIST,

            C_GS_EVENT_CONTINUE = 2503,
            GS_C_EVENT_CONTINUE,

            C_GS_EVENT_COUPON = 2505,
            GS_C_EVENT_COUPON,

            C_GS_EVENT_REVIEW = 2507,
            GS_C_EVENT_REVIEW,

            //--------------------------------------------------------------------------------
            // Admin
            C_GS_ADMIN_LEVEL = 10001,
            GS_C_ADMIN_LEVEL,

            C_GS_ADMIN_ITEM = 10003,
            GS_C_ADMIN_ITEM,

            C_GS_ADMIN_LIFE = 10005,
            GS_C_ADMIN_LIFE,

            C_GS_ADMIN_GOLD = 10007,
            GS_C_ADMIN_GOLD,

            C_GS_ADMIN_CASH = 10009,
            GS_C_ADMIN_CASH,

            C_GS_ADMIN_RESET = 10011,
            GS_C_ADMIN_RESET,

            C_GS_ADMIN_RESETALL = 10013,
            GS_C_ADMIN_RESETALL,

            C_GS_SERVER_CHECK_INFO = 10015,
            GS_C_SERVER_CHECK_INFO,

            C_GS_OVERLAP_USER = 10017,
            GS_C_OVERLAP_USER,

            //--------------------------------------------------------------------------------
            // PVP
            C_GS_PVP_READY_ENTER = 20001,
            GS_C_PVP_READY_ENTER,

            C_GS_PVP_RECORD = 20003,
            GS_C_PVP_RECORD,

            C_GS_PVP_REQ_INVITE_FRIEND = 20005,
            GS_C_PVP_REQ_INVITE_FRIEND,

            C_GS_PVP_RES_INVITE_FRIEND = 20007,
            GS_C_PVP_RES_INVITE_FRIEND,

            C_GS_PVP_REG = 20009,
            GS_C_PVP_REG,

            C_GS_PVP_UN_REG = 20011,
            GS_C_PVP_UN_REG,

            /// <summary>
            /// Here the PVP block leaves the paired pattern. GS_C_PVP_USER_LIST is 20013 and
            /// GS_C_PVP_CREATE_ROOM is 20014, both server messages, and C_GS_PVP_GAME_RESULT picks
            /// the pairing up again at 20015/20016. Every value from here to the end is explicit,
            /// so inserting a member among them cannot renumber its neighbours.
            /// </summary>
            GS_C_PVP_USER_LIST = 20013,

            GS_C_PVP_CREATE_ROOM = 20014,
            C_GS_PVP_GAME_RESULT = 20015,
            GS_C_PVP_GAME_RESULT = 20016,

            C_GS_PVP_GIVE_UP = 20017,
            GS_C_PVP_GIVE_UP = 20018,
            C_GS_PVP_CANCEL = 20019,
            GS_C_PVP_CANCEL = 20020,
            C_GS_PVP_GAME_START = 20021,
            GS_C_PVP_GAME_START = 20022,
            C_GS_PVP_GAME_LOADING = 20023,
            GS_C_PVP_GAME_LOADING = 20024,
            C_GS_PVP_GAME_END = 20025,
            GS_C_PVP_GAME_END = 20026,

            C_GS_GET_ITEM_MESSAGE = 20027,
            GS_C_GET_ITEM_MESSAGE = 20028,
            C_GS_GET_LOTTERYBOARD = 20029,
            GS_C_GET_LOTTERYBOARD = 20030,
            C_GS_PICK_LOTTERY = 20031,
            GS_C_PICK_LOTTERY = 20032,

            C_GS_SHARE_REWARD = 20033,
            GS_C_SHARE_REWARD = 20034,

            C_GS_EVENT_SHOP = 20035,
            GS_C_EVENT_SHOP = 20036,
            /// <summary>
            /// The last assigned code is 20037, so the implicit MAX below is 20038. MAX is a bound,
            /// not a message, and neither factory has a case for it.
            /// </summary>
            GS_C_OPTION_REVIEW_CONFORM = 20037,

            MAX,
        };

        /// <summary>
        /// Matching outcomes with fixed numbers: fail = 0, reg = 1, match = 2 and bot = 3. All but
        /// fail take their values implicitly, so the order of the names fixes the numbers.
        /// </summary>
        public enum e_Matching
        {
            fail = 0,
            reg,
            match,
            bot,
        };

        #region C_GS_REQ_LOGIN : REQ_LOGIN
        /// <summary>
        /// Login request with six slots. Four are strings (strUniqeID, strVersion, strToken,
        /// strDeviceModel) and two are PBytes (cLoginType, cLanguageType); the bytes sit in the
        /// second and fifth slots, between the strings.
        /// </summary>
        public class C_GS_REQ_LOGIN : PKS_PACKET
        {
            public PString strUniqeID = new PString();
            public PByte cLoginType = new PByte();
            public PString strVersion = new PString();
            public PString strToken = new PString();
            public PByte cLanguageType = new PByte();
            public PString strDeviceModel = new PString();

            /// <summary>
            /// Every packet constructor in this file has this shape. base receives the direction,
            /// the code and a slot count, then the body stores each member into fields, with j
            /// counting up from 0. C# runs field initializers before the base constructor, so the
            /// members are already non-null when the body stores them. The slot count must equal
            /// the number of stores, here 6, with j ending at 6. Adding a member means raising the
            /// count and adding one store at the chosen position.
            /// </summary>
            public C_GS_REQ_LOGIN()
                : base((int)SUP.C_GS, (int)SUB.C_GS_REQ_LOGIN, 6)
            {
                int j = 0;

                fields[j++] = strUniqeID;
                fields[j++] = cLoginType;
                fields[j++] = strVersion;
                fields[j++] = strToken;
                fields[j++] = cLanguageType;
                fields[j++] = strDeviceModel;
            }
        };

        /// <summary>
        /// Login response. ID is the only PLong, five of the members are PBool flags, the two
        /// module dates are PDateTime, and serverTime and svrAddr are the strings, at slot 4 and
        /// slot 11.
        /// </summary>
        public class GS_C_RES_LOGIN : PKS_PACKET
        {
            public PLong ID = new PLong();
            public PBool bTutorial = new PBool();
            public PByte buLanguageType = new PByte();
            public PString serverTime = new PString();
            public PBool bCharacter = new PBool();
	        public PBool	bIsIphone5 = new PBool();
	        public PBool	bIsFenreto = new PBool();
            public PDateTime ApModuleDate = new PDateTime();
            public PDateTime GCMModuleDate = new PDateTime();
            public PBool bEvent = new PBool();
            public PString svrAddr = new PString();
            
            /// <summary>
            /// Eleven entries. The order runs ID through svrAddr as declared, with bCharacter,
            /// bIsIphone5 and bIsFenreto between serverTime and ApModuleDate.
            /// </summary>
            public GS_C_RES_LOGIN()
                : base((int)SUP.GS_C, (int)SUB.GS_C_RES_LOGIN, 11)
            {
                int j = 0;

                fields[j++] = ID;
                fields[j++] = bTutorial;
                fields[j++] = buLanguageType;
                fields[j++] = serverTime;
		        fields[j++] = bCharacter;
		        fields[j++] = bIsIphone5;
		        fields[j++] = bIsFenreto;
                fields[j++] = ApModuleDate;
                fields[j++] = GCMModuleDate;
                fields[j++] = bEvent;
                fields[j++] = svrAddr;
            }
        };
        #endregion //C_GS_REQ_LOGIN

        #region C_GS_UPDATE_ID : UPDATE_ID
        /// <summary>
        /// Three strings, stored in the order strUniqeID, strPass, strNewPass. The matching
        /// GS_C_UPDATE_ID response declares zero slots.
        /// </summary>
        public class C_GS_UPDATE_ID : PKS_PACKET
        {
            public PString strUniqeID = new PString();
            public PString strPass = new PString();
            public PString strNewPass = new PString();

            public C_GS_UPDATE_ID()
                : base((int)SUP.C_GS, (int)SUB.C_GS_UPDATE_ID, 3)
            {
                int j = 0;

                fields[j++] = strUniqeID;
                fields[j++] = strPass;
                fields[j++] = strNewPass;
            }
        };

        public class GS_C_UPDATE_ID : PKS_PACKET
        {
            public GS_C_UPDATE_ID()
                : base((int)SUP.GS_C, (int)SUB.GS_C_UPDATE_ID, 0)
            {
            }
        };
        #endregion //C_GS_UPDATE_ID

        #region C_GS_KEEP_ALIVE : KEEP_ALIVE
        public class C_GS_KEEP_ALIVE : PKS_PACKET
        {
            public C_GS_KEEP_ALIVE()
                : base((int)SUP.C_GS, (int)SUB.C_GS_KEEP_ALIVE, 0)
            {
            }
        };

        public class GS_C_KEEP_ALIVE : PKS_PACKET
        {
            public GS_C_KEEP_ALIVE()
                : base((int)SUP.GS_C, (int)SUB.GS_C_KEEP_ALIVE, 0)
            {
            }
        };
        #endregion //C_GS_KEEP_ALIVE

        #region C_GS_MAIN_ENTER : MAIN_ENTER
        /// <summary>
        /// Lobby entry request with a single string slot, the device ID. The answer to it is the
        /// 59-slot GS_C_MAIN_ENTER below.
        /// </summary>
        public class C_GS_MAIN_ENTER : PKS_PACKET
        {
            public PString	strDeviceID = new PString();

            public C_GS_MAIN_ENTER()
                : base((int)SUP.C_GS, (int)SUB.C_GS_MAIN_ENTER, 1)
            {
                int j = 0;

                fields[j++] = strDeviceID;
            }
        };

	    /// <summary>
	    /// Lobby snapshot sent as one message. Most members are PInteger. nextMailTime,
	    /// nextFriendTime and nextKaKaoTime are PLong, cType and avatarIdx are PByte, Time and
	    /// bossRaidEndTime are PDateTime, and egg and items are the two PArray&lt;PackItem&gt;
	    /// lists. Any member added to the class must also be stored in the constructor and counted
	    /// in the 59, or it never reaches fields.
	    /// </summary>
	    public class GS_C_MAIN_ENTER : PKS_PACKET
	    {
		    public PString	nick = new PString();
		    public PInteger	six_idx = new PInteger();
		    public PInteger	seven_idx = new PInteger();
		    public PInteger	pan_idx = new PInteger();
		    public PInteger	weapon_idx = new PInteger();
		    public PInteger	secondWeapon_idx = new PInteger();
		    public PByte	cType = new PByte();
		    public PInteger	gold = new PInteger();
		    public PInteger	cash = new PInteger();
		    public PInteger	battery = new PInteger();
		    public PInteger	itemBuildTime = new PInteger();
		    public PInteger	rewardTime = new PInteger();
		    public PInteger	lotteryCouponTime = new PInteger();
		    public PInteger	lotteryCouponCount = new PInteger();
            public PString lotteryPass = new PString();
            public PInteger dailyCount = new PInteger();
            public PBool mailIconEvent = new PBool();
            public PString couponStr = new PString();
            public PInteger mailCount = new PInteger();
            public PByte avatarIdx = new PByte();
            public PLong nextMailTime = new PLong();
            public PLong nextFriendTime = new PLong();
            public PLong nextKaKaoTime = new PLong();
            public PBool bFriendIconEvent = new PBool();
            public PBool bWinMentEvent = new PBool();
            public PBool bBattleEvent = new PBool();
            public PBool bStoreEvent = new PBool();
            public PBool bQuestIconEvent = new PBool();
            public PDateTime Time = new PDateTime();

            /// <summary>
            /// egg is a whole PackItem list placed between scalar members, not at the end of the
            /// message, so the members after it follow a list rather than a fixed run of scalars.
            /// </summary>
            public PArray<PackItem> egg = new PArray<PackItem>();
            public PInteger upgradePrice = new PInteger();
            public PBool isTutorial = new PBool();

            public PInteger lotteryBronze = new PInteger();
            public PInteger lotteryGravel = new PInteger();

            // The lobby entry proper: level/exp, entry count, stamina cap, presents, guild, boss
            // raid, egg, event flags, PvP record, invite option, first purchase, the inventory and
            // the event shop.
            public PInteger exp = new PInteger();
            public PInteger enterCount = new PInteger();
            public PInteger maxStamina = new PInteger();
            public PInteger expStamp = new PInteger();
            public PInteger presentPoint = new PInteger();
            public PString guildName = new PString();
            public PInteger guildIndex = new PInteger();
            public PInteger bossIndex = new PInteger();
            public PBool bossRaid = new PBool();
            public PBool eggOpened = new PBool();
            public PBool eventFlag1 = new PBool();
            public PBool eventFlag2 = new PBool();
            public PInteger heart = new PInteger();
            public PInteger pvpPoint = new PInteger();
            public PInteger pvpRank = new PInteger();
            public PInteger pvpWin = new PInteger();
            public PInteger pvpLose = new PInteger();
            public PString pvpTeam = new PString();
            public PInteger pvpGrade = new PInteger();
            public PBool battleInvite = new PBool();
            public PDateTime bossRaidEndTime = new PDateTime();
            public PBool firstPurchase = new PBool();
            public PArray<PackItem> items = new PArray<PackItem>();
            public PInteger eventShopState = new PInteger();
            public PInteger eventShopExpire = new PInteger();

            /// <summary>
            /// 59 matches the assignments below: 29 scalars up to Time, then egg, upgradePrice,
            /// isTutorial, lotteryBronze and lotteryGravel, then the 25 lobby entry fields.
            /// </summary>
            public GS_C_MAIN_ENTER()
                : base((int)SUP.GS_C, (int)SUB.GS_C_MAIN_ENTER, 59)
            {
                int j = 0;

                fields[j++] = nick;
                fields[j++] = six_idx;
                fields[j++] = seven_idx;
                fields[j++] = pan_idx;
                fields[j++] = weapon_idx;
                fields[j++] = secondWeapon_idx;
                fields[j++] = cType;
                fields[j++] = gold;
                fields[j++] = cash;
                fields[j++] = battery;
                fields[j++] = itemBuildTime;
                fields[j++] = rewardTime;
                fields[j++] = lotteryCouponTime;
                fields[j++] = lotteryCouponCount;
                fields[j++] = lotteryPass;
                fields[j++] = dailyCount;
                fields[j++] = mailIconEvent;
                fields[j++] = couponStr;
                fields[j++] = mailCount;
                fields[j++] = avatarIdx;
                fields[j++] = nextMailTime;
                fields[j++] = nextFriendTime;
                fields[j++] = nextKaKaoTime;
                fields[j++] = bFriendIconEvent;
                fields[j++] = bWinMentEvent;
                fields[j++] = bBattleEvent;
                fields[j++] = bStoreEvent;
                fields[j++] = bQuestIconEvent;
                fields[j++] = Time;
                // Slot 30 is the egg list, while slots 29 and 31 on either side of it are scalars.
                fields[j++] = egg;
                fields[j++] = upgradePrice;
                fields[j++] = isTutorial;

                // The blank line does not mark a break in numbering. lotteryBronze is slot 33,
                // lotteryGravel slot 34, and the lobby block that starts at exp begins at slot 35.
                fields[j++] = lotteryBronze;
                fields[j++] = lotteryGravel;
                fields[j++] = exp;
                fields[j++] = enterCount;
                fields[j++] = maxStamina;
                fields[j++] = expStamp;
                fields[j++] = presentPoint;
                fields[j++] = guildName;
                fields[j++] = guildIndex;
                fields[j++] = bossIndex;
                fields[j++] = bossRaid;
                fields[j++] = eggOpened;
                fields[j++] = eventFlag1;
                fields[j++] = eventFlag2;
                fields[j++] = heart;
                fields[j++] = pvpPoint;
                fields[j++] = pvpRank;
                fields[j++] = pvpWin;
                fields[j++] = pvpLose;
                fields[j++] = pvpTeam;
                fields[j++] = pvpGrade;
                fields[j++] = battleInvite;
                fields[j++] = bossRaidEndTime;
                fields[j++] = firstPurchase;
                // items is slot 57 and is the second PackItem list. eventShopState and
                // eventShopExpire close the message as slots 58 and 59, which is where the 59 in
                // the base call comes from.
                fields[j++] = items;
                fields[j++] = eventShopState;
                fields[j++] = eventShopExpire;
            }
	    };
        #endregion //C_GS_MAIN_ENTER

        #region C_GS_SELECT_REWARD : SELECT_REWARD
        /// <summary>
        /// Three slots. killCount is a PShort between two PInteger values, so its width differs
        /// from the members on either side.
        /// </summary>
        public class C_GS_SELECT_REWARD : PKS_PACKET
        {
            public PInteger		itemIdx = new PInteger();
            public PShort		killCount = new PShort();
            public PInteger		itemKind = new PInteger();

            public C_GS_SELECT_REWARD()
                : base((int)SUP.C_GS, (int)SUB.C_GS_SELECT_REWARD, 3)
            {
                int j = 0;

                fields[j++] = itemIdx;
                fields[j++] = killCount;
                fields[j++] = itemKind;
            }
        };

        /// <summary>
        /// Twenty-seven entries, with mixed widths: goldItemPlusGold is a PShort, killSum a PLong and
        /// isDouble a PByte. Three variable-length arrays sit in positions 11 to 13.
        /// The board fields from aiResultType to i64ItemId follow goldTicket.
        /// </summary>
        public class GS_C_SELECT_REWARD : PKS_PACKET
        {
            public PInteger				killXp	= new PInteger();
            public PInteger				dieXp = new PInteger();
            public PInteger				playXp = new PInteger();
            public PInteger				xpItemXp	= new PInteger();
            public PInteger				dCash = new PInteger();
            public PInteger				dGold = new PInteger();
            public PInteger				killGold		= new PInteger();
            public PInteger				pointGold		= new PInteger();
            public PShort				goldItemPlusGold = new PShort();
            public PLong				killSum = new PLong();
            public PArray<PInteger>		killList = new PArray<PInteger>();
            public PArray<PInteger>		deathList = new PArray<PInteger>();
            public PArray<PackItem>		itemList = new PArray<PackItem>();
            public PByte				isDouble = new PByte();
            public PInteger				goldTicket = new PInteger();
            /// <summary>
            /// aiResultType and aiResult are two more PInteger lists, stored as slots 16 and 17
            /// right after goldTicket, so this message holds five arrays in all.
            /// </summary>
            public PArray<PInteger> aiResultType = new PArray<PInteger>();
            public PArray<PInteger> aiResult = new PArray<PInteger>();
            public PInteger iStage = new PInteger();
            public PInteger iReward = new PInteger();
            public PByte ucLeftLife = new PByte();
            public PInteger iPointCount = new PInteger();
            public PByte ucSkillPoint = new PByte();
            public PInteger iItemGold = new PInteger();
            /// <summary>
            /// sResult is slot 24 and a PShort, the second short-width member after
            /// goldItemPlusGold.
            /// </summary>
            public PShort sResult = new PShort();
            public PInteger iSelectedType = new PInteger();
            public PInteger iSelectedCount = new PInteger();
            /// <summary>
            /// The only PLong besides killSum. It closes the message as slot 27.
            /// </summary>
            public PLong i64ItemId = new PLong();

            /// <summary>
            /// Twenty-seven entries, from killXp through i64ItemId.
            /// </summary>
            public GS_C_SELECT_REWARD()
                : base((int)SUP.GS_C, (int)SUB.GS_C_SELECT_REWARD, 27)
            {
                int j = 0;

                fields[j++] = killXp;
                fields[j++] = dieXp;
                fields[j++] = playXp;
                fields[j++] = xpItemXp;
                fields[j++] = dCash;
                fields[j++] = dGold;
                fields[j++] = killGold;
                fields[j++] = pointGold;
                fields[j++] = goldItemPlusGold;
                fields[j++] = killSum;
                fields[j++] = killList;
                fields[j++] = deathList;
                fields[j++] = itemList;
                fields[j++] = isDouble;
                fields[j++] = goldTicket;
                fields[j++] = aiResultType;
                fields[j++] = aiResult;
                fields[j++] = iStage;
                fields[j++] = iReward;
                fields[j++] = ucLeftLife;
                fields[j++] = iPointCount;
                fields[j++] = ucSkillPoint;
                fields[j++] = iItemGold;
                fields[j++] = sResult;
                fields[j++] = iSelectedType;
                fields[j++] = iSelectedCount;
                fields[j++] = i64ItemId;
            }
        };
        #endregion //C_GS_SELECT_REWARD

        #region C_GS_PVP_REWARD : PVP_REWARD
        /// <summary>
        /// Request with no members. The reward details come back in the nine-slot response below.
        /// </summary>
        public class C_GS_PVP_REWARD : PKS_PACKET
        {
            public C_GS_PVP_REWARD()
                : base((int)SUP.C_GS, (int)SUB.C_GS_PVP_REWARD, 0)
            {
            }
        };

        /// <summary>
        /// Six PInteger scalars followed by three lists, each with a different element type:
        /// gachaItemList holds PBytes, winppList PIntegers and itemList PackItem records. All three
        /// lists sit at the end, in slots 7 to 9.
        /// </summary>
        public class GS_C_PVP_REWARD : PKS_PACKET
        {
            public PInteger				pvpXp = new PInteger();
            public PInteger				firstXp = new PInteger();
            public PInteger				dailyXp = new PInteger();
            public PInteger				dGold = new PInteger();
            public PInteger				dGoldNow = new PInteger();
            public PInteger				dDailyPlay = new PInteger();
            public PArray<PByte>		gachaItemList = new PArray<PByte>();
            public PArray<PInteger>		winppList = new PArray<PInteger>();
            public PArray<PackItem>		itemList = new PArray<PackItem>();

            public GS_C_PVP_REWARD()
                : base((int)SUP.GS_C, (int)SUB.GS_C_PVP_REWARD, 9)
            {
                int j = 0;

                fields[j++] = pvpXp;
                fields[j++] = firstXp;
                fields[j++] = dailyXp;
                fields[j++] = dGold;
                fields[j++] = dGoldNow;
                fields[j++] = dDailyPlay;
                fields[j++] = gachaItemList;
                fields[j++] = winppList;
                fields[j++] = itemList;
            }
        };
        #endregion //C_GS_PVP_REWARD

        #region C_GS_SELECT_AVATAR : SELECT_AVATAR
        /// <summary>
        /// The avatar choice is sent as a single PByte. The reply's only member is also a PByte,
        /// resPurchase, at slot 1.
        /// </summary>
        public class C_GS_SELECT_AVATAR : PKS_PACKET
        {
            public PByte curAvatarIdx = new PByte();
            
            public C_GS_SELECT_AVATAR()
                : base((int)SUP.C_GS, (int)SUB.C_GS_SELECT_AVATAR, 1)
            {
                int j = 0;

                fields[j++] = curAvatarIdx;
            }
        };

        public class GS_C_SELECT_AVATAR : PKS_PACKET
        {
            public PByte resPurchase = new PByte();
            
            public GS_C_SELECT_AVATAR()
                : base((int)SUP.GS_C, (int)SUB.GS_C_SELECT_AVATAR, 1)
            {
                int j = 0;

                fields[j++] = resPurchase;
            }
        };
        #endregion //C_GS_SELECT_AVATAR

        #region C_GS_INVEN_ITEM : INVEN_ITEM

        /// <summary>
        /// Composite item record that appears in many packets, either alone or in a
        /// PArray&lt;PackItem&gt;. It has ten members, kill being a PInteger list, and all four
        /// overrides visit them in one order: uidx, idx, kind, level, point, kill, upPrice,
        /// isInven, where, kindCount. A change to the member list must be made in all four methods
        /// at the same position, or ToType would read a value that ToBytes wrote for a different
        /// member.
        /// </summary>
        public class PackItem : PrimitiveType
        {
            public PLong	uidx		= new PLong();	// item index
            public PInteger idx			= new PInteger();	// item
            public PInteger kind		= new PInteger();	// item_kind
            public PInteger level		= new PInteger();
            public PInteger point		= new PInteger();
            public PArray<PInteger> kill = new PArray<PInteger>();
            public PInteger upPrice		= new PInteger();
            public PBool isInven		= new PBool();
            public PByte where			= new PByte();
            public PInteger kindCount	= new PInteger();

            /// <summary>
            /// Leaves all ten members at their initial values. The packet classes below create
            /// their embedded PackItem members through this constructor.
            /// </summary>
            public PackItem()
            {
            }
            /// <summary>
            /// Builds a record from a CItem through FromCItem. A null item gives the same result as
            /// the parameterless constructor, since FromCItem returns before touching anything.
            /// </summary>
            public PackItem(CItem item)
            {
                FromCItem(item);
            }
            
            /// <summary>
            /// Copies one CItem into the wire members, overwriting whatever they held before. The
            /// only exception is a null item, which returns at once and changes nothing.
            /// </summary>
            public void FromCItem(CItem item)
            {
                if (item == null)
                    return;

                // From here on the item must have non-null Info and OPTION. Each is dereferenced
                // without a check.
                uidx.n = item.ID;
                // idx takes the table index from Info. The next three lines cross the names: kind
                // gets ENHANCE_PLUS, level gets ENHANCE and point gets LEVEL. Code that reads a
                // PackItem has to use this mapping, not the member names.
                idx.n = item.Info.tableIndex;
                kind.n = item.ENHANCE_PLUS;
                level.n = item.ENHANCE;
                point.n = item.LEVEL;
                // A new array replaces kill on every call, with one entry per element of
                // item.OPTION. An empty item.OPTION gives a zero-length array.
                List<PInteger> kill_list = new List<PInteger>();
                for (int i = 0; i < item.OPTION.Count; i++)
                {
                    kill_list.Add(new PInteger(item.OPTION[i].option));
                }
                // With three OPTION entries, kill ends up holding three PIntegers whose values are
                // the option fields in OPTION order, index 0 first.
                kill.array = kill_list.ToArray();
                
                // upPrice is filled from the skill code.
                upPrice.n = item.Skill._S_iIndex;
                // isInven carries SEALED, not an inventory flag. item.Skill, read for upPrice just
                // above, must be non-null, like Info and OPTION.
                isInven.b = item.SEALED;
                where.n = item.INVEN_TYPE;
                // kindCount takes item.Count, so it is the last member set and the last member
                // written by ToBytes.
                kindCount.n = item.Count;
            }
            
            /// <summary>
            /// Writes the ten members into buff starting at offset. Each member receives offset by
            /// reference and moves it on, so on return offset points just past this record and the
            /// next element or field continues from there. The caller must supply a buffer with
            /// enough room from the starting offset onward.
            /// </summary>
            public override void ToBytes(byte[] buff, ref int offset)
            {
                uidx.ToBytes(buff, ref offset);
                idx.ToBytes(buff, ref offset);
                kind.ToBytes(buff, ref offset);
                level.ToBytes(buff, ref offset);
                point.ToBytes(buff, ref offset);
                kill.ToBytes(buff, ref offset);
                upPrice.ToBytes(buff, ref offset);
                isInven.ToBytes(buff, ref offset);
                where.ToBytes(buff, ref offset);
                kindCount.ToBytes(buff, ref offset);
            }

            /// <summary>
            /// Reads the members back in exactly the ToBytes sequence, starting from whatever
            /// offset holds. Inside a list, each PackItem is therefore decoded from the position
            /// where the previous element stopped.
            /// </summary>
            public override void ToType(byte[] buff, ref int offset)
            {
                uidx.ToType(buff, ref offset);
                idx.ToType(buff, ref offset);
                kind.ToType(buff, ref offset);
                level.ToType(buff, ref offset);
                point.ToType(buff, ref offset);
                kill.ToType(buff, ref offset);
                upPrice.ToType(buff, ref offset);
                isInven.ToType(buff, ref offset);
                where.ToType(buff, ref offset);
                kindCount.ToType(buff, ref offset);
            }

            /// <summary>
            /// Adds up the ten members that ToBytes writes, in the same order. A member added to
            /// ToBytes but left out here would make the reported size smaller than the bytes
            /// written.
            /// </summary>
            public override int GetSize()
            {
                int size = 0;

                size += uidx.GetSize();
                size += idx.GetSize();
                size += kind.GetSize();
                size += level.GetSize();
                size += point.GetSize();
                size += kill.GetSize();
                size += upPrice.GetSize();
                size += isInven.GetSize();
                size += where.GetSize();
                size += kindCount.GetSize();

                return size;
            }

            /// <summary>
            /// Copies each member from source. source must be a PackItem: the as cast yields null
            /// for any other type, and the first member access then throws NullReferenceException.
            /// A null source fails the same way.
            /// </summary>
            public override void Assign(PrimitiveType source)
            {
                PackItem other = source as PackItem;

                uidx.Assign(other.uidx);
                idx.Assign(other.idx);
                kind.Assign(other.kind);
                level.Assign(other.level);
                point.Assign(other.point);
                kill.Assign(other.kill);
                upPrice.Assign(other.upPrice);
                isInven.Assign(other.isInven);
                where.Assign(other.where);
                kindCount.Assign(other.kindCount);
            }
        }

        /// <summary>
        /// Inventory request without members. The reply returns the whole inventory as one
        /// PArray&lt;PackItem&gt; in a single slot.
        /// </summary>
        public class C_GS_INVEN_ITEM : PKS_PACKET
        {
            public C_GS_INVEN_ITEM()
                : base((int)SUP.C_GS, (int)SUB.C_GS_INVEN_ITEM, 0)
            {
            }
        };

        public class GS_C_INVEN_ITEM : PKS_PACKET
        {
            public PArray<PackItem>	itemList = new PArray<PackItem>();

            public GS_C_INVEN_ITEM()
                : base((int)SUP.GS_C, (int)SUB.GS_C_INVEN_ITEM, 1)
            {
                int j = 0;

                fields[j++] = itemList;
            }
        };
        #endregion //C_GS_INVEN_ITEM

        #region C_GS_EQUIP_ITEM : EQUIP_ITEM

        /// <summary>
        /// Identifies the item by its PLong uidx, the same type as PackItem.uidx, and adds a PByte
        /// type. The response returns the same two members in the same order.
        /// </summary>
        public class C_GS_EQUIP_ITEM : PKS_PACKET
        {
            public PLong		uidx	= new PLong();	// item index
            public PByte		type	= new PByte();

            public C_GS_EQUIP_ITEM()
                : base((int)SUP.C_GS, (int)SUB.C_GS_EQUIP_ITEM, 2)
            {
                int j = 0;

                fields[j++] = uidx;	// item index
                fields[j++] = type;
            }
        };

        public class GS_C_EQUIP_ITEM : PKS_PACKET
        {
            public PLong		uidx	= new PLong();	// inven index
            public PByte		type	= new PByte();
            public GS_C_EQUIP_ITEM()
                : base((int)SUP.GS_C, (int)SUB.GS_C_EQUIP_ITEM, 2)
            {
                int j = 0;

                fields[j++] = uidx;
                fields[j++] = type;
            }
        };
        #endregion //C_GS_EQUIP_ITEM

        #region C_GS_UPGRADE_ITEM : UPGRADE_ITEM
        /// <summary>
        /// Names one item by its uidx. The response returns the updated record as a single embedded
        /// PackItem, not a list, followed by price.
        /// </summary>
        public class C_GS_UPGRADE_ITEM : PKS_PACKET
        {
            public PLong		uidx = new PLong();	// item index

            public C_GS_UPGRADE_ITEM()
                : base((int)SUP.C_GS, (int)SUB.C_GS_UPGRADE_ITEM, 1)
            {
                int j = 0;

                fields[j++] = uidx;	// item index
            }
        };

        public class GS_C_UPGRADE_ITEM : PKS_PACKET
        {
            /// <summary>
            /// A single PackItem takes one slot in fields even though it writes ten members itself;
            /// the slot count of 2 counts item and price.
            /// </summary>
            public PackItem		item	= new PackItem();
            public PInteger		price = new PInteger();
            
            public GS_C_UPGRADE_ITEM()
                : base((int)SUP.GS_C, (int)SUB.GS_C_UPGRADE_ITEM, 2)
            {
                int j = 0;

                fields[j++] = item;
                fields[j++] = price;
            }
        };
        #endregion //C_GS_UPGRADE_ITEM

        #region C_GS_RARITY_UP_ITEM : RARITY_UP_ITEM
        /// <summary>
        /// uidx picks the item and is_all is a PBool flag. The five-slot response starts with an
        /// embedded PackItem and ends with the PByte is_status.
        /// </summary>
        public class C_GS_RARITY_UP_ITEM : PKS_PACKET
        {
            public PLong		uidx	= new PLong();	// item index
            public PBool		is_all	= new PBool();	// all

            public C_GS_RARITY_UP_ITEM()
                : base((int)SUP.C_GS, (int)SUB.C_GS_RARITY_UP_ITEM, 2)
            {
                int j = 0;

                fields[j++] = uidx;	// item index
                fields[j++] = is_all;
            }
        };

        public class GS_C_RARITY_UP_ITEM : PKS_PACKET
        {
            public PackItem		item	= new PackItem();
            public PInteger		price	= new PInteger();
            public PInteger		up_pay	= new PInteger();
            public PBool		is_upgrade	= new PBool();
            public PByte		is_status	= new PByte();

            public GS_C_RARITY_UP_ITEM()
                : base((int)SUP.GS_C, (int)SUB.GS_C_RARITY_UP_ITEM, 5)
            {
                int j = 0;

                fields[j++] = item;
                fields[j++] = price;
                fields[j++] = up_pay;
                fields[j++] = is_upgrade;
                fields[j++] = is_status;
            }
        };
        #endregion //C_GS_RARITY_UP_ITEM

        #region C_GS_SELL_ITEM : SELL_ITEM
        /// <summary>
        /// The request carries full PackItem records rather than bare uidx values, unlike
        /// CRAFT_ITEM's PArray&lt;PLong&gt;. The response puts the total price first and then a
        /// PackItem list.
        /// </summary>
        public class C_GS_SELL_ITEM : PKS_PACKET
        {
            public PArray<PackItem> itemList = new PArray<PackItem>();

            public C_GS_SELL_ITEM()
                : base((int)SUP.C_GS, (int)SUB.C_GS_SELL_ITEM, 1)
            {
                int j = 0;
                fields[j++] = itemList;
            }
        };

        public class GS_C_SELL_ITEM : PKS_PACKET
        {
            public PInteger		price	= new PInteger();
            public PArray<PackItem>	itemList = new PArray<PackItem>();
            
            public GS_C_SELL_ITEM()
                : base((int)SUP.GS_C, (int)SUB.GS_C_SELL_ITEM, 2)
            {
                int j = 0;
                fields[j++] = price;
                fields[j++] = itemList;
            }
        };
        #endregion //C_GS_SELL_ITEM

        #region C_GS_CRAFT_ITEM : CRAFT_ITEM

        /// <summary>
        /// The items are sent as a PArray&lt;PLong&gt; of uidx values. The response reports errCode
        /// first, then a PLong index list and a single PackItem named rareItem.
        /// </summary>
        public class C_GS_CRAFT_ITEM : PKS_PACKET
        {
            public PArray<PLong> itemList = new PArray<PLong>();

            public C_GS_CRAFT_ITEM()
                : base((int)SUP.C_GS, (int)SUB.C_GS_CRAFT_ITEM, 1)
            {
                int j = 0;

                fields[j++] = itemList;
            }
        };

        public class GS_C_CRAFT_ITEM : PKS_PACKET
        {
            public PInteger errCode = new PInteger();
            public PArray<PLong> itemIdxList = new PArray<PLong>();
            public PackItem rareItem = new PackItem();
            
            public GS_C_CRAFT_ITEM()
                : base((int)SUP.GS_C, (int)SUB.GS_C_CRAFT_ITEM, 3)
            {
                int j = 0;
                fields[j++] = errCode;
                fields[j++] = itemIdxList;
                fields[j++] = rareItem;
            }
        };
        #endregion //C_GS_CRAFT_ITEM

        #region C_GS_GIFT_GACHA : GIFT_GACHA
        public class C_GS_GIFT_GACHA : PKS_PACKET
        {
            public C_GS_GIFT_GACHA()
                : base((int)SUP.C_GS, (int)SUB.C_GS_GIFT_GACHA, 0)
            {
            }
        };

        /// <summary>
        /// Eight slots. kind is a PByte among PInteger values, giftItem is a plain PInteger
        /// separate from item, and the embedded PackItem comes last.
        /// </summary>
        public class GS_C_GIFT_GACHA : PKS_PACKET
        {
            public PInteger xp = new PInteger();
            public PInteger gold = new PInteger();
            public PInteger level = new PInteger();
            public PInteger curXp = new PInteger();
            public PInteger maxXp = new PInteger();
            public PByte kind = new PByte();
            public PInteger giftItem = new PInteger();
            public PackItem item = new PackItem();

            public GS_C_GIFT_GACHA()
                : base((int)SUP.GS_C, (int)SUB.GS_C_GIFT_GACHA, 8)
            {
                int j = 0;

                fields[j++] = xp;
                fields[j++] = gold;
                fields[j++] = level;
                fields[j++] = curXp;
                fields[j++] = maxXp;
                fields[j++] = kind;
                fields[j++] = giftItem;
                fields[j++] = item;
            }
        };
        #endregion //C_GS_GIFT_GACHA

        #region C_GS_SHOP_GACHA : SHOP_GACHA
        /// <summary>
        /// count is the only request member. The response ends with item, which despite its
        /// singular name is a PArray&lt;PackItem&gt;, so one reply can carry several records.
        /// </summary>
        public class C_GS_SHOP_GACHA : PKS_PACKET
        {
            public PInteger count = new PInteger();
            
            public C_GS_SHOP_GACHA()
                : base((int)SUP.C_GS, (int)SUB.C_GS_SHOP_GACHA, 1)
            {
                int j = 0;

                fields[j++] = count;
            }
        };

        public class GS_C_SHOP_GACHA : PKS_PACKET
        {
            public PInteger gold = new PInteger();
            public PInteger wallet = new PInteger();
            public PInteger errCode = new PInteger();
            public PInteger buyCount = new PInteger();
            public PArray<PackItem> item = new PArray<PackItem>();

            public GS_C_SHOP_GACHA()
                : base((int)SUP.GS_C, (int)SUB.GS_C_SHOP_GACHA, 5)
            {
                int j = 0;

                fields[j++] = gold;
                fields[j++] = wallet;
                fields[j++] = errCode;
                fields[j++] = buyCount;
                fields[j++] = item;
            }
        };
        #endregion //C_GS_SHOP_GACHA

        #region C_GS_SHOP_ITEM : SHOP_ITEM
        /// <summary>
        /// idx and count as two PIntegers. The nine-slot response mixes two PByte flags, two PBool
        /// flags and a PDateTime, and places the PackItem last.
        /// </summary>
        public class C_GS_SHOP_ITEM : PKS_PACKET
        {
            public PInteger idx = new PInteger();
            public PInteger count = new PInteger();

            public C_GS_SHOP_ITEM()
                : base((int)SUP.C_GS, (int)SUB.C_GS_SHOP_ITEM, 2)
            {
                int j = 0;

                fields[j++] = idx;
                fields[j++] = count;
            }
        };

        public class GS_C_SHOP_ITEM : PKS_PACKET
        {
            public PInteger gold = new PInteger();
            public PInteger itemIdx = new PInteger();
            public PInteger price = new PInteger();
            public PByte isKeep = new PByte();
            public PByte isPlus = new PByte();
            public PBool isPurchase = new PBool();
            public PBool isNew = new PBool();
            public PDateTime time = new PDateTime();
            public PackItem item = new PackItem();

            public GS_C_SHOP_ITEM()
                : base((int)SUP.GS_C, (int)SUB.GS_C_SHOP_ITEM, 9)
            {
                int j = 0;

                fields[j++] = gold;
                fields[j++] = itemIdx;
                fields[j++] = price;
                fields[j++] = isKeep;
                fields[j++] = isPlus;
                fields[j++] = isPurchase;
                fields[j++] = isNew;
                fields[j++] = time;
                fields[j++] = item;
            }
        };
        #endregion //C_GS_SHOP_ITEM

        #region C_GS_SHOP_PURCHASE : SHOP_PURCHASE
        public class C_GS_SHOP_PURCHASE : PKS_PACKET
        {
            public PInteger idx = new PInteger();

            public C_GS_SHOP_PURCHASE()
                : base((int)SUP.C_GS, (int)SUB.C_GS_SHOP_PURCHASE, 1)
            {
                int j = 0;

                fields[j++] = idx;
            }
        };

        /// <summary>
        /// Unlike the other packets, this one creates its members inside the constructor body
        /// rather than in field initializers. Until the body runs, all four members are null.
        /// </summary>
        public class GS_C_SHOP_PURCHASE : PKS_PACKET
        {
            public PInteger errCode;
            public PInteger wallet;
            public PGuid guid;
            public PArray<PString> mailList;

            public GS_C_SHOP_PURCHASE()
                : base((int)SUP.GS_C, (int)SUB.GS_C_SHOP_PURCHASE, 4)
            {
                // The body runs after the base constructor, so these four objects must be created
                // before the stores into fields below. Swapping the two blocks would store null
                // into all four slots.
                this.errCode = new PInteger();
                this.wallet = new PInteger();
                this.guid = new PGuid();
                this.mailList  = new PArray<PString>();

                int j = 0;

                fields[j++] = errCode;
                fields[j++] = wallet;
                fields[j++] = guid;
                fields[j++] = mailList;
            }
        };
        #endregion //C_GS_SHOP_PURCHASE

        #region C_GS_SHOP_CASH : SHOP_CASH
        /// <summary>
        /// Nine slots. idx and price are PIntegers and the other seven are strings; price sits
        /// third, between the strings signedData and receipt, so the order is not grouped by type.
        /// </summary>
        public class C_GS_SHOP_CASH : PKS_PACKET
        {
            public PInteger idx = new PInteger();
            public PString signedData = new PString();
            public PInteger price = new PInteger();
            public PString receipt = new PString();
            public PString orderId = new PString();
            public PString signature = new PString();
            public PString productText = new PString();
            public PString country = new PString();
            public PString currency = new PString();

            public C_GS_SHOP_CASH()
                : base((int)SUP.C_GS, (int)SUB.C_GS_SHOP_CASH, 9)
            {
                int j = 0;

                fields[j++] = idx;
                fields[j++] = signedData;
                fields[j++] = price;
                fields[j++] = receipt;
                fields[j++] = orderId;
                fields[j++] = signature;
                fields[j++] = productText;
                fields[j++] = country;
                fields[j++] = currency;
            }
        };

        /// <summary>
        /// Four slots. goodId is the only string and comes last, after errCode, wallet and pkgIdx.
        /// </summary>
        public class GS_C_SHOP_CASH : PKS_PACKET
        {
            public PInteger errCode = new PInteger();
            public PInteger wallet = new PInteger();
            public PInteger pkgIdx = new PInteger();
            public PString goodId = new PString();

            public GS_C_SHOP_CASH()
                : base((int)SUP.GS_C, (int)SUB.GS_C_SHOP_CASH, 4)
            {
                int j = 0;

                fields[j++] = errCode;
                fields[j++] = wallet;
                fields[j++] = pkgIdx;
                fields[j++] = goodId;
            }
        };
        #endregion //C_GS_SHOP_CASH

        #region C_GS_SHOP_CASH_IPHONE : SHOP_CASH_IPHONE
        public class C_GS_SHOP_CASH_IPHONE : PKS_PACKET
        {
            public PInteger idx = new PInteger();
            public PString receipt = new PString();

           
            public C_GS_SHOP_CASH_IPHONE()
                : base((int)SUP.C_GS, (int)SUB.C_GS_SHOP_CASH_IPHONE, 2)
            {
                int j = 0;

                fields[j++] = idx;
                fields[j++] = receipt;
            }
        };

        #endregion //C_GS_SHOP_CASH_IPHONE

        #region C_GS_SHOP_CASH_NAVER : SHOP_CASH_NAVER
        /// <summary>
        /// Nine slots. idx is the only PInteger; the other eight, including totalPrice and payDate,
        /// are PString members, so these amounts and dates travel as strings.
        /// </summary>
        public class C_GS_SHOP_CASH_NAVER : PKS_PACKET
        {
            public PInteger idx = new PInteger();
            public PString code  = new PString();
            public PString country  = new PString();
            public PString orderID  = new PString();
            public PString pid  = new PString();
            public PString currency  = new PString();
            public PString totalPrice  = new PString();
            public PString payDate  = new PString();
	        public PString paymentSeq	= new PString();

            public C_GS_SHOP_CASH_NAVER()
                : base((int)SUP.C_GS, (int)SUB.C_GS_SHOP_CASH_NAVER, 9)
            {
                int j = 0;

                fields[j++] = idx;
                fields[j++] = code;
                fields[j++] = country;
                fields[j++] = orderID;
                fields[j++] = pid;
                fields[j++] = currency;
                fields[j++] = totalPrice;
                fields[j++] = payDate;
                fields[j++] = paymentSeq;
            }
        };
        #endregion //C_GS_SHOP_CASH_NAVER

        #region C_GS_SHOP_GOLD : SHOP_GOLD
		/// <summary>
		/// One PInteger idx. The reply's four slots put errCode last, unlike GS_C_SHOP_CASH, where
		/// it comes first, and GS_C_SHOP_GACHA, where it is third.
		/// </summary>
		public class C_GS_SHOP_GOLD : PKS_PACKET
        {
            public PInteger idx = new PInteger();

			public C_GS_SHOP_GOLD()
				: base((int)SUP.C_GS, (int)SUB.C_GS_SHOP_GOLD, 1)
            {
                int j = 0;

                fields[j++] = idx;
            }
        };
        
        public class GS_C_SHOP_GOLD : PKS_PACKET
        {
            public PInteger gold = new PInteger();
            public PInteger cash = new PInteger();
            public PInteger pkgIdx = new PInteger();
            public PInteger errCode = new PInteger();

			public GS_C_SHOP_GOLD()
				: base((int)SUP.GS_C, (int)SUB.GS_C_SHOP_GOLD, 4)
            {
                int j = 0;

                fields[j++] = gold;
                fields[j++] = cash;
                fields[j++] = pkgIdx;
                fields[j++] = errCode;
            }
        };
        #endregion //C_GS_SHOP_GOLD

        #region C_GS_SHOP_LIFE : SHOP_LIFE
		/// <summary>
		/// The same single idx request. The five-slot reply again ends with errCode, after battery,
		/// cash, pkgIdx and buildTime.
		/// </summary>
		public class C_GS_SHOP_LIFE : PKS_PACKET
        {
            public PInteger idx = new PInteger();

			public C_GS_SHOP_LIFE()
				: base((int)SUP.C_GS, (int)SUB.C_GS_SHOP_LIFE, 1)
            {
                int j = 0;

                fields[j++] = idx;
            }
        };
        
        public class GS_C_SHOP_LIFE : PKS_PACKET
        {
            public PInteger battery = new PInteger();
            public PInteger cash = new PInteger();
            public PInteger pkgIdx = new PInteger();
            public PInteger buildTime  = new PInteger();
            public PInteger errCode = new PInteger();

            public GS_C_SHOP_LIFE()
                : base((int)SUP.GS_C, (int)SUB.GS_C_SHOP_LIFE, 5)
            {
                int j = 0;

                fields[j++] = battery;
                fields[j++] = cash;
                fields[j++] = pkgIdx;
                fields[j++] = buildTime;
                fields[j++] = errCode;
            }
        };
        #endregion //C_GS_SHOP_LIFE

        #region C_GS_GAME_START : GAME_START
        /// <summary>
        /// mapIdx, an items list and bPreview, in that order. The items here are plain PInteger
        /// values, not PackItem records.
        /// </summary>
        public class C_GS_GAME_START : PKS_PACKET
        {
            public PInteger mapIdx = new PInteger();
            public PArray<PInteger> items = new PArray<PInteger>();
            public PBool bPreview = new PBool();
            
            public C_GS_GAME_START()
                : base((int)SUP.C_GS, (int)SUB.C_GS_GAME_START, 3)
            {
                int j = 0;

                fields[j++] = mapIdx;
                fields[j++] = items;
                fields[j++] = bPreview;
            }
        };

        /// <summary>
        /// Eight slots. leftTime is a string while the other scalars are PIntegers, and history,
        /// the only list, comes last.
        /// </summary>
        public class GS_C_GAME_START : PKS_PACKET
        {
            public PInteger err_code = new PInteger();
            public PInteger next_reward_time = new PInteger();
            public PInteger battery = new PInteger();
            public PInteger level = new PInteger();
            public PInteger curExp = new PInteger();
            public PString leftTime = new PString();
            public PInteger itemBuildTime = new PInteger();
            public PArray<PInteger> history = new PArray<PInteger>();

            public GS_C_GAME_START()
                : base((int)SUP.GS_C, (int)SUB.GS_C_GAME_START, 8)
            {
                int j = 0;

                fields[j++] = err_code;
                fields[j++] = next_reward_time;
                fields[j++] = battery;
                fields[j++] = level;
                fields[j++] = curExp;
                fields[j++] = leftTime;
                fields[j++] = itemBuildTime;
                fields[j++] = history;
            }
        };
        #endregion //C_GS_GAME_START

        #region C_GS_GAME_END : GAME_END
        public class C_GS_GAME_END : PKS_PACKET
        {
            public PBool bPreview = new PBool();

            public C_GS_GAME_END()
                : base((int)SUP.C_GS, (int)SUB.C_GS_GAME_END, 1)
            {
                int j = 0;

                fields[j++] = bPreview;
            }
        };
        #endregion //C_GS_GAME_END

        #region C_GS_GAME_RESULT : GAME_RESULT
        /// <summary>
        /// Nine-slot game result report from the client. Three members are PBool flags and the
        /// other six are PIntegers.
        /// </summary>
        public class C_GS_GAME_RESULT : PKS_PACKET
        {
            public PInteger kill = new PInteger();
            public PBool isWin = new PBool();
            public PBool is_up = new PBool();
            public PInteger score = new PInteger();
            public PInteger defeat = new PInteger();
            public PInteger lp = new PInteger();
            public PInteger dis = new PInteger();
            public PInteger enemy = new PInteger();
            public PBool pause = new PBool();
            public C_GS_GAME_RESULT()
                : base((int)SUP.C_GS, (int)SUB.C_GS_GAME_RESULT, 9)
            {
                int j = 0;

                fields[j++] = kill;
                // The stores differ from the declaration order: is_up goes into slot 2 and isWin
                // into slot 3, although isWin is declared first. Both are PBool, so the slots have
                // the same width either way, but slot 2 holds is_up.
                fields[j++] = is_up;
                fields[j++] = isWin;
                fields[j++] = score;
                fields[j++] = defeat;
                fields[j++] = lp;
                fields[j++] = dis;
                fields[j++] = enemy;
                fields[j++] = pause;
            }
        };

        /// <summary>
        /// Six-member record of one cleared map: idx, star as a PByte, full, score, boss and the
        /// PDateTime time. It is embedded once in GS_C_GAME_RESULT and listed in
        /// GS_C_CLEAR_MAP_LIST, and all four overrides walk the members in declaration order.
        /// </summary>
        public class PackClearMap : PrimitiveType
        {
            public PInteger		idx		= new PInteger();
            public PByte		star = new PByte();
            public PInteger		full = new PInteger();
            public PInteger		score = new PInteger();
            public PInteger		boss = new PInteger();
            public PDateTime	time = new PDateTime();
            
            /// <summary>
            /// Writes idx through time, each member moving offset on. ToType below must keep
            /// exactly this sequence.
            /// </summary>
            public override void ToBytes(byte[] buff, ref int offset)
            {
                idx.ToBytes(buff, ref offset);
                star.ToBytes(buff, ref offset);
                full.ToBytes(buff, ref offset);
                score.ToBytes(buff, ref offset);
                boss.ToBytes(buff, ref offset);
                time.ToBytes(buff, ref offset);
            }

            /// <summary>
            /// Decodes into the existing member objects in the ToBytes order, so a reused instance
            /// has its previous values overwritten.
            /// </summary>
            public override void ToType(byte[] buff, ref int offset)
            {
                idx.ToType(buff, ref offset);
                star.ToType(buff, ref offset);
                full.ToType(buff, ref offset);
                score.ToType(buff, ref offset);
                boss.ToType(buff, ref offset);
                time.ToType(buff, ref offset);
            }

            /// <summary>
            /// Counts the same six members as ToBytes; none of them is a list.
            /// </summary>
            public override int GetSize()
            {
                int size = 0;

                size += idx.GetSize();
                size += star.GetSize();
                size += full.GetSize();
                size += score.GetSize();
                size += boss.GetSize();
                size += time.GetSize();

                return size;
            }

            /// <summary>
            /// source must be a PackClearMap. Any other type, or null, leaves other null, and the
            /// first Assign call then throws.
            /// </summary>
            public override void Assign(PrimitiveType source)
            {
                PackClearMap other = source as PackClearMap;

                idx.Assign(other.idx);
                star.Assign(other.star);
                full.Assign(other.full);
                score.Assign(other.score);
                boss.Assign(other.boss);
                time.Assign(other.time);
            }
        }

        /// <summary>
        /// The card slot and difficulty of a cleared map, as the game result reports them.
        /// </summary>
        public class PackMapSlot : PrimitiveType
        {
            public PUShort		m_ushCardSlot	= new PUShort();
            public PUShort		m_ushDifficult	= new PUShort();

            /// <summary>
            /// The two PUShort members go out card slot first, then difficulty, and all four
            /// methods keep that order.
            /// </summary>
            public override void ToBytes(byte[] buff, ref int offset)
            {
                m_ushCardSlot.ToBytes(buff, ref offset);
                m_ushDifficult.ToBytes(buff, ref offset);
            }

            public override void ToType(byte[] buff, ref int offset)
            {
                m_ushCardSlot.ToType(buff, ref offset);
                m_ushDifficult.ToType(buff, ref offset);
            }

            /// <summary>
            /// Written as one sum rather than an accumulator, but it covers the same two members as
            /// ToBytes.
            /// </summary>
            public override int GetSize()
            {
                return m_ushCardSlot.GetSize() + m_ushDifficult.GetSize();
            }

            /// <summary>
            /// Same precondition as the other composites: source must be a PackMapSlot, or other is
            /// null and the first access throws.
            /// </summary>
            public override void Assign(PrimitiveType source)
            {
                PackMapSlot other = source as PackMapSlot;

                m_ushCardSlot.Assign(other.m_ushCardSlot);
                m_ushDifficult.Assign(other.m_ushDifficult);
            }
        }

        /// <summary>
        /// Thirty-six entries. score is a PByte here, and clearMap is embedded as the fifteenth
        /// entry, between leftTimeUp and battery.
        /// </summary>
        public class GS_C_GAME_RESULT : PKS_PACKET
        {
            public PInteger	killReward = new PInteger();
            public PInteger	lpReward = new PInteger();
            public PInteger	disReward = new PInteger();
            public PInteger	etk = new PInteger();
            public PInteger	dis = new PInteger();
            public PInteger	clear = new PInteger();
            public PInteger	clearCount = new PInteger();
            public PInteger	enemy = new PInteger();
            public PInteger	xp = new PInteger();
            public PInteger	level = new PInteger();
            public PInteger	maxXp = new PInteger();
            public PInteger	curXp = new PInteger();
            public PByte	score = new PByte();
            public PBool	leftTimeUp = new PBool();
            public PackClearMap	clearMap = new PackClearMap();
            public PInteger	battery = new PInteger();
            public PInteger	rewardTime = new PInteger();
            public PInteger	itemBuildTime = new PInteger();
            public PInteger	cash = new PInteger();
            public PInteger m_iTotalExp = new PInteger();
            public PInteger m_iKeyCount = new PInteger();
            public PInteger m_iTotalGold = new PInteger();
            public PInteger m_iPoint = new PInteger();
            /// <summary>
            /// m_stMap is slot 24 and is a second embedded composite, after clearMap in slot 15.
            /// </summary>
            public PackMapSlot m_stMap = new PackMapSlot();
            public PBool m_IsShareReward = new PBool();
            public PInteger m_iMissionScore = new PInteger();
            public PInteger m_iBonusScore = new PInteger();
            public PInteger m_iRewardKey = new PInteger();
            public PInteger m_iAssistCount = new PInteger();
            public PInteger m_iFallCount = new PInteger();
            public PInteger m_iReward = new PInteger();
            public PInteger m_iMaxRound = new PInteger();
            /// <summary>
            /// The two aggro counts, slots 33 and 34, are PUShort, the only unsigned scalars stored
            /// directly in this packet.
            /// </summary>
            public PUShort m_ushStartAggroCount = new PUShort();
            public PUShort m_ushMaxAggroCount = new PUShort();
            public PInteger m_iEventUserGold = new PInteger();
            public PInteger m_iEventUserExp = new PInteger();
            /// <summary>
            /// Thirty-six entries, from killReward through m_iEventUserExp, in declaration order.
            /// </summary>
            public GS_C_GAME_RESULT()
                : base((int)SUP.GS_C, (int)SUB.GS_C_GAME_RESULT, 36)
            {
                int j = 0;

		        fields[j++] = killReward;
		        fields[j++] = lpReward;
		        fields[j++] = disReward;
		        fields[j++] = etk;
		        fields[j++] = dis;
		        fields[j++] = clear;
		        fields[j++] = clearCount;
		        fields[j++] = enemy;
		        fields[j++] = xp;
		        fields[j++] = level;
		        fields[j++] = maxXp;
		        fields[j++] = curXp;
		        fields[j++] = score;
		        fields[j++] = leftTimeUp;
		        fields[j++] = clearMap;
		        fields[j++] = battery;
		        fields[j++] = rewardTime;
		        fields[j++] = itemBuildTime;
		        fields[j++] = cash;
		        fields[j++] = m_iTotalExp;
		        fields[j++] = m_iKeyCount;
		        fields[j++] = m_iTotalGold;
		        fields[j++] = m_iPoint;
		        fields[j++] = m_stMap;
		        fields[j++] = m_IsShareReward;
		        fields[j++] = m_iMissionScore;
		        fields[j++] = m_iBonusScore;
		        fields[j++] = m_iRewardKey;
		        fields[j++] = m_iAssistCount;
		        fields[j++] = m_iFallCount;
		        fields[j++] = m_iReward;
		        fields[j++] = m_iMaxRound;
		        fields[j++] = m_ushStartAggroCount;
		        fields[j++] = m_ushMaxAggroCount;
		        fields[j++] = m_iEventUserGold;
		        fields[j++] = m_iEventUserExp;
            }
        };
        #endregion //C_GS_GAME_RESULT

        #region C_GS_ADMIN_LEVEL : ADMIN_LEVEL
        /// <summary>
        /// The level goes out as a PShort, but the reply returns a PInteger named result rather
        /// than the level.
        /// </summary>
        public class C_GS_ADMIN_LEVEL : PKS_PACKET
        {
            public PShort	level = new PShort();
            
            public C_GS_ADMIN_LEVEL()
                : base((int)SUP.C_GS, (int)SUB.C_GS_ADMIN_LEVEL, 1)
            {
                int j = 0;

                fields[j++] = level;
            }
        };

        public class GS_C_ADMIN_LEVEL : PKS_PACKET
        {
            public PInteger result = new PInteger();

            public GS_C_ADMIN_LEVEL()
                : base((int)SUP.GS_C, (int)SUB.GS_C_ADMIN_LEVEL, 1)
            {
                int j = 0;

                fields[j++] = result;
            }
        };
        #endregion //C_GS_ADMIN_LEVEL

        #region C_GS_ADMIN_ITEM : ADMIN_ITEM
        /// <summary>
        /// The request names the item by a PInteger table index, and the reply returns a full
        /// PackItem record in its single slot.
        /// </summary>
        public class C_GS_ADMIN_ITEM : PKS_PACKET
        {
            public PInteger		item = new PInteger();

            public C_GS_ADMIN_ITEM()
                : base((int)SUP.C_GS, (int)SUB.C_GS_ADMIN_ITEM, 1)
            {
                int j = 0;

                fields[j++] = item;
            }
        };

        public class GS_C_ADMIN_ITEM : PKS_PACKET
        {
            public PackItem	item = new PackItem();
            
            public GS_C_ADMIN_ITEM()
                : base((int)SUP.GS_C, (int)SUB.GS_C_ADMIN_ITEM, 1)
            {
                int j = 0;

                fields[j++] = item;
            }
        };
        #endregion //C_GS_ADMIN_ITEM

        #region C_GS_ADMIN_LIFE : ADMIN_LIFE
        /// <summary>
        /// The life value goes out as one PInteger and comes back as one PInteger of the same name.
        /// </summary>
        public class C_GS_ADMIN_LIFE : PKS_PACKET
        {
            public PInteger	life = new PInteger();
            
            public C_GS_ADMIN_LIFE()
                : base((int)SUP.C_GS, (int)SUB.C_GS_ADMIN_LIFE, 1)
            {
                int j = 0;

                fields[j++] = life;
            }
        };

        public class GS_C_ADMIN_LIFE : PKS_PACKET
        {
            public PInteger	life = new PInteger();
            
            public GS_C_ADMIN_LIFE()
                : base((int)SUP.GS_C, (int)SUB.GS_C_ADMIN_LIFE, 1)
            {
                int j = 0;

                fields[j++] = life;
            }
        };
        #endregion //C_GS_ADMIN_LIFE

        #region C_GS_ADMIN_GOLD : ADMIN_GOLD
        /// <summary>
        /// Gold goes out as one PInteger and comes back as one PInteger of the same name.
        /// </summary>
        public class C_GS_ADMIN_GOLD : PKS_PACKET
        {
            public PInteger	gold = new PInteger();
            
            public C_GS_ADMIN_GOLD()
                : base((int)SUP.C_GS, (int)SUB.C_GS_ADMIN_GOLD, 1)
            {
                int j = 0;

                fields[j++] = gold;
            }
        };

        public class GS_C_ADMIN_GOLD : PKS_PACKET
        {
            public PInteger	gold = new PInteger();
            
            public GS_C_ADMIN_GOLD()
                : base((int)SUP.GS_C, (int)SUB.GS_C_ADMIN_GOLD, 1)
            {
                int j = 0;

                fields[j++] = gold;
            }
        };
        #endregion //C_GS_ADMIN_GOLD

        #region C_GS_ADMIN_CASH : ADMIN_CASH
        /// <summary>
        /// The request member is named count and the reply member cash; each is a single PInteger.
        /// </summary>
        public class C_GS_ADMIN_CASH : PKS_PACKET
        {
            public PInteger	count = new PInteger();
            
            public C_GS_ADMIN_CASH()
                : base((int)SUP.C_GS, (int)SUB.C_GS_ADMIN_CASH, 1)
            {
                int j = 0;

                fields[j++] = count;
            }
        };

        public class GS_C_ADMIN_CASH : PKS_PACKET
        {
            public PInteger	cash = new PInteger();
            
            public GS_C_ADMIN_CASH()
                : base((int)SUP.GS_C, (int)SUB.GS_C_ADMIN_CASH, 1)
            {
                int j = 0;

                fields[j++] = cash;
            }
        };
        #endregion //C_GS_ADMIN_CASH

        #region C_GS_ADMIN_RESET : ADMIN_RESET
        /// <summary>
        /// Both reset pairs, RESET and RESETALL, carry no members in either direction.
        /// </summary>
        public class C_GS_ADMIN_RESET : PKS_PACKET
        {
            public C_GS_ADMIN_RESET()
                : base((int)SUP.C_GS, (int)SUB.C_GS_ADMIN_RESET, 0)
            {
            }
        };

        public class GS_C_ADMIN_RESET : PKS_PACKET
        {
            public GS_C_ADMIN_RESET()
                : base((int)SUP.GS_C, (int)SUB.GS_C_ADMIN_RESET, 0)
            {
            }
        };
        #endregion //C_GS_ADMIN_RESET

        #region C_GS_ADMIN_RESETALL : ADMIN_RESETALL
        public class C_GS_ADMIN_RESETALL : PKS_PACKET
        {
            public C_GS_ADMIN_RESETALL()
                : base((int)SUP.C_GS, (int)SUB.C_GS_ADMIN_RESETALL, 0)
            {
            }
        };

        public class GS_C_ADMIN_RESETALL : PKS_PACKET
        {
            public GS_C_ADMIN_RESETALL()
                : base((int)SUP.GS_C, (int)SUB.GS_C_ADMIN_RESETALL, 0)
            {
            }
        };
        #endregion //C_GS_ADMIN_RESETALL

        #region C_GS_SERVER_CHECK_INFO : SERVER_CHECK_INFO
        /// <summary>
        /// Empty request. The reply gives onlyAdmin as a PInteger, then the check message as a
        /// string.
        /// </summary>
        public class C_GS_SERVER_CHECK_INFO : PKS_PACKET
        {
            public C_GS_SERVER_CHECK_INFO()
                : base((int)SUP.C_GS, (int)SUB.C_GS_SERVER_CHECK_INFO, 0)
            {
            }
        };

        public class GS_C_SERVER_CHECK_INFO : PKS_PACKET
        {
            public PInteger onlyAdmin = new PInteger();
            public PString strCheckMessage = new PString();
            
            public GS_C_SERVER_CHECK_INFO()
                : base((int)SUP.GS_C, (int)SUB.GS_C_SERVER_CHECK_INFO, 2)
            {
                int j = 0;
                fields[j++] = onlyAdmin;
                fields[j++] = strCheckMessage;
            }
        };
        #endregion //C_GS_SERVER_CHECK_INFO

        #region C_GS_OVERLAP_USER : OVERLAP_USER
        /// <summary>
        /// No members in either direction; only the codes 10017 and 10018 tell these messages apart
        /// from others.
        /// </summary>
        public class C_GS_OVERLAP_USER : PKS_PACKET
        {
            public C_GS_OVERLAP_USER()
                : base((int)SUP.C_GS, (int)SUB.C_GS_OVERLAP_USER, 0)
            {
            }
        };

        public class GS_C_OVERLAP_USER : PKS_PACKET
        {
            public GS_C_OVERLAP_USER()
                : base((int)SUP.GS_C, (int)SUB.GS_C_OVERLAP_USER, 0)
            {
            }
        };
        #endregion //C_GS_OVERLAP_USER

        #region Struct : Pack_Pvp_Info
        /// <summary>
        /// Twenty-one-member profile used in PvP user lists. It nests two lists, item of PackItem
        /// and ability of PInteger, so each entry carries full item records. All four overrides
        /// list the members in declaration order, from name to heroScore.
        /// </summary>
        public class PackPVPUser : PrimitiveType
        {
            public PString	name	= new PString();
            public PLong	uidx	= new PLong();
            public PString pattern = new PString();
            public PInteger winpp = new PInteger();
            /// <summary>
            /// country is a PByte here but a PInteger in PackFriend and GS_C_PVP_CREATE_ROOM, so a
            /// value copied between them must fit in the narrower type.
            /// </summary>
            public PByte country = new PByte();
            public PInteger isfriend = new PInteger();
            public PInteger grupidx	= new PInteger();
            public PInteger groupcount	= new PInteger();
            public PInteger curxp	= new PInteger();
            public PInteger level	= new PInteger();
            public PInteger hp		= new PInteger();
            public PString winMent	= new PString();
            public PBool isBattleInvite	= new PBool();
            public PByte avatarIdx	= new PByte();
            /// <summary>
            /// dan is a PShort in this record but a PInteger in PackPVPRecord and
            /// GS_C_PVP_GAME_RESULT.
            /// </summary>
            public PShort dan		= new PShort();
            public PInteger win		= new PInteger();
            public PArray<PackItem> item = new PArray<PackItem>();
            public PArray<PInteger>	ability	= new PArray<PInteger>(); // 어빌리티
            public PLong score = new PLong();
            public PLong younguyOfHeroScore = new PLong();
            public PLong heroScore = new PLong();

            public PackPVPUser()
            {

            }
            
            /// <summary>
            /// name comes first and heroScore last. item and ability sit between win and score, so
            /// the three PLong scores are written after both lists.
            /// </summary>
            public override void ToBytes(byte[] buff, ref int offset)
            {
                name.ToBytes(buff, ref offset);
                uidx.ToBytes(buff, ref offset);
                pattern.ToBytes(buff, ref offset);
                winpp.ToBytes(buff, ref offset);
                country.ToBytes(buff, ref offset);
                isfriend.ToBytes(buff, ref offset);
                grupidx.ToBytes(buff, ref offset);
                groupcount.ToBytes(buff, ref offset);
                curxp.ToBytes(buff, ref offset);
                level.ToBytes(buff, ref offset);
                hp.ToBytes(buff, ref offset);
                winMent.ToBytes(buff, ref offset);
                isBattleInvite.ToBytes(buff, ref offset);
                avatarIdx.ToBytes(buff, ref offset);
                dan.ToBytes(buff, ref offset);
                win.ToBytes(buff, ref offset);
                item.ToBytes(buff, ref offset);
                ability.ToBytes(buff, ref offset);
                score.ToBytes(buff, ref offset);
                younguyOfHeroScore.ToBytes(buff, ref offset);
                heroScore.ToBytes(buff, ref offset);
            }

            /// <summary>
            /// Reads in the ToBytes sequence. Because two lists come before the scores, the scores
            /// are read only after both lists have been read in full.
            /// </summary>
            public override void ToType(byte[] buff, ref int offset)
            {
                name.ToType(buff, ref offset);
                uidx.ToType(buff, ref offset);
                pattern.ToType(buff, ref offset);
                winpp.ToType(buff, ref offset);
                country.ToType(buff, ref offset);
                isfriend.ToType(buff, ref offset);
                grupidx.ToType(buff, ref offset);
                groupcount.ToType(buff, ref offset);
                curxp.ToType(buff, ref offset);
                level.ToType(buff, ref offset);
                hp.ToType(buff, ref offset);
                winMent.ToType(buff, ref offset);
                isBattleInvite.ToType(buff, ref offset);
                avatarIdx.ToType(buff, ref offset);
                dan.ToType(buff, ref offset);
                win.ToType(buff, ref offset);
                item.ToType(buff, ref offset);
                ability.ToType(buff, ref offset);
                score.ToType(buff, ref offset);
                younguyOfHeroScore.ToType(buff, ref offset);
                heroScore.ToType(buff, ref offset);
            }

            /// <summary>
            /// Covers all 21 members, including both lists, in the same order as ToBytes.
            /// </summary>
            public override int GetSize()
            {
                int size = 0;

                size += name.GetSize();
                size += uidx.GetSize();
                size += pattern.GetSize();
                size += winpp.GetSize();
                size += country.GetSize();
                size += isfriend.GetSize();
                size += grupidx.GetSize();
                size += groupcount.GetSize();
                size += curxp.GetSize();
                size += level.GetSize();
                size += hp.GetSize();
                size += winMent.GetSize();
                size += isBattleInvite.GetSize();
                size += avatarIdx.GetSize();
                size += dan.GetSize();
                size += win.GetSize();
                size += item.GetSize();
                size += ability.GetSize();
                size += score.GetSize();
                size += younguyOfHeroScore.GetSize();
                size += heroScore.GetSize();

                return size;
            }

            /// <summary>
            /// Member-by-member copy from another PackPVPUser, with the two lists copied through
            /// their own Assign. A source of another type, or null, makes other null and throws on
            /// the first access.
            /// </summary>
            public override void Assign(PrimitiveType source)
            {
                PackPVPUser other = source as PackPVPUser;

                name.Assign(other.name);
                uidx.Assign(other.uidx);
                pattern.Assign(other.pattern);
                winpp.Assign(other.winpp);
                country.Assign(other.country);
                isfriend.Assign(other.isfriend);
                grupidx.Assign(other.grupidx);
                groupcount.Assign(other.groupcount);
                curxp.Assign(other.curxp);
                level.Assign(other.level);
                hp.Assign(other.hp);
                winMent.Assign(other.winMent);
                isBattleInvite.Assign(other.isBattleInvite);
                avatarIdx.Assign(other.avatarIdx);
                dan.Assign(other.dan);
                win.Assign(other.win);
                item.Assign(other.item);
                ability.Assign(other.ability);
                score.Assign(other.score);
                younguyOfHeroScore.Assign(other.younguyOfHeroScore);
                heroScore.Assign(other.heroScore);
            }
        }

        /// <summary>
        /// Nineteen-member record listed by GS_C_PVP_RECORD. Apart from the PBools win and rainbow,
        /// the strings name and pattern, and the PLongs uidx and score, every member is a PInteger.
        /// The record holds no lists.
        /// </summary>
        public class PackPVPRecord : PrimitiveType
        {
            public PInteger	index	= new PInteger();
            public PBool win = new PBool();
            public PBool rainbow = new PBool();
            public PInteger killCount = new PInteger();
            public PInteger killCountBoss = new PInteger();
            public PInteger attackCount = new PInteger();
            public PInteger attackCountBoss = new PInteger();
            public PInteger hp = new PInteger();
            public PInteger hprecover = new PInteger();
            public PString name	= new PString();
            public PLong	uidx	= new PLong();
            public PString pattern = new PString();
            public PInteger winpp = new PInteger();
            public PInteger dan		= new PInteger();
            public PInteger rank		= new PInteger();
            public PInteger time		= new PInteger();
            public PInteger hitRainbow		= new PInteger();
            public PInteger record		= new PInteger();
            public PLong score = new PLong();

            public PackPVPRecord()
            {

            }
            
            /// <summary>
            /// Writes index through score. name and uidx come in the middle, after the combat
            /// counters, unlike PackPVPUser, where they come first.
            /// </summary>
            public override void ToBytes(byte[] buff, ref int offset)
            {
                index.ToBytes(buff, ref offset);
                win.ToBytes(buff, ref offset);
                rainbow.ToBytes(buff, ref offset);
                killCount.ToBytes(buff, ref offset);
                killCountBoss.ToBytes(buff, ref offset);
                attackCount.ToBytes(buff, ref offset);
                attackCountBoss.ToBytes(buff, ref offset);
                hp.ToBytes(buff, ref offset);
                hprecover.ToBytes(buff, ref offset);
                name.ToBytes(buff, ref offset);
                uidx.ToBytes(buff, ref offset);
                pattern.ToBytes(buff, ref offset);
                winpp.ToBytes(buff, ref offset);
                dan.ToBytes(buff, ref offset);
                rank.ToBytes(buff, ref offset);
                time.ToBytes(buff, ref offset);
                hitRainbow.ToBytes(buff, ref offset);
                record.ToBytes(buff, ref offset);
                score.ToBytes(buff, ref offset);
            }

            /// <summary>
            /// Decodes the nineteen members in the ToBytes sequence into this instance's existing
            /// member objects.
            /// </summary>
            public override void ToType(byte[] buff, ref int offset)
            {
                index.ToType(buff, ref offset);
                win.ToType(buff, ref offset);
                rainbow.ToType(buff, ref offset);
                killCount.ToType(buff, ref offset);
                killCountBoss.ToType(buff, ref offset);
                attackCount.ToType(buff, ref offset);
                attackCountBoss.ToType(buff, ref offset);
                hp.ToType(buff, ref offset);
                hprecover.ToType(buff, ref offset);
                name.ToType(buff, ref offset);
                uidx.ToType(buff, ref offset);
                pattern.ToType(buff, ref offset);
                winpp.ToType(buff, ref offset);
                dan.ToType(buff, ref offset);
                rank.ToType(buff, ref offset);
                time.ToType(buff, ref offset);
                hitRainbow.ToType(buff, ref offset);
                record.ToType(buff, ref offset);
                score.ToType(buff, ref offset);
            }

            /// <summary>
            /// Sums the same nineteen members, in the same order as ToBytes and ToType.
            /// </summary>
            public override int GetSize()
            {
                int size = 0;

                size += index.GetSize();
                size += win.GetSize();
                size += rainbow.GetSize();
                size += killCount.GetSize();
                size += killCountBoss.GetSize();
                size += attackCount.GetSize();
                size += attackCountBoss.GetSize();
                size += hp.GetSize();
                size += hprecover.GetSize();
                size += name.GetSize();
                size += uidx.GetSize();
                size += pattern.GetSize();
                size += winpp.GetSize();
                size += dan.GetSize();
                size += rank.GetSize();
                size += time.GetSize();
                size += hitRainbow.GetSize();
                size += record.GetSize();
                size += score.GetSize();

                return size;
            }

            /// <summary>
            /// Requires a PackPVPRecord as source; any other type, or null, makes other null and
            /// the first Assign throws.
            /// </summary>
            public override void Assign(PrimitiveType source)
            {
                PackPVPRecord other = source as PackPVPRecord;

                index.Assign(other.index);
                win.Assign(other.win);
                rainbow.Assign(other.rainbow);
                killCount.Assign(other.killCount);
                killCountBoss.Assign(other.killCountBoss);
                attackCount.Assign(other.attackCount);
                attackCountBoss.Assign(other.attackCountBoss);
                hp.Assign(other.hp);
                hprecover.Assign(other.hprecover);
                name.Assign(other.name);
                uidx.Assign(other.uidx);
                pattern.Assign(other.pattern);
                winpp.Assign(other.winpp);
                dan.Assign(other.dan);
                rank.Assign(other.rank);
                time.Assign(other.time);
                hitRainbow.Assign(other.hitRainbow);
                record.Assign(other.record);
                score.Assign(other.score);
            }
        }
        #endregion //Struct : Pack_Pvp_Info

        #region C_GS_PVP_READY_ENTER : PVP_READY_ENTER
        /// <summary>
        /// Empty request. The reply is a single list of PackPVPUser profiles.
        /// </summary>
        public class C_GS_PVP_READY_ENTER : PKS_PACKET
        {
            public C_GS_PVP_READY_ENTER()
                : base((int)SUP.C_GS, (int)SUB.C_GS_PVP_READY_ENTER, 0)
            {
            }
        };
        
        public class GS_C_PVP_READY_ENTER : PKS_PACKET
        {
            public PArray<PackPVPUser> pvpUserList = new PArray<PackPVPUser>();
            
            public GS_C_PVP_READY_ENTER()
                : base((int)SUP.GS_C, (int)SUB.GS_C_PVP_READY_ENTER, 1)
            {
                int j = 0;
                fields[j++] = pvpUserList;
            }
        };
        #endregion //C_GS_PVP_READY_ENTER

        #region C_GS_PVP_RECORD : PVP_RECORD
        /// <summary>
        /// Empty request. The reply is a single PArray&lt;PackPVPRecord&gt;.
        /// </summary>
        public class C_GS_PVP_RECORD : PKS_PACKET
        {
            public C_GS_PVP_RECORD()
                : base((int)SUP.C_GS, (int)SUB.C_GS_PVP_RECORD, 0)
            {
            }
        };

        public class GS_C_PVP_RECORD : PKS_PACKET
        {
            public PArray<PackPVPRecord>	list	= new PArray<PackPVPRecord>();
            
            public GS_C_PVP_RECORD()
                : base((int)SUP.GS_C, (int)SUB.GS_C_PVP_RECORD, 1)
            {
                int j = 0;

                fields[j++] = list;
            }
        };
        #endregion //C_GS_PVP_RECORD

        #region C_GS_PVP_REQ_INVITE_FRIEND : PVP_REQ_INVITE_FRIEND
        /// <summary>
        /// send is a PLong, index a PShort and msgIndex a PInteger. The response returns send and
        /// index again and adds the strings msg and nick, then enemyMsgIndex.
        /// </summary>
        public class C_GS_PVP_REQ_INVITE_FRIEND : PKS_PACKET
        {
            public PLong	send	= new PLong();
            public PShort	index	= new PShort();
            public PInteger msgIndex = new PInteger();
            
            public C_GS_PVP_REQ_INVITE_FRIEND()
                : base((int)SUP.C_GS, (int)SUB.C_GS_PVP_REQ_INVITE_FRIEND, 3)
            {
                int j = 0;

                fields[j++] = send;
                fields[j++] = index;
                fields[j++] = msgIndex;
            }
        };

        public class GS_C_PVP_REQ_INVITE_FRIEND : PKS_PACKET
        {
            public PLong	send	= new PLong();
            public PShort	index	= new PShort();
            public PString	msg		= new PString();
            public PString	nick	= new PString();
            public PInteger enemyMsgIndex = new PInteger();
            
            public GS_C_PVP_REQ_INVITE_FRIEND()
                : base((int)SUP.GS_C, (int)SUB.GS_C_PVP_REQ_INVITE_FRIEND, 5)
            {
                int j = 0;

                fields[j++] = send;
                fields[j++] = index;
                fields[j++] = msg;
                fields[j++] = nick;
                fields[j++] = enemyMsgIndex;
            }
        };
        #endregion //C_GS_PVP_REQ_INVITE_FRIEND

        #region C_GS_PVP_RES_INVITE_FRIEND : PVP_RES_INVITE_FRIEND
        /// <summary>
        /// friend_list is a list of PInteger values while matchUidx is a PLong. The response
        /// returns matchUidx with a PByte out_code.
        /// </summary>
        public class C_GS_PVP_RES_INVITE_FRIEND : PKS_PACKET
        {
            public PArray<PInteger>	friend_list		= new PArray<PInteger>();
            public PLong			matchUidx		= new PLong();
            public PShort			requestIndex	= new PShort();
            
            public C_GS_PVP_RES_INVITE_FRIEND()
                : base((int)SUP.C_GS, (int)SUB.C_GS_PVP_RES_INVITE_FRIEND, 3)
            {
                int j = 0;

                fields[j++] = friend_list;
                fields[j++] = matchUidx;
                fields[j++] = requestIndex;
            }
        };

        public class GS_C_PVP_RES_INVITE_FRIEND : PKS_PACKET
        {
            public PLong	matchUidx	= new PLong();
            public PByte	out_code	= new PByte();
            
            public GS_C_PVP_RES_INVITE_FRIEND()
                : base((int)SUP.GS_C, (int)SUB.GS_C_PVP_RES_INVITE_FRIEND, 2)
            {
                int j = 0;

                fields[j++] = matchUidx;
                fields[j++] = out_code;
            }
        };
        #endregion //C_GS_PVP_RES_INVITE_FRIEND

        #region C_GS_PVP_REG : PVP_REG
        /// <summary>
        /// list, win and send, in that order. The reply is a single PByte errCode.
        /// </summary>
        public class C_GS_PVP_REG : PKS_PACKET
        {
            public PArray<PInteger>	list	= new PArray<PInteger>();
            public PInteger			win		= new PInteger();
            public PLong			send	= new PLong();
            
            public C_GS_PVP_REG()
                : base((int)SUP.C_GS, (int)SUB.C_GS_PVP_REG, 3)
            {
                int j = 0;

                fields[j++] = list;
                fields[j++] = win;
                fields[j++] = send;
            }
        };

        public class GS_C_PVP_REG : PKS_PACKET
        {
            public PByte	errCode	= new PByte();
            
            public GS_C_PVP_REG()
                : base((int)SUP.GS_C, (int)SUB.GS_C_PVP_REG, 1)
            {
                int j = 0;

                fields[j++] = errCode;
            }
        };
        #endregion //C_GS_PVP_REG

        #region C_GS_PVP_UN_REG : PVP_UN_REG
        /// <summary>
        /// No members in either direction.
        /// </summary>
        public class C_GS_PVP_UN_REG : PKS_PACKET
        {
            public C_GS_PVP_UN_REG()
                : base((int)SUP.C_GS, (int)SUB.C_GS_PVP_UN_REG, 0)
            {
            }
        };

        public class GS_C_PVP_UN_REG : PKS_PACKET
        {
            public GS_C_PVP_UN_REG()
                : base((int)SUP.GS_C, (int)SUB.GS_C_PVP_UN_REG, 0)
            {
            }
        };
        #endregion //C_GS_PVP_UN_REG

        #region GS_C_PVP_USER_LIST : PVP_USER_LIST
        /// <summary>
        /// code as a PByte, then the PackPVPUser list, the same element type that
        /// GS_C_PVP_READY_ENTER uses.
        /// </summary>
        public class GS_C_PVP_USER_LIST : PKS_PACKET
        {
            public PByte code = new PByte();
            public PArray<PackPVPUser> pvpUserList = new PArray<PackPVPUser>();

            public GS_C_PVP_USER_LIST()
                : base((int)SUP.GS_C, (int)SUB.GS_C_PVP_USER_LIST, 2)
            {
                int j = 0;
                fields[j++] = code;
                fields[j++] = pvpUserList;
            }
        };
        #endregion //GS_C_PVP_USER_LIST

        #region GS_C_PVP_CREATE_ROOM : PVP_CREATE_ROOM
        /// <summary>
        /// Thirteen slots. country is a PInteger and isFriend a PBool, both placed after the
        /// pattern string, and items is a list of PInteger values rather than PackItem records.
        /// </summary>
        public class GS_C_PVP_CREATE_ROOM : PKS_PACKET
        {
            public PLong	uidx = new PLong();
            public PInteger	island = new PInteger();
            public PInteger	batteryComp = new PInteger();
            public PInteger	batteryType = new PInteger();
            public PInteger	rivalComp = new PInteger();
            public PString	name	= new PString();
            public PString	invite	= new PString();
            public PInteger	code	= new PInteger();
            public PArray<PInteger> items = new PArray<PInteger>();
            public PString img = new PString();
            public PString pattern = new PString();
            public PInteger country = new PInteger();
            public PBool isFriend = new PBool();

            public GS_C_PVP_CREATE_ROOM()
                : base((int)SUP.GS_C, (int)SUB.GS_C_PVP_CREATE_ROOM, 13)
            {
                int j = 0;

                fields[j++] = uidx;
                fields[j++] = island;
                fields[j++] = batteryComp;
                fields[j++] = batteryType;
                fields[j++] = rivalComp;
                fields[j++] = name;
                fields[j++] = invite;
                fields[j++] = code;
                fields[j++] = items;
                fields[j++] = img;
                fields[j++] = pattern;
                fields[j++] = country;
                fields[j++] = isFriend;
            }
        };
        #endregion //GS_C_PVP_CREATE_ROOM

        #region C_GS_PVP_GAME_RESULT : PVP_GAME_RESULT
        /// <summary>
        /// Four slots. is_end and is_forece are PBools placed between errCode and kill.
        /// </summary>
        public class C_GS_PVP_GAME_RESULT : PKS_PACKET
        {
            public PInteger	errCode = new PInteger();
            public PBool	is_end = new PBool();
            public PBool	is_forece = new PBool();
            public PInteger	kill = new PInteger();
            public C_GS_PVP_GAME_RESULT()
                : base((int)SUP.C_GS, (int)SUB.C_GS_PVP_GAME_RESULT, 4)
            {
                int j = 0;

                fields[j++] = errCode;
                fields[j++] = is_end;
                fields[j++] = is_forece;
                fields[j++] = kill;
            }
        };

        /// <summary>
        /// Twenty-nine entries, from err_code through m_iEventUserExp. Only is_win, is_end, isLevelUp,
        /// m_IsShareReward and m_IsAvoid are PBool; the rest are PInteger.
        /// </summary>
        public class GS_C_PVP_GAME_RESULT : PKS_PACKET
        {
            public PInteger err_code = new PInteger();
            public PBool is_win = new PBool();
            public PBool is_end = new PBool();
            public PInteger score = new PInteger();
            public PInteger dan = new PInteger();
            public PInteger reward_xp = new PInteger();
            public PInteger reward_gold = new PInteger();
            public PInteger reward_winpp = new PInteger();
            public PInteger reward_killcount = new PInteger();
            public PInteger level = new PInteger();
            public PInteger maxXp = new PInteger();
            public PInteger curXp = new PInteger();
            public PInteger reward_item = new PInteger();
            public PInteger battery = new PInteger();
            public PInteger itemBuildTime = new PInteger();
            public PInteger cash = new PInteger();
            public PBool isLevelUp = new PBool();
            public PInteger m_iTotalExp = new PInteger();
            public PInteger m_iTotalGold = new PInteger();
            public PInteger m_iKeyPoint = new PInteger();
            public PInteger m_iCharacterId = new PInteger();
            public PInteger m_iTotalMatchDraw = new PInteger();
            public PInteger m_iTotalMatchWin = new PInteger();
            public PInteger m_iTotalMatchLose = new PInteger();
            public PInteger m_iTotalMatchRate = new PInteger();
            public PBool m_IsShareReward = new PBool();
            public PBool m_IsAvoid = new PBool();
            public PInteger m_iEventUserGold = new PInteger();
            public PInteger m_iEventUserExp = new PInteger();
            /// <summary>
            /// Stores all 29 members in declaration order, err_code in slot 1 through
            /// m_iEventUserExp in slot 29, which is where the count in the base call comes from.
            /// </summary>
            public GS_C_PVP_GAME_RESULT()
                : base((int)SUP.GS_C, (int)SUB.GS_C_PVP_GAME_RESULT, 29)
            {
                int j = 0;

                fields[j++] = err_code;
                fields[j++] = is_win;
                fields[j++] = is_end;
                fields[j++] = score;
                fields[j++] = dan;
                fields[j++] = reward_xp;
                fields[j++] = reward_gold;
                fields[j++] = reward_winpp;
                fields[j++] = reward_killcount;
                fields[j++] = level;
                fields[j++] = maxXp;
                fields[j++] = curXp;
                fields[j++] = reward_item;
                fields[j++] = battery;
                fields[j++] = itemBuildTime;
                fields[j++] = cash;
                fields[j++] = isLevelUp;
                fields[j++] = m_iTotalExp;
                fields[j++] = m_iTotalGold;
                fields[j++] = m_iKeyPoint;
                fields[j++] = m_iCharacterId;
                fields[j++] = m_iTotalMatchDraw;
                fields[j++] = m_iTotalMatchWin;
                fields[j++] = m_iTotalMatchLose;
                fields[j++] = m_iTotalMatchRate;
                fields[j++] = m_IsShareReward;
                fields[j++] = m_IsAvoid;
                fields[j++] = m_iEventUserGold;
                fields[j++] = m_iEventUserExp;
            }
        };
        #endregion //C_GS_PVP_GAME_RESULT

        #region C_GS_TUTORIAL_REWARD : TUTORIAL_REWARD
        /// <summary>
        /// Six slots in the order tutorialReward, gold, level, curXp, maxXp, items; here items is a
        /// PInteger list.
        /// </summary>
        public class C_GS_TUTORIAL_REWARD : PKS_PACKET
        {
            public PByte tutorialReward = new PByte();
            public PInteger gold = new PInteger();
            public PInteger level = new PInteger();
            public PInteger curXp = new PInteger();
            public PInteger maxXp = new PInteger();
            public PArray<PInteger> items = new PArray<PInteger>();

            public C_GS_TUTORIAL_REWARD()
                : base((int)SUP.C_GS, (int)SUB.C_GS_TUTORIAL_REWARD, 6)
            {
                int j = 0;
                fields[j++] = tutorialReward;
                fields[j++] = gold;
                fields[j++] = level;
                fields[j++] = curXp;
                fields[j++] = maxXp;
                fields[j++] = items;
            }
        };

        /// <summary>
        /// The response's items are PackItem records, unlike the PInteger list in the request.
        /// </summary>
        public class GS_C_TUTORIAL_REWARD : PKS_PACKET
        {
            public PByte tutorialReward = new PByte();
            public PInteger gold = new PInteger();
            public PInteger level = new PInteger();
            public PInteger curXp = new PInteger();
            public PInteger maxXp = new PInteger();
            public PArray<PackItem> items = new PArray<PackItem>();


            public GS_C_TUTORIAL_REWARD()
                : base((int)SUP.GS_C, (int)SUB.GS_C_TUTORIAL_REWARD, 6)
            {
                int j = 0;
                fields[j++] = tutorialReward;
                // This response stores level into slot 2 and gold into slot 3, the reverse of both
                // its own declaration and the request's order. Both are PInteger, so the widths
                // match, but slot 2 holds level.
                fields[j++] = level;
                fields[j++] = gold;
                fields[j++] = curXp;
                fields[j++] = maxXp;
                fields[j++] = items;
            }
        };
        #endregion //C_GS_TUTORIAL_REWARD

        #region C_GS_TUTORIAL_SAVE : TUTORIAL_SAVE
        /// <summary>
        /// A single PByte step and nothing else.
        /// </summary>
        public class C_GS_TUTORIAL_SAVE : PKS_PACKET
        {
            public PByte tutorialStep = new PByte();

            public C_GS_TUTORIAL_SAVE()
                : base((int)SUP.C_GS, (int)SUB.C_GS_TUTORIAL_SAVE, 1)
            {
                int j = 0;
                fields[j++] = tutorialStep;
            }
        };
        #endregion //C_GS_TUTORIAL_SAVE

        #region C_GS_OPTION_ALARM : OPTION_ALARM
        /// <summary>
        /// One PBool, named is_alram.
        /// </summary>
        public class C_GS_OPTION_ALARM : PKS_PACKET
        {
            public PBool is_alram = new PBool();

            public C_GS_OPTION_ALARM()
                : base((int)SUP.C_GS, (int)SUB.C_GS_OPTION_ALARM, 1)
            {
                int j = 0;

                fields[j++] = is_alram;
            }
        };
        #endregion //C_GS_OPTION_ALARM

        #region C_GS_OPTION_GCMID : OPTION_GCMID
        /// <summary>
        /// Three slots: message and sender strings, then the expiry time as a PInteger.
        /// </summary>
        public class C_GS_OPTION_GCMID : PKS_PACKET
        {
            public PString GCMMessage = new PString();
            public PString GCMSender = new PString();
            public PInteger GCMExpiredTime = new PInteger();

            public C_GS_OPTION_GCMID()
                : base((int)SUP.C_GS, (int)SUB.C_GS_OPTION_GCMID, 3)
            {
                int j = 0;

                fields[j++] = GCMMessage;
                fields[j++] = GCMSender;
                fields[j++] = GCMExpiredTime;
            }
        };
        #endregion //C_GS_OPTION_GCMID

        #region C_GS_OPTION_APNID : OPTION_APNID
        /// <summary>
        /// Like GCMID without the sender: a message string, then the expiry as a PInteger.
        /// </summary>
        public class C_GS_OPTION_APNID : PKS_PACKET
        {
            public PString APMessage = new PString();
            public PInteger APExpiredTime = new PInteger();

            public C_GS_OPTION_APNID()
                : base((int)SUP.C_GS, (int)SUB.C_GS_OPTION_APNID, 2)
            {
                int j = 0;

                fields[j++] = APMessage;
                fields[j++] = APExpiredTime;
            }
        };
        #endregion //C_GS_OPTION_APNID

        #region C_GS_OPTION_BATTLE_INVITE : OPTION_BATTLE_INVITE
        /// <summary>
        /// One PBool, isNotify.
        /// </summary>
        public class C_GS_OPTION_BATTLE_INVITE : PKS_PACKET
        {
            public PBool isNotify = new PBool();

            public C_GS_OPTION_BATTLE_INVITE()
                : base((int)SUP.C_GS, (int)SUB.C_GS_OPTION_BATTLE_INVITE, 1)
            {
                int j = 0;
                fields[j++] = isNotify;
            }
        };
        #endregion //C_GS_OPTION_BATTLE_INVITE

        #region C_GS_OPTION_PVP_WIN_MENT : OPTION_PVP_WIN_MENT
        /// <summary>
        /// One string, winMent, the same member PackPVPUser carries.
        /// </summary>
        public class C_GS_OPTION_PVP_WIN_MENT : PKS_PACKET
        {
            public PString winMent = new PString();

            public C_GS_OPTION_PVP_WIN_MENT()
                : base((int)SUP.C_GS, (int)SUB.C_GS_OPTION_PVP_WIN_MENT, 1)
            {
                int j = 0;
                fields[j++] = winMent;
            }
        };
        #endregion //C_GS_OPTION_PVP_WIN_MENT

        #region C_GS_OPTION_REVIEW : OPTION_REVIEW
        /// <summary>
        /// The request holds one PBool. The reply of the same name has no members, while
        /// GS_C_OPTION_REVIEW_CONFORM carries a PInteger isReview.
        /// </summary>
        public class C_GS_OPTION_REVIEW : PKS_PACKET
        {
            public PBool isReview = new PBool();

            public C_GS_OPTION_REVIEW()
                : base((int)SUP.C_GS, (int)SUB.C_GS_OPTION_REVIEW, 1)
            {
                int j = 0;
                fields[j++] = isReview;
            }
        };

        public class GS_C_OPTION_REVIEW : PKS_PACKET
        {
            public GS_C_OPTION_REVIEW()
                : base((int)SUP.GS_C, (int)SUB.GS_C_OPTION_REVIEW, 0)
            {
            }
        };
        #endregion //C_GS_OPTION_REVIEW

		#region GS_C_OPTION_REVIEW_CONFORM : GS_C_OPTION_REVIEW_CONFORM
		/// <summary>
		/// isReview is a PInteger here, not the PBool the request uses, so it can hold more than
		/// two values.
		/// </summary>
		public class GS_C_OPTION_REVIEW_CONFORM : PKS_PACKET
		{
			public PInteger isReview = new PInteger();

			public GS_C_OPTION_REVIEW_CONFORM()
				: base((int)SUP.GS_C, (int)SUB.GS_C_OPTION_REVIEW_CONFORM, 1)
			{
				int j = 0;
				fields[j++] = isReview;
			}
		};
		#endregion //GS_C_OPTION_REVIEW_CONFORM

		#region GS_C_GET_ITEM_MESSAGE : GS_C_GET_ITEM_MESSAGE
		/// <summary>
		/// Empty request. The reply puts a PInteger state between two strings, ment and userNick.
		/// </summary>
		public class C_GS_GET_ITEM_MESSAGE : PKS_PACKET
		{
			public C_GS_GET_ITEM_MESSAGE()
				: base((int)SUP.C_GS, (int)SUB.C_GS_GET_ITEM_MESSAGE, 0)
			{
			}
		};
		
		public class GS_C_GET_ITEM_MESSAGE : PKS_PACKET
		{
			public PString ment = new PString();
			public PInteger state = new PInteger();
			public PString userNick = new PString();

			public GS_C_GET_ITEM_MESSAGE()
				: base((int)SUP.GS_C, (int)SUB.GS_C_GET_ITEM_MESSAGE, 3)
			{
				int j = 0;
				fields[j++] = ment;
				fields[j++] = state;
				fields[j++] = userNick;
			}
		};
		#endregion //GS_C_GET_ITEM_MESSAGE

		#region C_GS_DAILY_CHECK : DAILY_CHECK
        /// <summary>
        /// Empty request. The six-slot reply mixes widths: result and event_type are PBool, daySeq,
        /// monthSeq and status are PByte, and serverTime is a PLong.
        /// </summary>
        public class C_GS_DAILY_CHECK : PKS_PACKET
        {
            public C_GS_DAILY_CHECK()
                : base((int)SUP.C_GS, (int)SUB.C_GS_DAILY_CHECK, 0)
            {
            }
        };

        public class GS_C_DAILY_CHECK : PKS_PACKET
        {
            public PBool result = new PBool();
            public PByte daySeq = new PByte();
            public PByte monthSeq = new PByte();
            public PByte status = new PByte();
            public PBool event_type = new PBool();
            /// <summary>
            /// serverTime is a PLong here, while GS_C_RES_LOGIN sends a member of the same name as
            /// a string.
            /// </summary>
            public PLong serverTime = new PLong();

            public GS_C_DAILY_CHECK()
                : base((int)SUP.GS_C, (int)SUB.GS_C_DAILY_CHECK, 6)
            {
                int j = 0;
                fields[j++] = result;
                fields[j++] = daySeq;
                fields[j++] = monthSeq;
                fields[j++] = status;
                fields[j++] = event_type;
                fields[j++] = serverTime;
            }
        };
        #endregion //C_GS_DAILY_CHECK

        #region C_GS_MAIL_LIST : MAIL_LIST
        /// <summary>
        /// Composite element with 26 members. param is an array in the middle, message is a string,
        /// and type is a PShort. All four methods keep this order.
        /// </summary>
        public class PackMail : PrimitiveType
        {
            public PLong		fromIdx		= new PLong();
            public PLong		toIdx		= new PLong();
            public PLong		mailIdx     = new PLong();
            public PBool		read		= new PBool();
            public PByte		kind		= new PByte();
            public PInteger		readTime	= new PInteger();
            public PInteger		saveTime	= new PInteger();
            public PInteger		moneyType	= new PInteger();
            public PInteger		moneyKind	= new PInteger();
            /// <summary>
            /// param is the first of two lists. m_arrSocketID near the end is the second, and both
            /// hold PInteger values.
            /// </summary>
            public PArray<PInteger>		param		= new PArray<PInteger>();
            public PInteger		itemKind	= new PInteger();
            public PInteger		itemIdx		= new PInteger();
            public PString		message		= new PString();
            public PShort		type		= new PShort();
            public PBool		sent = new PBool();
            public PInteger		m_nTitle = new PInteger();
            public PBool		m_btIsRespect = new PBool();
            public PByte		m_btContentType = new PByte();
            public PInteger		m_nContentIndex = new PInteger();
            public PInteger		m_nDescIndex = new PInteger();
            public PInteger		m_nEnhance = new PInteger();
            public PInteger		m_nMailSlotIndex = new PInteger();
            public PInteger		m_NVoucher = new PInteger();
            public PInteger		m_nContentCount = new PInteger();
            public PArray<PInteger>		m_arrSocketID = new PArray<PInteger>();
            public PInteger		m_nExpireRemainMinute = new PInteger();

            public PackMail()
            {
            }
            
            /// <summary>
            /// Writes the 26 members from fromIdx to m_nExpireRemainMinute. ToType, GetSize and
            /// Assign list them in the same sequence, so a new member must go into all four at the
            /// same position.
            /// </summary>
            public override void ToBytes(byte[] buff, ref int offset)
            {
                fromIdx.ToBytes(buff, ref offset);
                toIdx.ToBytes(buff, ref offset);
                mailIdx.ToBytes(buff, ref offset);
                read.ToBytes(buff, ref offset);
                kind.ToBytes(buff, ref offset);
                readTime.ToBytes(buff, ref offset);
                saveTime.ToBytes(buff, ref offset);
                moneyType.ToBytes(buff, ref offset);
                moneyKind.ToBytes(buff, ref offset);
                param.ToBytes(buff, ref offset);
                itemKind.ToBytes(buff, ref offset);
                itemIdx.ToBytes(buff, ref offset);
                message.ToBytes(buff, ref offset);
                type.ToBytes(buff, ref offset);
                sent.ToBytes(buff, ref offset);
                m_nTitle.ToBytes(buff, ref offset);
                m_btIsRespect.ToBytes(buff, ref offset);
                m_btContentType.ToBytes(buff, ref offset);
                m_nContentIndex.ToBytes(buff, ref offset);
                m_nDescIndex.ToBytes(buff, ref offset);
                m_nEnhance.ToBytes(buff, ref offset);
                m_nMailSlotIndex.ToBytes(buff, ref offset);
                m_NVoucher.ToBytes(buff, ref offset);
                m_nContentCount.ToBytes(buff, ref offset);
                m_arrSocketID.ToBytes(buff, ref offset);
                m_nExpireRemainMinute.ToBytes(buff, ref offset);
            }

            /// <summary>
            /// Decodes into this instance's existing member objects in the ToBytes sequence, so
            /// each call overwrites the previous values.
            /// </summary>
            public override void ToType(byte[] buff, ref int offset)
            {
                fromIdx.ToType(buff, ref offset);
                toIdx.ToType(buff, ref offset);
                mailIdx.ToType(buff, ref offset);
                read.ToType(buff, ref offset);
                kind.ToType(buff, ref offset);
                readTime.ToType(buff, ref offset);
                saveTime.ToType(buff, ref offset);
                moneyType.ToType(buff, ref offset);
                moneyKind.ToType(buff, ref offset);
                param.ToType(buff, ref offset);
                itemKind.ToType(buff, ref offset);
                itemIdx.ToType(buff, ref offset);
                message.ToType(buff, ref offset);
                type.ToType(buff, ref offset);
                sent.ToType(buff, ref offset);
                m_nTitle.ToType(buff, ref offset);
                m_btIsRespect.ToType(buff, ref offset);
                m_btContentType.ToType(buff, ref offset);
                m_nContentIndex.ToType(buff, ref offset);
                m_nDescIndex.ToType(buff, ref offset);
                m_nEnhance.ToType(buff, ref offset);
                m_nMailSlotIndex.ToType(buff, ref offset);
                m_NVoucher.ToType(buff, ref offset);
                m_nContentCount.ToType(buff, ref offset);
                m_arrSocketID.ToType(buff, ref offset);
                m_nExpireRemainMinute.ToType(buff, ref offset);
            }

            /// <summary>
            /// Covers all 26 members, both lists and the message string included.
            /// </summary>
            public override int GetSize()
            {
                int size = 0;

                size += fromIdx.GetSize();
                size += toIdx.GetSize();
                size += mailIdx.GetSize();
                size += read.GetSize();
                size += kind.GetSize();
                size += readTime.GetSize();
                size += saveTime.GetSize();
                size += moneyType.GetSize();
                size += moneyKind.GetSize();
                size += param.GetSize();
                size += itemKind.GetSize();
                size += itemIdx.GetSize();
                size += message.GetSize();
                size += type.GetSize();
                size += sent.GetSize();
                size += m_nTitle.GetSize();
                size += m_btIsRespect.GetSize();
                size += m_btContentType.GetSize();
                size += m_nContentIndex.GetSize();
                size += m_nDescIndex.GetSize();
                size += m_nEnhance.GetSize();
                size += m_nMailSlotIndex.GetSize();
                size += m_NVoucher.GetSize();
                size += m_nContentCount.GetSize();
                size += m_arrSocketID.GetSize();
                size += m_nExpireRemainMinute.GetSize();

                return size;
            }

            /// <summary>
            /// Copies all 26 members from another PackMail.
            /// </summary>
            public override void Assign(PrimitiveType source)
            {
                PackMail other = source as PackMail;

                fromIdx.Assign(other.fromIdx);
                toIdx.Assign(other.toIdx);
                mailIdx.Assign(other.mailIdx);
                read.Assign(other.read);
                kind.Assign(other.kind);
                readTime.Assign(other.readTime);
                saveTime.Assign(other.saveTime);
                moneyType.Assign(other.moneyType);
                moneyKind.Assign(other.moneyKind);
                param.Assign(other.param);
                itemKind.Assign(other.itemKind);
                itemIdx.Assign(other.itemIdx);
                message.Assign(other.message);
                type.Assign(other.type);
                sent.Assign(other.sent);
                m_nTitle.Assign(other.m_nTitle);
                m_btIsRespect.Assign(other.m_btIsRespect);
                m_btContentType.Assign(other.m_btContentType);
                m_nContentIndex.Assign(other.m_nContentIndex);
                m_nDescIndex.Assign(other.m_nDescIndex);
                m_nEnhance.Assign(other.m_nEnhance);
                m_nMailSlotIndex.Assign(other.m_nMailSlotIndex);
                m_NVoucher.Assign(other.m_NVoucher);
                m_nContentCount.Assign(other.m_nContentCount);
                m_arrSocketID.Assign(other.m_arrSocketID);
                m_nExpireRemainMinute.Assign(other.m_nExpireRemainMinute);
            }
        }

        /// <summary>
        /// Empty request. The reply holds one list of PackMail records.
        /// </summary>
        public class C_GS_MAIL_LIST : PKS_PACKET
        {
            public C_GS_MAIL_LIST()
                : base((int)SUP.C_GS, (int)SUB.C_GS_MAIL_LIST, 0)
            {
            }
        };

        public class GS_C_MAIL_LIST : PKS_PACKET
        {
            public PArray<PackMail> mailList = new PArray<PackMail>();

            public GS_C_MAIL_LIST()
                : base((int)SUP.GS_C, (int)SUB.GS_C_MAIL_LIST, 1)
            {
                int j = 0;

                fields[j++] = mailList;
            }
        };
        #endregion //C_GS_MAIL_LIST

        #region C_GS_MAIL_CHECK : MAIL_CHECK
        public class C_GS_MAIL_CHECK : PKS_PACKET
        {
            public C_GS_MAIL_CHECK()
                : base((int)SUP.C_GS, (int)SUB.C_GS_MAIL_CHECK, 0)
            {
            }
        };

        public class GS_C_MAIL_CHECK : PKS_PACKET
        {
            public GS_C_MAIL_CHECK()
                : base((int)SUP.GS_C, (int)SUB.GS_C_MAIL_CHECK, 0)
            {
            }
        };
        #endregion //C_GS_MAIL_CHECK

        #region C_GS_MAIL_ITEM : MAIL_ITEM
        /// <summary>
        /// mail_index is a PLong and isCancel a PByte rather than a PBool.
        /// </summary>
        public class C_GS_MAIL_ITEM : PKS_PACKET
        {
            public PLong mail_index = new PLong();
            public PByte isCancel = new PByte();
            
            public C_GS_MAIL_ITEM()
                : base((int)SUP.C_GS, (int)SUB.C_GS_MAIL_ITEM, 2)
            {
                int j = 0;

                fields[j++] = mail_index;
                fields[j++] = isCancel;
            }
        };

        /// <summary>
        /// Seven slots: a PLong list of mail indices first, then five PIntegers, then a PackItem
        /// list.
        /// </summary>
        public class GS_C_MAIL_ITEM : PKS_PACKET
        {
            public PArray<PLong>	mail_indexList = new PArray<PLong>();
            public PInteger			errCode = new PInteger();
            public PInteger			level = new PInteger();
            public PInteger			ex = new PInteger();
            public PInteger			curXp = new PInteger();
            public PInteger			maxXp = new PInteger();
            public PArray<PackItem>	item_list = new PArray<PackItem>();
            
            public GS_C_MAIL_ITEM()
                : base((int)SUP.GS_C, (int)SUB.GS_C_MAIL_ITEM, 7)
            {
                int j = 0;
                fields[j++] = mail_indexList;
                fields[j++] = errCode;
                fields[j++] = level;
                fields[j++] = ex;
                fields[j++] = curXp;
                fields[j++] = maxXp;
                fields[j++] = item_list;
            }
        };
        #endregion //C_GS_MAIL_ITEM

        #region C_GS_NICKNAME : NICKNAME
        /// <summary>
        /// One string. The reply gives isExist as a PBool, then errCode as a PByte.
        /// </summary>
        public class C_GS_NICKNAME : PKS_PACKET
        {
            public PString		nick	= new PString();

            public C_GS_NICKNAME()
                : base((int)SUP.C_GS, (int)SUB.C_GS_NICKNAME, 1)
            {
                int j = 0;

                fields[j++] = nick;
            }
        };

        public class GS_C_NICKNAME : PKS_PACKET
        {
            public PBool		isExist		= new PBool();
            public PByte		errCode	= new PByte();
            
            public GS_C_NICKNAME()
                : base((int)SUP.GS_C, (int)SUB.GS_C_NICKNAME, 2)
            {
                int j = 0;

                fields[j++] = isExist;
                fields[j++] = errCode;
            }
        };
        #endregion //C_GS_NICKNAME

        #region C_GS_CLEAR_MAP_LIST : CLEAR_MAP_LIST
        /// <summary>
        /// Empty request. The reply lists PackClearMap records, the same type that GS_C_GAME_RESULT
        /// embeds once.
        /// </summary>
        public class C_GS_CLEAR_MAP_LIST : PKS_PACKET
        {
            public C_GS_CLEAR_MAP_LIST()
                : base((int)SUP.C_GS, (int)SUB.C_GS_CLEAR_MAP_LIST, 0)
            {
            }
        };

        public class GS_C_CLEAR_MAP_LIST : PKS_PACKET
        {
            public PArray<PackClearMap>		clear_map_list = new PArray<PackClearMap>();

            public GS_C_CLEAR_MAP_LIST()
                : base((int)SUP.GS_C, (int)SUB.GS_C_CLEAR_MAP_LIST, 1)
            {
                int j = 0;

                fields[j++] = clear_map_list;
            }
        };
        #endregion //C_GS_CLEAR_MAP_LIST

        #region C_GS_FLAG_EGG : FLAG_EGG
        public class C_GS_FLAG_EGG : PKS_PACKET
        {
            public C_GS_FLAG_EGG()
                : base((int)SUP.C_GS, (int)SUB.C_GS_FLAG_EGG, 0)
            {
            }
        };
        #endregion //C_GS_FLAG_EGG

        #region C_GS_TYPE_ITEM : TYPE_ITEM
        /// <summary>
        /// kind is a PByte. The reply puts a PackItem list first, then a PByte type, then a PByte
        /// list named bitNum.
        /// </summary>
        public class C_GS_TYPE_ITEM : PKS_PACKET
        {
            public PByte		kind = new PByte();

            public C_GS_TYPE_ITEM()
                : base((int)SUP.C_GS, (int)SUB.C_GS_TYPE_ITEM, 1)
            {
                int j = 0;

                fields[j++] = kind;
            }
        };

        public class GS_C_TYPE_ITEM : PKS_PACKET
        {
            public PArray<PackItem>		itemList	= new PArray<PackItem>();
            public PByte				type		= new PByte();
            public PArray<PByte>		bitNum = new PArray<PByte>();
            

            public GS_C_TYPE_ITEM()
                : base((int)SUP.GS_C, (int)SUB.GS_C_TYPE_ITEM, 3)
            {
                int j = 0;

                fields[j++] = itemList;
                fields[j++] = type;
                fields[j++] = bitNum;
            }
        };
        #endregion //C_GS_TYPE_ITEM

        #region C_GS_DIS_ACCOUNT_REGIST : DIS_ACCOUNT_REGIST
        /// <summary>
        /// Neither the registration request nor its reply carries members.
        /// </summary>
        public class C_GS_DIS_ACCOUNT_REGIST : PKS_PACKET
        {
            public C_GS_DIS_ACCOUNT_REGIST()
                : base((int)SUP.C_GS, (int)SUB.C_GS_DIS_ACCOUNT_REGIST, 0)
            {
            }
        };

        public class GS_C_DIS_ACCOUNT_REGIST : PKS_PACKET
        {
            public GS_C_DIS_ACCOUNT_REGIST()
                : base((int)SUP.GS_C, (int)SUB.GS_C_DIS_ACCOUNT_REGIST, 0)
            {
            }
        };
        #endregion //C_GS_DIS_ACCOUNT_REGIST

        #region C_GS_DIS_ACCOUNT_CANCEL : DIS_ACCOUNT_CANCEL
        /// <summary>
        /// The cancel request sends one PBool, bConfrim, and gets back one PBool named code.
        /// </summary>
        public class C_GS_DIS_ACCOUNT_CANCEL : PKS_PACKET
        {
            public PBool		bConfrim	= new PBool();

            public C_GS_DIS_ACCOUNT_CANCEL()
                : base((int)SUP.C_GS, (int)SUB.C_GS_DIS_ACCOUNT_CANCEL, 1)
            {
                int j = 0;

                fields[j++] = bConfrim;
            }
        };

        public class GS_C_DIS_ACCOUNT_CANCEL : PKS_PACKET
        {
            public PBool		code = new PBool();
            
            public GS_C_DIS_ACCOUNT_CANCEL()
                : base((int)SUP.GS_C, (int)SUB.GS_C_DIS_ACCOUNT_CANCEL, 1)
            {
                int j = 0;

                fields[j++] = code;
            }
        };
        #endregion //C_GS_DIS_ACCOUNT_CANCEL

        #region PackFriend : PackFriend
        /// <summary>
        /// Seven-member record used by the friend list, recommendation and invite list replies.
        /// index is a PLong, time a PDateTime and follower a PBool; country here is a PInteger. All
        /// four overrides follow the declaration order.
        /// </summary>
        public class PackFriend : PrimitiveType
        {
            public PLong	index	= new PLong();
            public PString	nick	= new PString();
            public PInteger level	= new PInteger();
            public PDateTime time	= new PDateTime();
            public PString	msg		= new PString();
            public PBool	follower		= new PBool();
            public PInteger country	= new PInteger();

            public PackFriend()
            {
            }
            
            /// <summary>
            /// Writes index through country. The two strings, nick and msg, are separated by level
            /// and time.
            /// </summary>
            public override void ToBytes(byte[] buff, ref int offset)
            {
                index.ToBytes(buff, ref offset);
                nick.ToBytes(buff, ref offset);
                level.ToBytes(buff, ref offset);
                time.ToBytes(buff, ref offset);
                msg.ToBytes(buff, ref offset);
                follower.ToBytes(buff, ref offset);
                country.ToBytes(buff, ref offset);
            }

            /// <summary>
            /// Reads the seven members back in the ToBytes order into the existing member objects.
            /// </summary>
            public override void ToType(byte[] buff, ref int offset)
            {
                index.ToType(buff, ref offset);
                nick.ToType(buff, ref offset);
                level.ToType(buff, ref offset);
                time.ToType(buff, ref offset);
                msg.ToType(buff, ref offset);
                follower.ToType(buff, ref offset);
                country.ToType(buff, ref offset);
            }

            /// <summary>
            /// Sums the same seven members as ToBytes.
            /// </summary>
            public override int GetSize()
            {
                int size = 0;

                size += index.GetSize();
                size += nick.GetSize();
                size += level.GetSize();
                size += time.GetSize();
                size += msg.GetSize();
                size += follower.GetSize();
                size += country.GetSize();

                return size;
            }

            /// <summary>
            /// source must be a PackFriend; any other type, or null, leaves other null and the
            /// first Assign throws.
            /// </summary>
            public override void Assign(PrimitiveType source)
            {
                PackFriend other = source as PackFriend;

                index.Assign(other.index);
                nick.Assign(other.nick);
                level.Assign(other.level);
                time.Assign(other.time);
                msg.Assign(other.msg);
                follower.Assign(other.follower);
                country.Assign(other.country);
            }
        }
        #endregion //PackFriend

        #region C_GS_FRIEND_LIST : FRIEND_LIST
        /// <summary>
        /// The three friend list requests carry nothing, and each reply is one
        /// PArray&lt;PackFriend&gt;.
        /// </summary>
        public class C_GS_FRIEND_LIST : PKS_PACKET
        {
            public C_GS_FRIEND_LIST()
                : base((int)SUP.C_GS, (int)SUB.C_GS_FRIEND_LIST, 0)
            {
            }
        };

        public class GS_C_FRIEND_LIST : PKS_PACKET
        {
            public PArray<PackFriend> friend_list = new PArray<PackFriend>();
            
            public GS_C_FRIEND_LIST()
                : base((int)SUP.GS_C, (int)SUB.GS_C_FRIEND_LIST, 1)
            {
                int j = 0;
                fields[j++] = friend_list;
            }
        };
        #endregion //C_GS_FRIEND_LIST

        #region C_GS_FRIEND_RECOMMEND : FRIEND_RECOMMEND
        public class C_GS_FRIEND_RECOMMEND : PKS_PACKET
        {
            public C_GS_FRIEND_RECOMMEND()
                : base((int)SUP.C_GS, (int)SUB.C_GS_FRIEND_RECOMMEND, 0)
            {
            }
        };

        public class GS_C_FRIEND_RECOMMEND : PKS_PACKET
        {
            public PArray<PackFriend> recommend_list = new PArray<PackFriend>();
            
            public GS_C_FRIEND_RECOMMEND()
                : base((int)SUP.GS_C, (int)SUB.GS_C_FRIEND_RECOMMEND, 1)
            {
                int j = 0;
                fields[j++] = recommend_list;
            }
        };
        #endregion //C_GS_FRIEND_RECOMMEND

        #region C_GS_FRIEND_INVITE_LIST : FRIEND_INVITE_LIST
        public class C_GS_FRIEND_INVITE_LIST : PKS_PACKET
        {
            public C_GS_FRIEND_INVITE_LIST()
                : base((int)SUP.C_GS, (int)SUB.C_GS_FRIEND_INVITE_LIST, 0)
            {
            }
        };

        public class GS_C_FRIEND_INVITE_LIST : PKS_PACKET
        {
            public PArray<PackFriend> invite_list = new PArray<PackFriend>();
            
            public GS_C_FRIEND_INVITE_LIST()
                : base((int)SUP.GS_C, (int)SUB.GS_C_FRIEND_INVITE_LIST, 1)
            {
                int j = 0;
                fields[j++] = invite_list;
            }
        };
        #endregion //C_GS_FRIEND_INVITE_LIST

        #region C_GS_FRIEND_GIFT : FRIEND_GIFT
        /// <summary>
        /// The target is a PLong uidx. The reply returns uidx and adds a PInteger success.
        /// </summary>
        public class C_GS_FRIEND_GIFT : PKS_PACKET
        {
            public PLong		uidx	= new PLong();

            public C_GS_FRIEND_GIFT()
                : base((int)SUP.C_GS, (int)SUB.C_GS_FRIEND_GIFT, 1)
            {
                int j = 0;

                fields[j++] = uidx;
            }
        };

        public class GS_C_FRIEND_GIFT : PKS_PACKET
        {
            public PLong		uidx	= new PLong();
            public PInteger		success	= new PInteger();
            
            public GS_C_FRIEND_GIFT()
                : base((int)SUP.GS_C, (int)SUB.GS_C_FRIEND_GIFT, 2)
            {
                int j = 0;

                fields[j++] = uidx;
                fields[j++] = success;
            }
        };
        #endregion //C_GS_FRIEND_GIFT

        #region C_GS_FRIEND_REMOVE : FRIEND_REMOVE
        /// <summary>
        /// Only uidx, returned unchanged in the reply.
        /// </summary>
        public class C_GS_FRIEND_REMOVE : PKS_PACKET
        {
            public PLong		uidx	= new PLong();

            public C_GS_FRIEND_REMOVE()
                : base((int)SUP.C_GS, (int)SUB.C_GS_FRIEND_REMOVE, 1)
            {
                int j = 0;

                fields[j++] = uidx;
            }
        };

        public class GS_C_FRIEND_REMOVE : PKS_PACKET
        {
            public PLong		uidx	= new PLong();
            
            public GS_C_FRIEND_REMOVE()
                : base((int)SUP.GS_C, (int)SUB.GS_C_FRIEND_REMOVE, 1)
            {
                int j = 0;

                fields[j++] = uidx;
            }
        };
        #endregion //C_GS_FRIEND_REMOVE

        #region C_GS_FRIEND_INVITE : FRIEND_INVITE
        /// <summary>
        /// Uses index, a PLong, rather than uidx; the reply returns it.
        /// </summary>
        public class C_GS_FRIEND_INVITE : PKS_PACKET
        {
            public PLong			index	= new PLong();

            public C_GS_FRIEND_INVITE()
                : base((int)SUP.C_GS, (int)SUB.C_GS_FRIEND_INVITE, 1)
            {
                int j = 0;

                fields[j++] = index;
            }
        };

        public class GS_C_FRIEND_INVITE : PKS_PACKET
        {
            public PLong		index	= new PLong();
            
            public GS_C_FRIEND_INVITE()
                : base((int)SUP.GS_C, (int)SUB.GS_C_FRIEND_INVITE, 1)
            {
                int j = 0;

                fields[j++] = index;
            }
        };
        #endregion //C_GS_FRIEND_INVITE

        #region C_GS_FRIEND_INVITE_REQUEST : FRIEND_INVITE_REQUEST
        /// <summary>
        /// index plus a PBool bConfirm. The reply returns only index.
        /// </summary>
        public class C_GS_FRIEND_INVITE_REQUEST : PKS_PACKET
        {
            public PLong		index	= new PLong();
            public PBool		bConfirm	= new PBool();

            public C_GS_FRIEND_INVITE_REQUEST()
                : base((int)SUP.C_GS, (int)SUB.C_GS_FRIEND_INVITE_REQUEST, 2)
            {
                int j = 0;

                fields[j++] = index;
                fields[j++] = bConfirm;
            }
        };

        public class GS_C_FRIEND_INVITE_REQUEST : PKS_PACKET
        {
            public PLong		index	= new PLong();
            
            public GS_C_FRIEND_INVITE_REQUEST()
                : base((int)SUP.GS_C, (int)SUB.GS_C_FRIEND_INVITE_REQUEST, 1)
            {
                int j = 0;

                fields[j++] = index;
            }
        };
        #endregion //C_GS_FRIEND_INVITE_REQUEST

        #region C_GS_FRIEND_INVITE_CANCEL : FRIEND_INVITE_CANCEL
        public class C_GS_FRIEND_INVITE_CANCEL : PKS_PACKET
        {
            public PLong		index	= new PLong();

            public C_GS_FRIEND_INVITE_CANCEL()
                : base((int)SUP.C_GS, (int)SUB.C_GS_FRIEND_INVITE_CANCEL, 1)
            {
                int j = 0;

                fields[j++] = index;
            }
        };

        public class GS_C_FRIEND_INVITE_CANCEL : PKS_PACKET
        {
            public PLong		index	= new PLong();
            
            public GS_C_FRIEND_INVITE_CANCEL()
                : base((int)SUP.GS_C, (int)SUB.GS_C_FRIEND_INVITE_CANCEL, 1)
            {
                int j = 0;

                fields[j++] = index;
            }
        };
        #endregion //C_GS_FRIEND_INVITE_CANCEL

        #region C_GS_FRIEND_SET : FRIEND_SET
        /// <summary>
        /// msg goes out, and the reply carries a string member with the same name.
        /// </summary>
        public class C_GS_FRIEND_SET : PKS_PACKET
        {
            public PString		msg	= new PString();

            public C_GS_FRIEND_SET()
                : base((int)SUP.C_GS, (int)SUB.C_GS_FRIEND_SET, 1)
            {
                int j = 0;

                fields[j++] = msg;
            }
        };

        public class GS_C_FRIEND_SET : PKS_PACKET
        {
            public PString		msg	= new PString();
            
            public GS_C_FRIEND_SET()
                : base((int)SUP.GS_C, (int)SUB.GS_C_FRIEND_SET, 1)
            {
                int j = 0;

                fields[j++] = msg;
            }
        };
        #endregion //C_GS_FRIEND_SET

        #region C_GS_FRIEND_VIEW : FRIEND_VIEW
        /// <summary>
        /// The request names a user by uidx. The six-slot reply returns that uidx, a PackItem list,
        /// a PByte code and three PLong PvP counters.
        /// </summary>
        public class C_GS_FRIEND_VIEW : PKS_PACKET
        {
            public PLong		uidx	= new PLong();

            public C_GS_FRIEND_VIEW()
                : base((int)SUP.C_GS, (int)SUB.C_GS_FRIEND_VIEW, 1)
            {
                int j = 0;

                fields[j++] = uidx;
            }
        };

        public class GS_C_FRIEND_VIEW : PKS_PACKET
        {
            public PLong	uidx	= new PLong();
            public PArray<PackItem>	items	= new PArray<PackItem>();
            public PByte	code	= new PByte();
            public PLong	pvp_count = new PLong();
            public PLong	pvp_win		= new PLong();
            public PLong	pvp_die		= new PLong();
            
            public GS_C_FRIEND_VIEW()
                : base((int)SUP.GS_C, (int)SUB.GS_C_FRIEND_VIEW, 6)
            {
                int j = 0;
                fields[j++] = uidx;
                fields[j++] = items;
                fields[j++] = code;
                fields[j++] = pvp_count;
                fields[j++] = pvp_win;
                fields[j++] = pvp_die;
            }
        };
        #endregion //C_GS_FRIEND_VIEW
		
        #region C_GS_KAKAO_INVITE_LIST : KAKAO_INVITE_LIST
        /// <summary>
        /// Empty request. The reply lists uuid strings, followed by a PInteger count.
        /// </summary>
        public class C_GS_KAKAO_INVITE_LIST : PKS_PACKET
        {
            public C_GS_KAKAO_INVITE_LIST()
                : base((int)SUP.C_GS, (int)SUB.C_GS_KAKAO_INVITE_LIST, 0)
            {
            }
        };

        public class GS_C_KAKAO_INVITE_LIST : PKS_PACKET
        {
            public PArray<PString> uuid_list = new PArray<PString>();
            public PInteger count = new PInteger();
            
            public GS_C_KAKAO_INVITE_LIST()
                : base((int)SUP.GS_C, (int)SUB.GS_C_KAKAO_INVITE_LIST, 2)
            {
                int j = 0;
                fields[j++] = uuid_list;
                fields[j++] = count;
            }
        };
        #endregion //C_GS_KAKAO_INVITE_LIST

        #region C_GS_KAKAO_INVITE : KAKAO_INVITE
        /// <summary>
        /// One uuid string. The reply has no members.
        /// </summary>
        public class C_GS_KAKAO_INVITE : PKS_PACKET
        {
            public PString uuid = new PString();

            public C_GS_KAKAO_INVITE()
                : base((int)SUP.C_GS, (int)SUB.C_GS_KAKAO_INVITE, 1)
            {
                int j = 0;
                fields[j++] = uuid;
            }
        };

        public class GS_C_KAKAO_INVITE : PKS_PACKET
        {
            public GS_C_KAKAO_INVITE()
                : base((int)SUP.GS_C, (int)SUB.GS_C_KAKAO_INVITE, 0)
            {
            }
        };
        #endregion //C_GS_KAKAO_INVITE

        #region C_GS_QUEST_LIST : QUEST_LIST
        /// <summary>
        /// Nine-member quest record: count, status and type are PBytes, active is a PBool and the
        /// rest are PIntegers, with no lists. All four overrides follow the declaration order.
        /// </summary>
        public class PackQuest : PrimitiveType
        {
            public PInteger		index	= new PInteger();
            public PByte		count		= new PByte();
            public PByte		status		= new PByte();
            public PInteger		reward		= new PInteger();
            public PInteger		current		= new PInteger();
            public PInteger		goal		= new PInteger();
            public PByte		type = new PByte();
            public PBool		active = new PBool();
            public PInteger		status_time = new PInteger();

            public PackQuest()
            {
            }
            
            /// <summary>
            /// Writes index through status_time. ToType and GetSize below walk the same nine
            /// members in this order.
            /// </summary>
            public override void ToBytes(byte[] buff, ref int offset)
            {
                index.ToBytes(buff, ref offset);
                count.ToBytes(buff, ref offset);
                status.ToBytes(buff, ref offset);
                reward.ToBytes(buff, ref offset);
                current.ToBytes(buff, ref offset);
                goal.ToBytes(buff, ref offset);
                type.ToBytes(buff, ref offset);
                active.ToBytes(buff, ref offset);
                status_time.ToBytes(buff, ref offset);
            }

            /// <summary>
            /// Reads the nine members in the ToBytes order.
            /// </summary>
            public override void ToType(byte[] buff, ref int offset)
            {
                index.ToType(buff, ref offset);
                count.ToType(buff, ref offset);
                status.ToType(buff, ref offset);
                reward.ToType(buff, ref offset);
                current.ToType(buff, ref offset);
                goal.ToType(buff, ref offset);
                type.ToType(buff, ref offset);
                active.ToType(buff, ref offset);
                status_time.ToType(buff, ref offset);
            }

            /// <summary>
            /// Sums the same nine members.
            /// </summary>
            public override int GetSize()
            {
                int size = 0;

                size += index.GetSize();
                size += count.GetSize();
                size += status.GetSize();
                size += reward.GetSize();
                size += current.GetSize();
                size += goal.GetSize();
                size += type.GetSize();
                size += active.GetSize();
                size += status_time.GetSize();

                return size;
            }

            /// <summary>
            /// source must be a PackQuest, or other is null and the first Assign throws.
            /// </summary>
            public override void Assign(PrimitiveType source)
            {
                PackQuest other = source as PackQuest;

                index.Assign(other.index);
                count.Assign(other.count);
                status.Assign(other.status);
                reward.Assign(other.reward);
                current.Assign(other.current);
                goal.Assign(other.goal);
                type.Assign(other.type);
                active.Assign(other.active);
                status_time.Assign(other.status_time);
            }
        }

        public class C_GS_QUEST_LIST : PKS_PACKET
        {
            public C_GS_QUEST_LIST()
                : base((int)SUP.C_GS, (int)SUB.C_GS_QUEST_LIST, 0)
            {
            }
        };

        public class GS_C_QUEST_LIST : PKS_PACKET
        {
            public PArray<PackQuest>	questList	= new PArray<PackQuest>();
            
            public GS_C_QUEST_LIST()
                : base((int)SUP.GS_C, (int)SUB.GS_C_QUEST_LIST, 1)
            {
                int j = 0;
                fields[j++] = questList;
            }
        };
        #endregion //C_GS_QUEST_LIST

        #region C_GS_QUEST_PROCESS : QUEST_PROCESS
        /// <summary>
        /// index and count, both PInteger. The reply returns index, current and a PBool status,
        /// whereas PackQuest's status is a PByte.
        /// </summary>
        public class C_GS_QUEST_PROCESS : PKS_PACKET
        {
            public PInteger		index = new PInteger();	// quest index
            public PInteger		count = new PInteger();	// count

            public C_GS_QUEST_PROCESS()
                : base((int)SUP.C_GS, (int)SUB.C_GS_QUEST_PROCESS, 2)
            {
                int j = 0;

                fields[j++] = index;	// quest index
                fields[j++] = count;	// count
            }
        };

        public class GS_C_QUEST_PROCESS : PKS_PACKET
        {
            public PInteger		index = new PInteger();
            public PInteger		current = new PInteger();
            public PBool		status = new PBool();
            
            public GS_C_QUEST_PROCESS()
                : base((int)SUP.GS_C, (int)SUB.GS_C_QUEST_PROCESS, 3)
            {
                int j = 0;

                fields[j++] = index;	// quest index
                fields[j++] = current;
                fields[j++] = status;
            }
        };
        #endregion //C_GS_QUEST_PROCESS

        #region C_GS_QUEST_FRIEND : QUEST_FRIEND
        /// <summary>
        /// index plus a PLong send. The reply has no members.
        /// </summary>
        public class C_GS_QUEST_FRIEND : PKS_PACKET
        {
            public PInteger		index	= new PInteger();	// quest index
            public PLong		send	= new PLong();
            
            public C_GS_QUEST_FRIEND()
                : base((int)SUP.C_GS, (int)SUB.C_GS_QUEST_FRIEND, 2)
            {
                int j = 0;

                fields[j++] = index;	// quest index
                fields[j++] = send;
            }
        };

        public class GS_C_QUEST_FRIEND : PKS_PACKET
        {
            public GS_C_QUEST_FRIEND()
                : base((int)SUP.GS_C, (int)SUB.GS_C_QUEST_FRIEND, 0)
            {
            }
        };
        #endregion //C_GS_QUEST_FRIEND

        #region C_GS_QUEST_REWARD : QUEST_REWARD
        /// <summary>
        /// One index. The eight-slot reply carries success as a PByte and is_mail as a PBool among
        /// PIntegers.
        /// </summary>
        public class C_GS_QUEST_REWARD : PKS_PACKET
        {
            public PInteger		index	= new PInteger();

            public C_GS_QUEST_REWARD()
                : base((int)SUP.C_GS, (int)SUB.C_GS_QUEST_REWARD, 1)
            {
                int j = 0;

                fields[j++] = index;	// quest index
            }
        };

        public class GS_C_QUEST_REWARD : PKS_PACKET
        {
            public PInteger		index	= new PInteger();
            public PInteger		xp		= new PInteger();
            public PByte		success	= new PByte();
            public PBool		is_mail = new PBool();
            public PInteger		level = new PInteger();
            public PInteger		ex = new PInteger();
            public PInteger		curXp = new PInteger();
            public PInteger		maxXp = new PInteger();
            
            public GS_C_QUEST_REWARD()
                : base((int)SUP.GS_C, (int)SUB.GS_C_QUEST_REWARD, 8)
            {
                int j = 0;

                fields[j++] = index;
                fields[j++] = xp;
                fields[j++] = success;
                fields[j++] = is_mail;
                fields[j++] = level;
                fields[j++] = ex;
                fields[j++] = curXp;
                fields[j++] = maxXp;
            }
        };
        #endregion //C_GS_QUEST_REWARD

        #region C_GS_EVENT_LIST : EVENT_LIST
        /// <summary>
        /// Seventeen-member event record. link is the only string, start_time and end_time are
        /// PDateTime, six members are PBytes and the other eight are PIntegers. All four overrides
        /// follow the declaration order.
        /// </summary>
        public class PackEvent : PrimitiveType
        {
            public PInteger		index = new PInteger();
            public PInteger		detail = new PInteger();
            public PString		link = new PString();
            public PByte		btnType = new PByte();
            public PInteger		start_last_login = new PInteger();
            public PInteger		start_level = new PInteger();
            public PInteger		end_level = new PInteger();
            public PByte		start_dan = new PByte();
            public PByte		end_dan = new PByte();
            public PDateTime	start_time = new PDateTime();
            public PDateTime	end_time = new PDateTime();
            public PByte		weekParameter = new PByte();
            public PByte		isRead = new PByte();
            public PByte		status = new PByte();
            public PInteger		current = new PInteger();
            public PInteger		next_time = new PInteger();
            public PInteger		count = new PInteger();

            public PackEvent()
            {
            }
            
            /// <summary>
            /// Writes index through count. ToType, GetSize and Assign list the same seventeen
            /// members in this order.
            /// </summary>
            public override void ToBytes(byte[] buff, ref int offset)
            {
                index.ToBytes(buff, ref offset);
                detail.ToBytes(buff, ref offset);
                link.ToBytes(buff, ref offset);
                btnType.ToBytes(buff, ref offset);
                start_last_login.ToBytes(buff, ref offset);
                start_level.ToBytes(buff, ref offset);
                end_level.ToBytes(buff, ref offset);
                start_dan.ToBytes(buff, ref offset);
                end_dan.ToBytes(buff, ref offset);
                start_time.ToBytes(buff, ref offset);
                end_time.ToBytes(buff, ref offset);
                weekParameter.ToBytes(buff, ref offset);
                isRead.ToBytes(buff, ref offset);
                status.ToBytes(buff, ref offset);
                current.ToBytes(buff, ref offset);
                next_time.ToBytes(buff, ref offset);
                count.ToBytes(buff, ref offset);
            }

            /// <summary>
            /// Reads the seventeen members back in the ToBytes order.
            /// </summary>
            public override void ToType(byte[] buff, ref int offset)
            {
                index.ToType(buff, ref offset);
                detail.ToType(buff, ref offset);
                link.ToType(buff, ref offset);
                btnType.ToType(buff, ref offset);
                start_last_login.ToType(buff, ref offset);
                start_level.ToType(buff, ref offset);
                end_level.ToType(buff, ref offset);
                start_dan.ToType(buff, ref offset);
                end_dan.ToType(buff, ref offset);
                start_time.ToType(buff, ref offset);
                end_time.ToType(buff, ref offset);
                weekParameter.ToType(buff, ref offset);
                isRead.ToType(buff, ref offset);
                status.ToType(buff, ref offset);
                current.ToType(buff, ref offset);
                next_time.ToType(buff, ref offset);
                count.ToType(buff, ref offset);
            }

            /// <summary>
            /// Sums the same seventeen members.
            /// </summary>
            public override int GetSize()
            {
                int size = 0;

                size += index.GetSize();
                size += detail.GetSize();
                size += link.GetSize();
                size += btnType.GetSize();
                size += start_last_login.GetSize();
                size += start_level.GetSize();
                size += end_level.GetSize();
                size += start_dan.GetSize();
                size += end_dan.GetSize();
                size += start_time.GetSize();
                size += end_time.GetSize();
                size += weekParameter.GetSize();
                size += isRead.GetSize();
                size += status.GetSize();
                size += current.GetSize();
                size += next_time.GetSize();
                size += count.GetSize();

                return size;
            }

            /// <summary>
            /// source must be a PackEvent; any other type, or null, makes other null and the first
            /// Assign throws.
            /// </summary>
            public override void Assign(PrimitiveType source)
            {
                PackEvent other = source as PackEvent;

                index.Assign(other.index);
                detail.Assign(other.detail);
                link.Assign(other.link);
                btnType.Assign(other.btnType);
                start_last_login.Assign(other.start_last_login);
                start_level.Assign(other.start_level);
                end_level.Assign(other.end_level);
                start_dan.Assign(other.start_dan);
                end_dan.Assign(other.end_dan);
                start_time.Assign(other.start_time);
                end_time.Assign(other.end_time);
                weekParameter.Assign(other.weekParameter);
                isRead.Assign(other.isRead);
                status.Assign(other.status);
                current.Assign(other.current);
                next_time.Assign(other.next_time);
                count.Assign(other.count);
            }
        }

        public class C_GS_EVENT_LIST : PKS_PACKET
        {
            public C_GS_EVENT_LIST()
                : base((int)SUP.C_GS, (int)SUB.C_GS_EVENT_LIST, 0)
            {
            }
        };

        public class GS_C_EVENT_LIST : PKS_PACKET
        {
            public PArray<PackEvent>	eventList	= new PArray<PackEvent>();
            
            public GS_C_EVENT_LIST()
                : base((int)SUP.GS_C, (int)SUB.GS_C_EVENT_LIST, 1)
            {
                int j = 0;
                fields[j++] = eventList;
            }
        };
        #endregion //C_GS_EVENT_LIST

        #region C_GS_EVENT_CONTINUE : EVENT_CONTINUE
        public class C_GS_EVENT_CONTINUE : PKS_PACKET
        {
            /// <summary>
            /// The request's single slot carries a whole PackEvent record. It is the only request
            /// in this file that embeds a single composite record rather than a list.
            /// </summary>
            public PackEvent eventInfo = new PackEvent();
            
            public C_GS_EVENT_CONTINUE()
                : base((int)SUP.C_GS, (int)SUB.C_GS_EVENT_CONTINUE, 1)
            {
                int j = 0;

                fields[j++] = eventInfo;
            }
        };

        /// <summary>
        /// Four slots: playCount and nextTime as PIntegers, then the PBools isMail and success.
        /// </summary>
        public class GS_C_EVENT_CONTINUE : PKS_PACKET
        {
            public PInteger playCount = new PInteger();
            public PInteger nextTime = new PInteger();
            public PBool isMail = new PBool();
            public PBool success = new PBool();
            
            public GS_C_EVENT_CONTINUE()
                : base((int)SUP.GS_C, (int)SUB.GS_C_EVENT_CONTINUE, 4)
            {
                int j = 0;

                fields[j++] = playCount;
                fields[j++] = nextTime;
                fields[j++] = isMail;
                fields[j++] = success;
            }
        };
        #endregion //C_GS_EVENT_CONTINUE

        #region C_GS_EVENT_COUPON : EVENT_COUPON
        /// <summary>
        /// eventId and couponSeq, both PInteger. The reply has no members.
        /// </summary>
        public class C_GS_EVENT_COUPON : PKS_PACKET
        {
            public PInteger eventId = new PInteger();
            public PInteger couponSeq = new PInteger();
            public C_GS_EVENT_COUPON()
                : base((int)SUP.C_GS, (int)SUB.C_GS_EVENT_COUPON, 2)
            {
                int j = 0;

                fields[j++] = eventId;
                fields[j++] = couponSeq;
            }
        };

        public class GS_C_EVENT_COUPON : PKS_PACKET
        {
            public GS_C_EVENT_COUPON()
                : base((int)SUP.GS_C, (int)SUB.GS_C_EVENT_COUPON, 0)
            {
            }
        };
        #endregion //C_GS_EVENT_COUPON

        #region C_GS_EVENT_REVIEW : EVENT_REVIEW
        /// <summary>
        /// No members in either direction.
        /// </summary>
        public class C_GS_EVENT_REVIEW : PKS_PACKET
        {
            public C_GS_EVENT_REVIEW()
                : base((int)SUP.C_GS, (int)SUB.C_GS_EVENT_REVIEW, 0)
            {
            }
        };

        public class GS_C_EVENT_REVIEW : PKS_PACKET
        {
            public GS_C_EVENT_REVIEW()
                : base((int)SUP.GS_C, (int)SUB.GS_C_EVENT_REVIEW, 0)
            {
            }
        };
        #endregion //C_GS_EVENT_REVIEW

		#region GS_C_GET_LOTTERYBOARD : GS_C_GET_LOTTERYBOARD
		/// <summary>
		/// Two PBool selectors, bronze first and then gravel.
		/// </summary>
		public class C_GS_GET_LOTTERYBOARD : PKS_PACKET
		{
			public PBool bronze = new PBool();
			public PBool gravel = new PBool();

			public C_GS_GET_LOTTERYBOARD()
				: base((int)SUP.C_GS, (int)SUB.C_GS_GET_LOTTERYBOARD, 2)
			{
				int j = 0;
				fields[j++] = bronze;
				fields[j++] = gravel;
			}
		};


		/// <summary>
		/// Ten entries. Three PInteger arrays and one PackItem array are mixed in with six
		/// PInteger scalars, in the order shown below.
		/// </summary>
		public class GS_C_GET_LOTTERYBOARD : PKS_PACKET
		{
			public PInteger lay = new PInteger();
			public PInteger eventCount = new PInteger();
			public PArray<PInteger> lotto = new PArray<PInteger>();
			public PArray<PInteger> lottoEvent = new PArray<PInteger>();
			/// <summary>
			/// itemMy is slot 5, between the two leading PInteger lists and getFree.
			/// </summary>
			public PArray<PackItem> itemMy = new PArray<PackItem>();
			public PInteger getFree = new PInteger();
			public PArray<PInteger> reward = new PArray<PInteger>();
			public PInteger isAll = new PInteger();
			public PInteger iCash = new PInteger();
			public PInteger iGold = new PInteger();


			public GS_C_GET_LOTTERYBOARD()
				: base((int)SUP.GS_C, (int)SUB.GS_C_GET_LOTTERYBOARD, 10)
			{
				int j = 0;

				fields[j++] = lay;
				fields[j++] = eventCount;
				fields[j++] = lotto;
				fields[j++] = lottoEvent;
				fields[j++] = itemMy;
				fields[j++] = getFree;
				fields[j++] = reward;
				fields[j++] = isAll;
				fields[j++] = iCash;
				fields[j++] = iGold;
			}
		};
		#endregion //GS_C_GET_LOTTERYBOARD

		#region GS_C_PICK_LOTTERY : GS_C_PICK_LOTTERY
		/// <summary>
		/// One PInteger, lottoNum. The reply mixes widths: itemCount is a PShort, itemUidx a PLong
		/// and lottoKind a PByte, among PIntegers.
		/// </summary>
		public class C_GS_PICK_LOTTERY : PKS_PACKET
		{
			public PInteger lottoNum = new PInteger();

			public C_GS_PICK_LOTTERY()
				: base((int)SUP.C_GS, (int)SUB.C_GS_PICK_LOTTERY, 1)
			{
				int j = 0;
				fields[j++] = lottoNum;
			}
		};

		
		public class GS_C_PICK_LOTTERY : PKS_PACKET
		{
			public PInteger battery = new PInteger();			
			public PInteger curhave = new PInteger();
			public PInteger hit = new PInteger();
			public PInteger itemIdx = new PInteger();
			public PShort itemCount = new PShort();
			public PLong itemUidx = new PLong();
			public PByte lottoKind = new PByte();
			public PInteger isEvent = new PInteger();

			public GS_C_PICK_LOTTERY()
				: base((int)SUP.GS_C, (int)SUB.GS_C_PICK_LOTTERY, 8)
			{
				int j = 0;

				fields[j++] = battery;
				fields[j++] = curhave;
				fields[j++] = hit;
				fields[j++] = itemIdx;
				fields[j++] = itemCount;
				fields[j++] = itemUidx;
				fields[j++] = lottoKind;
				fields[j++] = isEvent;
			}
		};
		#endregion //GS_C_PICK_LOTTERY

		#region GS_GS_C_SHARE_REWARD : GS_C_SHARE_REWARD
		/// <summary>
		/// kind goes out as a PInteger, and the reply returns one PInteger, state.
		/// </summary>
		public class C_GS_SHARE_REWARD : PKS_PACKET
		{
			public PInteger kind = new PInteger();

			public C_GS_SHARE_REWARD()
				: base((int)SUP.C_GS, (int)SUB.C_GS_SHARE_REWARD, 1)
			{
				int j = 0;
				fields[j++] = kind;
			}
		};


		public class GS_C_SHARE_REWARD : PKS_PACKET
		{
			public PInteger state = new PInteger();

			public GS_C_SHARE_REWARD()
				: base((int)SUP.GS_C, (int)SUB.GS_C_SHARE_REWARD, 1)
			{
				int j = 0;

				fields[j++] = state;
			}
		};
		#endregion //GS_GS_C_SHARE_REWARD

		#region GS_C_EVENT_SHOP : GS_C_EVENT_SHOP
		/// <summary>
		/// Empty request. The reply carries eggs, a PackItem list, then count, a PInteger list,
		/// then two PInteger scalars.
		/// </summary>
		public class C_GS_EVENT_SHOP : PKS_PACKET
		{
			public C_GS_EVENT_SHOP()
				: base((int)SUP.C_GS, (int)SUB.C_GS_EVENT_SHOP, 0)
			{
			}
		};


		public class GS_C_EVENT_SHOP : PKS_PACKET
		{
			public PArray<PackItem> eggs = new PArray<PackItem>();
			public PArray<PInteger> count = new PArray<PInteger>();
			public PInteger eventFailIdx = new PInteger();
			public PInteger getNum = new PInteger();

			public GS_C_EVENT_SHOP()
				: base((int)SUP.GS_C, (int)SUB.GS_C_EVENT_SHOP, 4)
			{
				int j = 0;

				fields[j++] = eggs;
				fields[j++] = count;
				fields[j++] = eventFailIdx;
				fields[j++] = getNum;
			}
		};
		#endregion //GS_C_EVENT_SHOP
	};

}
