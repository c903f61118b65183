/*
 * Odin-serialized asset mapping string keys to dialogue variable data; Odin serialization is used
 * because Unity does not serialize dictionaries itself.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;

public class DialogueTable : SerializedScriptableObject
{
    [DictionaryDrawerSettings(DisplayMode = Sirenix.OdinInspector.DictionaryDisplayOptions.OneLine)]
    public Dictionary<string, DialogueVariableData> table = new Dictionary<string, DialogueVariableData>();
}
