/*
 * Defines the two packets on the GCM notification link: the service's packet to the log server is
 * empty, and the log server's packet carries a user ID, title, message and time in four slots.
 */
using NetworkLibrary;
using NetworkLibrary.PacketType;

using GameServer;


namespace LogServer
{
		public partial class CLogPacket : Packet
		{
			public class GCM_LS_INSERT_NOTIFICATION : PKS_PACKET
			{
				public GCM_LS_INSERT_NOTIFICATION ()
				 	: base((int)SUP.GCM_LS, (int)SUB.GCM_LS_INSERT_NOTIFICATION, 0)
				{
				}
			}

			public class LS_GCM_INSERT_NOTIFICATION : PKS_PACKET
			{
				public PLong	UserID			= new PLong();
				public PString	Title			= new PString();
				public PString	Message			= new PString();
				public PLong	SystemTime		= new PLong();
				
				public LS_GCM_INSERT_NOTIFICATION ()
				 	: base((int)SUP.LS_GCM, (int)SUB.LS_GCM_INSERT_NOTIFICATION, 4)
				{
					int n = 0;
					
					fields [n++]	= UserID;
					fields [n++]	= Title;
					fields [n++]	= Message;
					fields [n++]	= SystemTime;
				}
			}
		}
}
