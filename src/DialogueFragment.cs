/*
 * Creatable fragment asset for one spoken line: a speaker, localized text, flags for default,
 * dilemma and trust-malus cases, and an output expression.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName = "dialog_fragment", menuName = "Dialog/Dialog Fragment")]
public class DialogueFragment : Fragment
{
	public Person		speaker;

	[Space]
	[PreviewString]
	public LocalizedString text;

	public bool      isDefault;
	public bool      isDilemma;
	public bool      isTrustMalus;
	public string    outputExpression;
}
