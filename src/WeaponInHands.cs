using UnityEngine;

// One weapon model in the hand; WeaponSelector shows the one whose item is held.
public class WeaponInHands : MonoBehaviour
{
	public Item item;
	public MeshRenderer meshRenderer;

	void Awake()
	{
		if (meshRenderer == null)
			meshRenderer = GetComponent<MeshRenderer>();
	}
}
