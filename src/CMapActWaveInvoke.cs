/*
 * Summons monster waves from a wave entry in the map manager. Each call is throttled, then decides
 * whether a wave is due and spawns it: the first wave comes at once, a dieAll wave waits until
 * every saved unit is gone plus the regen delay, and other waves follow each regen delay, with
 * remove mode clearing the old wave first. A finite wave count sets bRestart once it is used up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CMapActWaveInvoke : CMapAction
{
	// Fields
	// wave정보 키
	private int			mnKey;
	// 소환한 웨이브 수
	private ushort		mnWaveCount = 0;
	// 최초 소환
	private bool		mbFirst = false;
	// 소환된 몬스터 저장
	private int[]		marrSaveUnit;
	/// <summary>
	/// One flag per regen point, true once a summon in the current wave has taken that point.
	/// </summary>
	private bool[]		marrMonsterUsing;
	// 소환 체크 타임
	private float		mnChkTime;
	private bool		mbInvoking = false;
	private float		mnCheckTime;

	// Method
	public CMapActWaveInvoke(int nKey)
	{
		this.Index = e_Action.waveInvoke;
		this.mnKey = nKey;
	}

	public override void Action(CGameMain gameMain)
	{
		// 몬스터 사망확인
		CMapManager mapManager = (CMapManager)gameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
		// Without a wave entry nothing runs, not even the start-time mark.
		if(mapManager.WaveInfo.ContainsKey(mnKey) == false)	return;
		stWaveInfo waveInfo = mapManager.WaveInfo[mnKey];

		if(bStart == false)
		{
			bStart = true;
			WTime = gameMain.GameTime();
			bStart= true;
		}

		// 1초 간격 Update
		if(Time.time < mnCheckTime + 1.0f)	return;
		// The throttle uses Time.time, while the regen delays below use gameMain.GameTime().
		mnCheckTime = Time.time;

		CCardControl cardControl;
		// 소환확인
		if(mbInvoking == false)
		{
			// 최초 소환
			if(mbFirst == false)
			{	
				mbFirst = true;
				mbInvoking = true;

				// Both arrays are sized once from the first wave's entry and reused by every later
				// wave.
				marrSaveUnit = new int[waveInfo.byCount];
				marrMonsterUsing = new bool[waveInfo.lstRegenKeys.Count];
				// Setting mnChkTime to now lets the spawn block run in this same call.
				mnChkTime = gameMain.GameTime();
			}
			else if(waveInfo.eRemoveMonster == stWaveInfo.e_RemoveMonster.dieAll)
			{
				mbInvoking = true;

				// 모든 몬스터가 죽었는지 체크
				CUnitManager unitManager = (CUnitManager)gameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
				// Any saved unit still found leaves the wave not due; once all are gone, e.g. at
				// time 100 with delay 5, spawning waits until 105.
				for(int i = 0; i < waveInfo.byCount; ++i)
				{
					if(unitManager.GetUnit(marrSaveUnit[i]) != null)
					{
						mbInvoking = false;
						break;
					}
				}

				if(mbInvoking == true)
				{
					mnChkTime = gameMain.GameTime() + waveInfo.fRegenDelay;

				}
			}
			else if(mnChkTime + waveInfo.fRegenDelay < gameMain.GameTime())
			{
				// Without remove mode mnChkTime stays at now, so the wave spawns in this same
				// call.
				mnChkTime = gameMain.GameTime();
				mbInvoking = true;

				//웨이브 체크타임 리무브 타입이 remove일 경우
				CUnitManager unitManager = (CUnitManager)gameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);

				if (waveInfo.eRemoveMonster == stWaveInfo.e_RemoveMonster.@remove) // waveInfo.mnRemove 은 리무브 타입
				{
					CUnit unit;
					for(int i = 0; i < marrSaveUnit.Length; ++i)
					{
						unit = unitManager.GetUnit(marrSaveUnit[i]);
						if(unit == null) continue;
						if((int)unit.UnitType == 0) continue;
						if(unit.UnitInfo == null) continue;

						unit.UnitInfo.m_bRemove = true;
						unit.Idle(false);
						float fDelay = 1.3f;
						if(unit.UnitType == CUnit.e_UnitType.Object)
						{
							fDelay = 1.3f;
						}

						CTriggerManager triggerManager = (CTriggerManager)gameMain.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
						triggerManager.CreateTrigger(new CTriggerRemoveUnitAddRemoveCount(Time.time + fDelay, 0.0f, unit.iUnitID));
						// The fade trigger is scheduled 1 s before the removal trigger.
						triggerManager.CreateTrigger(new CTriggerSetSkinnedMeshTextureAlphaFadeOut(Time.time + fDelay - 1.0f, 1.0f, unit.iModelShaderLayer, "_Color"));
					}
					mnChkTime = gameMain.GameTime() + 1.5f;	// 리무브 연출 밀리는것 방지
				}
			}
		}

		// 몬스터 소환
		if(mbInvoking == true
			&& mnChkTime <= gameMain.GameTime())
		{
			mbInvoking = false;
			for(int i = 0; i < waveInfo.lstRegenKeys.Count; ++i)
			{
				// All regen points are freed at each wave's start, so points stay unique only
				// within one wave.
				marrMonsterUsing[i] = false;
			}

			// 모든 몬스터를 소환했는지 체크
			if(mnWaveCount < waveInfo.wWaveCount
				|| waveInfo.wWaveCount == 0)
			{
				// A wave count of 0 means no limit.
				mnWaveCount++;
				cardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
				List<stMapRegen> lstMapRegen = null;
			
				int nCardKey = 0;
				int nRegenKey = 0;
				for(byte i = 0; i < waveInfo.byCount; ++i)
				{
					if(waveInfo.eRandomPlace == stWaveInfo.e_RandomPlace.locked)
					{
						// Slots past the monster list use its first entry, e.g. three slots and
						// list {7, 9} summon 7, 9, 7.
						if(waveInfo.lstMID.Count <= i)
						{
							nCardKey = waveInfo.lstMID[0];
						}
						else
						{
							nCardKey = waveInfo.lstMID[i];
						}
						nRegenKey = 0;
					}
					else if(waveInfo.eRandomPlace == stWaveInfo.e_RandomPlace.random)
					{
						nCardKey = waveInfo.lstMID[CDefine.RANDOM.Next(0, waveInfo.lstMID.Count)];
						// The range shrinks by i because each earlier summon in this wave has
						// already used one regen point; once every point is used they are all
						// freed below, and the count starts again.
						nRegenKey = CDefine.RANDOM.Next(0, waveInfo.lstRegenKeys.Count - i % Math.Max(1, waveInfo.lstRegenKeys.Count));
					}
					else if(waveInfo.eRandomPlace == stWaveInfo.e_RandomPlace.random_place)
					{
						if(waveInfo.lstMID.Count <= i)
						{
							nCardKey = waveInfo.lstMID[0];
						}
						else
						{
							nCardKey = waveInfo.lstMID[i];
						}
						nRegenKey = CDefine.RANDOM.Next(0, waveInfo.lstRegenKeys.Count - i % Math.Max(1, waveInfo.lstRegenKeys.Count));
					}

					stCardInfo sCardInfo = cardControl.GetCardInfo(nCardKey);
					// An unknown card stops the rest of this wave; slots already reserved stay.
					if(sCardInfo.nIndex == 0)
					{
						CDefine.DebugLogError("sCardInfo null: " + nCardKey);
						break;
					}

					// 랜덤 소환
					int	nIndex = 0;

					// 사용하지 않은 몬스터 중 카운트
					for(int j = 0; j < waveInfo.lstRegenKeys.Count; ++j)
					{
						// nIndex counts free points seen so far and the loop takes the
						// (nRegenKey+1)-th, e.g. usage {no, yes, no} with key 1 picks the third
						// point.
						if(marrMonsterUsing[j] == false)
						{
							nIndex++;
						}
						if(nRegenKey == nIndex - 1)
						{
							marrMonsterUsing[j] = true;
							lstMapRegen = mapManager.GetlstMapRegen(waveInfo.lstRegenKeys[j]);
							break;
						}
					}

					// 모든 몬스터를 사용했을 경우
					if(nIndex == 0)
					{
						// nIndex stays 0 only when no point was free, so all are freed and the
						// same search repeats.
						for(int j = 0; j < waveInfo.lstRegenKeys.Count; ++j)
						{
							marrMonsterUsing[j] = false;
						}

						for(int j = 0; j < waveInfo.lstRegenKeys.Count; ++j)
						{
							if(marrMonsterUsing[j] == false)
							{
								nIndex++;
							}
							if(nRegenKey == nIndex - 1)
							{
								marrMonsterUsing[j] = true;
								lstMapRegen = mapManager.GetlstMapRegen(waveInfo.lstRegenKeys[j]);
								break;
							}
						}
					}
					
					if(lstMapRegen == null)
					{
						CDefine.DebugLogError("lstMapRegen null: " + nRegenKey);
						break;
					}

					CUnitManager unitManager = (CUnitManager)gameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
					// SetSaveUnit stores unit keys under this same slot index, which the dieAll
					// and remove checks read.
					unitManager.ReserveCreateMonster(Cardinal, i, sCardInfo.nIndex, lstMapRegen[0].iIndex, false);
				}
			}
			// WaveInfo 소환 제한 카운트 초과
			else if(0 < waveInfo.wWaveCount)
			{
				// Only a used-up finite limit sets bRestart; mnWaveCount is not reset here.
				bRestart = true;
			}
		}
	}

	public void SetSaveUnit(int unitKey, byte index)
	{
		// Indexes past the slot array are ignored.
		if(index < marrSaveUnit.Length)
		{
			marrSaveUnit[index] = unitKey;
		}
	}

	public int nKey
	{
		get { return mnKey; }
	}
}
