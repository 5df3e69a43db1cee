/*
 * Base class for timed actions. Each instance holds a start and finish time, an index, a done flag
 * and a list of managers looked up by ID, and subclasses supply Start, Update and OnDestroy. The
 * second constructor argument is a duration, not an end time.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class CTrigger
{
	private float _start;

	private float _finish;

	private int _index;

	private bool _isDone;

	private List<CManager> _listManager;

	public List<CManager> ManagerList
	{
		get
		{
			return _listManager;
		}
		set
		{
			_listManager = value;
		}
	}

	public float StartTime
	{
		get
		{
			return _start;
		}
		set
		{
			_start = value;
		}
	}

	public float FinishTime
	{
		get
		{
			return _finish;
		}
		set
		{
			_finish = value;
		}
	}

	public int Index
	{
		get
		{
			return _index;
		}
		set
		{
			_index = value;
		}
	}

	public bool IsDone
	{
		get
		{
			return _isDone;
		}
		set
		{
			_isDone = value;
		}
	}

	public CTrigger(float fStarttime, float fFinishtime)
	{
		// A start of 0 means now, so 0 at Time.time 5 with a duration of 2 spans 5 to 7.
		_start = ((fStarttime == 0f) ? Time.time : fStarttime);
		_finish = _start + fFinishtime;
		_index = -1;
	}

	public CTrigger(float fStarttime, float fFinishtime, int index)
	{
		_start = ((fStarttime == 0f) ? Time.time : fStarttime);
		_finish = _start + fFinishtime;
		_index = index;
	}

	public CManager Manager(CManager.EManagerID manager_id)
	{
		if (_listManager == null)
		{
			return null;
		}
		// The list is indexed by the enum's numeric value; a missing list or an ID past its end
		// yields null.
		if ((int)manager_id < _listManager.Count)
		{
			return _listManager[(int)manager_id];
		}
		return null;
	}

	public abstract void Start();

	public abstract void OnDestroy();

	public abstract void Update();

	public virtual void FinishUpdate()
	{
	}
}
