/*
 * A chapter title card: entering it fills the title, the numbered chapter label and the background
 * sprite from the current level's chapter before showing the panel, and the continue button moves
 * UIManager to nextState.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIChapterTitleScreen : UIPanelState
{
	public GameObject chapterTitlePanel;
	public TextMeshProUGUI chapterTitleText;
	public TextMeshProUGUI chapterIndexText;
	public LocalizedString chapterString;
	public GameObject chapterBackground;
	public Button continueButton;
	// Set by UIManager.SetChapterTitle and LoadingScene(true); the continue button goes there.
	public string nextState;

	protected override GameObject Panel { get { return chapterTitlePanel; } }

	public override string GetName()
	{
		return "ChapterScreen";
	}

	public override void Initialize()
	{
		base.Initialize();
		if (continueButton)
			continueButton.onClick.AddListener(Continue);
	}

	public override void Deinitialize()
	{
		if (continueButton)
			continueButton.onClick.RemoveListener(Continue);
	}

	public override void Start()
	{
		// Level indices here start at 1 while chapterList starts at 0, so level 1 reads
		// chapterList[0] and level 3 reads chapterList[2].
		var chapter = AllChapterInfos.Instance.chapterList[StoredGameDataManager.instance.GetCurrentLevelIndex() - 1];
		chapterTitleText.SetText(Localize(chapter.chapterName.text));
		// chapterString is used as a format string, so its placeholder receives the chapter's
		// chapterIndex.
		chapterIndexText.SetText(string.Format(Localize(chapterString), chapter.chapterIndex));
		var background = chapterBackground.GetComponent<Image>();
		if (background)
			background.sprite = chapter.chapterBackground;
		chapterBackground.SetActive(true);
		// The base call comes after the fill, so the panel is switched on only once the texts and
		// sprite are set.
		base.Start();
	}

	void Continue()
	{
		UIManager.instance.SetState(nextState);
	}

	static string Localize(LocalizedString text)
	{
		var value = text.Get(DialogueSettings.Instance.language);
		// A text that is empty in the chosen language falls back to the default language's text.
		return value == string.Empty ? text.Get(DialogueSettings.Instance.defaultLanguage) : value;
	}
}
