/*
 * Client-side session with the game server, built on NetworkLibrary's Client. Outgoing requests
 * all go through SendPacket, which keeps a copy of each non-exempt request by SUB so
 * SendC_GS_ErrorPacket can send it again. Incoming packets go through ProcessPacket, which records
 * the latest error response, queues every GS_C packet for GetPostProcessPacket, and handles login,
 * nickname and keep-alive replies itself. A successful login reply may trigger a nickname request,
 * and OnInitCryptCallBack starts the session by sending the login request. The resend cache, the
 * error record and the post-process queue are each guarded by a lock on their own object, because
 * they are touched from both the receive path and callers.
 */
using NetworkLibrary;
using PKS_PACKET = NetworkLibrary.Packet.PKS_PACKET;
using System.Collections.Generic;
using System.Linq;
using NetworkLibrary;
using GameServer;
using UnityEngine;
using NetworkLibrary.PacketType;
using System;
namespace GameServer
{
	class CGameClient : NetworkLibrary.Server.Client    //GameServer Class
	{
		/// <summary>
		/// Queue of GS_C packets waiting for a consumer; ProcessPacket enqueues and
		/// GetPostProcessPacket dequeues, both under a lock on this queue.
		/// </summary>
		private Queue<PKS_PACKET>   	m_postProcessPackets   = new Queue<PKS_PACKET>();
		/// <summary>
		/// Time from CClock.ProcessTime when the last GS_C_KEEP_ALIVE was answered; only
		/// ProcessPacket writes it here.
		/// </summary>
		public float m_fKeepAlive;

		public CGameClient(Packet protocol, string domain, int port, string connectionString) : base(protocol, domain, port, connectionString)
		{	
		}

		public override void OnDisconnected()
		{
            CDefine.DebugLog("CGameClient::OnDisconnected");
        }

		public override void Update()
		{
			// 업데이트 하는 부분이 없는 듯;
		}

		/// <summary>
		/// SUB of the most recently cached request; SendPacket sets it, and ProcessPacket sets it
		/// to NONE when a non-exempt packet arrives with sError 0.
		/// </summary>
		CGamePacket.SUB lastSendSub;
		/// <summary>
		/// Copy of the newest non-exempt packet received with a nonzero sError, also used as the
		/// lock object for that record; a size of zero is treated as no stored error.
		/// </summary>
		PKS_PACKET m_lastErrorPacket = new PKS_PACKET();
		/// <summary>
		/// One cached copy per request SUB, holding only the newest request of that kind; exempt
		/// SUBs are never stored here.
		/// </summary>
		Dictionary<CGamePacket.SUB, PKS_PACKET> m_dictLastSendPacket = new Dictionary<CGamePacket.SUB, PKS_PACKET>();
		/// <summary>
		/// Resends a cached request and returns true, or returns false when nothing matches. If an
		/// error response is stored, it resends the request whose SUB is one below the response SUB
		/// and then disposes the error record. If no error response is stored, it resends the
		/// request for lastSendSub instead.
		/// </summary>
		public bool SendC_GS_ErrorPacket()
		{
			// Locks are taken error record first, then cache. SendPacket inside takes the cache
			// lock again on the same thread, which C# Monitor locks allow.
			lock (m_lastErrorPacket)
			{
				lock (m_dictLastSendPacket)
				{
					if (m_lastErrorPacket.GetSize() != 0)
					{
						// The enum value is lowered by one, so an error response with SUB value n
						// resends the request stored under n − 1. This relies on each request SUB
						// sitting directly before its response SUB.
						CGamePacket.SUB sub = (CGamePacket.SUB)m_lastErrorPacket.GetSUB() - 1;
						if (m_dictLastSendPacket.ContainsKey(sub))
						{
							CDefine.DebugLog("error send : " + sub);
							// Resending goes through SendPacket, so the cache entry is replaced by
							// a fresh copy and lastSendSub is set to this SUB again.
							SendPacket(m_dictLastSendPacket[sub]);
							m_lastErrorPacket.Dispose();
							return true;
						}
					}
					else if(m_dictLastSendPacket.ContainsKey(lastSendSub))
					{
						CDefine.DebugLog("error send : " + lastSendSub);
						SendPacket(m_dictLastSendPacket[lastSendSub]);
						return true;
					}
				}
			}
			
			return false;
		}
    
		public void ResetErrorPacket()
		{
			// Releases the stored error packet without taking its lock, unlike the other readers
			// and writers of this field.
			m_lastErrorPacket.Dispose();
		}

		public bool ExistsErrorPacket()
		{
			// Reads the size under the same lock ProcessPacket uses when it replaces the record.
			lock (m_lastErrorPacket)
				return m_lastErrorPacket.GetSize() != 0;
		}

		public bool ExistLastPacket()
		{
			// True when lastSendSub is NONE, which ProcessPacket sets after a non-exempt packet
			// arrives without an error.
			return lastSendSub == CGamePacket.SUB.NONE;
		}

		/// <summary>
		/// Lists the SUBs that are kept out of both the error record and the resend cache: admin
		/// commands, shop purchases and cash payments, quest progress, login, keep-alive and
		/// push-ID registration. These are therefore never sent again by SendC_GS_ErrorPacket. Any
		/// SUB not listed is tracked, and sError does not affect the result.
		/// </summary>
		private bool IsExceptErrorPacket(CGamePacket.SUB sub, short sError){
			switch(sub){
			case CGamePacket.SUB.GS_C_ADMIN_LEVEL:
			case CGamePacket.SUB.GS_C_ADMIN_ITEM:
			case CGamePacket.SUB.GS_C_ADMIN_LIFE:
			case CGamePacket.SUB.GS_C_ADMIN_GOLD:
			case CGamePacket.SUB.GS_C_ADMIN_CASH:
			case CGamePacket.SUB.GS_C_ADMIN_RESET:
			case CGamePacket.SUB.GS_C_ADMIN_RESETALL:
			case CGamePacket.SUB.C_GS_SHOP_PURCHASE:
			case CGamePacket.SUB.C_GS_SHOP_CASH:
			case CGamePacket.SUB.GS_C_SHOP_CASH:
			case CGamePacket.SUB.C_GS_SHOP_CASH_NAVER:
			case CGamePacket.SUB.C_GS_SHOP_CASH_IPHONE:
			case CGamePacket.SUB.C_GS_QUEST_PROCESS:
			case CGamePacket.SUB.C_GS_QUEST_FRIEND:
			case CGamePacket.SUB.C_GS_REQ_LOGIN:
			case CGamePacket.SUB.GS_C_RES_LOGIN:
			case CGamePacket.SUB.C_GS_KEEP_ALIVE:
			case CGamePacket.SUB.GS_C_KEEP_ALIVE:
			case CGamePacket.SUB.C_GS_OPTION_GCMID:
			case CGamePacket.SUB.C_GS_OPTION_APNID:
				return true;
			}
			return false;
		}

		/// <summary>
		/// GameClient 클래스로 부터 받은 패킷
		/// </summary>
		public override void ProcessPacket(PKS_PACKET packet)
		{
			// A null packet is dropped before any bookkeeping or queueing.
			if (null == packet)
				return;
			
			CGamePacket.SUP sup = (CGamePacket.SUP)packet.GetSUP();
			CGamePacket.SUB sub = (CGamePacket.SUB)packet.GetSUB();
			// The SUB checked here is the received packet's SUB, so exemptions must list response
			// SUBs as well as request SUBs.
			if(!IsExceptErrorPacket(sub, packet.sError)){
				if(packet.sError != 0)
				{
					lock (m_lastErrorPacket)
					{
						// The old record is disposed and a new object is built for the incoming
						// SUP/SUB before copying, so the stored packet has the concrete type of
						// the response.
						m_lastErrorPacket.Dispose();
                        m_lastErrorPacket = (PKS_PACKET)PacketUtil.GetLastObject(packet.GetSUP(), packet.GetSUB());
						m_lastErrorPacket.Copy(packet);
						CDefine.DebugLog("errorPacket :  "
                             + "packet.GetSUP(): " + packet.GetSUP()
                             + " packet.GetSUB(): " + packet.GetSUB() 
                             + " packet.GetPacketVersion(): " + packet.GetPacketVersion()
                             + " packet.sError: " + packet.sError); 
					}
				}
				else {
					// Any clean non-exempt reply clears lastSendSub, even if it answers a
					// different request than the last one sent.
					lastSendSub = CGamePacket.SUB.NONE;
				}
			}
			// Only server-to-client (GS_C) packets are queued or handled; packets with any other
			// SUP get only the error bookkeeping above.
			switch (sup)
			{
				case CGamePacket.SUP.GS_C: 
					// Every GS_C packet is queued for the consumer, including the three that are
					// also handled directly below.
					AddPostProcessPacket(packet); 
					switch (sub)
					{
                        case CGamePacket.SUB.GS_C_RES_LOGIN:
                            ProcessGS_C_RES_LOGIN(packet as CGamePacket.GS_C_RES_LOGIN);
                            break;
                        case CGamePacket.SUB.GS_C_NICKNAME:
                            ProcessGS_C_NICKNAME(packet as CGamePacket.GS_C_NICKNAME);
                            break;
                        case CGamePacket.SUB.GS_C_KEEP_ALIVE:
                            // Answers the server's keep-alive immediately; C_GS_KEEP_ALIVE is
                            // exempt, so this reply never replaces the cached request.
                            SendC_GS_KEEP_ALIVE();
                            m_fKeepAlive = CSingleton<CClock>.Instance.ProcessTime();
                            break;
					}
					break;
			}
		}

        /// <summary>
        /// Called by the base class once encryption is set up; the login is sent only after that
        /// point, using the credentials held by CNetClient and an empty device key.
        /// </summary>
        public override void OnInitCryptCallBack()
        {
            SendC_GS_REQ_LOGIN(ResourceSwitcher.GetCurrentVersion()
                                             , CSingleton<CNetClient>.Instance.ID
                                             , CSingleton<CNetClient>.Instance.PW
                                             , string.Empty);
        }

        #region packet processing
        /// <summary>
        /// Called only from ProcessPacket, under the queue lock because the consumer may dequeue
        /// from another thread.
        /// </summary>
        private void AddPostProcessPacket(PKS_PACKET packet)
        {
            lock (m_postProcessPackets)
            {
                m_postProcessPackets.Enqueue(packet);
            }
        }

        /// <summary>
        /// Returns the oldest queued GS_C packet, or null when the queue is empty. Any exception
        /// during dequeue is logged and also yields null, so callers can poll in a loop until null.
        /// </summary>
        public PKS_PACKET GetPostProcessPacket()
        {
            lock (m_postProcessPackets)
            {
                try
                {
                    if (0 != m_postProcessPackets.Count)
                    {
                        return m_postProcessPackets.Dequeue();
                    }
                }
                catch (Exception ex)
                {
                    Log.PrintError("GetPostProcessPacket() Error: " + ex.Message);
                }
            }

            return null;
        }
        #endregion
        #region sends
        /// <summary>
        /// Single exit point for all requests. When the connection is null, it returns before
        /// caching, so nothing is stored for a packet that was never sent. For non-exempt SUBs, it
        /// caches a copy built through PacketUtil.GetLastObject and Copy, then calls
        /// ConnectGameServer before handing the original to the connection.
        /// </summary>
        public void SendPacket(PKS_PACKET packet)
        {
            if(null == m_connection) 
                return;
            
            CGamePacket.SUP sup = (CGamePacket.SUP)packet.GetSUP();
            CGamePacket.SUB sub = (CGamePacket.SUB)packet.GetSUB();
			CDefine.DebugLog(string.Format("[SEND]  {0} | {1} ", sup, sub));

			if(!IsExceptErrorPacket(sub, packet.sError)){
				lock (m_dictLastSendPacket)
				{
					// Both branches store the same kind of copy; the first adds a new key and the
					// second overwrites the existing one, so each SUB keeps exactly one entry.
					if (!m_dictLastSendPacket.ContainsKey(sub))
					{
                        PKS_PACKET sendPacket = (PKS_PACKET)PacketUtil.GetLastObject(packet.GetSUP(), packet.GetSUB());
						sendPacket.Copy(packet);
						m_dictLastSendPacket.Add(sub, sendPacket);
						lastSendSub = (CGamePacket.SUB)sendPacket.GetSUB();
					}
					else
					{
                        PKS_PACKET sendPacket = (PKS_PACKET)PacketUtil.GetLastObject(packet.GetSUP(), packet.GetSUB());
						sendPacket.Copy(packet);
						m_dictLastSendPacket[sub] = sendPacket;
						lastSendSub = (CGamePacket.SUB)sendPacket.GetSUB();
					}
				}
			}
			
			// Runs before every send, including resends from SendC_GS_ErrorPacket and keep-alive
			// replies.
			CSingleton<CNetClient>.Instance.ConnectGameServer();
            m_connection.SendPacket(packet, true);
        }

        /// <summary>
        /// The password goes into strToken, the login ID into strUniqeID and the device key into
        /// strDeviceModel. The login type is Unity's Application.platform cast to a byte, and the
        /// language type is always 0.
        /// </summary>
        public void SendC_GS_REQ_LOGIN(string strVersion, string strLoginId, string strLoginPw, string strDeviceKey)
        {
            CGamePacket.C_GS_REQ_LOGIN packet = new CGamePacket.C_GS_REQ_LOGIN();
            packet.strVersion.str = strVersion;
            packet.cLanguageType.n = 0;
            packet.strToken.str = strLoginPw;
            packet.strUniqeID.str = strLoginId;
            packet.strDeviceModel.str = strDeviceKey;
            packet.cLoginType.n = (byte)Application.platform;

            SendPacket(packet);
        }
        /// <summary>
        /// The fields are filled in an order that does not follow the argument names: the nickname
        /// goes into strUniqeID, the login ID into strPass and the device key into strNewPass.
        /// </summary>
        public void SendC_GS_UPDATE_ID(string LoginId, string strNickName, string DeviceKey)
        {
            CGamePacket.C_GS_UPDATE_ID packet = new CGamePacket.C_GS_UPDATE_ID();
            packet.strUniqeID.str = strNickName;
            packet.strPass.str = LoginId;
            packet.strNewPass.str = DeviceKey;

            SendPacket(packet);
        }
         /// <summary>
         /// Does nothing beyond logging when sError is nonzero. On success it binds the account to
         /// the server's user sequence and copies the reply flags and times into CNetClient and the
         /// game user. It then sets the option alarm from bIsFenreto: true gives ALARM_ON, and
         /// anything else gives ALARM_OFF.
         /// </summary>
         void ProcessGS_C_RES_LOGIN(CGamePacket.GS_C_RES_LOGIN receivePacket)
        {
			CDefine.DebugLog("GS_C_RES_LOGIN Error:" + receivePacket.sError.ToString() + " UserIdx:" + receivePacket.ID.n.ToString() + "------------------------");
            if (receivePacket.sError != 0)
                return;

            CUserControl userCT = (CUserControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_USER_CONTROL);

            userCT.EditUserSeq(CSingleton<CClient>.Instance.GameUser.AccountID, receivePacket.ID.n);
            CSingleton<CClient>.Instance.GameUser.szUID = CSingleton<CNetClient>.Instance.ID;

            CSingleton<CNetClient>.Instance.UserSeq			= receivePacket.ID.n;
            // LoginStart comes from bCharacter here, and ProcessGS_C_NICKNAME sets it to true
            // later once a nickname request succeeds.
            CSingleton<CNetClient>.Instance.LoginStart			= receivePacket.bCharacter.b;
            CSingleton<CNetClient>.Instance.m_bEvent			= receivePacket.bEvent.b;        //이벤트 기간 (고인물)
            CSingleton<CNetClient>.Instance.m_bComplete			= true;
            CSingleton<CNetClient>.Instance.m_bPush 			= receivePacket.bTutorial.b;        //푸쉬
            CSingleton<CNetClient>.Instance.m_fTour				= receivePacket.ApModuleDate.time;
            CSingleton<CNetClient>.Instance.m_fInvest			= receivePacket.GCMModuleDate.time;
            CSingleton<CNetClient>.Instance.m_bManager			= receivePacket.bIsIphone5.b;      //관리자   
            CSingleton<CNetClient>.Instance.m_strSharePathURL	= receivePacket.svrAddr.str;
            CSingleton<CClient>.Instance.GameUser.bDisAccountStart 	= receivePacket.bIsFenreto.b;
            COptionControl optCT = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
            optCT.EAlarm  = CSingleton<CClient>.Instance.GameUser.bDisAccountStart == true ? COptionControl.E_ALARM.ALARM_ON : COptionControl.E_ALARM.ALARM_OFF;

            // A nickname request is sent when LoginStart is false or the local nickname differs
            // from the reply's serverTime string. An empty local nickname is first replaced by
            // "USR_" plus the sequence; for UserSeq 42 that gives "USR_42".
            if (!CSingleton<CNetClient>.Instance.LoginStart     // 닉네임이 등록 안되어 있거나
                || CSingleton<CNetClient>.Instance.m_strNickName != receivePacket.serverTime.str)
            {
                if (string.IsNullOrEmpty(CSingleton<CNetClient>.Instance.m_strNickName))
                    CSingleton<CNetClient>.Instance.m_strNickName = "USR_" + CSingleton<CNetClient>.Instance.UserSeq;
                // 닉네임 등록 
                SendC_GS_NICKNAME(CSingleton<CNetClient>.Instance.m_strNickName);
            }


			// 로컬 푸쉬 초기화
            PushManager.ReqRegistration = true;
        }
        /// <summary>
        /// A successful nickname reply marks LoginStart true; an error leaves it unchanged.
        /// </summary>
        private void ProcessGS_C_NICKNAME(CGamePacket.GS_C_NICKNAME receivePacket)
        {
			CDefine.DebugLog("GS_C_NICKNAME error:----------------------------------------" + (CommonNet.ErrorNum)receivePacket.sError);
            if (receivePacket.sError != 0)
                return;

            CSingleton<CNetClient>.Instance.LoginStart = true;
        }   
		#region send packet
        /// <summary>
        /// C_GS_KEEP_ALIVE is exempt, so these sends never enter the resend cache.
        /// </summary>
        public void SendC_GS_KEEP_ALIVE()
        {
            CGamePacket.C_GS_KEEP_ALIVE packet = new CGamePacket.C_GS_KEEP_ALIVE();
            SendPacket(packet);
		}
		public void SendC_GS_MAIN_ENTER(string signinKey)
		{
            CGamePacket.C_GS_MAIN_ENTER packet = new CGamePacket.C_GS_MAIN_ENTER();
			packet.strDeviceID.str = signinKey;
			SendPacket(packet);
		}
		public void SendC_GS_INVEN_ITEM()
		{
            CGamePacket.C_GS_INVEN_ITEM packet = new CGamePacket.C_GS_INVEN_ITEM();
			SendPacket(packet);
		}
        public void SendC_GS_SELECT_AVATAR(byte menusel)
        {
            CGamePacket.C_GS_SELECT_AVATAR packet = new CGamePacket.C_GS_SELECT_AVATAR();
            packet.curAvatarIdx.n = menusel;
            SendPacket(packet);
        }
        public void SendC_GS_SELECT_REWARD(int roomidx, short mapidx, int propIdx)
        {
            CGamePacket.C_GS_SELECT_REWARD packet = new CGamePacket.C_GS_SELECT_REWARD();
            packet.itemIdx.n = roomidx;
            packet.killCount.n = mapidx;
            packet.itemKind.n = propIdx;
            SendPacket(packet);
        }
        public void SendC_GS_PVP_REWARD()
        {
            CGamePacket.C_GS_PVP_REWARD packet = new CGamePacket.C_GS_PVP_REWARD();
            SendPacket(packet);
        }
        public void SendC_GS_PVP_GAME_RESULT(int nRoomIdx, bool bWin, bool bBlackJack, int nAceBonus)
        {
            CGamePacket.C_GS_PVP_GAME_RESULT packet = new CGamePacket.C_GS_PVP_GAME_RESULT();
            packet.errCode.n = nRoomIdx;
            packet.is_end.b = bWin;
            packet.is_forece.b = bBlackJack;
            packet.kill.n = nAceBonus;
            SendPacket(packet);
        }
        /// <summary>
        /// Each int is wrapped in a PInteger in list order; a null card list throws before anything
        /// is sent.
        /// </summary>
        public void SendC_GS_GAME_START(int mapindex, List<int> cardlist, bool opt)
        {
            CGamePacket.C_GS_GAME_START packet = new CGamePacket.C_GS_GAME_START();
            List<PInteger> cardset = new List<PInteger>();
            for (int i = 0; i < cardlist.Count; i++)
            {
                cardset.Add(new PInteger(cardlist[i]));
            }
            packet.mapIdx.n = mapindex;
            packet.items.array = cardset.ToArray();
            packet.bPreview.b     = opt; //옵션

            SendPacket(packet);
        }
        public void SendC_GS_GAME_END(bool game_continue = false)
        {
            CGamePacket.C_GS_GAME_END packet = new CGamePacket.C_GS_GAME_END();
            packet.bPreview.b = game_continue;
            SendPacket(packet);
        }
        /// <summary>
        /// The arguments do not fill fields of the same name. Room index goes to kill, win to
        /// isWin, blackjack to is_up, draw count to score, dealer ace bonus to defeat, open revenge
        /// count to lp, revenge result to dis, devil result to enemy and the devil flag to pause.
        /// </summary>
        public void SendC_GS_GAME_RESULT(int roomidx, bool bwin, bool bblackjack, int dealerAceBonus, int drawCount, int openRevengeCount, int revengeResult, int devilNdevilResult, bool bdevilndevil)
        {
            CGamePacket.C_GS_GAME_RESULT packet = new CGamePacket.C_GS_GAME_RESULT();

            packet.kill.n = roomidx;
            packet.isWin.b = bwin;
            packet.is_up.b = bblackjack;
            packet.score.n = drawCount;
            packet.defeat.n = dealerAceBonus;
            packet.lp.n = openRevengeCount;

            packet.dis.n = revengeResult;
            packet.enemy.n = devilNdevilResult;
            packet.pause.b = bdevilndevil;

            SendPacket(packet);

        }
        public void SendC_GS_EQUIP_ITEM(long menusel, byte eqslot)
        {
            CGamePacket.C_GS_EQUIP_ITEM packet = new CGamePacket.C_GS_EQUIP_ITEM();
            packet.uidx.n = menusel;
            packet.type.n = eqslot;
            SendPacket(packet);
        }
        public void SendC_GS_UPGRADE_ITEM(long item)
        {
            CGamePacket.C_GS_UPGRADE_ITEM packet = new CGamePacket.C_GS_UPGRADE_ITEM();
            packet.uidx.n = item;
            SendPacket(packet);
        }
        public void SendC_GS_RARITY_UP_ITEM(long item, bool flag)
        {
            CGamePacket.C_GS_RARITY_UP_ITEM packet = new CGamePacket.C_GS_RARITY_UP_ITEM();
            packet.uidx.n = item;
            packet.is_all.b = flag;
            
            SendPacket(packet);
        }
        /// <summary>
        /// Wraps the single item in a one-element list so it produces the same packet shape as the
        /// list overload below.
        /// </summary>
        public void SendC_GS_SELL_ITEM(CItem item)
        {
            CGamePacket.C_GS_SELL_ITEM packet = new CGamePacket.C_GS_SELL_ITEM();
            List<CGamePacket.PackItem> itemset = new List<CGamePacket.PackItem>();
            itemset.Add(new CGamePacket.PackItem(item));
            packet.itemList.array = itemset.ToArray();
            SendPacket(packet);
        }
        /// <summary>
        /// An empty list sends a packet with an empty item array rather than skipping the send.
        /// </summary>
        public void SendC_GS_SELL_ITEM(List<CItem> item)
        {
            CGamePacket.C_GS_SELL_ITEM packet = new CGamePacket.C_GS_SELL_ITEM();
            List<CGamePacket.PackItem> itemset = new List<CGamePacket.PackItem>();
            for (int i = 0; i < item.Count; i++)
            {
                itemset.Add(new CGamePacket.PackItem(item[i]));
            }
            packet.itemList.array = itemset.ToArray();
            SendPacket(packet);
        }
        /// <summary>
        /// Item IDs are wrapped as PLong in the given order.
        /// </summary>
        public void SendC_GS_CRAFT_ITEM(List<long> item)
        {
            CGamePacket.C_GS_CRAFT_ITEM packet = new CGamePacket.C_GS_CRAFT_ITEM();
            List<PLong> itemset = new List<PLong>();
            for (int i = 0; i < item.Count; i++)
            {
                itemset.Add(new PLong(item[i]));
            }
            packet.itemList.array = itemset.ToArray();
            SendPacket(packet);
        }
        public void SendC_GS_GIFT_GACHA()
        {
            CGamePacket.C_GS_GIFT_GACHA packet = new CGamePacket.C_GS_GIFT_GACHA();
            SendPacket(packet);
        }
        public void SendC_GS_SHOP_GACHA(int nPropId)
        {
            CGamePacket.C_GS_SHOP_GACHA packet = new CGamePacket.C_GS_SHOP_GACHA();
            packet.count.n = nPropId;
            SendPacket(packet);
        }
        public void SendC_GS_SHOP_ITEM(int nPropIdx, int nGetTime)
        {
            CGamePacket.C_GS_SHOP_ITEM packet = new CGamePacket.C_GS_SHOP_ITEM();
            packet.idx.n = nPropIdx;
            packet.count.n = nGetTime;
            SendPacket(packet);
        }
        /// <summary>
        /// C_GS_SHOP_PURCHASE is exempt, so a failed purchase is never resent automatically.
        /// </summary>
        public void SendC_GS_SHOP_PURCHASE(int nPropId)
        {
            CGamePacket.C_GS_SHOP_PURCHASE packet = new CGamePacket.C_GS_SHOP_PURCHASE();
            packet.idx.n = nPropId;
            SendPacket(packet);
        }		
        /// <summary>
        /// Arguments are placed in fields by position, not by name. The order ID goes to
        /// signedData, pay method to receipt, pay type to orderId, package name to signature,
        /// signature to country and the original JSON to currency. This request is exempt from the
        /// resend cache.
        /// </summary>
        public void SendC_GS_SHOP_CASH(int nPropIdx, string orderId,
                                       int nPayPrice, string payMethod, string payType, string packageName, string pdtName,
                                       string signature, string originalJson)
        {
            CGamePacket.C_GS_SHOP_CASH packet = new CGamePacket.C_GS_SHOP_CASH();
            packet.idx.n = nPropIdx;
            packet.signedData.str = orderId;
            packet.price.n = nPayPrice;
            packet.receipt.str = payMethod;
            packet.orderId.str = payType;
            packet.signature.str = packageName; 
            packet.productText.str = pdtName;
            packet.country.str = signature;
            packet.currency.str = originalJson;  
            SendPacket(packet);
        }
        /// <summary>
        /// The action type is sent in the receipt field; this request is exempt from caching like
        /// the other cash purchases.
        /// </summary>
        public void SendC_GS_SHOP_CASH_IPHONE(int nPropIdx, string actionType)
        {
            CGamePacket.C_GS_SHOP_CASH_IPHONE packet = new CGamePacket.C_GS_SHOP_CASH_IPHONE();
            packet.idx.n = nPropIdx;
            packet.receipt.str = actionType;
            SendPacket (packet);

        }
		/// <summary>
		/// As with SendC_GS_SHOP_CASH, fields do not follow the argument names. Order ID goes to
		/// code, charge amount to country, code to orderID, package name to pid, product name to
		/// currency, payment ID to totalPrice, signature to payDate and product ID to paymentSeq.
		/// </summary>
		public void SendC_GS_SHOP_CASH_NAVER(int nPropIdx, string orderId,
                                       		 string chargeAmount, string code, string packageName, string pdtName,
                                       		 string paymentId, string signature, string productId)
		{
            CGamePacket.C_GS_SHOP_CASH_NAVER packet = new CGamePacket.C_GS_SHOP_CASH_NAVER();
			packet.idx.n = nPropIdx;
			packet.code.str = orderId;
			packet.country.str = chargeAmount;
			packet.orderID.str = code;
			packet.pid.str = packageName;
			packet.currency.str = pdtName;
			packet.totalPrice.str = paymentId;
			packet.payDate.str = signature;
			packet.paymentSeq.str = productId;
			SendPacket(packet);
		}
        public void SendC_GS_SHOP_GOLD(int nPropId)
        {
            CGamePacket.C_GS_SHOP_GOLD packet = new CGamePacket.C_GS_SHOP_GOLD();
            packet.idx.n = nPropId;
            SendPacket(packet);
        }
        public void SendC_GS_SHOP_LIFE(int nPropId)
        {
            CGamePacket.C_GS_SHOP_LIFE packet = new CGamePacket.C_GS_SHOP_LIFE();
            packet.idx.n = nPropId;
            SendPacket(packet);
        }
        /// <summary>
        /// All admin requests are exempt, so they are never cached or resent.
        /// </summary>
        public void SendC_GS_ADMIN_LEVEL(short level)
        {
            CGamePacket.C_GS_ADMIN_LEVEL packet = new CGamePacket.C_GS_ADMIN_LEVEL();
            packet.level.n = level;
            SendPacket(packet);
        }
        public void SendC_GS_ADMIN_ITEM(int propertyid)
        {
            CGamePacket.C_GS_ADMIN_ITEM packet = new CGamePacket.C_GS_ADMIN_ITEM();
            packet.item.n = propertyid;
            SendPacket(packet);
        }
        public void SendC_GS_ADMIN_LIFE(int count)
        {
            CGamePacket.C_GS_ADMIN_LIFE packet = new CGamePacket.C_GS_ADMIN_LIFE();
            packet.life.n = count;    //라이프 개수로 사용
            SendPacket(packet);
        }
        public void SendC_GS_ADMIN_GOLD(int gold)
        {
            CGamePacket.C_GS_ADMIN_GOLD packet = new CGamePacket.C_GS_ADMIN_GOLD();
            packet.gold.n = gold;
            SendPacket(packet);
        }
        public void SendC_GS_ADMIN_CASH(int cash)
        {
            CGamePacket.C_GS_ADMIN_CASH packet = new CGamePacket.C_GS_ADMIN_CASH();
            packet.count.n = cash;
            SendPacket(packet);
        }
        public void SendC_GS_ADMIN_RESETALL()
        {
            CGamePacket.C_GS_ADMIN_RESETALL packet = new CGamePacket.C_GS_ADMIN_RESETALL();
            SendPacket(packet);
        }  
        public void SendC_GS_ADMIN_RESET()
        {
            CGamePacket.C_GS_ADMIN_RESET packet = new CGamePacket.C_GS_ADMIN_RESET();
            SendPacket(packet);
        }
        public void SendC_GS_PVP_READY_ENTER()
        {
            CGamePacket.C_GS_PVP_READY_ENTER packet = new CGamePacket.C_GS_PVP_READY_ENTER();
            SendPacket(packet);
        }
        public void SendC_GS_PVP_RECORD()
        {
            CGamePacket.C_GS_PVP_RECORD packet = new CGamePacket.C_GS_PVP_RECORD();
            SendPacket(packet);
        }
        /// <summary>
        /// The user sequence goes in send, the map index in index and the prop index in msgIndex.
        /// </summary>
        public void SendC_GS_PVP_REQ_INVITE_FRIEND(long useq, short mapIdx, int propIdx)
        {
            CGamePacket.C_GS_PVP_REQ_INVITE_FRIEND packet = new CGamePacket.C_GS_PVP_REQ_INVITE_FRIEND();
            packet.send.n = useq;
            packet.index.n = mapIdx;
            packet.msgIndex.n = propIdx;
            SendPacket(packet);
        }
        /// <summary>
        /// The user index list becomes friend_list in order; the sequence and map index go in
        /// matchUidx and requestIndex.
        /// </summary>
        public void SendC_GS_PVP_RES_INVITE_FRIEND(List<int> userIdx, long useq, short mapIdx)
        {
            CGamePacket.C_GS_PVP_RES_INVITE_FRIEND packet = new CGamePacket.C_GS_PVP_RES_INVITE_FRIEND();
            List<PInteger> user = new List<PInteger>();
            for (int i = 0; i < userIdx.Count; i++)
            {
                user.Add(new PInteger(userIdx[i]));
            }
            packet.friend_list.array = user.ToArray();
            packet.matchUidx.n = useq;
            packet.requestIndex.n = mapIdx;
            SendPacket(packet);
        }
        public void SendC_GS_PVP_REG(List<int> userIdx, int propIdx, long useq)
        {
            CGamePacket.C_GS_PVP_REG packet = new CGamePacket.C_GS_PVP_REG();
            List<PInteger> user = new List<PInteger>();
            for (int i = 0; i < userIdx.Count; i++)
            {
                user.Add(new PInteger(userIdx[i]));
            }
            packet.list.array = user.ToArray();
            packet.win.n = propIdx;
            packet.send.n = useq;
            SendPacket(packet);
        }
        public void SendC_GS_PVP_UN_REG()
        {
            CGamePacket.C_GS_PVP_UN_REG packet = new CGamePacket.C_GS_PVP_UN_REG();
            SendPacket(packet);
        }
        /// <summary>
        /// A null or empty success_train yields an empty items array. The other values are sent in
        /// gold, level, curXp and maxXp in argument order.
        /// </summary>
        public void SendC_GS_TUTORIAL_REWARD(byte reflag, int cash, int rcash, int pcash, int evt_trail, List<int> success_train)
        {
            List<PInteger> train = new List<PInteger>();
            if (success_train != null && success_train.Count > 0)
            {
                for (int i = 0; i < success_train.Count; i++)
                {
                    train.Add(new PInteger(success_train[i]));
                }
            }

            CGamePacket.C_GS_TUTORIAL_REWARD packet = new CGamePacket.C_GS_TUTORIAL_REWARD();
            packet.tutorialReward.n = reflag;
            packet.gold.n = cash;
            packet.level.n = rcash;
            packet.curXp.n = pcash;
            packet.maxXp.n = evt_trail;
            packet.items.array = train.ToArray();
            SendPacket(packet);
            
        }
        /// <summary>
        /// Only ALARM_ON sends true; every other value sends false.
        /// </summary>
        public void SendC_GS_OPTION_ALARM(COptionControl.E_ALARM alarm)
        {
            CGamePacket.C_GS_OPTION_ALARM packet = new CGamePacket.C_GS_OPTION_ALARM();
            packet.is_alram.b = alarm == COptionControl.E_ALARM.ALARM_ON ? true : false;
            SendPacket(packet);
        }
        /// <summary>
        /// IDs longer than 127 characters are split: the first 127 go into GCMMessage and the rest
        /// into GCMSender. A 200-character ID sends 127 and 73 characters; an ID of 127 or fewer is
        /// sent whole with an empty second part. A null ID throws at the length check.
        /// </summary>
        public void SendC_GS_OPTION_GCMID(string gcmid, int nVersion)
        {
            string strGcmId1 = "";
            string strGcmId2 = string.Empty;
            if (gcmid.Length > 127)
            {
                strGcmId1 = gcmid.Substring(0, 127);
                strGcmId2 = gcmid.Substring(127, gcmid.Length - 127);
            }
            else
                strGcmId1 = gcmid;

            CGamePacket.C_GS_OPTION_GCMID packet = new CGamePacket.C_GS_OPTION_GCMID();
            packet.GCMMessage.str = strGcmId1;
            packet.GCMSender.str = strGcmId2;
            packet.GCMExpiredTime.n = nVersion;
            SendPacket(packet);
        }
        /// <summary>
        /// Unlike the GCM variant, the ID is sent whole without splitting; the version goes in
        /// APExpiredTime.
        /// </summary>
        public void SendC_GS_OPTION_APNID(string apnid, int nVersion)	//ApnId
        {
            CGamePacket.C_GS_OPTION_APNID packet = new CGamePacket.C_GS_OPTION_APNID();
            packet.APMessage.str = apnid;
            packet.APExpiredTime.n = nVersion;

            SendPacket(packet);
        }
        /// <summary>
        /// Only the on value sends true.
        /// </summary>
        public void SendC_GS_OPTION_BATTLE_INVITE(COptionControl.e_BattleInvite flag)
        {
            CGamePacket.C_GS_OPTION_BATTLE_INVITE packet = new CGamePacket.C_GS_OPTION_BATTLE_INVITE();
            packet.isNotify.b = flag == COptionControl.e_BattleInvite.on ? true : false;
            SendPacket(packet);
        }
        public void SendC_GS_OPTION_PVP_WIN_MENT(string strWinMent)
        {
            CGamePacket.C_GS_OPTION_PVP_WIN_MENT packet = new CGamePacket.C_GS_OPTION_PVP_WIN_MENT();
            packet.winMent.str = strWinMent;
            SendPacket(packet);
        }
        public void SendC_GS_OPTION_REVIEW( bool bIsShowReview )
        {
            CGamePacket.C_GS_OPTION_REVIEW packet = new CGamePacket.C_GS_OPTION_REVIEW();
            packet.isReview.b = bIsShowReview;
            SendPacket(packet);
        }
        public void SendC_GS_DAILY_CHECK()
        {
            CGamePacket.C_GS_DAILY_CHECK packet = new CGamePacket.C_GS_DAILY_CHECK();
            SendPacket(packet);
        }
        public void SendC_GS_MAIL_LIST()
        {
            CGamePacket.C_GS_MAIL_LIST packet = new CGamePacket.C_GS_MAIL_LIST();
            SendPacket(packet);
        }
        public void SendC_GS_MAIL_CHECK()
        {
            CGamePacket.C_GS_MAIL_CHECK packet = new CGamePacket.C_GS_MAIL_CHECK();
            SendPacket(packet);
        }
        /// <summary>
        /// The second argument is sent in the isCancel field.
        /// </summary>
        public void SendC_GS_MAIL_ITEM(long mail, byte ngetitem)
        {
            CGamePacket.C_GS_MAIL_ITEM packet = new CGamePacket.C_GS_MAIL_ITEM();
            packet.mail_index.n = mail;
            packet.isCancel.n = ngetitem;

            SendPacket(packet);
        }
        /// <summary>
        /// Also called from ProcessGS_C_RES_LOGIN when the server's nickname does not match the
        /// local one.
        /// </summary>
        public void SendC_GS_NICKNAME(string str)
        {
            CGamePacket.C_GS_NICKNAME packet = new CGamePacket.C_GS_NICKNAME();
            packet.nick.str = str;
            SendPacket(packet);
        }  
        public void SendC_GS_CLEAR_MAP_LIST()
        {
            CGamePacket.C_GS_CLEAR_MAP_LIST packet = new CGamePacket.C_GS_CLEAR_MAP_LIST();
            SendPacket(packet);
        }
        public void SendC_GS_TYPE_ITEM(byte cType)
        {
            CGamePacket.C_GS_TYPE_ITEM packet = new CGamePacket.C_GS_TYPE_ITEM();
            packet.kind.n = cType;
            SendPacket(packet);
        }
        public void SendC_GS_DIS_ACCOUNT_REGIST()
        {
            CGamePacket.C_GS_DIS_ACCOUNT_REGIST packet = new CGamePacket.C_GS_DIS_ACCOUNT_REGIST();
            SendPacket(packet);
        }
        public void SendC_GS_DIS_ACCOUNT_CANCEL(bool OPT)
        {
            CGamePacket.C_GS_DIS_ACCOUNT_CANCEL packet = new CGamePacket.C_GS_DIS_ACCOUNT_CANCEL();
            packet.bConfrim.b = OPT;
            SendPacket(packet);
        }
        public void SendC_GS_FRIEND_LIST()
        {
            CGamePacket.C_GS_FRIEND_LIST packet = new CGamePacket.C_GS_FRIEND_LIST();
            SendPacket(packet);
        }
        public void SendC_GS_FRIEND_RECOMMEND()
        {
            CGamePacket.C_GS_FRIEND_RECOMMEND packet = new CGamePacket.C_GS_FRIEND_RECOMMEND();
            SendPacket(packet);
        }
        public void SendC_GS_FRIEND_INVITE_LIST()
        {
            CGamePacket.C_GS_FRIEND_INVITE_LIST packet = new CGamePacket.C_GS_FRIEND_INVITE_LIST();
            SendPacket(packet);
        }
        public void SendC_GS_FRIEND_GIFT(long f_useq)
        {
            CGamePacket.C_GS_FRIEND_GIFT packet = new CGamePacket.C_GS_FRIEND_GIFT();
            packet.uidx.n = f_useq;
            SendPacket(packet);
        }
        public void SendC_GS_FRIEND_REMOVE(long f_useq)
        {
            CGamePacket.C_GS_FRIEND_REMOVE packet = new CGamePacket.C_GS_FRIEND_REMOVE();
            packet.uidx.n = f_useq;
            SendPacket(packet);
        }
        public void SendC_GS_FRIEND_INVITE(long targetUseq)
        {
            CGamePacket.C_GS_FRIEND_INVITE packet = new CGamePacket.C_GS_FRIEND_INVITE();
            packet.index.n = targetUseq;
            SendPacket(packet);
        }
        public void SendC_GS_FRIEND_INVITE_REQUEST(long useq, bool isOK)
        {
            CGamePacket.C_GS_FRIEND_INVITE_REQUEST packet = new CGamePacket.C_GS_FRIEND_INVITE_REQUEST();
            packet.index.n = useq;
            packet.bConfirm.b = isOK;
            SendPacket(packet);
        }
        public void SendC_GS_FRIEND_INVITE_CANCEL(long f_useq)
        {
            CGamePacket.C_GS_FRIEND_INVITE_CANCEL packet = new CGamePacket.C_GS_FRIEND_INVITE_CANCEL();
            packet.index.n = f_useq;
            SendPacket(packet);
        }
        public void SendC_GS_FRIEND_SET(string setDesc)
        {
            CGamePacket.C_GS_FRIEND_SET packet = new CGamePacket.C_GS_FRIEND_SET();
            packet.msg.str = setDesc;
            SendPacket(packet);
        }
        public void SendC_GS_FRIEND_VIEW(long f_useq)
        {
            CGamePacket.C_GS_FRIEND_VIEW packet = new CGamePacket.C_GS_FRIEND_VIEW();
            packet.uidx.n = f_useq;
            SendPacket(packet);
        }
        public void SendC_GS_KAKAO_INVITE_LIST()
        {
            CGamePacket.C_GS_KAKAO_INVITE_LIST packet = new CGamePacket.C_GS_KAKAO_INVITE_LIST();
            SendPacket(packet);
        }
        public void SendC_GS_KAKAO_INVITE(string kakao_id)
        {
            CGamePacket.C_GS_KAKAO_INVITE packet = new CGamePacket.C_GS_KAKAO_INVITE();
            packet.uuid.str = kakao_id;
            SendPacket(packet);
        }
        public void SendC_GS_QUEST_LIST()
        {
            CGamePacket.C_GS_QUEST_LIST packet = new CGamePacket.C_GS_QUEST_LIST();
            SendPacket(packet);
        }
        public void SendC_GS_QUEST_PROCESS(int quest_type, int cnt)
        {
            CGamePacket.C_GS_QUEST_PROCESS packet = new CGamePacket.C_GS_QUEST_PROCESS();
            packet.index.n = quest_type;
            packet.count.n = cnt;
            SendPacket(packet);
        }
        public void SendC_GS_QUEST_FRIEND(int quest_type, long f_useq)
        {
            CGamePacket.C_GS_QUEST_FRIEND packet = new CGamePacket.C_GS_QUEST_FRIEND();
            packet.index.n = quest_type;
            packet.send.n = f_useq;
            SendPacket(packet);
        }
        public void SendC_GS_QUEST_REWARD(int dayid)
        {
            CGamePacket.C_GS_QUEST_REWARD packet = new CGamePacket.C_GS_QUEST_REWARD();
            packet.index.n = dayid;
            SendPacket(packet);
        }
        public void SendC_GS_EVENT_LIST()
        {
            CGamePacket.C_GS_EVENT_LIST packet = new CGamePacket.C_GS_EVENT_LIST();
            SendPacket(packet);
        }
        /// <summary>
        /// Copies the event's fields into a PackEvent, then assigns it into the request. Up to
        /// three rewards are carried as type/value pairs in weekParameter/current, isRead/next_time
        /// and status/count. Missing rewards are sent as zeros, and any rewards beyond the third
        /// are not sent.
        /// </summary>
        public void SendC_GS_EVENT_CONTINUE(CEventProcess pEvent)
        {
            CGamePacket.PackEvent pack = new CGamePacket.PackEvent();
            pack.index.n       = pEvent.bGroupIndex;
            pack.detail.n     = pEvent.iIndex;
            pack.link.str  = pEvent.name;
            pack.btnType.n           = (byte)pEvent.eventType;
            pack.start_last_login.n    = pEvent.startValue;
            pack.start_level.n         = pEvent.endType;
            pack.end_level.n  = pEvent.endValue;
            pack.start_dan.n    = (byte)pEvent.endEvent;
            pack.end_dan.n   = pEvent.isRepeat;
            pack.start_time.time         = pEvent.start;
            pack.end_time.time    = pEvent.end;

            // With two rewards, for example, the first two pairs are filled and status and count
            // are sent as 0.
            if (pEvent.stReward.Count > 0)
            {
                pack.weekParameter.n          = (byte)pEvent.stReward[0].type;
                pack.current.n            = pEvent.stReward[0].value;
            }
            else
            {
                pack.weekParameter.n        = 0;
                pack.current.n       = 0;
            }
            if (pEvent.stReward.Count > 1)
			{
				pack.isRead.n	        = (byte)pEvent.stReward[1].type;
				pack.next_time.n			= pEvent.stReward[1].value;
			}
			else 
			{
				pack.isRead.n         = 0;
				pack.next_time.n        = 0;
			}
			if (pEvent.stReward.Count > 2)
			{
				pack.status.n	        = (byte)pEvent.stReward[2].type;
				pack.count.n			= pEvent.stReward[2].value;
			}
			else 
			{
				pack.status.n         = 0;
				pack.count.n        = 0;
			}
            CGamePacket.C_GS_EVENT_CONTINUE packet = new CGamePacket.C_GS_EVENT_CONTINUE();
            packet.eventInfo.Assign(pack);
            SendPacket(packet);
        }
        public void SendC_GS_EVENT_COUPON(int eventIdx, int eventSeq)
        {
            CGamePacket.C_GS_EVENT_COUPON packet = new CGamePacket.C_GS_EVENT_COUPON();
            packet.eventId.n = eventIdx;
            packet.couponSeq.n = eventSeq;
            SendPacket(packet);
        }
        public void SendC_GS_EVENT_REVIEW()
        {
            CGamePacket.C_GS_EVENT_REVIEW packet = new CGamePacket.C_GS_EVENT_REVIEW();
            SendPacket(packet);
        }
        public void SendC_GS_FLAG_EGG()
        {
            CGamePacket.C_GS_FLAG_EGG packet = new CGamePacket.C_GS_FLAG_EGG();
            SendPacket(packet);
        }
        public void SendC_GS_PICK_LOTTERY(int pos)
        {
            CGamePacket.C_GS_PICK_LOTTERY packet = new CGamePacket.C_GS_PICK_LOTTERY();
            packet.lottoNum.n = pos;
            SendPacket(packet);
        }
        /// <summary>
        /// The caller's flag goes in bronze, and gravel is always sent as true.
        /// </summary>
        public void SendC_GS_GET_LOTTERYBOARD(bool bOpen)
        {
            CGamePacket.C_GS_GET_LOTTERYBOARD packet = new CGamePacket.C_GS_GET_LOTTERYBOARD();
            packet.bronze.b = bOpen;
            packet.gravel.b = true;
            SendPacket(packet);
        }
        public void SendC_GS_SHARE_REWARD(int reward)
        {
            CGamePacket.C_GS_SHARE_REWARD packet = new CGamePacket.C_GS_SHARE_REWARD();
            packet.kind.n = reward;
            SendPacket(packet);
        }
        public void SendC_GS_EVENT_SHOP()
        {
            CGamePacket.C_GS_EVENT_SHOP packet = new CGamePacket.C_GS_EVENT_SHOP();
            SendPacket(packet);
        }
        #endregion
        #endregion
    }
}
