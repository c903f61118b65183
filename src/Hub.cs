/*
 * Fragment subtype with an empty body, using just the base connections and identifiers.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class Hub : Fragment
{

}
