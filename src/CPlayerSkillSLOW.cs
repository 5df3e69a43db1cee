using UnityEngine;
using System;

/// <summary>
/// Applies a slow on hit. It tints the target's shader for _S_fDuration seconds, schedules a
/// trigger that restores the shader at the end, scales its animation speed for the same time, and
/// shows a "slow" text above it.
/// </summary>
public class CPlayerSkillSLOW : CPlayerSkill
{
    public CPlayerSkillSLOW()
	{
    }

	public override void Start()
	{
	}
	public override void Update()
	{
	}

    public override void HitAfterProcess(Vector3 vHitPoint, float fHitTime, System.Random randomTable)
    {
        // A missing unit or visual cancels the whole effect, including the colour, the speed and
        // the text.
        if (m_TargetUnit == null || m_TargetUnit.Visual == null || m_OwnerUnit == null || m_OwnerUnit.Visual == null)
        {
            return;
        }

        CTriggerManager triggermanager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
        CUIManager uimanager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);

        Color ColorOutline = Color.blue;
        Color ColorMeterial = Color.white;

        // A positive _S_fRange selects the alternative colour set.
        if (m_stInfo._S_fRange > 0)
        {
            ColorOutline = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            ColorMeterial = new Color(0.17f, 0.03f, 0.32f, 1.0f);
        }
        else
        {
            ColorOutline = new Color(0.29f, 0.56f, 1.0f, 1.0f);
            ColorMeterial = new Color(0.3f, 0.33f, 1.0f, 1.0f);
        } 

        // The tint starts now and lasts _S_fDuration seconds; the restore trigger below is timed
        // to the end of that span.
        triggermanager.CreateTrigger(new CTriggerChangeShaderColor(Time.time, m_stInfo._S_fDuration, m_TargetUnit.iUnitID, m_TargetUnit.iModelShaderLayer, "m4story/outline", "_Color", ColorMeterial, "_OutlineColor", ColorOutline));

        triggermanager.CreateTrigger(new CTriggerRestoreShader(Time.time + m_stInfo._S_fDuration, 0, m_TargetUnit.iUnitID, m_TargetUnit.iModelShaderLayer));

        // Animation speed is scaled by _S_fAttr for _S_fDuration seconds.
        triggermanager.CreateTrigger(new CTriggerAnimSpeed(Time.time, m_stInfo._S_fDuration, m_TargetUnit.iUnitID, m_stInfo._S_fAttr));

        // The text is placed at the target's bound centre, offset back by the target's height.
        uimanager.Add3DText("Prefabs/UI/UISprite_txt_set", m_TargetUnit.v3OffsetOrgBoundCenter + (m_TargetUnit.GetHeight() * (Vector3.back)), "slow", false);
    }
}
