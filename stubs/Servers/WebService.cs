// Stands in for the game's web server (the notice and event lists and their images): answers HTTP GET on a
// loopback port with the files under web/HOST/PATH beside the program (the query is not part of the path).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Servers
{
	/// <summary>
	/// Serves files over HTTP on a loopback port: a background thread accepts each connection, and
	/// a pool thread answers it with the file at root/Host/path (query dropped) or a 404, then
	/// closes it.
	/// </summary>
	class WebService
	{
		readonly string m_strRoot;
		TcpListener m_listener;

		public WebService(string strRoot)
		{
			m_strRoot = strRoot;
		}

		public int Port
		{
			get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; }
		}

		public void Start(int iPort)
		{
			m_listener = new TcpListener(IPAddress.Loopback, iPort);
			m_listener.Start();
			Thread thread = new Thread(delegate ()
			{
				while (true)
				{
					TcpClient client = m_listener.AcceptTcpClient();
					ThreadPool.QueueUserWorkItem(delegate { Answer(client); });
				}
			});
			thread.IsBackground = true;
			thread.Start();
		}

		void Answer(TcpClient client)
		{
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				string[] request = (reader.ReadLine() ?? "").Split(' ');
				string strHost = "";
				string line;
				while (!string.IsNullOrEmpty(line = reader.ReadLine()))
				{
					if (line.StartsWith("Host:", StringComparison.OrdinalIgnoreCase))
						strHost = line.Substring(5).Trim().Split(':')[0];
				}
				string strPath = request.Length > 1 ? request[1].Split('?')[0] : "/";
				string strFile = Path.GetFullPath(Path.Combine(m_strRoot, strHost, Uri.UnescapeDataString(strPath).TrimStart('/')));
				bool bFound = request[0] == "GET" && File.Exists(strFile);
				byte[] body = bFound ? File.ReadAllBytes(strFile) : new byte[0];
				string strStatus = bFound ? "200 OK" : "404 Not Found";
				byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + strStatus + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
				stream.Write(head, 0, head.Length);
				stream.Write(body, 0, body.Length);
				Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff ") + "web GET http://" + strHost + request[request.Length > 1 ? 1 : 0] + " " + strStatus);
			}
		}
	}
}
