/*
 * A bottom navigation bar that presents itself once the inventory parse finishes. Each button
 * handler opens a main view through that view controller's singleton instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomToolbar : FMGUIViewController<BottomToolbar> {



	void OnDisable() {
		Inventory.EInventoryParseFinished -= HandleEInventoryParseFinished;
	}

	void OnEnable() {
		Inventory.EInventoryParseFinished += HandleEInventoryParseFinished;
	}

	/// <summary>
	/// Waits for the parse to finish, so the toolbar appears only after inventory data exists.
	/// </summary>
	void HandleEInventoryParseFinished () {
		PresentViewController ();
	}

	public void OpenInventory()
	{
		ZALVITIASingletonBase<InventoryViewController>.Instance.PresentViewController();
	}
	public void OpenPerks()
	{
		ZALVITIASingletonBase<PerksViewController>.Instance.PresentViewController();
	}
	public void OpenShop()
	{
		ZALVITIASingletonBase<ShopViewController>.Instance.PresentViewController();
	}
	public void OpenMain() {
		ZALVITIASingletonBase<CaseShopViewController>.Instance.PresentViewController ();
	}
	public void OpenRanks() {
		ZALVITIASingletonBase<RanksViewController>.Instance.PresentViewController ();
	}
}
