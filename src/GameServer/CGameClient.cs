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
		private Queue<PKS_PACKET>   	m_postProcessPackets   = new Queue<PKS_PACKET>();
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

		CGamePacket.SUB lastSendSub;
		PKS_PACKET m_lastErrorPacket = new PKS_PACKET();
		Dictionary<CGamePacket.SUB, PKS_PACKET> m_dictLastSendPacket = new Dictionary<CGamePacket.SUB, PKS_PACKET>();
		public bool SendC_GS_ErrorPacket()
		{
			lock (m_lastErrorPacket)
			{
				lock (m_dictLastSendPacket)
				{
					if (m_lastErrorPacket.GetSize() != 0)
					{
						CGamePacket.SUB sub = (CGamePacket.SUB)m_lastErrorPacket.GetSUB() - 1;
						if (m_dictLastSendPacket.ContainsKey(sub))
						{
							CDefine.DebugLog("error send : " + sub);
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
			m_lastErrorPacket.Dispose();
		}

		public bool ExistsErrorPacket()
		{
			lock (m_lastErrorPacket)
				return m_lastErrorPacket.GetSize() != 0;
		}

		public bool ExistLastPacket()
		{
			return lastSendSub == CGamePacket.SUB.NONE;
		}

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
			if (null == packet)
				return;
			
			CGamePacket.SUP sup = (CGamePacket.SUP)packet.GetSUP();
			CGamePacket.SUB sub = (CGamePacket.SUB)packet.GetSUB();
			if(!IsExceptErrorPacket(sub, packet.sError)){
				if(packet.sError != 0)
				{
					lock (m_lastErrorPacket)
					{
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
					lastSendSub = CGamePacket.SUB.NONE;
				}
			}
			switch (sup)
			{
				case CGamePacket.SUP.GS_C: 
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
                            SendC_GS_KEEP_ALIVE();
                            m_fKeepAlive = CSingleton<CClock>.Instance.ProcessTime();
                            break;
					}
					break;
			}
		}

        public override void OnInitCryptCallBack()
        {
            SendC_GS_REQ_LOGIN(ResourceSwitcher.GetCurrentVersion()
                                             , CSingleton<CNetClient>.Instance.m_strLoginId
                                             , CSingleton<CNetClient>.Instance.m_strLoginPw
                                             , string.Empty);
        }

        #region packet processing
        private void AddPostProcessPacket(PKS_PACKET packet)
        {
            lock (m_postProcessPackets)
            {
                m_postProcessPackets.Enqueue(packet);
            }
        }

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
			
			CSingleton<CNetClient>.Instance.ConnectGameServer();
            m_connection.SendPacket(packet, true);
        }

        public void SendC_GS_REQ_LOGIN(string strVersion, string strLoginId, string strLoginPw, string strDeviceKey)
        {
            CGamePacket.C_GS_REQ_LOGIN packet = new CGamePacket.C_GS_REQ_LOGIN();
            packet.strVersion.str = strVersion;
            packet.cCountry.n = 0;
            packet.strInfoKey.str = strLoginPw;
            packet.strLoginID.str = strLoginId;
            packet.strLoginPW.str = strDeviceKey;
            packet.cDeviceType.n = (byte)Application.platform;

            SendPacket(packet);
        }
        public void SendC_GS_UPDATE_ID(string LoginId, string strNickName, string DeviceKey)
        {
            CGamePacket.C_GS_UPDATE_ID packet = new CGamePacket.C_GS_UPDATE_ID();
            packet.strNickName.str = strNickName;
            packet.strLoginID.str = LoginId;
            packet.strLoginPW.str = DeviceKey;

            SendPacket(packet);
        }
         void ProcessGS_C_RES_LOGIN(CGamePacket.GS_C_RES_LOGIN receivePacket)
        {
			CDefine.DebugLog("GS_C_RES_LOGIN Error:" + receivePacket.sError.ToString() + " UserIdx:" + receivePacket.nUserIdx.n.ToString() + "------------------------");
            if (receivePacket.sError != 0)
                return;

            CUserControl userCT = (CUserControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_USER_CONTROL);

            userCT.EditUserSeq(CSingleton<CClient>.Instance.m_stPlayer.nUSeq, receivePacket.nUserIdx.n);
            CSingleton<CClient>.Instance.m_stPlayer.strLoginID = CSingleton<CNetClient>.Instance.m_strLoginId;

            CSingleton<CNetClient>.Instance.m_nUserIdx			= receivePacket.nUserIdx.n;
            CSingleton<CNetClient>.Instance.m_bIsNickName		= receivePacket.bBanUser.b;
            CSingleton<CNetClient>.Instance.m_bEvent			= receivePacket.bEvent.b;        //이벤트 기간 (고인물)
            CSingleton<CNetClient>.Instance.m_bPP				= true;
            CSingleton<CNetClient>.Instance.m_bPush 			= receivePacket.bAlarm.b;        //푸쉬
            CSingleton<CNetClient>.Instance.m_fTour				= receivePacket.fTour.time;
            CSingleton<CNetClient>.Instance.m_fInvest			= receivePacket.fInvest.time;
            CSingleton<CNetClient>.Instance.m_bManager			= receivePacket.bManager.b;      //관리자   
            CSingleton<CNetClient>.Instance.m_strSharePathURL	= receivePacket.strSharePathURL.str;
            CSingleton<CClient>.Instance.m_stPlayer.bDisAccountStart 	= receivePacket.bIsDisAccountStart.b;
            COptionControl optCT = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
            optCT.m_eAlarm  = CSingleton<CClient>.Instance.m_stPlayer.bDisAccountStart == true ? COptionControl.E_ALARM.E_NEED : COptionControl.E_ALARM.E_NOT_NEED;

            if (!CSingleton<CNetClient>.Instance.m_bIsNickName     // 닉네임이 등록 안되어 있거나
                || CSingleton<CNetClient>.Instance.m_strNickName != receivePacket.strUserNick.str)
            {
                if (string.IsNullOrEmpty(CSingleton<CNetClient>.Instance.m_strNickName))
                    CSingleton<CNetClient>.Instance.m_strNickName = "USR_" + CSingleton<CNetClient>.Instance.m_nUserIdx;
                // 닉네임 등록 
                SendC_GS_NICKNAME(CSingleton<CNetClient>.Instance.m_strNickName);
            }


			// 로컬 푸쉬 초기화
            PushManager.ReqRegistration = true;
        }
        private void ProcessGS_C_NICKNAME(CGamePacket.GS_C_NICKNAME receivePacket)
        {
			CDefine.DebugLog("GS_C_NICKNAME error:----------------------------------------" + (CommonNet.ErrorNum)receivePacket.sError);
            if (receivePacket.sError != 0)
                return;

            CSingleton<CNetClient>.Instance.m_bIsNickName = true;
        }   
		#region send packet
        public void SendC_GS_KEEP_ALIVE()
        {
            CGamePacket.C_GS_KEEP_ALIVE packet = new CGamePacket.C_GS_KEEP_ALIVE();
            SendPacket(packet);
		}
		public void SendC_GS_MAIN_ENTER(string signinKey)
		{
            CGamePacket.C_GS_MAIN_ENTER packet = new CGamePacket.C_GS_MAIN_ENTER();
			packet.strSigninKey.str = signinKey;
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
            packet.cSlotNo.n = menusel;
            SendPacket(packet);
        }
        public void SendC_GS_SELECT_REWARD(int roomidx, short mapidx, int propIdx)
        {
            CGamePacket.C_GS_SELECT_REWARD packet = new CGamePacket.C_GS_SELECT_REWARD();
            packet.nRoomIdx.n = roomidx;
            packet.sMapIdx.n = mapidx;
            packet.nPropIdx.n = propIdx;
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
            packet.nRoomIdx.n = nRoomIdx;
            packet.bWin.b = bWin;
            packet.bBlackjack.b = bBlackJack;
            packet.nAceBonus.n = nAceBonus;
            SendPacket(packet);
        }
        public void SendC_GS_GAME_START(int mapindex, List<int> cardlist, bool opt)
        {
            CGamePacket.C_GS_GAME_START packet = new CGamePacket.C_GS_GAME_START();
            List<PInteger> cardset = new List<PInteger>();
            for (int i = 0; i < cardlist.Count; i++)
            {
                cardset.Add(new PInteger(cardlist[i]));
            }
            packet.nMapIdx.n = mapindex;
            packet.nCardlist.array = cardset.ToArray();
            packet.bChairDoubling.b     = opt; //옵션

            SendPacket(packet);
        }
        public void SendC_GS_GAME_END(bool game_continue = false)
        {
            CGamePacket.C_GS_GAME_END packet = new CGamePacket.C_GS_GAME_END();
            packet.bContinue.b = game_continue;
            SendPacket(packet);
        }
        public void SendC_GS_GAME_RESULT(int roomidx, bool bwin, bool bblackjack, int dealerAceBonus, int drawCount, int openRevengeCount, int revengeResult, int devilNdevilResult, bool bdevilndevil)
        {
            CGamePacket.C_GS_GAME_RESULT packet = new CGamePacket.C_GS_GAME_RESULT();

            packet.nRoomIdx.n = roomidx;
            packet.bWin.b = bwin;
            packet.bBlackJack.b = bblackjack;
            packet.nDrawCount.n = drawCount;
            packet.nDealerAceBonus.n = dealerAceBonus;
            packet.nOpenRevengeCount.n = openRevengeCount;

            packet.nRevengeResult.n = revengeResult;
            packet.nDevilNdevil.n = devilNdevilResult;
            packet.bDevilNdevil.b = bdevilndevil;

            SendPacket(packet);

        }
        public void SendC_GS_EQUIP_ITEM(long menusel, byte eqslot)
        {
            CGamePacket.C_GS_EQUIP_ITEM packet = new CGamePacket.C_GS_EQUIP_ITEM();
            packet.lItemUSeq.n = menusel;
            packet.cEquipSlot.n = eqslot;
            SendPacket(packet);
        }
        public void SendC_GS_UPGRADE_ITEM(long item)
        {
            CGamePacket.C_GS_UPGRADE_ITEM packet = new CGamePacket.C_GS_UPGRADE_ITEM();
            packet.lItemUSeq.n = item;
            SendPacket(packet);
        }
        public void SendC_GS_RARITY_UP_ITEM(long item, bool flag)
        {
            CGamePacket.C_GS_RARITY_UP_ITEM packet = new CGamePacket.C_GS_RARITY_UP_ITEM();
            packet.lItemUSeq.n = item;
            packet.bIsRare.b = flag;
            
            SendPacket(packet);
        }
        public void SendC_GS_SELL_ITEM(CItem item)
        {
            CGamePacket.C_GS_SELL_ITEM packet = new CGamePacket.C_GS_SELL_ITEM();
            List<CGamePacket.PackItem> itemset = new List<CGamePacket.PackItem>();
            itemset.Add(new CGamePacket.PackItem(item));
            packet.ItemSellCnt.array = itemset.ToArray();
            SendPacket(packet);
        }
        public void SendC_GS_SELL_ITEM(List<CItem> item)
        {
            CGamePacket.C_GS_SELL_ITEM packet = new CGamePacket.C_GS_SELL_ITEM();
            List<CGamePacket.PackItem> itemset = new List<CGamePacket.PackItem>();
            for (int i = 0; i < item.Count; i++)
            {
                itemset.Add(new CGamePacket.PackItem(item[i]));
            }
            packet.ItemSellCnt.array = itemset.ToArray();
            SendPacket(packet);
        }
        public void SendC_GS_CRAFT_ITEM(List<long> item)
        {
            CGamePacket.C_GS_CRAFT_ITEM packet = new CGamePacket.C_GS_CRAFT_ITEM();
            List<PLong> itemset = new List<PLong>();
            for (int i = 0; i < item.Count; i++)
            {
                itemset.Add(new PLong(item[i]));
            }
            packet.ItemgenUIdx.array = itemset.ToArray();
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
            packet.nPropIdx.n = nPropId;
            SendPacket(packet);
        }
        public void SendC_GS_SHOP_ITEM(int nPropIdx, int nGetTime)
        {
            CGamePacket.C_GS_SHOP_ITEM packet = new CGamePacket.C_GS_SHOP_ITEM();
            packet.nPropIdx.n = nPropIdx;
            packet.nGetTime.n = nGetTime;
            SendPacket(packet);
        }
        public void SendC_GS_SHOP_PURCHASE(int nPropId)
        {
            CGamePacket.C_GS_SHOP_PURCHASE packet = new CGamePacket.C_GS_SHOP_PURCHASE();
            packet.nPropIdx.n = nPropId;
            SendPacket(packet);
        }		
        public void SendC_GS_SHOP_CASH(int nPropIdx, string orderId,
                                       int nPayPrice, string payMethod, string payType, string packageName, string pdtName,
                                       string signature, string originalJson)
        {
            CGamePacket.C_GS_SHOP_CASH packet = new CGamePacket.C_GS_SHOP_CASH();
            packet.nPropIdx.n = nPropIdx;
            packet.strOrderId.str = orderId;
            packet.nPayPrice.n = nPayPrice;
            packet.strPayMethod.str = payMethod;
            packet.strPayType.str = payType;
            packet.strPackageName.str = packageName; 
            packet.strPdtName.str = pdtName;
            packet.strSignature.str = signature;
            packet.strOriginalJson.str = originalJson;  
            SendPacket(packet);
        }
        public void SendC_GS_SHOP_CASH_IPHONE(int nPropIdx, string actionType)
        {
            CGamePacket.C_GS_SHOP_CASH_IPHONE packet = new CGamePacket.C_GS_SHOP_CASH_IPHONE();
            packet.nPropIdx.n = nPropIdx;
            packet.strActionType.str = actionType;
            SendPacket (packet);

        }
		public void SendC_GS_SHOP_CASH_NAVER(int nPropIdx, string orderId,
                                       		 string chargeAmount, string code, string packageName, string pdtName,
                                       		 string paymentId, string signature, string productId)
		{
            CGamePacket.C_GS_SHOP_CASH_NAVER packet = new CGamePacket.C_GS_SHOP_CASH_NAVER();
			packet.nPropIdx.n = nPropIdx;
			packet.strOrderId.str = orderId;
			packet.strChargeAmount.str = chargeAmount;
			packet.strCode.str = code;
			packet.strPackageName.str = packageName;
			packet.strPdtName.str = pdtName;
			packet.strPaymentId.str = paymentId;
			packet.strSignature.str = signature;
			packet.strProductId.str = productId;
			SendPacket(packet);
		}
        public void SendC_GS_SHOP_GOLD(int nPropId)
        {
            CGamePacket.C_GS_SHOP_GOLD packet = new CGamePacket.C_GS_SHOP_GOLD();
            packet.nPrice.n = nPropId;
            SendPacket(packet);
        }
        public void SendC_GS_SHOP_LIFE(int nPropId)
        {
            CGamePacket.C_GS_SHOP_LIFE packet = new CGamePacket.C_GS_SHOP_LIFE();
            packet.nRechargeTime.n = nPropId;
            SendPacket(packet);
        }
        public void SendC_GS_ADMIN_LEVEL(short level)
        {
            CGamePacket.C_GS_ADMIN_LEVEL packet = new CGamePacket.C_GS_ADMIN_LEVEL();
            packet.sLevel.n = level;
            SendPacket(packet);
        }
        public void SendC_GS_ADMIN_ITEM(int propertyid)
        {
            CGamePacket.C_GS_ADMIN_ITEM packet = new CGamePacket.C_GS_ADMIN_ITEM();
            packet.nPropIdx.n = propertyid;
            SendPacket(packet);
        }
        public void SendC_GS_ADMIN_LIFE(int count)
        {
            CGamePacket.C_GS_ADMIN_LIFE packet = new CGamePacket.C_GS_ADMIN_LIFE();
            packet.nPrice.n = count;    //라이프 개수로 사용
            SendPacket(packet);
        }
        public void SendC_GS_ADMIN_GOLD(int gold)
        {
            CGamePacket.C_GS_ADMIN_GOLD packet = new CGamePacket.C_GS_ADMIN_GOLD();
            packet.nGoldCnt.n = gold;
            SendPacket(packet);
        }
        public void SendC_GS_ADMIN_CASH(int cash)
        {
            CGamePacket.C_GS_ADMIN_CASH packet = new CGamePacket.C_GS_ADMIN_CASH();
            packet.nCashCnt.n = cash;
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
        public void SendC_GS_PVP_REQ_INVITE_FRIEND(long useq, short mapIdx, int propIdx)
        {
            CGamePacket.C_GS_PVP_REQ_INVITE_FRIEND packet = new CGamePacket.C_GS_PVP_REQ_INVITE_FRIEND();
            packet.lUseq.n = useq;
            packet.sMapIdx.n = mapIdx;
            packet.nPropIdx.n = propIdx;
            SendPacket(packet);
        }
        public void SendC_GS_PVP_RES_INVITE_FRIEND(List<int> userIdx, long useq, short mapIdx)
        {
            CGamePacket.C_GS_PVP_RES_INVITE_FRIEND packet = new CGamePacket.C_GS_PVP_RES_INVITE_FRIEND();
            List<PInteger> user = new List<PInteger>();
            for (int i = 0; i < userIdx.Count; i++)
            {
                user.Add(new PInteger(userIdx[i]));
            }
            packet.nUsers.array = user.ToArray();
            packet.lReqUseq.n = useq;
            packet.sMapIdx.n = mapIdx;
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
            packet.nUserIdx.array = user.ToArray();
            packet.nPropIdx.n = propIdx;
            packet.lReqUseq.n = useq;
            SendPacket(packet);
        }
        public void SendC_GS_PVP_UN_REG()
        {
            CGamePacket.C_GS_PVP_UN_REG packet = new CGamePacket.C_GS_PVP_UN_REG();
            SendPacket(packet);
        }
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
            packet.cReflag.n = reflag;
            packet.nCashReward.n = cash;
            packet.nReCashReward.n = rcash;
            packet.nPCashReward.n = pcash;
            packet.nEvtTrainReward.n = evt_trail;
            packet.nSuccessTrain.array = train.ToArray();
            SendPacket(packet);
            
        }
        public void SendC_GS_OPTION_ALARM(COptionControl.E_ALARM alarm)
        {
            CGamePacket.C_GS_OPTION_ALARM packet = new CGamePacket.C_GS_OPTION_ALARM();
            packet.bAlarm.b = alarm == COptionControl.E_ALARM.E_NEED ? true : false;
            SendPacket(packet);
        }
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
            packet.strGcmId1.str = strGcmId1;
            packet.strGcmId2.str = strGcmId2;
            packet.nSendVersion.n = nVersion;
            SendPacket(packet);
        }
        public void SendC_GS_OPTION_APNID(string apnid, int nVersion)	//ApnId
        {
            CGamePacket.C_GS_OPTION_APNID packet = new CGamePacket.C_GS_OPTION_APNID();
            packet.strApnId.str = apnid;
            packet.nSendVersion.n = nVersion;

            SendPacket(packet);
        }
        public void SendC_GS_OPTION_BATTLE_INVITE(COptionControl.e_BattleInvite flag)
        {
            CGamePacket.C_GS_OPTION_BATTLE_INVITE packet = new CGamePacket.C_GS_OPTION_BATTLE_INVITE();
            packet.m_iPush.b = flag == COptionControl.e_BattleInvite.E_RECV ? true : false;
            SendPacket(packet);
        }
        public void SendC_GS_OPTION_PVP_WIN_MENT(string strWinMent)
        {
            CGamePacket.C_GS_OPTION_PVP_WIN_MENT packet = new CGamePacket.C_GS_OPTION_PVP_WIN_MENT();
            packet.strWinMent.str = strWinMent;
            SendPacket(packet);
        }
        public void SendC_GS_OPTION_REVIEW( bool bIsShowReview )
        {
            CGamePacket.C_GS_OPTION_REVIEW packet = new CGamePacket.C_GS_OPTION_REVIEW();
            packet.m_bIsShow.b = bIsShowReview;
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
        public void SendC_GS_MAIL_ITEM(long mail, byte ngetitem)
        {
            CGamePacket.C_GS_MAIL_ITEM packet = new CGamePacket.C_GS_MAIL_ITEM();
            packet.nMW_IDX.n = mail;
            packet.cNGETITEM.n = ngetitem;

            SendPacket(packet);
        }
        public void SendC_GS_NICKNAME(string str)
        {
            CGamePacket.C_GS_NICKNAME packet = new CGamePacket.C_GS_NICKNAME();
            packet.strNickName.str = str;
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
            packet.cType.n = cType;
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
            packet.bOptOut.b = OPT;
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
            packet.lFriendUseq.n = f_useq;
            SendPacket(packet);
        }
        public void SendC_GS_FRIEND_REMOVE(long f_useq)
        {
            CGamePacket.C_GS_FRIEND_REMOVE packet = new CGamePacket.C_GS_FRIEND_REMOVE();
            packet.lFriendUseq.n = f_useq;
            SendPacket(packet);
        }
        public void SendC_GS_FRIEND_INVITE(long targetUseq)
        {
            CGamePacket.C_GS_FRIEND_INVITE packet = new CGamePacket.C_GS_FRIEND_INVITE();
            packet.lTargetUseq.n = targetUseq;
            SendPacket(packet);
        }
        public void SendC_GS_FRIEND_INVITE_REQUEST(long useq, bool isOK)
        {
            CGamePacket.C_GS_FRIEND_INVITE_REQUEST packet = new CGamePacket.C_GS_FRIEND_INVITE_REQUEST();
            packet.lRequestUseq.n = useq;
            packet.bIsOK.b = isOK;
            SendPacket(packet);
        }
        public void SendC_GS_FRIEND_INVITE_CANCEL(long f_useq)
        {
            CGamePacket.C_GS_FRIEND_INVITE_CANCEL packet = new CGamePacket.C_GS_FRIEND_INVITE_CANCEL();
            packet.lFriendUseq.n = f_useq;
            SendPacket(packet);
        }
        public void SendC_GS_FRIEND_SET(string setDesc)
        {
            CGamePacket.C_GS_FRIEND_SET packet = new CGamePacket.C_GS_FRIEND_SET();
            packet.strDesc.str = setDesc;
            SendPacket(packet);
        }
        public void SendC_GS_FRIEND_VIEW(long f_useq)
        {
            CGamePacket.C_GS_FRIEND_VIEW packet = new CGamePacket.C_GS_FRIEND_VIEW();
            packet.lViewFriendUseq.n = f_useq;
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
            packet.strKakaoID.str = kakao_id;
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
            packet.nQuestType.n = quest_type;
            packet.nCnt.n = cnt;
            SendPacket(packet);
        }
        public void SendC_GS_QUEST_FRIEND(int quest_type, long f_useq)
        {
            CGamePacket.C_GS_QUEST_FRIEND packet = new CGamePacket.C_GS_QUEST_FRIEND();
            packet.nQuestType.n = quest_type;
            packet.lFriendUseq.n = f_useq;
            SendPacket(packet);
        }
        public void SendC_GS_QUEST_REWARD(int dayid)
        {
            CGamePacket.C_GS_QUEST_REWARD packet = new CGamePacket.C_GS_QUEST_REWARD();
            packet.nDayId.n = dayid;
            SendPacket(packet);
        }
        public void SendC_GS_EVENT_LIST()
        {
            CGamePacket.C_GS_EVENT_LIST packet = new CGamePacket.C_GS_EVENT_LIST();
            SendPacket(packet);
        }
        public void SendC_GS_EVENT_CONTINUE(CEventProcess pEvent)
        {
            CGamePacket.PackEvent pack = new CGamePacket.PackEvent();
            pack.m_nEventIdx.n       = pEvent.m_nEventIdx;
            pack.m_nProductIdx.n     = pEvent.m_nProductIdx;
            pack.m_cProductName.str  = pEvent.m_cProductName;
            pack.m_cKind.n           = (byte)pEvent.m_eKind;
            pack.m_nProductCash.n    = pEvent.m_nProductCash;
            pack.m_nReward.n         = pEvent.m_nReward;
            pack.m_nRewardAddRate.n  = pEvent.m_nRewardAddRate;
            pack.m_cProductGameType.n    = (byte)pEvent.m_eProductGameType;
            pack.m_nMaxPurchaseCount.n   = pEvent.m_nMaxPurchaseCount;
            pack.m_tEndTime.time         = pEvent.m_tEndTime;
            pack.m_tLastPurchaseTime.time    = pEvent.m_tLastPurchaseTime;

            if (pEvent.m_vRewardItemList.Count > 0)
            {
                pack.m_cReward_Item_Kind_1.n          = (byte)pEvent.m_vRewardItemList[0].m_itemKind;
                pack.m_nReward_Item_Value_1.n            = pEvent.m_vRewardItemList[0].m_value;
            }
            else
            {
                pack.m_cReward_Item_Kind_1.n        = 0;
                pack.m_nReward_Item_Value_1.n       = 0;
            }
            if (pEvent.m_vRewardItemList.Count > 1)
			{
				pack.m_cReward_Item_Kind_2.n	        = (byte)pEvent.m_vRewardItemList[1].m_itemKind;
				pack.m_nReward_Item_Value_2.n			= pEvent.m_vRewardItemList[1].m_value;
			}
			else 
			{
				pack.m_cReward_Item_Kind_2.n         = 0;
				pack.m_nReward_Item_Value_2.n        = 0;
			}
			if (pEvent.m_vRewardItemList.Count > 2)
			{
				pack.m_cReward_Item_Kind_3.n	        = (byte)pEvent.m_vRewardItemList[2].m_itemKind;
				pack.m_nReward_Item_Value_3.n			= pEvent.m_vRewardItemList[2].m_value;
			}
			else 
			{
				pack.m_cReward_Item_Kind_3.n         = 0;
				pack.m_nReward_Item_Value_3.n        = 0;
			}
            CGamePacket.C_GS_EVENT_CONTINUE packet = new CGamePacket.C_GS_EVENT_CONTINUE();
            packet.packEvent.Assign(pack);
            SendPacket(packet);
        }
        public void SendC_GS_EVENT_COUPON(int eventIdx, int eventSeq)
        {
            CGamePacket.C_GS_EVENT_COUPON packet = new CGamePacket.C_GS_EVENT_COUPON();
            packet.nEventIdx.n = eventIdx;
            packet.nEventSeq.n = eventSeq;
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
            packet.nPos.n = pos;
            SendPacket(packet);
        }
        public void SendC_GS_GET_LOTTERYBOARD(bool bOpen)
        {
            CGamePacket.C_GS_GET_LOTTERYBOARD packet = new CGamePacket.C_GS_GET_LOTTERYBOARD();
            packet.bOpen.b = bOpen;
            packet.bIsStartup.b = true;
            SendPacket(packet);
        }
        public void SendC_GS_SHARE_REWARD(int reward)
        {
            CGamePacket.C_GS_SHARE_REWARD packet = new CGamePacket.C_GS_SHARE_REWARD();
            packet.nReward.n = reward;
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
