using UnityEngine;

public class UITrading : UIPanelState
{
	public GameObject tradingScreenPanel;
	public TradeInventoryUI targetUI;
	public TradeInventoryUI playerUI;

	ExchangeCanvas exchangeCanvas;

	protected override GameObject Panel { get { return tradingScreenPanel; } }

	public override string GetName()
	{
		return "TradingScreen";
	}

	// ExchangeCanvas pauses and fills both grids from playerUI/targetUI.character on enable.
	public override void Start()
	{
		base.Start();
		exchangeCanvas = tradingScreenPanel.GetComponentInChildren<ExchangeCanvas>(true);
		exchangeCanvas.gameObject.SetActive(true);
	}

	// ExchangeCanvas.FinishTrade only deactivates the canvas: that ends the trade back in the level.
	public override void Update()
	{
		if (!exchangeCanvas.gameObject.activeInHierarchy)
			UIManager.instance.SetState("Level");
	}

	public override void Finish()
	{
		base.Finish();
		GameManager.SetGamePause(false);
	}
}
