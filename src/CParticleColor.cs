/*
 * Ties a particle system's start colour to an entry in CGlobalUI.ParticleColors. The entry's key
 * is the parent's name and this object's name joined by an underscore. The first instance with a
 * key records its own colour in the entry, and later ones reuse it. Update writes the entry's
 * colour back to the particle system whenever the two differ.
 */
using UnityEngine;

public class CParticleColor : MonoBehaviour
{
    private CGlobalUI.cParticleColorActive m_ParticleColorActive;

    void Start()
    {
        // Example: an object "Fire" under "Torch" uses the key "Torch_Fire". The object needs a
        // parent, since transform.parent is read here.
        string ColorControlId = transform.parent.name + "_" + name;

        if (CSingleton<CGlobalUI>.Instance.ParticleColors.ContainsKey(ColorControlId) == false)
        {
            m_ParticleColorActive = new CGlobalUI.cParticleColorActive();

            m_ParticleColorActive.name = ColorControlId;
            m_ParticleColorActive.color = GetComponent<ParticleSystem>().startColor;

            CSingleton<CGlobalUI>.Instance.ParticleColors.Add(ColorControlId, m_ParticleColorActive);
        }
        else
        {
            m_ParticleColorActive = CSingleton<CGlobalUI>.Instance.ParticleColors[ColorControlId];
        }
    }

    /// <summary>
    /// Relies on Start having filled m_ParticleColorActive; the startColor is written only when it
    /// differs.
    /// </summary>
    public void Update()
    {
        if (GetComponent<ParticleSystem>() != null)
        {
            if (GetComponent<ParticleSystem>().startColor != m_ParticleColorActive.color)
            {
                GetComponent<ParticleSystem>().startColor = m_ParticleColorActive.color;
            }
        }
    }
}
