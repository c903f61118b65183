/*
 * Keeps one UIManager alive across scene loads, builds a StateMachine of named screen states from
 * panels set in the inspector, and ticks it every frame. Other code switches screens through
 * SetState. SetState remembers the previous state for going back, reports screen visits to Unity
 * Analytics and raises InventoryClosed when leaving the inventory. Loading is guarded: while
 * Loading is current, only stateAfterLoading is accepted, so LoadingScene, LevelLoaded and
 * LoadingWait together must end a load. Helper setters fill a target state's fields, such as the
 * chapter's next state, the overwrite button or the trade characters, around the switch to it.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;

public class UIManager : MonoBehaviour
{
	[HideInInspector]
	public bool inventoryButtonEnabled = true;
	/// <summary>
	/// Name of the state entered at Start instead of "TitleScreen"; left empty, the title screen is
	/// used.
	/// </summary>
	public string forceStartState = string.Empty;

	public GameObject level;

	/// <summary>
	/// Least number of seconds the Loading state lasts. LoadingWait subtracts the time already
	/// spent since LoadingScene and never waits less than 0.1 seconds.
	/// </summary>
	public float minimumLoadingWaitTime;

	#region Singleton
	public static UIManager instance;

	/// <summary>
	/// The first UIManager becomes instance; any later copy destroys its own GameObject and returns
	/// without registering.
	/// </summary>
	void Awake()
	{
		if (instance == null)
			instance = this;
		else if (instance != this)
		{
			Destroy(gameObject);
			return;
		}
	}
	#endregion

	#region Fields
	public StateMachine stateMachine;

	public GameObject iconPrefab;

	public GameObject healthbarPrefab;
	public GameObject playerUIAvatarPrefab;
	public GameObject quickInventoryPrefab;
	public GameObject quickInventoryButton;
	public GameObject inventoryPanel;
	public GameObject playerInventoryContainer;
	public GameObject infoInventoryPanel;

	public GameObject loadingPanel;
	public Image loadingFiller;

	public static Camera mainCamera;
	public static EventSystem eventSystem;

	[HideInInspector]
	public bool pickUpPanelShown;
	[HideInInspector]
	public UIAvatar uiAvatar;

	/// <summary>
	/// The only state SetState accepts while Loading is current; LoadingScene may reroute it
	/// through the chapter screen.
	/// </summary>
	public string stateAfterLoading;

	public GameObject settingsScreenPanel;
	public GameObject titleScreenPanel;

	public GameObject homeScreenPanel;

	public GameObject characterSelectionScreenPanel;
	public GameObject levelSelectionScreenPanel;

	public GameObject overwriteScreenPanel;

	public GameObject sharingScreenPanel;
	public GameObject tutorialSharingScreen;
	public TextMeshProUGUI tutorialSharingText;
	public GameObject tradingScreenPanel;
	public GameObject gameOverScreenPanel;
	public GameObject gameOverRestartButton;

	public GameObject chapterScreenPanel;
	public Transform worldBalloonsTransform;
	public LocalizedString chapterString;
	public TextMeshProUGUI chapterTitleText;
	public TextMeshProUGUI chapterIndexText;
	public GameObject chapterBackground;
	public Button chapterTitleContinueButton;

	public GameObject arFinishScreenPanel;
	public Text arFinishText;
	public GameObject arHidingScreenPanel;
	public Text arHidingText;
	public GameObject arPlacingScreenPanel;
	public Button arPlacingButton;
	public Text arPlacingText;

	public TradeInventoryUI playerTradeUI;
	public TradeInventoryUI otherTradeUI;

	public OverwriteButton overwriteScreenYesButton;

	public GameObject tutorialHighlighter;
	public GameObject comingSoonScreen;

	public GameObject scrollableCreditsScreen;
	public RectTransform scrollableCreditsContent;

	public GameObject mapScreen;
	public Image mapScreenIcon;
	public Button mapScreenInventoryButton;

	[HideInInspector]
	public bool ARMode = false;

	/// <summary>
	/// Raised by SetState after any accepted switch whose previous state was the inventory.
	/// </summary>
	public event System.Action InventoryClosed;

	/// <summary>
	/// State that was current just before the last accepted SetState call; SetPreviousState returns
	/// to it.
	/// </summary>
	IState previousState;
	#endregion

	#region Methods
	void Start()
	{
		// Keeps this object, and so its state machine, alive across scene loads.
		DontDestroyOnLoad(gameObject);

		Application.targetFrameRate = 60;
		GetDeviceLanguage();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// Builds the state list only when no machine was assigned. Each state gets the panels and
		// widgets it shows, and the machine later finds it by name.
		if (stateMachine == null)
		{
			stateMachine = new StateMachine(
				new List<IState>
				{
					new UIFinishARBase
					{
						arFinishScreenPanel = arFinishScreenPanel,
						arFinishText = arFinishText

					},
					
					new UIARHideRetrieve
					{
						arHideRetrieveScreenPanel = arHidingScreenPanel,
						arHidingText = arHidingText,
					},

					new UIARPlacingScreen
					{
						arPlacingScreenPanel = arPlacingScreenPanel,
						arPlacingButton = arPlacingButton,
						arPlacingText = arPlacingText
					},

					new UITitleScreen
					{
						titleScreenPanel = titleScreenPanel
					},
					
					new UIHomeScreen
					{
						homeScreenPanel = homeScreenPanel
					},

					new UICharacterSelectionScreen
					{
						characterSelectionScreenPanel = characterSelectionScreenPanel
					},

					new UISettingsScreen
					{
						settingsScreenPanel = settingsScreenPanel
					},

					new UILevelSelection
					{
						levelSelectionScreenPanel = levelSelectionScreenPanel
					},

					new UIMapScreen
					{
						mapScreen = mapScreen,
						inventoryButton = mapScreenInventoryButton,
						activePlayerSprite = mapScreenIcon
					},


					new UITrading
					{
						tradingScreenPanel = tradingScreenPanel,
						targetUI = otherTradeUI,
						playerUI = playerTradeUI
					},

					new UISharing
					{
						sharingScreenPanel = sharingScreenPanel,
					},

					new UIOverwriteScreen
					{
						overWriteScreenPanel = overwriteScreenPanel,
						overwriteButton = overwriteScreenYesButton
					},

					new UILevel
					{
						iconPrefab = iconPrefab,
						healthbarPrefab = healthbarPrefab,
						playerUIAvatarPrefab = playerUIAvatarPrefab,
						quickInventoryPrefab = quickInventoryPrefab,
						inventoryButton = quickInventoryButton,
					},
					new UIInventory
					{
						inventoryPanel = inventoryPanel
					},
					new UINull
					{

					},
					new UILoading
					{
						loadingPanel = loadingPanel,
						filler = loadingFiller,
					},
					
					new UIGameOverScreen
					{
						gameOverScreenPanel = gameOverScreenPanel,
						gameOverRestartButton = gameOverRestartButton
					},

					new UIChapterTitleScreen
					{
						chapterTitlePanel = chapterScreenPanel,
						chapterTitleText = chapterTitleText,
						chapterIndexText = chapterIndexText,
						chapterString = chapterString,
						chapterBackground = chapterBackground,
						continueButton = chapterTitleContinueButton
					},

					new UIComingSoon
					{
						comingSoonScreen = comingSoonScreen
					},

					new UIFinalCredits
					{
						creditsScreen = scrollableCreditsScreen,
						creditsContent = scrollableCreditsContent
					}
				});
		}

		// Start State
		stateMachine.Set(forceStartState != string.Empty ? forceStartState : "TitleScreen");

		// Cached for SetState, which refreshes them when Camera.main changes.
		mainCamera = Camera.main;
		eventSystem = EventSystem.current;
	}

	private void Update()
	{
		stateMachine.Update();
	}


	/// <summary>
	/// Uses the language string of the first languageSetter entry that matches the device's system
	/// language; with no match, the default language is used.
	/// </summary>
	private void GetDeviceLanguage()
	{
		foreach (DialogueSettings.SystemLanguageToLanguageString lang in DialogueSettings.Instance.languageSetter)
		{
			if (Application.systemLanguage == lang.systemLanguage)
			{
				DialogueSettings.Instance.language = lang.convertedStringLanguage;
				return;
			}
		}
		DialogueSettings.Instance.language = DialogueSettings.Instance.defaultLanguage;
	}
	/// <summary>
	/// Stores where the chapter screen goes next, then shows it.
	/// </summary>
	public void SetChapterTitle(string nextState)
	{
		(stateMachine.Get("ChapterScreen") as UIChapterTitleScreen).nextState = nextState;
		SetState("ChapterScreen");
	}
	public void SetState(string state)
	{
		// Refreshes the cached camera and event system after a scene swapped the main camera,
		// except while a MeetingRoomManager instance exists.
		if (mainCamera != Camera.main && MeetingRoomManager.instance == null)
		{
			mainCamera = Camera.main;
			eventSystem = EventSystem.current;
		}

		Debug.Log(state);
		//For avoiding Canvas issue with state change when the level is loading.
		//Only "Loading" state will be dectivable by killing the coroutine
		if (stateMachine.currentState.GetName() == "Loading" && state != stateAfterLoading)
		{
			return;
		}

		// Recorded only for accepted calls, including a switch to the same state.
		previousState = stateMachine.currentState;

		// Every screen except Level is reported as a visit.
		if (state != null && state != "Level")
		{
			AnalyticsEvent.ScreenVisit(state);
		}

		stateMachine.Set(state);

		// Fires after the switch, so listeners already see the new state set.
		if (previousState is UIInventory && InventoryClosed != null)
			InventoryClosed();
	}

	public void SetInventoryState()
	{
		SetState("Inventory");
	}

	/// <summary>
	/// Needs an earlier accepted SetState call; before one, previousState is null.
	/// </summary>
	public void SetPreviousState()
	{
		SetState(previousState.GetName());
	}

	public void SetOverrideScreen(int levelIndex, List<ElementAction> actions)
	{
		// Switches first, then hands the screen's button its level index and click actions.
		SetState("OverwriteScreen");
		UIOverwriteScreen screen = stateMachine.Get("OverwriteScreen") as UIOverwriteScreen;
		OverwriteButton overwriteBehaviour = screen.overwriteButton;
		overwriteBehaviour.onClickActions = actions;
		overwriteBehaviour.levelIndex = levelIndex;
	}

	public void SetTradingScreen(Character otherCharacter)
	{
		var tradingState = stateMachine.Get("TradingScreen") as UITrading;
		Character playableCharacter = Character.GetPlayer();

		// When no player character is found, the player side keeps its previous character.
		if (playableCharacter)
		{
			tradingState.playerUI.character = playableCharacter;
		}
		tradingState.targetUI.character = otherCharacter;
		SetState("TradingScreen");
	}
	public void LoadingScene(bool titleScreen = false)
	{

		// Start time for LoadingWait's minimum-duration check.
		loadingStartTime = Time.time;

		// Routes the load through the chapter screen. With stateAfterLoading "Level", the chapter
		// screen's next state becomes "Level" and loading ends on "ChapterScreen".
		if (titleScreen)
		{
			(stateMachine.Get("ChapterScreen") as UIChapterTitleScreen).nextState = stateAfterLoading;
			stateAfterLoading = "ChapterScreen";
		}

		SetState("Loading");
	}
	/// <summary>
	/// Must be called while Loading is current, because the current state is cast to UILoading. It
	/// also closes the inventory tutorial and message canvases and destroys every world balloon
	/// under worldBalloonsTransform.
	/// </summary>
	public void LevelLoaded()
	{
		((UILoading)stateMachine.currentState).loadingPanel.GetComponent<Loading>().LoadingFinished();
		CharacterInventoryUI inventoryUI = GetComponentInChildren<CharacterInventoryUI>();
		if (inventoryUI != null)
		{
			inventoryUI.tutorialPanel.DisableMessageCanvas();
			inventoryUI.messagePanel.DisableMessageCanvas();
		}

		foreach (Transform ballon in worldBalloonsTransform)
		{
			Destroy(ballon.gameObject);
		}
	}

	float loadingStartTime;

	IEnumerator LoadingWait()
	{
		// Shows the bar full before the final wait.
		loadingFiller.fillAmount = 1f;

		// Waits out the rest of the minimum time. With minimumLoadingWaitTime 2 and 0.5 seconds
		// spent, it waits 1.5; after 3 seconds spent, the negative rest is clamped up to 0.1.
		// Realtime waiting ignores Time.timeScale.
		yield return new WaitForSecondsRealtime(
			Mathf.Clamp(minimumLoadingWaitTime - (Time.time - loadingStartTime), 0.1f, minimumLoadingWaitTime));

		// Passes the Loading guard because it asks for stateAfterLoading.
		SetState(stateAfterLoading);
	}
	#endregion
}
