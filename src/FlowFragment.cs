/*
 * Fragment subtype that adds only a free-text description to the base fields.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class FlowFragment : Fragment
{
	public string				description;

}
