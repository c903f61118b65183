/*
 * An effect with several icons: Init and SetIcon copy the chosen entry of icons into the base icon
 * field.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class Attack : Effect {
	[PreviewField] public Sprite[] icons;
	public int currentIconIndex;
	public Color maxLoadColor;

	public override void Init() {
		base.Init();
		if (icons[currentIconIndex] != null)
			icon = icons[currentIconIndex];
	}

	public void SetIcon(int index) {
		currentIconIndex = index;
		icon = icons[index];
	}
}
