// Stand-in for TextMesh Pro's TextMeshProUGUI and TMP_FontAsset: text is kept and measured with a fixed glyph box (engine stand-in, see README).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public enum TextAlignmentOptions { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public class TMP_FontAsset : ScriptableObject
	{
		public float normalSpacingOffset;
	}

	public class TextMeshProUGUI : Graphic
	{
		// Every character is drawn this wide and every line this high.
		public const float CharacterWidth = 10f;
		public const float LineHeight = 20f;

		public string text = "";
		public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
		[SerializeField] TMP_FontAsset fontAsset;

		// A text always has a font, like TMP's default one.
		public TMP_FontAsset font
		{
			get { return fontAsset != null ? fontAsset : (fontAsset = ScriptableObject.CreateInstance<TMP_FontAsset>()); }
			set { fontAsset = value; }
		}

		public float alpha
		{
			get { return color.a; }
			set { color.a = value; }
		}

		public void SetText(string sourceText)
		{
			text = sourceText;
		}

		// Rendered values are measured from the current text on demand, so no mesh needs rebuilding.
		public void ForceMeshUpdate()
		{
		}

		// The size the given text takes when drawn, as TMP_Text.GetPreferredValues(string) gives it.
		public Vector2 GetPreferredValues(string sourceText)
		{
			return Measure(sourceText, false);
		}

		public Vector2 GetRenderedValues(bool onlyVisibleCharacters)
		{
			return string.IsNullOrEmpty(text) ? Vector2.zero : Measure(text, onlyVisibleCharacters);
		}

		// The widest line and the line count, in glyph boxes; trimmed lines leave out trailing blanks.
		static Vector2 Measure(string sourceText, bool trimmed)
		{
			string[] lines = sourceText.Split('\n');
			int widest = 0;
			foreach (string line in lines)
				widest = Math.Max(widest, (trimmed ? line.TrimEnd() : line).Length);
			return new Vector2(widest * CharacterWidth, lines.Length * LineHeight);
		}
	}
}
