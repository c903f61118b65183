/*
 * Serializable link from a fragment to a destination fragment, tagged with an expression string.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[System.Serializable]
public class Connection
{
	public string expression;
	public Fragment	destination;

}
