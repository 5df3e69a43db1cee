// Stands in for the game's servers (version, game, PVP, chat) on loopback: the program that starts them.
using System;
using System.IO;
using System.Threading;
using ChatServer;

namespace Servers
{
	/// <summary>
	/// Options: --data FILE (default servers.json beside the program), --version-port N, --game-port N,
	/// --pvp-port N, --chat-port N, --web-port N (defaults from the data file; 0 takes a free port). Listens on
	/// 127.0.0.1 and runs until killed. The web server's files are in web/ beside the program.
	/// </summary>
	static class Program
	{
		static int Main(string[] args)
		{
			string strDataPath = Path.Combine(AppContext.BaseDirectory, "servers.json");
			int iVersionPort = -1;
			int iGamePort = -1;
			int iPvpPort = -1;
			int iChatPort = -1;
			int iWebPort = -1;
			for (int i = 0; i < args.Length; i += 2)
			{
				if (i + 1 >= args.Length)
					return Usage();
				switch (args[i])
				{
					case "--data": strDataPath = args[i + 1]; break;
					case "--version-port": iVersionPort = int.Parse(args[i + 1]); break;
					case "--game-port": iGamePort = int.Parse(args[i + 1]); break;
					case "--pvp-port": iPvpPort = int.Parse(args[i + 1]); break;
					case "--chat-port": iChatPort = int.Parse(args[i + 1]); break;
					case "--web-port": iWebPort = int.Parse(args[i + 1]); break;
					default: return Usage();
				}
			}

			ServerData data = ServerData.Load(strDataPath);
			PvpService pvp = new PvpService(data);
			GameService game = new GameService(data, pvp);
			VersionService version = new VersionService(data, game);
			Service chat = new Service("chat", new CChatPacket(), 0, "", "", data);
			WebService web = new WebService(Path.Combine(AppContext.BaseDirectory, "web"));

			pvp.Start(iPvpPort >= 0 ? iPvpPort : data.iPvpPort);
			game.Start(iGamePort >= 0 ? iGamePort : data.iGamePort);
			version.Start(iVersionPort >= 0 ? iVersionPort : data.iVersionPort);
			chat.Start(iChatPort >= 0 ? iChatPort : data.iChatPort);
			web.Start(iWebPort >= 0 ? iWebPort : data.iWebPort);

			foreach (string name in data.MessageNames)
			{
				if (!name.StartsWith("VS_C_") && !name.StartsWith("GS_C_") && !name.StartsWith("PVP_C_"))
					throw new FormatException(strDataPath + ": " + name + " is no reply message");
			}
			version.CheckData();
			game.CheckData();
			pvp.CheckData();

			game.StartKeepAlive("GS_C_KEEP_ALIVE", data.iKeepAliveSeconds);
			pvp.StartKeepAlive("PVP_C_KEEP_ALIVE", data.iKeepAliveSeconds);

			Console.WriteLine("stand-in servers on 127.0.0.1 from " + strDataPath + ": version " + version.Port + ", game " + game.Port
				+ ", pvp " + pvp.Port + ", chat " + chat.Port + ", web " + web.Port + " (until killed)");
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}

		static int Usage()
		{
			Console.Error.WriteLine("usage: Servers [--data FILE] [--version-port N] [--game-port N] [--pvp-port N] [--chat-port N] [--web-port N]");
			return 2;
		}
	}
}
