using UnityEngine;
using UnityEngine.UI;

// The player taps a plane to place the AR table (ARHitSpawner), then confirms with arPlacingButton.
public class UIARPlacingScreen : UIPanelState
{
	public GameObject arPlacingScreenPanel;
	public Button arPlacingButton;
	public Text arPlacingText;

	ARHitSpawner hitSpawner;
	GameObject spawnedTable;

	protected override GameObject Panel { get { return arPlacingScreenPanel; } }

	public override string GetName()
	{
		return "ARPlacingScreen";
	}

	public override void Initialize()
	{
		base.Initialize();
		if (arPlacingButton)
			arPlacingButton.onClick.AddListener(PlaceTable);
	}

	public override void Deinitialize()
	{
		if (arPlacingButton)
			arPlacingButton.onClick.RemoveListener(PlaceTable);
	}

	public override void Start()
	{
		base.Start();
		UIManager.instance.ARMode = true;
		spawnedTable = null;
		arPlacingButton.interactable = false;
	}

	// The spawner may come up with the AR scene after this screen, so it is looked for every frame.
	public override void Update()
	{
		if (!hitSpawner && ARHitSpawner.instance)
		{
			hitSpawner = ARHitSpawner.instance;
			hitSpawner.ObjectSpawned += TableSpawned;
		}
	}

	public override void Finish()
	{
		base.Finish();
		if (hitSpawner)
			hitSpawner.ObjectSpawned -= TableSpawned;
		hitSpawner = null;
	}

	void TableSpawned(GameObject table)
	{
		spawnedTable = table;
		arPlacingButton.interactable = true;
	}

	void PlaceTable()
	{
		hitSpawner.enabled = false;
		ARRoomManager.roomInstance.TableReady(spawnedTable);
	}
}
