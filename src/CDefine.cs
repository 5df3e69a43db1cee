using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;

public class CDefine
{
	public const string ANDROID = "UNITY_ANDROID";

	public static char SAVE_FILE_FOLDER_SEPARATOR;

	public static string INSTALL_PATH = string.Format("jar:file://{0}!/assets/", Application.dataPath);

	public static Rect FADE_SEPARATOR_RECT;

	public static string STR_TEMP1;

	public static string STR_TEMP2;

	public static string STR_TEMP3;

	public const int DELETE_FILE_STEP_PER_FRAME = 10;

	public const int MAX_QUERY_COUNT = 1000;

	public const int MAX_OPERATE_COUNT = 500;

	public const float GROUND_UV_TEXTURE_SIZE = 1.5f;

	/// <summary>
	/// Result labels; CUI names the type, no code names a value.
	/// </summary>
	public enum ResultLabel
	{
	}

	public const float RED_ZONE_SIZE = 0.2f;

	public const float COLLISION_SIZE = 0.85f;

	public const float RACE_SIZE1 = 3f;

	public const float RACE_SIZE2 = 1.5f;

	public const float RACE_SIZE3 = 1.5f;

	public const float WARNING_DANGER = 1f;

	public const float RADAR_DISTANCE = 0.3f;

	public const byte MAX_SEND_ITEM_PER_PACKET = 0;

	public const byte MAX_DIVIDED_COUNT = 1;

	public const byte MAX_CHARACTER_COUNT_PER_CHANNEL = 255;

	public const int MAX_WORLD_USER_PER_CHANNEL = 10000;

	public const int MAX_MULTIPLAY_USER_PER_CHANNEL = 3000;

	public const int RECV_MAX_UNIT_COUNT = 7;

	public const int RECV_MAX_ITEM_COUNT = 7;

	public const int RECV_MAX_CAR_COUNT = 1;

	public const int RECV_MAX_PILOT_COUNT = 3;

	public const int RECV_MAX_CHIP_COUNT = 2;

	public const int RECV_MAX_ARENA_COUNT = 5;

	public const float ADVENT_REWARD_TOKEN_PER_TIME = 1f;

	public const byte RECV_MAX_FRIEND_COUNT = 3;

	public const byte RECV_MAX_FRIEND_REQUEST_COUNT = 12;

	public const byte RECV_MAX_FRIEND_RECOMMEND_COUNT = 6;

	public const byte RECV_MAX_FRIEND_SEARCH_COUNT = 6;

	public const byte RECV_MAX_FRIEND_GROUP_COUNT = 3;

	public const byte RECV_MAX_FRIEND_GROUP_REQUEST_COUNT = 6;

	public const int RECV_MAX_MAIL_COUNT = 11;

	public const int RECV_MAX_MAIL_REWARD_COUNT = 3;

	public const byte RECV_MAX_BUDDY_COUNT = 100;

	public const byte RECV_MAX_RECENT_MAP = 4;

	public const short DIRTY_MAX_CORPSE_COUNT = 100;

	public const byte DIRTY_MAX_REPLAY_MOVE_COUNT = 3;

	public const byte DIRTY_MAX_REWARD_COUNT = 3;

	public const byte DIRTY_MAX_LAYERFLAG_COUNT = 1;

	public static string STR_EMPTY = string.Empty;

	public static string STR_EMPTY2 = string.Empty;

	public static sbyte SB_ZERO = 0;

	public static byte B_ZERO = 0;

	public static short S_ZERO = 0;

	public static ushort US_ZERO = 0;

	public static int I_ZERO = 0;

	public static uint UI_ZERO = 0u;

	public static long L_ZERO = 0L;

	public static ulong UL_ZERO = 0uL;

	public static float F_ZERO = 0f;

	public static float FLOAT_ZERO = 0f;

	public static float FDEFAULT = 0f;

	public static double D_ZERO = 0.0;

	public static bool BLIMIT = false;

	public static decimal decimal_ZERO = default(decimal);

	public static Vector2 VEC2_ZERO = Vector2.zero;

	public static Vector2 VEC2_LIMIT = Vector2.zero;

	public static Vector3 VEC3_ZERO = Vector3.zero;

	public static Vector3 VEC3_LIMIT = Vector3.zero;

	public static Vector3 VEC3_MOVE = Vector3.zero;

	public static Vector3 VEC3_ADD = Vector3.zero;

	public static Quaternion QUATER_ZERO = Quaternion.identity;

	public static System.Random RANDOM = new System.Random();

	public static NavMeshHit NAVMESH_HIT = default(NavMeshHit);

	public static long GUID_SEQUENCE = 0L;

	public static float FLOAT_TOLERANCE = 1E-05f;

	public static float MIN_DISTANCE = 100f;

	public static float MAX_DISTANCE = 1000f;

	public static int AUTO_DETECT_TIMEOUT = 86400;

	public static int TWO_HOUR_MIN = 14400;

	public static int FIFTEEN_MIN = 900;

	public static Vector3 FORWARD_VECTOR = new Vector3(0f, 0f, 1f);
	public static Vector3 VIEW_RATIO = new Vector3(2f, 2f, 4f);

	public static Vector3 SIDE_CAM_POSITION = new Vector3(0.7f, 0.2f, 0f);
	public static Vector3 ARROW_OFFSET = new Vector3(0f, 0.025f, 0f);
	public static Vector3 LIMIT_COLLISION_OFFSET3 = new Vector3(0f, 0.2f, 0f);

	public static Rect SCROOL_RECT = new Rect(246f, -182f, 130f, 130f);

	public static float SPEED_CHECK_SCROOL = 60f;

	public static Vector3 RESULT_FAIL_OFFSETPOS = new Vector3(311f, -117f, 0f);

	public static Vector3 SIDECAMERA_ROTATION = new Vector3(0f, 180f, 0f);

	public static float KMPERH_TO_UNITPERSEC = 0.277777791f;

	public static float MAX_ALTITUDE = 3.6f;

	public static float GRAVITY = 9.8f;

	public static Vector3 GROUND_DIRECTION_VECTOR = new Vector3(0f, -1f, 0f);

	public static Vector3 TOP_ORTHO_ROTATION = new Vector3(90f, 0f, 0f);

	public static Vector2 GUI_SIZE_800 = new Vector2(800f, 480f);

	public static Vector2 GUI_SIZE_400 = new Vector2(400f, 240f);

	public static string SCENE_NAME_TITLE = "Title";
	public static string SCENE_NAME_MAIN = "Main";
	public static string SCENE_NAME_RANK = "select_mission_re";
	public static string SCENE_NAME_LOADING = "Loading";
	public static string SCENE_NAME_PATCH = "Patch";
	public static string SCENE_NAME_INGAME = "GamePlay";
	public static string SCENE_NAME_RESULT = "result";
	public static string SCENE_NAME_LOTTERY = "lottery";
	public static string SCENE_NAME_INVENITEM = "inven_item_re";

	public static readonly string[] STR_BGM_TITLE = new string[1]
	{
		"BGM_title"
	};

	public static readonly string[] STR_BGM_MAIN = new string[1]
	{
		"BGM_lobby"
	};

	public static readonly string[] STR_BGM_RESULT = new string[1]
	{
		"BGM_result"
	};

	public static readonly string[] STR_RARITY_COLOR = new string[31]
	{
		"rarity_1",
		"rarity_1",
		"rarity_2",
		"rarity_3",
		"rarity_4",
		"rarity_5",
		"rarity_6",
		"rarity_7",
		"rarity_8",
		"rarity_9",
		"rarity_10",
		"rarity_11",
		"rarity_12",
		"rarity_13",
		"rarity_14",
		"rarity_15",
		"rarity_16",
		"rarity_17",
		"rarity_18",
		"rarity_19",
		"rarity_20",
		"rarity_21",
		"rarity_22",
		"rarity_23",
		"rarity_24",
		"rarity_25",
		"rarity_26",
		"rarity_27",
		"rarity_28",
		"rarity_29",
		"rarity_30"
	};


	public static readonly int[] ITEM_SALES_PRICE = new int[100]
	{
		70,
		100,
		150,
		200,
		240,
		280,
		320,
		360,
		410,
		450,
		490,
		530,
		570,
		620,
		660,
		700,
		740,
		780,
		830,
		870,
		910,
		950,
		990,
		1040,
		1080,
		1120,
		1160,
		1200,
		1250,
		1290,
		1330,
		1370,
		1410,
		1460,
		1500,
		1540,
		1580,
		1620,
		1670,
		1710,
		1750,
		1790,
		1830,
		1880,
		1920,
		1960,
		2000,
		2040,
		2090,
		2130,
		2170,
		2210,
		2250,
		2300,
		2340,
		2380,
		2420,
		2460,
		2510,
		2550,
		2590,
		2630,
		2670,
		2720,
		2760,
		2800,
		2840,
		2880,
		2930,
		2970,
		3010,
		3050,
		3090,
		3140,
		3180,
		3220,
		3260,
		3300,
		3350,
		3390,
		3430,
		3470,
		3510,
		3560,
		3600,
		3640,
		3680,
		3720,
		3770,
		3810,
		3850,
		3890,
		3930,
		3980,
		4020,
		4060,
		4100,
		4140,
		4190,
		1
	};

	public static bool doCaching = true;

	public static readonly Color FADE_RESET_COLOR = new Color(1f, 1f, 1f, 0f);

	public static string STR_LINKED_IMAGE_PATH = string.Empty;

	private static List<coroutineJob> waitJobs = new List<coroutineJob>();

	private static List<coroutineJob> removeJobs = new List<coroutineJob>();

	/// <summary>
	/// Blocks the calling thread, busy-waiting until the WWW request completes, so the whole frame
	/// stalls for the length of the load.
	/// </summary>
	public static Stream LoadStreamingAsset(string strPath)
	{
		WWW wWW = new WWW(strPath);
		while (!wWW.isDone)
		{
		}
		return new MemoryStream(wWW.bytes);
	}

	/// <summary>
	/// Writes a downloaded file through a temporary file that replaces the old one only once it is
	/// fully written, so an interrupted write never leaves a half file under the real name.
	/// </summary>
	public static void SecureWriteData(FileInfo fileInfo, byte[] data)
	{
		if (!fileInfo.Directory.Exists)
		{
			fileInfo.Directory.Create();
		}
		string tempPath = fileInfo.FullName + ".tmp";
		File.WriteAllBytes(tempPath, data);
		File.Move(tempPath, fileInfo.FullName, true);
		fileInfo.Refresh();
	}

	public static IEnumerator AsyncFileLoading(string strPath, Action<MemoryStream> _actCallback = null)
	{
		MemoryStream stream = null;
		WWW download = new WWW(strPath);
		// The error is checked before the download starts and again once it has finished, so a
		// failed download ends without calling the callback.
		if (download.error != null)
		{
			DebugLog("error : " + download.error.ToString());
			yield break;
		}
		while (!download.isDone)
		{
			yield return null;
		}
		if (download.error != null)
		{
			DebugLog("error : " + download.error.ToString());
			yield break;
		}
		if (download.isDone)
		{
			stream = new MemoryStream(download.bytes);
		}
		if (_actCallback != null)
		{
			_actCallback(stream);
		}
		// The stream is also yielded last, so a caller stepping this through StartCShapCoroutine
		// receives it as the end callback's data.
		yield return stream;
	}

	/// <summary>
	/// Steps a coroutine by hand instead of through Unity. A yielded IEnumerator is pushed as a
	/// nested call and stepped until it ends, then the caller resumes. With isCached the job is
	/// queued for UpdateCShapCoroutine; otherwise it runs inline for at most 500 steps.
	/// </summary>
	public static void StartCShapCoroutine(IEnumerator enumerator, coroutineCallBack _cb = null, bool isCached = false)
	{
		if (enumerator == null)
		{
			return;
		}
		coroutineJob coroutineJob2 = new coroutineJob();
		if (isCached)
		{
			coroutineJob2.oldStackTop = enumerator;
			coroutineJob2.stackTop = enumerator;
			coroutineJob2.endCallBack = _cb;
			waitJobs.Add(coroutineJob2);
			return;
		}
		coroutineJob2.oldStackTop = enumerator;
		coroutineJob2.stackTop = enumerator;
		// Any yield that is not an IEnumerator, such as null or a WWW, counts as one step and does
		// not wait. If the job is not done after 500 steps, it is dropped without the callback
		// being called.
		for (int i = 0; i < 500; i++)
		{
			if (coroutineJob2.stackTop.MoveNext())
			{
				if (coroutineJob2.stackTop.Current != null && coroutineJob2.stackTop.Current is IEnumerator)
				{
					coroutineJob2.operteStack.Push(coroutineJob2.stackTop);
					coroutineJob2.stackTop = (coroutineJob2.stackTop.Current as IEnumerator);
				}
				continue;
			}
			// The root enumerator has finished, so the callback receives its last Current value.
			if (coroutineJob2.oldStackTop == coroutineJob2.stackTop)
			{
				if (_cb != null)
				{
					_cb(coroutineJob2.stackTop.Current);
				}
				break;
			}
			coroutineJob2.stackTop = coroutineJob2.operteStack.Pop();
		}
	}

	/// <summary>
	/// Advances each queued job by exactly one step per call. It has to be called once per frame,
	/// or cached jobs never progress.
	/// </summary>
	public static void UpdateCShapCoroutine()
	{
		foreach (coroutineJob waitJob in waitJobs.ToArray())
		{
			if (waitJob.stackTop.MoveNext())
			{
				if (waitJob.stackTop.Current != null && waitJob.stackTop.Current is IEnumerator)
				{
					waitJob.operteStack.Push(waitJob.stackTop);
					waitJob.stackTop = (waitJob.stackTop.Current as IEnumerator);
				}
				continue;
			}
			if (waitJob.oldStackTop == waitJob.stackTop)
			{
				// Finished jobs are collected and removed after the loop, because removing from
				// waitJobs inside the foreach would invalidate the enumerator.
				removeJobs.Add(waitJob);
				if (waitJob.endCallBack != null)
				{
					// The loop runs over a copy of waitJobs, so a cached coroutine started from
					// inside the callback is queued and first stepped on the next call.
					waitJob.endCallBack(waitJob.oldStackTop.Current);
				}
			}
			else
			{
				waitJob.stackTop = waitJob.operteStack.Pop();
			}
		}
		foreach (coroutineJob removeJob in removeJobs)
		{
			waitJobs.Remove(removeJob);
		}
		removeJobs.Clear();
	}

	/// <summary>
	/// Gives the ratio of part to total, capped at 1. A zero part returns 0 before any division. A
	/// zero total with a nonzero part gives Infinity, which is capped to 1.
	/// </summary>
	public static float CalPercent(float _total, float _sectional)
	{
		if (_sectional == 0f)
		{
			return 0f;
		}
		float num = _sectional / _total;
		if (num > 1f)
		{
			num = 1f;
		}
		return num;
	}

	/// <summary>
	/// Strips one leading 'w' and then parses. Null and empty return 0. Any other non-numeric text
	/// throws a FormatException.
	/// </summary>
	public static int ParseIntRemoveW(string _str)
	{
		if (_str == null)
		{
			return 0;
		}
		if (_str == string.Empty)
		{
			return 0;
		}
		return (_str[0] == 'w') ? int.Parse(_str.Substring(1, _str.Length - 1)) : int.Parse(_str);
	}

	/// <summary>
	/// Shows only the two largest units, in days, hours and minutes with Korean unit suffixes. An
	/// end time in the past yields negative numbers.
	/// </summary>
	public static string RestTimeToText(DateTime _endTime)
	{
		TimeSpan timeSpan = _endTime - DateTime.Now;
		if (timeSpan.Days != 0)
		{
			if (timeSpan.Hours != 0)
			{
				return timeSpan.Days + "일" + timeSpan.Hours + "시간";
			}
			return timeSpan.Days + "일";
		}
		if (timeSpan.Hours != 0)
		{
			return timeSpan.Hours + "시간";
		}
		return timeSpan.Minutes + "분";
	}

	/// <summary>
	/// Angle of the vector from point 1 to point 2, shifted by 180 degrees into the range 0 to 360.
	/// Example: (0,0) to (1,0) gives 180.
	/// </summary>
	public static float CalDegree(float _x1, float _y1, float _x2, float _y2)
	{
		return Mathf.Atan2(_y2 - _y1, _x2 - _x1) * 57.29578f + 180f;
	}

	public static float InverseDegree(float _degree)
	{
		// Maps [0,180) to +180 and everything else to -180, so inputs already in 0 to 360 stay in
		// 0 to 360.
		return (!(0f <= _degree) || !(_degree < 180f)) ? (_degree - 180f) : (_degree + 180f);
	}

	/// <summary>
	/// Intersects segment s1-e1 with segment s2-e2. The 2D hit point is returned in x and z with y
	/// = 0. Vector3.zero means no single hit: the segments are parallel, collinear, or do not reach
	/// each other. It is also returned for a real hit at the origin.
	/// </summary>
	public static Vector3 GetInterSectPoint(Vector2 _s1, Vector2 _e1, Vector2 _s2, Vector2 _e2)
	{
		double num = (_e2.y - _s2.y) * (_e1.x - _s1.x) - (_e2.x - _s2.x) * (_e1.y - _s1.y);
		if (num == 0.0)
		{
			return Vector3.zero;
		}
		double num2 = (_e2.x - _s2.x) * (_s1.y - _s2.y) - (_e2.y - _s2.y) * (_s1.x - _s2.x);
		double num3 = (_e1.x - _s1.x) * (_s1.y - _s2.y) - (_e1.y - _s1.y) * (_s1.x - _s2.x);
		if (num2 == 0.0 && num3 == 0.0)
		{
			return Vector3.zero;
		}
		double num4 = num2 / num;
		double num5 = num3 / num;
		// num4 and num5 are the positions along each segment, where 0 is the start and 1 is the
		// end. Values outside 0 to 1 mean the lines cross beyond a segment.
		if (num4 < 0.0 || num4 > 1.0 || num5 < 0.0 || num5 > 1.0)
		{
			return Vector3.zero;
		}
		Vector3 result = Vector3.zero;
		result.x = (float)((double)_s1.x + num4 * (double)(_e1.x - _s1.x));
		result.z = (float)((double)_s1.y + num4 * (double)(_e1.y - _s1.y));
		return result;
	}

	public static float GetDistance2D(Vector3 _my, Vector3 _target)
	{
		_my.y = 0f;
		_target.y = 0f;
		return Vector3.Distance(_my, _target);
	}

	public static Vector3 GetRotation2D(Vector3 _frontPos, Vector3 _backPos)
	{
		_frontPos.y = 0f;
		_backPos.y = 0f;
		// Positions that are equal after flattening return zero, because LookRotation with a zero
		// vector is undefined.
		return (!(_backPos == _frontPos)) ? Quaternion.LookRotation(_backPos - _frontPos).eulerAngles : Vector3.zero;
	}

	/// <summary>
	/// Rotates _side in the XZ plane by _angle degrees and drops y. Positive angles turn x toward
	/// z.
	/// </summary>
	public static Vector3 RotateVector(float _angle, Vector3 _side)
	{
		float num = Mathf.Sin(_angle * ((float)Math.PI / 180f));
		float num2 = Mathf.Cos(_angle * ((float)Math.PI / 180f));
		Vector3 result = default(Vector3);
		result.x = num2 * _side.x - num * _side.z;
		result.y = 0f;
		result.z = num * _side.x + num2 * _side.z;
		return result;
	}

	public static Vector3 LerpVector3(Vector3 _v1, Vector3 _v2, float _t)
	{
		return new Vector3(Mathf.Lerp(_v1.x, _v2.x, _t), Mathf.Lerp(_v1.y, _v2.y, _t), Mathf.Lerp(_v1.z, _v2.z, _t));
	}

	/// <summary>
	/// Clears a NaN to 0 in place and reports that it did so.
	/// </summary>
	public static bool IsNanFloat(ref float _value)
	{
		if (float.IsNaN(_value))
		{
			_value = 0f;
			return true;
		}
		return false;
	}

	public static bool IsInfinity(Vector3 _pos)
	{
		return Mathf.Abs(_pos.x) == float.PositiveInfinity || Mathf.Abs(_pos.y) == float.PositiveInfinity || Mathf.Abs(_pos.z) == float.PositiveInfinity;
	}

	/// <summary>
	/// The divisor assumes 30 frames per second. Example: 60 frames gives 2 seconds.
	/// </summary>
	public static float FrameToTime(float _sec)
	{
		return _sec / 30f;
	}

	public delegate void coroutineCallBack(object data);

	private class coroutineJob
	{
		public IEnumerator stackTop;

		public IEnumerator oldStackTop;

		public coroutineCallBack endCallBack;

		public Stack<IEnumerator> operteStack = new Stack<IEnumerator>();
	}

	/// <summary>
	/// UTF8Encoding(true) only affects GetPreamble. GetBytes writes no byte order mark.
	/// </summary>
	public static byte[] writeStringBytes(string _str, FileStream _fs)
	{
		byte[] bytes = new UTF8Encoding(true).GetBytes(_str);
		_fs.Write(bytes, 0, bytes.Length);
		return bytes;
	}

	/// <summary>
	/// Truncates toward zero to _point decimals. Example: 1.239 with 2 gives 1.23, and -1.239 gives
	/// -1.23. Large values overflow the int cast.
	/// </summary>
	public static float FloorPoint(float _value, float _point)
	{
		float num = (float)Math.Pow(10.0, _point);
		return (int)(_value * num) / num;
	}

	/// <summary>
	/// The price of a card at _level is the sum of the first _level-1 table entries. Example: level
	/// 3 gives 70+100 = 170. A level of 1 or below gives 0. Levels above 101 run past the table.
	/// </summary>
	public static int SalesCardLevelToPrice(short _level)
	{
		int num = 0;
		// The byte counter wraps at 255. Because the table holds 100 entries, the index throws
		// first, at level 102.
		for (byte b = 0; b < _level - 1; b = (byte)(b + 1))
		{
			num += ITEM_SALES_PRICE[b];
		}
		return num;
	}

	public static void Log(string _log)
	{
		FileStream fileStream = new FileStream("d:\\text.txt", FileMode.OpenOrCreate);
		fileStream.Seek(fileStream.Length, SeekOrigin.Begin);
		writeStringBytes(_log, fileStream);
		writeStringBytes("\r\n", fileStream);
		fileStream.Flush();
		fileStream.Close();
	}

	/// <summary>
	/// Packs the server index and local time into decimal digit fields, then adds a sequence number
	/// for uniqueness within one second. The sequence uses 5 digits (00000 to 99998). The seconds
	/// field begins at 10^5 and the server index at 10^17. Example: server 3 at 2024-05-06 07:08:09
	/// with sequence 12 gives 324050607080900012. A server index of 93 or higher overflows long.
	/// </summary>
	public static void CreateGUID(ref long _outUid, int _serverIdx)
	{
		DateTime now = DateTime.Now;
		_outUid = 0L;
		_outUid += (long)_serverIdx * 100000000000000000L;
		_outUid += (long)(now.Year % 100) * 1000000000000000L;
		_outUid += (long)now.Month * 10000000000000L;
		_outUid += (long)now.Day * 100000000000L;
		_outUid += (long)now.Hour * 1000000000L;
		_outUid += (long)now.Minute * 10000000L;
		_outUid += (long)now.Second * 100000L;
		// Ids repeat if more than 99999 are made within the same second, or after a clock change.
		_outUid += GUID_SEQUENCE++;
		if (99999 <= GUID_SEQUENCE)
		{
			GUID_SEQUENCE = 0L;
		}
	}

	public static void DebugLog(object message)
	{
	}

	public static void DebugLog(object message, UnityEngine.Object context)
	{
	}

	public static void DebugLogError(object message)
	{
	}

	public static void DebugLogError(object message, UnityEngine.Object context)
	{
	}

	public static void DebugLogException(Exception exception)
	{
	}

	public static void DebugLogException(Exception exception, UnityEngine.Object context)
	{
	}

	public static void DebugLogWarning(object message)
	{
	}

	public static void DebugLogWarning(object message, UnityEngine.Object context)
	{
	}

	/// <summary>
	/// Seconds left until the free lottery and until the arrows are full again; PushManager sets
	/// its local alarms from them when the app pauses or quits.
	/// </summary>
	public static long m_LottoRemainTime = 0;
	public static long m_ArrowRemainTime = 0;

	/// <summary>
	/// Life-time marks of a screen, compared with CGlobalUI.MainLifeTime and CUI.nowLifeTime (0 is
	/// the ordinary state): HOMEBUTTON when the app comes back from the home button, INGAME while
	/// the game scene runs.
	/// </summary>
	public const int HOMEBUTTON = 1;
	public const int INGAME = 2;

	/// <summary>
	/// Scene of the map being entered (stMapInfo.sz_MapScene); the loading screen loads it next.
	/// </summary>
	public static string gLevelName = string.Empty;

	/// <summary>UI depth and graphics quality a screen copies into its own fields on Awake.</summary>
	public static int _UI_DEPTH = 0;
	public static int iGRAPHIC_QUALITY = 0;

	/// <summary>
	/// Shared scratch values of the per-frame code: the elapsed fraction of a timed move, the
	/// aim's screen offset and its squared length while the camera snaps to a target, and the
	/// direction name of the rotation trigger being run.
	/// </summary>
	public static float s_fPercent = 0f;
	public static Vector2 m_Mouse = Vector2.zero;
	public static float snapSqrMagnitude = 0f;
	public static string g_strDir = string.Empty;
	/// <summary>
	/// Fixed instance suffix of the system popups: "popup_set_ok(Clone)9999" and its buttons
	/// Btt_popup_set_ok9999, Btt_popup_set_ok_no_ok9999 and Btt_popup_set_ok_no_no9999.
	/// </summary>
	public static int POPUP_KEY = 9999;

	/// <summary>Build index of the title scene (Patch is 0, Title 1).</summary>
	public const int TITLE_SCENE_NUMBER = 1;

	/// <summary>Seconds one life (arrow) takes to recharge in the lobby.</summary>
	public static int LIFE_RECHARGE_TIME = 600;

	/// <summary>
	/// Last network error code the clients reported; 0 means none, and a timed-out wait then
	/// reports network_time_out.
	/// </summary>
	public static uint dwNetworkError = 0;

	/// <summary>Server address set the patch screen starts with (0 = live).</summary>
	public static int URL_MODE = 0;

	/// <summary>
	/// Game time now; the loading screen keeps it in s_LoadingTime when it opens.
	/// </summary>
	public static float s_Time
	{
		get { return Time.time; }
	}
	public static float s_LoadingTime = 0f;

	/// <summary>
	/// Takes a dynamic panel out of drawing before its object is renamed and dropped from the
	/// screen's lists.
	/// </summary>
	public static void RemoveRenderQ(UIPanel panel)
	{
		if (panel != null)
		{
			panel.enabled = false;
		}
	}


	/// <summary>
	/// Centre of the attack button on the play screen (CUIManager.Init), and the button's area:
	/// a touch inside it is not taken as an empty-screen touch.
	/// </summary>
	public static Vector3 EMPTY_TOUCH = Vector3.zero;
	public static Rect TOUCH_EMPTY_AREA;

	/// <summary>
	/// Screen position shared by the monster HP bars and messages; written by Convert3Dto2D each frame.
	/// </summary>
	public static Vector3 HP_POSITION = Vector3.zero;
}
