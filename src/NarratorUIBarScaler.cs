/*
 * Sizes a UI bar to the narrator text. When TextDisplayer begins, it measures the widest laid-out
 * line, converts that width to the CanvasScaler's reference units and opens the bar at 80% of it.
 * When the text ends, the target width shrinks to 80%. Update eases the width toward the target
 * each frame, or holds it at zero while CinematicBars reports the bars visible. Awake's
 * subscriptions are removed in OnDestroy.
 */
using System.Collections.Generic;
using FictionEngine.Engine;
using UnityEngine;
using UnityEngine.UI;

public class NarratorUIBarScaler : MonoBehaviour
{
	public TextDisplayer textDisplayer;
	private CanvasScaler canvasScaler;
	private RectTransform rectTransform;
	private float targetLenght = 100;
	private float maxLengt = 100;
	private List<UILineInfo> m_lines = new List<UILineInfo>();
	private List<UICharInfo> m_characters = new List<UICharInfo>();

	void Awake()
	{
		canvasScaler = GetComponentInParent<CanvasScaler>();
		textDisplayer.OnBegin += OnBegin;
		textDisplayer.OnEnd += OnEnd;
		rectTransform = GetComponent<RectTransform>();
	}

	void OnDestroy()
	{
		textDisplayer.OnBegin -= OnBegin;
		textDisplayer.OnEnd -= OnEnd;
	}

	private void OnBegin()
	{
		TextGenerator generator = new TextGenerator();
		TextGenerationSettings settings = textDisplayer.textComponent.GetGenerationSettings(textDisplayer.textComponent.rectTransform.rect.size);
		float width = generator.GetPreferredWidth(textDisplayer.textComponent.text, settings);
		width = GetTextLenght();
		// Multiplies by reference width over screen width; for example, 500 px on a 1920 px screen
		// with a 1280 reference gives about 333.
		targetLenght = width * canvasScaler.referenceResolution.x / Screen.width;
		maxLengt = targetLenght;
		rectTransform.sizeDelta = new Vector2( targetLenght * 0.8f, rectTransform.sizeDelta.y );
	}

	private void OnEnd()
	{
		targetLenght *= 0.8f;
	}

	void Update()
	{
		if (CinematicBars.cinematicBars.isVisible)
		{
			rectTransform.sizeDelta = new Vector2( 0, rectTransform.sizeDelta.y );
		}
		else
		{
			// Each frame closes a fraction of the remaining gap set by deltaTime times 2, so the
			// width approaches the target smoothly.
			var value = Mathf.Lerp(rectTransform.sizeDelta.x, targetLenght, Time.deltaTime * 2);
			rectTransform.sizeDelta = new Vector2( value, rectTransform.sizeDelta.y );
		}
	}

	private float GetTextLenght()
	{
		var settings = textDisplayer.textComponent.GetGenerationSettings(textDisplayer.textComponent.rectTransform.rect.size);
		var generator = textDisplayer.textComponent.cachedTextGenerator;

		generator.Populate(textDisplayer.textComponent.text, settings);

		generator.GetLines(m_lines);
		generator.GetCharacters(m_characters);

		var currentLineLen = 0f;
		var maximumLineLen = 0f;
		for (int i = 0; i < m_lines.Count; i++)
		{
			// A line's characters end one before the next line's start index; the last line runs
			// to the end of the character list.
			var lastCharIndex = i < m_lines.Count - 1 ? m_lines[i + 1].startCharIdx - 1 : m_characters.Count;
			for (int j = m_lines[i].startCharIdx; j < lastCharIndex; j++)
			{
				if (float.IsNaN(m_characters[j].charWidth))
				{
					if (!(m_characters[j].charWidth < 1))
						continue;
				}
				currentLineLen += m_characters[j].charWidth;
			}

			if (currentLineLen > maximumLineLen)
			{
				maximumLineLen = currentLineLen;
			}

			// Resetting per line makes the result the widest single line rather than the total.
			currentLineLen = 0f;
		}
		return maximumLineLen;
	}
}
