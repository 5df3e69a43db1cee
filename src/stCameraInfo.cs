/// <summary>
/// Camera cue record keyed by Id and tied to a map, stage and wave. It carries move, zoom and shake
/// settings, a position and rotation, and target, start and end points, each with a type selector,
/// plus speed, easing type, duration and wait. It holds data only; OnDestroy and Init are empty.
/// </summary>
public struct stCameraInfo
{
	public ushort Id;

	public string Name;

	public ushort MapId;

	public ushort StageId;

	public ushort WaveId;

	public byte MoveType;

	public float MoveTime;

	public byte ZoomType;

	public float ZoomTime;

	public float ZoomValue;

	public float Delay;

	public int ShakeType;

	public float ShakeTime;

	public float ShakePower;

	public float PosX;

	public float PosY;

	public float PosZ;

	public float RotX;

	public float RotY;

	public int TargetType;

	public float TargetX;

	public float TargetY;

	public float TargetZ;

	public int StartType;

	public float StartX;

	public float StartY;

	public float StartZ;

	public float Speed;

	public int EndType;

	public float EndX;

	public float EndY;

	public float EndZ;

	public int EaseType;

	public float Duration;

	public float Wait;

	public void OnDestroy()
	{
	}

	public void Init()
	{
	}
}
