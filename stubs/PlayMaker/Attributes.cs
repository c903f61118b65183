// Stand-in for PlayMaker's action attributes, enums and ActionHelpers (engine stand-in, see README).
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public enum TriggerType
	{
		OnTriggerEnter,
		OnTriggerStay,
		OnTriggerExit
	}

	/// <summary>
	/// Only String exists in this stub; PlayMaker's VariableType also has Float, Int, Bool,
	/// GameObject and more, and its UIHint has more values than Variable.
	/// </summary>
	public enum VariableType
	{
		String
	}

	public enum UIHint
	{
		Variable
	}

	public enum ActionCategory
	{
		Utilities
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActionCategoryAttribute : Attribute
	{
		public readonly string Category;

		public ActionCategoryAttribute(string category)
		{
			Category = category;
		}

		public ActionCategoryAttribute(ActionCategory category) : this(category.ToString())
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute
	{
		public readonly string Text;

		public TooltipAttribute(string text)
		{
			Text = text;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RequiredFieldAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class CheckForComponentAttribute : Attribute
	{
		public readonly Type Type;

		public CheckForComponentAttribute(Type type)
		{
			Type = type;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class UIHintAttribute : Attribute
	{
		public readonly UIHint Hint;

		public UIHintAttribute(UIHint hint)
		{
			Hint = hint;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class ArrayEditorAttribute : Attribute
	{
		public readonly VariableType VariableType;
		public readonly string ElementName;
		public readonly int FixedSize;

		public ArrayEditorAttribute(VariableType variableType, string elementName = "", int fixedSize = 0)
		{
			VariableType = variableType;
			ElementName = elementName;
			FixedSize = fixedSize;
		}
	}

	// Names a public bool method of the action that hides the field in the editor when it returns true.
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideIfAttribute : Attribute
	{
		public readonly string Test;

		public HideIfAttribute(string test)
		{
			Test = test;
		}
	}

	public static class ActionHelpers
	{
		public static string CheckPhysicsSetup(GameObject go)
		{
			if (go != null && go.GetComponent<Collider>() == null && go.GetComponent<Rigidbody>() == null)
			{
				return "GameObject requires a RigidBody or Collider component!";
			}
			return string.Empty;
		}
	}
}

namespace HutongGames.PlayMaker.Variables
{
	// Holds nothing the game uses; a namespace needs a type to exist outside this assembly.
	internal static class VariablesNamespace
	{
	}
}
