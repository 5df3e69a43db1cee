// Stands in for the game server's lobby rules on the account (Account.cs): the mail box, the quests and the admin
// commands of the chat, kept for the run and computed from the request, the data file's starting experience, mails
// and quests, and the game's tables (quests_table.xml for the quest rewards, arrow_num_table.xml for the experience
// of a level).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using GameServer;
using NetworkLibrary;
using NetworkLibrary.PacketType;

namespace Servers
{
	/// <summary>
	/// The account's experience moves with the admin level command and the lobby's entry reply reports it; gold,
	/// cash, life and items are the account's. A mail claim names one mail, or 0 for every mail of the tab it names
	/// (0 items: content types 0-2; 2 currencies: 3 life, 4 gold, 5 cash); the claimed mails leave the box, their
	/// items join the account. A quest claim gives the quest table's gold, cash and life once the quest is done (its
	/// clear count reached) and not yet rewarded. /cl sets the level (the experience where it starts), /sp the life,
	/// /gi gives the item; /gold and /cash add; /reset and /resetall return the account to the client's reset values.
	/// </summary>
	partial class Account
	{
		readonly Dictionary<int, XElement> m_quests = XElement.Load(Path.Combine(FindTables(AppContext.BaseDirectory),
			"quests_table.xml")).Descendants("row").ToDictionary(row => (int)row.Attribute("인덱스"));
		readonly XElement m_levelFactors = XElement.Load(Path.Combine(FindTables(AppContext.BaseDirectory),
			"arrow_num_table.xml")).Element("arrow").Element("row");

		int m_iExp;
		List<CGamePacket.PackMail> m_listMail;
		List<CGamePacket.PackQuest> m_listQuest;

		/// <summary>
		/// Sets the lobby replies' values that depend on the request and the account (after Answer).
		/// </summary>
		public void AnswerLobby(Packet.PKS_PACKET request, Packet.PKS_PACKET reply)
		{
			lock (this)
			{
				if (m_listMail == null)
				{
					m_iExp = ((CGamePacket.GS_C_MAIN_ENTER)m_service.MakeMessage("GS_C_MAIN_ENTER")).exp.n;
					m_listMail = ((CGamePacket.GS_C_MAIL_LIST)m_service.MakeMessage("GS_C_MAIL_LIST")).mailList.array.ToList();
					m_listQuest = ((CGamePacket.GS_C_QUEST_LIST)m_service.MakeMessage("GS_C_QUEST_LIST")).questList.array.ToList();
				}
				switch (request)
				{
					case CGamePacket.C_GS_MAIN_ENTER:
						((CGamePacket.GS_C_MAIN_ENTER)reply).exp.n = m_iExp;
						break;
					case CGamePacket.C_GS_MAIL_LIST:
						((CGamePacket.GS_C_MAIL_LIST)reply).mailList.array = m_listMail.ToArray();
						break;
					case CGamePacket.C_GS_MAIL_ITEM claim:
						ClaimMail(claim, (CGamePacket.GS_C_MAIL_ITEM)reply);
						break;
					case CGamePacket.C_GS_QUEST_LIST:
						((CGamePacket.GS_C_QUEST_LIST)reply).questList.array = m_listQuest.ToArray();
						break;
					case CGamePacket.C_GS_QUEST_REWARD quest:
						ClaimQuest(quest.index.n, (CGamePacket.GS_C_QUEST_REWARD)reply);
						break;
					case CGamePacket.C_GS_ADMIN_LEVEL level:
						m_iExp = LevelStartExp(level.level.n);
						((CGamePacket.GS_C_ADMIN_LEVEL)reply).result.n = m_iExp;
						break;
					case CGamePacket.C_GS_ADMIN_LIFE life:
						m_iLife = life.life.n;
						((CGamePacket.GS_C_ADMIN_LIFE)reply).life.n = m_iLife;
						break;
					case CGamePacket.C_GS_ADMIN_GOLD gold:
						m_iGold += gold.gold.n;
						((CGamePacket.GS_C_ADMIN_GOLD)reply).gold.n = m_iGold;
						break;
					case CGamePacket.C_GS_ADMIN_CASH cash:
						m_iCash += cash.count.n;
						((CGamePacket.GS_C_ADMIN_CASH)reply).cash.n = m_iCash;
						break;
					case CGamePacket.C_GS_ADMIN_ITEM item:
						((CGamePacket.GS_C_ADMIN_ITEM)reply).item.Assign(AddItem(TableItem(item.item.n, 1)));
						break;
					case CGamePacket.C_GS_ADMIN_RESET:
					case CGamePacket.C_GS_ADMIN_RESETALL:
						m_iExp = 0;
						m_iGold = 0;
						m_iCash = 0;
						m_iLife = 5;
						break;
				}
			}
		}

		void ClaimMail(CGamePacket.C_GS_MAIL_ITEM claim, CGamePacket.GS_C_MAIL_ITEM reply)
		{
			List<CGamePacket.PackMail> claimed = m_listMail.Where(mail => claim.mail_index.n != 0
				? mail.mailIdx.n == claim.mail_index.n : IsInTab(mail.m_btContentType.n, claim.isCancel.n)).ToList();
			if (claimed.Count == 0)
			{
				reply.sError = ERROR;
				return;
			}
			List<CGamePacket.PackItem> items = new List<CGamePacket.PackItem>();
			foreach (CGamePacket.PackMail mail in claimed)
			{
				int iCount = mail.m_nContentCount.n;
				if (IsItemCard(mail.m_btContentType.n))
					items.Add(AddItem(TableItem(mail.m_nContentIndex.n, iCount)));
				else
					Give(mail.m_btContentType.n, iCount);
				m_listMail.Remove(mail);
			}
			reply.mail_indexList.array = claimed.Select(mail => new PLong { n = mail.mailIdx.n }).ToArray();
			reply.errCode.n = m_iGold;
			reply.level.n = m_iCash;
			reply.maxXp.n = m_iLife;
			reply.item_list.array = items.ToArray();
		}

		// The mail box's tabs (CMailControl.e_Tab): items hold the equipment, coin the currencies.
		static bool IsInTab(byte btContentType, byte btTab)
		{
			return btTab == 0 ? btContentType <= 2 : btTab == 2 && btContentType >= 3 && btContentType <= 5;
		}

		// An item of the item table's code, with its grade (kind) and chapter (level) from its row.
		CGamePacket.PackItem TableItem(int iIndex, int iCount)
		{
			CGamePacket.PackItem item = new CGamePacket.PackItem();
			XElement row = FindItem(iIndex);
			item.idx.n = iIndex;
			item.kind.n = Number(row, "Grade", "등급");
			item.level.n = Number(row, "Chapter");
			item.point.n = 1;
			item.kindCount.n = iCount;
			item.kill.array = new PInteger[0];
			return item;
		}

		void ClaimQuest(int iIndex, CGamePacket.GS_C_QUEST_REWARD reply)
		{
			CGamePacket.PackQuest quest = m_listQuest.FirstOrDefault(q => q.index.n == iIndex);
			XElement row;
			if (quest == null || quest.active.b || !m_quests.TryGetValue(iIndex, out row)
				|| quest.count.n != ((int?)row.Attribute("횟수제한") ?? 0))
			{
				reply.sError = ERROR;
				return;
			}
			quest.active.b = true;
			m_iGold += (int?)row.Attribute("골드") ?? 0;
			m_iCash += (int?)row.Attribute("캐시") ?? 0;
			m_iLife += (int?)row.Attribute("행동력") ?? 0;
			reply.index.n = iIndex;
			reply.xp.n = quest.current.n;
			reply.success.n = quest.count.n;
			reply.is_mail.b = true;
			reply.level.n = quest.status_time.n;
			reply.ex.n = m_iCash;
			reply.curXp.n = m_iGold;
			reply.maxXp.n = m_iLife;
		}

		// The experience at which a level starts, by the client's level curve (CUnitControl.LevelNeedExp) on the
		// table's factors: each level spans iChar_Level_Inc steps, step k worth fExp_Factor times
		// (fLevel_Factor^(iLevel_Base + k - 1) - fBase_Factor).
		int LevelStartExp(int iLevel)
		{
			float fExp = (float)m_levelFactors.Attribute("fExp_Factor");
			float fLevel = (float)m_levelFactors.Attribute("fLevel_Factor");
			float fBase = (float)m_levelFactors.Attribute("fBase_Factor");
			int iInc = (int)m_levelFactors.Attribute("iChar_Level_Inc");
			float fStep = (float)Math.Pow(fLevel, (int)m_levelFactors.Attribute("iLevel_Base"));
			int iTotal = 0;
			for (int iStep = 1; iStep < (iLevel - 1) * iInc + 1; iStep++)
			{
				iTotal += (int)(fExp * (fStep - fBase));
				fStep *= fLevel;
			}
			return iTotal;
		}
	}
}
