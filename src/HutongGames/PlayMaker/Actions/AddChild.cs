/*
 * Parents one transform under another and sets its local position; when no child is given, it uses
 * the owner hotspot's actuator.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Custom")]
	[Tooltip("Sets a transform as the child to another transform.")]
	public class AddChild : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The transform that will be the new parent of that child.")]
		public Transform parent;

		[Tooltip("The transform that will be the new child. If the new child is empty, the actuator is used instead.")]
		public Transform child;

		[Tooltip("The new localPosition after the child has been added to the parent.")]
		public Vector3 localPosition;

		public override void OnEnter()
		{
			// The fallback stays out of the child field, so each run takes the current actuator.
			Transform added = child ? child : Owner.gameObject.GetComponent<Hotspot>().actuator.transform;
			// Skipping when child equals parent keeps a transform from being parented to itself.
			if (added != parent)
			{
				added.parent = parent;
				added.localPosition = localPosition;
			}
			Finish();
		}
	}
}
