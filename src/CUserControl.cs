using UnityEngine;
using System.Collections.Generic;
using System;

public class CUserControl : CControl
{
	CUser mpUser;



	long mlSeqIndex;
	/// <summary>
	/// Every access goes through lock(mhsUser), and mpUser is also changed inside that lock.
	/// </summary>
	Dictionary<long, CUser> mhsUser = new Dictionary<long, CUser>();	// 로비에서 관리하는 유저 리스트
	
	public CUserControl(CControl.EControlID id, float fNextControlTime) :
	base(id, fNextControlTime)
	{
	}
	
	public override void OnDestroy()
	{
		ClearUser();
		
		lock (mhsUser)
		{
			mhsUser = null;
		}
	}

	void ClearUser()
	{
		// User Destroy
		lock (mhsUser)
		{
			// collection의 값에 대한 수정을 하면 error상황이 발생할 수 있으므로... key를 가지고 수정한다.
			List<long> keyList = new List<long>();
			foreach(long key in mhsUser.Keys)
			{
				keyList.Add(key);
			}

			for (int i = 0; i < keyList.Count; ++i)
			{
				mhsUser[keyList[i]] = null;
				mhsUser.Remove(keyList[i]);
			}
			mhsUser.Clear();
			mpUser = null;
			
		}
	}
	#region main thread

	public override void Init()
	{
	}

	public override void LoadFromFile()
	{
		// 테이블 로드가 완료 되었으면 카운트를 증가 시킨다.
		CSingleton<CClient>.Instance.AddControlLoadComplete();
	}

	public override void Update()
	{
	}

	#endregion

	#region sub thread
	/// <summary>
	/// Every user other than liUIndex is destroyed and removed, and the cached pointer is reset.
	/// </summary>
	public void RemoveUserExceptMe(long liUIndex)
	{
		lock (mhsUser)
		{
			List<long> keyList = new List<long>();
			foreach(long key in mhsUser.Keys)
			{
				if(key == liUIndex)
					continue;
                
				keyList.Add(key);
			}
			
			for (int i = 0; i < keyList.Count; ++i)
			{
				mhsUser[keyList[i]].OnDestroy();
				mhsUser[keyList[i]] = null;
				mhsUser.Remove(keyList[i]);
			}
			
			keyList.Clear();
			keyList = null;
			mpUser = null;
		}	
	}

	/// <summary>
	/// Moves an entry to a new key and writes the new key into the user, so the key and AccountID
	/// stay equal.
	/// </summary>
	public void EditUserSeq(long liBeforeSeq, long liAfterSeq) {
		lock (mhsUser)
		{
			if (!SetUser(liBeforeSeq))
				return;

			mhsUser.Remove(liBeforeSeq);

			// idx를 고유 ID로 바꾼다. ( 서버에서 준 ID만 있었던 유저에 대해 )
			mpUser.AccountID = liAfterSeq;

			// 유저 맵에 담으면 된다.
			mhsUser[liAfterSeq] = mpUser;
		}
	}
	
	/// <summary>
	/// Returns 0 when the ID is already present, in which case the existing entry is kept.
	/// </summary>
	public long AddUser(CUser cUser)
	{
		lock (mhsUser)
		{
			if ( !mhsUser.ContainsKey(cUser.AccountID) )
			{
				mhsUser.Add(cUser.AccountID, cUser);
				return cUser.AccountID;
			}
		}
		
		return 0;
	}
	
	// 하나를 셋팅하는 로직은 해당 로직을 처리하는 부분과 분리하여 낸다.
	public CUser GetUser(long liUIndex)
	{
		lock (mhsUser)
		{
			if (!SetUser(liUIndex))
				return null;
		
			// mpUser is read while the lock is still held, so it is the user SetUser selected.
			return mpUser;
		}
	}
	// 호출하고 나면 mpUser는 등록된 유저를 가리키도록 한다.
	public bool SetUser(long liUIndex)
	{
		lock (mhsUser)
		{
			// 이 유저를 이미 가리키고 있다면 그냥 사용한다.
			if(mpUser != null && mpUser.AccountID == liUIndex)
				return true;

			mpUser = null;

			if (mhsUser.ContainsKey(liUIndex))
			{
				mpUser = mhsUser[liUIndex];
				return true;
			}
		}
		
		return false;
	}

	public CUser GetUser(string szUID)
	{
		lock (mhsUser)
		{
			if (!SetUser(szUID))
				return null;

			return mpUser;
		}
	}
	// 호출하고 나면 mpUser는 등록된 유저를 가리키도록 한다.
	public bool SetUser(string szUID)
	{
		lock (mhsUser)
		{
			// 이 유저를 이미 가리키고 있다면 그냥 사용한다.
			if(mpUser != null && mpUser.szUID == szUID)
				return true;

			mpUser = null;

			// Linear search by UID, returning the first match.
			foreach(long key in mhsUser.Keys)
			{
				if (mhsUser.ContainsKey(key) && mhsUser[key].szUID == szUID)
				{
					mpUser = mhsUser[key];
					return true;
				}
			}
		}

		return false;
	}

	// 인덱스를 가진 Map의 유저에 대한 삭제
	public bool RemoveUser(long liUIndex)
	{
		if (!SetUser(liUIndex))
			return false;

		lock (mhsUser)
		{
			mpUser = null;
			mhsUser.Remove(liUIndex);
		}
		return true;
	}

	public void RemoveUserDisconnect()
	{
		lock (mhsUser)
		{
			// collection의 값에 대한 수정을 하면 error상황이 발생할 수 있으므로... key를 가지고 수정한다.
			List<long> keyList = new List<long>();
			foreach (long key in mhsUser.Keys)
			{
				// Null entries are removed. Users flagged as disconnected are removed too once
				// they have been idle for more than 1800 seconds (30 minutes).
				mpUser = mhsUser[key];

				if (mpUser == null)
				{
					keyList.Add(key);
				}
				else if (mpUser.bIsDisconnect)
				{
					long peocessTick = DateTime.Now.Ticks - mpUser.updateTick.Ticks;
					TimeSpan t = new TimeSpan(peocessTick);
					if(t.TotalSeconds > 1800)
					{
						keyList.Add(key);						
					}
				}
			}

			for(int i = 0; i < keyList.Count; ++i)
			{
				mhsUser.Remove(keyList[i]);
			}

			keyList.Clear();

			mpUser = null;
		}
	}

	
	// Index Number에 대한 생산은 제어문으로 구성.
	public long CreateUserSeq()
	{
		return ++mlSeqIndex;
	}
	
	public int UserCount()
	{
		lock(mhsUser)
		{
			return mhsUser.Count;
		}
	}
	
	/// <summary>
	/// Exposes the live dictionary. Callers must lock it themselves, and the setter replaces the
	/// lock object.
	/// </summary>
	public Dictionary<long, CUser> _UserSlotDic
	{
		get {
			return mhsUser;
		}
		set {
			mhsUser = value;
		}
	}

	#endregion

	/// <summary>
	/// Set while the user's gear is being dismantled; bots made meanwhile are two levels lower.
	/// </summary>
	public bool isDismantlement;
}
