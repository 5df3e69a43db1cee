/*
 * Defines the traffic between the GM tool and the log server: login, service start, stop, status
 * and patch requests with their replies, plus a notification insert request. Start, stop and patch
 * requests carry a method byte and a world. Only the login, status and patch replies have
 * payloads. The status reply holds a PArray of PackServerStatus, a PrimitiveType whose ToBytes,
 * ToType, GetSize and Assign all handle its eleven members in one fixed order.
 */
using System;

using NetworkLibrary;
using NetworkLibrary.PacketType;

using GameServer;


namespace LogServer
{
		public partial class CLogPacket : Packet
		{
			/////////////////////////////////////////////////
			//	GM Packet
			
			public class GM_LS_REQ_LOGIN : PKS_PACKET
			{
				/// <summary>
				/// Login credentials for the GM tool; LS_GM_RES_LOGIN answers with a result flag
				/// and an error byte.
				/// </summary>
				public PString	ID				= new PString();
				public PString	Password			= new PString();
				
				public GM_LS_REQ_LOGIN()
				 	: base((int)SUP.GM_LS, (int)SUB.GM_LS_REQ_LOGIN, 2)
				{
					int n = 0;

					fields [n++]	= ID;
					fields [n++]	= Password;
				}
			}
			
			public class LS_GM_RES_LOGIN : PKS_PACKET
			{
				public PBool	Result				= new PBool();
				public PByte	ErrorCode			= new PByte();
					
				public LS_GM_RES_LOGIN()
				 	: base((int)SUP.LS_GM, (int)SUB.LS_GM_RES_LOGIN, 2)
				{
					int n = 0;

					fields [n++]	= Result;
					fields [n++]	= ErrorCode;
				}
			}
			
			//////////////////////////////////////////////
			
			public class GM_LS_SERVICE_START : PKS_PACKET
			{
				public PByte	Method				= new PByte();		// GServer, URL, NCS
				public PShort	SelectWorld			= new PShort();
				
				public GM_LS_SERVICE_START()
				 	: base((int)SUP.GM_LS, (int)SUB.GM_LS_SERVICE_START, 2)
				{
					int n = 0;

					fields [n++]	= Method;
					fields [n++]	= SelectWorld;
				}
			}

			public class LS_GM_SERVICE_START : PKS_PACKET
			{
				public LS_GM_SERVICE_START()
				 	: base((int)SUP.LS_GM, (int)SUB.LS_GM_SERVICE_START, 0)
				{
				}
			}
			
			public class GM_LS_SERVICE_STOP : PKS_PACKET
			{
				public PByte	Method				= new PByte();		// GServer, URL, NCS
				public PShort	SelectWorld			= new PShort();
				
				public GM_LS_SERVICE_STOP()
				 	: base((int)SUP.GM_LS, (int)SUB.GM_LS_SERVICE_STOP, 2)
				{
					int n = 0;

					fields [n++]	= Method;
					fields [n++]	= SelectWorld;
				}
			}

			public class LS_GM_SERVICE_STOP : PKS_PACKET
			{
				public LS_GM_SERVICE_STOP()
				 	: base((int)SUP.LS_GM, (int)SUB.LS_GM_SERVICE_STOP, 0)
				{
				}
			}


			/// <summary>
			/// Per-server status entry. Unlike the packet classes it handles its own conversion
			/// instead of registering fields slots, so any new member has to be added to ToBytes,
			/// ToType, GetSize and Assign at the same position.
			/// </summary>
			public class PackServerStatus : PrimitiveType
			{
				public PString UID			= new PString();
				public PShort  WorldID		= new PShort();
				public PShort  ServerID		= new PShort();
				
				public PByte   ServerType	= new PByte();
				public PByte   IsOpen 		= new PByte();
				public PString Address		= new PString();
				public PInteger Port		= new PInteger();
				public PInteger UserCount	= new PInteger();
				public PFloat   CPU			= new PFloat();
				public PInteger Memory		= new PInteger();
				public PInteger DropCount	= new PInteger();

				/// <summary>
				/// Members start as freshly constructed primitives until ToType or Assign fills
				/// them.
				/// </summary>
				public PackServerStatus() : base()
				{}
				#region Base Functions
				/// <summary>
				/// Every member is written at ioffset and passed by ref, so after the call ioffset
				/// sits past this entry and the next array element continues from there.
				/// </summary>
				override public void ToBytes(byte[] buf, ref int ioffset)
				{
					UID.ToBytes(buf, ref ioffset);
					WorldID.ToBytes(buf, ref ioffset);
					ServerID.ToBytes(buf, ref ioffset);
					
					ServerType.ToBytes(buf, ref ioffset);
					IsOpen.ToBytes(buf, ref ioffset);
					Address.ToBytes(buf, ref ioffset);
					Port.ToBytes(buf, ref ioffset);
					UserCount.ToBytes(buf, ref ioffset);
					CPU.ToBytes(buf, ref ioffset);
					Memory.ToBytes(buf, ref ioffset);
					DropCount.ToBytes(buf, ref ioffset);
				}

				/// <summary>
				/// Reads members in the same order ToBytes writes them; a mismatch between the two
				/// orders would shift every member after it.
				/// </summary>
				override public void ToType(byte[] bytes, ref int iOffset)
				{
					UID.ToType(bytes, ref iOffset);
					WorldID.ToType(bytes, ref iOffset);
					ServerID.ToType(bytes, ref iOffset);
					
					ServerType.ToType(bytes, ref iOffset);
					IsOpen.ToType(bytes, ref iOffset);
					Address.ToType(bytes, ref iOffset);
					Port.ToType(bytes, ref iOffset);
					UserCount.ToType(bytes, ref iOffset);
					CPU.ToType(bytes, ref iOffset);
					Memory.ToType(bytes, ref iOffset);
					DropCount.ToType(bytes, ref iOffset);
				}

				/// <summary>
				/// Sums the member sizes, and it has to agree with what ToBytes writes. The total
				/// includes the two PString members, UID and Address.
				/// </summary>
				override public int GetSize()
				{
					int iSize = 0;
					iSize += UID.GetSize();
					iSize += WorldID.GetSize();
					iSize += ServerID.GetSize();
					
					iSize += ServerType.GetSize();
					iSize += IsOpen.GetSize();
					iSize += Address.GetSize();
					iSize += Port.GetSize();
					iSize += UserCount.GetSize();
					iSize += CPU.GetSize();
					iSize += Memory.GetSize();
					iSize += DropCount.GetSize();
					return iSize;
				}

				/// <summary>
				/// Expects pt to be a PackServerStatus. Otherwise the as cast yields null and the
				/// first access to a.UID throws a NullReferenceException.
				/// </summary>
				override public void Assign(PrimitiveType pt)
				{
					PackServerStatus a = pt as PackServerStatus;

					UID.Assign(a.UID);
					WorldID.Assign(a.WorldID);
					ServerID.Assign(a.ServerID);
					
					ServerType.Assign(a.ServerType);
					IsOpen.Assign(a.IsOpen);
					Address.Assign(a.Address);

					Port.Assign(a.Port);
					UserCount.Assign(a.UserCount);

					CPU.Assign(a.CPU);
					Memory.Assign(a.Memory);
					DropCount.Assign(a.DropCount);
				}
				#endregion
			}


			public class GM_LS_SERVICE_STATUS : PKS_PACKET
			{
				public GM_LS_SERVICE_STATUS()
				 	: base((int)SUP.GM_LS, (int)SUB.GM_LS_SERVICE_STATUS, 0)
				{
				}
			}

			public class LS_GM_SERVICE_STATUS : PKS_PACKET
			{
				/// <summary>
				/// The only slot of the status reply: a PArray of entries, each laid out by
				/// PackServerStatus.
				/// </summary>
				public PArray<PackServerStatus>	Servers			= new PArray<PackServerStatus>();
				
				public LS_GM_SERVICE_STATUS()
				 	: base((int)SUP.LS_GM, (int)SUB.LS_GM_SERVICE_STATUS, 1)
				{
					int n = 0;

					fields [n++]	= Servers;
				}
			}


			public class GM_LS_SERVICE_PATCH : PKS_PACKET
			{
				public PByte	Method				= new PByte();		// GServer, URL, NCS
				public PShort	SelectWorld			= new PShort();

				
				public GM_LS_SERVICE_PATCH()
				 	: base((int)SUP.GM_LS, (int)SUB.GM_LS_SERVICE_PATCH, 2)
				{
					int n = 0;

					fields [n++]	= Method;
					fields [n++]	= SelectWorld;
				}
			}

			public class LS_GM_SERVICE_PATCH : PKS_PACKET
			{
				public PString	PatchResult			= new PString();
				public PBool	AutoScan			= new PBool();			// GServer 일 경우 필수
				public PString	PatchJobs			= new PString();		// Method 0 (All)
				
				public LS_GM_SERVICE_PATCH()
				 	: base((int)SUP.LS_GM, (int)SUB.LS_GM_SERVICE_PATCH, 3)
				{
					int n = 0;

					fields [n++]	= PatchResult;
					fields [n++]	= AutoScan;
					fields [n++]	= PatchJobs;
				}
			}
			

			public class GM_LS_GCM_INSERT_NOTIFICATION : PKS_PACKET
			{
				/// <summary>
				/// Same four members, in the same order, as LS_GCM_INSERT_NOTIFICATION, so the
				/// values can be copied member for member.
				/// </summary>
				public PLong 	UserID			= new PLong();
				public PString	Title			= new PString();
				public PString	Message			= new PString();
				public PLong	SystemTime		= new PLong ();
				
				public GM_LS_GCM_INSERT_NOTIFICATION()
				 	: base((int)SUP.GM_LS, (int)SUB.GM_LS_GCM_INSERT_NOTIFICATION, 4)
				{
					int n = 0;
					
					fields [n++]	= UserID;
					fields [n++]	= Title;
					fields [n++]	= Message;
					fields [n++]	= SystemTime;
				}
			}
			
			public class LS_GM_GCM_INSERT_NOTIFICATION : PKS_PACKET
			{
				public LS_GM_GCM_INSERT_NOTIFICATION()
				 	: base((int)SUP.LS_GM, (int)SUB.LS_GM_GCM_INSERT_NOTIFICATION, 0)
				{
				}
			}
			
			/////////////////////////////////////////////////
		}
}
