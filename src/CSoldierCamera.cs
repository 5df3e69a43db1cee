/*
 * Drives a third-person camera that orbits a pivot above the player's unit. Yaw and pitch live in
 * _currentYaw and _currentPitch and are applied to the detached _mouseLook transform.
 * RestoreCamera then places _mainCamera at the pivot plus a normalized offset along that
 * transform's axes, scaled by _cameraDistance. Each LateUpdate runs lock-on targeting and places
 * the camera. It then updates the angles from a scripted reset, auto-aim or a drag, in that
 * priority, and finally recomputes and reapplies the placement. Start must run first to bind the
 * user unit, and pvp maps widen the yaw range and change the distance and field of view.
 * StartReplay and Replay move the camera directly on a separate path.
 */
using UnityEngine;

public class CSoldierCamera
{
	protected const float cameraYawSensitivity = 1.5f;

	protected const float cameraPitchSensitivity = 1.4f;

	protected const float cameraPitchOffset = -0.4f;

	protected const float youtubeDefaultCamDistance = 7.5f;

	protected const float youtubeShoulderCamDistance = 2.7f;

	protected const float aimModeMoveTime = 1.3f;

	protected const float nearClipPlaneDistance = 2f;

	protected const float farClipPlaneDistance = 3.5f;

	protected const float defaultFOV = 35f;

	protected const float aimModeFOV = 30f;

	protected const float shootModeFOV = 40f;

	protected const float maxMouseYAngle = 210f;

	protected const float cameraRecoilControlMax = 9f;

	protected const float cameraRecoilControlTime = 30f;

	protected const float cameraRecoilSpeedMax = 210f;

	protected const float mouseScreenPixelMax = 400f;

	protected const float autoAimSpeed = 400f;

	protected const float autoAimFirstSpeed = 320f;

	protected const float recoilCameraShootingTime = 0.8f;

	protected const float recoilCameraDecreaseTime = 1.4f;

	protected const float recoilCameraPitchAmount = 1.8f;

	protected const float lockTargetDistance = 6.5f;

	protected const float lockTargetSpeed = 20f;

	protected const float lockTargetLerpValue = 10f;

	protected const float equipmentSwayAmount = 0.04f;

	protected const float equipmentSwaySpeed = 4f;

	protected const float minAngleTargetLock = -60f;

	protected const float maxAngleTargetLock = 60f;

	protected const float minAngleNearLock = -90f;

	protected const float maxAngleNearLock = 90f;

	protected const float minAngleNormal = -45f;

	protected const float maxAngleNormal = 45f;

	/// <summary>
	/// In _aimMode and _viewMode, x is the forward weight and z the right weight of the camera
	/// offset; the negative x puts the camera behind the pivot.
	/// </summary>
	protected static Vector3 _aimMode = new Vector3(-1.3f, 0f, 0.3f);

	protected static Vector3 _viewMode = new Vector3(-1f, 0f, 0.7f);

	protected static Vector3 _lockTargetAdjustment = new Vector3(5f, -0.12f, 0f);

	protected static Vector3 _equipmentSwayRange = new Vector3(0f, 0.15f, 0.05f);

	protected static Vector3 _cameraRecoilRandomPartition = new Vector3(1f, 3f, 0.5f);

	/// <summary>
	/// Manual drag turns by this many degrees per delta unit, capped per frame by
	/// _mouseMaxSensitivity.
	/// </summary>
	protected static Vector2 _mouseSensitivity = new Vector2(0.12f, 0.12f);

	protected static Vector2 _mouseMaxSensitivity = new Vector2(8f, 8f);

	public Transform _mouseLookBone;

	public Transform _mouseLook;

	public Camera _mainCamera;

	public bool _isVisible;

	private Vector3 _cameraOffsetMode;

	/// <summary>
	/// Added to the player position to give the pivot point, _mouseLookBonePosition.
	/// </summary>
	private Vector3 _mouseLookPosition;

	private Vector3 _playerPosition;

	private Vector3 _mouseLookBonePosition;

	private Vector3 _cameraOffset;

	private float _cameraDistance;

	private float _fieldOfView;

	private CUnit _lockUnit;

	private CUnit _nearUnit;

	private CUnit _movedUnit;

	private float _equipmentSwayTime;

	private float _recoilTime;

	/// <summary>
	/// Speed cap for auto-aim in degrees per second; ProcessInput sets it to zero and
	/// ProcessAutoTarget ramps it up.
	/// </summary>
	private float _cameraRecoilMovmentTime;

	private float _currentYaw;

	private float _currentPitch;

	private float _fReplayShootDistance;

	private float _fReplayTime;

	private float _fReplayReverseTime;

	private float _resetTargetYaw;

	private float _resetTargetPitch;

	private float _resetYawSpeed;

	private float _resetPitchSpeed;

	/// <summary>
	/// While this is set, ProcessReset owns yaw and pitch and player input is ignored.
	/// </summary>
	private bool _viewPositionLocking;

	/// <summary>
	/// The replay paths reuse _direction and _prevMainCamPosition: PvE stores a unit direction and
	/// a start point, while PvP stores a look point and an end point.
	/// </summary>
	private Vector3 _direction = Vector3.zero;

	private Vector3 _prevMainCamPosition = Vector3.zero;

	private Vector3 _targetPosition = Vector3.zero;

	private Vector3 _cameraReplayStartPosition = Vector3.zero;

	private Vector3 _equipmentSwayOffset = Vector3.zero;

	public CUnit lockUnit
	{
		get
		{
			return _lockUnit;
		}
		set
		{
			// Changing the lock target snaps _playerPosition to the unit's position and restarts
			// the sway phase, so the sway sine waves start from zero.
			if (_movedUnit != null)
			{
				_playerPosition = _movedUnit.Move.m_Position;
				_equipmentSwayTime = 0f;
			}
			_lockUnit = value;
		}
	}

	/// <summary>
	/// Yaw limits are ±60 degrees, widened to ±90 on pvp maps; MinAngleY mirrors this.
	/// </summary>
	private float MaxAngleY
	{
		get
		{
			float result = 60f;
			if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
			{
				result = 90f;
			}
			return result;
		}
	}

	private float MinAngleY
	{
		get
		{
			float result = -60f;
			if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
			{
				result = -90f;
			}
			return result;
		}
	}

	/// <summary>
	/// Field of view at the full view blend: 35, or 30 on pvp maps.
	/// </summary>
	private float ShootFOV
	{
		get
		{
			float result = 35f;
			if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
			{
				result = 30f;
			}
			return result;
		}
	}

	/// <summary>
	/// Camera distance at the aim end of the blend: 2.7, or 7.5 on pvp maps.
	/// </summary>
	private float DistanceFromEachOther
	{
		get
		{
			float result = 2.7f;
			if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
			{
				result = 7.5f;
			}
			return result;
		}
	}

	public void Start()
	{
		// Without both transforms nothing is set, including _movedUnit, which CameraMovement reads
		// every frame.
		if (_mouseLook == null || _mouseLookBone == null)
		{
			return;
		}
		CUnitManager cUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		_movedUnit = cUnitManager.GetUserUnit();
		_nearUnit = null;
		_isVisible = true;
		_recoilTime = 0f;
		_currentYaw = 0f;
		_currentPitch = 0f;
		_mouseLook.rotation = Quaternion.Euler(_currentPitch, _currentYaw, 0f);
		// Clearing the parent makes the pivot rotate in world space, independent of any parent's
		// turning.
		_mouseLook.parent = null;
		_mouseLookPosition = new Vector3(0f, aimModeMoveTime, 0f);
		_cameraOffsetMode = _aimMode;
		_cameraDistance = DistanceFromEachOther;
		_fieldOfView = shootModeFOV;
		// With the pivot unrotated, forward is (0,0,1) and right is (1,0,0), so the offset is
		// (0.3,0,-1.3), normalized to about (0.22,0,-0.97). At distance 2.7 the camera sits about
		// 2.6 behind and 0.6 to the right.
		_cameraOffset = _cameraOffsetMode.x * _mouseLook.forward + _cameraOffsetMode.z * _mouseLook.right;
		_cameraOffset = _cameraOffset.normalized;
		_mouseLookBonePosition = _mouseLookBone.position + _mouseLookPosition;
		RestoreCamera();
	}

	public CManager Manager(CManager.EManagerID nManagerID)
	{
		// Returns null when no CGamePlay instance exists; callers here use the result directly, so
		// they expect it to exist.
		if (CSingletonMono<CGamePlay>.Instance == null)
		{
			return null;
		}
		return CSingletonMono<CGamePlay>.Instance.Manager(nManagerID);
	}

	public void LateUpdate()
	{
		if (_mainCamera == null)
		{
			return;
		}
		// The camera is placed from last frame's values before input changes the angles;
		// CameraMovement then recomputes the offset from the new rotation and places it again.
		ProcessLockTarget();
		RestoreCamera();
		ProcessInput();
		CameraMovement();
	}

	public void StartReplay()
	{
		// StartReplay and Replay choose their branch by the same map type check, and both branches
		// share _direction, _prevMainCamPosition and _fReplayTime.
		if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
		{
			StartReplayPvP();
		}
		else
		{
			StartReplayPvE();
		}
	}

	public void Replay()
	{
		if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
		{
			ReplayPvP();
		}
		else
		{
			ReplayPvE();
		}
	}

	public void StartReplayPvE()
	{
		if (_mainCamera == null)
		{
			return;
		}
		CReplayManager cReplayManager = (CReplayManager)Manager(CManager.EManagerID.MI_REPLAY_MANAGER);
		_direction = cReplayManager.GetFinalShootTargetPosition() - _mainCamera.transform.position;
		_prevMainCamPosition = _mainCamera.transform.position;
		// The camera stops short of the target by four times the monster volume, and by at least 3
		// units. A target 20 away with volume 0.5 gives a travel of 17, volume 2 gives 12, and
		// travel never drops below zero.
		float num = 4f * cReplayManager.GetMonsterVolume();
		if (num < 3f)
		{
			num = 3f;
		}
		_fReplayShootDistance = _direction.magnitude;
		// Dividing by the magnitude leaves _direction a unit vector, so distance along it equals
		// travel.
		_direction /= _fReplayShootDistance;
		_fReplayShootDistance -= num;
		_fReplayTime = Time.time;
		if (_fReplayShootDistance < 0f)
		{
			_fReplayShootDistance = 0f;
		}
	}

	public void ReplayPvE()
	{
		if (_mainCamera == null)
		{
			return;
		}
		CReplayManager cReplayManager = (CReplayManager)Manager(CManager.EManagerID.MI_REPLAY_MANAGER);
		// Travel grows as 10t + 20t², giving 10 units after 0.5 s and 30 after 1 s, and is held at
		// the stored distance.
		float num = Time.time - _fReplayTime;
		float num2 = num * lockTargetLerpValue + 20f * num * num;
		// Once the distance is reached the condition stays true, so SetReplayShootEnd runs on
		// every later call.
		if (num2 >= _fReplayShootDistance)
		{
			cReplayManager.SetReplayShootEnd();
			num2 = _fReplayShootDistance;
		}
		_mainCamera.transform.position = _prevMainCamPosition + num2 * _direction;
		_mainCamera.transform.LookAt(_mainCamera.transform.position + _direction);
	}

	public void StartReplayPvP()
	{
		if (_mainCamera == null)
		{
			return;
		}
		CReplayManager cReplayManager = (CReplayManager)Manager(CManager.EManagerID.MI_REPLAY_MANAGER);
		CUnitManager cUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit unit = cUnitManager.GetUserUnit();
		// An observer follows the other user's unit over 1.4 s; a player follows their own unit
		// over 0.8 s.
		if (CSingleton<CClient>.Instance.GameMode.IsObserver)
		{
			unit = cUnitManager.GetOtherUserUnit(unit.lUnitServerIndex);
			_fReplayReverseTime = 1.4f;
		}
		else
		{
			_fReplayReverseTime = 0.8f;
		}
		_cameraReplayStartPosition = _mainCamera.transform.position;
		_targetPosition = unit.v3OffsetOrgBoundCenter;
		_direction = _cameraReplayStartPosition - _targetPosition;
		_direction.Normalize();
		// The end point sits 6.5 units from the unit's bound center, on the side where the camera
		// starts.
		_prevMainCamPosition = _targetPosition + lockTargetDistance * _direction;
		// _direction is reused as the starting look point, one unit in front of the camera.
		_direction = _cameraReplayStartPosition + _mainCamera.transform.forward;
		cReplayManager._fShootingChecker = 1.8f;
		_fReplayTime = Time.time;
		// Writing the field directly skips the lockUnit setter, so _playerPosition and the sway
		// time are left as they are.
		_lockUnit = null;
	}

	public void ReplayPvP()
	{
		if (_mainCamera == null)
		{
			return;
		}
		float num = Time.time - _fReplayTime;
		// Elapsed time is capped at the duration, so the fraction below stops at 1.
		if (num >= _fReplayReverseTime)
		{
			CReplayManager cReplayManager = (CReplayManager)Manager(CManager.EManagerID.MI_REPLAY_MANAGER);
			cReplayManager.SetReplayShootEnd();
			num = _fReplayReverseTime;
		}
		// Position and look point get the same fraction of elapsed over total time, for example
		// 0.5 at 0.4 s of 0.8 s, so the camera turns toward the unit as it moves.
		_mainCamera.transform.position = CDefine.LerpVector3(_cameraReplayStartPosition, _prevMainCamPosition, num / _fReplayReverseTime);
		_mainCamera.transform.LookAt(CDefine.LerpVector3(_direction, _targetPosition, num / _fReplayReverseTime));
	}

	private Vector3 CameraMovement(bool bReturn = false)
	{
		CCameraManager cCameraManager = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
		CVisualManager cVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		// fLerpValue slides toward 0 (aim mode) at 2 per second, a full change in 0.5 s, or toward
		// 1 (view mode) at 3.5 per second, about 0.29 s. Both are clamped, so the exact equality
		// checks below hit their ends.
		if (cCameraManager.m_ePCView == 0)
		{
			cCameraManager.fLerpValue -= Time.deltaTime * 2f;
			if (cCameraManager.fLerpValue < 0f)
			{
				cCameraManager.fLerpValue = 0f;
			}
		}
		else
		{
			cCameraManager.fLerpValue += Time.deltaTime * 3.5f;
			if (cCameraManager.fLerpValue > 1f)
			{
				cCameraManager.fLerpValue = 1f;
			}
		}
		if (cCameraManager.fLerpValue == 0f)
		{
			_mouseLookPosition = new Vector3(0f, aimModeMoveTime, 0f);
			_cameraOffsetMode = _aimMode;
			_cameraDistance = DistanceFromEachOther;
			_fieldOfView = shootModeFOV;
		}
		else if (cCameraManager.fLerpValue == 1f)
		{
			_mouseLookPosition = new Vector3(-0.4f, 1.4f, 0f);
			_cameraOffsetMode = _viewMode;
			_cameraDistance = 1.5f;
			_fieldOfView = ShootFOV;
		}
		else
		{
			// Between the ends every value is blended; the view end uses a closer distance of 1.5
			// and a pivot moved 0.4 along -x and raised to 1.4.
			_mouseLookPosition = CDefine.LerpVector3(new Vector3(0f, aimModeMoveTime, 0f), new Vector3(-0.4f, 1.4f, 0f), cCameraManager.fLerpValue);
			_cameraOffsetMode = CDefine.LerpVector3(_aimMode, _viewMode, cCameraManager.fLerpValue);
			_cameraDistance = Mathf.Lerp(DistanceFromEachOther, 1.5f, cCameraManager.fLerpValue);
			_fieldOfView = Mathf.Lerp(shootModeFOV, ShootFOV, cCameraManager.fLerpValue);
		}
		// The player's mesh alpha falls with the blend, to 0.8 at full view; on pvp maps the same
		// alpha goes to the pet's active index.
		cVisualManager.SetSkinnedMeshTextureAlpha(_movedUnit.iModelShaderLayer, "_Color", 1f - cCameraManager.fLerpValue * 0.2f);
		if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
		{
			cVisualManager.SetSkinnedMeshTextureAlpha(_movedUnit.PlayerInfo.m_PetInfo.m_ActiveIndex, "_Color", 1f - cCameraManager.fLerpValue * 0.2f);
		}
		// Recoil reshapes the freshly set field of view while r, the remaining recoil time, runs
		// down from 0.08 s. At 0.08 it is lowered by 16, it rises linearly to +4 at 0.04, then
		// eases back as 4r²/0.0016, for example +1 at r = 0.02. Every branch above reassigns
		// _fieldOfView, so the offset never accumulates.
		_recoilTime -= Time.deltaTime;
		if (_recoilTime > 0.04f)
		{
			_fieldOfView += 4f - 20f * (_recoilTime - 0.04f) / 0.04f;
		}
		else if (_recoilTime > 0f)
		{
			_fieldOfView += 4f * _recoilTime * _recoilTime / 0.0016f;
		}
		else
		{
			_recoilTime = 0f;
		}
		if (_lockUnit != null)
		{
			CGameMain cGameMain = (CGameMain)Manager(CManager.EManagerID.MI_GAME_MAIN);
			if (!cGameMain.isBuilt)
			{
				// While locked on and isBuilt is false, the pivot sways as y = 0.15·sin(3t) and z
				// = 0.05·sin(0.5t), where t is _equipmentSwayTime.
				_equipmentSwayOffset.y = _equipmentSwayRange.y * Mathf.Sin(_cameraRecoilRandomPartition.y * _equipmentSwayTime);
				_equipmentSwayOffset.z = _equipmentSwayRange.z * Mathf.Sin(_cameraRecoilRandomPartition.z * _equipmentSwayTime);
				_equipmentSwayOffset.x = 0f;
				_equipmentSwayTime += Time.deltaTime;
			}
		}
		else if (_equipmentSwayOffset != Vector3.zero)
		{
			// Without a lock target the sway offset shrinks toward zero at 1 unit per second along
			// its own direction, so an offset of 0.15 is gone after about 0.15 s.
			float num = _cameraRecoilRandomPartition.x * Time.deltaTime;
			float magnitude = _equipmentSwayOffset.magnitude;
			if (magnitude > num)
			{
				_equipmentSwayOffset = (magnitude - num) * _equipmentSwayOffset / magnitude;
			}
			else
			{
				_equipmentSwayOffset = Vector3.zero;
			}
		}
		_playerPosition = _movedUnit.Move.m_Position + _equipmentSwayOffset;
		_cameraOffset = _cameraOffsetMode.x * _mouseLook.forward + _cameraOffsetMode.z * _mouseLook.right;
		_cameraOffset = _cameraOffset.normalized;
		_mouseLookBonePosition = _playerPosition + _mouseLookPosition;
		// With bReturn the camera position is only computed and returned, but the blend value,
		// mesh alpha, recoil timer and sway have still advanced.
		if (bReturn)
		{
			return _mouseLookBonePosition + _cameraOffset * _cameraDistance;
		}
		RestoreCamera();
		return _mainCamera.transform.position;
	}

	public void StartRecoil()
	{
		// Starts the 0.08 s field-of-view kick that CameraMovement applies.
		_recoilTime = 0.08f;
	}

	public void RestoreCamera()
	{
		// The camera sits at pivot + offset and looks at the pivot shifted sideways by the
		// offset's right component. The offset is x·forward + z·right with x negative in every
		// blend, so the view direction lies along _mouseLook.forward. CDefine.VEC3_ADD is shared
		// scratch space and is overwritten here.
		CDefine.VEC3_ADD = _cameraDistance * _cameraOffset;
		_mainCamera.transform.position = _mouseLookBonePosition + CDefine.VEC3_ADD;
		_mainCamera.fieldOfView = _fieldOfView;
		_mainCamera.transform.LookAt(_mouseLookBonePosition + _mouseLook.right * Vector3.Dot(CDefine.VEC3_ADD, _mouseLook.right));
	}

	public void ResetY(float fY, float fSpeed = 30f)
	{
		if (_currentPitch == fY)
		{
			return;
		}
		// Only pitch is animated: yaw speed is zero and its target is the current yaw, which
		// ProcessReset snaps to at once. Clearing _nearUnit and setting the flag hands control to
		// ProcessReset.
		if (fY > _currentPitch)
		{
			_resetPitchSpeed = fSpeed;
		}
		else
		{
			_resetPitchSpeed = -fSpeed;
		}
		_resetYawSpeed = 0f;
		_resetTargetYaw = _currentYaw;
		_resetTargetPitch = fY;
		_nearUnit = null;
		_viewPositionLocking = true;
	}

	public void Reset(float fX, float fY, float fSpeed = 30f)
	{
		if (_currentYaw == fX && _currentPitch == fY)
		{
			return;
		}
		// Speeds follow the straight line in yaw/pitch space at fSpeed degrees per second, so both
		// angles arrive together. For example, (0,0) to (30,40) at 30 gives 18 and 24 deg/s,
		// arriving after about 1.67 s.
		Vector2 vector = fSpeed * new Vector2(fX - _currentYaw, fY - _currentPitch).normalized;
		_resetYawSpeed = vector.x;
		_resetPitchSpeed = vector.y;
		_resetTargetYaw = fX;
		_resetTargetPitch = fY;
		_nearUnit = null;
		_viewPositionLocking = true;
	}

	private void ProcessLockTarget()
	{
		if (_lockUnit == null)
		{
			return;
		}
		// Looks from the current camera position to the locked unit; the Euler angles come back in
		// 0–360, and ClampAngle folds them, turning 330 into -30.
		Vector3 eulerAngles = Quaternion.LookRotation(_lockUnit.Move.m_Position - _mouseLookBonePosition - _cameraDistance * _cameraOffset).eulerAngles;
		// Pitch aims 5 degrees further down than the direct line.
		eulerAngles.x = ClampAngle(eulerAngles.x + _lockTargetAdjustment.x, -45f, 45f);
		eulerAngles.y = ClampAngle(eulerAngles.y, MinAngleY, MaxAngleY);
		// Yaw is shifted by -12% of its magnitude, so 50 becomes 44 and -50 becomes -56, then
		// clamped again.
		eulerAngles.y = ClampAngle(eulerAngles.y + _lockTargetAdjustment.y * Mathf.Abs(eulerAngles.y), MinAngleY, MaxAngleY);
		// This runs every frame while locked, so the reset target follows the unit at 60 deg/s and
		// takes priority over player input.
		Reset(eulerAngles.y, eulerAngles.x, 60f);
	}

	private bool ProcessReset()
	{
		if (!_viewPositionLocking)
		{
			return false;
		}
		_currentYaw += Time.deltaTime * _resetYawSpeed;
		_currentPitch += Time.deltaTime * _resetPitchSpeed;
		// A non-positive product of speed and remaining distance means the angle reached or passed
		// its target, or has zero speed, so it snaps to the target.
		if (_resetYawSpeed * (_resetTargetYaw - _currentYaw) <= 0f)
		{
			_currentYaw = _resetTargetYaw;
		}
		if (_resetPitchSpeed * (_resetTargetPitch - _currentPitch) <= 0f)
		{
			_currentPitch = _resetTargetPitch;
		}
		// The flag clears once both angles equal their targets; clamping comes afterwards, so a
		// target outside the limits still ends the reset.
		if (_currentYaw == _resetTargetYaw && _currentPitch == _resetTargetPitch)
		{
			_viewPositionLocking = false;
		}
		_currentYaw = ClampAngle(_currentYaw, MinAngleY, MaxAngleY);
		_currentPitch = ClampAngle(_currentPitch, -45f, 45f);
		_mouseLook.rotation = Quaternion.Euler(_currentPitch, _currentYaw, 0f);
		return true;
	}

	private bool ProcessAutoTarget()
	{
		// Auto-aim continues only with auto-aim input, the option enabled, a visible camera and a
		// near unit that has UnitInfo and for which GetScreenPos succeeds; otherwise _nearUnit is
		// dropped.
		if (!CSingleton<CInput>.Instance.IsAutoAimInput || _nearUnit == null || _nearUnit.UnitInfo == null || !((COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL)).AutoTarget || !_isVisible)
		{
			_nearUnit = null;
			return false;
		}
		if (!_nearUnit.GetScreenPos(ref CDefine.m_Mouse, ref CDefine.snapSqrMagnitude))
		{
			_nearUnit = null;
			return false;
		}
		float sqrMagnitude = CDefine.m_Mouse.sqrMagnitude;
		float snapSqrMagnitude;
		// A snapSqrMagnitude above 400 gives a margin reduced by 400, otherwise the margin is 9;
		// m_Mouse's squared length minus that margin is the excess, and an excess of zero or less
		// ends auto-aim.
		if (CDefine.snapSqrMagnitude > mouseScreenPixelMax)
		{
			snapSqrMagnitude = CDefine.snapSqrMagnitude - mouseScreenPixelMax;
		}
		else
		{
			snapSqrMagnitude = 9f;
		}
		CDefine.snapSqrMagnitude = sqrMagnitude - snapSqrMagnitude;
		if (CDefine.snapSqrMagnitude <= 0f)
		{
			_nearUnit = null;
			return false;
		}
		float num2;
		// Speed grows linearly with the excess up to 210 deg/s at 400 or more; an excess of 200
		// gives 105.
		if (CDefine.snapSqrMagnitude < mouseScreenPixelMax)
		{
			num2 = cameraRecoilSpeedMax * CDefine.snapSqrMagnitude / mouseScreenPixelMax;
		}
		else
		{
			num2 = cameraRecoilSpeedMax;
		}
		CDefine.snapSqrMagnitude = num2;
		// Frame time is capped at 0.034 s, and the speed cap ramps by 210 per capped second,
		// reaching full speed after one second of auto-aim frames.
		float num4 = Time.deltaTime;
		if (num4 > 0.034f)
		{
			num4 = 0.034f;
		}
		_cameraRecoilMovmentTime += cameraRecoilSpeedMax * num4;
		if (_cameraRecoilMovmentTime > cameraRecoilSpeedMax)
		{
			_cameraRecoilMovmentTime = cameraRecoilSpeedMax;
		}
		if (CDefine.snapSqrMagnitude > _cameraRecoilMovmentTime)
		{
			CDefine.snapSqrMagnitude = _cameraRecoilMovmentTime;
		}
		// Each step is frame time × speed along m_Mouse's direction, so 21 deg/s at 0.016 s turns
		// about 0.34 degrees; positive y lowers pitch, tilting the view up.
		CDefine.m_Mouse = num4 * CDefine.snapSqrMagnitude * CDefine.m_Mouse.normalized;
		_currentYaw += CDefine.m_Mouse.x;
		_currentPitch -= CDefine.m_Mouse.y;
		_currentYaw = ClampAngle(_currentYaw, MinAngleY, MaxAngleY);
		_currentPitch = ClampAngle(_currentPitch, -45f, 45f);
		_mouseLook.rotation = Quaternion.Euler(_currentPitch, _currentYaw, 0f);
		return true;
	}

	private void ProcessInput()
	{
		// Priority order: an active reset, then an engaged auto-aim, then a drag, which needs
		// visibility, a press and IsCanScreen.
		if (ProcessReset())
		{
			return;
		}
		if (ProcessAutoTarget())
		{
			return;
		}
		if (!_isVisible || !CSingleton<CInput>.Instance.IsPressed || !CSingleton<CInput>.Instance.IsCanScreen())
		{
			return;
		}
		Vector2 vector = CSingleton<CInput>.Instance.DeltaPosition();
		// A fast drag (squared delta above 320, about 18 units) with auto-aim on asks SeekTarget
		// for a unit and restarts the speed ramp at zero; if auto-aim engages, the drag itself is
		// not applied.
		if (CSingleton<CInput>.Instance.IsAutoAimInput && ((COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL)).AutoTarget && vector.sqrMagnitude > 320f)
		{
			_nearUnit = ((CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER)).SeekTarget(vector, 9f);
			_cameraRecoilMovmentTime = 0f;
			if (ProcessAutoTarget())
			{
				return;
			}
		}
		// Manual turning is 0.12 degrees per delta unit, capped at 8 per frame on each axis, so a
		// 100-unit drag gives 12, capped to 8.
		_currentYaw += Mathf.Clamp(vector.x * _mouseSensitivity.x, -_mouseMaxSensitivity.x, _mouseMaxSensitivity.x);
		_currentPitch -= Mathf.Clamp(vector.y * _mouseSensitivity.y, -_mouseMaxSensitivity.y, _mouseMaxSensitivity.y);
		_currentYaw = ClampAngle(_currentYaw, MinAngleY, MaxAngleY);
		_currentPitch = ClampAngle(_currentPitch, -45f, 45f);
		_mouseLook.rotation = Quaternion.Euler(_currentPitch, _currentYaw, 0f);
	}

	public static float ClampAngle(float angle, float min, float max)
	{
		// Folds the angle once toward -180..180 before clamping, so 350 becomes -10; only inputs
		// within ±540 land in that range.
		if (angle < -180f)
		{
			angle += 360f;
		}
		if (angle > 180f)
		{
			angle -= 360f;
		}
		return Mathf.Clamp(angle, min, max);
	}
}
