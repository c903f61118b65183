/*
 * Drives the clue examination camera, ARCore placement and hiding, and the ARCore availability
 * check through the game's own components. The Stage helpers build everything in code rather than
 * loading scenes. Stage keeps one inactive holder for prefabs, so their components wake only in
 * clones. It also wires a UIManager with a given list of screen states and feeds touches or mouse
 * clicks a frame at a time. Each test class derives from StagedTests, which resets the world
 * through World.New and fails the test in Dispose if StandInHost recorded any exception. Tests
 * then push frames and input in order and assert on states, positions and inventories.
 */
using System;
using System.Collections.Generic;
using GoogleARCore;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Builders for the clue, AR, progress, scene, debug and widget tests (issue 9).
static class Stage
{
	/// <summary>
	/// Shared holder for every prefab made through Prefab, created on first use.
	/// </summary>
	static GameObject prefabs;

	// Prefabs live under an inactive holder, so only their clones wake.
	public static GameObject Prefab(string name)
	{
		// Unity's bool conversion is false both for an unassigned field and for a destroyed
		// object, so a holder that has been destroyed is replaced by a new one.
		if (!prefabs)
		{
			prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
		}
		return Child(prefabs, name);
	}

	public static GameObject Child(GameObject parent, string name, Vector3 localPosition = default)
	{
		GameObject go = new GameObject(name);
		// worldPositionStays false makes the local position count from the parent straight away;
		// localPosition defaults to zero.
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = localPosition;
		return go;
	}

	public static GameObject Find(string name)
	{
		// FindObjectsOfType skips inactive objects, so children of the prefab holder are never
		// found here, only live clones; the result is the first exact name match or null.
		return Array.Find(UnityEngine.Object.FindObjectsOfType<GameObject>(), go => go.name == name);
	}

	public static BoxCollider Box(GameObject go, string layer)
	{
		// The layer is set before the collider is added, so casts masked by layer, such as
		// ClueVisualization or AR below, can hit it.
		go.layer = LayerMask.NameToLayer(layer);
		return go.AddComponent<BoxCollider>();
	}

	// A started UIManager (with canvas, filler and balloons holder) running only the given states, from the first.
	public static UIManager UI(params IState[] states)
	{
		GameObject go = new GameObject("UIManager");
		// Kept inactive while the fields are wired, so UIManager wakes at SetActive(true) with the
		// state machine, start state, balloons holder and filler already set.
		go.SetActive(false);
		go.AddComponent<Canvas>();
		UIManager ui = go.AddComponent<UIManager>();
		ui.stateMachine = new StateMachine(new List<IState>(states));
		// states must hold at least one state, since an empty array throws here; the first becomes
		// the forced start state.
		ui.forceStartState = states[0].GetName();
		ui.worldBalloonsTransform = Child(go, "Balloons").transform;
		ui.loadingFiller = Child(go, "Filler").AddComponent<Image>();
		go.SetActive(true);
		// One frame lets the manager start and enter its first state before the caller uses it.
		StandInHost.Frame();
		return ui;
	}

	public static string State()
	{
		// Reads UIManager.instance, so a manager must exist, as after UI or World.Screens.
		return UIManager.instance.stateMachine.currentState.GetName();
	}

	public static void Near(Vector3 expected, Vector3 actual)
	{
		// A distance tolerance of 1e-3 absorbs float error from screen projection and casts; the
		// message prints both vectors.
		Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual);
	}

	// A frame with one touch on the screen point of world, then no touch.
	public static void Touch(Camera camera, Vector3 world, TouchPhase phase)
	{
		// The touch sits at the camera's screen projection of world, so a ray from it aims back at
		// that same world point.
		Input.SetTouches(new Touch { phase = phase, position = camera.WorldToScreenPoint(world) });
		StandInHost.Frame();
		// Clearing the touches after the frame keeps the same touch from repeating in later
		// frames.
		Input.SetTouches();
	}

	// A mouse press and release at one point, a frame each.
	public static void Click(Vector3 screen)
	{
		Input.SetMouse(screen, true);
		StandInHost.Frame();
		Input.SetMouse(screen, false);
		StandInHost.Frame();
	}
}

// A screen state that does nothing, for screens whose own work is not under test.
class NamedState : IState
{
	readonly string name;
	public NamedState(string name) { this.name = name; }
	public string GetName() { return name; }
	public void Initialize() { }
	public void Deinitialize() { }
	public void Start() { }
	public void Finish() { }
	public void Update() { }
}

// A fresh world per test; game code must not have thrown meanwhile.
public abstract class StagedTests : IDisposable
{
	protected StagedTests()
	{
		// xUnit makes a new instance for each test, so every test starts from a fresh World.New.
		World.New();
	}

	public void Dispose()
	{
		// Runs after each test and fails it if StandInHost collected any exception during the
		// frames it ran.
		Assert.Empty(StandInHost.Exceptions);
	}
}

public class ClueTests : StagedTests
{
	readonly ClueVisualizerCamera visualizer;
	readonly Camera clueCamera;

	public ClueTests()
	{
		// The character level comes first, so UIManager.instance exists before its canvas and main
		// camera are set.
		World.CharacterLevel();
		UIManager.instance.gameObject.AddComponent<Canvas>();
		UIManager.mainCamera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		// The main camera stands at (0,1,-10); the examined clue's expected position is read
		// against this.
		UIManager.mainCamera.transform.position = new Vector3(0f, 1f, -10f);
		GameObject root = Stage.Prefab("ClueVisualizerCamera");
		// Disabled on the prefab; the first test expects the clone's camera on only while a clue
		// is examined.
		root.AddComponent<Camera>().enabled = false;
		ClueVisualizerCamera prefab = root.AddComponent<ClueVisualizerCamera>();
		prefab.clueVisualizerVariables = World.Asset<ClueVisualizerVariables>();
		GameObject canvas = Stage.Child(root, "Canvas");
		canvas.AddComponent<Canvas>();
		prefab.pickUpButton = Stage.Child(canvas, "Pick Up").AddComponent<Button>();
		// Pick Up starts unusable, and the tests expect it to turn interactable only after the
		// clue has been turned or scrolled as required.
		prefab.pickUpButton.interactable = false;
		prefab.backButton = Stage.Child(canvas, "Back").AddComponent<Button>();
		Stage.Child(root, "Light").AddComponent<Light>();
		// Start sits 2 ahead on z; the clue shown is expected at (0,1,-8), the main camera's
		// (0,1,-10) plus this 2.
		prefab.startObjectPosition = Stage.Child(root, "Start", new Vector3(0f, 0f, 2f)).transform;
		// As the examine buttons do before Activate.
		UIManager.instance.GetComponent<Canvas>().enabled = false;
		GameManager.SetGamePause(true);
		// The tests use the clone, not the inactive prefab, whose components never woke.
		visualizer = UnityEngine.Object.Instantiate(root).GetComponent<ClueVisualizerCamera>();
		clueCamera = visualizer.GetComponent<Camera>();
	}

	// Looting a body: the loot panel's Examine shows the clue's model, and Pick Up swaps the player's clue for the one examined.
	[Fact]
	public void ExaminedLootedClueTurnsUnderTheFingerAndPickUpSwapsThePlayersClue()
	{
		// The letter starts in the player's bag, the photo on the body, and the note is added
		// later for the default-model case.
		Clue old = World.Asset<Clue>("letter"), found = World.Asset<Clue>("photo"), note = World.Asset<Clue>("note");
		Character player = World.Player(Vector3.zero);
		player.inventory.Add(old);
		Character body = World.Character("Body", World.Asset<Civilian>(), new Vector3(5f, 0f, 0f));
		body.inventory.Add(found);
		ClueVisualizerVariables settings = visualizer.clueVisualizerVariables;
		// A continuousRotationSpeed of 3 matches the 6 degrees of yaw checked after two frames, 3
		// per frame.
		settings.continuousRotationSpeed = 3f;
		settings.maxRotationSpeed = 90f;
		settings.handRotationMultiplier = 1f;
		settings.inertia = 0.5f;
		GameObject photo = Stage.Prefab("Photo");
		// The Front child is the plane to be observed; the downward drag below tips it towards the
		// camera.
		photo.AddComponent<BasicClueObject>().planeToBeObserved = Stage.Child(photo, "Front").transform;
		found.object3DView = photo;
		PickUpInventoryUI loot = Inv.Level();
		PlayMakerFSM fsm = Inv.LootFsm(body);
		// One frame so the loot FSM and panel are live before Examine is clicked.
		StandInHost.Frame();
		bool finished = false;
		visualizer.ExaminationFinished += () => finished = true;

		Inv.Click(loot.examine);
		Transform shown = visualizer.clueObject.transform;
		Assert.Equal(new Vector3(0f, 1f, -8f), shown.position);
		// While examining, the clue camera is on, Pick Up is shown and Back is hidden.
		Assert.True(clueCamera.enabled && visualizer.pickUpButton.gameObject.activeSelf && !visualizer.backButton.gameObject.activeSelf);
		StandInHost.Frames(2);
		Assert.Equal(6f, shown.eulerAngles.y, 3);

		// A drag down tips the front towards the camera and, held still, the turn runs on with inertia.
		Input.SetMouse(new Vector3(500f, 500f), true);
		StandInHost.Frame();
		Input.SetMouse(new Vector3(500f, 440f), true);
		StandInHost.Frame();
		// Just after the drag Pick Up is still off; it turns on only after five more frames of
		// turning.
		Assert.False(visualizer.pickUpButton.interactable);
		StandInHost.Frames(5);
		Assert.True(visualizer.pickUpButton.interactable);
		Input.SetMouse(new Vector3(500f, 440f), false);

		visualizer.pickUpButton.OnPointerClick(null);
		StandInHost.Frame();
		// The examined photo replaces the player's letter, and the body is left empty.
		Assert.Equal(new Item[] { found }, player.inventory.items);
		Assert.Empty(body.inventory.items);
		Assert.Equal("Empty", fsm.ActiveStateName);
		// !shown uses Unity's destroyed-object check: the shown model is gone once examination
		// ends, and the level canvas is back on.
		Assert.True(finished && !shown && !clueCamera.enabled && UIManager.instance.GetComponent<Canvas>().enabled);
		// The pause set in the constructor is undone.
		Assert.Equal(1f, Time.timeScale);

		// A clue with no model of its own shows the shared default view, and gives that clue.
		GameDataSettings.Instance.defaultClueObject = photo;
		body.inventory.Add(note);
		// Looting again reopens the loot panel, now for the body holding the note.
		player.Loot(body);
		Inv.Click(loot.examine);
		visualizer.pickUpButton.OnPointerClick(null);
		Assert.Equal(new Item[] { note }, player.inventory.items);
	}

	[Fact]
	public void SuitcaseOpensOnBothLocksShowsItsPhoneAndClosesOnATap()
	{
		GameObject suitcase = Stage.Prefab("Suitcase");
		// All colliders go on the ClueVisualization layer, where the visualizer's touches and
		// clicks are expected to land.
		Stage.Box(suitcase, "ClueVisualization").size = new Vector3(2f, 1f, 2f);
		suitcase.AddComponent<Animator>();
		AnimateTransform opening = suitcase.AddComponent<AnimateTransform>();
		opening.target = suitcase.transform;
		opening.finalTransform = Stage.Child(suitcase, "Open pose").transform;
		SuitcaseClueObject clue = suitcase.AddComponent<SuitcaseClueObject>();
		clue.lock1 = Stage.Box(Stage.Child(suitcase, "Lock 1", new Vector3(-0.6f, 0.3f, -1.2f)), "ClueVisualization").transform;
		clue.lock2 = Stage.Box(Stage.Child(suitcase, "Lock 2", new Vector3(0.6f, 0.3f, -1.2f)), "ClueVisualization").transform;
		// The locks sit at x ±0.6 on the front as 0.3 cubes, so a touch at each lock's position
		// meets that lock.
		clue.lock1.localScale = clue.lock2.localScale = new Vector3(0.3f, 0.3f, 0.3f);
		GameObject phone = Stage.Child(suitcase, "Phone", new Vector3(0f, 0f, 0.5f));
		Stage.Box(phone, "ClueVisualization").size = new Vector3(0.5f, 0.5f, 0.1f);
		AnimateTransform move = phone.AddComponent<AnimateTransform>();
		move.target = phone.transform;
		move.finalTransform = Stage.Child(suitcase, "Phone on show", new Vector3(0f, 0.5f, -1f)).transform;
		ClueSelectable selectable = phone.AddComponent<ClueSelectable>();
		selectable.suitcase = suitcase.transform;
		// The selectable and the phone screen start disabled; at the end the selectable is checked
		// to be disabled again.
		selectable.enabled = false;
		clue.selectableClues = new[] { selectable };
		PhoneClueObject screen = phone.AddComponent<PhoneClueObject>();
		screen.enabled = false;
		screen.suitcaseClueObject = clue;
		screen.UICollider = phone.GetComponent<BoxCollider>();
		screen.canvas = Stage.Child(phone, "Canvas").AddComponent<Canvas>();
		screen.scrollRect = screen.canvas.gameObject.AddComponent<ScrollRect>();
		screen.scrollRect.viewport = Stage.Child(screen.canvas.gameObject, "Viewport").AddComponent<RectTransform>();
		// Content of 800 in a viewport of 200 gives the messages room to scroll, which Pick Up
		// waits on.
		screen.scrollRect.viewport.sizeDelta = new Vector2(100f, 200f);
		screen.scrollRect.content = Stage.Child(screen.scrollRect.viewport.gameObject, "Messages").AddComponent<RectTransform>();
		screen.scrollRect.content.sizeDelta = new Vector2(100f, 800f);

		visualizer.Activate(suitcase, null, true);
		StandInHost.Frame();
		// Components are read back from visualizer.clueObject, not from the prefab built above.
		clue = visualizer.clueObject.GetComponent<SuitcaseClueObject>();
		Animator animator = clue.GetComponent<Animator>();
		Stage.Touch(clueCamera, clue.lock1.position, TouchPhase.Began);
		// A touch on the first lock opens only that lock.
		Assert.True(animator.GetBool("Lock1Open") && !animator.GetBool("Lock2Open"));
		Stage.Touch(clueCamera, clue.lock2.position, TouchPhase.Began);
		// Both locks are open, but the state stays Close until the opening animation's event runs.
		Assert.True(animator.GetBool("Lock2Open") && clue.currentState == SuitcaseClueState.Close);

		clue.ContentsSelectionAnimation(); // the event of the opening animation
		StandInHost.Frames(65);
		Assert.Equal(SuitcaseClueState.Open, clue.currentState);
		phone = clue.selectableClues[0].gameObject;
		Stage.Touch(clueCamera, phone.transform.position, TouchPhase.Began);
		StandInHost.Frames(65);
		Assert.Equal(SuitcaseClueState.ContentVisualization, clue.currentState);
		// The touched phone moves to the visualizer's start point and becomes its clueObject in
		// place of the suitcase.
		Assert.Equal(visualizer.startObjectPosition.position, phone.transform.position);
		Assert.Same(phone, visualizer.clueObject);

		// Pick Up waits for the messages to be scrolled to the end.
		screen = phone.GetComponent<PhoneClueObject>();
		Assert.Same(clueCamera, screen.canvas.worldCamera);
		Assert.False(visualizer.pickUpButton.interactable);
		// 0 is the bottom of a ScrollRect's vertical range, that is, the end of the messages.
		screen.scrollRect.verticalNormalizedPosition = 0f;
		StandInHost.Frame();
		Assert.True(visualizer.pickUpButton.interactable);

		// Clicking the phone again sends it back into the open suitcase and disables its screen.
		Stage.Click(clueCamera.WorldToScreenPoint(phone.transform.position));
		StandInHost.Frames(65);
		Assert.True(clue.currentState == SuitcaseClueState.Open && !screen.enabled);
		// A click at (10,10), off the suitcase, closes it: Close is set and both lock flags are
		// cleared.
		Stage.Click(new Vector3(10f, 10f));
		Assert.Equal(SuitcaseClueState.Close, clue.currentState);
		Assert.True(animator.GetBool("Close") && !animator.GetBool("Lock1Open") && !animator.GetBool("Lock2Open"));
		StandInHost.Frames(65);
		// After closing, the phone is back at its first local (0,0,0.5) and selection is off.
		Assert.Equal(new Vector3(0f, 0f, 0.5f), phone.transform.localPosition);
		Assert.False(ClueSelectable.input || phone.GetComponent<ClueSelectable>().enabled);
	}
}

public class ARTests : StagedTests
{
	readonly GameObject cinemachine;
	readonly Button placeButton;

	public ARTests()
	{
		new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
		// Tagged Cinemachine; starting the AR rig is expected to deactivate it.
		cinemachine = new GameObject("Cinemachine") { tag = "Cinemachine" };
		Stage.Child(cinemachine, "Main Camera").AddComponent<Camera>().gameObject.tag = "MainCamera";
		placeButton = new GameObject("Place").AddComponent<Button>();
		// The placing screen is first, so the UI starts there; Place is the button whose
		// interactable state the taps are checked against.
		Stage.UI(new UIARPlacingScreen { arPlacingScreenPanel = new GameObject("Placing"), arPlacingButton = placeButton },
			new UIARHideRetrieve { arHideRetrieveScreenPanel = new GameObject("Retrieve") },
			new UIFinishARBase { arFinishScreenPanel = new GameObject("Finish") },
			new UIInventory { inventoryPanel = new GameObject("Inventory") });
		// Provides StoredGameDataManager.instance for the hidden-item save checks.
		new GameObject("Saved game").AddComponent<StoredGameDataManager>();
	}

	// An ARCore device prefab whose camera stands 1.5 up, looking 45° down.
	static GameObject Device()
	{
		GameObject device = Stage.Prefab("ARCore Device");
		device.AddComponent<ARCoreSession>();
		GameObject camera = Stage.Child(device, "First Person Camera", new Vector3(0f, 1.5f, 0f));
		// At 1.5 up and 45° down, the camera's centre ray meets the floor at (0,0,1.5), since tan
		// 45° is 1.
		camera.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
		camera.AddComponent<Camera>().gameObject.tag = "MainCamera";
		return device;
	}

	// The AR rig as a scene holds it: ARCamera and the hit spawner, an ARKit object and a plane left from before.
	static ARCamera Rig()
	{
		GameObject rig = new GameObject("AR");
		// Inactive while wiring, so ARCamera and ARHitSpawner wake with the device prefab and
		// ARKit list already set.
		rig.SetActive(false);
		ARCamera ar = rig.AddComponent<ARCamera>();
		ar.ARCoreDevicePrefab = Device();
		ar.ARKit = new[] { new GameObject("ARKit") };
		rig.AddComponent<ARHitSpawner>();
		// A leftover plane visualizer; the first AR test checks that none remains after the rig
		// starts.
		new GameObject("Plane") { tag = "Plane Visualizer" };
		rig.SetActive(true);
		StandInHost.Frame();
		return ar;
	}

	static void Plane(Vector3 center, Quaternion rotation, TrackingState state = TrackingState.Tracking)
	{
		// Each plane measures 2 by 2 around its centre; the state defaults to Tracking.
		Session.StandInPlanes.Add(new DetectedPlane { CenterPose = new Pose(center, rotation), ExtentX = 2f, ExtentZ = 2f, TrackingState = state });
	}

	[Fact]
	public void TablePlacedOnATappedPlaneGivesBackTheHiddenItemWhenTapped()
	{
		Item ring = World.Asset<Item>("ring");
		AllItemsList.Instance.items.Add(ring);
		// The ring is listed in AllItemsList, and the save names it as the one hidden item.
		StoredGameDataManager.instance.storedGameData.hiddenItem = new ARItem { itemName = "ring", count = 1 };
		Character player = World.Player(new Vector3(20f, 0f, 0f));
		GameDataSettings.Instance.lele = player.person;
		GameObject table = Stage.Prefab("Clue room table");
		// The tagged hidden item sits 0.5 above the table's origin on the AR layer, and its parent
		// is the placed table.
		Stage.Box(Stage.Child(table, "Hidden item", new Vector3(0f, 0.5f, 0f)), "AR").tag = "ARItem";
		GameDataSettings.Instance.ARLevelsClueRoomPrefab = new[] { table };
		FsmTemplate recover = World.Asset<FsmTemplate>();
		recover.fsm.AddState("Idle");
		recover.fsm.AddState("Recover", new RecoverItem());
		// A global transition lets START RECOVER ITEM reach the Recover state from any state.
		recover.fsm.AddGlobalTransition("START RECOVER ITEM", "Recover");
		Effect effect = World.Asset<Effect>("recover_item");
		effect.templateFSM = recover;
		GameObject bridge = new GameObject("Item bridge");
		bridge.AddComponent<ARItemBridge>();
		// The bridge's hotspot carries the recover effect, whose FSM template runs RecoverItem.
		bridge.AddComponent<Hotspot>().explorationModeEffects = new[] { effect };
		new GameObject("Clue room").AddComponent<ClueRoomManager>();

		ARCamera ar = Rig();
		Assert.Same(ar.ARMainCamera, UIManager.mainCamera);
		// Starting the rig switches to AR: its camera becomes the main camera, Cinemachine goes
		// off and UIManager enters AR mode.
		Assert.True(ar.isARMode && !cinemachine.activeSelf && UIManager.instance.ARMode);
		Assert.Null(GameObject.FindGameObjectWithTag("Plane Visualizer"));
		Assert.Same(ar.transform, ar.ARMainCamera.transform.parent.parent);

		// A plane seen from behind takes no table; the floor does, on an anchor.
		Plane(new Vector3(3f, 0f, 1.5f), Quaternion.Euler(180f, 0f, 0f));
		Plane(new Vector3(0f, 0f, 1.5f), Quaternion.identity);
		// The first plane is turned 180° on x, so it faces down; the tap on it places nothing and
		// Place stays off.
		Stage.Touch(ar.ARMainCamera, new Vector3(3f, 0f, 1.5f), TouchPhase.Ended);
		Assert.False(placeButton.interactable);
		Stage.Touch(ar.ARMainCamera, new Vector3(0.5f, 0f, 1.5f), TouchPhase.Ended);
		// The placed table is the hidden item's parent, and the table's own parent holds the
		// Anchor.
		Transform placed = GameObject.FindGameObjectWithTag("ARItem").transform.parent;
		Stage.Near(new Vector3(0.5f, 0f, 1.5f), placed.position);
		Assert.NotNull(placed.parent.GetComponent<Anchor>());

		placeButton.OnPointerClick(null);
		// Place moves the UI from the placing screen to the hide/retrieve screen.
		Assert.Equal("HideRetrieveItemScreen", Stage.State());
		// The tap aims at the hidden item, 0.5 above the table as the prefab was built.
		Stage.Touch(ar.ARMainCamera, placed.position + new Vector3(0f, 0.5f, 0f), TouchPhase.Ended);
		StandInHost.Frame();
		Assert.Null(GameObject.FindGameObjectWithTag("ARItem"));
		Assert.Equal("FinishARBaseScreen", Stage.State());
		Assert.Equal(new Item[] { ring }, player.inventory.items);
		// Retrieving puts the ring in the inventory and empties the saved hidden items.
		Assert.Empty(StoredGameDataManager.instance.GetHiddenItems());
	}

	[Fact]
	public void HidingAnItemLeavesItsModelOnTheBaseAndKeepsItInTheSavedGame()
	{
		Item ring = World.Asset<Item>("ring"), knife = World.Asset<Item>("knife");
		AllItemsList.Instance.items.AddRange(new[] { ring, knife });
		Character player = World.Player(new Vector3(20f, 0f, 0f));
		GameDataSettings.Instance.lele = player.person;
		player.inventory.Add(new List<Item> { ring, knife, ring });
		GameDataSettings.Instance.ARBasesPrefabs = new[] { Stage.Prefab("Lele's base") };
		GameDataSettings.Instance.missingItemModelPrefab = Stage.Prefab("Hidden item model");
		new GameObject("Base").AddComponent<HideRoomManager>();
		ARCamera ar = Rig();
		Plane(Vector3.zero, Quaternion.identity);
		Stage.Touch(ar.ARMainCamera, Vector3.zero, TouchPhase.Ended);
		placeButton.OnPointerClick(null);
		Assert.True(CharacterInventoryUI.hideMode && Stage.State() == "Inventory");

		ItemSlot slot = new GameObject("Slot").AddComponent<ItemSlot>();
		slot.item = ring;
		slot.count = 2;
		// A slot of two rings is converted to ARItem and hidden in one call.
		HideRoomManager.instance.HidingItem((ARItem)slot);
		Assert.Same(Stage.Find("Lele's base(Clone)").transform, Stage.Find("Hidden item model(Clone)").transform.parent);
		// Both rings leave the inventory and only the knife remains.
		Assert.Equal(new Item[] { knife }, player.inventory.items);
		Assert.True(!CharacterInventoryUI.hideMode && Stage.State() == "FinishARBaseScreen");
		// Reloaded rereads the save, which stores both rings as hidden.
		Assert.Equal(new[] { ring, ring }, ProgressTests.Reloaded().GetHiddenItems());
		Assert.Equal(new Item[] { knife }, StoredGameDataManager.instance.GetCurrentLevelStatus().charactersData[0].inventory.items);
	}

	[Fact]
	public void MeetingRoomRidesOnTheTableWhileItIsPlaced()
	{
		MeetingRoomManager room = new GameObject("Meeting").AddComponent<MeetingRoomManager>();
		room.tablePrefab = Stage.Prefab("Meeting table");
		room.meetingRoom = new GameObject("Meeting room").transform;
		ARCamera ar = Rig();
		Plane(new Vector3(0f, 0f, 1.5f), Quaternion.identity);
		// The first tap places the table on the floor plane at x -0.5.
		Stage.Touch(ar.ARMainCamera, new Vector3(-0.5f, 0f, 1.5f), TouchPhase.Ended);
		Transform table = room.meetingRoom.parent;
		Stage.Touch(ar.ARMainCamera, new Vector3(0.5f, 0f, 1f), TouchPhase.Ended);
		// The second tap moves the same table: the meeting room keeps its parent and follows to
		// (0.5,0,1).
		Assert.Same(table, room.meetingRoom.parent);
		Stage.Near(new Vector3(0.5f, 0f, 1f), room.meetingRoom.position);
	}

	// The best plane is the tracked one in view nearest the aimed point (the floor 1.5 ahead); with none in
	// view, the one nearest the camera, where the object goes to the point nearest 1 m ahead.
	[Theory]
	[InlineData(1.5f, 1.5f)]
	[InlineData(-3.5f, -2.5f)]
	public void AutoPositioningPutsTheObjectOnTheBestTrackedPlane(float planeZ, float objectZ)
	{
		ARTools tools = new GameObject("AR tools").AddComponent<ARTools>();
		tools.ARCoreDevicePrefab = Device();
		// ResetSession spawns the device under the tools object, which is checked after a frame.
		tools.ResetSession();
		StandInHost.Frame();
		Assert.Same(tools.transform, tools.ARMainCamera.transform.parent.parent);
		// A paused plane 0.3 up at the aimed point; the object is expected at y 0, not here.
		Plane(new Vector3(0f, 0.3f, 1.5f), Quaternion.Euler(0f, 90f, 0f), TrackingState.Paused);
		Plane(new Vector3(0f, 0f, -6f), Quaternion.Euler(0f, 30f, 0f));
		// A planeZ of 1.5 puts the floor under the aimed point, while -3.5 puts it behind the
		// camera, out of view.
		Plane(new Vector3(0f, 0f, planeZ), Quaternion.identity);
		new GameObject("Auto positioning").AddComponent<ARAutoPositioning>().objectPrefab = Stage.Prefab("Table");

		StandInHost.Frame();
		Transform table = Stage.Find("Table(Clone)").transform;
		// For -3.5, this plane is nearer the camera than the one at -6, and its 2-long extent
		// reaches -3.5 + 1 = -2.5, its point nearest 1 m ahead.
		Stage.Near(new Vector3(0f, 0f, objectZ), table.position);
		// The object keeps identity rotation whichever plane it lands on.
		Assert.Equal(Quaternion.identity, table.rotation);
	}

	[Theory]
	[InlineData(ApkAvailabilityStatus.SupportedInstalled, "supported")]
	[InlineData(ApkAvailabilityStatus.SupportedApkTooOld, "not installed")]
	[InlineData(ApkAvailabilityStatus.UnknownTimedOut, "unsupported")]
	public void ARCoreCheckAnswersOnceTheApkCheckEnds(ApkAvailabilityStatus status, string expected)
	{
		// With no status set, the check is still expected to be running after one frame.
		Session.StandInApkStatus = null;
		string answer = null;
		// The callbacks go in the order supported, unsupported, not installed, and each writes its
		// label to answer.
		UIManager.instance.StartCoroutine(ARUtilities.ARCoreSupported(() => answer = "supported", () => answer = "unsupported", () => answer = "not installed"));
		StandInHost.Frame();
		Assert.Null(answer);
		// Completing the last check sets the answer: SupportedApkTooOld maps to not installed and
		// UnknownTimedOut to unsupported.
		Session.StandInLastApkCheck.StandInComplete(status);
		StandInHost.Frame();
		Assert.Equal(expected, answer);
	}
}
