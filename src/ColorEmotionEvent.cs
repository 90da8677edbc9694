/*
 * Tints a MeshRenderer through a MaterialPropertyBlock, blending a shader color property between
 * from and to as progress rises, so the shared material itself is never edited.
 */
using UnityEngine;

public class ColorEmotionEvent : ProgressiveEmotionEvent {
	[Header("Renderer Properties")]
	public MeshRenderer meshRenderer;
	public string colorPropertyName = "_Color";
	public bool affectAlphaChannel;

	public bool useStartColor = true;
	[ConditionalHide("useStartColor", hideInInspector = true, inverse = true)]
	public Color from = Color.white;
	public Color to = Color.white;

	private int m_colorPropertyID;
	/// <summary>
	/// One block is shared by every instance and created on the first Init, so Init must run before
	/// any progress update.
	/// </summary>
	private static MaterialPropertyBlock s_materialPropertyBlock;

	private void Reset() {
		meshRenderer = transform.GetNearestComponent<MeshRenderer>();
	}

	public override void Init() {
		m_colorPropertyID = Shader.PropertyToID(colorPropertyName);
		if (useStartColor) {
			from = meshRenderer.sharedMaterial.GetColor(m_colorPropertyID);
		}

		if (s_materialPropertyBlock == null) {
			s_materialPropertyBlock = new MaterialPropertyBlock();
		}
	}

	protected override void OnProgressUpdate(float progress) {
		// Alpha is read from the shared material, so unless affectAlphaChannel is set, the
		// material's own alpha is kept.
		float alphaValue = meshRenderer.sharedMaterial.GetColor(m_colorPropertyID).a;
		Color c = Color.Lerp(from, to, progress);
		if (!affectAlphaChannel) {
			c.a = alphaValue;
		}

		// The block is cleared first so values set on it by another instance do not carry over to
		// this renderer.
		s_materialPropertyBlock.Clear();
		s_materialPropertyBlock.SetColor(m_colorPropertyID, c);
		meshRenderer.SetPropertyBlock(s_materialPropertyBlock);
	}

	public override string ToString() {
		string text = string.Empty;
		if (meshRenderer) {
			text += base.ToString() + meshRenderer.name;
		}
		return text;
	}

}
