/*
 * Installs the assigned textures as scene lightmaps when the component starts, one LightmapData
 * per texture in its far slot, then applies the chosen lightmaps mode.
 */
using UnityEngine;

#pragma warning disable 618
public class RuntimeLightmap : MonoBehaviour
{
    public LightmapsMode lightmapsMode;
    public Texture2D[] lightmapTextures;

    private void Start()
    {
        var lightmaps = new LightmapData[lightmapTextures.Length];
        for (int i = 0; i < lightmaps.Length; i++)
        {
            lightmaps[i] = new LightmapData();
            lightmaps[i].lightmapFar = lightmapTextures[i];
        }

        LightmapSettings.lightmaps = lightmaps;
        LightmapSettings.lightmapsMode = lightmapsMode;
    }

    private void Update()
    {
    }
}
