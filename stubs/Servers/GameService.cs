// Stands in for the game server: answers each C_GS_ request with its GS_C_ reply from the data file, sends the
// messages the file lets follow a reply, keeps the link alive as the client expects, and keeps the account's
// totals as the game results change them.
using System;
using System.Text.Json;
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
	/// A stage or PVP result adds the reply's rewards (from the data file) to the account, whose
	/// experience, gold and PVP wins and losses start as GS_C_MAIN_ENTER's in the data file and are
	/// sent in each later GS_C_MAIN_ENTER.
	/// </summary>
	class GameService : Service
	{
		readonly PvpService m_pvp;
		string m_strNick;
		CGamePacket.GS_C_MAIN_ENTER m_account;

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
			if (reply == null)
				return;
			CGamePacket.C_GS_NICKNAME nickname = request as CGamePacket.C_GS_NICKNAME;
			if (nickname != null && reply.sError == 0)
				m_strNick = nickname.nick.str;
			Settle(request, reply);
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
			CGamePacket.GS_C_MAIN_ENTER totals = packet as CGamePacket.GS_C_MAIN_ENTER;
			if (totals != null)
			{
				lock (this)
				{
					CGamePacket.GS_C_MAIN_ENTER account = Account();
					totals.exp.n = account.exp.n;
					totals.gold.n = account.gold.n;
					totals.pvpWin.n = account.pvpWin.n;
					totals.pvpLose.n = account.pvpLose.n;
				}
			}
			CGamePacket.GS_C_PVP_CREATE_ROOM room = packet as CGamePacket.GS_C_PVP_CREATE_ROOM;
			if (room == null)
				return;
			room.pattern.str = "127.0.0.1";
			room.country.n = m_pvp.Port;
		}

		// The account as the results left it; at first the data file's GS_C_MAIN_ENTER values.
		CGamePacket.GS_C_MAIN_ENTER Account()
		{
			if (m_account == null)
			{
				m_account = new CGamePacket.GS_C_MAIN_ENTER();
				JsonElement values;
				if (m_data.TryGetMessage("GS_C_MAIN_ENTER", out values))
					PacketFields.Fill(m_account, values, "GS_C_MAIN_ENTER");
			}
			return m_account;
		}

		/// <summary>
		/// A stage result (C_GS_GAME_RESULT: kill the map, isWin, defeat the kills, score the monsters
		/// lost, lp the rounds reached) answers for that map with the counts sent; a stage lost clears
		/// nothing (no rank, no reward draws). A PVP result (C_GS_PVP_GAME_RESULT: is_end the win, kill
		/// the kill series) is a win or, if not won, a loss. Either adds its rewards to the account and
		/// answers with the account's new totals.
		/// </summary>
		void Settle(Packet.PKS_PACKET request, Packet.PKS_PACKET reply)
		{
			CGamePacket.C_GS_GAME_RESULT stage = request as CGamePacket.C_GS_GAME_RESULT;
			CGamePacket.GS_C_GAME_RESULT stageReply = reply as CGamePacket.GS_C_GAME_RESULT;
			if (stage != null && stageReply != null)
			{
				stageReply.clearMap.idx.n = stage.kill.n;
				stageReply.m_iAssistCount.n = stage.defeat.n;
				stageReply.m_iFallCount.n = stage.score.n;
				stageReply.m_iMaxRound.n = stage.lp.n;
				if (stage.isWin.b)
					stageReply.clearMap.time.time = DateTime.Now;
				else
				{
					stageReply.score.n = 0;
					stageReply.clearMap.star.n = 0;
					stageReply.clearMap.full.n = 0;
				}
				lock (this)
				{
					CGamePacket.GS_C_MAIN_ENTER account = Account();
					account.exp.n += stageReply.xp.n;
					account.gold.n += stageReply.m_iReward.n;
					stageReply.m_iTotalExp.n = account.exp.n;
					stageReply.m_iTotalGold.n = account.gold.n;
				}
			}

			CGamePacket.C_GS_PVP_GAME_RESULT match = request as CGamePacket.C_GS_PVP_GAME_RESULT;
			CGamePacket.GS_C_PVP_GAME_RESULT matchReply = reply as CGamePacket.GS_C_PVP_GAME_RESULT;
			if (match != null && matchReply != null)
			{
				matchReply.is_win.b = match.is_end.b;
				matchReply.m_IsAvoid.b = !match.is_end.b;
				matchReply.reward_killcount.n = match.kill.n;
				lock (this)
				{
					CGamePacket.GS_C_MAIN_ENTER account = Account();
					account.exp.n += matchReply.reward_xp.n;
					account.gold.n += matchReply.reward_gold.n;
					if (match.is_end.b)
						account.pvpWin.n++;
					else
						account.pvpLose.n++;
					matchReply.m_iTotalExp.n = account.exp.n;
					matchReply.m_iTotalGold.n = account.gold.n;
					matchReply.m_iTotalMatchWin.n = account.pvpWin.n;
					matchReply.m_iTotalMatchLose.n = account.pvpLose.n;
				}
			}
		}
	}
}
