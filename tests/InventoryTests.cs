using System;
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The inventory screens as a scene holds them, under the UIManager: slot prefabs, grids, drop boxes, buttons (issue 8).
static class Inv
{
	static Transform prefabs;

	// A prefab is kept under an inactive holder, so it never wakes; its clones do.
	public static GameObject Prefab(string name)
	{
		if (!prefabs)
		{
			prefabs = new GameObject("Prefabs").transform;
			prefabs.gameObject.SetActive(false);
		}
		return Node(name, prefabs);
	}

	public static GameObject Node(string name, Transform parent)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		return go;
	}

	public static T Add<T>(string name, Transform parent) where T : Component => Node(name, parent).AddComponent<T>();

	// A panel left off under the UIManager, with a canvas.
	static GameObject Panel(string name)
	{
		GameObject panel = Node(name, UIManager.instance.transform);
		panel.SetActive(false);
		panel.AddComponent<Canvas>();
		return panel;
	}

	public static T Item<T>(string name, int value = 0) where T : Item
	{
		T item = World.Asset<T>(name);
		item.value = value;
		return item;
	}

	public static GameObject Slot<T>() where T : ItemSlot
	{
		GameObject go = Prefab("Slot");
		T slot = go.AddComponent<T>();
		slot.backgroundImage = go.AddComponent<Image>();
		slot.selectedImage = Add<Image>("Selected", go.transform);
		slot.itemImage = Add<Image>("Item", go.transform);
		slot.counterImage = Add<Image>("Counter", go.transform);
		slot.itemCount = Add<TextMeshProUGUI>("Count", go.transform);
		slot.clueItemImageColor = Color.blue;
		slot.equippedBgColor = Color.green;
		go.AddComponent<CanvasGroup>();
		return go;
	}

	static T Screen<T>(string name, Transform parent, InventoryCanvasManager canvas) where T : CharacterInventoryUI
	{
		T ui = Add<T>(name, parent);
		ui.canvasManager = canvas;
		ui.itemGrid = Node("Grid", ui.transform).transform;
		ui.slot = Slot<ItemSlot>();
		return ui;
	}

	// A drop box over a grid, as ContainerOverBox sits on each grid a slot can be dragged to.
	static void Box(Transform grid, InventoryCanvasManager canvas)
	{
		ContainerOverBox box = Add<ContainerOverBox>("Box", grid.parent);
		box.overBox = box.gameObject.AddComponent<Image>();
		box.canvasManager = canvas;
		box.itemsGrid = grid;
	}

	public static ContainerOverBox BoxOf(Transform grid) => grid.parent.GetComponentInChildren<ContainerOverBox>();

	// The inventory screen (UIManager.inventoryPanel): the player's grid, its canvas manager and the info panel with its buttons.
	public static CharacterInventoryUI InventoryScreen()
	{
		GameObject panel = Panel("Inventory");
		CharacterInventoryUI ui = Screen<CharacterInventoryUI>("Items", panel.transform, panel.AddComponent<InventoryCanvas>());
		InfoInventoryPanel info = Add<InfoInventoryPanel>("Info", panel.transform);
		info.canvasManager = ui.canvasManager;
		info.itemImage = Add<Image>("Preview", info.transform);
		info.itemName = Add<TextMeshProUGUI>("Name", info.transform);
		info.itemInfo = Node("ItemInfo", info.transform);
		info.emptyItem = Item<Item>("empty");
		info.equipButton = Add<Button>("Equip", info.transform).gameObject;
		info.unequipButton = Add<Button>("Unequip", info.transform).gameObject;
		info.arButton = Add<Button>("AR", info.transform).gameObject;
		info.examine = Add<Button>("Examine", info.transform).gameObject;
		info.hide = Add<Button>("Hide", info.transform).gameObject;
		UIManager.instance.inventoryPanel = panel;
		UIManager.instance.playerInventoryContainer = ui.gameObject;
		UIManager.instance.infoInventoryPanel = info.gameObject;
		return ui;
	}

	// The quick weapon bar (left off): fist, knife and firearm pivots over one canvas manager.
	public static CharacterQuickInventoryUI QuickBar(Transform parent)
	{
		GameObject root = Node("QuickBar", parent);
		root.SetActive(false);
		CharacterQuickInventoryUI bar = root.AddComponent<CharacterQuickInventoryUI>();
		bar.canvasManager = root.AddComponent<InventoryCanvas>();
		bar.itemGrid = Node("Grid", root.transform).transform;
		bar.firstPivot = Node("First", root.transform).transform;
		bar.secondPivot = Node("Second", root.transform).transform;
		bar.thirdPivot = Node("Third", root.transform).transform;
		bar.fistSlot = Slot<FistItemSlot>();
		bar.slot = Slot<ItemSlotQuick>();
		bar.slotOpeningCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		bar.slotOpeningTime = 0.1f;
		return bar;
	}

	// The level HUD (UIManager.level, holding the loot panel), the quick bar and avatar prefabs; the UIManager goes to the level.
	public static PickUpInventoryUI Level()
	{
		UIManager manager = UIManager.instance;
		GameObject hud = Panel("Level");
		hud.AddComponent<Animator>();
		PickUpInventoryUI loot = hud.AddComponent<PickUpInventoryUI>();
		loot.canvasManager = hud.AddComponent<InventoryCanvas>();
		loot.createInventoryItemsOnEnable = false;
		loot.itemGrid = Node("Grid", hud.transform).transform;
		loot.slot = Slot<PickUpItemSlot>();
		loot.pickup = Add<Button>("PickUp", hud.transform);
		loot.equip = Add<Button>("Equip", hud.transform);
		loot.examine = Add<Button>("Examine", hud.transform);
		manager.level = hud;
		manager.quickInventoryPrefab = QuickBar(Prefab("Holder").transform).gameObject;
		manager.quickInventoryPrefab.SetActive(true);
		UIAvatar avatar = Prefab("Avatar").AddComponent<UIAvatar>();
		avatar.icon = Add<Image>("Icon", avatar.transform);
		avatar.label = Add<Text>("Label", avatar.transform);
		manager.playerUIAvatarPrefab = avatar.gameObject;
		manager.quickInventoryButton = Node("QuickButton", manager.transform);
		if (!manager.enabled)
		{
			manager.enabled = true;
			StandInHost.Frame();
		}
		manager.SetState("Level");
		return loot;
	}

	// The trading screen: an ExchangeCanvas over each side's grid and trade grid (what the other side gets), with drop boxes.
	public static ExchangeCanvas Trading()
	{
		GameObject panel = Panel("Trading");
		ExchangeCanvas exchange = Add<ExchangeCanvas>("Exchange", panel.transform);
		exchange.tradeButton = Add<Button>("Trade", panel.transform);
		exchange.cancelButton = Add<Button>("Cancel", panel.transform);
		exchange.tradeText = Add<TextMeshProUGUI>("Phrase", panel.transform);
		TradeInventoryUI[] sides = new[] { "Player", "Other" }.Select(name =>
		{
			TradeInventoryUI side = Screen<TradeInventoryUI>(name, Node(name, panel.transform).transform, exchange);
			side.image = side.gameObject.AddComponent<Image>();
			side.tradingItemGrid = Node("Offer", Node("OfferBox", side.transform).transform);
			Box(side.itemGrid, exchange);
			Box(side.tradingItemGrid.transform, exchange);
			return side;
		}).ToArray();
		exchange.tradeInventoryPlayer = UIManager.instance.playerTradeUI = sides[0];
		exchange.tradeInventoryTarget = UIManager.instance.otherTradeUI = sides[1];
		exchange.playerStart = sides[0].itemGrid;
		exchange.otherStart = sides[1].itemGrid;
		exchange.playerDestination = sides[1].tradingItemGrid.transform;
		exchange.otherDestination = sides[0].tradingItemGrid.transform;
		UIManager.instance.tradingScreenPanel = panel;
		return exchange;
	}

	// The meeting's sharing screen: a GroupExchangeCanvas over the three characters' grids and the table, with drop boxes, balloons and a finish FSM.
	public static GroupExchangeCanvas Sharing()
	{
		GameObject panel = Panel("Sharing");
		GroupExchangeCanvas share = panel.AddComponent<GroupExchangeCanvas>();
		CharacterInventoryUI[] sides = new[] { "Active", "First", "Second", "Table" }.Select(name =>
		{
			CharacterInventoryUI side = name == "Table" ? Screen<CharacterInventoryUI>(name, panel.transform, share) : Screen<IconInventoryUI>(name, panel.transform, share);
			side.createInventoryItemsOnEnable = false;
			if (side is IconInventoryUI icon)
				icon.image = side.gameObject.AddComponent<Image>();
			Box(side.itemGrid, share);
			return side;
		}).ToArray();
		share.activeCharacterInventoryUI = sides[0];
		share.firstOtherCharacterInventoryUI = sides[1];
		share.secondOtherCharacterInventoryUI = sides[2];
		share.tradingTableInventory = sides[3];
		share.tradeButton = Add<Button>("Done", panel.transform);
		Add<TextMeshProUGUI>("Label", share.tradeButton.transform);
		share.autoTradeButton = Add<Button>("Auto", panel.transform);
		share.firstCharacterBaloon = Add<TextMeshProUGUI>("FirstBalloon", panel.transform).gameObject;
		share.secondCharacterBaloon = Add<TextMeshProUGUI>("SecondBalloon", panel.transform).gameObject;
		share.finishSharingFSM = new GameObject("Meeting FSM").AddComponent<PlayMakerFSM>();
		share.finishSharingFSM.AddState("Sharing");
		share.finishSharingFSM.AddState("Shared");
		share.finishSharingFSM.AddTransition("Sharing", "SHARING COMPLETED", "Shared");
		UIManager.instance.sharingScreenPanel = panel;
		return share;
	}

	static PointerEventData Pointer => new PointerEventData(EventSystem.current);

	public static void Press(ItemSlot slot) => slot.OnPointerDown(Pointer);

	public static void Click(Component button) => button.GetComponent<Button>().OnPointerClick(Pointer);

	// Press, drag over a drop box (or nowhere) and release, as the EventSystem sends it; the next touch comes a frame later.
	public static void Drag(ItemSlot slot, ContainerOverBox over)
	{
		slot.OnPointerDown(Pointer);
		slot.OnBeginDrag(Pointer);
		slot.OnDrag(Pointer);
		over?.OnPointerEnter(Pointer);
		slot.OnEndDrag(Pointer);
		over?.OnPointerExit(Pointer);
		StandInHost.Frame();
	}

	public static ItemSlot[] Slots(Transform grid) => grid.GetComponentsInChildren<ItemSlot>();

	public static ItemSlot SlotOf(Transform grid, Item item) => Slots(grid).First(s => s.item == item);

	public static void Give(Character character, params Item[] items)
	{
		foreach (Item item in items)
			character.inventory.Add(item);
	}

	public static string State => UIManager.instance.stateMachine.currentState.GetName();

	// A body's FSM, running ShowLootableInventory until it hears NO INVENTORY.
	public static PlayMakerFSM LootFsm(Character body)
	{
		PlayMakerFSM fsm = body.gameObject.AddComponent<PlayMakerFSM>();
		fsm.AddState("Loot", new ShowLootableInventory());
		fsm.AddState("Empty");
		fsm.AddTransition("Loot", "NO INVENTORY", "Empty");
		return fsm;
	}
}

public class InventoryTests : IDisposable
{
	readonly Character player;

	public InventoryTests()
	{
		World.New();
		CharacterInventoryUI.hideMode = CharacterInventoryUI.panelEnabled = false;
		player = World.Player(Vector3.zero);
	}

	public void Dispose() => Assert.Empty(StandInHost.Exceptions);

	// The inventory screen: a PlayMaker action gives an item; opening lists a slot per kind (clues tinted); a selected weapon shows Equip, which arms the player and marks the slot.
	[Fact]
	public void InventoryScreenListsTheItemsAndEquipsTheChosenWeapon()
	{
		Firearm gun = Inv.Item<Firearm>("gun");
		Clue letter = Inv.Item<Clue>("letter");
		Inv.Give(player, gun, gun, Inv.Item<Knife>("knife"));
		PlayMakerFSM quest = new GameObject("Quest FSM").AddComponent<PlayMakerFSM>();
		quest.AddState("Wait", new WaitForInventoryItem { item = letter });
		quest.AddState("Found");
		quest.AddTransition("Wait", "FINISHED", "Found");
		StandInHost.Frame();
		Assert.Equal("Wait", quest.ActiveStateName);
		new GameObject("Events FSM").AddComponent<PlayMakerFSM>().AddState("Give", new AddItemToInventory { item = letter });
		CharacterInventoryUI ui = Inv.InventoryScreen();
		InfoInventoryPanel info = ui.transform.parent.GetComponentInChildren<InfoInventoryPanel>(true);
		StandInHost.Frame();

		StandInHost.Frame();
		Assert.Equal("Found", quest.ActiveStateName);
		ui.transform.parent.gameObject.SetActive(true);
		Assert.Equal(new[] { 2, 1, 1 }, Inv.Slots(ui.itemGrid).Select(s => s.count));
		Assert.Equal(Color.blue, Inv.SlotOf(ui.itemGrid, letter).backgroundImage.color);
		ItemSlot gunSlot = Inv.SlotOf(ui.itemGrid, gun);
		Assert.Equal("2", gunSlot.itemCount.text);
		Inv.Press(gunSlot);
		Assert.True(info.equipButton.activeSelf);
		Inv.Click(info.equipButton.transform);
		Assert.Same(gun, player.HeldWeapon);
		Assert.Equal(Color.green, gunSlot.GetComponent<Image>().color);
		Assert.True(info.unequipButton.activeSelf);
	}

	// On the open inventory, CheckForInventoryItem finds the letter in the player's bag and SelectClueInInventory selects its slot, the info panel offering Examine.
	[Fact]
	public void CheckedClueIsSelectedInTheInventory()
	{
		Clue letter = Inv.Item<Clue>("letter");
		Inv.Give(player, Inv.Item<Item>("watch"), letter);
		CharacterInventoryUI ui = Inv.InventoryScreen();
		ui.transform.parent.gameObject.SetActive(true);
		PlayMakerFSM fsm = player.gameObject.AddComponent<PlayMakerFSM>();
		fsm.AddState("Check", new CheckForInventoryItem { target = new FsmGameObject { Value = player.gameObject }, item = letter, presentEvent = new FsmEvent("HAS"), missingEvent = new FsmEvent("LACKS") });
		fsm.AddState("Select", new SelectClueInInventory());
		fsm.AddTransition("Check", "HAS", "Select");
		StandInHost.Frame();

		Assert.Equal("Select", fsm.ActiveStateName);
		Assert.Same(letter, ui.canvasManager.Selected.item);
		Assert.True(UIManager.instance.infoInventoryPanel.GetComponent<InfoInventoryPanel>().examine.activeSelf);
	}

	// Hide mode (the AR base): clues are greyed and locked; Hide stashes the whole chosen stack in the saved game, takes it from the player and closes to the level.
	[Fact]
	public void HideModeStashesTheChosenStack()
	{
		Item watch = Inv.Item<Item>("watch");
		Clue letter = Inv.Item<Clue>("letter");
		Inv.Give(player, letter, watch, watch);
		new GameObject("Saved game").AddComponent<StoredGameDataManager>();
		AllItemsList.Instance.items.Add(watch);
		GameDataSettings.Instance.aureliano = player.person;
		CharacterInventoryUI ui = Inv.InventoryScreen();
		Inv.Level();
		CharacterInventoryUI.hideMode = true;
		UIManager.instance.SetInventoryState();
		StandInHost.Frame();

		ItemSlot clue = Inv.SlotOf(ui.itemGrid, letter);
		Assert.False(clue.enabled);
		Assert.Equal(0.35f, clue.GetComponent<CanvasGroup>().alpha);
		Inv.Press(Inv.SlotOf(ui.itemGrid, watch));
		InfoInventoryPanel info = ui.transform.parent.GetComponentInChildren<InfoInventoryPanel>();
		Assert.False(info.equipButton.activeSelf);
		Inv.Click(info.hide.transform);
		Assert.Equal(new Item[] { letter }, player.inventory.items);
		Assert.Equal(new Item[] { watch, watch }, StoredGameDataManager.instance.GetHiddenItems());
		Assert.Equal(SelectableCharacter.Aureliano, StoredGameDataManager.instance.GetCurrentLevelStatus().selectableCharacters);
		Assert.Equal("Level", Inv.State);
		Assert.False(CharacterInventoryUI.hideMode);
	}

	// The quick bar: the firearm slot (the equipped one first) arms the player, pressing it again opens the queue of the other firearms, the fist slot disarms; an inventory slot that is usable arms him with its item.
	[Fact]
	public void QuickBarSwitchesTheHeldWeapon()
	{
		Firearm gun = Inv.Item<Firearm>("gun");
		Firearm rifle = Inv.Item<Firearm>("rifle");
		Inv.Give(player, rifle, rifle, gun, gun, gun, Inv.Item<Knife>("knife"));
		StandInHost.Frame();
		CharacterQuickInventoryUI bar = Inv.QuickBar(UIManager.instance.transform);
		bar.gameObject.SetActive(true);
		StandInHost.Frame();

		Assert.Same(bar.secondPivot, bar.knifeItemSlot.transform.parent);
		Assert.Equal(2, bar.firearmItemSlot.count);
		Inv.Press(bar.firearmItemSlot);
		Assert.Same(rifle, player.HeldWeapon);
		Inv.Press(bar.firearmItemSlot);
		ItemSlotQuick gunSlot = bar.thirdPivot.GetComponentsInChildren<ItemSlotQuick>().Single(s => s.item == gun);
		Assert.Equal(3, gunSlot.count);
		Inv.Press(gunSlot);
		Assert.Same(gun, player.HeldWeapon);
		Inv.Press(bar.fistItemSlot);
		Assert.Null(player.HeldWeapon);
		ItemSlotUsable usable = UnityEngine.Object.Instantiate(Inv.Slot<ItemSlotUsable>(), bar.transform).GetComponent<ItemSlotUsable>();
		usable.canvasManager = bar.canvasManager;
		usable.item = rifle;
		Inv.Press(usable);
		Assert.Same(rifle, player.HeldWeapon);
		StandInHost.Frames(10);
	}

	[Fact]
	public void ReopenedQuickBarRebuildsOncePerChange()
	{
		CharacterQuickInventoryUI bar = Inv.QuickBar(UIManager.instance.transform);
		bar.gameObject.SetActive(true);
		bar.gameObject.SetActive(false);
		bar.gameObject.SetActive(true);
		player.inventory.Add(Inv.Item<Knife>("knife"));
		Assert.Equal(1, bar.secondPivot.childCount);
	}

	// Ammo is copies of the firearm: each copy taken (RemoveItemFromInventory) counts the quick slot down and keeps the gun in hand until none is left.
	[Fact]
	public void FirearmCopiesCountAsAmmo()
	{
		Firearm gun = Inv.Item<Firearm>("gun");
		Inv.Give(player, gun, gun);
		StandInHost.Frame();
		gun.Use(player);
		CharacterQuickInventoryUI bar = Inv.QuickBar(UIManager.instance.transform);
		bar.gameObject.SetActive(true);
		PlayMakerFSM fsm = new GameObject("Shots").AddComponent<PlayMakerFSM>();
		fsm.AddState("Idle");
		fsm.AddState("Shoot", new RemoveItemFromInventory { target = new FsmGameObject { Value = player.gameObject }, item = gun });
		fsm.AddGlobalTransition("SHOOT", "Shoot");
		StandInHost.Frame();

		fsm.SendEvent("SHOOT");
		StandInHost.Frame();
		Assert.Equal("1", bar.firearmItemSlot.itemCount.text);
		Assert.Same(gun, player.HeldWeapon);
		fsm.SendEvent("SHOOT");
		StandInHost.Frame();
		Assert.Null(player.HeldWeapon);
		Assert.False(bar.firearmItemSlot);
		Assert.Empty(player.inventory.items);
	}

	// Looting: ShowLootableInventory opens the HUD's loot panel on the guard's things; Equip gives all to the player, arms it, and the FSM hears NO INVENTORY.
	[Fact]
	public void LootPanelHandsTheGuardsThingsToThePlayer()
	{
		Character guard = World.Character("Guard", World.Asset<Npc>(), new Vector3(3f, 0f, 0f));
		Knife knife = Inv.Item<Knife>("knife");
		Clue note = Inv.Item<Clue>("note");
		Inv.Give(guard, note, knife);
		PickUpInventoryUI loot = Inv.Level();
		PlayMakerFSM fsm = Inv.LootFsm(guard);
		StandInHost.Frame();
		Assert.Equal(2, Inv.Slots(loot.itemGrid).Length);
		Assert.True(UIManager.instance.pickUpPanelShown);

		Inv.Click(loot.equip);
		StandInHost.Frame();
		Assert.Equal("Empty", fsm.ActiveStateName);
		Assert.Equal(new Item[] { note, knife }, player.inventory.items);
		Assert.Same(knife, player.HeldWeapon);
		Assert.Same(knife, UIManager.instance.GetComponentInChildren<CharacterQuickInventoryUI>().knifeItemSlot.item);
		Assert.False(UIManager.instance.pickUpPanelShown);
	}

	// A body, then a chest looted in turn: closing the chest is judged on the chest's things, not again on the emptied body's.
	[Fact]
	public void LootLeftBehindInTheNextLootStateIsHeard()
	{
		Character body = World.Character("Body", World.Asset<Civilian>(), new Vector3(3f, 0f, 0f));
		Character chest = World.Character("Chest", World.Asset<Civilian>(), new Vector3(-3f, 0f, 0f));
		Inv.Give(chest, Inv.Item<Item>("ring"));
		PlayMakerFSM fsm = Inv.LootFsm(body);
		fsm.AddState("Chest", new ShowLootableInventory { inventoryHolder = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = chest.gameObject } });
		fsm.AddState("Left");
		fsm.AddTransition("Loot", "NO INVENTORY", "Chest");
		fsm.AddTransition("Chest", "NO INVENTORY", "Empty");
		fsm.AddTransition("Chest", "YES INVENTORY", "Left");
		StandInHost.Frame();
		player.StopLoot();
		Assert.Equal("Chest", fsm.ActiveStateName);
		player.StopLoot();
		Assert.Equal("Left", fsm.ActiveStateName);
	}
}

public class TradingTests : IDisposable
{
	readonly Character player, trader;
	readonly Item watch, ring;
	readonly Firearm pistol;
	readonly ExchangeCanvas exchange;

	public TradingTests()
	{
		World.New();
		watch = Inv.Item<Item>("watch", 10);
		ring = Inv.Item<Item>("ring", 40);
		pistol = Inv.Item<Firearm>("pistol", 5);
		CharacterSettings settings = CharacterSettings.Instance;
		settings.noItemsOnTradePhrase = "Show me something";
		settings.tradePhrases.Add(new TradePhraseRange { range = new Range { range = new Vector2(0f, 60f) }, phrase = "Not enough" });
		settings.tradePhrases.Add(new TradePhraseRange { range = new Range { range = new Vector2(60f, 110f) }, phrase = "Deal", willTrade = true });
		settings.tradePhrases.Add(new TradePhraseRange { range = new Range { range = new Vector2(200f, 1000f) }, phrase = "Too kind", willTrade = true });
		player = World.Player(Vector3.zero);
		trader = World.Character("Trader", World.Asset<Civilian>(), new Vector3(2f, 0f, 0f));
		Inv.Give(player, watch, watch, watch, pistol, pistol, pistol, pistol);
		Inv.Give(trader, ring);
		exchange = Inv.Trading();
		Inv.Level();
	}

	public void Dispose() => Assert.Empty(StandInHost.Exceptions);

	void Offer(Item item, Transform grid)
	{
		Transform start = grid == exchange.playerDestination ? exchange.playerStart : exchange.otherStart;
		Inv.Drag(Inv.SlotOf(start, item), Inv.BoxOf(grid));
	}

	// DisplayExchangeCanvas opens the trade; a stack gives one copy per drag (stacking again on the other side), a firearm goes with all its ammo; Trade swaps the offers.
	[Fact]
	public void TradeSwapsTheOfferedItems()
	{
		trader.gameObject.AddComponent<PlayMakerFSM>().AddState("Trade", new DisplayExchangeCanvas());
		StandInHost.Frames(2);
		Assert.Equal("TradingScreen", Inv.State);
		Assert.Equal("Show me something", exchange.tradeText.text);

		Offer(watch, exchange.playerDestination);
		Offer(watch, exchange.playerDestination);
		Offer(pistol, exchange.playerDestination);
		Offer(ring, exchange.otherDestination);
		Assert.Equal(1, Inv.SlotOf(exchange.playerStart, watch).count);
		Assert.Equal(2, Inv.SlotOf(exchange.playerDestination, watch).count);
		Assert.Equal("Deal", exchange.tradeText.text);
		Inv.Click(exchange.tradeButton);
		StandInHost.Frame();

		Assert.Equal(new Item[] { watch, ring }, player.inventory.items);
		Assert.Equal(new Item[] { watch, watch, pistol, pistol, pistol, pistol }, trader.inventory.items.OrderBy(i => i == pistol));
		Assert.Equal("Level", Inv.State);
	}

	// The trader's answer: nothing offered, a gift (nothing asked back), a ratio inside a range, a ratio no range holds (the last phrase); Cancel keeps all.
	[Theory]
	[InlineData(0, false, false, "Show me something", false)]
	[InlineData(1, false, false, "Too kind", true)]
	[InlineData(1, false, true, "Not enough", false)]
	[InlineData(3, true, true, "Too kind", true)]
	public void TraderAnswersTheRatioOfTheOffers(int watches, bool gun, bool askRing, string phrase, bool canTrade)
	{
		UIManager.instance.SetTradingScreen(trader);
		StandInHost.Frame();
		Inv.Drag(Inv.SlotOf(exchange.playerStart, pistol), null);
		for (int i = 0; i < watches; i++)
			Offer(watch, exchange.playerDestination);
		if (gun)
			Offer(pistol, exchange.playerDestination);
		if (askRing)
			Offer(ring, exchange.otherDestination);
		Assert.Equal(phrase, exchange.tradeText.text);
		Assert.Equal(canTrade, exchange.tradeButton.interactable);
		Inv.Click(exchange.cancelButton);
		StandInHost.Frame();
		Assert.Equal(7, player.inventory.items.Count);
		Assert.Equal("Level", Inv.State);
	}
}

public class LootSharingTests : IDisposable
{
	readonly GroupExchangeCanvas share;
	readonly LevelStatus status;

	public LootSharingTests()
	{
		World.New();
		GameDataSettings settings = GameDataSettings.Instance;
		settings.lele = World.Person("Lele");
		settings.aureliano = World.Person("Aureliano");
		settings.spadino = World.Person("Spadino");
		new GameObject("Saved game").AddComponent<StoredGameDataManager>();
		status = StoredGameDataManager.instance.GetCurrentLevelStatus();
		status.selectableCharacters = SelectableCharacter.Aureliano;
		World.CharacterLevel();
		share = Inv.Sharing();
		UIManager.instance.enabled = true;
		StandInHost.Frame();
	}

	public void Dispose() => Assert.Empty(StandInHost.Exceptions);

	Inventory Saved(SelectableCharacter who) => status.charactersData[(int)who].inventory;

	ItemSlot[] Slots(CharacterInventoryUI ui) => Inv.Slots(ui.itemGrid);

	void Open()
	{
		UIManager.instance.SetState("SharingScreen");
		StandInHost.Frame();
	}

	// The sharing screen opens on the saved inventories and the characters' icons (the active one is Aureliano); his ring given to Lele makes a fair split that Done saves and reports to the FSM.
	[Fact]
	public void FairShareIsSavedAndFinishesTheMeeting()
	{
		Item ring = Inv.Item<Item>("ring", 30), watch = Inv.Item<Item>("watch", 10);
		Clue map = Inv.Item<Clue>("map");
		Saved(SelectableCharacter.Aureliano).Add(ring);
		Saved(SelectableCharacter.Aureliano).Add(map);
		Saved(SelectableCharacter.Lele).Add(watch);
		Saved(SelectableCharacter.Spadino).Add(Inv.Item<Item>("coin", 20));
		CharacterSettings.Instance.meetingPhrases.Add(new CharacterSettings.MeetingPhrase { character = SelectableCharacter.Lele, satisfied = true, hasMoreThanOtherAlly = true, phrase = "Fair enough" });
		GameDataSettings settings = GameDataSettings.Instance;
		foreach (Person person in new[] { settings.lele, settings.aureliano, settings.spadino })
			person.icon = new Sprite { name = person.name + " icon" };
		Open();
		Assert.Equal(new[] { "Aureliano icon", "Lele icon", "Spadino icon" }, new[] { share.activeCharacterInventoryUI, share.firstOtherCharacterInventoryUI, share.secondOtherCharacterInventoryUI }
			.Select(ui => ((IconInventoryUI)ui).image.sprite.name));
		Assert.Single(Slots(share.activeCharacterInventoryUI));
		Assert.False(share.tradeButton.interactable);

		Inv.Drag(Slots(share.activeCharacterInventoryUI)[0], Inv.BoxOf(share.firstOtherCharacterInventoryUI.itemGrid));
		Assert.True(share.tradeButton.interactable);
		Assert.Equal("Fair enough", share.firstCharacterBaloon.GetComponent<TextMeshProUGUI>().text);
		Inv.Click(share.tradeButton);
		Assert.Equal("Shared", share.finishSharingFSM.ActiveStateName);
		Assert.Equal(new Item[] { map }, Saved(SelectableCharacter.Aureliano).items);
		Assert.Equal(new Item[] { watch, ring }, Saved(SelectableCharacter.Lele).items);
	}

	// Splitting and stacking: each drag takes one watch off the stack and joins the ally's slot; the joined copy leaves no empty slot counted, so the share is complete.
	[Fact]
	public void GivenCopiesJoinTheAllysStack()
	{
		Item watch = Inv.Item<Item>("watch", 10);
		Saved(SelectableCharacter.Aureliano).Add(watch);
		Saved(SelectableCharacter.Aureliano).Add(watch);
		Saved(SelectableCharacter.Lele).Add(watch);
		Open();
		ContainerOverBox lele = Inv.BoxOf(share.firstOtherCharacterInventoryUI.itemGrid);
		Inv.Drag(Slots(share.activeCharacterInventoryUI)[0], lele);
		Assert.Equal(1, Slots(share.activeCharacterInventoryUI)[0].count);
		Inv.Drag(Slots(share.activeCharacterInventoryUI)[0], lele);

		Assert.Empty(Slots(share.activeCharacterInventoryUI));
		Assert.Equal(3, Slots(share.firstOtherCharacterInventoryUI).Single().count);
		Assert.True(share.tradeButton.interactable);
	}

	// The sharing tutorial lifts auto-share over the highlighter and pauses; auto-share deals every item out one by one, dearest first, in turns (second ally, first ally, active one), and ends the tutorial.
	// Aureliano and Spadino both hold a watch: Spadino's joins the table's stack, and the watch dealt back to him that same frame stays.
	[Fact]
	public void AutoShareDealsTheItemsByValueInTurns()
	{
		Item ring = Inv.Item<Item>("ring", 30), coin = Inv.Item<Item>("coin", 20), watch = Inv.Item<Item>("watch", 10);
		Saved(SelectableCharacter.Aureliano).Add(watch);
		Saved(SelectableCharacter.Aureliano).Add(ring);
		Saved(SelectableCharacter.Lele).Add(coin);
		Saved(SelectableCharacter.Spadino).Add(watch);
		UIManager.instance.tutorialHighlighter = new GameObject("Highlighter");
		GameObject tutorial = Inv.Node("Tutorial", UIManager.instance.transform);
		tutorial.SetActive(false);
		tutorial.AddComponent<Animator>();
		tutorial.AddComponent<TutorialSharingScreen>().tutorialButton = Inv.Add<Button>("Next", tutorial.transform);
		Open();
		tutorial.SetActive(true);
		StandInHost.Frame();
		Assert.Equal(6, share.autoTradeButton.GetComponent<Canvas>().sortingOrder);
		Assert.Equal(0f, Time.timeScale);

		Inv.Click(share.autoTradeButton);
		StandInHost.Frame();
		Assert.Equal(new[] { ring, watch }, Slots(share.secondOtherCharacterInventoryUI).Select(s => s.item));
		Assert.Equal(new[] { coin }, Slots(share.firstOtherCharacterInventoryUI).Select(s => s.item));
		Assert.Equal(new[] { watch }, Slots(share.activeCharacterInventoryUI).Select(s => s.item));
		Assert.Empty(Slots(share.tradingTableInventory));
		Assert.True(share.tradeButton.interactable);
		Assert.Null(share.autoTradeButton.GetComponent<Canvas>());
		Assert.Equal(1f, Time.timeScale);
		Assert.True(tutorial.GetComponent<Animator>().GetBool("Back"));
	}

	// The meeting's choice: the image dropped off the boxes glides back, dropped on SHARE sends SHARE; the NO SHARE icon tapped draws it there and sends NOSHARE.
	[Fact]
	public void ShareChoiceSendsTheBoxChosen()
	{
		ShareImagesPerLevel.Instance.shareImages = new List<Sprite> { new Sprite() };
		GameObject root = Inv.Node("Choice", null);
		root.SetActive(false);
		ShareChoiceManager choice = root.AddComponent<ShareChoiceManager>();
		root.AddComponent<GraphicRaycaster>();
		choice.fsm = root.AddComponent<PlayMakerFSM>();
		choice.fsm.AddState("Choose");
		choice.fsm.AddState("Share");
		choice.fsm.AddState("NoShare");
		choice.fsm.AddGlobalTransition("SHARE", "Share");
		choice.fsm.AddGlobalTransition("NOSHARE", "NoShare");
		choice.defaultOverbox = (RectTransform)Inv.Node("Start", root.transform).transform;
		choice.moveToStartPlaceSpeed = 200f;
		ShareOverBox box = Inv.Add<ShareOverBox>("Share", root.transform);
		box.shareChoiceManager = choice;
		box.gameObject.AddComponent<Image>();
		choice.overBoxShare = (RectTransform)box.transform;
		ShareIconButton icon = Inv.Add<ShareIconButton>("NoShare", root.transform);
		icon.shareChoiceManager = choice;
		choice.overBoxNoShare = (RectTransform)icon.transform;
		icon.transform.position = new Vector3(-100f, 0f, 0f);
		ShareDraggableImage image = Inv.Add<ShareDraggableImage>("Image", root.transform);
		image.gameObject.AddComponent<Image>();
		image.shareChoiceManager = choice;
		choice.shareDraggable = (RectTransform)image.transform;
		root.SetActive(true);
		StandInHost.Frame();
		PointerEventData pointer = new PointerEventData(null);

		image.OnBeginDrag(pointer);
		Input.SetMouse(new Vector3(50f, 50f, 0f), true);
		image.OnDrag(pointer);
		image.OnEndDrag(pointer);
		StandInHost.Frames(60);
		Assert.Equal(Vector3.zero, image.transform.position);
		image.OnBeginDrag(pointer);
		Assert.True(box.GetComponent<Image>().enabled && !icon.enabled);
		box.OnPointerEnter(pointer);
		image.OnEndDrag(pointer);
		Assert.Equal("Share", choice.fsm.ActiveStateName);

		icon.OnPointerDown(pointer);
		icon.OnPointerUp(pointer);
		StandInHost.Frames(30);
		Assert.Equal("NoShare", choice.fsm.ActiveStateName);
		Assert.Equal(icon.transform.position, image.transform.position);
	}

	// Subset search: every set of slots whose values (count × value) make the sum, and nothing when no set does.
	[Fact]
	public void SubsetSearchFindsEverySetOfSlotsWithTheSum()
	{
		ItemSlot[] slots = new[] { 5, 3, 1, 8 }.Select(v =>
		{
			ItemSlot slot = new GameObject("v" + v).AddComponent<ItemSlot>();
			slot.item = Inv.Item<Item>("v" + v, v);
			slot.count = v == 1 ? 2 : 1;
			return slot;
		}).ToArray();
		List<List<ItemSlot>> results = new List<List<ItemSlot>>();
		ShareUtilities.CalculateAllSubsets(slots, 4, 10, ref results, 1f);
		Assert.Equal(new[] { "v1 v3 v5", "v1 v8" }, results.Select(r => string.Join(" ", r.Select(s => s.name).OrderBy(n => n))).OrderBy(n => n));
		results.Clear();
		ShareUtilities.CalculateAllSubsets(slots, 4, 17, ref results, 1f);
		Assert.Empty(results);
	}
}
