using UnityEngine;

// A card for the current level: LoadingCover takes the title from its ChapterInfos and formats
// chapterFragment with the chapter index ({0}).
[CreateAssetMenu(fileName = "location_loading_cover", menuName = "Data/Location Loading Cover")]
public class LocationLoadingCoverData : LoadingCoverData
{
	public DialogueFragment chapterFragment;
}
