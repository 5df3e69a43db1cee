/*
 * Declares the packets a UN peer and the log server exchange to open a session, keep it alive and
 * report server load. Each request is a nested PKS_PACKET that puts its payload members into the
 * base fields slots. Each reply has no payload, so its SUP and SUB codes are the whole message.
 */
using NetworkLibrary;
using NetworkLibrary.PacketType;

using GameServer;

namespace LogServer
{
		public partial class CLogPacket : Packet
		{
			public class UN_LS_REQ_CONNECTION : PKS_PACKET
			{
				public PString	ServiceKey			= new PString();
				public PString	ServicePassword			= new PString();
				
				public PShort	PortID				= new PShort();
				public PShort	SystemType			= new PShort();
				
				public PByte	GGPotionVersion			= new PByte();
				public PByte	ServerAuthFlag			= new PByte();
				
				/// <summary>
				/// Slots are filled in declaration order, and the 6 passed to the base equals the
				/// number filled here. Adding or removing a member means changing both the slot
				/// assignments and that count together.
				/// </summary>
				public UN_LS_REQ_CONNECTION()
				 	: base((int)SUP.UN_LS, (int)SUB.UN_LS_REQ_CONNECTION, 6)
				{
					int n = 0;
					fields [n++]	= ServiceKey;
					fields [n++]	= ServicePassword;
					
					fields [n++]	= PortID;
					fields [n++]	= SystemType;
					
					fields [n++]	= GGPotionVersion;
					fields [n++]	= ServerAuthFlag;
					
				}
			}


			public class LS_UN_RES_CONNECTION : PKS_PACKET
			{
				public LS_UN_RES_CONNECTION()
				 	: base((int)SUP.LS_UN, (int)SUB.LS_UN_RES_CONNECTION, 0)
				{
				}
			}
			

			public class UN_LS_KEEP_ALIVE : PKS_PACKET
			{
				public UN_LS_KEEP_ALIVE()
				 	: base((int)SUP.UN_LS, (int)SUB.UN_LS_KEEP_ALIVE, 0)
				{
				}
			}

			public class LS_UN_KEEP_ALIVE : PKS_PACKET
			{
				public LS_UN_KEEP_ALIVE()
				 	: base((int)SUP.LS_UN, (int)SUB.LS_UN_KEEP_ALIVE, 0)
				{
				}
			}
			
			
			public class UN_LS_SERVER_INFO : PKS_PACKET
			{
				public PInteger	NumberUser				= new PInteger();
				public PFloat	CPUusage				= new PFloat();
				public PInteger	MemoryUsage				= new PInteger();
				public PInteger	UnDropCount				= new PInteger();
				
				/// <summary>
				/// The count of 4 matches the four assignments below: user count, the PFloat CPU
				/// value, memory and drop count.
				/// </summary>
				public UN_LS_SERVER_INFO()
				 	: base((int)SUP.UN_LS, (int)SUB.UN_LS_SERVER_INFO, 4)
				{
					int n = 0;
					fields [n++]	= NumberUser;
					fields [n++]	= CPUusage;
					fields [n++]	= MemoryUsage;
					fields [n++]	= UnDropCount;
				}
			}

			public class LS_UN_SERVER_INFO : PKS_PACKET
			{
				public LS_UN_SERVER_INFO()
				 	: base((int)SUP.LS_UN, (int)SUB.LS_UN_SERVER_INFO, 0)
				{
				}
			}
			



		}
}
