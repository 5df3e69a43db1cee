/*
 * Runs the lobby screen. Start sends the main-enter request, and each server reply stores its data
 * in the shared client singletons and sends the next request: main enter, then event list and
 * daily check, then mail list, then quest list, then the clear-map list when it is not loaded yet.
 * Update runs every frame. It refreshes the lottery and event-shop countdowns and routes Escape
 * through the open popups. Once ProcessGS_C_MAIN_ENTER sets m_bLoadComplete, it also drives the
 * lobby character's entrance, drag rotation, idle comments and stat-panel timer. Update opens the
 * top help and then the web events when no popup is open, closing the last web event opens the web
 * notice, and closing the notice opens the attendance popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CMainUI : CUI {
	
	// Private Variables______________________________________________________________________________
		
		private bool							m_bTouchRotate			=	false;
		
		/// <summary>
		/// Set only inside ProcessGS_C_MAIN_ENTER, when the client's default settings, controls and
		/// files all report loaded; until then Update ends each frame before the receipt check, the
		/// event list, the character steps and the comments.
		/// </summary>
		private bool							m_bLoadComplete			=	false;		// 다 로딩 해서 보여줄 시점을 캐치해서 Visual을 load를 시작하도록 만드는 인자
		
		/// <summary>
		/// Holds the lobby character built by the main-enter reply; only index 0 is ever read, and
		/// the drag, entrance, motion and OnDestroy steps each check the count before touching it.
		/// </summary>
		private List<CUnit>						m_lstUnit				=	new List<CUnit>();
		
		/// <summary>
		/// Becomes true once SetLayer succeeds on the character, so the entrance step (hiding
		/// arrow01 and the first-entry Select animation) runs only once per lobby object.
		/// </summary>
		private bool							m_bShowUnit				=false;
		
		/// <summary>
		/// Start position of the last touch seen by Update; a raycast is done only when this
		/// changes, so a drag keeps the binding decided on its first frame.
		/// </summary>
		private	UnityEngine.Vector2				m_vLastTouchPos			=	UnityEngine.Vector2.zero;
		
		/// <summary>
		/// Multiplies the raw mouse axis before it is clamped and scaled by deltaTime; the worked
		/// numbers are at the rotation step in Update.
		/// </summary>
		private UnityEngine.Vector2				m_vRotateSpeed		=	new UnityEngine.Vector2(   500f,  500f);
		/// <summary>
		/// Bound on either side for the scaled axis value before deltaTime is applied, which caps
		/// how far one frame can turn the character.
		/// </summary>
		private UnityEngine.Vector2				m_vRotateLimit			=	new UnityEngine.Vector2(1000f, 1000f);

		/// <summary>
		/// Set by MakeUserPet to the pet it builds; the model's object is marked DontDestroyOnLoad,
		/// so it outlives this screen.
		/// </summary>
		private CPetInfo						m_pPetInfo;
		
		/// <summary>
		/// Horizontal turn for the current frame, already multiplied by deltaTime; the character
		/// turns about its up axis by the negative of this value.
		/// </summary>
		private float							m_fRotateX					=	0;
		private float							m_fRotateY					=	0;
		
		/// <summary>
		/// Raised by ProcessGS_C_QUEST_LIST when the clear-map list is already loaded, or else by
		/// ProcessGS_C_CLEAR_MAP_LIST; nothing here lowers it again, so the help checks in Update
		/// run on every later frame.
		/// </summary>
		private bool							m_bShowHelp		=	false;//< 사용자 버튼 On 판단
		
		/// <summary>
		/// Starts true so CheckReceiptFile runs once, on the first loaded frame with no popup open;
		/// the flag is cleared before the call.
		/// </summary>
		private bool							m_bCheckReceipt	=true;//<접속시에 문서가져오기 On 판단 

		/// <summary>
		/// Raised by ProcessGS_C_EVENT_LIST and cleared by Update when it hands the list to the
		/// notice control, so each event-list reply opens the web events once.
		/// </summary>
		private bool							m_bEventListReceived				=	false;//< 이벤트 리스팅 체크 
		
		// WebView-대기공지
		private CNoticeControl					m_pNoticeControl		= (CNoticeControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_NOTICE_CONTROL );

		// egg
		private UnityEngine.GameObject			m_objEgg;

		// attendance
		private byte							m_byAttendType				=	0;
		/// <summary>
		/// The attendance fields are copied from a daily-check reply whose result flag is false and
		/// are read by EH_btn_Notice_close; until such a reply arrives the type stays 0 and no
		/// attendance popup opens.
		/// </summary>
		private byte							m_byAttendDay					=	0;
		private byte							m_byAttendCount					=	0;
		/// <summary>
		/// Passed only to the weekly attendance popup.
		/// </summary>
		private bool							m_bAttendBonus					=	false;
		
		// 눈치보기 타이머
		private float                  			m_fStateHideTime                  =   0;
		/// <summary>
		/// True while the stat panel filled by DisplayState is shown; Update hides it again once
		/// Time.time passes m_fStateHideTime.
		/// </summary>
		private bool							m_bShowState                 =   false;

	// Private Function_______________________________________________________________________________
		
		// ----------------------------------------------------------------------------------------------
		// Free
		// ----------------------------------------------------------------------------------------------
		protected override void OnDestroy()
		{
			// Puts character 0 back into a non-playing Select state with sub-state 0 as the lobby
			// is torn down; the count check avoids indexing an empty list when no main-enter reply
			// ever built a character.
			base.OnDestroy();

			if( 0 != m_lstUnit.Count )
			{
				m_lstUnit[ 0 ].SetAnimState( CAnimatorController.e_State.Select, false, false );
				m_lstUnit[ 0 ].SetAnimSubState( 0f );
			}
		}
		// ----------------------------------------------------------------------------------------------
		private void Awake()
		{
			// The m_pNoticeControl field initializer has already fetched the notice control from
			// the client singleton at construction, before the client Init call below runs.
			m_strCurUI = CDefine.SCENE_NAME_MAIN;
			
			// Client 초기화
			CSingleton<CClient>.Instance.Init();
			
			// UI 초기화
			InitUI();

			// 3DUI 초기화
			Init3DUI();
		}
		// ----------------------------------------------------------------------------------------------
		private void Start()
		{		
			// Without a game client nothing below runs: no main-enter request is sent, no waiting
			// popup is shown and no buttons are set up, so the lobby receives no server data.
			GameServer.CGameClient pGameClient = (GameServer.CGameClient)CSingleton<CNetClient>.Instance.GetClient( CNetClient.E_CLIENT.CLIENT_GAME );
			if( pGameClient == null )
				return;

			m_pNoticeControl.init();
			pGameClient.SendC_GS_MAIN_ENTER( CSingleton<CNetClient>.Instance.ID );
			// The waiting popup shown here is closed by EH_btn_popup_empty at the top of
			// ProcessGS_C_MAIN_ENTER; WaitForCloseEmpty is started beside it by name with an
			// argument of 10.
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
			this.StartCoroutine("WaitForCloseEmpty", 10);
			
			CVisualControl pVisual = (CVisualControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_VISUAL_CONTROL );
			pVisual.ResetLobbyMotion();
			CSingleton<CClient>.Instance.GameMode.SetMapType(stMapInfo.e_Type.normal, 0, false);


			// 서버에서 받기 전에 UI 간이로 꾸미기
			if ( false == CSingleton<CClient>.Instance.GameUser.User_Info.IsClearMapLoaded)
			{
				// Until the clear-map list has loaded, the inventory and gacha buttons are linked
				// to an empty function name; ProcessGS_C_CLEAR_MAP_LIST later relinks them to
				// EH_btn_GoInvenBow and EH_btn_GoShopGacha.
				EditButtonLinkFunction( "Btt_inventory", string.Empty, UIButtonMessage.Trigger.OnClick );
				EditButtonLinkScript  ( "Btt_inventory", this, UIButtonMessage.Trigger.OnClick );

				EditButtonLinkFunction( "Btt_gacha"	  , string.Empty,   UIButtonMessage.Trigger.OnClick );
				EditButtonLinkScript  ( "Btt_gacha"	  , this,         UIButtonMessage.Trigger.OnClick );
			}
			
			// 사용자 이름 표시
			string pszName = CSingleton<CNetClient>.Instance.m_strNickName;
			// An empty or null nickname hides the name label rather than showing it blank; the
			// main-enter reply later writes the nickname into the label again.
			if( pszName == string.Empty || pszName == null )
			{
				ActiveUI( "txt_player_name", false, true );
			}
			else
			{
				ActiveUI( "txt_player_name", true, true );
				
				EditUILabelText( "txt_player_name", pszName );
			}

			ResetProfileImage("img_player_profile");

			// 랭킹보기 버튼
			ActiveUI("Btt_rangking", false, true);

			// EQ 강화창 new마크
			ActiveUI( "upgrade_info_+", false, true );
			// These marks start hidden. The main-enter reply turns on new_item and the upgrade
			// mark, and Update turns on on_time whenever the lottery draw is free.
			ActiveUI( "new_item", false, true );
			ActiveUI( "on_time", false, true );

			// The event button starts hidden but already linked to EH_btn_GoEventShop; Update
			// shows it only while the event shop has a positive EventID and time left.
			ActiveUI("Btt_event", false, true);
			EditButtonLinkFunction("Btt_event", "EH_btn_GoEventShop", UIButtonMessage.Trigger.OnClick );
			EditButtonLinkScript("Btt_event", this, UIButtonMessage.Trigger.OnClick );

		}
		// ----------------------------------------------------------------------------------------------
		private void Update()
		{
			// Client Frame Update
			CSingleton<CClient>.Instance.Update();

			// UI Frame Update
			UpdateUI();


			// lottery 시간 체크
			TimeSpan remainTime = CSingleton<CClient>.Instance.GameUser.User_Info.m_dtNextRouletteTime.Subtract( System.DateTime.Now );
			// PushManager's free-draw alarm rings when the countdown ends (at once when the draw is free).
			CDefine.m_LottoRemainTime = Math.Max( 0L, (long)remainTime.TotalSeconds );
			// Formats the time until the next free draw; a next time 90 seconds ahead gives
			// 00:01:30. Once that time has passed, this text is replaced by the free-draw label
			// below.
			string text_time = string.Format("{0:00}:{1:00}:{2:00}", remainTime.Hours, remainTime.Minutes, remainTime.Seconds);

			string timeText = CLocalization.Get("script_lottery_time");
			
			// The gacha button is enabled and on_time hidden on every frame, then on_time is shown
			// again only when the draw is free, so the mark follows the clock without extra state.
			SetUIButtonEnabled("Btt_gacha",true,true);
			ActiveUI( "on_time", false, true );

			// Compares the stored next-draw time with the local clock; that time was computed as
			// the local time of the main-enter reply plus the seconds the server sent.
			if (CSingleton<CClient>.Instance.GameUser.User_Info.m_dtNextRouletteTime.Ticks < System.DateTime.Now.Ticks)
			{
				EditUILabelText("Label_date", null, "script_lottery_free");
				ActiveUI( "on_time", true, true );
			}
			else
			{
				EditUILabelText( "Label_date", timeText + "\n" + text_time);
			}

			// event 시간체크
			if( CEventShopPopup.Instance.EventID > 0 )
			{
				// While EventID is positive, the button shows the time left; once the expiry time
				// is reached, it is hidden again in the same frame, so an expired shop shows no
				// button even though EventID stays set.
				ActiveUI("Btt_event", true, true);
				TimeSpan  eventTime = CEventShopPopup.Instance.ExpireDateTime.Subtract( System.DateTime.Now );
				string text_event_time = string.Format("{0:00}:{1:00}:{2:00}", eventTime.Hours, eventTime.Minutes, eventTime.Seconds);
				string event_item_text = CLocalization.Get( "script_event_shop" );
				EditUILabelText("Label_event_item", event_item_text + "\n" + text_event_time );
				if( eventTime.TotalSeconds <= 0 ) { ActiveUI("Btt_event", false, true); }
			}
			else
			{
				ActiveUI("Btt_event", false, true);
			}

			// 정보를 모두 받은 후, Top Help 보기
			if( m_bShowHelp )
			{
				// The top help waits until the popups open before it (such as the sign-in prompt) are closed.
				if( CSingleton<CGlobalUI>.Instance.bShowTopHelp == false && PopupUICount() == 0 )
				{
					// The flag lives on the global UI singleton, not on this object, and is set
					// before the page opens, so the top help opens only once while the flag stays
					// true; the return ends this frame before the Escape handling.
					CSingleton<CGlobalUI>.Instance.bShowTopHelp = true;
					EH_btn_TopHelpPage();
					return;
				}
				else
				{
					// With help active, a popup-button press or Escape over an open top or side
					// help page goes first to ExistProcessEscape. When that handles it, the side
					// help opens once (guarded by bShowSideHelp) and the frame ends, so the quit
					// dialog below is not reached.
					if( CSingleton<CInput>.Instance.IsPopupButton || Input.GetKeyDown( KeyCode.Escape ) )
					{
						if( IsExistPopUIName( "popup_main_top_help_panel(Clone)" ) || IsExistPopUIName( "popup_main_side_help_panel(Clone)" ) ) 
						{
							if( ExistProcessEscape() )
							{
								if( CSingleton<CGlobalUI>.Instance.bShowSideHelp == false )
								{
									CSingleton<CGlobalUI>.Instance.bShowSideHelp = true;
									EH_btn_SideHelpPage();
								}

								return;
							}						
						}
					}
				}
			}


			//Exit game 	in main ...
			if( Input.GetKeyDown( KeyCode.Escape ) )
			{
				// Escape is checked against open popups in this order. While a gacha opening popup
				// is up, Escape is ignored. An open event list or notice is closed through its own
				// handler, and share and lottery result popups also ignore it. Otherwise
				// ExistProcessEscape gets the key, and if it reports nothing handled, the quit
				// confirmation opens.
				if( IsExistPopUIName( "popup_cash_gacha_open(Clone)" ) )
				{
					// gacha대기중
					return;
				}
				if( IsExistPopUIName( "popup_gacha_open(Clone)" ) )
				{
					// gacha대기중
					return;
				}
				if( IsExistPopUIName( "popup_gacha_open_multi(Clone)" ) )
				{
					// gacha대기중
					return;
				}

				if( IsExistPopUIName( "popup_notice_list(Clone)" ) ) // Event Popup 사용중일때
				{
					EH_btn_Event_close();
					return;
				}

				if( IsExistPopUIName( "popup_notice(Clone)" ) ) // Notice 사용중일때
				{
					EH_btn_Notice_close();
					return;
				}

				if( IsExistPopUIName( "popup_share_result(Clone)" ) ||
				    IsExistPopUIName( "popup_share_reward(Clone)" ) ||
				    IsExistPopUIName( "popup_lotto_result(Clone)" ) )
				{
					return;
				}
				
				if( !ExistProcessEscape() )
				{
					EH_btn_GoBack();
				}
			}

			
			// Everything below depends on the main-enter reply having marked loading complete and
			// built the character; before that, each frame ends here.
			if( m_bLoadComplete == false )
			{
				return;
			}

			// 공지용 운전 
			if( m_bCheckReceipt )
			{
				// The receipt check waits for a frame with no popup open, so it does not start
				// over the waiting popup or the help pages.
				if( PopupUICount() == 0 )
				{	
					m_bCheckReceipt = false;
					// 접속 시점에만 혹은 성공하면 더 이상 하지 않음.
					// www 검사 공지
					CheckReceiptFile();
				}
			}

			// Once the lobby's lists are in and no popup is left, the web events open one after another, then the
			// web notice and the attendance popup.
			if( m_bEventListReceived && m_bShowHelp && PopupUICount() == 0 )
			{
				// The flag is cleared before the hand-over, so the list opens once per reply;
				// after that, EH_btn_Event_close shows each following event as the previous one is
				// closed.
				m_bEventListReceived = false;
				m_pNoticeControl.ActiveEventList();
			}

			if( m_lstUnit
			    == 
			    null )
			{
				return;
			}
	
			// The drag, entrance and motion steps need character 0 to exist and to report
			// IsPlayingSelectAnimation. Until it does, the frame ends here, and the comment and
			// stat-timer steps below wait as well.
			if( 0         == m_lstUnit.Count 
			   ||
			    null      == m_lstUnit[ 0 ] 
			    ||
				false     == m_lstUnit[ 0 ].IsPlayingSelectAnimation 
			    )
			{
				return;
			}
			
			// 마우스 왼쪽 버튼 이벤트
			if( CSingleton<CInput>.Instance.IsCanScreen() 
			    &&
			    false == RestPopupUI()
			   )
			{
				UnityEngine.Vector2	vTouchPos	=	CSingleton<CInput>.Instance.GetStartPosition();
				
				if ( this.m_vLastTouchPos !=  vTouchPos )
				{
					RaycastHit	hit;
					
					// A new touch casts a ray from UICamera.mainCamera through the start point.
					// The drag binds to the character only when the hit object's name contains
					// Btt_comment, and a miss clears the binding.
					UnityEngine.Physics.Raycast(	UICamera.mainCamera.ScreenPointToRay(	new UnityEngine.Vector3(vTouchPos.x, 			  vTouchPos.y			)			),
					                            out hit																								);

					// bind a body
					m_bTouchRotate = (hit.transform != null) && hit.transform.name.Contains( "Btt_comment" );
				}
				
				// move body
				if( m_bTouchRotate )
				{
					// The axis is scaled and clamped before deltaTime is applied. With Mouse X at
					// 1.5, 1.5 × 500 = 750 stays inside ±1000, and at a deltaTime of 0.02 this
					// gives 15, so the model turns −15 degrees about its up axis. An axis of 3
					// gives 1500, clamped to 1000, which turns it 20 degrees.
					m_fRotateX = Mathf.Clamp( Input.GetAxis("Mouse X") * m_vRotateSpeed.x, -m_vRotateLimit.x, m_vRotateLimit.x ) * UnityEngine.Time.deltaTime;
					m_fRotateY = Mathf.Clamp( Input.GetAxis("Mouse Y") * m_vRotateSpeed.y, -m_vRotateLimit.y, m_vRotateLimit.y ) * UnityEngine.Time.deltaTime;
					m_lstUnit[ 0 ].AnimatorController.gameObject.transform.Rotate( Vector3.up * -m_fRotateX );
				}
				
				// Stored after the rotation, so the next frame only raycasts again if the touch
				// start point has moved.
				this.m_vLastTouchPos	=	vTouchPos;
			}

			// 등장을 시켜주지
			if( m_bShowUnit == false )
			{
				// Moves the character's object to layer 8. This step repeats on every frame until
				// SetLayer reports success, and then m_bShowUnit stops it.
				bool bSet = SetLayer( string.Empty, 8, true, m_lstUnit[ 0 ].AnimatorController.gameObject );
				
				if ( bSet == true )
				{
					m_bShowUnit = true;
					
					// 1이는 하늘에서 등장
					RendererEnableUI( "arrow01", false, UnityEngine.GameObject.Find( "arrow01" ) );
					
					// Only an account whose enter count in the main-enter reply is zero gets the
					// Select animation as the character appears.
					if( CSingleton<CClient>.Instance.GameUser.User_Info.iEnterCount == 0)
					{
						m_lstUnit[ 0 ].AnimatorController.SetAnimState( CAnimatorController.e_State.Select, false, false );
					}
				}				
			}

			// Once the character is playing its select animation, the lobby motion and the idle
			// comments are updated on every frame.
			UpdateLobbyMotion();

			UpdateComment();

			//  Character로부터 정보 받아옴. 눈치보기
			if( true == m_bShowState && m_fStateHideTime < UnityEngine.Time.time )
			{
				m_bShowState = false;
				
				ActiveUI( "play_playerHP", false, true );
				
				ActiveUI( "txt_character"  , true, true );
				ActiveUI( "Guideline"      , true, true );
			}
		}

		/// <summary>
		/// Shows the pet for the equipped pet item, or only swaps the shadows when no pet is
		/// equipped. The pet object is named main_pet plus the account id and kept across scene
		/// loads, so on a later lobby entry GameObject.Find returns it and only its renderers are
		/// switched back on. When bPetChanged is set, the old object is destroyed and a new one is
		/// built at the same position and scale.
		/// </summary>
		void MakeUserPet()
		{
			ActiveUI("shadow_small", false, true);
			ActiveUI("shadow_big", true, true);

			CItem	pItem =	CSingleton<CClient>.Instance.GameUser.User_Info.GetItemParts( CItemInfo.e_Part.pet );
			if( null != pItem )
			{
				// main_pet 찾기
				UnityEngine.GameObject objPet = UnityEngine.GameObject.Find("main_pet"+CSingleton<CClient>.Instance.GameUser.AccountID);
				if( true == CSingleton<CGlobalUI>.Instance.bPetChanged )
				{
					CSingleton<CGlobalUI>.Instance.bPetChanged = false;

					if( objPet != null )
					{
						RendererEnableUI( string.Empty, false, objPet );
						UnityEngine.Object.Destroy(objPet);
					}
					CItemInfoPet pInfo = (CItemInfoPet)pItem.Info;
					m_pPetInfo = CGlobalUI.MakeUserPet( this, pInfo, new UnityEngine.Vector3( 0.9f,-0.65f, 3.0f ), 0.7f, true, false , "main_pet"+CSingleton<CClient>.Instance.GameUser.AccountID);
					//lobby에서만 펫 그대로 남겨두기
					UnityEngine.Object.DontDestroyOnLoad(m_pPetInfo.m_PetModel.cGameObj.gameObject);
				}
				else if( null != objPet )
				{
					RendererEnableUI( string.Empty, true, objPet );
				}
				else
				{
					CItemInfoPet pInfo = (CItemInfoPet)pItem.Info;
					m_pPetInfo = CGlobalUI.MakeUserPet( this, pInfo, new UnityEngine.Vector3( 0.9f,-0.65f, 3.0f ), 0.7f, true, false ,"main_pet"+CSingleton<CClient>.Instance.GameUser.AccountID);

					//lobby에서만 펫 그대로 남겨두기
					UnityEngine.Object.DontDestroyOnLoad(m_pPetInfo.m_PetModel.cGameObj.gameObject);
				}
			}
		}
		// End Of _________________________________________________________________________________Free

		// ----------------------------------------------------------------------------------------------

		// Protected Function_____________________________________________________________________________
		public override void NetworkMessageParser( GameServer.CGamePacket.SUB eSub, NetworkLibrary.Packet.PKS_PACKET pPacket )
		{
			// Each packet is cast with as, so a packet of the wrong class reaches its handler as
			// null; this screen ignores any sub code not listed here.
			switch( eSub )
			{
			case GameServer.CGamePacket.SUB.GS_C_MAIN_ENTER       : ProcessGS_C_MAIN_ENTER      ( pPacket as GameServer.CGamePacket.GS_C_MAIN_ENTER       ); break;
			case GameServer.CGamePacket.SUB.GS_C_ADMIN_LEVEL      : ProcessGS_C_ADMIN_LEVEL     ( pPacket as GameServer.CGamePacket.GS_C_ADMIN_LEVEL      ); break;
			case GameServer.CGamePacket.SUB.GS_C_DAILY_CHECK	  : ProcessGS_C_DAILY_CHECK     ( pPacket as GameServer.CGamePacket.GS_C_DAILY_CHECK       ); break;
			case GameServer.CGamePacket.SUB.GS_C_MAIL_LIST		  : ProcessGS_C_MAIL_LIST       ( pPacket as GameServer.CGamePacket.GS_C_MAIL_LIST        ); break;
			case GameServer.CGamePacket.SUB.GS_C_MAIL_ITEM		  : ProcessGS_C_MAIL_ITEM       ( pPacket as GameServer.CGamePacket.GS_C_MAIL_ITEM        ); break;
			case GameServer.CGamePacket.SUB.GS_C_QUEST_LIST	      : ProcessGS_C_QUEST_LIST      ( pPacket as GameServer.CGamePacket.GS_C_QUEST_LIST       ); break;
			case GameServer.CGamePacket.SUB.GS_C_CLEAR_MAP_LIST   : ProcessGS_C_CLEAR_MAP_LIST  ( pPacket as GameServer.CGamePacket.GS_C_CLEAR_MAP_LIST   ); break;
			case GameServer.CGamePacket.SUB.GS_C_EVENT_LIST   	  : ProcessGS_C_EVENT_LIST      ( pPacket as GameServer.CGamePacket.GS_C_EVENT_LIST       ); break;
			case GameServer.CGamePacket.SUB.GS_C_EVENT_SHOP   	  : ProcessGS_C_EVENT_SHOP      ( pPacket as GameServer.CGamePacket.GS_C_EVENT_SHOP       ); break;
			}
		}
		// ----------------------------------------------------------------------------------------------
		// Process
		// ----------------------------------------------------------------------------------------------
		void ProcessGS_C_MAIN_ENTER( GameServer.CGamePacket.GS_C_MAIN_ENTER pPacket )
		{
			// The waiting popup from Start is closed before the error check, so a failed main
			// enter removes it too; on error the handler stops, leaving the user info unset and
			// none of the later requests sent.
			EH_btn_popup_empty();

			CDefine.DebugLog("GS_C_MAIN_ENTER error:----------------------------------------" + (CommonNet.ErrorNum)pPacket.sError);
			
			if( 0 != pPacket.sError )
			{
				// Error로 접속 실패 처리
				CDefine.DebugLog("ERRRRRRRRRRRR"); return;
			}
			
			// Main Info
			CSingleton<CClient>.Instance.GameUser.User_Info.Name         	  = pPacket.nick.str;
			CSingleton<CClient>.Instance.GameUser.User_Info.Exp            = pPacket.exp.n;
			CSingleton<CClient>.Instance.GameUser.User_Info.iEnterCount     	  = pPacket.enterCount.n;
			CSingleton<CClient>.Instance.GameUser.User_Info.Gold     	  = pPacket.gold.n;
			CSingleton<CClient>.Instance.GameUser.User_Info.Cash     	  = pPacket.cash.n;
			CSingleton<CClient>.Instance.GameUser.User_Info.Energy            = pPacket.battery.n;
			CSingleton<CClient>.Instance.GameUser.User_Info.iMaxStamina            = pPacket.maxStamina.n;
			CSingleton<CClient>.Instance.GameUser.User_Info.iExpStamp    	  = pPacket.expStamp.n;
			CSingleton<CClient>.Instance.GameUser.User_Info.iPresentPoint	      = pPacket.presentPoint.n;
			
			CSingleton<CClient>.Instance.GameUser.User_Info.szGuildName        	  = pPacket.guildName.str;
			CSingleton<CClient>.Instance.GameUser.User_Info.iGuildIndex            = pPacket.guildIndex.n;
			CSingleton<CClient>.Instance.GameUser.User_Info.tEnterTime   	  = CSingleton<CClock>.Instance.ProcessTime();

			CSingleton<CClient>.Instance.GameUser.User_Info.iBossIndex            = pPacket.bossIndex.n;
			CSingleton<CClient>.Instance.GameUser.User_Info.bBossRaid           = pPacket.bossRaid.b;
			CSingleton<CClient>.Instance.GameUser.User_Info.bEggOpened    = pPacket.eggOpened.b;
			// EnablePVP is filled from the same eggOpened field as bEggOpened; EH_btn_touch_egg
			// also sets both to true together.
			CSingleton<CClient>.Instance.GameUser.User_Info.EnablePVP     = pPacket.eggOpened.b;
			CSingleton<CClient>.Instance.GameUser.User_Info.IsTutorialDone   = pPacket.isTutorial.b;
			// An account that has not done the tutorial plays its matches as tutorial matches.
			CSingleton<CClient>.Instance.GameMode.m_bIsTutorial = !CSingleton<CClient>.Instance.GameUser.User_Info.IsTutorialDone;

			CSingleton<CClient>.Instance.GameUser.User_Info.bEventFlag1         = pPacket.eventFlag1.b;
			CSingleton<CClient>.Instance.GameUser.User_Info.bEventFlag2         = pPacket.eventFlag2.b;
			CSingleton<CClient>.Instance.GameUser.User_Info.iHeart              = pPacket.heart.n;
			
			CSingleton<CClient>.Instance.GameUser.User_Info.PvpPoint        = pPacket.pvpPoint.n;
			CSingleton<CClient>.Instance.GameUser.User_Info.Rank       = pPacket.pvpRank.n;
			CSingleton<CClient>.Instance.GameUser.User_Info.WinCount                 = pPacket.pvpWin.n;
			CSingleton<CClient>.Instance.GameUser.User_Info.LoseCount                 = pPacket.pvpLose.n;
			CSingleton<CClient>.Instance.GameUser.User_Info.szPvpTeam                 = pPacket.pvpTeam.str;
			CSingleton<CClient>.Instance.GameUser.User_Info.iPvpGrade            = pPacket.pvpGrade.n;
			
			CSingleton<CClient>.Instance.GameUser.User_Info.bBattleInvite    = pPacket.battleInvite.b;
			CSingleton<CClient>.Instance.GameUser.User_Info.tBossRaidEndTime        = pPacket.bossRaidEndTime.time;
			// The server sends the seconds until the next free draw, and adding them to the local
			// clock gives an absolute time: 3600 puts the draw one hour after this reply arrived,
			// and Update counts down to it.
			System.DateTime tTime = System.DateTime.Now.AddSeconds( pPacket.lotteryCouponTime.n );
			CSingleton<CClient>.Instance.GameUser.User_Info.m_dtNextRouletteTime = tTime;
			CSingleton<CClient>.Instance.GameUser.User_Info.IsPurchased                = pPacket.firstPurchase.b;

			// DateTime.Compare returns 1 when the raid end time is later than now, so the stage is
			// set to 30 only while a boss raid is flagged and its end time is still ahead.
			if ( true == CSingleton<CClient>.Instance.GameUser.User_Info.bBossRaid &&
			     1 == DateTime.Compare( CSingleton<CClient>.Instance.GameUser.User_Info.tBossRaidEndTime, DateTime.Now ) )
			{
				CSingleton<CClient>.Instance.GameUser.User_Info.iBossRaidStage = 30;
			}

			COptionControl optionControl = (COptionControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_OPTION_CONTROL );
			optionControl.EBattleInvite = CSingleton<CClient>.Instance.GameUser.User_Info.bBattleInvite ? COptionControl.e_BattleInvite.on : COptionControl.e_BattleInvite.off;

			// ClearEquipItem is called first, then each packet item is wrapped in a CItem.
			// ExistItem skips any id already held, so repeated ids add nothing. A null entry ends
			// the whole handler at once, so the requests and the character setup after the loop
			// are skipped.
			CSingleton<CClient>.Instance.GameUser.User_Info.ClearEquipItem();
			CItemControl      pItemControl    = (CItemControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_START_INIT );
			
			CItem pItem     = null;

			if( pPacket.items.array != null )
			{
				foreach( GameServer.CGamePacket.PackItem pPackItem in pPacket.items.array )
				{
					if( null == pPackItem )
					{
						CDefine.DebugLog( "null == pPackItem" );
						return;
					}
					
					pItem = new CItem( pPackItem );
					
					if( false == CSingleton<CClient>.Instance.GameUser.User_Info.ExistItem( pItem.ID ) )
					{
						CSingleton<CClient>.Instance.GameUser.User_Info.AddItem( pItem );                        
					}
				}
			}

			EditUILabelText( "txt_player_name", CSingleton<CNetClient>.Instance.m_strNickName );
			ResetProfileImage("img_player_profile");

			GameServer.CGameClient pGameClient = (GameServer.CGameClient)CSingleton<CNetClient>.Instance.GetClient( CNetClient.E_CLIENT.CLIENT_GAME );

			// The event-list and daily-check requests leave here. The daily-check reply then asks
			// for the mail list, the mail reply asks for the quest list, and the quest reply asks
			// for the clear-map list when needed.
			pGameClient.SendC_GS_EVENT_LIST();

			// 출석 체크
			pGameClient.SendC_GS_DAILY_CHECK();

			// 이벤트 상점 체크
			CEventShopPopup.Instance.EventID          = pPacket.eventShopState.n;
			// A zero or negative expiry asks the server for the event-shop contents, and that
			// reply sets EventID and the expiry again.
			CEventShopPopup.Instance.SetExpireDateTime( pPacket.eventShopExpire.n );
			if( pPacket.eventShopExpire.n <= 0 )
			{
				pGameClient.SendC_GS_EVENT_SHOP();
			}


			// Upgrade 할 수 있는 장비가 있으면 알매직 갱신
			if( true == CSingleton<CClient>.Instance.GameUser.User_Info.CanUpgradeParts( CItemInfo.e_Part.weapon )		||
                true == CSingleton<CClient>.Instance.GameUser.User_Info.CanUpgradeParts( CItemInfo.e_Part.armor )			||
                true == CSingleton<CClient>.Instance.GameUser.User_Info.CanUpgradeParts( CItemInfo.e_Part.necklace )		||
                true == CSingleton<CClient>.Instance.GameUser.User_Info.CanUpgradeParts( CItemInfo.e_Part.ring )			||
                true == CSingleton<CClient>.Instance.GameUser.User_Info.CanUpgradeParts( CItemInfo.e_Part.earring ) )
            {
                // The plus mark shows when any of the five equipment parts (weapon, armor,
                // necklace, ring, earring) can be upgraded.
                ActiveUI( "upgrade_info_+", true, true );
            }

			// upgrade, enchant, new 아이템 체크
			foreach( CItem upItem in CSingleton<CClient>.Instance.GameUser.User_Info.Items )
			{
	    		// The check is against the values of NewItems, which hold item UIDs as strings.
	    		if( false == CSingleton<CGlobalUI>.Instance.NewItems.ContainsValue( upItem.ID.ToString() ) )
				{
					// ClearNewItem is called for each owned item whose id string is not among
					// NewItems' values. The file control then saves, and the new_item mark is
					// shown if NewItems still has any entry.
					CSingleton<CGlobalUI>.Instance.ClearNewItem( upItem.ID.ToString() );
				}
			}	

			CFileControl fileCon = (CFileControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
			fileCon.SaveFile();

			if( CSingleton<CGlobalUI>.Instance.NewItems.Count > 0 )
			{
				ActiveUI( "new_item", true, true );
			}

			if( true == CSingleton<CClient>.Instance.IsLoadDefaultSettingComplete() &&
			    true == CSingleton<CClient>.Instance.IsControlLoadComplete() &&
				true == CSingleton<CClient>.Instance.IsFileLoadComplete()  &&
			    false ==m_bLoadComplete
			   )
			{
				// The load check is made only when this reply is handled, so this block runs on
				// the first main-enter reply that finds settings, controls and files all loaded;
				// the flag keeps a repeated reply from building a second character.
				m_bLoadComplete = true;
				
				if( CSingleton<CGlobalUI>.Instance.bUnitChanged )
				{
					// When bUnitChanged is set, it is cleared first. The old character object,
					// named by the account id followed by c and 0, is then destroyed, and the new
					// one is built with a last argument of true instead of false.
					CSingleton<CGlobalUI>.Instance.bUnitChanged = false;
					UnityEngine.GameObject objlove = UnityEngine.GameObject.Find( CSingleton<CClient>.Instance.GameUser.AccountID + "c" + 0 );
					if( objlove != null )
					{
						RendererEnableUI( string.Empty, false, objlove );
						UnityEngine.Object.Destroy( objlove );
					}

					m_lstUnit.Add( CGlobalUI.MakeUserUnit( this, CSingleton<CClient>.Instance.GameUser, new UnityEngine.Vector3( 0, -0.9f, 0.7f ), 0.9f, true, true ) );
				}
				else
				{
					m_lstUnit.Add( CGlobalUI.MakeUserUnit( this, CSingleton<CClient>.Instance.GameUser, new UnityEngine.Vector3( 0, -0.9f, 0.7f ), 0.9f, true, false ) );
				}	

				// An opened egg brings up the pet. Otherwise the egg prefab is placed on layer 8
				// at a fixed local position, tilt and scale, with a touch button linked to
				// EH_btn_touch_egg.
				if( CSingleton<CClient>.Instance.GameUser.User_Info.bEggOpened )
				{
					MakeUserPet();
				}
				else
				{
					ActiveUI("shadow_small", true, true);
					this.m_objEgg = (UnityEngine.GameObject)UnityEngine.Object.Instantiate( ResourceSwitcher.Load( "Prefabs/background/obj_Egg"                              ,
				    		(typeof(UnityEngine.GameObject))
				    		                                                               ),
				                Vector3.zero, Quaternion.identity );
					SetLocalPosition( m_objEgg.name, new UnityEngine.Vector3( 0.73f, -0.8f, 2.3f ), m_objEgg );
					SetLocalRotation( m_objEgg.name, new UnityEngine.Vector3( -10.0f, 0.0f, 0.0f ), m_objEgg );
					SetLocalScale   ( m_objEgg.name, new UnityEngine.Vector3( 1.0f, 1.0f, 1.0f ), m_objEgg );
					RendererEnableUI( string.Empty, true, m_objEgg );
					SetLayer        ( m_objEgg.name, 8, true, m_objEgg );
					
					CUnitControl	pUnit	=	(CUnitControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_UNIT_CONTROL );
					int		iLevel			=	pUnit.ExpToLevel(CSingleton<CClient>.Instance.GameUser.User_Info.Exp );

                	// egg touch
					UnityEngine.GameObject			      objEggTouch = (UnityEngine.GameObject)UnityEngine.Object.Instantiate( ResourceSwitcher.Load( "Prefabs/UI/egg_touch" ) );
					AddDynamicUI				  ( objEggTouch.transform, "Anchor",  string.Empty );
					EditButtonLinkScript		  ( "egg_touch(Clone)", this,         UIButtonMessage.Trigger.OnClick );
					EditButtonLinkFunction		  ( "egg_touch(Clone)", "EH_btn_touch_egg", UIButtonMessage.Trigger.OnClick );

					EditUILabelText				  ( "txt_touch", null, "script_awakening" );


					// Below level 5, egg_layer stays hidden. From level 5 it is shown, and the
					// egg's Animator, when present, gets iState set to 34; EH_btn_touch_egg uses
					// the same level-5 threshold to decide whether the egg opens.
					if( iLevel < 5 )
					{
						ActiveUI("egg_layer", false, true);

					}
					else
					{
						ActiveUI("egg_layer", true, true);
						Animator	pAnimator	=	(Animator)this.m_objEgg.GetComponent( typeof( Animator ) );
						if( null != pAnimator )
						{
							pAnimator.SetInteger( "iState", 34 );
						}
					}				
				}

			}
		}
		// ----------------------------------------------------------------------------------------------


		void ProcessGS_C_ADMIN_LEVEL( GameServer.CGamePacket.GS_C_ADMIN_LEVEL pPacket )
		{
			CDefine.DebugLog("GS_C_ADMIN_LEVEL error:----------------------------------------" + (CommonNet.ErrorNum)pPacket.sError );
			
			if( 0 != pPacket.sError )
			{
				return;
			}

		
			// On success, the reply's value replaces the experience total, the level bar is
			// redrawn, and a line with the level computed from that total is appended to the chat
			// label.
			CSingleton<CClient>.Instance.GameUser.User_Info.Exp = pPacket.result.n;

			SetCharacterUI();

			CUnitControl pUnit = (CUnitControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_UNIT_CONTROL );
			int level = pUnit.ExpToLevel(CSingleton<CClient>.Instance.GameUser.User_Info.Exp );

			//! 어드민 레벨 변경
			EditUILabelText("ChatTextListUILabel", GetUILabelText("ChatTextListUILabel") + '\n' + "레벨 변경 성공 : " + level);
		}


		// ----------------------------------------------------------------------------------------------

		void ProcessGS_C_DAILY_CHECK( GameServer.CGamePacket.GS_C_DAILY_CHECK pPacket )
		{
			// A failed daily check stops here, so the mail list is never requested, and through it
			// neither are the quest and clear-map lists.
			if( pPacket.sError != 0 )
			{
				return;
			}

			GameServer.CGameClient pGameClient = (GameServer.CGameClient)CSingleton<CNetClient>.Instance.GetClient( CNetClient.E_CLIENT.CLIENT_GAME );
			
			// 우편함 리스트 가져오기
			pGameClient.SendC_GS_MAIL_LIST();

			// 사용자 경쟁 랭킹
			CShopControl	shopControl = (CShopControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_SHOP_CONTROL );
			shopControl.SetRanker( pPacket.serverTime.n );

			// 출석 체크
			if( false == pPacket.result.b )
			{
				// Attendance data is stored only when the result flag is false; with a true result
				// the fields keep their earlier values, which start at zero.
				m_byAttendType	= pPacket.daySeq.n;
				m_byAttendDay	= pPacket.monthSeq.n;
				m_byAttendCount	= pPacket.status.n;
				m_bAttendBonus	= pPacket.event_type.b;
			}			
		}
		// ----------------------------------------------------------------------------------------------
		void ProcessGS_C_MAIL_LIST( GameServer.CGamePacket.GS_C_MAIL_LIST pPacket )
		{
			CDefine.DebugLog("ProcessGS_C_MAIL_LIST error:----------------------------------------" + (CommonNet.ErrorNum)pPacket.sError );
			
			if( pPacket.sError != 0 )
			{
				return;
			}
			// The quest list is requested before the mail list is stored, which continues the
			// request chain started by the daily check.
			GameServer.CGameClient pGameClient = (GameServer.CGameClient)CSingleton<CNetClient>.Instance.GetClient( CNetClient.E_CLIENT.CLIENT_GAME );

			// 퀘스트 리스트 가져오기
			pGameClient.SendC_GS_QUEST_LIST();
			
			CMailControl	pControl	= (CMailControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_MAIL_CONTROL );

			pControl.SetMailList( pPacket.mailList.array );
		}
		// ----------------------------------------------------------------------------------------------
		// 특정 Mail Item 획득
		void ProcessGS_C_MAIL_ITEM( GameServer.CGamePacket.GS_C_MAIL_ITEM pPacket )
		{
			CDefine.DebugLog("ProcessGS_C_MAIL_ITEM error:----------------------------------------" + (CommonNet.ErrorNum)pPacket.sError );
			
			if( pPacket.sError != 0 )
			{
				return;
			}
			
			CMailControl	pControl	= (CMailControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_MAIL_CONTROL );
			
			pControl.SetMailItem( pPacket );

			// Redraws the level and experience bar from the current experience after the mail item
			// is applied.
			SetCharacterUI();
		}

		// ----------------------------------------------------------------------------------------------
		void ProcessGS_C_QUEST_LIST( GameServer.CGamePacket.GS_C_QUEST_LIST pPacket )
		{
			if( pPacket.sError != 0 )
			{
				return;
			}

			// 퀘스트 리스트 정보
			CSingleton<CGlobalUI>.Instance.SetMainUI( this );

			// 사용자 정보 설정
			SetCharacterUI();
			
			// The clear-map list is requested only while IsClearMapLoaded is false; when it is
			// already loaded, the help flag is raised here instead, which its reply handler would
			// otherwise do.
			if ( false == CSingleton<CClient>.Instance.GameUser.User_Info.IsClearMapLoaded )
			{
				// Clear 리스트 가져오기
				GameServer.CGameClient pGameClient = (GameServer.CGameClient)CSingleton<CNetClient>.Instance.GetClient( CNetClient.E_CLIENT.CLIENT_GAME );
				pGameClient.SendC_GS_CLEAR_MAP_LIST();	
			}
			else
			{
				m_bShowHelp = true;
			}

			CQuestControl pControl = (CQuestControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_QUEST_CONTROL );
			pControl.SetQuestProcess( pPacket );
			
			int count = pControl.QuestClearCount();
			// The new_quest mark is shown only when QuestClearCount is above zero.
			ActiveUI( "new_quest", (0 < count)?true:false, true );
			
			// Drop messages gathered on the global UI are queued as system messages, and the list
			// is emptied at the end of the handler, so each message is queued once.
			if ( CSingleton<CGlobalUI>.Instance.lstDropMessage.Count > 0 )
			{
				CSystemMessageControl systemMessageControl = (CSystemMessageControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL );
				foreach ( string message in CSingleton<CGlobalUI>.Instance.lstDropMessage )
				{
					systemMessageControl.Add( E_SYS_MESSAGE.dropitem, 3f, message );
				}
			}
			
			// The login prompt appears only when loginMessage is set, isGoogleLogin is false and
			// the level is at least 7; the flag is then cleared and saved. Below level 7 the flag
			// stays set, so the check repeats on later quest-list replies.
			if ( CSingleton<CGlobalUI>.Instance.loginMessage )
			{
				COptionControl optionControl = (COptionControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_OPTION_CONTROL );
				if ( false == optionControl.isGoogleLogin	)
				{
					CUnitControl unitControl = (CUnitControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_UNIT_CONTROL );
				    int level = unitControl.ExpToLevel( CSingleton<CClient>.Instance.GameUser.User_Info.Exp);
					if ( 7 <= level )
					{
						CFileControl fileControl = (CFileControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
			
						UnityEngine.GameObject	obj	=  (UnityEngine.GameObject)UnityEngine.Object.Instantiate( ResourceSwitcher.Load( "Prefabs/UI/popup_set_ok_no" ) );
						// The current popup is removed before the prompt is added; its OK button
						// leads to EH_btn_GoOption and its No button to RemovePopupUI.
						RemovePopupUI();
						AddDynamicUI	( obj.transform, "Anchor", string.Empty );
						AddPopupUI		( "popup_set_ok_no(Clone)" );
						ActiveUI     	( "popup_set_ok_no(Clone)", true, true );
						EditButtonLinkFunction( "Btt_popup_set_ok_no_ok", "EH_btn_GoOption", UIButtonMessage.Trigger.OnClick );
						EditButtonLinkScript  ( "Btt_popup_set_ok_no_ok", this, UIButtonMessage.Trigger.OnClick );
						EditButtonLinkFunction( "Btt_popup_set_ok_no_no", "RemovePopupUI", UIButtonMessage.Trigger.OnClick );
						EditButtonLinkScript  ( "Btt_popup_set_ok_no_no", this, UIButtonMessage.Trigger.OnClick );															
                    
						EditUILabelText ( "txt_popup_set_ok_no_contents", null, "script_google_plus_login_required" );
						CSingleton<CGlobalUI>.Instance.loginMessage = false;
						fileControl.SaveFile();
					}
				}
			}
			CSingleton<CGlobalUI>.Instance.lstDropMessage.Clear();
		}

		// ----------------------------------------------------------------------------------------------
		void ProcessGS_C_CLEAR_MAP_LIST( GameServer.CGamePacket.GS_C_CLEAR_MAP_LIST pPacket )
		{
			if( pPacket.sError != 0 )
			{
				return;
			}
			
			CUserInfo pUserInfo	= CSingleton<CClient>.Instance.GameUser.User_Info;
			// ResetClearMapInfo is called before every record in the reply is added, and an empty
			// or null array leaves the list reset but still marked loaded.
			pUserInfo.ResetClearMapInfo();
			
			if( pPacket.clear_map_list.array != null )
			{
				if( pPacket.clear_map_list.array.Length > 0 )
				{
					for( int i = 0; i < pPacket.clear_map_list.array.Length; ++i )
					{
						stClearMapInfo sItem;
						sItem				=	new stClearMapInfo();
						sItem.m_iMapIdx 		= 	pPacket.clear_map_list.array[i].idx.n;
						// The star count becomes the rank by a plain cast to e_Rank.
						sItem.m_eRank			= (CUnitControl.e_Rank)pPacket.clear_map_list.array[i].star.n;
						sItem.iScore		=	pPacket.clear_map_list.array[i].score.n;
						sItem.iClearCount			=	pPacket.clear_map_list.array[i].full.n;
						sItem.m_fClearTime		=	pPacket.clear_map_list.array[i].time.time;
						sItem.iBestTime			=	pPacket.clear_map_list.array[i].boss.n;

						// Compares the rank's integer value with e_Rank.C, so C and every rank
						// declared after it in the enum mark the map perfect.
						if( (int)(sItem.m_eRank) >= (int)CUnitControl.e_Rank.C  )
						{
							sItem.bPerfect	=	true;
						}

						pUserInfo.AddClearMapInfo( sItem );
					}
				}
			}

			// Marks the list loaded, raises the help flag, and rebinds the inventory and gacha
			// buttons that Start had linked to an empty function.
			pUserInfo.IsClearMapLoaded				=	true;
			m_bShowHelp		=	true;
			
			EditButtonLinkFunction( "Btt_inventory", "EH_btn_GoInvenBow", UIButtonMessage.Trigger.OnClick );
			EditButtonLinkScript  ( "Btt_inventory", this, UIButtonMessage.Trigger.OnClick );
			EditButtonLinkFunction( "Btt_gacha", "EH_btn_GoShopGacha", UIButtonMessage.Trigger.OnClick );
			EditButtonLinkScript  ( "Btt_gacha", this, UIButtonMessage.Trigger.OnClick );
		}



		//----------------------------------------------------------------------------------------------
		void ProcessGS_C_EVENT_LIST( GameServer.CGamePacket.GS_C_EVENT_LIST pPacket )
		{
			if( pPacket.sError != 0 )
			{
				return;
			}
			
			CEventControl kControl = (CEventControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_EVENT_CONTROL );
			kControl.SetEventList( pPacket );
			// Update picks this flag up and opens the web events once the help flag is up and no
			// popup is open.
			m_bEventListReceived	=	true;
		}

		//----------------------------------------------------------------------------------------------
		void ProcessGS_C_EVENT_SHOP( GameServer.CGamePacket.GS_C_EVENT_SHOP pPacket )
		{
			// The waiting popup is closed even when the reply fails; on success, EventID comes
			// from eventFailIdx and the expiry from getNum.
			EH_btn_popup_empty();

			if( pPacket.sError != 0 )
			{
				return;
			}
			
			CEventShopPopup.Instance.EventID = pPacket.eventFailIdx.n;
			CEventShopPopup.Instance.SetExpireDateTime( pPacket.getNum.n );
			int iIndex = 0;

			// The item list is rebuilt. Each item's price is read from count.array at the same
			// index as its entry in eggs.array, so the two arrays are read in step and count.array
			// needs at least as many entries.
			CEventShopPopup.Instance.lstEventItem.Clear();
			if( pPacket.eggs != null )
			{
				if( pPacket.eggs.array != null )
				{
					foreach( GameServer.CGamePacket.PackItem package in pPacket.eggs.array )
					{
						CItem sItem = new CItem( package );
						if( null != sItem )
						{
							sItem.iPrice = pPacket.count.array[ iIndex ].n;
							CEventShopPopup.Instance.lstEventItem.Add( sItem );
						}
						iIndex++;
					}
					// 상점이 열려있다면, 상품을 추가/삭제 해준다.
					if( CEventShopPopup.Instance.EventID > 0 )
					{
						// The shop popup is refreshed only when the reply left a positive EventID.
						CEventShopPopup.Instance.ShowEventShopPopup();
					}
				}
			}
		}
		// ----------------------------------------------------------------------------------------------

		// Event______________________________________________________
		
		public void EH_btn_Event_close()
		{
			// iActiveIndex points one past the event now on screen, so iActiveIndex − 1 is the
			// slot of the event being closed.
			CNoticeControl pEvent = (CNoticeControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_NOTICE_CONTROL );
			
			//NGUI콜백에서 GetUICheckbox 호출하면 false가 들어온다.
			bool activeToggleState = GetUICheckbox("notice_Checkbox");//팝업창 닫을때의 체크여부
			
			//체크시 체크한 시점 저장 이벤트인덱스,날짜 + 이벤트 경로
			if( true == activeToggleState && (pEvent.iActiveIndex-1) < pEvent.m_lstWebEvent.Count )//현재 이벤트가 진행 중인 이벤트 인지 체크
			{
				// A ticked box stores today's date as yyMMdd under the event's key and saves it,
				// which makes the walk below skip that event for the rest of the day.
				CSingleton<CGlobalUI>.Instance.dicEventSave[ pEvent.m_lstWebEvent[ pEvent.iActiveIndex-1 ].strKey ] = System.DateTime.Now.ToString("yyMMdd");

				CFileControl pFileControl = (CFileControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
				pFileControl.SaveFile();
			}
			
			RemovePopupUI( "popup_notice_list" );
			
			bool bShow = false;//인덱스 순서대로 이벤트 찾았을떄 없으면 false	

			// Walks on from the next event: one saved with today's date is skipped, and any other
			// is shown, which stops the walk. With three events and event 0 just closed,
			// iActiveIndex is 1. If event 1 was saved today, the index becomes 2, and event 2,
			// saved on another day or never, is shown with the index left at 3.
			if( pEvent.iActiveIndex < pEvent.m_lstWebEvent.Count )
			{
				for( int i = pEvent.iActiveIndex; i < pEvent.m_lstWebEvent.Count; i++ )
				{
					// 닫기를 했는지 오늘 처음 접속했는지를 판단하여 팝업창을 보여줄지를 판단
					//sEventSave에 딕셔너리가 있는지
					if( CSingleton<CGlobalUI>.Instance.dicEventSave.ContainsKey( pEvent.m_lstWebEvent[ i ].strKey ) )
					{
						//현재 시간과 서버쪽에서 이벤트 값이 변수에 넣어져 있어야한다.
						if( DateTime.Now.ToString("yyMMdd") == CSingleton<CGlobalUI>.Instance.dicEventSave[ pEvent.m_lstWebEvent[ i ].strKey ] )
						{
							pEvent.iActiveIndex = i+1;
							continue;
						}
						//닫기를 누르지 않았거나 다른 날일 경우
						else if( DateTime.Now.ToString("yyMMdd") != CSingleton<CGlobalUI>.Instance.dicEventSave[ pEvent.m_lstWebEvent[ i ].strKey ] )
						{
							pEvent.ShowEventPopup(i);
							pEvent.iActiveIndex = i+1;
							bShow = true;
							break;
						}
					}
					else
					{
						pEvent.ShowEventPopup(i);
						pEvent.iActiveIndex = i+1;
						bShow = true;
						break;
					}
				}
			}
			// When nothing was shown and the list is used up, the web notice opens;
			// bCurrentActiveNotice lets this happen once.
			if( (false == bShow) && (pEvent.m_lstWebEvent.Count <= pEvent.iActiveIndex) && (false == pEvent.bCurrentActiveNotice) )
			{
				// 모든 이벤트 수령 끝났으면 공지사항 팝업으로
				pEvent.bCurrentActiveNotice = true;	//이벤트들 전환은 한번만 함
				pEvent.ActiveInWebNotice();
			}
		}

		// Notice______________________________________________________

			
		public void EH_btn_Notice_close()
		{
			// The notice is removed and its web view turned off before the main UI is set again
			// and the attendance popup is considered.
			RemoveDynamicUI( "popup_notice(Clone)" );
			RemovePopupUI  (  );
			
			// 초기화
			m_pNoticeControl.DeactivateWebView(  );
			
			CSingleton<CGlobalUI>.Instance.SetMainUI( this );

			CDailyControl		pControl	= (CDailyControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_DAILY_CONTROL );

			// Type 1 opens the daily popup and type 2 the weekly one with the bonus flag; any
			// other type, including the starting 0, opens neither.
			if( m_byAttendType == 1 ) // Daily
			{
				StartCoroutine( pControl.OpenDailyPopup( m_byAttendDay, m_byAttendCount, 1.0f ) );
			}
			else if( m_byAttendType == 2 ) // Weekly
			{
				StartCoroutine( pControl.OpenWeeklyPopup( m_byAttendDay, m_byAttendCount, m_bAttendBonus, 1.0f ) );
			}
		}


		// Quest_______________________________________________________

		// The lobby's quest button: the quest window opens over the lobby.
		void EH_btn_Quest()
		{
			CQuestPopup.Instance.Init( this );
		}

		// Notice______________________________________________________
		
		public void EH_btn_OpenEventPage()
		{
			CMailControl pNoticePanel	= (CMailControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_MAIL_CONTROL );
			pNoticePanel.OpenNoticePopup();
		}

		// The notice's list button: the notice closes and the notice list opens.
		public void EH_btn_Notice()
		{
			RemovePopupUI( "popup_notice(Clone)" );
			m_pNoticeControl.ActiveNoticeList();
		}

		// A row of the notice list: its button data is the notice's index.
		public void EH_btn_Detail( object objButton )
		{
			// The button's data is taken as the notice index, and the list is closed before that
			// notice opens.
			int index = (int)GetUIData( ((UnityEngine.GameObject)objButton).name, UIButtonMessage.Trigger.OnClick );
			RemovePopupUI( "popup_notice_list(Clone)" );
			m_pNoticeControl.ActiveNotice( index );
		}
		// ----------------------------------------------------------------------------------------------
	
		// Mail_______________________________________________________
		
		public void EH_btn_mail_item( object objButton)
		{
			// A button with no data is ignored; otherwise its data is the mail id as a long, and
			// the request uses whichever tab is currently selected.
			if( null== GetUIData( ((UnityEngine.GameObject)objButton).name, UIButtonMessage.Trigger.OnClick ) ) return;
			long id = (long)GetUIData( ((UnityEngine.GameObject)objButton).name, UIButtonMessage.Trigger.OnClick );
			CMailControl	pControl	= (CMailControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_MAIL_CONTROL );
			pControl.GetMailItem( id, pControl.m_eCheckTab );
			
			CSingleton<CGlobalUI>.Instance.AddSelectCardEffect( this, objButton );
		}

		// 모두받기
		public void EH_btn_mail_item_all( object objButton)
		{
			CMailControl	pControl	= (CMailControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_MAIL_CONTROL );
			// Sends id 0 with the current tab, and adds the same card effect on the pressed button
			// as a single mail does.
			pControl.GetMailItem( 0,  pControl.m_eCheckTab );

			CSingleton<CGlobalUI>.Instance.AddSelectCardEffect( this, objButton );
		}

		void EH_btn_SelectTab_Item()
		{
			CMailControl mailCon = (CMailControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_MAIL_CONTROL );			
			// Each tab handler stores its tab before reopening the mail popup, so later mail
			// requests use that tab.
			mailCon.m_eCheckTab = CMailControl.e_Tab.item;

			mailCon.OpenMailPopup();
		}

		void EH_btn_SelectTab_PresentPoint()
		{
			CMailControl mailCon = (CMailControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_MAIL_CONTROL );			
			mailCon.m_eCheckTab = CMailControl.e_Tab.presentPoint;

			mailCon.OpenMailPopup();
		}

		void EH_btn_SelectTab_Coin()
		{
			CMailControl mailCon = (CMailControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_MAIL_CONTROL );			
			mailCon.m_eCheckTab = CMailControl.e_Tab.coin;			

			mailCon.OpenMailPopup();
		}
		// ----------------------------------------------------------------------------------------------


		// Daily______________________________________________________

		// daily popup close 공종이벤트 완료시
		public void EH_btn_daily_close()
		{
			CDailyControl		pControl	= (CDailyControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_DAILY_CONTROL );
			pControl.CloseDailyPopup();
		}
		
		// ----------------------------------------------------------------------------------------------

		// PVP등록
		void EH_btn_PVP_REG()
		{
			
		}
			

		// 사용자 정보
		public void SetCharacterUI()
		{
			// Update character exp bar
			CUnitControl		pUnit	=	(CUnitControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_UNIT_CONTROL );
			
			EditUILabelText( "Lv_count", pUnit.ExpToLevel( CSingleton<CClient>.Instance.GameUser.User_Info.Exp ).ToString());
			int		iExp		= pUnit.LevelToGainExp( CSingleton<CClient>.Instance.GameUser.User_Info.Exp );
			int		iLevelExp	= pUnit.LevelNeedExp( pUnit.ExpToLevel( CSingleton<CClient>.Instance.GameUser.User_Info.Exp ) );
			// LevelToGainExp gives the experience earned inside the current level and LevelNeedExp
			// the amount that level needs. CalPercent of the two drives both the slider and the
			// label, where a result of 0.25 shows as 25%.
			float	fPercent	= CDefine.CalPercent( iLevelExp, iExp );
			EditUILabelText( "exp_count", CDefine.FloorPoint( fPercent * 100.0f, 1.0f ) + "%" );
			EditUISliderValue( "exp_Prog", fPercent);

			// 경험치 변경 체크
			if ( CSingleton<CClient>.Instance.GameUser.User_Info.iPrevExpStamp != CSingleton<CClient>.Instance.GameUser.User_Info.iExpStamp  )
			{
				// Copies the current stamp, so the two match after each refresh.
				CSingleton<CClient>.Instance.GameUser.User_Info.iPrevExpStamp = CSingleton<CClient>.Instance.GameUser.User_Info.iExpStamp;
			}
		} 

		protected override void EH_btn_GoBack()
		{
			UnityEngine.GameObject obj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate( ResourceSwitcher.Load("Prefabs/UI/popup_set_ok_no"));
			// The open popup count becomes a suffix on the dialog and button names, so they differ
			// from a dialog already open; with one popup up, they end in 1. OK calls
			// EH_btn_Quit_OK and No calls RemovePopupUI.
			string unique = ( PopupUICount() ).ToString();
			AddDynamicUI( obj.transform, "Anchor", unique );
			AddPopupUI( "popup_set_ok_no(Clone)" + unique );
			ActiveUI     	( "popup_set_ok_no(Clone)" + unique, true, true );
			EditButtonLinkScript  ( "Btt_popup_set_ok_no_ok" + unique, this, UIButtonMessage.Trigger.OnClick );
			EditButtonLinkFunction( "Btt_popup_set_ok_no_ok" + unique, "EH_btn_Quit_OK", UIButtonMessage.Trigger.OnClick );
			EditButtonLinkScript  ( "Btt_popup_set_ok_no_no" + unique, this, UIButtonMessage.Trigger.OnClick );
			EditButtonLinkFunction( "Btt_popup_set_ok_no_no" + unique, "RemovePopupUI", UIButtonMessage.Trigger.OnClick );															
			EditUILabelText ( "txt_popup_set_ok_no_contents" + unique, null, "script_exit_game" );
		}

		// ------------------------------------------------------------------------
		void EH_btn_TouchGirl()
		{
			// 안보일시 보여준다.
			CSingleton<CGlobalUI>.Instance.fLastCommentTime	=	UnityEngine.Time.time;
			// Resets the comment timer, so the next rotation comment waits a further 30 seconds,
			// then selects the touch comment and shows the stat panel.
			CEventControl pControl = (CEventControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_EVENT_CONTROL );
			pControl.SetSelectComment( pControl.CommentTypeToIndex(stCommentInfo.e_Type.touch) );
			
			// 여태까지 보지 못한것 보여준다
			DisplayState();
		}
		// ------------------------------------------------------------------------
		// capsule
		private void DisplayState()
		{
			// 재실행시 타임갱신
			m_fStateHideTime = UnityEngine.Time.time + 10.0f;
			
			// The hide time moves 10 seconds ahead on every call, but the labels are filled only
			// while the panel is hidden, so tapping again while it is shown extends the time and
			// keeps the values already shown.
			if( false == m_bShowState )
			{
				CUser	pUser  =	CSingleton<CClient>.Instance.GameUser;
				
				m_bShowState  = true;
				
				// play_playerHP
				ActiveUI( "play_playerHP", true, true );
				
				// playerHP
				string szHPTitle	= CLocalization.Get( "script_const_player_HP" );
				string szHP	= "";
				// HP is shown as base plus bonus, each floored: MaxHP minus m_fHpUp, then m_fHpUp.
				// MaxHP 1500 with m_fHpUp 300 gives 1200 and 300, each passed through InsertComma.
				szHP			+= InsertComma( UnityEngine.Mathf.FloorToInt( pUser.User_Info.GetMainPlayer().MaxHP - pUser.User_Info.GetMainPlayer().m_fHpUp ).ToString() );
				szHP			+= " +";
				szHP			+= InsertComma( UnityEngine.Mathf.FloorToInt( pUser.User_Info.GetMainPlayer().m_fHpUp ).ToString() );
				// 표기를 변경
				EditUILabelText( "playHP", szHPTitle + " : " + szHP );
				
				// txt_character_info_attack
				string szAttackTitle	= CLocalization.Get( "script_const_player_attack_add" );
				string szAttack	= "";
				szAttack			+= InsertComma( UnityEngine.Mathf.FloorToInt( pUser.User_Info.GetMainPlayer().ATK ).ToString() );
				szAttack			+= " +";
				szAttack			+= InsertComma( UnityEngine.Mathf.FloorToInt( pUser.User_Info.GetMainPlayer().m_fDamageUp ).ToString() );
				// 표기를 변경
				EditUILabelText( "txt_character_info_attack", szAttackTitle + " : " + szAttack );

				// txt_character_info_defence
				string szDefenceTitle	= CLocalization.Get( "script_const_shield" );
				string szDefence	= "";
				szDefence			+= InsertComma( UnityEngine.Mathf.FloorToInt( pUser.User_Info.GetMainPlayer().DEF ).ToString() );
				// 표기를 변경
				EditUILabelText( "txt_character_info_defence", szDefenceTitle+ " : " + szDefence );
				
				// playAim
				float fAimSpread		= pUser.User_Info.GetMainPlayer().fAimSpread;
				// The aim rate is where fAimSpread sits between MIN_AIM_SPREAD and MAX_AIM_SPREAD,
				// in percent, and the label shows 100 minus it. With a range of 0 to 10 and a
				// spread of 2.5, the rate is 25 and the label reads 75%.
				float fAimRate		= ( fAimSpread - CPlayerInfo.MIN_AIM_SPREAD ) / ( CPlayerInfo.MAX_AIM_SPREAD - CPlayerInfo.MIN_AIM_SPREAD ) * 100;
				string szAimTitle	= CLocalization.Get( "script_const_player_AIM" );
				string szAim	=UnityEngine.Mathf.FloorToInt( 100.0f - fAimRate ).ToString();
				EditUILabelText( "playAim", szAimTitle + " : " + szAim + "%" );
				
				// playCri
				string szCriTitle	= CLocalization.Get( "script_const_player_CRI" );
				string szCri	= "";
				szCri			+= InsertComma( UnityEngine.Mathf.FloorToInt( pUser.User_Info.GetMainPlayer().m_fCritChance ).ToString() );
				szCri			+= "%" ;
				// 표기를 변경
				EditUILabelText( "playCri", szCriTitle + " + " + szCri );

				// playCriDamage
				string szCriDamageTitle		= CLocalization.Get( "script_const_player_cri_attack_add" );
				string szCriDamage	= "";
				szCriDamage			+= InsertComma( UnityEngine.Mathf.FloorToInt( pUser.User_Info.GetMainPlayer().m_fCriticalDamage ).ToString() );
				// 표기를 변경
				EditUILabelText( "playCriDamage", szCriDamageTitle + " + " + szCriDamage );
				
				// playDamageReduce
				string szReduceTitle		= CLocalization.Get( "script_const_player_attack_reduce" );
				string szReduce	= "";
				szReduce			+= InsertComma( UnityEngine.Mathf.FloorToInt( pUser.User_Info.GetMainPlayer().m_fDamageDown ).ToString() );
				// 표기를 변경
				EditUILabelText( "playDamageReduce", szReduceTitle + " + " + szReduce );

				// playResult
				int	iWin			= pUser.User_Info.WinCount;
				int	iLose			= pUser.User_Info.LoseCount;
				string szResult	= CLocalization.Get( "script_const_player_PVP" );
				// %1 and %2 in the localised text are replaced by the win and loss counts.
				szResult				= szResult.Replace( "%1", iWin.ToString() );
				szResult				= szResult.Replace( "%2", iLose.ToString() );
				// 표기
				EditUILabelText( "playResult", szResult );
				
				// playPVP_Rate
				string szRate	= CLocalization.Get( "script_const_player_PVPRATE" );
				int	iWinRate			= 0;
				// The win rate is the floored percent of wins over all games: 7 wins and 3 losses
				// give 70. With no games it stays 0, so there is no division by zero.
				if( iWin + iLose > 0 )
				{
					iWinRate				= UnityEngine.Mathf.FloorToInt( 100.0f * pUser.User_Info.WinCount / ( pUser.User_Info.WinCount + pUser.User_Info.LoseCount ) );
				}
				szRate				= szRate.Replace( "%1", iWinRate.ToString() );
				EditUILabelText( "playPVP_Rate", szRate );
				
				//===skill_info				
				if( pUser.User_Info.GetItemParts( CItemInfo.e_Part.earring ) != null)
				{
					// For the earring, necklace and ring, an equipped item shows its sprite and
					// CalcItemPartStat followed by the player's matching bonus; an empty slot
					// hides the sprite and clears the value text.
					EditUISprite	( "skill_info_earring" , pUser.User_Info.GetItemParts( CItemInfo.e_Part.earring ).Info.resName );
					ActiveUI		( "txt_skill_info_fire" , false, true );
					EditUILabelText	( "txt_skill_info_fire_value", CalcItemPartStat(pUser.User_Info.GetItemParts( CItemInfo.e_Part.earring ) ,-1,-1,-1) + " +" + InsertComma( UnityEngine.Mathf.FloorToInt( pUser.User_Info.GetMainPlayer().m_EarringAdd ).ToString() ) );
				}
				else
				{
					
					ActiveUI		( "skill_info_earring" , false, true );
					EditUILabelText	( "txt_skill_info_fire_value", string.Empty );
				}
				
				if( pUser.User_Info.GetItemParts( CItemInfo.e_Part.necklace ) != null )
				{
					EditUISprite	( "skill_info_amulet"  , pUser.User_Info.GetItemParts( CItemInfo.e_Part.necklace ).Info.resName );
					ActiveUI		( "txt_skill_info_holy", false, true );
					EditUILabelText	( "txt_skill_info_holy_value"  , CalcItemPartStat(pUser.User_Info.GetItemParts( CItemInfo.e_Part.necklace ) ,-1,-1,-1) + " +" + InsertComma( UnityEngine.Mathf.FloorToInt( pUser.User_Info.GetMainPlayer().m_NecklaceAdd ).ToString() ) );
				}
				else
				{
					ActiveUI		( "skill_info_amulet"          , false, true );
					EditUILabelText	( "txt_skill_info_holy"        , "Empty" );
					EditUILabelText	( "txt_skill_info_holy_value"  , string.Empty );
				}
				
				if(  pUser.User_Info.GetItemParts( CItemInfo.e_Part.ring ) != null )
				{
					EditUISprite	( "skill_info_rings"  , pUser.User_Info.GetItemParts( CItemInfo.e_Part.ring ).Info.resName );
					ActiveUI		( "txt_skill_info_light", false, true );
					EditUILabelText	( "txt_skill_info_light_value"  , CalcItemPartStat(pUser.User_Info.GetItemParts( CItemInfo.e_Part.ring ) ,-1,-1,-1) +" +" + InsertComma( UnityEngine.Mathf.FloorToInt( pUser.User_Info.GetMainPlayer().m_RingAdd ).ToString() ) );
				}
				else
				{
					ActiveUI		( "skill_info_rings"  , false, true );
					EditUILabelText	( "txt_skill_info_light"        , "Empty" );
					EditUILabelText	( "txt_skill_info_light_value"  , string.Empty );
				}
			}
		}
		
		// ----------------------------------------------------------------------------------------------
		private void UpdateComment()
		{
			// The weekly login comment is chosen first and sets both login flags, so the plain
			// login comment is chosen only when the weekly flag is already true and the login flag
			// is not. Each choice resets fLastCommentTime.
			if( false == CSingleton<CGlobalUI>.Instance.bLoginWeekComment )
			{
				CSingleton<CGlobalUI>.Instance.fLastCommentTime	=	UnityEngine.Time.time;
				CSingleton<CGlobalUI>.Instance.bLoginWeekComment = true;
				CSingleton<CGlobalUI>.Instance.bLoginComment = true; // 로그인 2개 체크
				CEventControl pControl = (CEventControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_EVENT_CONTROL );
				pControl.SetSelectComment( pControl.CommentTypeToIndex(stCommentInfo.e_Type.loginWeek) );
			}
			else if( false == CSingleton<CGlobalUI>.Instance.bLoginComment )
			{
				CSingleton<CGlobalUI>.Instance.fLastCommentTime	=	UnityEngine.Time.time;
				CSingleton<CGlobalUI>.Instance.bLoginWeekComment = true;
				CSingleton<CGlobalUI>.Instance.bLoginComment = true; // 로그인 2개 체크
				CEventControl pControl = (CEventControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_EVENT_CONTROL );
				pControl.SetSelectComment( pControl.CommentTypeToIndex(stCommentInfo.e_Type.login) );
			}
			else
			{
				// After the login comments, the idle-time comments come first, then a rotation
				// comment when none is in progress and 30 seconds have passed since the last one:
				// a comment at 100 seconds allows the next from 130 seconds.
				UpdateCommentSleep();
				
				// comment
				CEventControl pControl = (CEventControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_EVENT_CONTROL );
				if( false == pControl.IsProgresComment()
				    &&
				    ( CSingleton<CGlobalUI>.Instance.fLastCommentTime + 30.0f ) <= UnityEngine.Time.time
				    )
				{
					CSingleton<CGlobalUI>.Instance.fLastCommentTime	=	UnityEngine.Time.time;
					pControl.SetSelectComment( pControl.CommentTypeToIndex(stCommentInfo.e_Type.rotation) );
				}				
			}

		}
		// ------------------------------------------------------------------------
		private void UpdateCommentSleep()
		{
			//	[1] = 180초 엎드림 _대사, 쉬고 있어요
			//	[2] = 300초 잠시 쉬고 있어요
			//	[3] = 600초 수면
			
			CEventControl pControl = (CEventControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_EVENT_CONTROL );
			// Windows are measured from the last touch: 180 to 300 seconds gives min3, 300 to 600
			// gives min5, and past 600 gives min10. Each comment is set only when the current
			// comment differs, so once per window: with a touch at 100, min3 comes at 280, min5 at
			// 400 and min10 after 700.
			float fInput = CSingleton<CInput>.Instance.GetLastTouchTime();
			
			if( ( fInput + 180 ) <= UnityEngine.Time.time  &&  UnityEngine.Time.time  <  ( fInput + 300 )  )
			{
				if( pControl.GetCommentInfo( pControl.eCommentIndex ).m_eCommentType != stCommentInfo.e_Type.min3 )
				{
					CSingleton<CGlobalUI>.Instance.fLastCommentTime	=	UnityEngine.Time.time;
					pControl.SetSelectComment( pControl.CommentTypeToIndex(stCommentInfo.e_Type.min3) );
				}
			}
			
			if( ( fInput + 300 ) <= UnityEngine.Time.time  &&  UnityEngine.Time.time  <  ( fInput + 600 )  )
			{
				if( pControl.GetCommentInfo( pControl.eCommentIndex ).m_eCommentType != stCommentInfo.e_Type.min5 )
				{
					CSingleton<CGlobalUI>.Instance.fLastCommentTime	=	UnityEngine.Time.time;
					pControl.SetSelectComment( pControl.CommentTypeToIndex(stCommentInfo.e_Type.min5) );
				}
			}
			
			if( ( fInput + 600 )  <  UnityEngine.Time.time )
			{
				if( pControl.GetCommentInfo( pControl.eCommentIndex ).m_eCommentType != stCommentInfo.e_Type.min10 )
				{
					CSingleton<CGlobalUI>.Instance.fLastCommentTime	=	UnityEngine.Time.time;
					pControl.SetSelectComment( pControl.CommentTypeToIndex(stCommentInfo.e_Type.min10) );
				}
			}
		}

		// ------------------------------------------------------------------------
		// EGG
		// ------------------------------------------------------------------------
		void EH_btn_touch_egg()
		{
			// level check
			CUnitControl	pUnit	=	(CUnitControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_UNIT_CONTROL );
			int				iLevel		=	pUnit.ExpToLevel(CSingleton<CClient>.Instance.GameUser.User_Info.Exp );

			// Below level 5, a notice popup with the suffix egg opens, and its OK button only
			// removes the popup.
			if( iLevel < 5 )
			{
				UnityEngine.GameObject obj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate( ResourceSwitcher.Load("Prefabs/UI/popup_egg_ok" ) );
				string unique = "egg";
				AddDynamicUI( obj.transform, "Anchor", unique );
								
				EditButtonLinkScript  ( "Btt_popup_set_ok" + unique, this, UIButtonMessage.Trigger.OnClick );
				EditButtonLinkFunction( "Btt_popup_set_ok" + unique, "RemovePopupUI", UIButtonMessage.Trigger.OnClick );
				
				AddPopupUI( obj.transform.name );
			}
			else
			{
				// 달걀 제거
				RemoveDynamicUI( "egg_touch(Clone)" );
				// From level 5, the egg UI and egg object are removed, and a popup whose OK calls
				// DisplayPetDragon opens. Both flags are set locally, and the server is told
				// through SendC_GS_FLAG_EGG.
				UnityEngine.GameObject objEgg = UnityEngine.GameObject.Find( "obj_Egg(Clone)" );
				if( objEgg != null )
				{
					RendererEnableUI( string.Empty, false, objEgg );
					UnityEngine.Object.Destroy( objEgg );
				}

				// popup
				CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk( CLocalization.Get( "script_pvp_stage_opened" ), null, "DisplayPetDragon", this );//! DisplayPetDragon - RemovePopupUI
				
				// 내부 변수 설정
				CSingleton<CClient>.Instance.GameUser.User_Info.bEggOpened = true;
				CSingleton<CClient>.Instance.GameUser.User_Info.EnablePVP = true;
				GameServer.CGameClient pGameClient = (GameServer.CGameClient)CSingleton<CNetClient>.Instance.GetClient( CNetClient.E_CLIENT.CLIENT_GAME );
				pGameClient.SendC_GS_FLAG_EGG();
			}
		}

		// leaderboard
		void EH_btn_ShowLeaderBoard()
		{
		}
		
		// 펫 맞추기
		void DisplayPetDragon()
		{
			// Closes the egg popup before building the pet, so the pet appears once the dialog is
			// gone.
			RemovePopupUI();
			MakeUserPet();
		}

		// ------------------------------------------------------------------------
		private void UpdateLobbyMotion()
		{
			// The visual control fills the state and time through ref. None leaves the current
			// animation alone; otherwise the sub-state time is applied before the state.
			if( 1 > m_lstUnit.Count )
			{
				return;
			}

			CVisualControl pVisual = (CVisualControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_VISUAL_CONTROL );
			CAnimatorController.e_State eState = CAnimatorController.e_State.None;
			float fTime = 0.0f;
			pVisual.UpdateLobbyMotion( ref eState, ref fTime );
			
			if ( CAnimatorController.e_State.None != eState  )
			{
				m_lstUnit[ 0 ].SetAnimSubState( fTime );
				m_lstUnit[ 0 ].SetAnimState( eState );
			}
		}
}
