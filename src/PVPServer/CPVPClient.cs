using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NetworkLibrary;
using NetworkLibrary.PacketType;
using PKS_PACKET = NetworkLibrary.Packet.PKS_PACKET;
using PVPServer;
using GameServer;

namespace PVPServer
{
	/// <summary>
	/// Client for the PvP battle server: logs in once crypt setup completes, answers keep-alives
	/// itself and queues every other PvP packet for later handling.
	/// </summary>
	class CPVPClient : NetworkLibrary.Server.Client
	{
		/// <summary>
		/// Set to the clock's process time each time a server keep-alive is answered; only written
		/// here, never checked.
		/// </summary>
		public float	fLastKeepAliveTime;
		
		// LinkClient Post Process Queue & Lock
		private Queue<PKS_PACKET>	_XPostProcessQueue = new Queue<PKS_PACKET>();
		
		public CPVPClient(Packet pktShare, string stIP, int iPort, string stName)
			: base(pktShare, stIP, iPort, stName)
		{
			// Nothing for me right now.
		}
		
		
		/************************************************
		 * LinkClient Overrides
		 * ********************************************** */
		
		public override void OnDisconnected()
		{
			CDefine.DebugLog("CPVPClient::OnDisconnected");
		}
		
		/// <summary>
		/// Packets with an unknown SUP are dropped silently; within PVP_C only keep-alive is
		/// handled here, everything else goes to the post-process queue.
		/// </summary>
		public override void ProcessPacket(PKS_PACKET pkpPacket)
		{
			if (pkpPacket == null)
			{
				return;
			}
			CPVPPacket.SUP supID = (CPVPPacket.SUP)pkpPacket.GetSUP();
			CPVPPacket.SUB subID = (CPVPPacket.SUB)pkpPacket.GetSUB();
			
			switch (supID)
			{
				case CPVPPacket.SUP.PVP_C :
					switch (subID)
					{
						case CPVPPacket.SUB.PVP_C_KEEP_ALIVE :
							// The reply is sent before the timestamp is taken, so the stored time
							// is set just after the answer leaves.
							SendC_PVP_KEEP_ALIVE();
							this.fLastKeepAliveTime = CSingleton < CClock > .Instance.ProcessTime();
							break;
						default :
							// Queued rather than handled here so that the consumer drains it
							// through GetPostProcessPacket.
							AddPostProcessPacket(pkpPacket);
							break;
					}
					break;
			}
		}
		
		/// <summary>
		/// Login is sent only after encryption is initialised, since the auth key must not go out
		/// before that.
		/// </summary>
		public override void OnInitCryptCallBack()
		{
			SendC_PVP_REQ_LOGIN();
		}
		
		
		/************************************************
		 * PostProcessQueue 
		 * ********************************************** */
		
		private void AddPostProcessPacket(PKS_PACKET pkpPacket)
		{
			// Locks the queue object itself; GetPostProcessPacket takes the same lock, so enqueue
			// and dequeue never overlap.
			lock (this._XPostProcessQueue)
			{
				this._XPostProcessQueue.Enqueue(pkpPacket);
			}
		}
		
		/// <summary>
		/// Returns the oldest queued packet, or null when the queue is empty; errors are logged and
		/// also yield null.
		/// </summary>
		public PKS_PACKET GetPostProcessPacket()
		{
			lock (this._XPostProcessQueue)
			{
				try
				{
					if (this._XPostProcessQueue.Count > 0)
					{
						return this._XPostProcessQueue.Dequeue();
					}
				}
				catch (Exception excError)
				{
					Log.PrintError("GetPostProcessPacket() Error: " + excError.Message);
				}
			}
			return null;
		}
		
		/// <summary>
		/// The getter hands out the queue without the lock, and the setter swaps the object that
		/// both lock statements use.
		/// </summary>
		public Queue<PKS_PACKET> PostProcessPacket
		{
			get
			{
				return this._XPostProcessQueue;
			}
			set
			{
				this._XPostProcessQueue = value;
			}
		}
		
		// Public Functions 
		
		public void SendPacket(PKS_PACKET pkpPacket)
		{
			// Sends are skipped silently while there is no connection, so callers get no error
			// before connect or after disconnect.
			if (m_connection == null)
			{
				return;
			}
			
			m_connection.SendPacket(pkpPacket, true);
		}
		
		public void SendC_PVP_REQ_LOGIN()
		{
			CPVPPacket.C_PVP_REQ_LOGIN pkpPacket = new CPVPPacket.C_PVP_REQ_LOGIN();
			// The user id comes from the game-server login and the auth key from the PVP room reply,
			// so both must be in before crypt setup ends.
			pkpPacket.userID.n = CSingleton<CNetClient>.Instance.UserSeq;
			pkpPacket.authKey.n = CSingleton<CClient>.Instance.GameUser.User_Info.m_lPvpAuthKey;
			SendPacket(pkpPacket);
		}
		
		public void SendC_PVP_KEEP_ALIVE()
		{
			CPVPPacket.C_PVP_KEEP_ALIVE pkpPacket = new CPVPPacket.C_PVP_KEEP_ALIVE();
			SendPacket(pkpPacket);
		}
		
		public void SendC_PVP_COMPLETE_LOADING()
		{
			CPVPPacket.C_PVP_COMPLETE_LOADING pkpPacket = new CPVPPacket.C_PVP_COMPLETE_LOADING();
			SendPacket(pkpPacket);
		}
		
		public void SendC_PVP_GAME_COMPLETE_LOADING()
		{
			CPVPPacket.C_PVP_GAME_COMPLETE_LOADING pkpPacket = new CPVPPacket.C_PVP_GAME_COMPLETE_LOADING();
			SendPacket(pkpPacket);
		}
		
		public void SendC_PVP_SYNK_START_DEFENSE(int iStartAdderss, int iStartFace)
		{
			CPVPPacket.C_PVP_SYNK_START_DEFENSE pkpPacket = new CPVPPacket.C_PVP_SYNK_START_DEFENSE();
			pkpPacket.gamePosUserID.n = iStartAdderss;
			pkpPacket.gameRoomUserID.n = iStartFace;
			SendPacket(pkpPacket);
		}
		
		public void SendC_PVP_SYNK_START_ATTACK()
		{
			CPVPPacket.C_PVP_SYNK_START_ATTACK pkpPacket = new CPVPPacket.C_PVP_SYNK_START_ATTACK();
			SendPacket(pkpPacket);
		}
		
		public void SendC_PVP_SYNK_SKILL_READY(byte ucSkillID)
		{
			CPVPPacket.C_PVP_SYNK_SKILL_READY pkpPacket = new CPVPPacket.C_PVP_SYNK_SKILL_READY();
			pkpPacket.skillState.n = ucSkillID;
			SendPacket(pkpPacket);
		}
		
		public void SendC_PVP_SYNK_ATTACK_READY()
		{
			CPVPPacket.C_PVP_SYNK_ATTACK_READY pkpPacket = new CPVPPacket.C_PVP_SYNK_ATTACK_READY();
			SendPacket(pkpPacket);
		}
		
		public void SendC_PVP_SYNK_ATTACK_SHOOT(Vector3 vPath, int iTargetUnitIndex, float fSpellRange, CUnit.e_UnitType eTargetUnitType, long biShootTime, bool bIsContinue)
		{
			CPVPPacket.C_PVP_SYNK_ATTACK_SHOOT pkpPacket = new CPVPPacket.C_PVP_SYNK_ATTACK_SHOOT();
			pkpPacket.position.Copy(vPath);
			pkpPacket.target.n = biShootTime;
			pkpPacket.angle.n = iTargetUnitIndex;
			pkpPacket.exhausting_hp.f = fSpellRange;
			// The enum is narrowed to one byte, so unit type values must fit in 0 to 255.
			pkpPacket.type.n = (byte)eTargetUnitType;
			pkpPacket.is_range.b = bIsContinue;
			SendPacket(pkpPacket);
		}
		
		public void SendC_PVP_SYNK_DAMAGE(CPVPPacket.PackDamage damage)
		{
			CPVPPacket.C_PVP_SYNK_DAMAGE pkpPacket = new CPVPPacket.C_PVP_SYNK_DAMAGE();
			pkpPacket.packDamage.Assign(damage);
			SendPacket(pkpPacket);
		}
		
		public void SendC_PVP_SYNK_CREATE_MONSTER(int iMonsterCardIndex, byte ucFace, int iMonsterUnitIndex, string strMonsterModelPath)
		{
			CPVPPacket.C_PVP_SYNK_CREATE_MONSTER pkpPacket = new CPVPPacket.C_PVP_SYNK_CREATE_MONSTER();
			pkpPacket.index.n = iMonsterCardIndex;
			pkpPacket.isLeft.n = ucFace;
			pkpPacket.type.n = iMonsterUnitIndex;
			pkpPacket.name.str = strMonsterModelPath;
			SendPacket(pkpPacket);
		}
		
		public void SendC_PVP_SYNK_REMOVE_UNIT(int iUnitIndex)
		{
			CPVPPacket.C_PVP_SYNK_REMOVE_UNIT pkpPacket = new CPVPPacket.C_PVP_SYNK_REMOVE_UNIT();
			pkpPacket.runtimeIndex.n = iUnitIndex;
			SendPacket(pkpPacket);
		}
	}
}
