/*
 * Buffers every non-null packet handed to ProcessPacket in a FIFO queue, and hands them out one at
 * a time, oldest first, through GetPostProcessPacket. Null packets are dropped before queuing, so
 * a null from GetPostProcessPacket means the queue was empty (or the dequeue failed and was
 * logged).
 */
using System;
using System.Collections.Generic;
using NetworkLibrary;
using PKS_PACKET = NetworkLibrary.Packet.PKS_PACKET;

namespace ChatServer
{
	/// <summary>
	/// Client for the chat server: queues every packet it receives for the screens, which drain it
	/// through GetPostProcessPacket.
	/// </summary>
	class CChatClient : NetworkLibrary.Server.Client
	{
		// LinkClient Post Process Queue & Lock
		private Queue<PKS_PACKET>	_XPostProcessQueue = new Queue<PKS_PACKET>();
		
		public CChatClient(Packet pktShare, string stIP, int iPort, string stName)
			: base(pktShare, stIP, iPort, stName)
		{
		}
		
		
		/************************************************
		 * LinkClient Overrides
		 * ********************************************** */
		
		public override void OnDisconnected()
		{
			CDefine.DebugLog("CChatClient::OnDisconnected");
		}
		
		public override void ProcessPacket(PKS_PACKET pkpPacket)
		{
			if (pkpPacket == null)
			{
				return;
			}
			AddPostProcessPacket(pkpPacket);
		}
		
		
		/************************************************
		 * PostProcessQueue 
		 * ********************************************** */
		
		private void AddPostProcessPacket(PKS_PACKET pkpPacket)
		{
			// One lock on the queue object guards both enqueue and dequeue, because Queue<T>
			// cannot be used from two threads at once.
			lock (this._XPostProcessQueue)
			{
				this._XPostProcessQueue.Enqueue(pkpPacket);
			}
		}
		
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
	}
}
