/*
 * A configurable action asset run on a target object, e.g. after a trade, on an overwrite prompt or
 * from a PlayMaker state; each kind of action is a subclass.
 */
using UnityEngine;

public abstract class ElementAction : ScriptableObject
{
	public abstract void StartAction(GameObject target);
}
