/*
 * Shows and hides the cinematic bars through the Animator's "Visible" bool. The bars hide after
 * each scene load reported by the SceneController. Awake stores this component in the static
 * field, which other code reads to check isVisible.
 */
using UnityEngine;
using UnityEngine.UI;

public class CinematicBars : MonoBehaviour
{
	public static CinematicBars cinematicBars;
	[SerializeField] private Animator animator;
	private readonly int ParamID = Animator.StringToHash("Visible");
	private Graphic[] children;
	[HideInInspector] public bool isVisible;
	public SceneController sceneController;

	#region Unity callbacks

	void Awake()
	{
		children = GetComponentsInChildren<Graphic>();
		cinematicBars = this;
		sceneController.AfterSceneLoad += AfterSceneLoad;
	}
	#endregion

	public void SetReveal(bool visible)
	{
		isVisible = visible;
		animator.SetBool(ParamID, visible);
	}

	public void SetReveal(bool visible, Color _color)
	{

		// Colors change only when revealing, so hiding keeps the current tint.
		if (visible)
		{
			foreach (Graphic child in children)
			{
				child.color = _color;
			}
		}

		SetReveal(visible);

	}

	private void AfterSceneLoad(string sceneName)
	{
		SetReveal(false);
	}
}
