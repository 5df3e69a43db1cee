// Stands in for the game server: answers each C_GS_ request with its GS_C_ reply from the data file, sends the
// messages the file lets follow a reply, and keeps the link alive as the client expects.
using GameServer;
using NetworkLibrary;
using NetworkLibrary.P2P;

namespace Servers
{
	/// <summary>
	/// The server sends GS_C_KEEP_ALIVE and the client answers with C_GS_KEEP_ALIVE, so that request gets
	/// no reply. A PVP match is announced by GS_C_PVP_CREATE_ROOM (a "follow" of GS_C_PVP_REG in the
	/// data file); the client (CGlobalUI) reads its img, pattern and country as the PVP server's name, IP
	/// and port, which are set here, and takes the PVP map from the C_GS_PVP_REG request for the PVP
	/// server's login reply. A nickname the client registers (C_GS_NICKNAME, when its reply carries
	/// no error) becomes the account's name in the later login and lobby replies.
	/// </summary>
	class GameService : Service
	{
		readonly PvpService m_pvp;
		readonly Account m_account;
		string m_strNick;

		public GameService(ServerData data, PvpService pvp)
			: base("game", new CGamePacket(), (int)CGamePacket.SUP.GS_C, "C_GS_", "GS_C_", data)
		{
			m_pvp = pvp;
			m_account = new Account(this, data.iSeed);
		}

		protected override void ProcessRequest(Connection connection, Packet.PKS_PACKET request)
		{
			if (request.GetSUB() == (int)CGamePacket.SUB.C_GS_KEEP_ALIVE)
				return;
			CGamePacket.C_GS_PVP_REG registration = request as CGamePacket.C_GS_PVP_REG;
			if (registration != null)
				m_pvp.MapID = registration.win.n;

			Packet.PKS_PACKET reply = MakeReply(request);
			if (reply == null)
				return;
			m_account.Answer(request, reply);
			m_account.AnswerLobby(request, reply);
			CGamePacket.C_GS_NICKNAME nickname = request as CGamePacket.C_GS_NICKNAME;
			if (nickname != null && reply.sError == 0)
				m_strNick = nickname.nick.str;
			Send(connection, reply);
			foreach (string name in m_data.GetFollow(NameOf(reply)))
				Send(connection, MakeMessage(name));
		}

		protected override void Complete(Packet.PKS_PACKET packet, string strName)
		{
			if (m_strNick != null && packet is CGamePacket.GS_C_RES_LOGIN login)
				login.serverTime.str = m_strNick;
			if (m_strNick != null && packet is CGamePacket.GS_C_MAIN_ENTER enter)
				enter.nick.str = m_strNick;
			CGamePacket.GS_C_PVP_CREATE_ROOM room = packet as CGamePacket.GS_C_PVP_CREATE_ROOM;
			if (room == null)
				return;
			room.pattern.str = "127.0.0.1";
			room.country.n = m_pvp.Port;
		}
	}
}
