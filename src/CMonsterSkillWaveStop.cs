/*
 * On Start, stops every wave listed in listSummonWaveIndex through the map manager, then ends on
 * the first Update.
 */
using UnityEngine;

public class CMonsterSkillWaveStop : CMonsterSkill
{
	public CMonsterSkillWaveStop() : base()
	{
		
	}

	public override void Start()
	{
		CMapManager pMapManager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
		foreach(int waveIndex in m_stMonsterSkill.listSummonWaveIndex)
		{
			pMapManager.WaveStop(waveIndex);
		}
	}

	public override void Update()
	{
		OnDestroy();
	}
}
