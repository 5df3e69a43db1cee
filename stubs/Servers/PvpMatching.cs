// Stands in for the game server's PVP matchmaking, its account numbers and the lobby egg's flag: a PVP registration
// waits for a second one, two registrations meet in one PVP room, a lone one gets the data file's opponent.
using System;
using System.Collections.Generic;
using System.Threading;
using GameServer;
using NetworkLibrary;
using NetworkLibrary.P2P;

namespace Servers
{
	/// <summary>
	/// Each login is a user of its own: the data file's ID, or the next number free while clients logged in
	/// under it are still connected, so two players started together are two users. C_GS_FLAG_EGG (the lobby
	/// egg hatched) has no reply message; the server keeps the flag and sends it as GS_C_MAIN_ENTER's
	/// eggOpened from then on. After the GS_C_PVP_REG reply (errCode reg) a registration waits: a second one
	/// makes a match of the two; a lone one, after the data file's "pvpMatchSeconds", a match with the data
	/// file's opponent. C_GS_PVP_UN_REG takes a waiting registration back. A match sends each client
	/// GS_C_PVP_USER_LIST with its one opponent (the other player: its login ID, the account's name,
	/// experience and items; else the data file's entry), then GS_C_PVP_CREATE_ROOM whose uidx (the client's
	/// PVP auth key) is the match's number, by which the PVP server puts both clients in one room. A room
	/// that the data file marks isFriend is the client's own bot match: no list.
	/// </summary>
	partial class GameService
	{
		class Registration
		{
			public Connection connection;
			public long lUserID;
			public DateTime since;
		}

		readonly Dictionary<Connection, long> m_userIds = new Dictionary<Connection, long>();
		readonly List<Registration> m_waiting = new List<Registration>();
		Timer m_matchTimer;
		long m_lLastMatch;
		bool m_bEggOpened;

		/// <summary>
		/// Keeps what a request changes on the server and gives the reply what depends on its client.
		/// </summary>
		void Remember(Connection connection, Packet.PKS_PACKET request, Packet.PKS_PACKET reply)
		{
			CGamePacket.GS_C_RES_LOGIN login = reply as CGamePacket.GS_C_RES_LOGIN;
			lock (m_userIds)
			{
				long lUserID;
				if (login != null)
				{
					if (!m_userIds.TryGetValue(connection, out lUserID))
					{
						lUserID = login.ID.n;
						while (IsLoggedIn(lUserID))
							lUserID++;
						m_userIds[connection] = lUserID;
					}
					login.ID.n = lUserID;
				}
			}
			if (request is CGamePacket.C_GS_PVP_UN_REG)
				TakeBack(connection);
			if (request is CGamePacket.C_GS_FLAG_EGG)
				m_bEggOpened = true;
		}

		/// <summary>
		/// The account of the user that the connection logged in as, made at the user's first request.
		/// </summary>
		Account AccountOf(Connection connection)
		{
			lock (m_userIds)
			{
				long lUserID;
				m_userIds.TryGetValue(connection, out lUserID);
				Account account;
				if (!m_accounts.TryGetValue(lUserID, out account))
					m_accounts[lUserID] = account = new Account(this, m_data.iSeed);
				return account;
			}
		}

		bool IsLoggedIn(long lUserID)
		{
			foreach (KeyValuePair<Connection, long> user in m_userIds)
			{
				if (user.Value == lUserID && user.Key.IsConnected)
					return true;
			}
			return false;
		}

		void CompleteAccount(Packet.PKS_PACKET packet)
		{
			CGamePacket.GS_C_MAIN_ENTER enter = packet as CGamePacket.GS_C_MAIN_ENTER;
			if (enter != null && m_bEggOpened)
				enter.eggOpened.b = true;
		}

		/// <summary>
		/// A registration that got its reply waits for a match.
		/// </summary>
		void Register(Connection connection)
		{
			Registration mine = new Registration();
			mine.connection = connection;
			mine.since = DateTime.Now;
			lock (m_userIds)
				m_userIds.TryGetValue(connection, out mine.lUserID);
			lock (m_waiting)
			{
				TakeBack(connection);
				Registration other = m_waiting.Find(delegate (Registration waiting) { return waiting.connection.IsConnected; });
				if (other == null)
				{
					m_waiting.Add(mine);
					if (m_matchTimer == null)
						m_matchTimer = new Timer(delegate { MatchAlone(); }, null, 500, 500);
					return;
				}
				m_waiting.Remove(other);
				long lMatch = ++m_lLastMatch;
				SendMatch(other, mine, lMatch);
				SendMatch(mine, other, lMatch);
			}
		}

		void TakeBack(Connection connection)
		{
			lock (m_waiting)
				m_waiting.RemoveAll(delegate (Registration waiting) { return waiting.connection == connection; });
		}

		/// <summary>
		/// Registrations that waited the data file's time alone get its opponent.
		/// </summary>
		void MatchAlone()
		{
			lock (m_waiting)
			{
				foreach (Registration waiting in m_waiting.ToArray())
				{
					if (waiting.connection.IsConnected && (DateTime.Now - waiting.since).TotalSeconds < m_data.iPvpMatchSeconds)
						continue;
					m_waiting.Remove(waiting);
					if (waiting.connection.IsConnected)
						SendMatch(waiting, null, ++m_lLastMatch);
				}
			}
		}

		void SendMatch(Registration to, Registration opponent, long lMatch)
		{
			CGamePacket.GS_C_PVP_CREATE_ROOM room = (CGamePacket.GS_C_PVP_CREATE_ROOM)MakeMessage("GS_C_PVP_CREATE_ROOM");
			room.uidx.n = lMatch;
			if (!room.isFriend.b)
			{
				CGamePacket.GS_C_PVP_USER_LIST list = (CGamePacket.GS_C_PVP_USER_LIST)MakeMessage("GS_C_PVP_USER_LIST");
				if (opponent != null && list.pvpUserList.array.Length > 0)
				{
					CGamePacket.GS_C_MAIN_ENTER account = (CGamePacket.GS_C_MAIN_ENTER)MakeMessage("GS_C_MAIN_ENTER");
					Account opponentAccount = AccountOf(opponent.connection);
					opponentAccount.Answer(new CGamePacket.C_GS_MAIN_ENTER(), account);
					opponentAccount.AnswerLobby(new CGamePacket.C_GS_MAIN_ENTER(), account);
					CGamePacket.PackPVPUser user = list.pvpUserList.array[0];
					user.uidx.n = opponent.lUserID;
					user.name.str = account.nick.str;
					user.curxp.n = account.exp.n;
					user.item.array = account.items.array;
				}
				Send(to.connection, list);
			}
			Send(to.connection, room);
		}
	}
}
