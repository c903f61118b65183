using UnityEngine;

// A loading-screen card, shown by LoadingCover.
[CreateAssetMenu(fileName = "loading_cover", menuName = "Data/Loading Cover")]
public class LoadingCoverData : ScriptableObject
{
	public Sprite background;
	public Sprite image;
	public DialogueFragment title;
	public DialogueFragment infos;
}
