/*
 * Changes the scene's global fog: any 2D collider entering this trigger sets only the fog color,
 * while SetGlobalFog applies the mode, density and distances.
 */
using UnityEngine;

public class EditFogColor : MonoBehaviour
{
    public Color color;

    public FogMode fogMode;
    public float fogDensity = 0;
    public float startFog = 0;
    public float endFog = 0;

    void OnTriggerEnter2D(Collider2D other)
    {
        RenderSettings.fogColor = color;
    }

    public void SetGlobalFog()
    {
        RenderSettings.fogMode = fogMode;
        RenderSettings.fogDensity = fogDensity;
        // Start and end distances only matter in linear fog mode; density applies to the
        // exponential modes.
        RenderSettings.fogStartDistance = startFog;
        RenderSettings.fogEndDistance = endFog;
    }
}
