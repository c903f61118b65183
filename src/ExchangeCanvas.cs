/*
 * Runs a trade screen between the player and another character, where each side drags items only
 * between its own start and destination grids. Each drop re-values both destination lists, and the
 * ratio between them picks a phrase from CharacterSettings and whether trading is allowed. Trade
 * saves both inventories and then closes; cancel only closes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class ExchangeCanvas : InventoryCanvasManager
{ 
    public TradeInventoryUI tradeInventoryPlayer; 
        public TradeInventoryUI tradeInventoryTarget; 
        public Transform playerStart; 
        public Transform playerDestination; 
        public Transform otherStart; 
        public Transform otherDestination; 
        public Button tradeButton; 
        public Button cancelButton; 
        public TextMeshProUGUI tradeText;
        public ElementAction[] finishTradeActions;

        /// <summary>
        /// Slots currently sitting in each destination grid; EstimateValue sums item value times
        /// count over these.
        /// </summary>
        private List<ItemSlot> playerDestinationSlots;
        private List<ItemSlot> otherDestinationSlots;
        
        public void OnEnable()
        { 
            playerDestinationSlots = new List<ItemSlot>();
            otherDestinationSlots = new List<ItemSlot>();

            // Pauses the game while the trade screen is open.
            GameManager.SetGamePause(true); 
            // Clearing first keeps listeners from piling up when the canvas is enabled again; on
            // trade, the target is saved before the player, then the screen closes.
            tradeButton.onClick.RemoveAllListeners(); 
            cancelButton.onClick.RemoveAllListeners(); 
            tradeButton.onClick.AddListener(tradeInventoryTarget.SaveInventory); 
            tradeButton.onClick.AddListener(tradeInventoryPlayer.SaveInventory); 
            tradeButton.onClick.AddListener(FinishTrade); 
            cancelButton.onClick.AddListener(FinishTrade); 
            // Nothing is offered yet, so trading starts disabled and shows the empty-trade phrase.
            tradeButton.interactable = false;

            if (tradeText)
            {
                tradeText.text = CharacterSettings.Instance.noItemsOnTradePhrase;
            }

            tradeButton.interactable = false;
        
            tradeInventoryPlayer.CreateInventoryItems<Item>(tradeInventoryPlayer.character); 
            tradeInventoryTarget.CreateInventoryItems<Item>(tradeInventoryTarget.character);
        }
 
        /// <summary>
        /// Dragging a stack of more than one non-Firearm item splits off a single unit. For
        /// example, a count of 5 leaves a clone holding 4 in the original place and drags a slot of
        /// 1. A clone of a listed destination slot is listed too, so the 4 left behind still count.
        /// </summary>
        public override void OnBeginDrag(ItemSlot item)
        {
            // Detatch i tnto new slot if at draging a stack.
            if (item.count > 1 && item.item.GetType() != typeof(Firearm))
            {
                ItemSlot newItem = Instantiate(item, item.transform.position, item.transform.rotation);
                newItem.transform.SetParent(item.transform.parent);
                newItem.transform.SetSiblingIndex(item.transform.GetSiblingIndex());
                newItem.transform.localScale = Vector3.one;
                newItem.count = item.count - 1;
                item.count = 1;
                newItem.itemCount.text = newItem.count.ToString();
                item.itemCount.text = "1";

                if(item.transform.parent == playerDestination && playerDestinationSlots != null && playerDestinationSlots.Contains(item))
                {
                    playerDestinationSlots.Add(newItem);
                }
                else if (item.transform.parent == otherDestination && otherDestinationSlots != null && otherDestinationSlots.Contains(item))
                {
                    otherDestinationSlots.Add(newItem);
                }
            }

            // With raycasts off on the dragged slot, pointer enter and exit events can reach the
            // grid beneath it.
            item.backgroundImage.raycastTarget = false;
            startGrid = item.transform.parent;

            // The dragged slot leaves its destination list now; AddTo re-adds it if it lands in a
            // destination again, so it is never counted twice.
            if (startGrid == playerDestination && playerDestinationSlots != null && playerDestinationSlots.Contains(item))
            {
                playerDestinationSlots.Remove(item);
            }
            else if (startGrid == otherDestination && otherDestinationSlots != null && otherDestinationSlots.Contains(item))
            {
                otherDestinationSlots.Remove(item);
            }
            item.transform.SetParent(item.myCanvas.transform);
            item.transform.localScale = Vector3.one;
                
            IsDragging = true;
        }
    
        public override void OnDrag(RectTransform rect, float planeDistance) 
        {
            // Moves the slot to the screen-space mouse position on each drag event.
            rect.transform.position = Input.mousePosition;
        }
 
        public override void OnEndDrag(ItemSlot item)
        {
            item.backgroundImage.raycastTarget = true;

            // Always put back if this is not an exchangeable itme.
            Transform useGrid = startGrid;
            // A drop is accepted only inside the same side's start or destination grid. A player
            // item released over the other side's grid, or over no grid (LastGridOver null),
            // returns to startGrid.
            if ((startGrid == playerStart || startGrid == playerDestination) && (LastGridOver == playerStart || LastGridOver == playerDestination) || 
                (startGrid == otherStart || startGrid == otherDestination) && (LastGridOver == otherStart || LastGridOver == otherDestination))
            {
                useGrid = LastGridOver;
            }
            AddTo(useGrid, Selected);
            IsDragging = false;
        }
        public override void AddTo(Transform grid, ItemSlot item)
        {
            base.AddTo(grid,item);
            // Stacked onto a slot already in the grid (and listed), the dragged slot is destroyed: it must not be counted.
            if (item.transform.parent != grid) { EstimateValue(); return; }
            // A slot placed directly into a destination grid is listed for valuation; start grids
            // are not tracked.
            if (grid == playerDestination)
            {
                if(playerDestinationSlots == null) playerDestinationSlots = new List<ItemSlot>();
                playerDestinationSlots.Add(item);
            }
            else if (grid == otherDestination)
            {
                if(otherDestinationSlots == null) otherDestinationSlots = new List<ItemSlot>();
                otherDestinationSlots.Add(item);
            }
            EstimateValue();
    
        }
        private void EstimateValue()
        {
            float playerValue = 0;
            float otherValue = 0;
            float tradeValue = 0;

            // With nothing offered on either side, trading is disabled and the empty-trade phrase
            // is shown.
            if (playerDestinationSlots.Count == 0 && otherDestinationSlots.Count == 0)
            {
                if (tradeText)
                {
                    tradeText.text = CharacterSettings.Instance.noItemsOnTradePhrase;
                }
                tradeButton.interactable = false;
                return;
            }
            foreach (ItemSlot item in playerDestinationSlots)
            {
                playerValue += (item.item.value * item.count);
            }
            foreach(ItemSlot item in otherDestinationSlots)
            {
                otherValue += (item.item.value * item.count);
            }

            // Dividing by a zero asking value is avoided; the last trade phrase decides this case.
            if (otherValue == 0)
            {
                if (tradeText)
                {
                    tradeText.text = CharacterSettings.Instance.tradePhrases[CharacterSettings.Instance.tradePhrases.Count-1].phrase;
                }
                tradeButton.interactable = CharacterSettings.Instance.tradePhrases[CharacterSettings.Instance.tradePhrases.Count-1].willTrade;
                return;
            }
            
            
            
            // The player's offer as a percentage of the other side's: offering 150 for 100 gives
            // 150, and offering 50 for 100 gives 50.
            tradeValue = (playerValue*100 / otherValue);

            // The first range containing the percentage wins, so the order of tradePhrases decides
            // overlaps.
            foreach (TradePhraseRange range in CharacterSettings.Instance.tradePhrases)
            {
                if (range.range.Within(tradeValue, true))
                {
                    if (tradeText)
                    {
                        tradeText.text = range.phrase;
                    }
                    tradeButton.interactable = range.willTrade;
                    return;
                }
            }
            // A percentage outside every range falls back to the last phrase.
            if (tradeText)
            {
                tradeText.text = CharacterSettings.Instance.tradePhrases[CharacterSettings.Instance.tradePhrases.Count-1].phrase;
            }
            tradeButton.interactable = CharacterSettings.Instance.tradePhrases[CharacterSettings.Instance.tradePhrases.Count-1].willTrade;
            
            
        }

        private void FinishTrade()
        {
            // Each finish action is started with this canvas's GameObject before the canvas hides
            // itself.
            if (finishTradeActions !=null && finishTradeActions.Length > 0)
            {
                foreach(ElementAction finishAction in finishTradeActions)
                {
                    finishAction.StartAction(gameObject);
                }
            }
            gameObject.SetActive(false);
        }
}
