// Stands in for the game server: answers each C_GS_ request with its GS_C_ reply from the data file, sends the
// messages the file lets follow a reply, and keeps the link alive as the client expects.
using System.Collections.Generic;
using GameServer;
using NetworkLibrary;
using NetworkLibrary.P2P;

namespace Servers
{
	/// <summary>
	/// The server sends GS_C_KEEP_ALIVE and the client answers with C_GS_KEEP_ALIVE, so that request gets
	/// no reply. A PVP match is announced by GS_C_PVP_CREATE_ROOM (once the registration is matched,
	/// PvpMatching.cs); the client (CGlobalUI) reads its img, pattern and country as the PVP server's name, IP
	/// and port, which are set here, and takes the PVP map from the C_GS_PVP_REG request for the PVP
	/// server's login reply. Each user (the login ID of PvpMatching.cs) has an account of its own (Account.cs).
	/// </summary>
	partial class GameService : Service
	{
		readonly PvpService m_pvp;
		readonly Dictionary<long, Account> m_accounts = new Dictionary<long, Account>();

		public GameService(ServerData data, PvpService pvp)
			: base("game", new CGamePacket(), (int)CGamePacket.SUP.GS_C, "C_GS_", "GS_C_", data)
		{
			m_pvp = pvp;
		}

		protected override void ProcessRequest(Connection connection, Packet.PKS_PACKET request)
		{
			if (request.GetSUB() == (int)CGamePacket.SUB.C_GS_KEEP_ALIVE)
				return;
			CGamePacket.C_GS_PVP_REG registration = request as CGamePacket.C_GS_PVP_REG;
			if (registration != null)
				m_pvp.MapID = registration.win.n;

			Packet.PKS_PACKET reply = MakeReply(request);
			Remember(connection, request, reply);
			if (reply == null)
				return;
			Account account = AccountOf(connection);
			account.Answer(request, reply);
			account.AnswerLobby(request, reply);
			Send(connection, reply);
			foreach (string name in m_data.GetFollow(NameOf(reply)))
				Send(connection, MakeMessage(name));
			if (registration != null && reply.sError == 0 && ((CGamePacket.GS_C_PVP_REG)reply).errCode.n == (byte)CGamePacket.e_Matching.reg)
				Register(connection);
		}

		protected override void Complete(Packet.PKS_PACKET packet, string strName)
		{
			CompleteAccount(packet);
			CGamePacket.GS_C_PVP_CREATE_ROOM room = packet as CGamePacket.GS_C_PVP_CREATE_ROOM;
			if (room == null)
				return;
			room.pattern.str = "127.0.0.1";
			room.country.n = m_pvp.Port;
		}
	}
}
