// Stands in for the outside NetworkLibrary's client and server side (NetworkLibrary.Server): the client base the
// game's clients derive from, and a small loopback listener for stand-in servers.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NetworkLibrary.P2P;

namespace NetworkLibrary.Server
{
	/// <summary>
	/// Where a client connects and its connect attempt in progress.
	/// </summary>
	public class ConnectInfo
	{
		public string strIP;
		public int iPort;
		public string strName;
		public long lTryConnectTime;
		public Socket socket;
	}

	/// <summary>
	/// A TCP client for one server. The owner connects pConnectInfo.socket and hands it over with
	/// InitClient; messages then arrive through ProcessPacket on the receive thread, and OnDisconnected
	/// runs once when the link ends.
	/// </summary>
	public class Client
	{
		public ConnectInfo pConnectInfo;
		protected Connection m_connection;
		Packet m_packet;
		bool m_bExit;

		public Client(Packet packet, string strIP, int iPort, string strName)
		{
			m_packet = packet;
			pConnectInfo = new ConnectInfo();
			pConnectInfo.strIP = strIP;
			pConnectInfo.iPort = iPort;
			pConnectInfo.strName = strName;
			PacketUtil.AddCatalogue(packet);
		}

		/// <summary>
		/// Takes a connected socket. The replacement carries no cipher, so the crypt step ends at once
		/// whatever bCrypt says and OnInitCryptCallBack follows; bReceive starts the receive thread;
		/// bNoDelay turns off send coalescing.
		/// </summary>
		public void InitClient(Socket socket, bool bCrypt, bool bReceive, bool bNoDelay)
		{
			if (m_bExit)
			{
				socket.Close();
				return;
			}
			socket.NoDelay = bNoDelay;
			Connection connection = new Connection(socket, m_packet, OnConnectionPacket, OnConnectionClosed);
			m_connection = connection;
			if (bReceive)
				connection.StartReceive();
			OnInitCryptCallBack();
		}

		public bool IsAlive()
		{
			Connection connection = m_connection;
			return connection != null && connection.IsConnected;
		}

		public void Disconnect()
		{
			Connection connection = m_connection;
			m_connection = null;
			if (connection != null)
				connection.Close();
		}

		/// <summary>
		/// Disconnects for good: later sockets handed to InitClient are closed.
		/// </summary>
		public void ExitApplication()
		{
			m_bExit = true;
			Disconnect();
		}

		public virtual void OnDisconnected() { }
		public virtual void ProcessPacket(Packet.PKS_PACKET packet) { }
		public virtual void OnInitCryptCallBack() { }

		/// <summary>
		/// Called once a frame by the owner; the link itself works on its receive thread.
		/// </summary>
		public virtual void Update() { }

		void OnConnectionPacket(Connection connection, Packet.PKS_PACKET packet)
		{
			ProcessPacket(packet);
		}

		void OnConnectionClosed(Connection connection)
		{
			if (m_connection == connection)
				m_connection = null;
			OnDisconnected();
		}
	}

	/// <summary>
	/// Accepts TCP links on a loopback port. Each message from a peer goes to onPacket on that link's
	/// receive thread, with the link to send replies on.
	/// </summary>
	public class Listener
	{
		Packet m_packet;
		TcpListener m_listener;
		Action<Connection, Packet.PKS_PACKET> m_onPacket;
		List<Connection> m_connections = new List<Connection>();

		/// <summary>
		/// Port 0 takes a free port; Port tells which once started.
		/// </summary>
		public Listener(Packet packet, int iPort, Action<Connection, Packet.PKS_PACKET> onPacket)
		{
			m_packet = packet;
			m_onPacket = onPacket;
			m_listener = new TcpListener(IPAddress.Loopback, iPort);
		}

		public int Port
		{
			get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; }
		}

		public void Start()
		{
			m_listener.Start();
			Thread thread = new Thread(AcceptLoop);
			thread.IsBackground = true;
			thread.Name = "NetworkLibrary accept";
			thread.Start();
		}

		/// <summary>
		/// Stops accepting and closes every open link.
		/// </summary>
		public void Stop()
		{
			m_listener.Stop();
			Connection[] connections;
			lock (m_connections)
				connections = m_connections.ToArray();
			foreach (Connection connection in connections)
				connection.Close();
		}

		void AcceptLoop()
		{
			try
			{
				while (true)
				{
					Socket socket = m_listener.AcceptSocket();
					socket.NoDelay = true;
					Connection connection = new Connection(socket, m_packet, m_onPacket, OnConnectionClosed);
					lock (m_connections)
						m_connections.Add(connection);
					connection.StartReceive();
				}
			}
			catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
			{
			}
		}

		void OnConnectionClosed(Connection connection)
		{
			lock (m_connections)
				m_connections.Remove(connection);
		}
	}
}
