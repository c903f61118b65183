/*
 * Builds the dialogue screens in code and drives them with taps, button clicks and PlayMaker
 * actions. It checks what ends up in the history, the answer buttons, the dialogue variables and
 * the HUD panels. Conversation wires a DialogueManager with balloon and option prefabs, a
 * scrolling history, an answer grid, timers and a tutorial bubble. Table supplies the starting
 * trust and tutorial flag that the fragments' expressions read and write. Fsm wraps a single
 * action in a Run state followed by a Done state, so tests can tell when the action sends its
 * finish event. Later tests cover world balloons, the node dialogue layout, tutorial messages,
 * language choice and text wrapping.
 */
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class DialogueTests
{
	public DialogueTests()
	{
		World.New();
		// currentVariables and panelEnabled are static and outlive a test instance, so each test
		// clears them itself.
		DialogueManager.currentVariables = null;
		CharacterInventoryUI.panelEnabled = false;
	}

	// The conversation screen of a level, as the scene holds it, with the saved game loading the table.
	sealed class Talk
	{
		public DialogueManager manager;
		public Button continueButton;
		public Transform history, answers;
		public TutorialDialogue tutorial;
		public Animator animator;
	}

	static GameObject Ui(string name, Transform parent, params Type[] components)
	{
		// RectTransform is listed first so the object is a UI object from creation, before the
		// other components are added.
		List<Type> all = new List<Type> { typeof(RectTransform) };
		all.AddRange(components);
		GameObject go = new GameObject(name, all.ToArray());
		// A null parent leaves the object at the scene root; SetParent with false keeps the local
		// layout values.
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}

	static DialogueFragment Line(Person speaker, string text, string output = "")
	{
		// The asset is named after its text; the output defaults to empty, which changes no
		// variable.
		DialogueFragment line = World.Asset<DialogueFragment>(text);
		line.speaker = speaker;
		line.text = World.Text(text);
		line.outputExpression = output;
		return line;
	}

	static T Link<T>(Fragment from, T to, string expression = "") where T : Fragment
	{
		// Each call appends a connection; the optional expression is a condition on the branch,
		// such as trust > 80 below.
		from.connections.Add(new Connection { expression = expression, destination = to });
		// Returning the destination lets Link calls chain along a line of fragments.
		return to;
	}

	static DialogueTable Table(int trust, bool tutorial)
	{
		DialogueTable table = World.Asset<DialogueTable>();
		// Values are strings tagged with a type, and trust is read back later as strings such as
		// 70 or 55.
		table.table["trust"] = new DialogueVariableData { type = "Integer", value = trust.ToString() };
		table.table["istutorial"] = new DialogueVariableData { type = "Boolean", value = tutorial ? "true" : "false" };
		return table;
	}

	static UIManager Manager()
	{
		new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
		GameObject ui = Ui("UI", null, typeof(Canvas), typeof(CanvasScaler));
		ui.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
		UIManager manager = ui.AddComponent<UIManager>();
		manager.worldBalloonsTransform = Ui("World Balloons", ui.transform).transform;
		return manager;
	}

	static Talk Conversation(Person player, DialogueTable table)
	{
		// Five taps a second, 0.01 s per typed character and a 3 s choice timer; the later frame
		// counts are set against these.
		DialogueSettings.Instance.tapsPerSecond = 5;
		DialogueSettings.Instance.timeCharacterDelay = 0.01f;
		DialogueSettings.Instance.twoOptionsTime = 3;
		GameDataSettings.Instance.lele = player;
		new GameObject("Saved Game", typeof(StoredGameDataManager));
		Transform canvas = Manager().transform;
		Transform prefabs = new GameObject("Prefabs").transform;
		// The prefab holder is inactive, so the balloon and option templates never run themselves.
		prefabs.gameObject.SetActive(false);

		Balloon balloon = World.Ui<Balloon>(prefabs, "Balloon");
		balloon.gameObject.AddComponent<HorizontalLayoutGroup>();
		balloon.avatar = World.Ui<Image>(balloon.transform, "Avatar");
		balloon.balloon = World.Ui<Image>(balloon.transform, "Back");
		balloon.triangle = Ui("Triangle", balloon.transform, typeof(Image)).GetComponent<RectTransform>();
		balloon.textContainer = World.Ui<RectTransform>(balloon.transform, "Container");
		balloon.text = Ui("Text", balloon.textContainer, typeof(TextAdjuster)).GetComponent<TextMeshProUGUI>();
		balloon.text.GetComponent<TextAdjuster>().maxTextWidth = 600;
		balloon.speakerName = World.Ui<TextMeshProUGUI>(balloon.transform, "Speaker");

		DialogueOption option = Ui("Option", prefabs, typeof(Image), typeof(Button)).AddComponent<DialogueOption>();
		option.button = option.GetComponent<Button>();
		option.buttonImage = option.GetComponent<Image>();
		option.text = World.Ui<TextMeshProUGUI>(option.transform, "Text");

		GameObject root = Ui("Dialogue", canvas);
		// The dialogue root stays inactive while wired, so DialogueManager wakes with every
		// reference set once it is activated at the end.
		root.SetActive(false);
		DialogueManager dm = root.AddComponent<DialogueManager>();
		Talk talk = new Talk { manager = dm, animator = root.AddComponent<Animator>() };
		dm.dialogueTable = table;
		dm.balloonPrefab = balloon.gameObject;
		dm.dialogueOptionPrefab = option.gameObject;
		dm.avatarMat = new Material((Shader)null);
		dm.scrollRect = World.Ui<ScrollRect>(root.transform, "Scroll");
		talk.history = dm.historyTransform = Ui("History", dm.scrollRect.transform, typeof(VerticalLayoutGroup)).transform;
		dm.scrollRect.content = (RectTransform)dm.historyTransform;
		Transform row = Ui("Continue Row", Ui("Continue", dm.historyTransform).transform).transform;
		talk.continueButton = dm.scrollContinueButton = World.Ui<Button>(row, "Continue Button");
		dm.trustContinueButton = World.Ui<Button>(root.transform, "Trust Continue");
		dm.trustText = World.Ui<TextMeshProUGUI>(root.transform, "Trust Text");
		dm.answersCanvasGroup = World.Ui<CanvasGroup>(root.transform, "Answers");
		talk.answers = dm.answersTransform = Ui("Options", dm.answersCanvasGroup.transform, typeof(DialogueOptionsLayout)).transform;
		// Answer cells are 120 high, so the choice-sizing test expects 2 × 120 for two options.
		dm.answersTransform.GetComponent<GridLayoutGroup>().cellSize = new Vector2(400, 120);
		dm.skipButtonCanvasGroup = World.Ui<CanvasGroup>(root.transform, "Skip");
		dm.skipButton = World.Ui<Button>(dm.skipButtonCanvasGroup.transform, "Skip Button");
		dm.backgroundImage = Ui("Background", root.transform);
		dm.answerBar = new[] { World.Ui<Image>(root.transform, "Bar") };
		dm.timerBackground = World.Ui<Image>(root.transform, "Timer");
		dm.avatar = World.Ui<Image>(root.transform, "Avatar");
		dm.detector = root.AddComponent<DialogueManagerTapDetection>();
		// Starts as an empty message list; Deal adds tutorial hints to it.
		dm.messages = new List<MessageData>();

		GameObject bubble = Ui("Tutorial", root.transform);
		// The bubble is inactive while TutorialDialogue's fields are set.
		bubble.SetActive(false);
		TutorialDialogue tutorial = talk.tutorial = dm.tutorial = bubble.AddComponent<TutorialDialogue>();
		tutorial.optionsRect = (RectTransform)dm.answersTransform;
		tutorial.canvasTutorial = bubble.AddComponent<CanvasGroup>();
		World.Ui<Image>(bubble.transform, "Background");
		tutorial.triangleRect = Ui("Triangle", bubble.transform, typeof(Image)).GetComponent<RectTransform>();
		tutorial.textMeshPro = World.Ui<TextMeshProUGUI>(bubble.transform, "Text");
		tutorial.moveTime = tutorial.fadeTime = 0.1f;
		bubble.SetActive(true);

		root.SetActive(true);
		// One frame so the manager starts before the caller adds an FSM or calls Init.
		StandInHost.Frame();
		return talk;
	}

	static PlayMakerFSM Fsm(GameObject owner, FsmStateAction action, string finished = "DONE", params FsmStateAction[] then)
	{
		PlayMakerFSM fsm = owner.AddComponent<PlayMakerFSM>();
		// The action runs in Run; its finish event, DONE unless one is given, moves the FSM to
		// Done, whose actions then run.
		fsm.AddState("Run", action);
		fsm.AddState("Done", then);
		fsm.AddTransition("Run", finished, "Done");
		return fsm;
	}

	static void Tap()
	{
		// Press and release at one point, then 15 frames before the next tap.
		Input.SetMouse(new Vector3(500, 500), true);
		StandInHost.Frame();
		Input.SetMouse(new Vector3(500, 500), false);
		StandInHost.Frames(15);
	}

	static string Said(Talk talk)
	{
		List<string> lines = new List<string>();
		// Inactive balloons are included too; each reads as speaker: text, joined with | in
		// history order.
		foreach (Balloon b in talk.history.GetComponentsInChildren<Balloon>(true))
			lines.Add(b.speakerName.text + ": " + b.text.text);
		return string.Join(" | ", lines);
	}

	[Fact]
	public void ConversationRunsFromStartDialogueToItsFinishedEvent()
	{
		Person lele = World.Person("Lele"), bruno = World.Person("Bruno");
		Dialogue dialogue = World.Asset<Dialogue>("Intro");
		FlowFragment flow = Link(dialogue, World.Asset<FlowFragment>());
		DialogueFragment greeting = Link(flow, Line(bruno, "Who are you, and what do you want here at this hour?"));
		Hub hub = Link(greeting, World.Asset<Hub>());
		DialogueFragment friend = Link(hub, Line(lele, "A friend.", "trust += 20"));
		Link(hub, Line(lele, "Nobody.", "trust -= 20"));
		// At the starting trust of 50 the condition trust > 80 hides this branch, so only two
		// options show.
		Link(hub, Line(lele, "Your boss."), "trust > 80");
		Link(friend, Line(bruno, "Come in."));
		Talk talk = Conversation(lele, Table(50, false));

		Character npc = World.Character("Bruno", World.Asset<Civilian>(), Vector3.zero, null, bruno);
		npc.dialogue = dialogue;
		// StartDialogue opens Bruno's dialogue and sends DONE when it ends.
		PlayMakerFSM fsm = Fsm(npc.gameObject, new StartDialogue { turnToFacePlayer = false, dialogueFinished = new FsmEvent("DONE") });
		StandInHost.Frame();
		// The game is paused while talking.
		Assert.Equal(0f, Time.timeScale);
		StandInHost.Frames(14);
		// After 14 frames the line is still being typed; the tap completes it.
		Assert.NotEqual("Who are you, and what do you want here at this hour?", talk.history.GetComponentInChildren<Balloon>().text.text);
		Tap();
		Assert.Equal("Bruno: Who are you, and what do you want here at this hour?", Said(talk));

		Tap();
		DialogueOption[] options = talk.answers.GetComponentsInChildren<DialogueOption>();
		Assert.Equal(new[] { "A friend.", "Nobody." }, Array.ConvertAll(options, o => o.text.text));
		Click(options[0].button);
		StandInHost.Frames(60);
		// A friend. adds 20 to the starting 50, giving 70.
		Assert.Equal("70", DialogueManager.currentVariables["trust"].value);
		Tap();
		// Two taps bring Lele's line and then Bruno's reply.
		Tap();
		Assert.Equal("Bruno: Who are you, and what do you want here at this hour? | Lele: A friend. | Bruno: Come in.", Said(talk));

		Tap();
		// At the end a continue button shows in the history; clicking it finishes the dialogue,
		// moves the FSM to Done and restores time.
		Assert.True(talk.continueButton.gameObject.activeInHierarchy);
		Click(talk.continueButton);
		Assert.Equal("Done", fsm.ActiveStateName);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(StandInHost.Exceptions);
	}

	static void Click(Button button)
	{
		// PointerEventData defaults to the left button, which a Button needs to fire onClick; one
		// frame follows for the click to take effect.
		button.OnPointerClick(new PointerEventData(EventSystem.current));
		StandInHost.Frame();
	}

	// Bruno says "Listen." (trust -= 30), then "More."; the meeting's trust screen shows how trust moved.
	[Theory]
	[InlineData(50, "Bruno: Listen. | Bruno: More.", true)]
	[InlineData(30, "Bruno: Listen.", false)]
	public void MeetingShowsTheTrustScreenUnlessTrustRanOut(int trust, string said, bool trustScreen)
	{
		Person bruno = World.Person("Bruno");
		Dialogue meeting = World.Asset<Dialogue>("Meeting");
		Link(Link(meeting, Line(bruno, "Listen.", "trust -= 30")), Line(bruno, "More."));
		GameDataSettings.Instance.shareDialogue = new[] { meeting };
		// 0–30 reads Wary in red, and 31–100 reads Friendly.
		CharacterSettings.Instance.trustPhrases = new List<TrustPhraseRange>
		{
			new TrustPhraseRange { range = new Range { range = new Vector2(0, 30) }, phrase = Line(bruno, "Wary"), color = Color.red },
			new TrustPhraseRange { range = new Range { range = new Vector2(31, 100) }, phrase = Line(bruno, "Friendly") },
		};
		// A starting trust of 50 ends at 20; a start of 30 ends at 0, and then More. is never
		// said.
		Talk talk = Conversation(World.Person("Lele"), Table(trust, false));
		Text trustText = World.Ui<Text>(null, "Trust");
		Image trustPanel = World.Ui<Image>(null, "Trust Panel");
		// SetTrustTextAndPanel runs in Done, after the meeting finishes.
		PlayMakerFSM fsm = Fsm(new GameObject("Events"), new StartMeetingDialogue { share = true, dialogueFinished = new FsmEvent("DONE") },
			"DONE", new SetTrustTextAndPanel { trustText = trustText, panel = trustPanel });
		StandInHost.Frames(15);
		// Up to four taps, stopping once the continue button appears.
		for (int i = 0; i < 4 && !talk.continueButton.gameObject.activeInHierarchy; i++)
			Tap();
		Assert.Equal(said, Said(talk));

		Click(talk.continueButton);
		Assert.Equal(trustScreen, talk.animator.GetBool("TrustScreen"));
		if (trustScreen)
		{
			Assert.Equal("Run", fsm.ActiveStateName);
			Assert.True(talk.animator.GetBool("IsTrustDifferent"));
			// The trust screen shows Friendly, the phrase for the starting 50, and flags that
			// trust changed; its own button closes it.
			Assert.Equal("Friendly", talk.manager.trustText.text);
			Click(talk.manager.trustContinueButton);
		}
		Assert.Equal("Done", fsm.ActiveStateName);
		// Either way the final trust, 20 or 0, falls in 0–30, so the panel shows Wary in red.
		Assert.Equal(("Wary", Color.red), (trustText.text, trustPanel.color));
		Assert.Empty(StandInHost.Exceptions);
	}

	// Bruno asks "Deal?"; Lele may answer "Yes." (the default, trust += 5) or "No.".
	static Talk Deal(bool tutorial, params MessageData[] messages)
	{
		Person lele = World.Person("Lele"), bruno = World.Person("Bruno");
		Dialogue deal = World.Asset<Dialogue>("Deal");
		Hub hub = Link(Link(deal, Line(bruno, "Deal?")), World.Asset<Hub>());
		// Yes. is the default, given when time runs out.
		Link(hub, Line(lele, "Yes.", "trust += 5")).isDefault = true;
		Link(hub, Line(lele, "No.", "trust -= 5"));
		Talk talk = Conversation(lele, Table(50, tutorial));
		talk.manager.messages.AddRange(messages);
		// Messages are added before Init, so the tutorial hint is in place when the question
		// comes.
		talk.manager.Init(deal);
		StandInHost.Frames(15);
		// Two taps finish typing Deal? and then bring up the options.
		Tap();
		Tap();
		return talk;
	}

	[Fact]
	public void UnansweredQuestionTimesOutIntoTheDefaultAnswer()
	{
		Talk talk = Deal(false);
		Assert.Equal(2, talk.answers.GetComponentsInChildren<DialogueOption>().Length);
		// After 150 frames no answer has been taken yet.
		StandInHost.Frames(150);
		Assert.Equal("Bruno: Deal?", Said(talk));
		StandInHost.Frames(60);
		// The answer bar has emptied and the default Yes. was given: 50 + 5 = 55.
		Assert.Equal(0f, talk.manager.answerBar[0].fillAmount);
		Assert.Equal("Bruno: Deal? | Lele: Yes.", Said(talk));
		Assert.Equal("55", DialogueManager.currentVariables["trust"].value);
	}

	[Fact]
	public void TutorialBubbleLeavesOnlyTheDefaultAnswerAndNoTimer()
	{
		MessageData hint = World.Asset<MessageData>();
		hint.messageFragment = Line(null, "Say yes");
		hint.mainColor = Color.green;
		Talk talk = Deal(true, hint);
		// Twice the 150 + 60 frames the untimed case needed, and still no answer, since the
		// tutorial has no timer.
		StandInHost.Frames(300);
		Assert.True(talk.tutorial.gameObject.activeSelf);
		Assert.Equal("Say yes", talk.tutorial.textMeshPro.text);
		Assert.Equal(1f, talk.tutorial.canvasTutorial.alpha);
		DialogueOption[] options = talk.answers.GetComponentsInChildren<DialogueOption>();
		// Only the default answer can be pressed in the tutorial.
		Assert.False(options[1].button.interactable);
		Assert.Equal("Bruno: Deal?", Said(talk));

		Click(options[0].button);
		StandInHost.Frames(30);
		Assert.False(talk.tutorial.gameObject.activeSelf);
		// Choosing clears istutorial in the dialogue variables.
		Assert.Equal("false", DialogueManager.currentVariables["istutorial"].value);
		Assert.Equal("Bruno: Deal? | Lele: Yes.", Said(talk));
		Assert.Empty(StandInHost.Exceptions);
	}

	static GameObject Prefab(string name, Vector2 size, params Type[] components)
	{
		// Each call makes its own inactive holder, so the prefab never wakes.
		GameObject holder = new GameObject("Prefabs");
		holder.SetActive(false);
		GameObject prefab = Ui(name, holder.transform, components);
		prefab.GetComponent<RectTransform>().sizeDelta = size;
		World.Ui<Text>(prefab.transform, "Text");
		// A Fit child with a TextAdjuster at width 600 sits beside the Text child.
		Ui("Fit", prefab.transform, typeof(TextAdjuster)).GetComponent<TextAdjuster>().maxTextWidth = 600;
		return prefab;
	}

	[Fact]
	public void WorldBalloonsFollowTheirTargetAndEndTheAction()
	{
		Conversation(World.Person("Lele"), Table(50, false));
		DialogueSettings.Instance.inGameBaloonPrefab = Prefab("World Balloon", new Vector2(300, 100), typeof(FollowUITarget), typeof(Animator));
		DialogueSettings.Instance.language = "ita";
		GameObject lamp = new GameObject("Lamp");
		lamp.transform.position = new Vector3(2, 1, 5);
		PlayMakerFSM fsm = Fsm(lamp, new SpawnDialogueBaloon
		{
			dialogueFragment = Line(null, "Watch out!"),
			usesCustomOffset = true,
			customOffset = Vector3.up,
			finishEvent = new FsmEvent("DONE"),
		});
		StandInHost.Frames(2);
		Transform balloons = UIManager.instance.worldBalloonsTransform;
		FollowUITarget balloon = balloons.GetComponentInChildren<FollowUITarget>();
		Assert.Equal("Watch out!", balloon.GetComponentInChildren<TextMeshProUGUI>().text);
		// The lamp at (2,1,5) with an offset of up puts the balloon at the screen point of
		// (2,2,5).
		Assert.Equal(Camera.main.WorldToScreenPoint(new Vector3(2, 2, 5)), balloon.transform.position);
		Assert.True(balloon.GetComponent<Animator>().GetBool("Activated"));

		Person bruno = World.Person("Bruno");
		bruno.mercyFragments = new List<DialogueFragment> { Line(bruno, "Mercy! Please, mercy!") };
		// The language is ita, so the plea uses the Italian text.
		bruno.mercyFragments[0].text.Add("ita", "Pietà! Ti prego, pietà!");
		Character beaten = World.Character("Bruno", World.Asset<Civilian>(), new Vector3(-3, 0, 4), null, bruno);
		beaten.AskForMercy();
		// The plea is the first child of the balloons holder, ahead of the lamp's balloon.
		FollowUITarget plea = balloons.GetChild(0).GetComponent<FollowUITarget>();
		Assert.Equal(beaten.gameObject, plea.target);
		Assert.Equal("Pietà! Ti prego, pietà!", plea.GetComponentInChildren<TextMeshProUGUI>().text);

		// After 95 frames the lamp's balloon is still up; 10 frames later it is deactivated and
		// the action has sent DONE.
		StandInHost.Frames(95);
		Assert.Equal("Run", fsm.ActiveStateName);
		StandInHost.Frames(10);
		Assert.True(balloon.GetComponent<Animator>().GetBool("Deactivated"));
		Assert.Equal("Done", fsm.ActiveStateName);
		Assert.Empty(StandInHost.Exceptions);
	}

	// A choice right after the player's single line is sized for its own options, not also for that line's option destroyed the same frame.
	[Fact]
	public void ChoiceAfterASinglePlayerLineIsSizedForItsOwnOptions()
	{
		Person lele = World.Person("Lele"), bruno = World.Person("Bruno");
		Dialogue dialogue = World.Asset<Dialogue>("Single then choice");
		// Bruno asks, Lele has a single line, then a hub offers two answers.
		Hub hub = Link(Link(Link(dialogue, Line(bruno, "Who sent you?")), Line(lele, "Me.")), World.Asset<Hub>());
		Link(hub, Line(lele, "Really."));
		Link(hub, Line(lele, "Forget it."));
		Talk talk = Conversation(lele, Table(50, false));
		talk.manager.Init(dialogue);
		StandInHost.Frames(15);
		// Up to eight taps, until exactly two options show.
		for (int i = 0; i < 8 && talk.answers.GetComponentsInChildren<DialogueOption>().Length != 2; i++)
			Tap();
		Assert.Equal(2, talk.answers.GetComponentsInChildren<DialogueOption>().Length);
		// The height is two cells of 120, without the Me. option destroyed that same frame.
		Assert.Equal(2 * 120f, ((RectTransform)talk.answers).sizeDelta.y);
	}

	// The list action says one of its lines over its owner and ends when the balloon is read; a dead owner says nothing.
	[Fact]
	public void BalloonFromListSaysOneOfItsLinesUnlessItsOwnerIsDead()
	{
		Conversation(World.Person("Lele"), Table(50, false));
		DialogueSettings.Instance.inGameBaloonPrefab = Prefab("World Balloon", new Vector2(300, 100), typeof(FollowUITarget), typeof(Animator));
		Character guard = World.Character("Guard", World.Asset<Civilian>(), new Vector3(3, 0, 4));
		Character body = World.Character("Body", World.Asset<Civilian>(), new Vector3(-3, 0, 4));
		StandInHost.Frame();
		// At zero health the body counts as dead, so its action ends at once with FINISHED and
		// spawns nothing.
		body.CurrentHealth = 0;
		PlayMakerFSM silent = Fsm(body.gameObject, new SpawnDialogueBaloonFromList { dialogueFragments = new[] { Line(null, "...") } }, "FINISHED");
		PlayMakerFSM fsm = Fsm(guard.gameObject, new SpawnDialogueBaloonFromList
		{
			dialogueFragments = new[] { Line(null, "Halt!"), Line(null, "Who goes there?") },
			finishEvent = new FsmEvent("DONE"),
		});
		StandInHost.Frames(2);
		Assert.Equal("Done", silent.ActiveStateName);
		// Only the guard's balloon exists.
		FollowUITarget balloon = Assert.Single(UIManager.instance.worldBalloonsTransform.GetComponentsInChildren<FollowUITarget>());
		Assert.Equal(guard.gameObject, balloon.target);
		// The line is picked from the list, so either text is accepted.
		Assert.Contains(balloon.GetComponentInChildren<TextMeshProUGUI>().text, new[] { "Halt!", "Who goes there?" });
		StandInHost.Frames(150);
		Assert.Equal("Done", fsm.ActiveStateName);
		Assert.Empty(StandInHost.Exceptions);
	}

	[Fact]
	public void NodeDialogueStacksBalloonsAndSendsTheChosenAnswersEvent()
	{
		DialogueSettings.Instance.timeMultiplierPerCharacter = 0.1f;
		// Npc balloons carry a CanvasGroup, which SetAlpha is checked against below.
		DialogueSettings.Instance.npcBaloonPrefab = Prefab("Npc Balloon", new Vector2(500, 100), typeof(UIBalloon), typeof(CanvasGroup));
		DialogueSettings.Instance.playerBaloonPrefab = Prefab("Player Balloon", new Vector2(500, 100), typeof(UIBalloon));
		DialogueSettings.Instance.choiceButtonPrefab = Prefab("Choice", new Vector2(300, 80), typeof(Button), typeof(ChoiceButton));
		foreach (GameObject b in new[] { DialogueSettings.Instance.npcBaloonPrefab, DialogueSettings.Instance.playerBaloonPrefab })
			b.GetComponent<UIBalloon>().contentText = b.GetComponentInChildren<Text>(true);
		GameObject screen = Ui("Node Dialogue", null, typeof(DialogueUIManager));
		DialoguePositioner positioner = World.Ui<DialoguePositioner>(screen.transform, "Positioner");
		positioner.verticalSpacing = 10;
		positioner.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 250);
		RectTransform messages = World.Ui<RectTransform>(positioner.transform, "Messages");
		ChoicesLayout choices = World.Ui<ChoicesLayout>(screen.transform, "Choices");
		choices.GetComponent<RectTransform>().sizeDelta = new Vector2(700, 300);
		choices.horizontalSpacing = choices.verticalSpacing = 20;
		StandInHost.Frame();

		DialogueUIManager manager = screen.GetComponent<DialogueUIManager>();
		foreach (string line in new[] { "Where to?", "The docks?", "Or home?" })
			manager.SpawnBaloon(line, "Aureliano");
		StandInHost.Frames(40);
		// Balloons are 100 high with spacing 10: the first centre is at -(10 + 50) = -60, and each
		// next one is 110 lower.
		Assert.Equal(new[] { -60f, -170f, -280f }, Array.ConvertAll(new[] { 0, 1, 2 }, i => ((RectTransform)messages.GetChild(i)).anchoredPosition.y));
		// The stack spans 3 × 100 + 4 × 10 = 340, which is 90 more than the positioner's 250, and
		// the container sits at 90.
		Assert.Equal(90f, messages.anchoredPosition.y, 3);
		UIBalloon first = messages.GetChild(0).GetComponent<UIBalloon>();
		first.SetAlpha(0.5f);
		Assert.Equal(0.5f, first.GetComponent<CanvasGroup>().alpha);

		// The finish event is HOME, so only the Home choice ends the Run state.
		PlayMakerFSM fsm = Fsm(screen, new SpawnDialogueChoices { texts = new[] { "Docks", "Home", "Later" }, eventsNames = new[] { "DOCKS", "HOME", "LATER" } }, "HOME");
		StandInHost.Frames(2);
		ChoiceButton[] buttons = choices.GetComponentsInChildren<ChoiceButton>();
		// Buttons are 300 wide with 20 spacing, two to a row in 700: x = ±(150 + 10) = ±160; rows
		// of 80 with 20 spacing sit at ±50, and the third button is centred on the second row.
		Assert.Equal(new[] { new Vector2(-160, 50), new Vector2(160, 50), new Vector2(0, -50) },
			Array.ConvertAll(buttons, b => b.GetComponent<RectTransform>().anchoredPosition));
		// Choosing Home clears the choices and appends Home as the fourth message.
		Click(buttons[1].GetComponent<Button>());
		Assert.Equal(0, choices.transform.childCount);
		Assert.Equal("Home", messages.GetChild(3).GetComponent<UIBalloon>().contentText.text);
		Assert.Equal("Run", fsm.ActiveStateName);
		// Done is reached only after the 30 frames, not at the click.
		StandInHost.Frames(30);
		Assert.Equal("Done", fsm.ActiveStateName);

		// Asked again, the choice sends its event again.
		fsm.AddTransition("Done", "AGAIN", "Run");
		fsm.SendEvent("AGAIN");
		StandInHost.Frame();
		Click(choices.GetComponentsInChildren<ChoiceButton>()[1].GetComponent<Button>());
		StandInHost.Frames(30);
		Assert.Equal("Done", fsm.ActiveStateName);

		// Clean empties the messages (not their container), so the next dialogue's lines show.
		manager.Clean();
		StandInHost.Frame();
		manager.SpawnBaloon("Again", "Aureliano");
		Assert.Equal("Again", messages.GetChild(0).GetComponent<UIBalloon>().contentText.text);
		Assert.Equal(1, messages.childCount);
		Assert.Empty(StandInHost.Exceptions);
	}

	[Fact]
	public void ChoicesAfterAnOverflowStayOnTheSecondRow()
	{
		ChoicesLayout choices = World.Ui<ChoicesLayout>(null, "Choices");
		choices.GetComponent<RectTransform>().sizeDelta = new Vector2(700, 300);
		foreach (float width in new[] { 300f, 500f, 100f })
			World.Ui<RectTransform>(choices.transform, "Choice").sizeDelta = new Vector2(width, 80);
		// 300 fits on the first row; 300 + 500 exceeds 700, so 500 starts row two and 100 joins
		// it. With no spacing set, row two's 600 is centred, putting 500 at -50 and 100 at 250;
		// rows of 80 sit at ±40.
		choices.Reposition();
		Assert.Equal(new[] { new Vector2(0, 40), new Vector2(-50, -40), new Vector2(250, -40) },
			Array.ConvertAll(new[] { 0, 1, 2 }, i => ((RectTransform)choices.transform.GetChild(i)).anchoredPosition));
	}

	static MessagePanel Panel(string name, Transform parent)
	{
		MessagePanel panel = World.Ui<MessagePanel>(parent, name);
		panel.button = Ui(name + " Button", panel.transform, typeof(Button), typeof(Animator)).GetComponent<Button>();
		panel.panel = Ui(name + " Panel", panel.transform);
		panel.messageText = World.Ui<TextMeshProUGUI>(panel.panel.transform, "Text");
		panel.speakerText = World.Ui<TextMeshProUGUI>(panel.panel.transform, "Speaker");
		panel.speakerIcon = World.Ui<Image>(panel.panel.transform, "Icon");
		return panel;
	}

	// The level HUD (UIManager.level) holding the loot inventory with its tutorial and message panels, shown for the player.
	static PickUpInventoryUI Hud()
	{
		UIManager ui = World.Screens();
		ui.tutorialHighlighter = new GameObject("Highlighter");
		ui.tutorialSharingScreen = Ui("Share Tutorial", ui.transform);
		ui.tutorialSharingText = World.Ui<TextMeshProUGUI>(ui.tutorialSharingScreen.transform, "Text");
		Transform level = ui.level.transform;
		// The level HUD is inactive while wired, so PickUpInventoryUI wakes with its panels set.
		ui.level.SetActive(false);
		PickUpInventoryUI hud = ui.level.AddComponent<PickUpInventoryUI>();
		ui.level.AddComponent<Animator>();
		hud.canvasManager = ui.level.AddComponent<InventoryCanvas>();
		hud.itemGrid = Ui("Grid", level).transform;
		hud.itemPanel = Ui("Items", level);
		hud.pickup = World.Ui<Button>(level, "Pick Up");
		hud.equip = World.Ui<Button>(level, "Equip");
		hud.tutorialPanel = Panel("Tutorial", level);
		hud.messagePanel = Panel("Message", level);
		// The player is spawned for lele before the frame, and the Level state is set after it.
		World.Player(Vector3.zero, GameDataSettings.Instance.lele);
		StandInHost.Frame();
		ui.SetState("Level");
		return hud;
	}

	[Theory]
	[InlineData(CharacterInventoryUI.TutorialEvent.InventoryClosed)]
	[InlineData(CharacterInventoryUI.TutorialEvent.ModeSwitched)]
	public void TutorialMessageHighlightsUntilItsEventHappens(CharacterInventoryUI.TutorialEvent until)
	{
		PickUpInventoryUI hud = Hud();
		UIManager ui = UIManager.instance;
		Person aureliano = GameDataSettings.Instance.aureliano;
		MessageData data = World.Asset<MessageData>();
		data.isTutorial = data.showPanel = true;
		data.messageFragment = Line(aureliano, "Open your bag");
		data.titleFragment = Line(aureliano, "Inventory");
		// The action finishes with CheckExit, so Done is reached only when the tutorial event
		// happens.
		PlayMakerFSM fsm = Fsm(new GameObject("Events FSM"), new ShowMessage { messageData = data, tutorialEvent = until }, "CheckExit");
		StandInHost.Frame();
		MessagePanel panel = hud.tutorialPanel;
		Assert.True(panel.panel.activeInHierarchy);
		Assert.False(hud.messagePanel.button.gameObject.activeSelf);
		Assert.Equal(("Open your bag", "Aureliano"), (panel.messageText.text, panel.speakerText.text));
		Assert.Same(aureliano.icon, panel.speakerIcon.sprite);
		bool inventory = until == CharacterInventoryUI.TutorialEvent.InventoryClosed;
		GameObject highlighted = inventory ? ui.quickInventoryButton : ui.uiAvatar.gameObject;
		// The highlighted object gets a Canvas with sorting order 6 while the highlighter is on
		// and the game is paused.
		Assert.Equal(6, highlighted.GetComponent<Canvas>().sortingOrder);
		Assert.True(ui.tutorialHighlighter.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		StandInHost.Frames(5);
		Assert.Equal("Run", fsm.ActiveStateName);

		if (inventory)
		{
			// Opening the inventory and returning to Level is the InventoryClosed case; switching
			// mode is the ModeSwitched case.
			ui.SetInventoryState();
			ui.SetState("Level");
		}
		else
			Character.GetPlayer().SwitchMode();
		StandInHost.Frame();
		// Afterwards the added Canvas is removed, the pause is lifted and the panel is hidden.
		Assert.Null(highlighted.GetComponent<Canvas>());
		Assert.False(ui.tutorialHighlighter.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(panel.panel.activeSelf);
		Assert.Equal("Done", fsm.ActiveStateName);
		Assert.Empty(StandInHost.Exceptions);
	}

	[Fact]
	public void MessageWithNoTutorialEventHighlightsNothing()
	{
		PickUpInventoryUI hud = Hud();
		GameObject button = UIManager.instance.quickInventoryButton;
		// A message shown with no tutorial event leaves the given object without a Canvas and time
		// running.
		hud.ShowMessage(true, highlightedObject: new List<GameObject> { button });
		Assert.Null(button.GetComponent<Canvas>());
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void MessageActionsShowTheShareTutorialLockTheModeButtonAndHidePanels()
	{
		PickUpInventoryUI hud = Hud();
		UIManager ui = UIManager.instance;
		DialogueSettings.Instance.language = "ita";
		MessageData share = World.Asset<MessageData>(), tip = World.Asset<MessageData>();
		share.messageFragment = Line(null, "Share the loot");
		tip.isTutorial = tip.showPanel = true;
		tip.messageFragment = Line(World.Person("Aureliano"), "Tip");
		Button mode = World.Ui<Button>(ui.transform, "Mode");
		mode.gameObject.tag = "ModeButton";
		PlayMakerFSM fsm = new GameObject("Tutorial FSM").AddComponent<PlayMakerFSM>();
		// Show runs three actions in order: the share tutorial, disabling the ModeButton-tagged
		// button, and the tip.
		fsm.AddState("Show", new ActivateShareTutorial { messageData = share }, new ModeButtonSetEnable { enabled = false }, new ShowMessage { messageData = tip });
		// HideMessage hides the panel and leaves panelEnabled false.
		fsm.AddState("Hide", new HideMessage());
		fsm.AddState("Hidden");
		fsm.AddTransition("Show", "FINISHED", "Hide");
		fsm.AddTransition("Hide", "FINISHED", "Hidden");
		StandInHost.Frame();
		Assert.True(ui.tutorialSharingScreen.activeSelf);
		Assert.Equal("Share the loot", ui.tutorialSharingText.text);
		Assert.False(mode.enabled);
		Assert.Equal("Tip", hud.tutorialPanel.messageText.text);
		Assert.Equal("Hidden", fsm.ActiveStateName);
		Assert.False(hud.tutorialPanel.panel.activeSelf);
		Assert.False(CharacterInventoryUI.panelEnabled);
		Assert.Empty(StandInHost.Exceptions);
	}

	static void Languages(params (SystemLanguage device, string code)[] languages)
	{
		// Each pair is appended to languageSetter, mapping a device language to a text language
		// code.
		foreach ((SystemLanguage device, string code) in languages)
			DialogueSettings.Instance.languageSetter.Add(new DialogueSettings.SystemLanguageToLanguageString { systemLanguage = device, convertedStringLanguage = code });
	}

	[Theory]
	[InlineData(SystemLanguage.Italian, "ita")]
	[InlineData(SystemLanguage.German, "eng")]
	public void DeviceLanguageOrElseTheDefaultBecomesTheTextLanguage(SystemLanguage device, string language)
	{
		Languages((SystemLanguage.Italian, "ita"));
		DialogueSettings.Instance.language = "fra";
		// German has no mapping, so the language becomes eng rather than staying fra.
		Application.systemLanguage = device;
		// Creating a UIManager and running a frame is what picks the language here.
		Manager();
		StandInHost.Frame();
		Assert.Equal(language, DialogueSettings.Instance.language);
	}

	static TextMeshProUGUI Label(string eng, string ita = null)
	{
		DialogueFragment fragment = Line(null, eng);
		if (ita != null)
			fragment.text.Add("ita", ita);
		GameObject label = Ui(eng, null, typeof(TextMeshProUGUI));
		// Inactive while the fragment is set, so TextLanguageSetter has it when it wakes.
		label.SetActive(false);
		label.AddComponent<TextLanguageSetter>().dialogueFragment = fragment;
		label.SetActive(true);
		return label.GetComponent<TextMeshProUGUI>();
	}

	[Fact]
	public void LanguageOptionRelabelsTextsFallingBackToTheDefaultLanguage()
	{
		Languages((SystemLanguage.Italian, "ita"), (SystemLanguage.English, "eng"));
		DialogueSettings.Instance.language = "eng";
		Button option = Ui("Language", null, typeof(Button), typeof(OptionLanguage)).GetComponent<Button>();
		TextMeshProUGUI title = Label("Settings", "Impostazioni"), back = Label("Back");
		Assert.Equal(("Settings", "Back"), (title.text, back.text));
		// Each click moves to the next language: eng to ita, then back to eng.
		Click(option);
		Assert.Equal("ita", DialogueSettings.Instance.language);
		// Back has no ita text, so it falls back to the English one.
		Assert.Equal(("Impostazioni", "Back"), (title.text, back.text));
		Click(option);
		Assert.Equal(("Settings", "Back"), (title.text, back.text));
	}

	[Theory]
	[InlineData(TextAdjustingType.Width, "a quick brown\nfox jumps over\nthe lazy dog", 140, 60)]
	[InlineData(TextAdjustingType.CharactersCount, "a quick\nbrown fox\njumps over\nthe lazy\ndog", 100, 100)]
	public void TextAdjusterWrapsByWidthOrByCharacters(TextAdjustingType type, string lines, float width, float height)
	{
		TextAdjuster adjuster = World.Ui<TextAdjuster>(null, "Text");
		TextMeshProUGUI text = adjuster.GetComponent<TextMeshProUGUI>();
		text.text = "a quick brown fox jumps over the lazy dog";
		adjuster.textAdjustingType = type;
		adjuster.maxTextWidth = 150;
		adjuster.maxCharacterCountPerLine = 10;
		// Rebuild returns the size. By width, three lines fit within 150 for 140 by 60; by
		// characters, five lines of at most 10 characters give 100 by 100; both work out to 20 per
		// line.
		Assert.Equal(new Vector2(width, height), adjuster.Rebuild());
		Assert.Equal(lines, text.text);
	}
}
