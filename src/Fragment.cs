/*
 * Abstract base asset giving its fragment subtypes outgoing connections, an id and a technical
 * name.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

public abstract class Fragment : ScriptableObject
{
	[Space]
	[PropertyOrder(3)]
	public List<Connection> connections;

	public string id;
	public string technicalName;
}
