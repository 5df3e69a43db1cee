/*
 * Tracks the client's top-level game state and an in-play event state machine: current, previous,
 * requested and delayed event states, plus the times attached to them. The setters are plain
 * stores, except game_state, which skips the tutorial when set to continue or practice.
 * ChangeEventState and ChangeEventStateDelay only record the request and its time; nothing in this
 * class copies changeState or delayedState into curState. InitGamePlayState returns everything to
 * PLAY and INIT, stamped with the current time.
 */
using UnityEngine;

public class CState
{
	public enum GAME_STATE
	{
		GAME_STATE_NONE = 0,
		GAME_STATE_PATCH = 1,
		GAME_STATE_INIT = 2,
		GAME_STATE_SERVER_SELECT = 3,
		GAME_STATE_LOGIN = 4,
		GAME_STATE_LOGIN_RETRY = 5,
		GAME_STATE_LOGIN_WAIT = 6,
		GAME_STATS_TITLE = 7,
		GAME_STATE_CREATE_PLAYER = 8,
		GAME_STATE_CONTINUE = 9,
		GAME_STATE_PRACTICE = 10,
		GAME_STATE_LOADING = 11,
		GAME_STATE_MAIN = 12,
		GAME_STATE_OPTION = 13,
		GAME_STATE_PLAY = 14,
		GAME_STATE_RESULT = 15,
		GAME_STATE_EXIT = 16,
		/// <summary>
		/// GAME_STATS_TEST has a value above GAME_STATE_MAX.
		/// </summary>
		GAME_STATE_MAX = 17,
		GAME_STATS_TEST = 18
	}

	public enum E_EVENT_STATES
	{
		ESTATE_NONE = 0,
		ESTATE_INIT = 1,
		ESTATE_INTRO = 2,
		ESTATE_PVP_INTRODUCE = 3,
		ESTATE_BOSS_APPEAR = 4,
		ESTATE_PLAYING = 5,
		ESTATE_RESULT = 6,
		ESTATE_END_GAME = 7,
		ESTATE_CONTINUE = 8,
		ESTATE_TOOL_MODE = 9
	}

	public enum E_PATCH_STATE
	{
		kakaoLogo = 0,
		companyLogo = 1,
		termsCheck = 2,
		versionCheck = 3,
		fileCheck = 4,
		kakao = 5,
		complete = 6,
		max = 7
	}

	public float delta;

	private GAME_STATE _game_state = GAME_STATE.GAME_STATE_PLAY;

	private E_EVENT_STATES _curState = E_EVENT_STATES.ESTATE_INIT;

	private E_EVENT_STATES _prevState = E_EVENT_STATES.ESTATE_INIT;

	private E_EVENT_STATES _changeState = E_EVENT_STATES.ESTATE_INIT;

	private E_EVENT_STATES _delayedState = E_EVENT_STATES.ESTATE_INIT;

	private float _changeStateTime = Time.time;

	private float _changeDramaStateTime = Time.time;

	private float _delayedChangeStateTime = Time.time;

	private float _time_check = Time.time;

	/// <summary>
	/// Both patch fields start at companyLogo, value 1, not at the first entry.
	/// </summary>
	public E_PATCH_STATE curPatchState = E_PATCH_STATE.companyLogo;

	public E_PATCH_STATE prePatchState = E_PATCH_STATE.companyLogo;

	public GAME_STATE game_state
	{
		get
		{
			return _game_state;
		}
		set
		{
			_game_state = value;
			// TutorialSkip(true) runs on every assignment of these two states, even when the state
			// was already set.
			if (_game_state == GAME_STATE.GAME_STATE_CONTINUE || _game_state == GAME_STATE.GAME_STATE_PRACTICE)
			{
				CEventControl cEventControl = (CEventControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL);
				cEventControl.TutorialSkip(true);
			}
		}
	}

	public E_EVENT_STATES curState
	{
		get
		{
			return _curState;
		}
		set
		{
			_curState = value;
		}
	}

	public E_EVENT_STATES prevState
	{
		get
		{
			return _prevState;
		}
		set
		{
			_prevState = value;
		}
	}

	public E_EVENT_STATES changeState
	{
		get
		{
			return _changeState;
		}
		set
		{
			_changeState = value;
		}
	}

	public E_EVENT_STATES delayedState
	{
		get
		{
			return _delayedState;
		}
		set
		{
			_delayedState = value;
		}
	}

	public float changeStateTime
	{
		get
		{
			return _changeStateTime;
		}
		set
		{
			_changeStateTime = value;
		}
	}

	public float changeDramaStateTime
	{
		get
		{
			return _changeDramaStateTime;
		}
		set
		{
			_changeDramaStateTime = value;
		}
	}

	public float delayedChangeStateTime
	{
		get
		{
			return _delayedChangeStateTime;
		}
		set
		{
			_delayedChangeStateTime = value;
		}
	}

	public float time_check
	{
		get
		{
			return _time_check;
		}
		set
		{
			_time_check = value;
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
		// Only branches on the state with no effect; PATCH, TITLE, PLAY and TEST have no case.
		switch (_game_state)
		{
		case GAME_STATE.GAME_STATE_NONE:
			break;
		case GAME_STATE.GAME_STATE_INIT:
			break;
		case GAME_STATE.GAME_STATE_SERVER_SELECT:
			break;
		case GAME_STATE.GAME_STATE_LOGIN:
			break;
		case GAME_STATE.GAME_STATE_LOGIN_RETRY:
			break;
		case GAME_STATE.GAME_STATE_LOGIN_WAIT:
			break;
		case GAME_STATE.GAME_STATE_CREATE_PLAYER:
			break;
		case GAME_STATE.GAME_STATE_CONTINUE:
			break;
		case GAME_STATE.GAME_STATE_PRACTICE:
			break;
		case GAME_STATE.GAME_STATE_LOADING:
			break;
		case GAME_STATE.GAME_STATE_MAIN:
			break;
		case GAME_STATE.GAME_STATE_OPTION:
			break;
		case GAME_STATE.GAME_STATE_RESULT:
			break;
		case GAME_STATE.GAME_STATE_EXIT:
			break;
		case GAME_STATE.GAME_STATE_MAX:
			break;
		}
	}

	public void InitGamePlayState()
	{
		// Writes the field directly, so the game_state setter's tutorial check is not run.
		_game_state = GAME_STATE.GAME_STATE_PLAY;
		_curState = E_EVENT_STATES.ESTATE_INIT;
		_prevState = E_EVENT_STATES.ESTATE_INIT;
		_changeState = E_EVENT_STATES.ESTATE_INIT;
		_delayedState = E_EVENT_STATES.ESTATE_INIT;
		_changeStateTime = Time.time;
		_changeDramaStateTime = Time.time;
		_delayedChangeStateTime = Time.time;
		_time_check = Time.time;
	}

	public void ChangeEventStateDelay(E_EVENT_STATES change_state, float fDelayTime)
	{
		_delayedState = change_state;
		// Stores an absolute due time: a delay of 2 at Time.time 10 gives 12.
		_delayedChangeStateTime = fDelayTime + Time.time;
	}

	public void ChangeEventState(E_EVENT_STATES change_state)
	{
		CDefine.DebugLog(" ============================= ChangeEventState : " + change_state);
		_changeState = change_state;
		// curState is read through CSingleton<CState>.Instance, so the singleton's current state
		// becomes this object's previous state; curState itself is unchanged.
		_prevState = CSingleton<CState>.Instance.curState;
	}

	public void AddEventStateChangeTime(float addTime)
	{
		AddEventStateChangeTime(addTime, false);
	}

	public void AddEventStateChangeTime(float addTime, bool isCurState)
	{
		// With isCurState the time is first rebased to now. A stored 10 at Time.time 15 with
		// addTime 3 gives 18; without the flag it gives 13.
		if (isCurState)
		{
			_changeStateTime = Time.time;
		}
		_changeStateTime += addTime;
	}

	public void AddEventStateDramaTime(float addTime)
	{
		AddEventStateDramaTime(addTime, false);
	}

	public void AddEventStateDramaTime(float addTime, bool isCurState)
	{
		// Same rebasing rule as AddEventStateChangeTime, applied to the drama time.
		if (isCurState)
		{
			_changeDramaStateTime = Time.time;
		}
		_changeDramaStateTime += addTime;
	}

	/// <summary>
	/// Time at which the patch screen may show the UI of its next patch state.
	/// </summary>
	public float fPatch_ShowUI_time = 0f;
}
