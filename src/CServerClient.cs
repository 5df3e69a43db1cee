using System;
using UnityEngine;
using PKS_PACKET = NetworkLibrary.Packet.PKS_PACKET;
using VersionServer;

/// <summary>
/// Client for the server-info checks the title asks while it waits: the maintenance notice, the
/// app version and the account checks. Each check is a login to the version server, whose reply
/// carries the agreement (version, maintenance, overlap) and the notice; the reply sets the flag
/// of the check that was asked, and the caller clears it after reading it.
/// </summary>
public class CServerClient : NetworkLibrary.Server.Client
{
	private enum e_Request
	{
		none,
		message,
		version,
		account,
		disconnected,
	}

	private e_Request m_eRequest = e_Request.none;

	private bool m_bSent = false;                 // the asked check went out

	public bool m_bReceviedCheckNotice = false;   // notice reply arrived

	public bool m_bAcceptAppVersion = false;      // version reply arrived

	public bool m_bAcceptDuplication = false;     // account overlap reply arrived

	public bool AcceptResult = false;             // disconnect reply arrived

	public CServerClient(NetworkLibrary.Packet pktShare, string stIP, int iPort, string stName)
		: base(pktShare, stIP, iPort, stName)
	{
	}

	public override void OnDisconnected()
	{
		CDefine.DebugLog("CServerClient::OnDisconnected");
	}

	public override void ProcessPacket(PKS_PACKET pkpPacket)
	{
		if (pkpPacket == null)
		{
			return;
		}

		CVersionPacket.SUP supID = (CVersionPacket.SUP)pkpPacket.GetSUP();
		CVersionPacket.SUB subID = (CVersionPacket.SUB)pkpPacket.GetSUB();

		if (supID == CVersionPacket.SUP.VS_C && subID == CVersionPacket.SUB.VS_C_RES_LOGIN)
		{
			ProcessVS_C_RES_LOGIN((CVersionPacket.VS_C_RES_LOGIN)pkpPacket);
		}
	}

	public void SendC_SERVER_INFO_MESSAGE()
	{
		SendRequest(e_Request.message);
	}

	public void SendC_SERVER_INFO_VERSION()
	{
		SendRequest(e_Request.version);
	}

	/// <summary>
	/// The version login carries no account; the server answers the overlap of the connecting
	/// device in the reply's agreement.
	/// </summary>
	public void SendC_SERVER_INFO_ACCOUNT(string strHashAccountID)
	{
		SendRequest(e_Request.account);
	}

	public void SendC_SERVER_INFO_DISCONNECTED(string strHashAccountID)
	{
		SendRequest(e_Request.disconnected);
	}

	private void SendRequest(e_Request eRequest)
	{
		m_eRequest = eRequest;
		m_bSent = false;

		// Not connected yet: the net client connects it, and Update sends once it is alive.
		if (!IsAlive())
		{
			CSingleton<CNetClient>.Instance.ConnectServerInfo();
			return;
		}

		Send();
	}

	public override void Update()
	{
		if (m_eRequest != e_Request.none && !m_bSent && IsAlive())
		{
			Send();
		}
	}

	private void Send()
	{
		m_bSent = true;

		CVersionPacket.C_VS_REQ_LOGIN pkpPacket = new CVersionPacket.C_VS_REQ_LOGIN();
		pkpPacket.clientVersion.str = ResourceSwitcher.GetCurrentVersion();
		pkpPacket.platform.n = (byte)Application.platform;

		CDefine.DebugLog(string.Format("[SEND]  CServerClient {0}", m_eRequest));
		m_connection.SendPacket(pkpPacket, true);
	}

	/// <summary>
	/// Hands the agreement and the notice to the global UI, then raises the flag of the check that
	/// was asked.
	/// </summary>
	private void ProcessVS_C_RES_LOGIN(CVersionPacket.VS_C_RES_LOGIN pkpPacket)
	{
		CSingleton<CGlobalUI>.Instance.SetVersionAgreement((CommonData.eCheckVersion)pkpPacket.result.n);
		if (!String.IsNullOrEmpty(pkpPacket.patchAddress.str))
		{
			CSingleton<CGlobalUI>.Instance.SetServerCheckNotice(pkpPacket.patchAddress.str);
		}

		switch (m_eRequest)
		{
			case e_Request.message:
				m_bReceviedCheckNotice = true;
				break;
			case e_Request.version:
				m_bAcceptAppVersion = true;
				break;
			case e_Request.account:
				m_bAcceptDuplication = true;
				break;
			case e_Request.disconnected:
				AcceptResult = true;
				break;
		}

		m_eRequest = e_Request.none;
	}
}
