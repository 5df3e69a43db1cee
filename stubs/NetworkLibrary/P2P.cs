// Stands in for the outside NetworkLibrary's peer link (NetworkLibrary.P2P): one connected socket that sends
// messages and receives them on a background thread.
using System;
using System.Net.Sockets;
using System.Threading;
using NetworkLibrary.TCPPacket;

namespace NetworkLibrary.P2P
{
	/// <summary>
	/// One end of a TCP link. Each received message goes to onPacket on the receive thread; onClosed runs
	/// once, when the link ends from either side.
	/// </summary>
	public class Connection
	{
		Socket m_socket;
		PacketReader m_reader;
		Action<Connection, Packet.PKS_PACKET> m_onPacket;
		Action<Connection> m_onClosed;
		int m_closed;

		public Connection(Socket socket, Packet catalogue, Action<Connection, Packet.PKS_PACKET> onPacket, Action<Connection> onClosed)
		{
			m_socket = socket;
			m_reader = new PacketReader(catalogue);
			m_onPacket = onPacket;
			m_onClosed = onClosed;
		}

		public bool IsConnected
		{
			get { return m_closed == 0 && m_socket.Connected; }
		}

		public void StartReceive()
		{
			Thread thread = new Thread(ReceiveLoop);
			thread.IsBackground = true;
			thread.Name = "NetworkLibrary receive";
			thread.Start();
		}

		/// <summary>
		/// Sends the whole message. The replacement carries no cipher: bCrypt changes nothing on the wire.
		/// A failed send closes the link.
		/// </summary>
		public void SendPacket(Packet.PKS_PACKET packet, bool bCrypt)
		{
			byte[] bytes = packet.ToBytes();
			try
			{
				lock (m_socket)
				{
					int sent = 0;
					while (sent < bytes.Length)
						sent += m_socket.Send(bytes, sent, bytes.Length - sent, SocketFlags.None);
				}
			}
			catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
			{
				Log.PrintError("SendPacket() Error: " + e.Message);
				Close();
			}
		}

		public void Close()
		{
			if (Interlocked.Exchange(ref m_closed, 1) != 0)
				return;
			try
			{
				m_socket.Shutdown(SocketShutdown.Both);
			}
			catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
			{
			}
			m_socket.Close();
			if (m_onClosed != null)
				m_onClosed(this);
		}

		void ReceiveLoop()
		{
			byte[] data = new byte[8192];
			try
			{
				while (true)
				{
					int count = m_socket.Receive(data);
					if (count == 0)
						break;
					foreach (Packet.PKS_PACKET packet in m_reader.Add(data, count))
					{
						try
						{
							m_onPacket(this, packet);
						}
						catch (Exception e)
						{
							Log.PrintError("ProcessPacket Error: " + e);
						}
					}
				}
			}
			catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
			{
			}
			catch (InvalidOperationException e)
			{
				Log.PrintError("Receive Error: " + e.Message);
			}
			Close();
		}
	}
}
