using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adds and strips Unity rich-text bold and colour tags, either around a whole string or around
/// every occurrence of a substring. The colour helpers assume the opening tag produced by
/// ColorUtility.ToHtmlStringRGB, "&lt;color=#RRGGBB&gt;", which is always 15 characters long. The
/// substring remover pairs tags by balancing nested opening and closing tags. Every method returns
/// a new string.
/// </summary>
public static class StringExtentions  {

    /// <summary>
    /// Wrap string in <b></b> (bold part)
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public static string SetBold(this string text)
    {
        // Both ends must already be tags; text that only has inner bold parts is wrapped again.
        if (text.StartsWith("<b>") && text.EndsWith("</b>"))
            return text;
        return "<b>" + text + "</b>";
    }

    /// <summary>
    /// Wrap only a specific part in <b></b>
    /// </summary>
    /// <param name="text"></param>
    /// <param name="boldPart"></param>
    /// <returns></returns>
    public static string SetBold(this string text, string boldPart)
    {
        // If any occurrence is already bold, nothing changes; otherwise Replace wraps every
        // occurrence.
        if (text.Contains("<b>" + boldPart + "</b>"))
            return text;
        return text.Replace(boldPart, "<b>" + boldPart + "</b>");
    }

    /// <summary>
    /// Remove <b></b> wrapping
    /// </summary>
    /// <param name="text"></param>
    /// <param name="boldPart"></param>
    /// <returns></returns>
    public static string RemoveBold(this string text, string boldPart)
    {
        return text.Replace("<b>" + boldPart + "</b>", boldPart);
    }

    /// <summary>
    /// Wrap string in <color></color>
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public static string SetColor(this string text, Color color)
    {
        return "<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">" + text.RemoveColor() + "</color>";
    }

    /// <summary>
    /// Wrap a specific part of a string in <color></color>
    /// </summary>
    /// <param name="text"></param>
    /// <param name="colorPart"></param>
    /// <returns></returns>
    public static string SetColor(this string text, string colorPart, Color color)
    {
        // First unwraps colour tags that enclose the part, then wraps every occurrence in the new
        // colour.
        return text.RemoveColor(colorPart).Replace(colorPart, "<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">" + colorPart + "</color>");
    }

    /// <summary>
    /// Remove <color></color> wrapping
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public static string RemoveColor(this string text)
    {
        if (!text.StartsWith("<color=#") || !text.EndsWith("</color>"))
            return text;
        // Drops the 15-character opening tag and the 8-character closing tag.
        string a = text.Remove(0, 15);
        return a.Remove(a.Length - 8, 8);
    }

    /// <summary>
    /// Remove <color></color> wrapping for the a specific given string and at a given index 
    /// </summary>
    /// <param name="text"></param>
    /// <param name="colorPart"></param>
    /// <returns></returns>
    public static string RemoveColor(this string text, string colorPart, int startingIndex = 0)
    {
        // Searches for the part at or after startingIndex. If there is no occurrence, text is
        // returned unchanged, which also ends the recursion.
        int indexStart = text.IndexOf(colorPart, startingIndex);
        if (indexStart == -1)
        {
            return text;
        }
        int length = text.Length;
        string textFocus = text;
        // embedLevel counts closing tags not yet matched; reaching 1 means a closing tag encloses
        // the part.
        int embedLevel = 0;
        for (int i = indexStart + colorPart.Length; i < length; i++)
        {
            if (textFocus[i] == '<')
            {
                if (i + 8 <= length && textFocus.Substring(i, 8) == "<color=#")
                    embedLevel--;
                if (i + 8 <= length && textFocus.Substring(i, 8) == "</color>")
                {
                    embedLevel++;
                    if (embedLevel == 1)
                    {
                        textFocus = textFocus.Remove(i, 8);
                        break;
                    }

                }
            }
        }

        // No enclosing closing tag was found after the part, so there is nothing to unwrap.
        if (embedLevel != 1)
            return text;
        // Walks back from the part. Closing tags raise the level and opening tags lower it, so the
        // opening tag that brings it to 0 is the partner of the removed closing tag.
        for (int i = indexStart; i >= 0; i--)
        {
            if (textFocus[i] == '<')
            {
                if (textFocus.Substring(i, 8) == "<color=#")
                {
                    embedLevel--;
                    if (embedLevel == 0)
                    {
                        textFocus = textFocus.Remove(i, 15);
                        // Restarts from the beginning so that further enclosing wrappers are
                        // peeled too. Example: in "a<color=#FF0000>b</color>" with part "b", the
                        // "</color>" at 17 is removed, then the opening tag at 1, giving "ab". The
                        // next call finds no closing tag and returns.
                        return RemoveColor(textFocus, colorPart);
                    }
                }
                if (textFocus.Substring(i, 8) == "</color>")
                {
                    embedLevel++;
                }
            }
        }
        // No partner opening tag precedes this occurrence, so the search moves on to the next
        // occurrence in the unmodified text.
        return RemoveColor(text, colorPart, indexStart + colorPart.Length);
    }

    /// <summary>
    /// Remove first and last letters of a string
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public static string RemoveFirstAndLastLetter(this string text)
    {
        // Strings shorter than two characters throw ArgumentOutOfRangeException.
        return text.Remove(text.Length - 1, 1).Remove(0, 1);
    }
}
