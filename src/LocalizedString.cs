/*
 * Asset keeping text as a list of key-value pairs, with append and key lookup, plus an empty
 * field-marker attribute.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "localized_string", menuName = "Dialog/Localized String")]
public class LocalizedString : ScriptableObject
{
	public List<KeyValuePair>		dictionary = new List<KeyValuePair>();

	public void Add(string key, string value)
	{
		KeyValuePair	pair = new KeyValuePair();
		pair.key = key;
		pair.value = value;
		dictionary.Add(pair);
	}

	public string Get(string key)
	{
		// Add never checks for duplicates, so lookup takes the first matching pair and returns an
		// empty string for a missing key.
		return dictionary.Exists(x => x.key == key) ? dictionary.Find(x => x.key == key).value : string.Empty;
	}
}

[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public class PreviewStringAttribute : System.Attribute
{

}
