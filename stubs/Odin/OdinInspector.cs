// Stand-in for Odin Inspector (Sirenix.OdinInspector): editor-only attributes that do nothing, and SerializedScriptableObject (engine stand-in, see README).
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
	public enum DictionaryDisplayOptions { OneLine, Foldout, CollapsedFoldout, ExpandedFoldout }

	public enum InfoMessageType { None, Info, Warning, Error }

	/// <summary>
	/// Only a ScriptableObject here, so Unity alone serializes it; Odin's version also serializes
	/// fields Unity can't, such as dictionaries.
	/// </summary>
	public class SerializedScriptableObject : ScriptableObject { }

	public class ShowInInspectorAttribute : Attribute { }
	public class HideInEditorModeAttribute : Attribute { }
	public class ReadOnlyAttribute : Attribute { }
	public class PreviewFieldAttribute : Attribute { }
	public class RequiredAttribute : Attribute { }
	public class DisableInPlayModeAttribute : Attribute { }

	public class TitleAttribute : Attribute
	{
		/// <summary>
		/// These constructors drop their arguments; Odin's attributes keep them.
		/// </summary>
		public TitleAttribute(string title) { }
	}

	public class PropertyOrderAttribute : Attribute
	{
		public PropertyOrderAttribute(float order) { }
	}

	public class ShowIfAttribute : Attribute
	{
		public ShowIfAttribute(string condition, bool animate = true) { }
	}

	public class HideIfAttribute : Attribute
	{
		public HideIfAttribute(string condition, bool animate = true) { }
	}

	public class OnValueChangedAttribute : Attribute
	{
		public OnValueChangedAttribute(string action, bool includeChildren = false) { }
	}

	public class InfoBoxAttribute : Attribute
	{
		public InfoBoxAttribute(string message, InfoMessageType infoMessageType = InfoMessageType.Info) { }
	}

	public class LabelWidthAttribute : Attribute
	{
		public LabelWidthAttribute(float width) { }
	}

	public class LabelTextAttribute : Attribute
	{
		public LabelTextAttribute(string text) { }
	}

	public class GUIColorAttribute : Attribute
	{
		public GUIColorAttribute(float r, float g, float b, float a = 1f) { }
	}

	public class ButtonAttribute : Attribute
	{
		public int ButtonHeight;

		public ButtonAttribute(string name = null) { }
	}

	public class DictionaryDrawerSettingsAttribute : Attribute
	{
		public DictionaryDisplayOptions DisplayMode;
		public bool IsReadOnly;
		public string KeyLabel;
		public string ValueLabel;
	}
}
