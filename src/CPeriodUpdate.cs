/*
 * Decides whether a periodic task should run now, either when enough time has passed since the
 * last run or on every Nth call. The owner constructs it with a float period for time mode or an
 * int count for count mode, then calls IsNowUpdateTime each tick.
 */
using UnityEngine;

public class CPeriodUpdate
{
	public enum E_UPDATE_TYPE
	{
		UPDATE_TYPE_TIME = 0,
		UPDATE_TYPE_COUNT,
	}
	/// <summary>
	/// Catch-up threshold: 1.2 times the period, capped at 20; set only through UpdatePeriod.
	/// </summary>
	float fElapseCheckTime;
	float _uptTime;
	float fPrevCheckTime;
	int _uptCount;
	int iPrevCheckCount;
	E_UPDATE_TYPE eUpdateType;

	public float uptTime
	{
		get{return this._uptTime;}
		set{this._uptTime = value;}
	}

	public int uptCount
	{
		get{return this._uptCount;}
		set{this._uptCount = value;}
	}


	/// <summary>
	/// 생성자 - 시간주기
	/// </summary>
	/// <param name="_uptTime"></param>
	public CPeriodUpdate(float _uptTime)
	{
		UpdatePeriod(_uptTime);
		fPrevCheckTime = 0f;
		eUpdateType = E_UPDATE_TYPE.UPDATE_TYPE_TIME;
	}

	/// <summary>
	/// 생성자 - 카운트 주기
	/// </summary>
	public CPeriodUpdate(int _uptCount)
	{
		this._uptCount = _uptCount;
		eUpdateType = E_UPDATE_TYPE.UPDATE_TYPE_COUNT;
	}

	public bool IsNowUpdateTime()
	{
		return IsNowUpdateTime(0f);
	}

	public bool IsNowUpdateTime(float fCheckTime)
	{
		switch(eUpdateType)
		{
			case E_UPDATE_TYPE.UPDATE_TYPE_TIME:
				if(_uptTime == 0f)
					return true;
				if(fCheckTime - fPrevCheckTime >= _uptTime)
				{
					// Small overshoots keep a fixed cadence by advancing one period, while a gap
					// past the threshold resynchronizes instead: with period 1, prev 0 and check
					// 1.1, prev becomes 1, but a check at 3.5 sets prev to 3.5.
					if(fCheckTime - fPrevCheckTime > fElapseCheckTime)	//_uptTime * 1.2 f
					{
						fPrevCheckTime = fCheckTime;
					}
					else
					{
						fPrevCheckTime += _uptTime;
					}
					return true;
				}
				return false;
			case E_UPDATE_TYPE.UPDATE_TYPE_COUNT:
				this.iPrevCheckCount++;
				// With count 3, every third call returns true because the counter resets on
				// firing; a count of 0 fires on every call.
				if(_uptCount == 0 || _uptCount != 0 && this.iPrevCheckCount % _uptCount == 0)
				{
					this.iPrevCheckCount = 0;
					return true;
				}
				return false;
		}
		return true;
	}

	/// <summary>
	/// 업데이트 주기를 변경한다.
	/// </summary>
	/// <param name="_uptTime"></param>
	private void UpdatePeriod(float _uptTime)
	{
		this._uptTime = _uptTime;
		fElapseCheckTime = _uptTime * 1.2f;
		if(fElapseCheckTime > 20f)
		{
			fElapseCheckTime = 20f;
		}
	}

	/// <summary>
	/// 이전 업데이트 시간을 구한다.
	/// </summary>
	/// <returns></returns>
	private float PrevUpdateTime()
	{
		return this.fPrevCheckTime;
	}

	/// <summary>
	/// 이전 업데이트 시간을 _fPrevCheckTime으로 설정한다.
	/// </summary>
	/// <param name="_fPrevCheckTime"></param>
	private void PrevUpdateTime(float _fPrevCheckTime)
	{
		this.fPrevCheckTime = _fPrevCheckTime;
	}

	/// <summary>
	/// 업데이트 시간을 리셋한다.
	/// </summary>
	/// <param name="current"></param>
	private void ResetUpdate(float current)
	{
		this.fPrevCheckTime = current;
	}
}
