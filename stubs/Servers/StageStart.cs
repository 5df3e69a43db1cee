// Stands in for the game server's stage start: takes what a start costs from the account (the stage's life and the
// consumables' prices, read from the game's own tables) and hands back the consumables in use and a new play key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Xml;
using GameServer;
using NetworkLibrary.PacketType;

namespace Servers
{
	/// <summary>
	/// The account starts as the data file's GS_C_MAIN_ENTER gives it (gold, cash, battery as life). A start
	/// (C_GS_GAME_START: the map and the consumables ticked) costs the map's 행동력 (Map/stage_table.xml) in life and
	/// each consumable's 골드 and 캐시 (the Consume rows of item_table.xml). The reply (GS_C_GAME_START) carries the
	/// life left as err_code, the cash as next_reward_time, the gold as battery, the consumables as history and a new
	/// play key as leftTime; its other fields (the life cap, the dungeon points) come from the data file.
	/// </summary>
	class StageStart
	{
		int m_iGold;
		int m_iCash;
		int m_iLife;
		int m_iPlays;
		readonly Dictionary<int, int> m_dicLifeCost = new Dictionary<int, int>();
		readonly Dictionary<int, (int iGold, int iCash)> m_dicPrice = new Dictionary<int, (int, int)>();

		public StageStart(ServerData data)
		{
			JsonElement account;
			if (data.TryGetMessage("GS_C_MAIN_ENTER", out account))
			{
				m_iGold = Number(account, "gold");
				m_iCash = Number(account, "cash");
				m_iLife = Number(account, "battery");
			}

			string strTables = FindTables();
			foreach (XmlNode row in Rows(Path.Combine(strTables, "Map", "stage_table.xml"), "stage"))
				m_dicLifeCost[Attribute(row, "index")] = Attribute(row, "행동력");
			foreach (XmlNode row in Rows(Path.Combine(strTables, "item_table.xml"), "Consume"))
				m_dicPrice[Attribute(row, "인덱스")] = (Attribute(row, "골드"), Attribute(row, "캐시"));
		}

		public void Complete(CGamePacket.C_GS_GAME_START request, CGamePacket.GS_C_GAME_START reply)
		{
			lock (this)
			{
				int iLifeCost;
				m_dicLifeCost.TryGetValue(request.mapIdx.n, out iLifeCost);
				m_iLife -= iLifeCost;

				List<PInteger> history = new List<PInteger>();
				foreach (PInteger item in request.items.array ?? new PInteger[0])
				{
					(int iGold, int iCash) price;
					if (m_dicPrice.TryGetValue(item.n, out price))
					{
						m_iGold -= price.iGold;
						m_iCash -= price.iCash;
					}
					history.Add(new PInteger(item.n));
				}

				reply.err_code.n = m_iLife;
				reply.next_reward_time.n = m_iCash;
				reply.battery.n = m_iGold;
				reply.history.array = history.ToArray();
				reply.leftTime.str = "play-" + request.mapIdx.n + "-" + (++m_iPlays);
			}
		}

		static int Number(JsonElement values, string strName)
		{
			JsonElement value;
			return values.TryGetProperty(strName, out value) ? value.GetInt32() : 0;
		}

		// The game's tables (Assets/StreamingAssets) of the checkout the program runs from.
		static string FindTables()
		{
			for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				string strTables = Path.Combine(dir.FullName, "Assets", "StreamingAssets");
				if (Directory.Exists(strTables))
					return strTables;
			}
			throw new DirectoryNotFoundException("no Assets/StreamingAssets above " + AppContext.BaseDirectory);
		}

		// The rows (children with attributes) of the table's section.
		static IEnumerable<XmlNode> Rows(string strFile, string strSection)
		{
			XmlDocument document = new XmlDocument();
			document.Load(strFile);
			foreach (XmlNode section in document.DocumentElement.ChildNodes)
			{
				if (section.Name != strSection)
					continue;
				foreach (XmlNode row in section.ChildNodes)
				{
					if (row.Attributes != null)
						yield return row;
				}
			}
		}

		static int Attribute(XmlNode row, string strName)
		{
			XmlAttribute attribute = row.Attributes[strName];
			int iValue;
			return attribute != null && int.TryParse(attribute.Value, out iValue) ? iValue : 0;
		}
	}
}
