/*
 * Applies the Hidden/SaturationLevels shader to each camera image, passing the saturation, gamma,
 * and input and output levels set in the inspector.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SaturationLevels : MonoBehaviour
{

    [Range(0.0f, 255.0f)]
    public float minInput = 0.0f;
    [Range(0.0f, 255.0f)]
    public float minOutput = 0.0f;
    [Range(0.0f, 5.0f)]
    public float saturation = 1.0f;
    [Header("Levels")]
    [Range(0.0f, 10.0f)]
    public float gamma = 1.0f;
    [Range(0f,255f)]
    public float maxInput = 255.0f;
    [Range(0f, 255f)]
    public float maxOutput = 255.0f;

    private Material material;

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // The material is created on the first render and reused after that.
        if (material == null)
            material = new Material(Shader.Find("Hidden/SaturationLevels"));
        if (material == null)
        {
            Graphics.Blit(source, destination);
            return;
        }
        material.SetFloat("_Saturation", saturation);
        material.SetFloat("_Gamma", gamma);
        // Level sliders run from 0 to 255 and are scaled to 0 to 1 for the shader, so a minimum
        // input of 51 becomes 0.2.
        material.SetFloat("_MinIn", minInput / 255.0f);
        material.SetFloat("_MaxIn", maxInput / 255.0f);
        material.SetFloat("_MinOut", minOutput / 255.0f);
        material.SetFloat("_MaxOut", maxOutput / 255.0f);
        Graphics.Blit(source, destination, material);
    }
}
