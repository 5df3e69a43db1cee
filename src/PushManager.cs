/*
 * Keeps one component alive across scene loads to handle Android push registration and local alarm
 * notifications. GCMRegistration asks Java for a push ID, and the result arrives later in
 * RegistrationSucceed or RegistrationError. Update sends a stored ID to the game server once a
 * registration request is pending. Pausing or quitting schedules two alarms from the remaining
 * lottery and arrow times, and resuming cancels them.
 */
using UnityEngine;

public class PushManager : MonoBehaviour {
	public static bool ReqRegistration;
	string PushID = string.Empty;

	static PushManager _instance = null;
	public static PushManager Instance {
		get {
			if( _instance == null ) {
				// Reuses a PushManager already in the scene, or else creates one on a GameObject
				// named PushManager.
				_instance = FindObjectOfType(typeof(PushManager)) as PushManager;
				if( _instance == null ) {
					GameObject go = new GameObject("PushManager");
					_instance = go.AddComponent<PushManager>();
				}
			}
			return _instance;
		}
	}

	void OnGUI() {
	}

	#region 어플 종료 판단
	void OnApplicationPause(bool status) {
        // Going to the background sets the alarms, and returning cancels them.
        if(status) SetLocalNotification();
		else CancelAlarm();
    }
    void OnApplicationQuit() {
        SetLocalNotification();
    }
	#endregion
    
	void Awake() {
		DontDestroyOnLoad ( this );
	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Sends on the first frame that has both the flag and an ID, then clears the flag so the
		// send happens once. The system language goes along as an int.
		if( ReqRegistration && !string.IsNullOrEmpty(PushID) ) {
			GameServer.CGameClient gs = (GameServer.CGameClient)CSingleton<CNetClient>.Instance.GetClient( CNetClient.E_CLIENT.CLIENT_GAME );
			gs.SendC_GS_OPTION_GCMID( PushID, (int)Application.systemLanguage );
			ReqRegistration = false;
		}
	}

	public void GCMRegistration() {
	    AndroidJavaClass _JavaClass = new AndroidJavaClass( "com.bramerex.m4story.GCMHandler" );
	    // Java is given the GameObject name and the two method names, which is how
	    // RegistrationSucceed or RegistrationError is later invoked.
	    _JavaClass.CallStatic( "requestPushService", AndroidManager.Instance.CurrentActivity, "PushManager", "RegistrationSucceed", "RegistrationError" );
	}
	 
	public void RegistrationError(string error) {
		CDefine.DebugLog( "RegistrationError] " + error );
	    PushID = string.Empty;
	}
	 
	void RegistrationSucceed(string error) {
	    CDefine.DebugLog("RegistrationSucceed] " + error);
	    PushID = error;
	}

	void SetLocalNotification() {
		// Clears existing alarms before the two new ones are set.
		CancelAlarm();
		SetAlarm( CLocalization.Get("script_noti_lotto_time"), CDefine.m_LottoRemainTime ); // 복권 시간
		SetAlarm( CLocalization.Get("script_noti_arrow_time"), CDefine.m_ArrowRemainTime ); // 화살 시간
	}

    public void SetAlarm(string message, long sec) {
        // Converts seconds to milliseconds in long arithmetic: 90 becomes 90000.
        AndroidManager.Instance.CurrentActivity.Call( "SetAlarm", message, (sec*1000) );
    }

    public void CancelAlarm() {
        AndroidManager.Instance.CurrentActivity.Call( "CancelAlarm" );
    }

	public void SaveSetting(string title, string frompush) {
		AndroidJavaClass javaClass = new AndroidJavaClass("com.bramerex.common.GCMHandler");
		javaClass.CallStatic("saveSetting", AndroidManager.Instance.CurrentActivity, title, frompush);
	}
}
