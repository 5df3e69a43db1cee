/*
 * Tracks touch and mouse input in one record per e_Touch slot; its owner must call Update every
 * frame. Pressed states of the on-screen buttons are read from the NGUI control item only while
 * the current UI is the level. A touch that begins is bound by finger id to the first button slot
 * whose button became pressed this frame, and otherwise to the screen slot. Moved and ended
 * touches find their slot by finger id. IsFixedUIButton then latches each button's pressed state,
 * so a button that is already held is not claimed again. On editor and Windows platforms, mouse
 * button 0 drives the screen slot. The query members combine the screen and attack slots.
 */
using UnityEngine;
using System.Collections.Generic;

public class CInput
{
	public class cTouch
	{
		public	e_Touch e_Touch;
		/// <summary>
		/// Holds the finger id bound to this slot, or -1 when the slot is free; GetTouch(int)
		/// matches on this value.
		/// </summary>
		public	int		Index = -1;
		
		public	bool	Begin;
		public	bool	bMove;
		
		public	Vector2	Start_Position;
		public	Vector2	Prev_Position;
		public	Vector2	Current_Position;
		/// <summary>
		/// Per-frame movement; it is reset to zero when the touch is stationary, ended or
		/// cancelled.
		/// </summary>
		public	Vector2	Moving_Position;
		
		public	float	Begin_Time;
		public	float	Last_Time;

		/// <summary>
		/// Holds the button's pressed state from the previous update, latched at the end of
		/// UpdateTouchInput.
		/// </summary>
		public	bool	IsFixedUIButton;
		public	bool	IsUIButtonPressed;
	}

	public enum e_Touch
	{
		move = 0,
		attack,
		roll,
		skill,
		skill2,
		skill3,
		screen,
		/// <summary>
		/// Used as the slot count; it is not a key in m_dicTouch.
		/// </summary>
		max,
	};

	public enum e_InputType
	{
		move = 0,
		aim,
		snap,
		shot,
	};


	/// <summary>
	/// Set only in the update in which a touch or click begins, and cleared at the start of every
	/// update.
	/// </summary>
	bool m_bTouch = false;
	bool m_bEnableInput = true;
	bool m_bEnableMove = true;
	bool m_bEnableAttack = true;
	bool m_bEnableSkill = true;
	bool m_bEnableAim = true;
	bool m_bAutoAimInput = true;

	cTouch		m_TempCTouch;

	Dictionary< e_Touch, cTouch > m_dicTouch = new Dictionary< e_Touch, cTouch >();

	Vector3 m_vLastMousePosition = Vector3.zero;

	public CInput()
	{
		// Creates one record for every slot from move to screen, so GetTouch(e_Touch) finds each
		// real slot.
		for (int i = 0; i < (int)e_Touch.max; i++)
		{
			cTouch cTouch = new cTouch();
			cTouch.e_Touch	= (e_Touch)((int)e_Touch.move + i);
			cTouch.Index	= -1;

			m_dicTouch.Add((e_Touch)((int)e_Touch.move + i), cTouch);
		}
	}
	
	void Start()
	{
	}
	
	public void Update()
	{
		UpdateTouchInput();
	}

	// 터치 입력
	void UpdateTouchInput()
	{
		m_bTouch = false;

		CFileControl fc = ( CFileControl )CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
		
		// Outside the level UI these flags keep their last values.
		if (fc != null && fc.m_clsNGUIControlItem != null && fc.m_clsNGUIControlItem.m_strCurUI == CDefine.gLevelName)
		{
			GetTouch(e_Touch.move).IsUIButtonPressed = fc.m_clsNGUIControlItem.GetUIButtonPressed("Joystick_move");
			GetTouch(e_Touch.attack).IsUIButtonPressed = fc.m_clsNGUIControlItem.GetUIButtonPressed("Joystick_attack0");
			GetTouch(e_Touch.roll).IsUIButtonPressed = fc.m_clsNGUIControlItem.GetUIButtonPressed("btt_attack1_set");
			GetTouch(e_Touch.skill).IsUIButtonPressed = fc.m_clsNGUIControlItem.GetUIButtonPressed("btt_skill_set0");
			GetTouch(e_Touch.skill2).IsUIButtonPressed = fc.m_clsNGUIControlItem.GetUIButtonPressed("btt_skill_set1");
			GetTouch(e_Touch.skill3).IsUIButtonPressed = fc.m_clsNGUIControlItem.GetUIButtonPressed("btt_skill_set2");
		}
		
		// 터치
		for (int i = 0; i < Input.touchCount; ++i)
		{
			Touch t = Input.GetTouch(i);
			
			switch (t.phase)
			{
			case TouchPhase.Began:		// 시작
				m_bTouch = true;

				bool bIsOtherUI = true;
				
				// Only the button slots take part, screen is excluded. Example: move is held from
				// an earlier frame (IsFixedUIButton true) and attack becomes pressed, so the new
				// finger goes to attack; break makes sure one finger claims one slot.
				for( int j = 0; j < (int)e_Touch.screen; j++ )
				{
					m_TempCTouch = GetTouch((e_Touch)((int)e_Touch.move  + j));
					
					if (m_TempCTouch != null && !m_TempCTouch.IsFixedUIButton && m_TempCTouch.IsUIButtonPressed)
					{
						m_TempCTouch.Begin				= true;
						m_TempCTouch.Index				= t.fingerId;
						m_TempCTouch.Prev_Position		=
						m_TempCTouch.Current_Position	=
						m_TempCTouch.Start_Position		= t.position;
						m_TempCTouch.Moving_Position	= Vector2.zero;
						m_TempCTouch.Begin_Time			= Time.time;

						bIsOtherUI = false;
						break;
					}
				}
				
				if (bIsOtherUI)
				{
					m_TempCTouch = GetTouch(e_Touch.screen);
					
					if (m_TempCTouch != null)
					{
						m_TempCTouch.Begin				= true;
						m_TempCTouch.Index				= t.fingerId;
						m_TempCTouch.Prev_Position		=
						m_TempCTouch.Current_Position	=
						m_TempCTouch.Start_Position		= t.position;
						m_TempCTouch.Moving_Position	= Vector2.zero;
						m_TempCTouch.Begin_Time			= Time.time;
					}
				}

				break;
			case TouchPhase.Moved:		// 이동 중
				// A finger that belongs to no slot returns null and is ignored.
				m_TempCTouch = GetTouch(t.fingerId);
				
				if (m_TempCTouch != null)
				{
					m_TempCTouch.Prev_Position		= m_TempCTouch.Current_Position;
					m_TempCTouch.Current_Position	= t.position;
					m_TempCTouch.Moving_Position	= m_TempCTouch.Current_Position - m_TempCTouch.Prev_Position;
					
					// The finger must travel more than 14 pixels from its start: from (100,100) to
					// (110,110) is about 14.14, so bMove is set and stays set until the touch
					// ends.
					if (14.0f < Vector2.Distance(m_TempCTouch.Start_Position, m_TempCTouch.Current_Position))
					{
						m_TempCTouch.bMove = true;
					}
				}
				break;
			case TouchPhase.Ended:		// 터치 끝
			case TouchPhase.Canceled:	// 터치 취소
				m_TempCTouch = GetTouch(t.fingerId);
				
				if (m_TempCTouch != null)
				{
					m_TempCTouch.Begin				= false;
					m_TempCTouch.bMove				= false;
					m_TempCTouch.Index				= -1;
					m_TempCTouch.Begin_Time			= 0.0f;
					m_TempCTouch.Last_Time			= Time.time;
					m_TempCTouch.Moving_Position	= Vector2.zero;
				}
				break;
			case TouchPhase.Stationary:	// 제자리
				m_TempCTouch = GetTouch(t.fingerId);
				if (m_TempCTouch != null)
				{
					m_TempCTouch.Moving_Position	= Vector2.zero;
				}
				break;
			}
		}

		// Latching after the touch loop lets a button pressed this frame still be claimed above,
		// because its fixed flag was still false.
		if (fc != null && fc.m_clsNGUIControlItem != null && fc.m_clsNGUIControlItem.m_strCurUI == CDefine.gLevelName)
		{
			GetTouch(e_Touch.move).IsFixedUIButton = GetTouch(e_Touch.move).IsUIButtonPressed;
			GetTouch(e_Touch.attack).IsFixedUIButton = GetTouch(e_Touch.attack).IsUIButtonPressed;
			GetTouch(e_Touch.roll).IsFixedUIButton = GetTouch(e_Touch.roll).IsUIButtonPressed;
			GetTouch(e_Touch.skill).IsFixedUIButton = GetTouch(e_Touch.skill).IsUIButtonPressed;
			GetTouch(e_Touch.skill2).IsFixedUIButton = GetTouch(e_Touch.skill2).IsUIButtonPressed;
			GetTouch(e_Touch.skill3).IsFixedUIButton = GetTouch(e_Touch.skill3).IsUIButtonPressed;
		}
		
		// 마우스
		switch( Application.platform )
		{
		case RuntimePlatform.OSXEditor :
		case RuntimePlatform.WindowsPlayer :
		case RuntimePlatform.WindowsWebPlayer :
		case RuntimePlatform.WindowsEditor :
			// 터치
			if (Input.GetMouseButtonDown(0))
			{
				bool bCheck = false;
				
				// Attack is not checked here, so a click while only attack is pressed still starts
				// the screen slot.
				if (!GetTouch(e_Touch.move).IsUIButtonPressed &&
					!GetTouch(e_Touch.roll).IsUIButtonPressed &&
					!GetTouch(e_Touch.skill).IsUIButtonPressed &&
					!GetTouch(e_Touch.skill2).IsUIButtonPressed &&
					!GetTouch(e_Touch.skill3).IsUIButtonPressed)
				{
					bCheck = true;
				}

				if (bCheck)
				{
					m_bTouch = true;

					m_TempCTouch = GetTouch(e_Touch.screen);

					if (m_TempCTouch != null)
					{
						m_TempCTouch.Begin				= true;
						m_TempCTouch.Prev_Position		=
						m_TempCTouch.Current_Position	=
						m_TempCTouch.Start_Position		= Input.mousePosition;
						m_vLastMousePosition			= Input.mousePosition;
						m_TempCTouch.Moving_Position	= Vector2.zero;
						m_TempCTouch.Begin_Time			= Time.time;
					}
				}
			}
			if (Input.GetMouseButtonUp(0))
			{
				m_bTouch = false;
				
				m_TempCTouch = GetTouch(e_Touch.screen);
				
				if (m_TempCTouch != null)
				{
					m_TempCTouch.Begin				= false;
					m_TempCTouch.bMove				= false;
					m_TempCTouch.Index				= -1;
					m_TempCTouch.Begin_Time			= 0.0f;
					m_TempCTouch.Last_Time			= Time.time;
					m_TempCTouch.Moving_Position	= Vector2.zero;
				}
			}

			m_TempCTouch = GetTouch(e_Touch.screen);

			// While the button is held, the screen slot follows the mouse; any change in position
			// sets bMove, with no 14 pixel threshold.
			if (m_TempCTouch != null && m_TempCTouch.Begin)
			{
				m_TempCTouch.Prev_Position		= m_TempCTouch.Current_Position;
				m_TempCTouch.Current_Position	= Input.mousePosition;
				m_TempCTouch.Moving_Position	= m_TempCTouch.Current_Position - m_TempCTouch.Prev_Position;
				
				if (m_vLastMousePosition != Input.mousePosition)
				{
					m_TempCTouch.bMove = true;
				}
				
				m_vLastMousePosition = Input.mousePosition;
			}

			break;
		}
	}

	public Vector2 DeltaPosition()
	{
		// The two slot deltas are summed: screen (3,0) plus attack (0,2) gives (3,2).
		return GetTouch(e_Touch.screen).Moving_Position + GetTouch(e_Touch.attack).Moving_Position;
	}

	public Vector2 GetStartPosition()
	{
		return GetTouch(e_Touch.screen).Start_Position;
	}
	
	public bool IsCanScreen()
	{
		if (GetTouch(e_Touch.screen).bMove)
		{
			return true;
		}
		if (GetTouch(e_Touch.attack).bMove)
		{
			return true;
		}
		return false;
	}

	public bool IsTouch
	{
		get
		{
			// A or S pressed this frame also counts; the setter's value lasts only until the next
			// Update clears m_bTouch.
			if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.S) || m_bTouch)
			{
				return true;
			}
			return false;
		}
		set { m_bTouch = value; }
	}
	
	/// <summary>
	/// True while a touch on the screen or on the attack stick is held.
	/// </summary>
	public bool IsPressed
	{
		get { return GetTouch(e_Touch.screen).Begin || GetTouch(e_Touch.attack).Begin; }
	}

	public bool IsGamePlayTouch
	{
		get
		{
			CEventControl ec = ( CEventControl )CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_EVENT_CONTROL );
			
			// Like IsTouch, but it reports false while an event is in progress.
			if (!ec.IsProgresEvent())
			{
				if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.S) || m_bTouch)
				{
					return true;
				}
			}
			return false;
		}
		set { m_bTouch = value; }
	}

	public float GetLastTouchTime()
	{
		return GetTouch(e_Touch.screen).Last_Time;
	}

	public cTouch GetTouch(int index)
	{
		// A linear search over the slots; -1 matches a slot with no finger bound.
		foreach (e_Touch e in m_dicTouch.Keys)
		{
			if (m_dicTouch[e].Index == index)
			{
				return m_dicTouch[e];
			}
		}

		return null;
	}

	public cTouch GetTouch(e_Touch etch)
	{
		// The dictionary indexer throws for a key it does not hold, such as max.
		return m_dicTouch[etch];
	}


	public bool EnableInput
	{
		get { return m_bEnableInput; }
		set { m_bEnableInput = value; }
	}

	public bool EnableMove
	{
		get { return m_bEnableMove; }
		set { m_bEnableMove = value; }
	}

	public bool EnableAttack
	{
		get { return m_bEnableAttack; }
		set { m_bEnableAttack = value; }
	}

	public bool EnableSkill
	{
		get { return m_bEnableSkill; }
		set { m_bEnableSkill = value; }
	}

	/// <summary>
	/// Aiming input; the map script's ActiveInput action switches it (CInput.e_InputType.aim).
	/// </summary>
	public bool EnableAim
	{
		get { return m_bEnableAim; }
		set { m_bEnableAim = value; }
	}

	/// <summary>
	/// Whether the camera snaps onto a target near the aim; the map script's ActiveInput action
	/// switches it (CInput.e_InputType.snap).
	/// </summary>
	public bool IsAutoAimInput
	{
		get { return m_bAutoAimInput; }
		set { m_bAutoAimInput = value; }
	}

	/// <summary>
	/// Stick controls of a stage that uses them; CGamePlay turns them on with the stick UI.
	/// </summary>
	public bool IsActiveJSInputX { get; set; }
	public bool IsActiveJSInputY { get; set; }
	public bool IsActiveKeyInputY { get; set; }
	public bool IsActiveSkillStickInput { get; set; }

	/// <summary>
	/// A back request that does not come from the keyboard; screens read it together with
	/// KeyCode.Escape.
	/// </summary>
	public bool m_bEscape;
	/// <summary>
	/// True in the frame a press on a button is released; lobby help popups close on it as on
	/// the Back key.
	/// </summary>
	public bool IsPopupButton
	{
		get { return Input.GetMouseButtonUp(0); }
	}
}
