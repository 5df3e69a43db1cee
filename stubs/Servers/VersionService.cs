// Stands in for the game's version server: answers the client's version check with the game server's loopback
// address and the data file's agreement.
using NetworkLibrary;
using VersionServer;

namespace Servers
{
	/// <summary>
	/// C_VS_REQ_LOGIN is answered by VS_C_RES_LOGIN. The client (CVersionClient) reads that reply's fields
	/// by position, not by their declared names: serverAddress is the game server's name, latestVersion
	/// its IP, serverPort its port, result the agreement (CommonData.eCheckVersion), patchAddress a
	/// maintenance notice, patchSize the maintenance check time. The file gives name, agreement, notice
	/// and check time; the address is the game server's own.
	/// </summary>
	class VersionService : Service
	{
		readonly Service m_game;

		public VersionService(ServerData data, Service game)
			: base("version", new CVersionPacket(), (int)CVersionPacket.SUP.VS_C, "C_VS_", "VS_C_", data)
		{
			m_game = game;
		}

		protected override void Complete(Packet.PKS_PACKET packet, string strName)
		{
			CVersionPacket.VS_C_RES_LOGIN reply = packet as CVersionPacket.VS_C_RES_LOGIN;
			if (reply == null)
				return;
			reply.latestVersion.str = "127.0.0.1";
			reply.serverPort.n = m_game.Port;
		}
	}
}
