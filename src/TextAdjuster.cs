/*
 * Rewraps a TextMeshProUGUI's text by inserting line breaks at spaces, limited either by pixel
 * width or by character count, and returns the rendered size. Rebuild caches the text component,
 * which the width splitter needs for measuring. It then joins the lines with newlines and measures
 * either this text or a secondary one, whichever is longer.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

using Sirenix.OdinInspector;

[RequireComponent(typeof(TextMeshProUGUI))]
public class TextAdjuster : MonoBehaviour
{
	public int maxLines = 3;
	public TextAdjustingType textAdjustingType;
	[ShowIf("AdjustingTypeWidth")]
	public int maxTextWidth;
	[HideIf("AdjustingTypeWidth")]
	public int maxCharacterCountPerLine;

	TextMeshProUGUI uiText;

	public Vector2 Rebuild(TextMeshProUGUI uiTextSecondary = null)
	{
		uiText = GetComponent<TextMeshProUGUI>();

		List<string> strings = textAdjustingType == TextAdjustingType.Width ? TextBasedOnWidth(uiText.text, maxTextWidth) : TextBasedOnCharactersCount(uiText.text, maxCharacterCountPerLine);

		string s = string.Empty;
		// Both splitters return at least one line, so the last index is valid; that line's length
		// seeds the search for the longest line in characters.
		int stringsLargestLineLength = strings[strings.Count - 1].Length;

		for (int i = 0; i < strings.Count - 1; i++)
		{
			s += strings[i] + "\n";
			if (strings[i].Length > stringsLargestLineLength)
            {
				stringsLargestLineLength = strings[i].Length;
            }
		}

		s += strings[strings.Count - 1];

		uiText.text = s;
		
		// Having more lines than maxLines only logs a warning; the text is still applied.
		if (strings.Count > maxLines)
			Debug.LogWarning("To be set properly inside the button, the text must have at most two lines. Correct the font size or max width");

		if (uiTextSecondary)
		{
			int secondaryStringLength = uiTextSecondary.text.Length;
			
			// The longer of this text's longest line and the whole secondary text, counted in
			// characters, decides which component is measured.
			bool firstOne = stringsLargestLineLength > secondaryStringLength;
			
			stringsLargestLineLength = firstOne ? stringsLargestLineLength : secondaryStringLength;
			
			uiText = firstOne ? uiText : uiTextSecondary;
		}

		// Canvases and the mesh are refreshed so that GetRenderedValues sees the new line breaks.
		Canvas.ForceUpdateCanvases();
		uiText.ForceMeshUpdate();
		return uiText.GetRenderedValues(true);
	}


	private bool AdjustingTypeWidth()
	{
		return textAdjustingType == TextAdjustingType.Width;
	}

	private List<string> TextBasedOnWidth(string text, int maxWidth)
	{
		string tempString = text;
        List<string> result;
        
        if (CalculateLength(tempString) > maxWidth)
		{
			string[] tempStringsArray = tempString.Split(' ');

			// Words are dropped from the end, each with its leading space, until the line fits.
			// The loop stops before word 0, so a first word wider than the limit forms a line on
			// its own.
			for (int i = tempStringsArray.Length - 1; i > 0; i--)
			{
				if (tempString.Length - tempStringsArray[i].Length - 1 >= 0)
				{
					tempString = tempString.Remove(tempString.Length - tempStringsArray[i].Length - 1, tempStringsArray[i].Length + 1);
				}
				
				if (CalculateLength(tempString) <= maxWidth)
				{
					break;
				}
			}
		}

		result = new List<string> { tempString };

        // The kept line and the space after it are cut off, and the rest is split recursively.
        if (tempString.Length + 1 < text.Length)
        {
            result.AddRange(TextBasedOnWidth(text.Remove(0, tempString.Length + 1), maxWidth));
        }

        return result;
	}

	private static List<string> TextBasedOnCharactersCount(string text, int maxCharactersPerLine)
	{
		string tempString = text;
        List<string> result;
        
        // Same algorithm counting characters. With a limit of 10, "the quick brown fox" loses fox
        // and then brown, leaving "the quick" (9); the rest, "brown fox", fits as line two.
        if (tempString.Length > maxCharactersPerLine)
		{
			string[] tempStringsArray = tempString.Split(' ');

			for (int i = tempStringsArray.Length - 1; i > 0; i--)
			{
				if (tempString.Length - tempStringsArray[i].Length - 1 >= 0)
				{
					tempString = tempString.Remove(tempString.Length - tempStringsArray[i].Length - 1, tempStringsArray[i].Length + 1);
				}

				if (tempString.Length <= maxCharactersPerLine)
				{
					break;
				}
			}
		}

		result = new List<string> { tempString };

        if (tempString.Length + 1 < text.Length)
        {
            result.AddRange(TextBasedOnCharactersCount(text.Remove(0, tempString.Length + 1), maxCharactersPerLine));
        }
        
        return result;
    }

	private float CalculateLength(string text)
	{
		// Preferred width in the current font; uiText must already have been set by Rebuild.
		return uiText.GetPreferredValues(text).x;
	}
}
