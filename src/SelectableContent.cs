/*
 * Where a suitcase content starts and where it moves when selected. A struct, so a new array's
 * elements are usable without being constructed.
 */
using UnityEngine;

public struct SelectableContent
{
	public Transform startLocalTransform;
	public Transform selectionStateTransform;
}
