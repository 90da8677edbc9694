/*
 * Renders each camera image through two passes of one material: pass 0 into a temporary texture
 * the size of the source, and pass 1 into the destination.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PostprocessingBlur : MonoBehaviour
{
    [SerializeField]
    private Material postprocessMaterial;

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        RenderTexture temp = RenderTexture.GetTemporary(source.width, source.height);
        Graphics.Blit(source, temp, postprocessMaterial, 0);
        Graphics.Blit(temp, destination, postprocessMaterial, 1);
        RenderTexture.ReleaseTemporary(temp);
    }
}
