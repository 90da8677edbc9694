/*
 * Image effect, also active in edit mode, that runs each rendered frame through a material built
 * from a shader looked up at Start. Each frame the material is given an advancing time value that
 * wraps after 100, the inspector Value and the source resolution. With no shader the frame is
 * copied unchanged. The material is created on first use and destroyed in OnDisable, so it is
 * rebuilt after each re-enable.
 */
using UnityEngine;

[ExecuteInEditMode]

public class FrankensteinNoiseCam : MonoBehaviour {

	public Shader SCShader;
	float TimeX = 1.0f;
	private Material SCMaterial;
	[Range(-64f, 64f)] public float Value = 32.0f;

	Material material
	{
		get
		{
			// HideAndDontSave keeps the material out of the hierarchy and out of saved scenes, so
			// only the DestroyImmediate in OnDisable frees it.
			if(SCMaterial == null)
			{
				SCMaterial = new Material(SCShader);
				SCMaterial.hideFlags = HideFlags.HideAndDontSave;	
			}
			return SCMaterial;
		}
	}
	
	void Start () 
	{
		// Replaces any shader set in the inspector; if Shader.Find matches nothing it returns null
		// and OnRenderImage falls back to a plain copy.
		SCShader = Shader.Find("Assets/Frankenstein/Graphics/Shaders/FrankensteinNoiseCam");
		if (!SystemInfo.supportsImageEffects) 
		{
			enabled = false;
			return;
		}
	}

	void OnRenderImage (RenderTexture sourceTexture, RenderTexture destTexture) 
	{
		if(SCShader != null)
		{	
			TimeX+=Time.deltaTime;
			// Since deltaTime is in seconds, the value restarts at 0 after about 100 seconds of
			// rendering.
			if (TimeX>100) TimeX = 0;
			material.SetFloat("_TimeX", TimeX);
			material.SetFloat("_Value", Value);
			material.SetVector("_ScreenResolution",new Vector4(sourceTexture.width,sourceTexture.height,0,0));
			Graphics.Blit(sourceTexture, destTexture, material);
		}
		else
		{
			Graphics.Blit(sourceTexture, destTexture);
		}
	}
	// Update is called once per frame
	void Update () 
	{
	}
	
	void OnDisable ()
	{
		if(SCMaterial)
		{
			DestroyImmediate(SCMaterial);
		}
	}


}
