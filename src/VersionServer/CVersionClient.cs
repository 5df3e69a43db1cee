using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NetworkLibrary.PacketType;
using PKS_PACKET = NetworkLibrary.Packet.PKS_PACKET;
using VersionServer;
using GameServer;

namespace VersionServer
{
	/// <summary>
	/// Client for the version server: sends app version and platform, then takes the game server's
	/// address and the update and maintenance notices from the reply.
	/// </summary>
	class CVersionClient : NetworkLibrary.Server.Client
	{
		
		// LinkClient Post Process Queue & Lock
		private Queue<PKS_PACKET>	_XPostProcessQueue = new Queue<PKS_PACKET>();
		
		public CVersionClient(NetworkLibrary.Packet pktShare, string stIP, int iPort, string stName)
			: base(pktShare, stIP, iPort, stName)
		{
			// Nothing for me right now.
		}
		
		
		/************************************************
		 * LinkClient Overrides
		 * ********************************************** */
		
		public override void OnDisconnected()
		{
			CDefine.DebugLog("CVersionClient::OnDisconnected");
		}

		public override void ProcessPacket(PKS_PACKET pkpPacket)
		{
			if (pkpPacket == null){
				return;
			}
			CVersionPacket.SUP supID = (CVersionPacket.SUP)pkpPacket.GetSUP();
			CVersionPacket.SUB subID = (CVersionPacket.SUB)pkpPacket.GetSUB();
			
			// Only VS_C_RES_LOGIN is handled; any other packet is ignored and nothing is queued.
			switch (supID){
			case CVersionPacket.SUP.VS_C:
				switch (subID){
					case CVersionPacket.SUB.VS_C_RES_LOGIN :
						ProcessVS_C_RES_LOGIN((CVersionPacket.VS_C_RES_LOGIN)pkpPacket);
						break;
				}
				break;
			}
		}
		
		public override void OnInitCryptCallBack()
		{
			SendC_VS_REQ_LOGIN();
		}
		
		
		/************************************************
		 * PostProcessQueue 
		 * ********************************************** */
		
		private void AddPostProcessPacket(PKS_PACKET pkpPacket)
		{
			lock (this._XPostProcessQueue){
				this._XPostProcessQueue.Enqueue(pkpPacket);
			}
		}
		
		public PKS_PACKET GetPostProcessPacket()
		{
			lock (this._XPostProcessQueue){
				try{
					if (this._XPostProcessQueue.Count > 0){
						return this._XPostProcessQueue.Dequeue();
					}
				}
				catch (Exception excError){
					NetworkLibrary.Log.PrintError("GetPostProcessPacket() Error: " + excError.Message);
				}
			}
			return null;
		}
		
		public Queue<PKS_PACKET> PostProcessPacket
		{
			get {
				return this._XPostProcessQueue;
			}
			set {
				this._XPostProcessQueue = value;
			}
		}
		
		// Public Functions 
		public void SendPacket(PKS_PACKET pkpPacket){
			if (m_connection == null){
				return;
			}
			
			// Logs each outgoing packet's SUP and SUB before sending.
			CVersionPacket.SUP supID = (CVersionPacket.SUP)pkpPacket.GetSUP();
			CVersionPacket.SUB subID = (CVersionPacket.SUB)pkpPacket.GetSUB();
			CDefine.DebugLog(string.Format("[SEND]  {0} | {1} " , supID, subID));
				
			m_connection.SendPacket(pkpPacket, true);
		}
		
		public void SendC_VS_REQ_LOGIN(){
			CVersionPacket.C_VS_REQ_LOGIN pkpPacket = new CVersionPacket.C_VS_REQ_LOGIN();
			pkpPacket.clientVersion.str = ResourceSwitcher.GetCurrentVersion();
			// The platform is narrowed to one byte.
			pkpPacket.platform.n = (byte)Application.platform;
			SendPacket(pkpPacket);
		}
		
		/// <summary>
		/// Stores the game server address in the game client's connect info, then closes this
		/// connection.
		/// </summary>
		private void ProcessVS_C_RES_LOGIN(CVersionPacket.VS_C_RES_LOGIN pkpPacket)
		{
			CGameClient game = (CGameClient)CSingleton < CNetClient > .Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
			game.pConnectInfo.strName = pkpPacket.serverAddress.str;
			game.pConnectInfo.strIP = pkpPacket.latestVersion.str;
			game.pConnectInfo.iPort = pkpPacket.serverPort.n;
			
			// The reply is the only message expected, so the link is closed before the UI is
			// updated from the packet already in hand.
			Disconnect();
			
			CSingleton < CGlobalUI > .Instance.SetVersionAgreement((CommonData.eCheckVersion)pkpPacket.result.n);
			// Only a non-empty message is shown as a maintenance notice.
			if (!String.IsNullOrEmpty(pkpPacket.patchAddress.str))
			{
				CSingleton < CGlobalUI > .Instance.SetServerCheckNotice( pkpPacket.patchAddress.str);
			}
			
			CSystemMessageControl	systemMessageControl = ( CSystemMessageControl )CSingleton < CClient > .Instance.Control( CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL );
			// A check time of 0 means no scheduled maintenance; any other value turns the check on
			// with that time.
			systemMessageControl.SetServerCheckTime( pkpPacket.patchSize.n != 0, pkpPacket.patchSize.n );
			
			CDefine.DebugLog("-------------ProcessVS_C_RES_LOGIN eAgreement  " + (CommonData.eCheckVersion)pkpPacket.result.n + ":" + game.pConnectInfo.strIP + ":" + game.pConnectInfo.iPort );
		}
	}
}
