/*
 * Holds one network client per server kind in a list whose index matches E_CLIENT, together with
 * login and session state, and is reached as CSingleton<CNetClient>.Instance. Init builds the list
 * once, taking the version, chat and server addresses from ResourceSwitcher's default settings;
 * the game and PVP clients start with no address. Update, called by CClient.Update on each ready
 * frame, picks the version or game server to connect to and then updates every client. Connections
 * open asynchronously through BeginConnect, and OnSocketConnected hands a connected socket to the
 * client's InitClient.
 */
using System.Collections.Generic;
using NetworkLibrary.Server;
using GameServer;
using NetworkLibrary;
using PVPServer;
using VersionServer;
using ChatServer;
using System.IO;
using System.Net.Sockets;
using System.Net;
using System;

//--------------------------------------------------

public class CNetClient
{
	/// <summary>
	/// GetClient uses these values as list indexes, so their order must match the order in which
	/// Init adds the clients.
	/// </summary>
	public enum E_CLIENT
	{
		CLIENT_GAME,
		CLIENT_PVP,
		CLIENT_VERSION,
		CLIENT_CHAT,
		// Server-info checks (notice, app version, account) on the version server: index 4.
		CLIENT_SERVER,
	};

	/// <summary>
	/// Set at the end of Init; nothing here resets it, Clear included.
	/// </summary>
	bool			m_bInit;
	List< Client>	m_ClientList = new List< Client>();
	string			m_strAccount;
	string			m_strID;
	string			m_strPW;
	long			m_lUserSeq;
	bool			m_bReTryConnect;

	bool			m_bPVPRoom;
	string			m_strRoomPW;
	string			m_strRoomName;

	bool			m_bEnterGame;
	bool			m_bEnterUserData;
	bool			m_bEnterDeveloper;

	System.DateTime	m_DayCheck;
	System.DateTime	m_DateFromServer;
	bool			m_bLoginStart;
	bool			m_bLoginEffect;
	string			m_strTestDate;

	// Login state filled from the game server's replies and the sign-in screens.
	public string			m_strNickName;
	public string			GoogleName;
	public bool				m_bEvent;
	public bool				m_bPush;
	public System.DateTime	m_fTour;
	public System.DateTime	m_fInvest;
	public bool				m_bManager;
	public string			m_strSharePathURL;
	public bool				m_bComplete;
	public System.DateTime	m_tDisTime;
	public bool				m_bIsBlock;
	public string			m_sBlockContent;
	public bool				bIsNetworkConnectFailed;
	public string			NationCode;
	public bool				m_bGoToLogin;
	// 생성자.
	//--------------------------------------------------
	public CNetClient()
	{
		// With this false, ConnectGameServer is free to connect.
		m_bLoginEffect	= false;
	}
	// Public Functions.
	//--------------------------------------------------
	public void OnDestroy()
	{
		// Disconnects and exits each client, then drops the list; after this, m_ClientList is
		// null, so GetClient and Update throw NullReferenceException.
		for ( int i = 0; i < m_ClientList.Count; i++ )
		{
			m_ClientList[i].Disconnect();
			m_ClientList[i].ExitApplication();
			m_ClientList[i] = null;
			
			System.GC.Collect();
		}
		
		m_ClientList.Clear();
		m_ClientList = null;
	}
	//--------------------------------------------------
	public void Init()
	{
		// Only the first call builds the clients.
		if ( m_bInit == true ) return;

		ResourceSwitcher.DefaultSetting xDefaultInfo = null;
		string strIP = string.Empty;
		int iPort = 0;
		
		m_ClientList = new List<Client>();

		// --------------------
		// GameServer.
		m_ClientList.Add( new CGameClient( new CGamePacket(), string.Empty, 0, string.Empty) );
		
		// --------------------
		// PVPServer.
		m_ClientList.Add( new CPVPClient( new CPVPPacket(), string.Empty, 0, string.Empty) );
		
		// --------------------
		// V_Server.
		xDefaultInfo = ResourceSwitcher. GetDefaultSetting( "version" );
		// strIP and iPort keep their earlier values when a setting is missing: with no "version"
		// entry the version client gets an empty address and port 0, and with no "chat" entry the
		// chat client gets the version server's address.
		if ( xDefaultInfo != null )
		{
			strIP	= xDefaultInfo.IP;
			iPort	= xDefaultInfo.port;
			CDefine. DebugLog ( "---CCNetClinet---versionServer " + strIP + "  " + iPort );
		}
		m_ClientList.Add( new CVersionClient( new CVersionPacket(), strIP, iPort, "version") );
		
		// --------------------
		// ChatServer.
		xDefaultInfo = ResourceSwitcher.GetDefaultSetting ( "chat" );
		if ( xDefaultInfo != null )
		{
			strIP	= xDefaultInfo.IP;
			iPort	= xDefaultInfo.port;
		}
		m_ClientList.Add( new CChatClient( new CChatPacket(), strIP, iPort, "chat") );

		// --------------------
		// Server info: the checks the screens ask go to the version server.
		xDefaultInfo = ResourceSwitcher. GetDefaultSetting( "version" );
		if ( xDefaultInfo != null )
		{
			strIP	= xDefaultInfo.IP;
			iPort	= xDefaultInfo.port;
		}
		// A second connection to the version server, named "server", using the same CVersionPacket
		// type.
		m_ClientList.Add( new CServerClient( new CVersionPacket(), strIP, iPort, "server") );
		
		m_bInit = true;
	}
	//--------------------------------------------------
	public void Clear()
	{
		// Unlike OnDestroy this keeps the list object, but m_bInit stays true, so Init will not
		// refill it and GetClient returns null for every id.
		for ( int i = 0; i < m_ClientList.Count; i++ )
		{
			m_ClientList[i].Disconnect();
			m_ClientList[i].ExitApplication();
			m_ClientList[i] = null;
		}
		
		m_ClientList.Clear();
	}
	//--------------------------------------------------
	public void Update()
	{
		CGameClient xGameClient = ( CGameClient ) CSingleton< CNetClient >. Instance.GetClient( CNetClient.E_CLIENT.CLIENT_GAME );
		// With no game address yet, it connects to the version server while the agreement is eNone
		// or eNotExistsGameServer; once a game address is set, it connects to the game server
		// unless the agreement is eOverlap.
		if ( xGameClient. pConnectInfo. strIP == null || xGameClient. pConnectInfo. strIP == string.Empty )
		{
			VersionServer. CVersionClient xVersionClient;
			xVersionClient = ( CVersionClient ) CSingleton< CNetClient >. Instance.GetClient( CNetClient.E_CLIENT.CLIENT_VERSION );
			if ( xVersionClient. pConnectInfo. strIP != null && xVersionClient. pConnectInfo. strIP != string.Empty )
			{
				if ( CSingleton< CGlobalUI >. Instance. GetVersionAgreement() == CommonData. eCheckVersion. eNone ||
					CSingleton< CGlobalUI >. Instance. GetVersionAgreement() == CommonData. eCheckVersion. eNotExistsGameServer )
				{
					// Called on every frame; the throttle in ConnectServer limits the actual
					// attempts.
					ConnectVersionServer();
				}
			}
		}
		else if ( xGameClient. pConnectInfo. strIP != null && xGameClient. pConnectInfo. strIP != string.Empty && 
			CSingleton< CGlobalUI >. Instance. GetVersionAgreement() != CommonData. eCheckVersion. eOverlap )
		{
			ConnectGameServer();
		}
		
		// Every client in the list has Update called each frame, whether it is connected or not.
		for ( int i = 0; i < m_ClientList.Count; i++ )
		{
			m_ClientList[i].Update();
		}
	}	
	//--------------------------------------------------
	public void ConnectAsNewAccount( string strID, string strPW )
	{
		// The credentials are stored even when ConnectGameServer makes no attempt (login effect
		// on, client alive, or last try too recent).
		m_bReTryConnect	= false;
		m_strID			= strID;
		m_strPW			= strPW;
		ConnectGameServer();
	}
	//--------------------------------------------------
	public void ConnectVersionServer()
	{
		ConnectServer( E_CLIENT.CLIENT_VERSION );
	}
	//--------------------------------------------------
	public void ConnectGameServer()
	{
		// No game connection is tried while LoginEffect is true.
		if ( m_bLoginEffect == false )
			ConnectServer( E_CLIENT.CLIENT_GAME );
	}
	//--------------------------------------------------
	public void ConnectPVPServer()
	{
		// Skips ConnectServer's alive check and throttle, so each call opens a new socket in place
		// of the stored one.
		Client xClient = GetClient( E_CLIENT.CLIENT_PVP );
		if ( xClient != null )
		{
			xClient.pConnectInfo.lTryConnectTime	= CSingleton< CClock >.Instance.ProcessTime();
			xClient.pConnectInfo.socket				= new Socket( AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp );
			try
			{
				// IPAddress.Parse takes a numeric address only, so strIP must not be a host name.
				xClient.pConnectInfo.socket.BeginConnect( System.Net.IPAddress.Parse( xClient.pConnectInfo.strIP ), xClient.pConnectInfo.iPort, new System.AsyncCallback( OnSocketConnected ), xClient );
			}
			catch ( SocketException e )
			{
				NetworkLibrary.Log.PrintError( "ConnectServer() Error: " + e.Message );
			}
		}
	}	
	
	//---------------------------------------------------
	
	
	private void ConnectServer( E_CLIENT eClient )
	{
		Client xClient = GetClient( eClient );
		
		// Throttle: a try happens only when the client is not alive, has connect info, and more
		// than 1 ProcessTime unit has passed; a try at 10 blocks more tries until ProcessTime is
		// past 11.
		if ( xClient != null && !xClient.IsAlive() && 
			 xClient.pConnectInfo != null && 
			 xClient.pConnectInfo.lTryConnectTime + 1 < CSingleton< CClock >.Instance.ProcessTime() )
		{
			// The time is stored before connecting, so the throttle holds even when BeginConnect
			// throws.
			xClient.pConnectInfo.lTryConnectTime	= CSingleton< CClock >.Instance.ProcessTime();
			xClient.pConnectInfo.socket				= new Socket( AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp );

			try
			{
				// BeginConnect returns at once; OnSocketConnected runs when the attempt ends, with
				// xClient as its state, and may run on another thread.
				xClient.pConnectInfo.socket.BeginConnect( System.Net.IPAddress.Parse( xClient.pConnectInfo.strIP ), xClient.pConnectInfo.iPort, new System.AsyncCallback(OnSocketConnected), xClient );
			}
			catch ( SocketException e )
			{
				NetworkLibrary.Log.PrintError( "ConnectServer() Error: " + e.Message );
			}
		}
	}
	
	//--------------------------------------------------
	
	private void OnSocketConnected( System.IAsyncResult ar )
	{
		Client xClient = ( Client )ar.AsyncState;
		
		// Only a socket that reports Connected is passed to InitClient; a failed attempt does
		// nothing here, and a later ConnectServer call tries again once the throttle allows it.
		if ( xClient != null && 
			  xClient.pConnectInfo != null &&
			  xClient.pConnectInfo.socket != null && 
			  xClient.pConnectInfo.socket.Connected == true ) 
		{
			bool	bSuccess = true;
			
			xClient.InitClient( xClient.pConnectInfo.socket, false, bSuccess, false );
			
			if ( bSuccess == false )
			{
				if ( xClient.pConnectInfo.strName. Contains( "game" ) == true )
				{
					CGameClient xGameClient;
					xGameClient = ( CGameClient )xClient;
					xGameClient.SendC_GS_REQ_LOGIN( ResourceSwitcher.GetCurrentVersion(), m_strID, m_strAccount, m_strPW );
				}
				else if ( xClient.pConnectInfo.strName. Contains( "pvp" ) == true )
				{
					CPVPClient xPVPClient;
					xPVPClient = ( CPVPClient )xClient;
					xPVPClient.SendC_PVP_REQ_LOGIN();
				}
				else if ( xClient.pConnectInfo.strName. Contains( "version" ) == true )
				{
					CVersionClient xPVPClient;
					xPVPClient = ( CVersionClient )xClient;
					xPVPClient. SendC_VS_REQ_LOGIN();
				}
			}
		}
	}
	
	// GetSet Functions.
	//--------------------------------------------------
	public List< Client > ClientList
	{
		set { m_ClientList	= value; }
		get { return m_ClientList; }
	}
	//--------------------------------------------------
	public Client GetClient( E_CLIENT eClient )
	{
		// Returns null when the index is past the end of the list, as before Init or after Clear.
		if ( ( int ) eClient < m_ClientList.Count )
			return m_ClientList[ ( int ) eClient ];
		return null;
	}
	//--------------------------------------------------
	public string Account
	{
		set { m_strAccount	= value; }
		get { return m_strAccount; }
	}
	//--------------------------------------------------
	public string ID
	{
		set { m_strID	= value; }
		get { return m_strID; }
	}
	//--------------------------------------------------
	public string PW
	{
		set { m_strPW	= value; }
		get { return m_strPW; }
	}
	//--------------------------------------------------
	public long UserSeq
	{
		set { m_lUserSeq	= value; }
		get { return m_lUserSeq; }
	}
	//--------------------------------------------------
	public bool ReTryConnect
	{
		set { m_bReTryConnect	= value; }
		get { return m_bReTryConnect; }
	}
	//--------------------------------------------------
	public bool PVPRoom
	{
		set { m_bPVPRoom	= value; }
		get { return m_bPVPRoom; }
	}
	//--------------------------------------------------
	public string RoomPW
	{
		set { m_strRoomPW	= value; }
		get { return m_strRoomPW; }
	}
	//--------------------------------------------------
	public string RoomName
	{
		set { m_strRoomName	= value; }
		get { return m_strRoomName; }
	}
	//--------------------------------------------------
	public bool EnterGame
	{
		set { m_bEnterGame	= value; }
		get { return m_bEnterGame; }
	}
	//--------------------------------------------------
	public bool EnterUserData
	{
		set { m_bEnterUserData	= value; }
		get { return m_bEnterUserData; }
	}
	//--------------------------------------------------
	public bool EnterDeveloper
	{
		set { m_bEnterDeveloper	= value; }
		get { return m_bEnterDeveloper; }
	}
	//--------------------------------------------------
	public System.DateTime DayCheck
	{
		set { m_DayCheck	= value; }
		get { return m_DayCheck; }
	}
	//--------------------------------------------------
	public System.DateTime DateFromServer
	{
		set { m_DateFromServer	= value; }
		get { return m_DateFromServer; }
	}
	//--------------------------------------------------
	public bool LoginStart
	{
		set { m_bLoginStart	= value; }
		get { return m_bLoginStart; }
	}
	//--------------------------------------------------
	public bool LoginEffect
	{
		set { m_bLoginEffect	= value; }
		get { return m_bLoginEffect; }
	}
	//--------------------------------------------------
	public string TestDate
	{
		set { m_strTestDate	= value; }
		get { return m_strTestDate; }
	}
	//--------------------------------------------------
	// Connects the server-info client when a screen asks a check before it is connected.
	public void ConnectServerInfo()
	{
		ConnectServer( E_CLIENT.CLIENT_SERVER );
	}
}
