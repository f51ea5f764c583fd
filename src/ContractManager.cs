/*
 * Tracks the items chosen for a trade-up. TrySelectItem accepts skins of one rarity at a time, up
 * to maxSelectedItems. The selectedItemsCount setter refreshes the counter label and shows the
 * trade-up button only when the count is full. AcceptTradeup removes every selected item from
 * inventory, awards one random skin of the next rarity and resets through DeselectAll. DeselectAll
 * clears the list, the rarity and the filter, then raises EDeselectAll.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class ContractManager : ZALVITIASingletonBase<ContractManager> {

	public int maxSelectedItems = 10;
    private int _selectedItemsCount;

    public static event Action EDeselectAll;

	/// <summary>
	/// -1 means no rarity is chosen yet. The first accepted pick sets it.
	/// </summary>
	public int selectedRarity = -1;
	public List<ItemData> selectedItems = new List<ItemData>();

	public GameObject tradeUpBtn;
	public Text tradeUpCounter;

	bool isTradeUpEnabled;

	public override string ResourceName {
		get {
			return "ContractManager";
		}
	}

	public int selectedItemsCount{
	
		set{

			// The count stays within 0 to maxSelectedItems even if selection keeps going; the
			// button appears only at exactly maxSelectedItems.
			_selectedItemsCount = Mathf.Clamp ( value,0 , maxSelectedItems);
			// For example, the label reads "7 / 10" after seven picks.
			tradeUpCounter.text = _selectedItemsCount + " / " + maxSelectedItems;

			if (_selectedItemsCount == maxSelectedItems) {
				//show trade up button
				EnableTradeup();
			} else if(isTradeUpEnabled){
				//hide tradeup button
				DisableTradeup();
			}
		}

        get
        {
            return _selectedItemsCount;
        }
	}

	public void EnableTradeup(){
		isTradeUpEnabled = true;
		tradeUpBtn.SetActive (true);
	}

	public void DisableTradeup(){
		isTradeUpEnabled = false;
		tradeUpBtn.SetActive (false);
	}
	
	public void ShowTradeUpScreen(){
		ZALVITIASingletonBase<TradeupViewController>.Instance.PresentViewController ();
	}

	public void CancelTradeup(){

	}
	//remove all items and add 1 random item of the next rarity
	public void AcceptTradeup(){

		for (int i = 0; i < selectedItems.Count; i++) {
			Inventory.RemoveLocalInventoryData (selectedItems[i].dataFullPath);
		}

        // The award rarity is the enum value one above the selected rarity.
        ItemData.ITEMRARITY awardRarity = (ItemData.ITEMRARITY)(selectedRarity + 1);


		Case parentItemCase;
		// The out parameter supplies the case name that the award view shows.
		ItemData awardedSkin = Inventory.GetRandomSkinByRarity (awardRarity , out parentItemCase);

		//show item awarded view controller 
		ZALVITIASingletonBase<ItemAwardView>.Instance.PresentViewController (awardedSkin , parentItemCase.caseName);

		DeselectAll ();
	}

	public bool TrySelectItem(ItemData skin){
		if (ZALVITIASingletonBase<InventoryViewController>.Instance.souvenirContent.gameObject.activeSelf || 
			ZALVITIASingletonBase<InventoryViewController>.Instance.stickerContent.gameObject.activeSelf ) {
			return false;
		}

		if (skin.rarity == ItemData.ITEMRARITY.RED) {
			return false;
		}

		// A trade-up takes at most maxSelectedItems, so a pick beyond them is refused.
		if (selectedItemsCount >= maxSelectedItems) {
			return false;
		}

		// A pick of a new rarity switches selectedRarity and filters the inventory view to that
		// rarity.
		if (selectedRarity != (int)skin.rarity) {
			selectedRarity = (int)skin.rarity;
			ZALVITIASingletonBase<InventoryViewController>.Instance.FilterSkins ((ItemData.ITEMRARITY)selectedRarity);
		}

		// The increment goes through the setter, so the label and button refresh.
		selectedItemsCount++;

		selectedItems.Add (skin);

		return true;
	}

	public void DeselectItem(ItemData skin){

		// Remove drops only the first equal entry. The count still drops by one even when the skin
		// was not in the list.
		selectedItems.Remove (skin);
		selectedItems.TrimExcess ();

		selectedItemsCount--;

		// Removing the last pick triggers a full reset, so selectedRarity returns to -1 and the
		// filter clears.
		if (selectedItemsCount <= 0) {
			DeselectAll();
		}
	}

	public void DeselectAll(){
		selectedItemsCount = 0;

		if (selectedItems == null) {
			selectedItems = new List<ItemData> ();
		}

		selectedItems.Clear();

		selectedItems.TrimExcess();

		selectedRarity = -1;

		DisableTradeup ();

		ZALVITIASingletonBase<InventoryViewController>.Instance.FilterSkins ();

		if (EDeselectAll != null) {
			EDeselectAll ();
		}
	}
}
