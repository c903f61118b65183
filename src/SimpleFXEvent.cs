/*
 * A named sound/visual effect asset that plays through FXManager on behalf of a host behaviour.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SimpleFXEvent", menuName = "Data/SimpleFXEvent")]
public class SimpleFXEvent : ScriptableObject
{
	public string fxName;

	public void Play(MonoBehaviour host)
	{
		FXManager.Instance.Play(host, fxName);
	}
}
