// Stands in for the game servers' account store and settings: the data file that decides what the stand-in
// servers answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Servers
{
	/// <summary>
	/// The data file (JSON, comments allowed): the five ports, the keep-alive period, the seed of the game
	/// server's random choices (0 or none: a new seed each run), the field values of each reply by message
	/// name ("messages"), and the messages that follow a reply ("follow").
	/// </summary>
	class ServerData
	{
		public int iVersionPort;
		public int iGamePort;
		public int iPvpPort;
		public int iChatPort;
		public int iWebPort;
		public int iKeepAliveSeconds;
		public int iSeed;

		Dictionary<string, JsonElement> m_messages = new Dictionary<string, JsonElement>();
		Dictionary<string, string[]> m_follow = new Dictionary<string, string[]>();

		public static ServerData Load(string strPath)
		{
			JsonDocumentOptions options = new JsonDocumentOptions();
			options.CommentHandling = JsonCommentHandling.Skip;
			options.AllowTrailingCommas = true;

			using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(strPath), options))
			{
				JsonElement root = document.RootElement;
				ServerData data = new ServerData();

				JsonElement ports = root.GetProperty("ports");
				data.iVersionPort = ports.GetProperty("version").GetInt32();
				data.iGamePort = ports.GetProperty("game").GetInt32();
				data.iPvpPort = ports.GetProperty("pvp").GetInt32();
				data.iChatPort = ports.GetProperty("chat").GetInt32();
				data.iWebPort = ports.GetProperty("web").GetInt32();

				JsonElement keepAlive;
				if (root.TryGetProperty("keepAliveSeconds", out keepAlive))
					data.iKeepAliveSeconds = keepAlive.GetInt32();

				JsonElement seed;
				if (root.TryGetProperty("seed", out seed))
					data.iSeed = seed.GetInt32();

				JsonElement messages;
				if (root.TryGetProperty("messages", out messages))
				{
					foreach (JsonProperty message in messages.EnumerateObject())
						data.m_messages[message.Name] = message.Value.Clone();
				}

				JsonElement follow;
				if (root.TryGetProperty("follow", out follow))
				{
					foreach (JsonProperty entry in follow.EnumerateObject())
					{
						List<string> names = new List<string>();
						foreach (JsonElement name in entry.Value.EnumerateArray())
							names.Add(name.GetString());
						data.m_follow[entry.Name] = names.ToArray();
					}
				}
				return data;
			}
		}

		/// <summary>
		/// The field values given for a message; false when the file has no entry for it.
		/// </summary>
		public bool TryGetMessage(string strName, out JsonElement values)
		{
			return m_messages.TryGetValue(strName, out values);
		}

		/// <summary>
		/// The messages sent after the named reply, in order; empty when none.
		/// </summary>
		public string[] GetFollow(string strName)
		{
			string[] names;
			if (m_follow.TryGetValue(strName, out names))
				return names;
			return new string[0];
		}

		/// <summary>
		/// Every message name the file mentions, for the check at start.
		/// </summary>
		public IEnumerable<string> MessageNames
		{
			get
			{
				foreach (string name in m_messages.Keys)
					yield return name;
				foreach (KeyValuePair<string, string[]> entry in m_follow)
				{
					yield return entry.Key;
					foreach (string name in entry.Value)
						yield return name;
				}
			}
		}
	}
}
