using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Builds, in their plainest form, the assets and objects a scene would hold, on a fresh stand-in world.
static class World
{
	// Clears the stand-in, gives the saved game a fresh folder and makes every settings asset the game's Instance getters find.
	public static void New()
	{
		StandInHost.Reset();
		Application.persistentDataPath = Directory.CreateTempSubdirectory("game-test").FullName;
		Asset<Settings>();
		Asset<CharacterSettings>();
		Asset<CombatSettings>();
		Asset<DebugSettings>();
		Asset<DialogueSettings>();
		Asset<GameDataSettings>();
		Asset<SoundsData>();
		Asset<AllItemsList>();
		Asset<MeetingMessagePersonRules>();
		Asset<ShareImagesPerLevel>();
		Asset<AllChapterInfos>();
	}

	public static T Asset<T>(string name = null) where T : ScriptableObject
	{
		T asset = ScriptableObject.CreateInstance<T>();
		asset.name = name ?? typeof(T).Name;
		return asset;
	}

	// ---- Characters (issue 6: characters, combat, brains) ----

	// The level ground the game raycasts on (layer "Ground"): a wide box whose top is y = 0.
	public static GameObject Ground()
	{
		GameObject ground = new GameObject("Ground");
		ground.layer = LayerMask.NameToLayer("Ground");
		BoxCollider box = ground.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, -0.5f, 0f);
		box.size = new Vector3(400f, 1f, 400f);
		return ground;
	}

	// What a level holds for characters, made once per world: the ground, a UIManager (its screens left off),
	// the statuses, speeds, grid step and weapon-selector prefab of CharacterSettings. A test that needs the
	// screens calls World.Screens() before its first character, so that UIManager is the one used.
	public static void CharacterLevel()
	{
		if (!UIManager.instance)
		{
			GameObject ui = new GameObject("UIManager");
			ui.SetActive(false);
			ui.AddComponent<UIManager>().enabled = false;
			ui.SetActive(true);
		}
		if (!Physics.Raycast(new Vector3(0f, 50f, 0f), Vector3.down, out RaycastHit _, Mathf.Infinity, LayerMask.GetMask("Ground")))
			Ground();
		CharacterSettings cs = CharacterSettings.Instance;
		cs.idleStatus = cs.idleStatus ?? Asset<Status>("idle");
		cs.walkingStatus = cs.walkingStatus ?? Asset<Status>("walking");
		cs.runningStatus = cs.runningStatus ?? Asset<Status>("running");
		// Grid cells of half a unit (RoundToPoint by 0.5 snaps to halves).
		cs.characterStep = 0.5f;
		cs.walkingSpeed = cs.walkingSpeed > 0f ? cs.walkingSpeed : 2f;
		cs.runningSpeed = cs.runningSpeed > 0f ? cs.runningSpeed : 4f;
		cs.visionSphereRadius = cs.visionSphereRadius > 0f ? cs.visionSphereRadius : 12f;
		if (!cs.weaponSelector)
		{
			cs.weaponSelector = new GameObject("WeaponSelector");
			cs.weaponSelector.AddComponent<WeaponSelector>();
		}
	}

	// The faction asset of that name (a layer name: "ally" or "enemy"), one per world.
	public static Faction Faction(string name)
	{
		foreach (Faction f in Resources.FindObjectsOfTypeAll<Faction>())
			if (f.name == name)
				return f;
		return Asset<Faction>(name);
	}

	public static Person Person(string name, int maxHealth = 100)
	{
		Person person = Asset<Person>(name);
		person.maxHealth = maxHealth;
		person.fistDamage = 10;
		person.combatStats = new CombatStats { fist = 50, knife = 60, firearm = 70 };
		person.knockoutTime.range = new Vector2(1f, 1f);
		person.stunTime.range = new Vector2(1f, 1f);
		return person;
	}

	// A character as a level holds one: tagged "Character" on its faction's layer, the Character with its
	// required components, a capsule 2 high, a vision trigger sphere child on "Cone Collider", set up before it wakes.
	public static Character Character(string name, Brain brain, Vector3 position, Faction faction = null, Person person = null)
	{
		CharacterLevel();
		faction = faction ?? Faction(brain is Player ? "ally" : "enemy");
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.tag = "Character";
		go.layer = LayerMask.NameToLayer(faction.name);
		go.transform.position = position;
		Character character = go.AddComponent<Character>();
		character.person = person ?? Person(name);
		character.brain = brain;
		character.faction = faction;
		CapsuleCollider capsule = go.GetComponent<CapsuleCollider>();
		capsule.center = new Vector3(0f, 1f, 0f);
		capsule.radius = 0.3f;
		GameObject vision = new GameObject(name + " vision");
		vision.layer = LayerMask.NameToLayer("Cone Collider");
		vision.transform.SetParent(go.transform, false);
		vision.AddComponent<SphereCollider>().isTrigger = true;
		go.SetActive(true);
		return character;
	}

	public static Character Player(Vector3 position, Person person = null)
	{
		return Character("Player", Asset<Player>(), position, Faction("ally"), person);
	}

	// A low cover object at x (no collider) with a side hotspot a unit left and right, both taking cover
	// (CoverAction, then FinishHotspotAction); its Cover asset is set as the inspector would.
	public static CoverGenerator Cover(float x)
	{
		Effect take = Effect("take_cover", 0.5f, new HutongGames.PlayMaker.Actions.CoverAction(), new HutongGames.PlayMaker.Actions.FinishHotspotAction());
		take.storeInUse = true;
		GameObject go = new GameObject("Cover");
		go.SetActive(false);
		go.transform.position = new Vector3(x, 0f, 0f);
		Hotspot(go.name + " left", new Vector3(x - 1f, 0f, 0f), go.transform, new[] { take }, new[] { take });
		Hotspot(go.name + " right", new Vector3(x + 1f, 0f, 0f), go.transform, new[] { take }, new[] { take });
		CoverGenerator generator = go.AddComponent<CoverGenerator>();
		typeof(CoverGenerator).GetField("cover", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(generator, Asset<Cover>());
		go.SetActive(true);
		return generator;
	}
	// ---- end of characters (issue 6) ----

	// ---- Screens (issue 4: screen flow) ----

	// The first scene: main camera, EventSystem, saved game, one chapter, and the canvas whose UIManager holds a
	// panel per screen state with the widgets the states use (prefabs wait in an inactive holder). It starts next frame.
	public static UIManager Screens()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
		new GameObject("StoredGameDataManager").AddComponent<StoredGameDataManager>();
		ChapterInfos chapter = Asset<ChapterInfos>("Chapter 1");
		chapter.chapterIndex = 1;
		chapter.chapterName = Asset<DialogueFragment>();
		chapter.chapterName.text = Text("The Beginning");
		AllChapterInfos.Instance.chapterList.Add(chapter);
		GameDataSettings data = GameDataSettings.Instance;
		data.lele = Person("Lele");
		data.aureliano = Person("Aureliano");
		data.spadino = Person("Spadino");
		foreach (Person main in new[] { data.lele, data.aureliano, data.spadino })
			main.icon = new Sprite { name = main.name };

		GameObject canvas = new GameObject("Canvas");
		canvas.SetActive(false);
		canvas.AddComponent<Canvas>();
		Transform c = canvas.transform;
		UIManager ui = canvas.AddComponent<UIManager>();
		ui.minimumLoadingWaitTime = 1f;
		ui.titleScreenPanel = Ui<Image>(c, "Title").gameObject;
		ui.homeScreenPanel = Ui<Image>(c, "Home").gameObject;
		ui.settingsScreenPanel = Ui<Image>(c, "Settings").gameObject;
		ui.characterSelectionScreenPanel = Ui<Image>(c, "Characters").gameObject;
		ui.levelSelectionScreenPanel = Ui<Image>(c, "Levels").gameObject;
		ui.mapScreen = Ui<Image>(c, "Map").gameObject;
		ui.mapScreenIcon = Ui<Image>(ui.mapScreen.transform, "Icon");
		ui.mapScreenInventoryButton = Ui<Button>(ui.mapScreen.transform, "Inventory");
		ui.tradingScreenPanel = Ui<Image>(c, "Trading").gameObject;
		ui.sharingScreenPanel = Ui<Image>(c, "Sharing").gameObject;
		ui.overwriteScreenPanel = Ui<Image>(c, "Overwrite").gameObject;
		ui.overwriteScreenYesButton = Ui<Button>(ui.overwriteScreenPanel.transform, "Yes").gameObject.AddComponent<OverwriteButton>();
		ui.inventoryPanel = Ui<Image>(c, "Inventory").gameObject;
		ui.loadingPanel = Ui<Loading>(c, "Loading").gameObject;
		ui.loadingFiller = Ui<Image>(ui.loadingPanel.transform, "Filler");
		ui.gameOverScreenPanel = Ui<Image>(c, "GameOver").gameObject;
		ui.gameOverRestartButton = Ui<Button>(ui.gameOverScreenPanel.transform, "Restart").gameObject;
		ui.chapterScreenPanel = Ui<Image>(c, "Chapter").gameObject;
		ui.chapterTitleText = Ui<TextMeshProUGUI>(ui.chapterScreenPanel.transform, "Title");
		ui.chapterIndexText = Ui<TextMeshProUGUI>(ui.chapterScreenPanel.transform, "Index");
		ui.chapterBackground = Ui<Image>(ui.chapterScreenPanel.transform, "Background").gameObject;
		ui.chapterTitleContinueButton = Ui<Button>(ui.chapterScreenPanel.transform, "Continue");
		ui.chapterString = Text("Chapter {0}");
		ui.comingSoonScreen = Ui<Image>(c, "ComingSoon").gameObject;
		ui.scrollableCreditsScreen = Ui<Image>(c, "Credits").gameObject;
		ui.scrollableCreditsContent = Ui<RectTransform>(ui.scrollableCreditsScreen.transform, "Content");
		ui.arFinishScreenPanel = Ui<Image>(c, "ARFinish").gameObject;
		ui.arHidingScreenPanel = Ui<Image>(c, "ARHiding").gameObject;
		ui.arPlacingScreenPanel = Ui<Image>(c, "ARPlacing").gameObject;
		ui.arPlacingButton = Ui<Button>(ui.arPlacingScreenPanel.transform, "Place");
		ui.worldBalloonsTransform = Ui<RectTransform>(c, "WorldBalloons");

		// The level HUD and the prefabs UILevel makes from.
		ui.level = Ui<Image>(c, "Level").gameObject;
		ui.quickInventoryButton = Ui<Button>(ui.level.transform, "InventoryButton").gameObject;
		Transform prefabs = new GameObject("Prefabs").transform;
		prefabs.gameObject.SetActive(false);
		ui.iconPrefab = Ui<Image>(prefabs, "Icon").gameObject;
		ui.healthbarPrefab = Ui<Image>(prefabs, "Healthbar").gameObject;
		Ui<Image>(ui.healthbarPrefab.transform, "Back");
		Ui<Image>(ui.healthbarPrefab.transform, "Fill");
		UIAvatar avatar = Ui<UIAvatar>(prefabs, "Avatar");
		avatar.icon = Ui<Image>(avatar.transform, "Icon");
		avatar.label = Ui<Text>(avatar.transform, "Label");
		ui.playerUIAvatarPrefab = avatar.gameObject;
		CharacterQuickInventoryUI quick = Ui<CharacterQuickInventoryUI>(prefabs, "QuickInventory");
		quick.canvasManager = quick.gameObject.AddComponent<InventoryCanvas>();
		quick.itemGrid = quick.transform;
		quick.firstPivot = Ui<RectTransform>(quick.transform, "Pivot1");
		quick.secondPivot = Ui<RectTransform>(quick.transform, "Pivot2");
		quick.thirdPivot = Ui<RectTransform>(quick.transform, "Pivot3");
		FistItemSlot fist = Ui<FistItemSlot>(prefabs, "Fist");
		fist.itemImage = fist.gameObject.AddComponent<Image>();
		quick.fistSlot = fist.gameObject;
		ui.quickInventoryPrefab = quick.gameObject;

		canvas.SetActive(true);
		return ui;
	}

	public static T Ui<T>(Transform parent, string name) where T : Component
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	public static LocalizedString Text(string english)
	{
		LocalizedString text = Asset<LocalizedString>();
		text.Add("eng", english);
		return text;
	}
	// ---- end of screens (issue 4) ----

	// ---- Hotspots (issue 7: hotspots, doors, ferris wheel, designers' actions) ----

	// An effect asset whose template FSM, on "START <NAME>", runs the actions one state after another, then idles.
	public static Effect Effect(string name, float distance, params HutongGames.PlayMaker.FsmStateAction[] chain)
	{
		Effect effect = Asset<Effect>(name);
		effect.distanceType = HotspotActivationDistance.Custom;
		effect.activationDistance = distance;
		effect.templateFSM = Asset<FsmTemplate>(name);
		HutongGames.PlayMaker.Fsm fsm = effect.templateFSM.fsm;
		fsm.AddState("Idle");
		for (int i = 0; i < chain.Length; i++)
		{
			fsm.AddState("Step" + i, chain[i]);
			fsm.AddTransition("Step" + i, "FINISHED", i + 1 < chain.Length ? "Step" + (i + 1) : "Idle");
		}
		fsm.AddGlobalTransition("START " + name.Replace('_', ' ').ToUpper(), "Step0");
		return effect;
	}

	public static Hotspot Hotspot(string name, Vector3 position, Transform parent, Effect[] exploration, Effect[] action)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.position = position;
		Hotspot hotspot = go.AddComponent<Hotspot>();
		hotspot.explorationModeEffects = exploration;
		hotspot.actionModeEffects = action;
		return hotspot;
	}
	// ---- end of hotspots (issue 7) ----
}
