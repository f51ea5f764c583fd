/*
 * Fills a scrolling grid with one shop button per case, rebuilt from scratch each time. Regular
 * cases are shown after the inventory finishes parsing, and sticker or souvenir cases are shown
 * once at least one of those is unlocked. Each rebuild destroys the existing buttons, instantiates
 * a prefab per inventory entry under content and sizes the content from the item count.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CaseShopViewController : FMGUIViewController<CaseShopViewController>
{
    public RectTransform content;
    public CaseShopButton caseShopBtnPrefab;
    public CaseShopButton caseShopBtnStickerPref;
    public CaseShopButton caseShopBtnSouvenirPref;
    public CaseShopButton caseEmptyPref;
    public ORUISwitch uiSwitch;
    public ScrollRect scrollview;
    protected override void OnViewControllerClosed()
    {
        ZALVITIASingletonBase<InventoryViewController>.Instance.FilterCases();
        base.OnViewControllerClosed();
    }
    protected override void OnViewControllerOpened()
    {
        base.OnViewControllerOpened();
        // Each open scrolls back to the top, which is 1 in normalized vertical position.
        scrollview.verticalNormalizedPosition = 1;
    }
    /// <summary>
    /// Left empty, so presenting the view while it is already shown runs no default behaviour.
    /// </summary>
    protected override void AlreadyPresentedDefaultBehaviour(bool withAnimation, System.Action callback)
    {
    }

    /// <summary>
    /// The parse event is static, so OnDisable removes this subscription and a disabled view stops
    /// rebuilding its buttons.
    /// </summary>
    void OnEnable()
    {
        Inventory.EInventoryParseFinished += Inventory_EInventoryParseFinished;
    }
    void OnDisable()
    {
        Inventory.EInventoryParseFinished -= Inventory_EInventoryParseFinished;
    }

    void Inventory_EInventoryParseFinished()
    {
        FilterRegularCases();
    }

    void ClearAllElements()
    {
        // Destroy takes effect at the end of the frame, so childCount does not shrink during the
        // loop and every child is reached.
        for (int i=0; i<content.childCount; i++)
        {
            Destroy(content.GetChild(i).gameObject);
        }
    }

    public void FilterStickersAndSouvenir()
    {
        // Stays 0, adding nothing to the height.
        int extraButtons = 0;
        // With nothing unlocked, an alert offers Cancel (index 0) and Shop (index 1), and Shop
        // sends a submit event to the toolbar's Background/Shop button. The switch returns to
        // state 0, and the method returns before clearing, so the current buttons stay.
        if(!DataHolder.IsSouvenirUnlocked && !DataHolder.IsStickerUnlocked)
        {
            string message = "You need to unlock souvenirs or stickers first, press the Shop button to unlock them";
            ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.PresentAlertView((UnityEngine.UI.Button btn, int idx) =>
            {
                if (idx == 1)
                {

                    var pointer = new PointerEventData(EventSystem.current);
                    var shopButton = ZALVITIASingletonBase<BottomToolbar>.Instance.transform.Find("Background/Shop").gameObject;
                    ExecuteEvents.Execute<ISubmitHandler>(shopButton, pointer, ExecuteEvents.submitHandler);
                }
            }, message, 2, "Souvenirs and Stickers locked", new string[2] { "Cancel", "Shop" });
            uiSwitch.SetSwitchState(0);
            return;
        }
        ClearAllElements();
        //only sticker
        if (DataHolder.IsStickerUnlocked)
            foreach (var item in Inventory.Stickers)
            {
                var button = Instantiate<CaseShopButton>(caseShopBtnStickerPref);
                button.InitWithData(item.Value);
                button.transform.SetParent(content, false);
            }
        //only souvenirs
        if (DataHolder.IsSouvenirUnlocked)
            foreach (var item in Inventory.Souvenirs)
            {
                var button = Instantiate<CaseShopButton>(caseShopBtnSouvenirPref);
                button.InitWithData(item.Value);
                button.transform.SetParent(content, false);
            }

        // The height counts both collections even when only one of them is unlocked, and it uses
        // 320 per row. A partial last row counts as a row: 7 items give 3 rows, 960 units.
        content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,320 * ((Inventory.Stickers.Count + Inventory.Souvenirs.Count + extraButtons + 2) / 3));
    }

	public void FilterRegularCases()
    {
        // Runs after each inventory parse while the view is enabled.
        ClearAllElements();
        Debug.LogWarning("filtering regular cases , count: "+Inventory.Cases.Count);
        foreach (var item in Inventory.Cases)
        {
            var button = Instantiate<CaseShopButton>(caseShopBtnPrefab);
            button.InitWithData(item.Value);
            button.transform.SetParent(content, false);
        }
        // Three buttons per row and 300 units per row, a partial last row counted: with 7 cases,
        // (7+2)/3 = 3, so the height is 900 and the seventh button lies inside it.
        content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 300 * ((Inventory.Cases.Count + 2)/3));
    }


}
