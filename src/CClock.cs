using UnityEngine;
using System;

/*
 * 참고 사이트
 * http://answers.unity3d.com/questions/835677/in-what-measures-is-systemdatetimenownow-es-timese.html
 * 
 * 클라인트의 시간을 조정하지 못하게 하여야 한다.
 * 모바일 기기는 수동으로 시간을 바꾸기 힘들다.(시간을 강제로 바꾸지 못하게 앱에서 막을 수 있다.)
 * 이론적으로 시간을 조정하기 힘드므로 윈도우 클라의 경우를 막으면된다.
 * 근본적으로 시간 조작을 할 수 없게 만들려면 모바일/윈도우모두 시간조작을 못하게 하여야하지만 모바일은 강제로 시간 조작을 할 수 없다.(android의 경우 시간 조작은 디바이스 관리자의 권한을 주어야하나 프로젝트에서 동일한 권학을 요청시 요청한 앱은 삭제되지 않고 계속 디바이스에 남아있다.)
 * -----------------------------------
 * 기존의 DateTime.Now 는 os의 시간에 영향을 받는다. 만약 시간을 조작한다면 이 시간은 무용지물이 될 수 있다.
 * * DateTime.Now를 이용하여 1초를 계산한다고 했을시 ms를 계산하는 기준이 함이기 때문에 시간이 조기된다면 잘못된 값을 얻게 될 것이다.
 * stopwatch를 활용하여 time을 받아온다고 가정할시 stopwatch는 Ticks 단위로 시간을 체크하기 위해 크게 사용되는 듯하다.(호출 빈도가 높을것으로 예상된다.)
 * TimeSpan.TicksPerMillisecond, TimeSpan.TicksPerSecond를 이용하여 계산해 본바
 * TimeSpan.TicksPerMillisecond 이는 10000 을 가진다.
 * DateTime.Now는 DateTime >> {Ticks} 의 계산을 가지고 Ticks 시간에서 Ms, Sec를 가져올 수 있다.
 */

public class CClock
{
	//초기 시작 시간
	long m_iTick = 0;

	/// <summary>
	/// 초기화 함수 
	/// </summary>
	void Start ()
	{}

    // Update is called once per frame
	public void Update ()
	{}

    // Monotonic tick count in 100 ns units, unaffected by changes to the device clock.
    private static long MonotonicTicks()
    {
        long ts = System.Diagnostics.Stopwatch.GetTimestamp();
        long freq = System.Diagnostics.Stopwatch.Frequency;
        return (ts / freq) * TimeSpan.TicksPerSecond + (ts % freq) * TimeSpan.TicksPerSecond / freq;
    }

    public long ProcessTime()
    {
        // The first call only records the start tick, so the first result is always 0. A start
        // tick of zero cannot be told apart from "not started".
        if (m_iTick == 0)
        {
            m_iTick = MonotonicTicks();
        }

        // This is based on a monotonic timestamp, so changing the device clock does not shift the
        // elapsed time.
        long iTime = MonotonicTicks() - m_iTick;

        // Whole seconds. Ticks are 100 ns, with 10,000,000 per second.
        long Sec = iTime / TimeSpan.TicksPerSecond;
        // The remainder is below 10,000,000 ticks, so multiplying it by 1e-7 gives a value below 1
        // that truncates to 0. The result is therefore whole seconds only. For example, 25,000,000
        // ticks gives 2.
        long mSec = (long)((iTime % TimeSpan.TicksPerSecond) * 0.0000001);

        return Sec + mSec;
    }

    //지정한 문자열로 시분초 출력
    public string GetTimeString()
    {
        DateTime NowTime = DateTime.Now;
        string Hour = NowTime.Hour.ToString();
        string Min = NowTime.Minute.ToString();
        string Sec = NowTime.Second.ToString();

        // 10보다 같거나 크면 느림. tostring
        if (Hour.Length == 1)
            Hour = '0' + Hour;
        if (Min.Length == 1)
            Min = '0' + Min;
        if (Sec.Length == 1)
            Sec = '0' + Sec;

        return "[" + Hour + ":" + Min + ":" + Sec + "] ";
    }
}
