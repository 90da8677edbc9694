/*
 * An on-screen debug log. WriteLine adds entries to the single instance stored in Awake. Update
 * ages the entries, drops expired or surplus ones, and rewrites the Text with the rest joined by
 * newlines.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Text;

public class UIDebug : MonoBehaviour
{
    public static UIDebug _UIDebug;
    public Text text;

    private class line 
    {
        public string text;
        public float timer;

        public line  (string _text)
        {
            text = _text;
            // Each entry stays visible for 5 seconds.
            timer = 5;
        }
    }

    List<line> lines = new List<line>();

    void Awake()
    {
        _UIDebug = this;
    }

    void Update()
    {
        StringBuilder textBuilder = new StringBuilder();
        for (int i = 0; i < lines.Count; i++)
        {
            lines[i].timer -= Time.deltaTime;
            // While more than 10 entries remain, the entry at the current index is removed and the
            // index is retried, so the oldest go first. With 12 entries, the first two are
            // dropped.
            if (lines[i].timer <= 0 || lines.Count > 10)
            {
                lines.RemoveAt(i);
                i--;
                continue;
            }
            textBuilder.Append(lines[i].text + (i != lines.Count - 1 ? "\n" : String.Empty));
            
        }
        text.text = textBuilder.ToString();
    }

    public static void WriteLine(string line, bool toLog = false)
    {
        // Calls are ignored when there is no instance or its object is inactive. In that case the
        // Debug.Log copy is skipped too.
        if (_UIDebug == null || !_UIDebug.gameObject.activeSelf)
            return;
        _UIDebug.lines.Add(new line(line));
        if (toLog)
            Debug.Log(line);
    }
}
