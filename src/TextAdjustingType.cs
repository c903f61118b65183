/*
 * How TextAdjuster breaks a text into lines: by rendered width or by characters per line.
 */
public enum TextAdjustingType
{
	Width,
	CharactersCount
}
