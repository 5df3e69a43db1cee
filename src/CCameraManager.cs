using UnityEngine;

/// <summary>
/// Runs the play camera: the orbit camera around the user unit (mGamecam), its replay of the
/// finishing shot, screen shakes, the aim target under the aim point and the world-to-UI
/// conversion of positions.
/// </summary>
public class CCameraManager : CManager
{
	public enum E_CAMERA
	{
		CAMERA_MAIN,
	}

	/// <summary>
	/// normal keeps the wide camera; attack blends the orbit camera to the over-shoulder view.
	/// </summary>
	public enum e_PlayingCameraView
	{
		normal = 0,
		attack,
	}

	/// <summary>
	/// A boss's entrance: nIs is not 0 when the boss has one, fPlayTime is its length.
	/// </summary>
	public struct stBossApper
	{
		public int nIs;
		public float fPlayTime;
	}

	private enum e_Shake
	{
		none,
		leftRight,
		upDown,
	}

	// Half the UI height in UI units; the UI is laid out for a 480 high screen.
	private const float UI_HALF_HEIGHT = 240f;

	private const string MAIN_CAMERA_NAME = "Main Camera";

	// How far along the aim a shot that meets no unit is aimed.
	private const float AIM_DISTANCE = 100f;

	private Camera m_cMainCamera;

	private CUnit m_cAimTarget;

	private e_Shake m_eShake = e_Shake.none;

	private float m_fShakeRange = 0.05f;

	private float m_fShakeRate = 30f;

	private float m_fShakeTime;

	private float m_fShakeElapsed;

	public CSoldierCamera mGamecam;                 // the orbit camera around the user unit

	public CAnimatorCam m_AnimatorCam;              // the main camera's animator

	public e_PlayingCameraView m_ePCView = e_PlayingCameraView.normal;

	public float m_fStateTime;

	/// <summary>
	/// Blend of the orbit camera between the wide view (0) and the over-shoulder view (1).
	/// </summary>
	public float fLerpValue;

	/// <summary>
	/// Seconds the user has held the aim, capped by the animator at the full-aim time.
	/// </summary>
	public float fAimTime;

	public CCameraManager(CManager.EManagerID _eManagerID, float _fUpdateTerm)
		: base(_eManagerID, _fUpdateTerm)
	{
	}

	public override void OnDestroy()
	{
		mGamecam = null;
		m_AnimatorCam = null;
		m_cMainCamera = null;
		m_cAimTarget = null;
	}

	public override void LoadFromFile()
	{
		// Loads nothing but must still report, or the game never leaves loading.
		CGameMain cgameMain = (CGameMain)Manager(CManager.EManagerID.MI_GAME_MAIN);
		cgameMain.AddManagerLoadComplete();
	}

	public override void Init()
	{
		mGamecam = new CSoldierCamera();
		m_ePCView = e_PlayingCameraView.normal;
		m_fStateTime = 0f;
		fLerpValue = 0f;
		fAimTime = 0f;
		m_eShake = e_Shake.none;
		m_fShakeTime = 0f;
	}

	public override void Update()
	{
	}

	/// <summary>
	/// Places the camera after the units have moved: the finishing-shot replay while it runs,
	/// the orbit camera otherwise, then adds the shake on top.
	/// </summary>
	public override void LateUpdate()
	{
		if (mGamecam == null)
		{
			return;
		}

		CReplayManager cReplayManager = (CReplayManager)Manager(CManager.EManagerID.MI_REPLAY_MANAGER);
		if (cReplayManager != null && cReplayManager.m_eReplayState == E_REPLAY_STATES.REPLAY_FINALSHOOT)
		{
			mGamecam.Replay();
		}
		else
		{
			mGamecam.LateUpdate();
		}

		UpdateShake();
	}

	public Camera GetCamera(E_CAMERA eCamera)
	{
		if (m_cMainCamera == null)
		{
			GameObject oMainCamera = GameObject.Find(MAIN_CAMERA_NAME);
			if (oMainCamera != null)
			{
				m_cMainCamera = oMainCamera.GetComponent<Camera>();
			}
		}
		return m_cMainCamera;
	}

	/// <summary>
	/// World position to the UI's local position: the screen centre is 0, one UI unit is one
	/// pixel of a 480 high screen, and z keeps the distance from the camera.
	/// </summary>
	public void Convert3Dto2D(Vector3 v3World, ref Vector3 v3UI)
	{
		Camera camera = GetCamera(E_CAMERA.CAMERA_MAIN);
		if (camera == null)
		{
			return;
		}

		Vector3 v3Screen = camera.WorldToScreenPoint(v3World);
		float fScale = UI_HALF_HEIGHT * 2f / Screen.height;

		v3UI.x = (v3Screen.x - Screen.width * 0.5f) * fScale;
		v3UI.y = (v3Screen.y - Screen.height * 0.5f) * fScale;
		v3UI.z = v3Screen.z;
	}

	/// <summary>
	/// fRange is the shake's swing in world units, fRate its swings per second.
	/// </summary>
	public void SetShakeOption(float fRange, float fRate)
	{
		m_fShakeRange = fRange;
		m_fShakeRate = fRate;
	}

	public void StartLeftRightShake(float fTime)
	{
		StartShake(e_Shake.leftRight, fTime);
	}

	public void StartUpDownShake(float fTime)
	{
		StartShake(e_Shake.upDown, fTime);
	}

	private void StartShake(e_Shake eShake, float fTime)
	{
		m_eShake = eShake;
		m_fShakeTime = fTime;
		m_fShakeElapsed = 0f;
	}

	private void UpdateShake()
	{
		if (m_eShake == e_Shake.none)
		{
			return;
		}

		Camera camera = GetCamera(E_CAMERA.CAMERA_MAIN);
		if (camera == null || m_fShakeTime <= m_fShakeElapsed)
		{
			m_eShake = e_Shake.none;
			return;
		}

		m_fShakeElapsed += Time.deltaTime;

		// The swing fades out over the shake time.
		float fFade = 1f - m_fShakeElapsed / m_fShakeTime;
		if (fFade < 0f)
		{
			fFade = 0f;
		}
		float fOffset = Mathf.Sin(m_fShakeElapsed * m_fShakeRate * 2f * Mathf.PI) * m_fShakeRange * fFade;

		Vector3 v3Axis = (m_eShake == e_Shake.leftRight) ? camera.transform.right : camera.transform.up;
		camera.transform.position += v3Axis * fOffset;
	}

	/// <summary>
	/// The attackable unit under the aim point (the screen centre). The current target is kept
	/// while the aim point stays on it; otherwise the unit nearest the aim point is taken. Units
	/// behind the camera are skipped. Returns null when the aim point is on no unit.
	/// The user's shot goes where the ray through the aim point first meets an attackable unit's
	/// body or weak point, led by the unit's speed (CUnitManager.HitTest), or else to the point at
	/// AIM_DISTANCE along it; that point is kept in the user unit's v3PlayersVec.
	/// </summary>
	public CUnit UpdateAimTarget()
	{
		CUnitManager cUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		Camera camera = GetCamera(E_CAMERA.CAMERA_MAIN);
		if (cUnitManager == null || camera == null)
		{
			m_cAimTarget = null;
			return null;
		}

		CUnit myUnit = cUnitManager.GetUserUnit();

		if (myUnit != null)
		{
			Ray ray = camera.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f));
			float fDistance = AIM_DISTANCE;
			cUnitManager.HitTest(myUnit, ray, ref fDistance, true);
			myUnit.v3PlayersVec = ray.origin + ray.direction * fDistance;
		}

		if (m_cAimTarget != null && AimDistanceSq(cUnitManager, camera, myUnit, m_cAimTarget) >= 0f)
		{
			return m_cAimTarget;
		}

		m_cAimTarget = null;
		float fDistMin = 0f;

		foreach (CUnit unit in cUnitManager.UserList)
		{
			float fDist = AimDistanceSq(cUnitManager, camera, myUnit, unit);
			if (fDist < 0f)
			{
				continue;
			}

			if (m_cAimTarget == null || fDist < fDistMin)
			{
				m_cAimTarget = unit;
				fDistMin = fDist;
			}
		}

		return m_cAimTarget;
	}

	/// <summary>
	/// Squared screen distance of the unit from the aim point, or -1 when the unit cannot be
	/// attacked, is behind the camera or does not cover the aim point.
	/// </summary>
	private float AimDistanceSq(CUnitManager cUnitManager, Camera camera, CUnit myUnit, CUnit unit)
	{
		if (cUnitManager.AttackAble(myUnit, unit, true) == false)
		{
			return -1f;
		}

		if (Vector3.Dot(camera.transform.forward, unit.v3OffsetOrgBoundCenter - camera.transform.position) <= 0f)
		{
			return -1f;
		}

		Vector2 v2ScreenPos = Vector2.zero;
		float fRange = 0f;
		if (unit.GetScreenPos(ref v2ScreenPos, ref fRange) == false)
		{
			return -1f;
		}

		float fDist = v2ScreenPos.sqrMagnitude;
		if (fRange <= fDist)
		{
			return -1f;
		}

		return fDist;
	}

	public void ResetAimTarget()
	{
		m_cAimTarget = null;
	}

	/// <summary>
	/// No table of the game holds boss entrances, so every boss comes in without one.
	/// </summary>
	public stBossApper GetBossAppear(int nCardID)
	{
		return new stBossApper();
	}

	/// <summary>
	/// Starts a boss's entrance: the camera leaves the attack view and its state time restarts.
	/// </summary>
	public void SelectBossApeear(int nCardID, int nInstanceID)
	{
		m_ePCView = e_PlayingCameraView.normal;
		m_fStateTime = 0f;
	}
}
