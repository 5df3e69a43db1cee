using UnityEngine;

/// <summary>
/// Keeps every particle system with the same parent and name sharing one start color.
/// </summary>
public class CParticleColor : MonoBehaviour
{
    private CGlobalUI.cParticleColorActive m_ParticleColorActive;

    void Start()
    {
        // The key joins the parent name and own name, so identically named effects under one
        // parent share an entry.
        string ColorControlId = transform.parent.name + "_" + name;

        // The first instance registers its own start color; later ones adopt the stored color.
        if (CSingleton<CGlobalUI>.Instance.m_ParticleColorActive.ContainsKey(ColorControlId) == false)
        {
            m_ParticleColorActive = new CGlobalUI.cParticleColorActive();

            m_ParticleColorActive.m_ControlID = ColorControlId;
            m_ParticleColorActive.m_Color = GetComponent<ParticleSystem>().startColor;

            CSingleton<CGlobalUI>.Instance.m_ParticleColorActive.Add(ColorControlId, m_ParticleColorActive);
        }
        else
        {
            m_ParticleColorActive = CSingleton<CGlobalUI>.Instance.m_ParticleColorActive[ColorControlId];
        }
    }

    public void Update()
    {
        if (GetComponent<ParticleSystem>() != null)
        {
            // Reapplied every frame so a change to the shared entry reaches all instances.
            if (GetComponent<ParticleSystem>().startColor != m_ParticleColorActive.m_Color)
            {
                GetComponent<ParticleSystem>().startColor = m_ParticleColorActive.m_Color;
            }
        }
    }
}
