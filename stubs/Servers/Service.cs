// Stands in for one of the game's servers: listens on a loopback port with the game's own catalogue and answers
// each request with its reply message, filled from the data file.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading;
using NetworkLibrary;
using NetworkLibrary.P2P;
using NetworkLibrary.Server;

namespace Servers
{
	/// <summary>
	/// A request X_name (requestPrefix + name) is answered by the message replyPrefix + name of the reply
	/// direction, or, when the catalogue has no such name and the request is a _REQ_ one, by its _RES_
	/// twin. The reply takes its field values from the data file, its unset arrays are sent empty, its
	/// sError is 0 unless the file says otherwise. Each request and each message sent is one console line.
	/// A message the catalogue can't decode never gets here: the library's reader logs and drops it.
	/// </summary>
	class Service
	{
		static int s_iLastId;

		protected readonly string m_strName;
		protected readonly Packet m_catalogue;
		protected readonly ServerData m_data;
		readonly Type m_subType;
		readonly int m_iReplySUP;
		readonly string m_strRequestPrefix;
		readonly string m_strReplyPrefix;
		Listener m_listener;
		Timer m_keepAliveTimer;
		readonly Dictionary<Connection, int> m_connectionIds = new Dictionary<Connection, int>();

		public Service(string strName, Packet catalogue, int iReplySUP, string strRequestPrefix, string strReplyPrefix, ServerData data)
		{
			m_strName = strName;
			m_catalogue = catalogue;
			m_data = data;
			m_subType = catalogue.GetType().GetNestedType("SUB");
			m_iReplySUP = iReplySUP;
			m_strRequestPrefix = strRequestPrefix;
			m_strReplyPrefix = strReplyPrefix;
		}

		public void Start(int iPort)
		{
			m_listener = new Listener(m_catalogue, iPort, OnPacket);
			m_listener.Start();
		}

		public int Port
		{
			get { return m_listener.Port; }
		}

		/// <summary>
		/// Builds every message of this server's reply direction that the data file names, so a wrong
		/// name or value stops the program at start.
		/// </summary>
		public void CheckData()
		{
			if (m_strReplyPrefix.Length == 0)
				return;
			foreach (string name in m_data.MessageNames)
			{
				if (name.StartsWith(m_strReplyPrefix) && MakeMessage(name) == null)
					throw new FormatException(m_strName + " catalogue has no message " + name);
			}
		}

		/// <summary>
		/// Sends strMessage (a message of the reply direction, with its data-file values) every iSeconds
		/// to each connected client.
		/// </summary>
		public void StartKeepAlive(string strMessage, int iSeconds)
		{
			if (iSeconds <= 0)
				return;
			m_keepAliveTimer = new Timer(delegate
			{
				foreach (Connection connection in GetConnections())
					Send(connection, MakeMessage(strMessage));
			}, null, iSeconds * 1000, iSeconds * 1000);
		}

		void OnPacket(Connection connection, Packet.PKS_PACKET packet)
		{
			Log(connection, "<-", packet);
			ProcessRequest(connection, packet);
		}

		protected virtual void ProcessRequest(Connection connection, Packet.PKS_PACKET request)
		{
			Packet.PKS_PACKET reply = MakeReply(request);
			if (reply != null)
				Send(connection, reply);
		}

		/// <summary>
		/// The reply to a request, or null (logged) when the catalogue has none.
		/// </summary>
		protected Packet.PKS_PACKET MakeReply(Packet.PKS_PACKET request)
		{
			string strRequest = NameOf(request);
			Packet.PKS_PACKET reply = null;
			if (strRequest.StartsWith(m_strRequestPrefix))
			{
				string strReply = m_strReplyPrefix + strRequest.Substring(m_strRequestPrefix.Length);
				reply = MakeMessage(strReply);
				if (reply == null && strReply.Contains("_REQ_"))
					reply = MakeMessage(strReply.Replace("_REQ_", "_RES_"));
			}
			if (reply == null)
				Console.WriteLine(Stamp() + m_strName + " no reply message for " + strRequest);
			return reply;
		}

		/// <summary>
		/// A new message of the reply direction by its SUB name, filled from the data file and then by
		/// Complete; null when the catalogue doesn't know the name.
		/// </summary>
		public Packet.PKS_PACKET MakeMessage(string strName)
		{
			if (!Enum.IsDefined(m_subType, strName))
				return null;
			int iSub = Convert.ToInt32(Enum.Parse(m_subType, strName));
			Packet.PKS_PACKET packet = m_catalogue.GetLastObject(m_iReplySUP, iSub) as Packet.PKS_PACKET;
			if (packet == null)
				return null;
			JsonElement values;
			if (m_data.TryGetMessage(strName, out values))
				PacketFields.Fill(packet, values, strName);
			PacketFields.EmptyArrays(packet);
			Complete(packet, strName);
			return packet;
		}

		/// <summary>
		/// Sets what a server decides itself (addresses, rooms) after the data-file values.
		/// </summary>
		protected virtual void Complete(Packet.PKS_PACKET packet, string strName)
		{
		}

		protected void Send(Connection connection, Packet.PKS_PACKET packet)
		{
			Log(connection, "->", packet);
			connection.SendPacket(packet, true);
		}

		protected string NameOf(Packet.PKS_PACKET packet)
		{
			string strName = Enum.GetName(m_subType, packet.GetSUB());
			return strName != null ? strName : "SUB " + packet.GetSUB();
		}

		/// <summary>
		/// The clients that sent something and are still connected.
		/// </summary>
		protected List<Connection> GetConnections()
		{
			List<Connection> connections = new List<Connection>();
			lock (m_connectionIds)
			{
				foreach (Connection connection in m_connectionIds.Keys)
				{
					if (connection.IsConnected)
						connections.Add(connection);
				}
			}
			return connections;
		}

		/// <summary>
		/// The number a client is logged under, given at its first message.
		/// </summary>
		protected int IdOf(Connection connection)
		{
			lock (m_connectionIds)
			{
				int id;
				if (!m_connectionIds.TryGetValue(connection, out id))
				{
					id = Interlocked.Increment(ref s_iLastId);
					m_connectionIds.Add(connection, id);
				}
				return id;
			}
		}

		void Log(Connection connection, string strWay, Packet.PKS_PACKET packet)
		{
			Console.WriteLine(Stamp() + m_strName + " #" + IdOf(connection) + " " + strWay + " " + NameOf(packet) + (packet.sError != 0 ? " sError " + packet.sError : ""));
		}

		protected static string Stamp()
		{
			return DateTime.Now.ToString("HH:mm:ss.fff ");
		}
	}
}
