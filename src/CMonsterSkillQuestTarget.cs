/*
 * Pulses the owner's outline shader colours every frame on a 3-second cycle, skipping frames where
 * the layer's shader name is m4story/outline; the skill never ends itself.
 */
using UnityEngine;

public class CMonsterSkillQuestTarget : CMonsterSkill
{
	private float m_fPlayTime0;
	private float m_fFlashTime = 1.5f;

	public CMonsterSkillQuestTarget() : base()
	{

	}

	public override void Start()
	{
	}

	public override void Update()
	{
		CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		if(pVisualManager.GetShaderName(m_clsSelf.iModelShaderLayer) == "m4story/outline")
		{
			return;
		}
		
		// m_fPlayTime0 runs from 0 to 2×m_fFlashTime (3 s), then resets to 0.
		m_fPlayTime0 += Time.deltaTime;
		
		if(m_fFlashTime * 2 < m_fPlayTime0)
		{
			m_fPlayTime0 = 0.0f;
		}

		// Outer blue ramps 0→1 over the first 1.5 s and back to 0 over the next 1.5 s; inner alpha
		// is its inverse. For example, at 0.75 s or 2.25 s both are 0.5.
		Color outColor = Color.yellow;
		if(m_fPlayTime0 < m_fFlashTime)
		{
			outColor.b = m_fPlayTime0 / m_fFlashTime;
		}
		else
		{
			outColor.b = (m_fFlashTime - (m_fPlayTime0 - m_fFlashTime)) / m_fFlashTime;
		}
		
		Color innerColor = Color.yellow;
		if(m_fPlayTime0 < m_fFlashTime)
		{
			innerColor.a = m_fPlayTime0 / m_fFlashTime;
			innerColor.a = 1.0f - innerColor.a;
		}
		else
		{
			innerColor.a = (m_fFlashTime - (m_fPlayTime0 - m_fFlashTime)) / m_fFlashTime;
			innerColor.a = 1.0f - innerColor.a;
		}

		pVisualManager.ChangeShaderColor(m_clsSelf.iModelShaderLayer, "m4story/outline", "_Color", outColor, "_OutlineColor", innerColor);
	}
}
