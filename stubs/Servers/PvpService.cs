// Stands in for the game's PVP battle server: pairs clients into rooms, answers login and loading, relays the
// battle's sync messages between the two clients of a room, and leaves a lone client to the game's bot.
using System;
using System.Collections.Generic;
using System.Threading;
using NetworkLibrary;
using NetworkLibrary.P2P;
using NetworkLibrary.PacketType;
using PVPServer;

namespace Servers
{
	/// <summary>
	/// A client that logs in joins the open room of its auth key (the game server's match number, sent in
	/// GS_C_PVP_CREATE_ROOM), else opens one; a room holds two clients and closes when one of them has loaded. The loading replies go out once every client of the room
	/// has sent its loading message: PVP_C_COMPLETE_LOADING with isReady set for the room's first client
	/// only (the client reads it as which side starts), PVP_C_GAME_COMPLETE_LOADING with the room's one
	/// random seed in myID (unless the data file sets one), a row of the client's random table. C_PVP_SYNK_X goes to the other client of the
	/// room as PVP_C_SYNK_X: fields copied by name, userID the sender's login userID. A lone client gets
	/// its login and loading replies and no sync messages: the game then gives the match to its bot when
	/// the opponent's answer does not come (CGamePlayUI's sync turns).
	/// </summary>
	class PvpService : Service
	{
		class Member
		{
			public Connection connection;
			public long lUserID;
			public Room room;
			public bool bLoading;
			public bool bGameLoading;
		}

		class Room
		{
			public List<Member> members = new List<Member>();
			public bool bClosed;
			public int iSeed;
			public long lKey;
		}

		const string SYNK_REQUEST = "C_PVP_SYNK_";
		const int ROOM_SIZE = 2;

		readonly List<Room> m_rooms = new List<Room>();
		readonly Dictionary<Connection, Member> m_members = new Dictionary<Connection, Member>();
		readonly Random m_random = new Random();
		readonly Timer m_checkTimer;

		/// <summary>
		/// The map of the last PVP registration at the game server; the login reply's map when the data
		/// file sets none.
		/// </summary>
		public int MapID;

		public PvpService(ServerData data)
			: base("pvp", new CPVPPacket(), (int)CPVPPacket.SUP.PVP_C, "C_PVP_", "PVP_C_", data)
		{
			m_checkTimer = new Timer(delegate { CheckRooms(); }, null, 1000, 1000);
		}

		protected override void ProcessRequest(Connection connection, Packet.PKS_PACKET request)
		{
			lock (m_rooms)
			{
				Member member;
				switch ((CPVPPacket.SUB)request.GetSUB())
				{
					case CPVPPacket.SUB.C_PVP_KEEP_ALIVE:
						return;
					case CPVPPacket.SUB.C_PVP_REQ_LOGIN:
						Join(connection, ((CPVPPacket.C_PVP_REQ_LOGIN)request).userID.n, ((CPVPPacket.C_PVP_REQ_LOGIN)request).authKey.n);
						break;
					case CPVPPacket.SUB.C_PVP_COMPLETE_LOADING:
						member = GetMember(connection);
						member.bLoading = true;
						member.room.bClosed = true;
						ReleaseLoading(member.room);
						return;
					case CPVPPacket.SUB.C_PVP_GAME_COMPLETE_LOADING:
						member = GetMember(connection);
						member.bGameLoading = true;
						ReleaseGameLoading(member.room);
						return;
				}
				if (NameOf(request).StartsWith(SYNK_REQUEST))
				{
					Relay(GetMember(connection), request);
					return;
				}
				base.ProcessRequest(connection, request);
			}
		}

		protected override void Complete(Packet.PKS_PACKET packet, string strName)
		{
			CPVPPacket.PVP_C_RES_LOGIN login = packet as CPVPPacket.PVP_C_RES_LOGIN;
			if (login != null && login.result.n == 0)
				login.result.n = MapID;
		}

		Member Join(Connection connection, long lUserID, long lKey)
		{
			Room room = m_rooms.Find(delegate (Room open) { return open.lKey == lKey && !open.bClosed && open.members.Count < ROOM_SIZE; });
			if (room == null)
			{
				room = new Room();
				room.lKey = lKey;
				room.iSeed = m_random.Next(0, m_data.iRandomTableRows);
				m_rooms.Add(room);
			}
			Member member = new Member();
			member.connection = connection;
			member.lUserID = lUserID;
			member.room = room;
			room.members.Add(member);
			m_members[connection] = member;
			Console.WriteLine(Stamp() + m_strName + " #" + IdOf(connection) + " in room with " + (room.members.Count - 1) + " other");
			return member;
		}

		/// <summary>
		/// A client that skipped the login joins under user 0.
		/// </summary>
		Member GetMember(Connection connection)
		{
			Member member;
			if (m_members.TryGetValue(connection, out member))
				return member;
			return Join(connection, 0, 0);
		}

		void ReleaseLoading(Room room)
		{
			if (!room.members.TrueForAll(delegate (Member member) { return member.bLoading; }))
				return;
			for (int i = 0; i < room.members.Count; i++)
			{
				CPVPPacket.PVP_C_COMPLETE_LOADING reply = (CPVPPacket.PVP_C_COMPLETE_LOADING)MakeMessage("PVP_C_COMPLETE_LOADING");
				reply.isReady.b = i == 0;
				room.members[i].bLoading = false;
				Send(room.members[i].connection, reply);
			}
		}

		void ReleaseGameLoading(Room room)
		{
			if (!room.members.TrueForAll(delegate (Member member) { return member.bGameLoading; }))
				return;
			foreach (Member member in room.members)
			{
				CPVPPacket.PVP_C_GAME_COMPLETE_LOADING reply = (CPVPPacket.PVP_C_GAME_COMPLETE_LOADING)MakeMessage("PVP_C_GAME_COMPLETE_LOADING");
				if (reply.myID.n == 0)
					reply.myID.n = room.iSeed;
				member.bGameLoading = false;
				Send(member.connection, reply);
			}
		}

		void Relay(Member sender, Packet.PKS_PACKET request)
		{
			string strName = "PVP_C_" + NameOf(request).Substring("C_PVP_".Length);
			bool bSent = false;
			foreach (Member member in sender.room.members)
			{
				if (member == sender || !member.connection.IsConnected)
					continue;
				Packet.PKS_PACKET message = MakeMessage(strName);
				PacketFields.CopyByName(request, message);
				PrimitiveType userID = PacketFields.FindField(message, "userID");
				if (userID is PLong)
					((PLong)userID).n = sender.lUserID;
				else if (userID is PInteger)
					((PInteger)userID).n = (int)sender.lUserID;
				Send(member.connection, message);
				bSent = true;
			}
			if (!bSent)
				Console.WriteLine(Stamp() + m_strName + " #" + IdOf(sender.connection) + " no other client in the room for " + strName);
		}

		/// <summary>
		/// Once a second: drops the clients that left, then answers loading messages that waited on them.
		/// </summary>
		void CheckRooms()
		{
			lock (m_rooms)
			{
				foreach (Room room in m_rooms.ToArray())
				{
					foreach (Member member in room.members.ToArray())
					{
						if (member.connection.IsConnected)
							continue;
						room.members.Remove(member);
						m_members.Remove(member.connection);
						Console.WriteLine(Stamp() + m_strName + " #" + IdOf(member.connection) + " left its room");
					}
					if (room.members.Count == 0)
					{
						m_rooms.Remove(room);
						continue;
					}
					ReleaseLoading(room);
					ReleaseGameLoading(room);
				}
			}
		}
	}
}
