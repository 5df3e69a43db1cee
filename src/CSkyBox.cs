/*
 * Sets the assigned material as the scene's skybox once, when the component starts.
 */
using UnityEngine;

public class CSkyBox : MonoBehaviour {
    public Material m_mtSkyBox;
    void Start () {
        RenderSettings.skybox = m_mtSkyBox;
	}
	void Update () {
	
	}
}
