/*
 * Each frame copies the TextMeshPro text's preferred width into the LayoutElement, capped at
 * maxWidth. For example, 350 with a maxWidth of 300 gives 300.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
[RequireComponent(typeof(LayoutElement))]
public class TextMaxWidth : MonoBehaviour
{
	public float maxWidth;

	private TextMeshProUGUI m_text;
	private LayoutElement m_element;

	void Awake()
	{
		m_text = GetComponent<TextMeshProUGUI>();
		m_element = GetComponent<LayoutElement>();
	}

	private void Update()
	{
		m_element.preferredWidth = m_text.preferredWidth > maxWidth ? maxWidth : m_text.preferredWidth;
	}
}
