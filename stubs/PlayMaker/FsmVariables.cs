// Stand-in for PlayMaker's FSM variable types, FsmOwnerDefault and FsmEvent (engine stand-in, see README).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public enum OwnerDefaultOption
	{
		UseOwner,
		SpecifyGameObject
	}

	// Base of every value an action field can hold; here also of FsmOwnerDefault and FsmAnimationCurve.
	public abstract class NamedVariable
	{
		internal NamedVariable CopyOnce(Dictionary<NamedVariable, NamedVariable> copies)
		{
			if (!copies.TryGetValue(this, out NamedVariable copy))
			{
				copies[this] = copy = Copy(copies);
			}
			return copy;
		}

		internal virtual NamedVariable Copy(Dictionary<NamedVariable, NamedVariable> copies)
		{
			return (NamedVariable)MemberwiseClone();
		}
	}

	public class FsmBool : NamedVariable
	{
		public bool Value { get; set; }

		public FsmBool()
		{
		}

		public FsmBool(bool value)
		{
			Value = value;
		}

		public static implicit operator FsmBool(bool value) => new FsmBool(value);
	}

	public class FsmFloat : NamedVariable
	{
		public float Value { get; set; }

		public static implicit operator FsmFloat(float value) => new FsmFloat { Value = value };
	}

	public class FsmString : NamedVariable
	{
		public string Value { get; set; } = "";

		public static implicit operator FsmString(string value) => new FsmString { Value = value };
	}

	public class FsmVector3 : NamedVariable
	{
		public Vector3 Value { get; set; }
		// True only when the designer picked "None"; settable so a host can do the same.
		public bool IsNone { get; set; }

		public static implicit operator FsmVector3(Vector3 value) => new FsmVector3 { Value = value };
	}

	public class FsmGameObject : NamedVariable
	{
		GameObject value;

		public event Action OnChange;

		public GameObject Value
		{
			get => value;
			set
			{
				bool changed = this.value != value;
				this.value = value;
				if (changed)
				{
					OnChange?.Invoke();
				}
			}
		}

		public static implicit operator FsmGameObject(GameObject value) => new FsmGameObject { Value = value };
	}

	/// <summary>
	/// Holds only string elements, unlike PlayMaker's FsmArray, which also takes elements of other
	/// types.
	/// </summary>
	public class FsmArray : NamedVariable
	{
		public string[] stringValues = new string[0];

		public int Length => stringValues.Length;

		public static implicit operator FsmArray(string[] values) => new FsmArray { stringValues = values };
	}

	public class FsmAnimationCurve : NamedVariable
	{
		public AnimationCurve curve = new AnimationCurve();
	}

	public class FsmOwnerDefault : NamedVariable
	{
		public OwnerDefaultOption OwnerOption { get; set; }
		public FsmGameObject GameObject { get; set; } = new FsmGameObject();

		internal override NamedVariable Copy(Dictionary<NamedVariable, NamedVariable> copies)
		{
			FsmOwnerDefault copy = (FsmOwnerDefault)MemberwiseClone();
			copy.GameObject = (FsmGameObject)GameObject.CopyOnce(copies);
			return copy;
		}
	}

	public class FsmEvent
	{
		public string Name { get; }

		public FsmEvent(string name)
		{
			Name = name;
		}
	}
}
