/*
 * Runs each rendered camera image through PostProcessMaterial with a single Blit, and does nothing
 * when no material is assigned.
 */
using UnityEngine;
using UnityEngine.Rendering;

[ExecuteInEditMode]
public class ApplyPostProcessMaterial : MonoBehaviour
{
    public Material PostProcessMaterial;
    
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (PostProcessMaterial == null)
        {
            return;
        }
        Graphics.Blit(source, destination, PostProcessMaterial);
    }
}
