/*
 * Marks moveTarget for random drifting and scaling. It registers with the shared WiggleUpdater
 * while enabled, and the updater skips it whenever its renderer is not visible.
 */
using UnityEngine;

public class Wiggle : MonoBehaviour
{
	public Transform moveTarget;
	public float moveSpeed = 1;
	public float moveMax = 1;
	public float scaleSpeed = 1;
	public float scaleMax = 0.25f;

	Renderer m_renderer;

	public bool isVisible { get { return m_renderer.isVisible; } }

	void Awake()
	{
		m_renderer = moveTarget.GetComponent<Renderer>();
	}

	void OnEnable()
	{
		WiggleUpdater.instance.AddObject(this);	
	}

	void OnDisable()
	{
		WiggleUpdater.instance.RemoveObject(this);
	}
}
