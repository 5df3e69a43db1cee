/*
 * Holds the code tables and the factory for every log-server packet. SUP names the direction of
 * traffic between the log server and a peer, and SUB names the message. GetLastObject switches on
 * SUP to one helper per direction, and that helper switches on SUB to build a new, empty packet
 * instance for the caller to fill. A SUP outside the table raises an assert log and yields null,
 * while a known SUP with a SUB its helper does not list yields null without any log.
 */
using NetworkLibrary;
using NetworkLibrary.PacketType; 

using CommonNet;


using GameServer;
using CommonData;

	



namespace LogServer
{
	public partial class CLogPacket : Packet
	{
		/// <summary>
		/// Direction codes run from 0 to 9, one pair per peer with one code for each direction.
		/// GS_LS and LS_GS pin 8 and 9 explicitly, the same values the implicit numbering gives.
		/// </summary>
		public enum SUP
		{
			LS_UN = 0,        // LS -> UN
			UN_LS,            // UN -> LS
			
			GM_LS,            // GM -> LS
			LS_GM,            // LS -> GM
			
			SCM_LS,          // SCM -> LS  ServiceControlMonitor
			LS_SCM,          // LS  -> SCM
			
			GCM_LS,          // GCM -> LS  GCM Service
			LS_GCM,          // LS  -> GCM
			
			GS_LS = 8,        // GS -> LS
			LS_GS = 9,        // LS -> GS
		};

		
		/// <summary>
		/// Codes 0 to 27 form request and reply pairs: the packet sent to the log server has the
		/// even code, and its reply has the odd code after it. Log records start at 1000 and have
		/// no reply codes.
		/// </summary>
		public enum SUB
		{
			UN_LS_REQ_CONNECTION = 0,
			LS_UN_RES_CONNECTION = 1,

			UN_LS_KEEP_ALIVE = 2,
			LS_UN_KEEP_ALIVE = 3,

			UN_LS_SERVER_INFO = 4,		// UN서버가 접속 후 상대방의 정보를 받아 서버에 등록한다.
			LS_UN_SERVER_INFO = 5,		// 응답
			
			GM_LS_REQ_LOGIN = 6,       //	GM에서 LS로 로그인 패킷보냄
			LS_GM_RES_LOGIN = 7,       // LS에서 GM으로 로그인 패킷보냄
			
			GM_LS_SERVICE_START = 8,    
			LS_GM_SERVICE_START = 9,    
			
			GM_LS_SERVICE_STOP = 10,     
			LS_GM_SERVICE_STOP = 11,     
			
			GM_LS_SERVICE_STATUS = 12,   
			LS_GM_SERVICE_STATUS = 13,   
			
			GM_LS_SERVICE_PATCH = 14,    
			LS_GM_SERVICE_PATCH = 15,
			
			GM_LS_GCM_INSERT_NOTIFICATION = 16,
			LS_GM_GCM_INSERT_NOTIFICATION = 17,
			
			SCM_LS_SERVICE_START = 18,    
			LS_SCM_SERVICE_START = 19,    
			
			SCM_LS_SERVICE_STOP = 20,     
			LS_SCM_SERVICE_STOP = 21,     
			
			SCM_LS_SERVICE_STATUS = 22,   
			LS_SCM_SERVICE_STATUS = 23,   
			
			SCM_LS_SERVICE_PATCH = 24,    
			LS_SCM_SERVICE_PATCH = 25,
			
			GCM_LS_INSERT_NOTIFICATION = 26,
			LS_GCM_INSERT_NOTIFICATION = 27, 
			
			/////////////////////////////////////////////////////
			// LOG
			
			GS_LS_LOG_LOGIN = 1000,
			GS_LS_LOG_LOGOUT = 1001,
			GS_LS_LOG_MAIN_ENTER = 1002,		    // 메인 
			GS_LS_LOG_SELECT_REWARD = 1003,		// 리워드 
			GS_LS_LOG_SELECT_AVATAR = 1004,		// 아바타 
			GS_LS_LOG_EQUIP_ITEM = 1005,		    // 장착 
			GS_LS_LOG_UPGRADE_ITEM = 1006,		// 업그레이드 
			GS_LS_LOG_SELL_ITEM = 1007,			// 판매 
			GS_LS_LOG_CRAFT_ITEM = 1008,		    // 제조 
			GS_LS_LOG_GIFT_GACHA = 1009,			// 보상가챠 
			
			GS_LS_LOG_SHOP_GACHA = 1010,			// 샵 
			GS_LS_LOG_SHOP_ITEM = 1011,			// 샵
			GS_LS_LOG_SHOP_CASH = 1012,			// 샵
			GS_LS_LOG_SHOP_GOLD = 1013,			// 샵
			GS_LS_LOG_SHOP_LIFE = 1014,			// 샵
			
			GS_LS_LOG_GAME_START = 1015,
			GS_LS_LOG_GAME_END = 1016,
			GS_LS_LOG_GAME_RESULT = 1017,			// 보상
			
			GS_LS_LOG_PVP_CREATE_ROOM = 1018,		// PVP
			GS_LS_LOG_PVP_RECORD = 1019,			// PVP
			
			GS_LS_LOG_TUTORIAL_REWARD = 1020,
			GS_LS_LOG_TUTORIAL_SAVE = 1021,
			
			GS_LS_LOG_OPTION_GCMID = 1022,		// 옵션 
			
			GS_LS_LOG_GAME_CONTINUE = 1023,		// 계속하기 
			
			GS_LS_LOG_DAILY_CHECK = 1024,			// 매일 선물
			
			GS_LS_LOG_MAIL_ITEM = 1025,	       // 메일에서 아이템 받음
			GS_LS_LOG_NICKNAME = 1026,			// 닉네임 변경 
			GS_LS_LOG_MAKE_ITEM = 1027,			// 리워드 생성 
			
			GS_LS_LOG_ADMIN_LEVEL = 1028,
			GS_LS_LOG_ADMIN_ITEM = 1029,
			GS_LS_LOG_ADMIN_LIFE = 1030,
			GS_LS_LOG_ADMIN_GOLD = 1031,
			GS_LS_LOG_ADMIN_CASH = 1032,
			
			GS_LS_LOG_ADMIN_RESET = 1033,
			GS_LS_LOG_ADMIN_RESETALL = 1034,
			
			GS_LS_LOG_FRIEND_GIFT = 1035,			// 선물
			
			GS_LS_LOG_PVP_REG = 1036,
		};
		

		/// <summary>
		/// Each helper builds a new instance per call, so no packet object is shared between
		/// callers; any SUB not listed falls through to null.
		/// </summary>
		private object GetPacketUnToLS(SUB a)
		{
			switch( a ) 
			{
			case SUB.UN_LS_REQ_CONNECTION:	return new UN_LS_REQ_CONNECTION ();
			case SUB.UN_LS_KEEP_ALIVE:	return new UN_LS_KEEP_ALIVE();
			case SUB.UN_LS_SERVER_INFO: return new UN_LS_SERVER_INFO();
		}
		return null;
		 }

		private object GetPacketLSToUn(SUB a)
		{
			switch( a ) 
			{
			case SUB.LS_UN_RES_CONNECTION:	return new LS_UN_RES_CONNECTION ();
			case SUB.LS_UN_KEEP_ALIVE:	return new LS_UN_KEEP_ALIVE();
			case SUB.LS_UN_SERVER_INFO:	return new LS_UN_SERVER_INFO();
		}
		return null;
		}
		

		private object GetPacketGMToLS(SUB a)
		{
			switch( a ) 
			{
			case SUB.GM_LS_REQ_LOGIN:	return new GM_LS_REQ_LOGIN();
			case SUB.GM_LS_SERVICE_START:	return new GM_LS_SERVICE_START();
			case SUB.GM_LS_SERVICE_STOP:	return new GM_LS_SERVICE_STOP();
			case SUB.GM_LS_SERVICE_STATUS:	return new GM_LS_SERVICE_STATUS();
			case SUB.GM_LS_SERVICE_PATCH:	return new GM_LS_SERVICE_PATCH();
			case SUB.GM_LS_GCM_INSERT_NOTIFICATION:		return new GM_LS_GCM_INSERT_NOTIFICATION();
		}
		return null;
		}

		private object GetPacketLSToGM(SUB a)
		{
			switch( a ) 
			{
			case SUB.LS_GM_RES_LOGIN:	return new LS_GM_RES_LOGIN();
			case SUB.LS_GM_SERVICE_START:	return new LS_GM_SERVICE_START();
			case SUB.LS_GM_SERVICE_STOP:	return new LS_GM_SERVICE_STOP();
			case SUB.LS_GM_SERVICE_STATUS:	return new LS_GM_SERVICE_STATUS();
			case SUB.LS_GM_SERVICE_PATCH:	return new LS_GM_SERVICE_PATCH();
			case SUB.LS_GM_GCM_INSERT_NOTIFICATION:			return new LS_GM_GCM_INSERT_NOTIFICATION();
		}
		return null;
		}
		
		
		private object GetPacketSCMToLS(SUB a)
		{
			switch( a ) 
			{
			case SUB.SCM_LS_SERVICE_START:	return new SCM_LS_SERVICE_START();
			case SUB.SCM_LS_SERVICE_STOP:	return new SCM_LS_SERVICE_STOP();
			case SUB.SCM_LS_SERVICE_STATUS:	return new SCM_LS_SERVICE_STATUS();
			case SUB.SCM_LS_SERVICE_PATCH:	return new SCM_LS_SERVICE_PATCH();
			}
			return null;
		}
		
		private object GetPacketLSToSCM(SUB a)
		{
			switch( a ) 
			{
			case SUB.LS_SCM_SERVICE_START:	return new LS_SCM_SERVICE_START();
			case SUB.LS_SCM_SERVICE_STOP:	return new LS_SCM_SERVICE_STOP();
			case SUB.LS_SCM_SERVICE_STATUS:	return new LS_SCM_SERVICE_STATUS();
			case SUB.LS_SCM_SERVICE_PATCH:	return new LS_SCM_SERVICE_PATCH();
			}
			return null;
		}
		
		private object GetPacketGCMToLS(SUB a)
		{
			switch( a ) 
			{
			case SUB.GCM_LS_INSERT_NOTIFICATION:		return new GCM_LS_INSERT_NOTIFICATION();
		}
		return null;
		}

		private object GetPacketLSToGCM(SUB a)
		{
			switch( a ) 
			{
			case SUB.LS_GCM_INSERT_NOTIFICATION:		return new LS_GCM_INSERT_NOTIFICATION();
		}
		return null;
		}
		

		/// <summary>
		/// Maps the GS_LS log SUB codes to their record classes; an unlisted code returns null.
		/// </summary>
		private object GetPacketGSToLS(SUB a)
		{
			switch( a ) 
			{
			case SUB.GS_LS_LOG_LOGIN:	return new GS_LS_LOG_LOGIN();
			case SUB.GS_LS_LOG_LOGOUT:	return new GS_LS_LOG_LOGOUT();
				
			case SUB.GS_LS_LOG_MAIN_ENTER:	return new GS_LS_LOG_MAIN_ENTER();
			case SUB.GS_LS_LOG_SELECT_REWARD:	return new GS_LS_LOG_SELECT_REWARD();
			case SUB.GS_LS_LOG_SELECT_AVATAR:	return new GS_LS_LOG_SELECT_AVATAR();
				
			case SUB.GS_LS_LOG_EQUIP_ITEM:	return new GS_LS_LOG_EQUIP_ITEM();
			case SUB.GS_LS_LOG_UPGRADE_ITEM:	return new GS_LS_LOG_UPGRADE_ITEM();
			case SUB.GS_LS_LOG_SELL_ITEM:	return new GS_LS_LOG_SELL_ITEM();
			case SUB.GS_LS_LOG_CRAFT_ITEM:	return new GS_LS_LOG_CRAFT_ITEM();
				
			case SUB.GS_LS_LOG_GIFT_GACHA:	return new GS_LS_LOG_GIFT_GACHA();
				
			case SUB.GS_LS_LOG_SHOP_GACHA:	return new GS_LS_LOG_SHOP_GACHA();
			case SUB.GS_LS_LOG_SHOP_ITEM:	return new GS_LS_LOG_SHOP_ITEM();
			case SUB.GS_LS_LOG_SHOP_CASH:	return new GS_LS_LOG_SHOP_CASH();
			case SUB.GS_LS_LOG_SHOP_GOLD:	return new GS_LS_LOG_SHOP_GOLD();
			case SUB.GS_LS_LOG_SHOP_LIFE:	return new GS_LS_LOG_SHOP_LIFE();
				
			case SUB.GS_LS_LOG_GAME_START:	return new GS_LS_LOG_GAME_START();
			case SUB.GS_LS_LOG_GAME_RESULT:	return new GS_LS_LOG_GAME_RESULT();
				
			case SUB.GS_LS_LOG_PVP_CREATE_ROOM:	return new GS_LS_LOG_PVP_CREATE_ROOM();
			case SUB.GS_LS_LOG_PVP_RECORD:	return new GS_LS_LOG_PVP_RECORD();
			case SUB.GS_LS_LOG_PVP_REG:	return new GS_LS_LOG_PVP_REG();

			case SUB.GS_LS_LOG_TUTORIAL_REWARD:	return new GS_LS_LOG_TUTORIAL_REWARD();
			case SUB.GS_LS_LOG_TUTORIAL_SAVE:	return new GS_LS_LOG_TUTORIAL_SAVE();
				
			case SUB.GS_LS_LOG_OPTION_GCMID:	return new GS_LS_LOG_OPTION_GCMID();
			case SUB.GS_LS_LOG_GAME_CONTINUE:	return new GS_LS_LOG_GAME_CONTINUE();
			case SUB.GS_LS_LOG_DAILY_CHECK: return new GS_LS_LOG_DAILY_CHECK();
			
			case SUB.GS_LS_LOG_MAIL_ITEM : return new GS_LS_LOG_MAIL_ITEM();
			case SUB.GS_LS_LOG_NICKNAME: return new GS_LS_LOG_NICKNAME();
				
			case SUB.GS_LS_LOG_MAKE_ITEM: return new GS_LS_LOG_MAKE_ITEM();
			case SUB.GS_LS_LOG_ADMIN_LEVEL: return new GS_LS_LOG_ADMIN_LEVEL();
			case SUB.GS_LS_LOG_ADMIN_ITEM: return new GS_LS_LOG_ADMIN_ITEM();
			case SUB.GS_LS_LOG_ADMIN_LIFE: return new GS_LS_LOG_ADMIN_LIFE();
			case SUB.GS_LS_LOG_ADMIN_GOLD: return new GS_LS_LOG_ADMIN_GOLD();
			case SUB.GS_LS_LOG_ADMIN_CASH: return new GS_LS_LOG_ADMIN_CASH();
			
			case SUB.GS_LS_LOG_ADMIN_RESET: return new GS_LS_LOG_ADMIN_RESET();
			case SUB.GS_LS_LOG_ADMIN_RESETALL: return new GS_LS_LOG_ADMIN_RESETALL();
			
			case SUB.GS_LS_LOG_FRIEND_GIFT: return new GS_LS_LOG_FRIEND_GIFT();
		}
		
		return null;
		}
		
		/// <summary>
		/// Under LS_GS only LS_GCM_INSERT_NOTIFICATION is recognized; every other SUB yields null.
		/// </summary>
		private object GetPacketLSToGS(SUB a)
		{
			switch( a ) 
			{
			case SUB.LS_GCM_INSERT_NOTIFICATION:		return new LS_GCM_INSERT_NOTIFICATION();
			}
			
			return null;
		}

		
		/// <summary>
		/// The int arguments are cast to the enums without a range check, which C# allows. For
		/// example, nSUP 8 with nSUB 1002 reaches GetPacketGSToLS and returns a new
		/// GS_LS_LOG_MAIN_ENTER, while nSUP 1 with the same nSUB reaches GetPacketUnToLS, matches
		/// no case and returns null. The result is typed object, so the caller casts it to the
		/// expected class.
		/// </summary>
		public override object GetLastObject(int nSUP, int nSUB)
		{
			SUP sup = (SUP)nSUP;
			SUB sub = (SUB)nSUB;
			
			switch(sup)
			{
			case SUP.UN_LS:	return GetPacketUnToLS(sub);
			case SUP.LS_UN:	return GetPacketLSToUn(sub);
				
			case SUP.GM_LS:	return GetPacketGMToLS(sub);
			case SUP.LS_GM:	return GetPacketLSToGM(sub);

			case SUP.SCM_LS:	return GetPacketSCMToLS(sub);
			case SUP.LS_SCM:	return GetPacketLSToSCM(sub);
				
			case SUP.GCM_LS:	return GetPacketGCMToLS(sub);
			case SUP.LS_GCM:	return GetPacketLSToGCM(sub);
				
			case SUP.GS_LS:	return GetPacketGSToLS(sub);
			case SUP.LS_GS:	return GetPacketLSToGS(sub);
			}
			
			// Reached only when nSUP is outside 0 to 9, since every listed SUP returns from its
			// case; the assert is logged before null is returned.
			CNetLog.AssertXLog(false, "default:");
			return null;
		}

		/// <summary>
		/// The class keeps no state, so every lookup builds its packet from scratch.
		/// </summary>
		public CLogPacket()
		{}
	}
}
