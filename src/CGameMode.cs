using UnityEngine;

public class CGameMode
{
	// 전투 시간
	public const float NORMAL_ATTACK_TIME = 5f;		// 일반 게임 전용: 5분
	public const float CO_PVP_DEFENSE_TIME = 2.5f;		// 2.5분
	public const float CO_PVP_ATTACK_TIME = 3f;		// 3분
	public const float DUMMY_BONUS_GAUGE_CALL_TIME = 0.3f;
	public const float RESPONSE_WAIT_TIME = 12f;
	public const int MAX_TURN_COUNT = 8;

	// attack or defense
	public int m_nCampPosition;
	public long m_lRoomID;
	public long m_lTargetUserID;
	public bool m_bIsStarted;
	public bool m_bIsPaused;
	public bool m_bIsGameOver;
	public bool m_bIsResultSent;
	public bool m_bIsRetry;

	// Local 여부
	private bool m_IsLocalGame;

	// Bot Game 여부
	private bool m_IsBotGame;

	// map type
	private byte m_eMapType;
	private stMapInfo.e_Type m_eMapType2;

	// Network 여부
	private bool m_IsNetworkMode;

	// turn
	public enum e_TurnType
	{
		ready_defense,
		sync_defense,
		begin_defense,
		defense,
		ready_attack,
		sync_attack,
		begin_attack,
		attack,
		count
	}
	public e_TurnType m_eCurrTurn = e_TurnType.ready_defense;

	public int m_nTurnCount;
	public int m_nStageID = 10001;
	public byte m_byDifficulty = 1;

	public CGameMode()
	{
	}

	public void OnDestroy()
	{
	}

	public void Init()
	{

	}

	/// <summary>
	/// Resets per-match flags and difficulty but leaves map type, network, turn and room fields
	/// untouched.
	/// </summary>
	public void ClearMode()
	{
		m_bIsStarted = false;
		m_bIsPaused = false;
		m_bIsResultSent = false;
		m_bIsGameOver = false;
		m_bIsRetry = false;
		m_bWin = false;
		m_bLose = false;
		m_bTimeClear = false;

		m_byDifficulty = 1;
	}

	/// <summary>
	/// 로컬 게임이냐?
	/// </summary>
	public bool IsLocalGame
	{
		get { return m_IsLocalGame; }
	}

	/// <summary>
	/// 봇끼리 게임인가?
	/// </summary>
	/// <returns></returns>
	public bool GetBotGame()
	{
		return m_IsBotGame;
    }

	/// <summary>
	/// game 모드 초기 설정
	/// </summary>
	public void SetMapType( stMapInfo.e_Type eMapType, byte eMapType2, bool IsBotGame )
	{
		// The enum argument is stored in m_eMapType2 and the byte in m_eMapType; the parameter
		// names cross over, so keep this pairing when editing.
		m_eMapType2 = eMapType;

		m_eMapType = eMapType2;

		m_IsBotGame = IsBotGame;

		// Only the map category picks network and local flags; other types keep whatever values an
		// earlier call left.
		switch( m_eMapType2 )
		{
			// res : game network 여부 설정
			case stMapInfo.e_Type.normal:
			case stMapInfo.e_Type.survival:
				this.m_IsNetworkMode = false;
				this.m_IsLocalGame = false;
				break;
			case stMapInfo.e_Type.pvp:
			case stMapInfo.e_Type.pve_normal:
			case stMapInfo.e_Type.pve_gauge:
            case stMapInfo.e_Type.pve_cooltime:
				{
					if( m_IsBotGame )
					{
						// A bot game counts as local when the client counts no other battle
						// users.
						this.m_IsLocalGame = CSingleton<CClient>.Instance.BattleUserCount <= 0;
						this.m_IsNetworkMode = false;
					}
					else
					{
						this.m_IsLocalGame = false;
						// In a non-bot pvp or pve game the byte map type decides network play: 2
						// or above turns it on, so 0 or 1 stays offline.
						this.m_IsNetworkMode = (2 <= m_eMapType);
					}

					break;
				}
		}
	}


	/// <summary>
	/// Game의 공격정보를 받는다.
	/// </summary>
	/// <returns></returns>
	public stMapInfo.e_Type GetMapType()
	{
		return m_eMapType2;
	}
    public bool IsMultiRaidGame()
    {
		// A multi-raid game needs network mode plus one of the three pve types, so pvp never
		// counts as a raid.
		if (m_IsNetworkMode == true && (m_eMapType2 == stMapInfo.e_Type.pve_normal || m_eMapType2 == stMapInfo.e_Type.pve_gauge || m_eMapType2 == stMapInfo.e_Type.pve_cooltime))
		{
			return true;
		}
		return false;
	}

	// multiplayer 여부
	public bool NeedPVPNetWork()
	{
		return m_IsNetworkMode;
	}

	// The map the mission selection shows next after a result (0 for none).
	public int m_iMapInfoSelect;

	/// <summary>
	/// Set when the local player dies in a multi-player game.
	/// </summary>
	public bool m_bMultiPlayGameOver;

	/// <summary>
	/// Set when another player dies outside raids; the game-over check follows.
	/// </summary>
	public bool m_bGameOverCheck;

	public bool isReplay;	// the game being played is a replay

	// Win and loss flags: the first outcome set by the map script or the final shot sticks.
	public bool m_bWin;
	public bool m_bLose;

	// A time condition of the map script has run out.
	public bool m_bTimeClear;

	// Watching another user's match; the replay camera then follows the other user's unit.
	public bool IsObserver;

	// A PvP tutorial match: the in-game HUD runs the dodge and shoot guides.
	public bool m_bIsTutorial;
	/// <summary>
	/// True when a bot match keeps the defending turn first; false lets it pick the first turn at
	/// random.
	/// </summary>
	public bool m_bFixedTurn;
}
