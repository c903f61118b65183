/*
 * Fragment subtype with an empty body, so it carries just the base connections and identifiers.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class Dialogue : Fragment

{

}
