/*
 * One key/value entry of a LocalizedString: key is the language code, value the text.
 */
[System.Serializable]
public class KeyValuePair
{
	public string key;
	public string value;
}
