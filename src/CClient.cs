/*
 * Owns the game's controls in a dictionary keyed by control id and drives them from one object
 * reached as CSingleton<CClient>.Instance. The constructor registers each control with an
 * interval. Init does one-time setup (settings, each control's Init, then the user and game mode)
 * and then work that repeats on every call. LoadFromFile asks every control to load, and each
 * reports back through AddControlLoadComplete. Update waits until the version step is finished and
 * that count matches the number of controls. Then it starts networking, applies the saved file
 * once, sets the main UI once per Init, and refreshes item messages each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using GameServer;
using NetworkLibrary;

//---------------------------------------------------------------------------------------------
public class CClient
{
	/// <summary>
	/// Set by Update after SetMainUI; Init clears it, so the main UI is set again on the next ready
	/// frame.
	/// </summary>
	bool MainUIComplete = false;
	/// <summary>
	/// Counts AddControlLoadComplete calls; IsControlLoadComplete compares it for equality with the
	/// number of controls.
	/// </summary>
	int controlLoadCount = 0;
	/// <summary>
	/// Set once Update has applied the file data; nothing here clears it, so LoadFile and the sound
	/// and FX calls run one time.
	/// </summary>
	bool FileLoadComplete = false;
	/// <summary>
	/// Guards the one-time part of Init and is set true at its end.
	/// </summary>
	bool createThread = false;
	
	/// <summary>
	/// Controls by id; every control is also handed this same dictionary as its Controls, so it is
	/// shared, not copied per control.
	/// </summary>
	Dictionary< CControl.EControlID, CControl > m_xControl;
	CUser m_xGameUser;
	CGameMode m_xGameMode;
	// Constructor.
	//--------------------------------------------------
	public CClient()
	{
		Time.timeScale		= 1.0f;
		
		// Twenty controls are added, each with its own id and the fInterval value given as the
		// second argument; Dictionary.Add throws if an id repeats.
		m_xControl			= new Dictionary< CControl.EControlID, CControl >();
		// 아이템 벡터를 초기화 해주어야 하므로 제일 먼저 호출해줘야 한다.
		m_xControl.Add( CControl.EControlID.CI_START_INIT,				new CItemControl( CControl.EControlID.CI_START_INIT,		float.MaxValue ) );
		m_xControl.Add( CControl.EControlID.CI_MAP_CONTROL,				new CMapControl( CControl.EControlID.CI_MAP_CONTROL,		float.MaxValue ) );
		m_xControl.Add( CControl.EControlID.CI_UNIT_CONTROL,			new CUnitControl( CControl.EControlID.CI_UNIT_CONTROL,		float.MaxValue ) );
		m_xControl.Add( CControl.EControlID.CI_SHOP_CONTROL,			new CShopControl( CControl.EControlID.CI_SHOP_CONTROL,		float.MaxValue ) );
		m_xControl.Add( CControl.EControlID.CI_VISUAL_CONTROL,			new CVisualControl( CControl.EControlID.CI_VISUAL_CONTROL,	0.0f ) );
		m_xControl.Add( CControl.EControlID.CI_SOUND_CONTROL,			new CSoundControl( CControl.EControlID.CI_SOUND_CONTROL,	0.0f ) );
		m_xControl.Add( CControl.EControlID.CI_EVENT_CONTROL,			new CEventControl( CControl.EControlID.CI_EVENT_CONTROL,	0.0f ) );
		m_xControl.Add( CControl.EControlID.CI_OPTION_CONTROL,			new COptionControl( CControl.EControlID.CI_OPTION_CONTROL,	float.MaxValue ) );
		m_xControl.Add( CControl.EControlID.CI_TUTORIAL_CONTROL,		new CTutorialControl( CControl.EControlID.CI_TUTORIAL_CONTROL, 0.0f ) );
		m_xControl.Add( CControl.EControlID.CI_DAILY_CONTROL,			new CDailyControl( CControl.EControlID.CI_DAILY_CONTROL,	0.0f ) );
		m_xControl.Add( CControl.EControlID.CI_FILE_CONTROL,			new CFileControl( CControl.EControlID.CI_FILE_CONTROL,		float.MaxValue ) );
		m_xControl.Add( CControl.EControlID.CI_SKILL_CONTROL,			new CSkillControl( CControl.EControlID.CI_SKILL_CONTROL,	float.MaxValue ) );
		m_xControl.Add( CControl.EControlID.CI_CARD_CONTROL,			new CCardControl( CControl.EControlID.CI_CARD_CONTROL, float.MaxValue ) );
		m_xControl.Add( CControl.EControlID.CI_USER_CONTROL,			new CUserControl( CControl.EControlID.CI_USER_CONTROL,		float.MaxValue ) );
		m_xControl.Add( CControl.EControlID.CI_CAMERA_CONTROL,			new CCameraControl( CControl.EControlID.CI_CAMERA_CONTROL,		float.MaxValue ) );
		m_xControl.Add( CControl.EControlID.CI_MAIL_CONTROL,			new CMailControl( CControl.EControlID.CI_MAIL_CONTROL, float.MaxValue ) );
		m_xControl.Add( CControl.EControlID.CI_QUEST_CONTROL,			new CQuestControl( CControl.EControlID.CI_QUEST_CONTROL, 0.0f ) );
		m_xControl.Add( CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL,	new CSystemMessageControl( CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL, 0.0f ) );
		m_xControl.Add( CControl.EControlID.CI_LOADING_CONTROL,		new CLoadingControl( CControl.EControlID.CI_LOADING_CONTROL, 0.0f ) );
		m_xControl.Add( CControl.EControlID.CI_NOTICE_CONTROL,		new CNoticeControl( CControl.EControlID.CI_NOTICE_CONTROL, 0.0f ) );
	}
	//--------------------------------------------------
	public void OnDestroy()
	{
		CSingleton< CNetClient >. Instance.OnDestroy();
		
		// Walks ids by numeric value from CI_START_INIT while below 20 and uses the indexer, so
		// every such value must be a key or KeyNotFoundException is thrown before the dictionary
		// is cleared.
		for ( CControl.EControlID id = CControl.EControlID.CI_START_INIT; ( int )id < 20; id++ )
		{
			m_xControl[ id ].OnDestroy();
			m_xControl[ id ] = null;
		}
		System.GC.Collect();
		m_xControl.Clear();
		m_xControl = null;
		
		// The game mode exists only if Init has run CreateGameMode.
		if ( m_xGameMode != null )
			m_xGameMode.OnDestroy();
		m_xGameMode = null;
	}
	//--------------------------------------------------
	public void Init()
	{
		// FindObjectOfType returns null when the scene has no CUI; every step below uses xUI, so
		// one must be present.
		CUI xUI = ( CUI )Object.FindObjectOfType( typeof( CUI ) );
		// First call only: settings load, then each control gets the shared dictionary before its
		// Init, then the UI loads through the file control, then the user and game mode are made;
		// later calls go straight to the steps below.
		if ( createThread == false )
		{
			// load default setting
			ResourceSwitcher.Init();
			xUI. LoadDefaultSettingXML();
			ReceiptFile.Load();
			
			foreach ( CControl.EControlID id in m_xControl.Keys )
			{
				m_xControl[ id ].Controls	= m_xControl;
				m_xControl[ id ].Init();
			}
			
			xUI. LoadFromFileControl();
			
			CreateGameUser();
			CreateGameMode();
			
			createThread					= true;
			CDefine. DebugLog( "InitClient()" );
		}
		
		// Runs on every Init, binding each control to the CUI found in the current scene.
		foreach ( CControl.EControlID id in m_xControl.Keys )
		{
			m_xControl[ id ].m_clsNGUIControlItem	= xUI;
		}
		
		CSystemMessageControl xSysMsg = ( CSystemMessageControl )CSingleton< CClient >. Instance.Control( CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL );
		xSysMsg. Clear();
		
		// 실행시 옵션 활성화
		COptionControl xOption = ( COptionControl )CSingleton< CClient >. Instance.Control( CControl.EControlID.CI_OPTION_CONTROL );
		xOption.InitVolume();
		
		// InitClient 다시 들어올 때, 마지막에 파일 컨트롤에서 로드해준 데이타들을 파일로 저장한다.
		if ( CSingleton< CGlobalUI >. Instance.MainLifeTime != CDefine.HOMEBUTTON )
		{
			if ( xUI.nowLifeTime != CDefine.HOMEBUTTON )
			{
				CFileControl xFileControl = ( CFileControl )CSingleton< CClient >. Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
				xFileControl. SaveFile();
			}
		}

		string modelPath;
		if ( CSingleton< CClient >. Instance.GameUser != null )
		{
			// Model objects are found by name: a user AccountID of 5 gives "5c0" and "5c1" here, and
			// "main_pet5" for the pet.
			modelPath = CSingleton< CClient >. Instance.GameUser. AccountID + "c" + 0;
			GameObject char1 = GameObject.Find( modelPath );
			// A found model has its renderers turned off; in INGAME it is destroyed, otherwise it
			// is returned to the Select animation if it carries a CAnimatorUser.
			if ( char1 != null )
			{
				xUI.RendererEnableUI( "", false, char1 );
				if ( xUI.nowLifeTime == CDefine.INGAME )
				{
					GameObject.Destroy( char1 );
				}
				else
				{
					CAnimatorUser charAnim = ( CAnimatorUser )char1.GetComponent( typeof( CAnimatorUser ) );
					if (charAnim != null)
					{
						charAnim. SetAnimState( CAnimatorController.e_State.Select, false, false);
					}
				}
			}
				
			// The second character model gets the same handling as the first.
			modelPath = CSingleton< CClient >. Instance.GameUser. AccountID + "c" + 1;
			GameObject char2 = GameObject.Find( modelPath );
			if ( char2 != null )
			{
				xUI.RendererEnableUI( "", false, char2 );
				if ( xUI.nowLifeTime == CDefine.INGAME )
				{
					GameObject.Destroy( char2 );
				}
				else
				{
					CAnimatorUser charAnim = ( CAnimatorUser )char2.GetComponent( typeof( CAnimatorUser ) );
					if (charAnim != null)
					{
						charAnim. SetAnimState( CAnimatorController.e_State.Select, false, false);
					}
				}
			}
			
			// main_pet 처리
			modelPath = "main_pet" + CSingleton< CClient >. Instance.GameUser. AccountID;
			GameObject mainPet = GameObject.Find( modelPath );
			// The pet is hidden the same way but gets no animation reset outside INGAME.
			if ( mainPet != null )
			{
				xUI.RendererEnableUI( "", false, mainPet );
				if ( xUI.nowLifeTime == CDefine.INGAME )
				{
					GameObject.Destroy( mainPet );
				}
			}
		}

		// Cleared so that Update calls SetMainUI again for this Init.
		this.MainUIComplete = false;
	}
	
	//--------------------------------------------------
	/// <summary>
	/// This Function Loads Needed Datas From FileControl.
	/// Such Datas Could be ItemDatas, BuffDatas, and etc.
	/// </summary>
	public void LoadFromFile()
	{
		// Update waits until AddControlLoadComplete has been called as many times as there are
		// controls, so each control's LoadFromFile must report exactly once, as CCameraControl's
		// does.
		foreach ( CControl.EControlID id in m_xControl.Keys )
		{
			m_xControl[ id ].LoadFromFile();
		}
	}
	
	
	//--------------------------------------------------
	public void Update()
	{
		// Runs on every ready frame; CNetClient.Init returns at once after its first run, so from
		// then on only the net Update and SetMainLifeTime do work.
		if( IsLoadDefaultSettingComplete() &&  IsControlLoadComplete() )
		{			
			CSingleton< CNetClient >. Instance.Init();
			CSingleton< CNetClient >. Instance.Update();
			
			CFileControl xFileCtrl = ( CFileControl )CSingleton< CClient >.Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
			CSingleton< CGlobalUI >. Instance.SetMainLifeTime( xFileCtrl. m_clsNGUIControlItem );
		}
		
		
		CSingleton< CFPS >. Instance.Update();
		CSingleton< CInput >. Instance.Update();

		// Each control's Update runs only on frames where its IsNowUpdateTime(Time.time) returns
		// true.
		foreach ( CControl.EControlID id in m_xControl.Keys )
		{
			if ( m_xControl[ id ].IsNowUpdateTime( Time.time ) )
				m_xControl[ id ].Update();
		}

		// Runs once: the file data is applied, then the option control reapplies its sound and FX
		// settings.
		if ( IsLoadDefaultSettingComplete() && IsControlLoadComplete() && FileLoadComplete == false )
		{
			CFileControl xFileControl = ( CFileControl )CSingleton< CClient >. Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
			
			// 파일에서 읽어온 데이타를 갱신해준다.
			xFileControl. LoadFile();
			
			// 데이타중 옵션 강제 활성화
			
			COptionControl xOption = ( COptionControl )CSingleton< CClient >. Instance.Control( CControl.EControlID.CI_OPTION_CONTROL );
			xOption.SetSound();
			xOption.SetFX();
			
			FileLoadComplete = true;
		}

		// FileLoadComplete is set just above, so on the first ready frame this block runs in the
		// same frame as the file load.
		if ( IsLoadDefaultSettingComplete() && IsControlLoadComplete() && FileLoadComplete == true && MainUIComplete == false )
		{
			// 모든 데이타가 불러와지고 캐릭터 세팅에 관련된 데이타들이 갱신된 이후에 이 과정이 불려짐.
			CFileControl xFileControl = ( CFileControl )CSingleton< CClient >. Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
			CSingleton< CGlobalUI >. Instance.SetMainUI( xFileControl. m_clsNGUIControlItem );
			
			MainUIComplete	= true;
		}
		
		// Runs on every frame after the file load, returning early while the file control or its
		// UI binding is null.
		if ( IsLoadDefaultSettingComplete() && IsControlLoadComplete() && FileLoadComplete == true )
		{
			CFileControl xFileControl = ( CFileControl )CSingleton< CClient >. Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
			if ( xFileControl == null )
				return ;
			
			if ( xFileControl.m_clsNGUIControlItem == null )
				return ;
			
			// Item 획득 메세지 갱신
			CSingleton< CGlobalUI >. Instance.UpdateGetItemMessage();
		}
	}
	//--------------------------------------------------
	public void CreateGameUser()
	{
		// Control returns null for a missing id, and the result is used without a check.
		CUserControl xUserControl = ( CUserControl )Control( CControl.EControlID.CI_USER_CONTROL );
		
		m_xGameUser						= new CUser();
		// Reaches the new user through the singleton, so this relies on running on
		// CSingleton<CClient>.Instance.
		CSingleton< CClient >.Instance.GameUser.User_Info.AvatarId	= 0;
		// The user must get its seq before it is added, since names like "5c0" are built from
		// AccountID.
		m_xGameUser.AccountID				= xUserControl.CreateUserSeq();
		xUserControl.AddUser( m_xGameUser );
	}
	
	//--------------------------------------------------
	public void CreateGameMode()
	{
		m_xGameMode	= new CGameMode();
		m_xGameMode.Init();
	}
	
	// GetSet Functions.
	//--------------------------------------------------
	public CUser GameUser
	{
		set { m_xGameUser	= value; }
		get { return m_xGameUser; }
	}
	//--------------------------------------------------
	public CGameMode GameMode
	{
		set { m_xGameMode	= value; }
		get { return m_xGameMode; }
	}
	//--------------------------------------------------
	public Dictionary< CControl.EControlID, CControl > ControlList
	{
		set { m_xControl	= value; }
		get { return m_xControl; }
	}
	//--------------------------------------------------
	public CControl Control( CControl.EControlID noControl )
	{
		// Returns null for an id that is not in the dictionary; callers cast the result straight
		// to the control type.
		if ( m_xControl.ContainsKey( noControl ) == true )
			return m_xControl[ noControl ];
		else
			return null;
	}
	//--------------------------------------------------
	public bool IsLoadDefaultSettingComplete()
	{
		bool isTrue = true;
		// Same result as the flag itself: true only once ResourceSwitcher.bVersionFinished is
		// true.
		return ( ResourceSwitcher.bVersionFinished == isTrue );		
	}
	//--------------------------------------------------
	public bool IsControlLoadComplete()
	{		
		// Equality, not at-least: with 20 controls it is true only when exactly 20 reports have
		// arrived, and false again after a 21st.
		return ( m_xControl.Count == controlLoadCount );
	}
	//--------------------------------------------------
	public void AddControlLoadComplete()
	{
		++controlLoadCount;
	}
	//--------------------------------------------------
	public bool IsFileLoadComplete()
	{		
		return ( FileLoadComplete == true );
	}
	//--------------------------------------------------
	// Index of the update server in use; the web notice pages take it plus one as their app code.
	// Nothing assigns it, so it stays 0 (app code 1).
	public int UpdateServer = 0;
	//--------------------------------------------------
	// Other users taking part in the current battle session; a bot game with none runs as a local
	// game. Nothing assigns it, so it stays 0.
	public int BattleUserCount = 0;
	//--------------------------------------------------
	// Map script switches: with NoReal a win skips the finishing-shot replay, with
	// SkipLoseCondition a loss skips the lose-condition popup. Nothing sets them, so both stay off.
	public bool NoReal = false;
	public bool SkipLoseCondition = false;
}
