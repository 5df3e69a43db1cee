/*
 * Defines the packets the SCM monitor and the log server exchange to start, stop, query and patch
 * a named server. The start, stop and status requests share the same two members, a server name
 * and a method byte. The patch request replaces the byte with a force-stop flag and a patch list
 * string. Every reply is empty, carrying only its SUP and SUB codes.
 */
using NetworkLibrary;
using NetworkLibrary.PacketType;

using GameServer;


namespace LogServer
{
		public partial class CLogPacket : Packet
		{
			
			public class SCM_LS_SERVICE_START : PKS_PACKET
			{
				public PString	ServerName			= new PString();
				public PByte	Method				= new PByte();
				
				public SCM_LS_SERVICE_START()
				 	: base((int)SUP.SCM_LS, (int)SUB.SCM_LS_SERVICE_START, 2)
				{
					int n = 0;

					fields [n++]	= ServerName;
					fields [n++]	= Method;
				}
			}

			public class LS_SCM_SERVICE_START : PKS_PACKET
			{
				public LS_SCM_SERVICE_START()
				 	: base((int)SUP.LS_SCM, (int)SUB.LS_SCM_SERVICE_START, 0)
				{
				}
			}
			
			public class SCM_LS_SERVICE_STOP : PKS_PACKET
			{
				public PString	ServerName			= new PString();
				public PByte	Method				= new PByte();
				
				public SCM_LS_SERVICE_STOP()
				 	: base((int)SUP.SCM_LS, (int)SUB.SCM_LS_SERVICE_STOP, 2)
				{
					int n = 0;

					fields [n++]	= ServerName;
					fields [n++]	= Method;
				}
			}

			public class LS_SCM_SERVICE_STOP : PKS_PACKET
			{
				public LS_SCM_SERVICE_STOP()
				 	: base((int)SUP.LS_SCM, (int)SUB.LS_SCM_SERVICE_STOP, 0)
				{
				}
			}

			public class SCM_LS_SERVICE_STATUS : PKS_PACKET
			{
				public PString	ServerName			= new PString();
				public PByte	Method				= new PByte();
				
				public SCM_LS_SERVICE_STATUS()
				 	: base((int)SUP.SCM_LS, (int)SUB.SCM_LS_SERVICE_STATUS, 2)
				{
					int n = 0;

					fields [n++]	= ServerName;
					fields [n++]	= Method;
				}
			}

			public class LS_SCM_SERVICE_STATUS : PKS_PACKET
			{
				public LS_SCM_SERVICE_STATUS()
				 	: base((int)SUP.LS_SCM, (int)SUB.LS_SCM_SERVICE_STATUS, 0)
				{
				}
			}


			/// <summary>
			/// The only request here without a method byte; its second slot is the PBool ForceStop,
			/// followed by the PatchList string.
			/// </summary>
			public class SCM_LS_SERVICE_PATCH : PKS_PACKET
			{
				public PString	ServerName			= new PString();
				public PBool	ForceStop			= new PBool();
				public PString	PatchList			= new PString();

				
				public SCM_LS_SERVICE_PATCH()
				 	: base((int)SUP.SCM_LS, (int)SUB.SCM_LS_SERVICE_PATCH, 3)
				{
					int n = 0;

					fields [n++]	= ServerName;
					fields [n++]	= ForceStop;
					fields [n++]	= PatchList;
				}
			}

			public class LS_SCM_SERVICE_PATCH : PKS_PACKET
			{
				public LS_SCM_SERVICE_PATCH()
				 	: base((int)SUP.LS_SCM, (int)SUB.LS_SCM_SERVICE_PATCH, 0)
				{
				}
			}
		}
}
