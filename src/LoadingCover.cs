/*
 * Fills a loading-screen template from a LoadingCoverData asset, treating each UI reference as
 * optional. A present reference receives the data; a missing one only logs an error when the data
 * has something for it. Localized text falls back from the current language to the default when it
 * is empty. Location covers also look up the chapter for the current level, format its number into
 * the chapter fragment and replace the title with the chapter name.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LoadingCover: MonoBehaviour
{
	public Image image;
	public TextMeshProUGUI title;
	public TextMeshProUGUI chapterText;
	public TextMeshProUGUI infos;
	public Image background;

	public void Init(LoadingCoverData coverData)
	{
		if (background != null)
		{
			background.sprite = coverData.background;
		}
		else if(coverData.background != null)
		{
			Debug.LogError("CoverData " + coverData.name + " has a background sprite assigned but template " + gameObject.name + " does not have an image reference");
		}

		if (image != null)
		{
			image.sprite = coverData.image;
		}
		else if (coverData.image != null)
		{
			Debug.LogError("CoverData " + coverData.name + " has an image sprite assigned but template " + gameObject.name + " does not have an image reference");
		}


		if (title != null)
		{
			// With no title data, the label keeps whatever it showed before, while infos below is
			// cleared instead.
			if (coverData.title != null)
			{
				var text = coverData.title.text.Get(DialogueSettings.Instance.language);
				if (text == string.Empty)
				{
					text = coverData.title.text.Get(DialogueSettings.Instance.defaultLanguage);
				}
				title.SetText(text);
			}
		}
		else if (coverData.title != null)
		{
			Debug.LogError("CoverData " + coverData.name + " has an image sprite assigned but template " + gameObject.name + " does not have an image reference");
		}

		if (infos != null)
		{
			if (coverData.infos != null)
			{
				var text = coverData.infos.text.Get(DialogueSettings.Instance.language);
				if (text == string.Empty)
				{
					text = coverData.infos.text.Get(DialogueSettings.Instance.defaultLanguage);
				}
				infos.SetText(text);
			}
			else
			{
				infos.SetText(string.Empty);
			}
		}
		else if (coverData.infos != null)
		{
			Debug.LogError("CoverData " + coverData.name + " has a infos string assigned but template " + gameObject.name + " does not have a infos reference");
		}

		if (image != null)
		{
			if (image.sprite == null)
			{
				// Made fully transparent without a sprite, so an empty Image does not draw as a
				// white block.
				image.color = new Color(1, 1, 1, 0);
			}
			else
			{
				image.color = Color.white;
			}
		}

		// This is an exact type match, so subclasses of LocationLoadingCoverData skip the chapter
		// block.
		if (coverData.GetType() == typeof(LocationLoadingCoverData))
		{
			var currentLevelIndex = StoredGameDataManager.instance.GetCurrentLevelIndex();

			// chapterList is indexed by the level index minus one, so level 3 reads
			// chapterList[2].
			var chapterInfo = AllChapterInfos.Instance.chapterList[currentLevelIndex - 1] ;

			var locCover = (LocationLoadingCoverData)coverData;

			if (chapterText != null)
			{
				if (locCover.chapterFragment != null)
				{
					var text = locCover.chapterFragment.text.Get(DialogueSettings.Instance.language);
					if (text == string.Empty)
					{
						text = locCover.chapterFragment.text.Get(DialogueSettings.Instance.defaultLanguage);
					}
					// The fragment is a format string whose {0} receives chapterIndex, so "Chapter
					// {0}" with index 4 gives "Chapter 4".
					chapterText.SetText(string.Format(text,chapterInfo.chapterIndex));
				}
			}
			else if (locCover.chapterFragment != null)
			{
				Debug.LogError("CoverData " + locCover.name + " has a chapter text assigned but template " + gameObject.name + " does not have a chapter text reference");
			}

			// This overwrites the title set from coverData above.
			if (title != null)
			{
				var text = chapterInfo.chapterName.text.Get(DialogueSettings.Instance.language);
				if (text == string.Empty)
				{
					text = chapterInfo.chapterName.text.Get(DialogueSettings.Instance.defaultLanguage);
				}
				title.SetText(string.Format(text));
			}
		}
	}
}
