/*
 * Builds the game's whole scene in code and then starts it. Managers come first, then each screen
 * through Screen, with buttons wired to the controllers' methods, then the parentless prefabs the
 * screens copy, and last the Inventory and DailyRewardManager objects. Child, Button, Text and
 * Toggle make named child objects. Fill gives each still-null public UI field a child named after
 * that field, so fields set by hand must be set before Fill runs. Everything is created between
 * Player.BeginScene and Player.StartScene.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds what the game's scene and prefabs hold, as the scripts read them: the managers, the screens with
/// their inspector flags and button wiring, and the prefabs that Instantiate copies. Then starts it.
/// </summary>
public static class GameScene {
    /// <summary>
    /// The first four IDs pair by index with shopItems in Load, so UnlockAll gets the first ID and
    /// RemoveAds the fourth. In Load the fifth ID goes only into the IAPManager list.
    /// </summary>
    public static readonly string[] ProductIds = {
        "com.csgocasesimulator.unlockall", "com.csgocasesimulator.souvenir", "com.csgocasesimulator.stickers",
        "com.csgocasesimulator.removeads", "com.casesimulator.specialoffer"
    };

    public static void Load() {
        Player.BeginScene();
        // Unity UI dispatches pointer events through an EventSystem, so the Buttons, Toggles and
        // EventTriggers below need this object.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("SessionTracker").AddComponent<SessionTracker>();

        // The clips are name-only objects from Clip, and the AudioSource sits on the same object
        // as the manager.
        var sfx = Object<SFXManager>("SFXManager");
        sfx.gameObject.AddComponent<AudioSource>();
        sfx.buttonSound = Clip("button");
        sfx.hackSound = Clip("hack");
        sfx.bombDefusedSound = Clip("bomb defused");
        sfx.bombSounds = new[] { Clip("bomb") };

        var iap = Object<IAPManager>("IAPManager");
        // AddRange appends to the manager's existing list, so that list must already be non-null
        // here.
        iap.NonConsumableProductIDs.AddRange(ProductIds);
        var ads = Object<AdManager>("AdManager");
        var contract = Object<ContractManager>("ContractManager");

        // Screens, each hidden until presented.
        var mainMenu = Screen<MainMenuViewController>("MainMenu", false, true, false, false);
        mainMenu.IsRootViewController = true;
        var rateButton = Button(mainMenu.transform, "RateGame", "Rate the game", mainMenu.OpenRateGame);
        // The field holds the button's GameObject, not its Button component.
        mainMenu.rateGameBtn = rateButton.gameObject;
        Button(mainMenu.transform, "FreeCaseVideo", "Watch a video for a free case", ads.WatchVideoForCase);
        Button(mainMenu.transform, "DoubleEarningsVideo", "Watch a video for double earnings", ads.WatchVideoForExtraEarning);
        // Instance is looked up at click time, not here, because the SpecialOffer screen is only
        // created further down.
        Button(mainMenu.transform, "SpecialOffer", "Special offer", () => ZALVITIASingletonBase<SpecialOfferViewController>.Instance.PresentViewController());
        // This button gets no click listener; it carries the duration label and starts hidden.
        ads.doubleEarningsButton = Button(mainMenu.transform, "DoubleEarnings", "Double earnings").gameObject;
        ads.durationText = Text(ads.doubleEarningsButton.transform, "Duration", "");
        ads.doubleEarningsButton.SetActive(false);
        // Fill runs after the hand-set fields, since it only creates objects for fields still
        // null.
        Fill(mainMenu);

        var caseShop = Screen<CaseShopViewController>("CaseShop", true, false, false, true);
        // The knob is a child of the switch, and endPos puts its end state 100 units to the right.
        var uiSwitch = Child(caseShop.transform, "Switch").AddComponent<ORUISwitch>();
        uiSwitch.switchBtn = (RectTransform)Child(uiSwitch.transform, "Knob").transform;
        uiSwitch.endPos = new Vector2(100, 0);
        // Both events are created here before listeners are added: the start state shows regular
        // cases, the end state stickers and souvenirs.
        uiSwitch.TriggeredStartState = new UnityEvent();
        uiSwitch.TriggeredStartState.AddListener(caseShop.FilterRegularCases);
        uiSwitch.TriggeredEndState = new UnityEvent();
        uiSwitch.TriggeredEndState.AddListener(caseShop.FilterStickersAndSouvenir);
        // The EventTrigger on the knob forwards Drag and PointerUp events to the switch.
        var trigger = uiSwitch.switchBtn.gameObject.AddComponent<EventTrigger>();
        Trigger(trigger, EventTriggerType.Drag, uiSwitch.OnDrag);
        Trigger(trigger, EventTriggerType.PointerUp, uiSwitch.OnPointerUp);
        caseShop.uiSwitch = uiSwitch;
        // The three prefabs differ only in which buy method their click calls. The delegate
        // receives the prefab's own CaseShopButton, so b => b.BuyCase binds BuyCase to that
        // instance.
        caseShop.caseShopBtnPrefab = CaseShopButtonPrefab(b => b.BuyCase);
        caseShop.caseShopBtnStickerPref = CaseShopButtonPrefab(b => b.BuySticker);
        caseShop.caseShopBtnSouvenirPref = CaseShopButtonPrefab(b => b.BuySouvenir);
        Fill(caseShop);
        // This must follow Fill, because scrollview and content are null until Fill creates them.
        caseShop.scrollview.content = caseShop.content;

        var inventory = Screen<InventoryViewController>("Inventory", true, false, false, true);
        // Regular and SkinsTab both run FilterSkins, and Toggle drops the on/off value.
        inventory.regular = Toggle(inventory.transform, "Regular", "All skins", inventory.FilterSkins);
        inventory.skinFilterButton = Toggle(inventory.transform, "SkinsTab", "Skins", inventory.FilterSkins);
        inventory.caseFilterButton = Toggle(inventory.transform, "CasesTab", "Cases", inventory.FilterCases);
        Toggle(inventory.transform, "StickersTab", "Stickers", inventory.FilterStickers);
        Toggle(inventory.transform, "SouvenirsTab", "Souvenirs", inventory.FilterSouvenirs);
        Button(inventory.transform, "Delete", "Delete all", inventory.PromptDelete);
        Button(inventory.transform, "CaseShop", "Case shop", inventory.OpenCaseShop);
        // The counter label and trade-up button live on the inventory screen but are owned by the
        // contract manager; the button starts hidden.
        contract.tradeUpCounter = Text(inventory.transform, "TradeUpCounter", "0 / 10");
        contract.tradeUpBtn = Button(inventory.transform, "TradeUp", "Trade up", contract.ShowTradeUpScreen).gameObject;
        contract.tradeUpBtn.SetActive(false);
        inventory.skinIconPrefab = SkinIconPrefab();
        inventory.casIconPrefab = CaseIconPrefab();
        Fill(inventory);

        var perks = Screen<PerksViewController>("Perks", true, false, false, true);
        // Each perk has six level values, so maxLevel is 5. The first values (0.05, 0, 1, 0) match
        // the defaults DataHolder returns before any upgrade.
        perks.perks = new[] {
            PerkOf(perks, global::Perk.PerkType.HackSpeed, 0.05f, 0.1f, 0.2f, 0.4f, 0.8f, 1.6f),
            PerkOf(perks, global::Perk.PerkType.HackManager, 0f, 0.01f, 0.02f, 0.05f, 0.1f, 0.2f),
            PerkOf(perks, global::Perk.PerkType.DefuseSpeed, 1f, 1.5f, 2f, 3f, 4f, 5f),
            PerkOf(perks, global::Perk.PerkType.DefuseKit, 0f, 0.05f, 0.1f, 0.2f, 0.4f, 0.8f)
        };

        Fill(Screen<RanksViewController>("Ranks", true, false, false, true));

        var shop = Screen<ShopViewController>("Shop", true, false, false, true);
        string[] shopItems = { "UnlockAll", "Souvenirs", "Stickers", "RemoveAds" };
        // id is copied into a local on each pass so that each Buy lambda captures its own ID
        // rather than the shared loop counter. For example, i = 3 pairs RemoveAds with the fourth
        // ID.
        for (int i = 0; i < shopItems.Length; i++) {
            var id = ProductIds[i];
            // Fill ignores the string iapID, so setting it afterwards is fine.
            var info = Fill(Child(shop.transform, shopItems[i]).AddComponent<StoreInfoUpdater>());
            info.iapID = id;
            Button(info.transform, "Buy", "Buy", () => shop.InitiatePurchase(id));
        }
        Button(shop.transform, "Restore", "Restore purchases", shop.RestorePurchases);
        // Again the Store instance is resolved on click, because the store screen is built on the
        // next line.
        Button(shop.transform, "Store", "All products", () => ZALVITIASingletonBase<StoreViewController>.Instance.PresentViewController());

        var store = Screen<StoreViewController>("Store", false, false, true, true);
        store.restoreBtn = Button(store.transform, "Restore", "Restore purchases", iap.RestorePurchases).gameObject;
        // The store button prefab has no parent and carries both a Button and a StoreButton; it
        // goes through Fill and then Asset.
        var storeButton = Child(null, "StoreButton").AddComponent<Button>().gameObject.AddComponent<StoreButton>();
        store.storeBtnPrefab = Asset(Fill(storeButton));
        Fill(store);

        var offer = Screen<SpecialOfferViewController>("SpecialOffer", false, false, true, true);
        Button(offer.transform, "Buy", "Buy the special offer", offer.BuySpecial);

        // This popup has no close button, so Rate, Later or Never are the only ways out.
        var rate = Screen<RateGameViewController>("RateGame", false, false, true, false);
        Button(rate.transform, "Rate", "Rate", rate.RateGame);
        Button(rate.transform, "Later", "Later", rate.Later);
        Button(rate.transform, "Never", "Never", rate.NeverShowAgain);

        var tradeup = Screen<TradeupViewController>("Tradeup", false, false, true, false);
        // Its close would kill the opening of the award view that Accept presents.
        tradeup.AnimateViewController = false;
        // Listeners run in the order they were added, so the contract's accept or cancel runs
        // before the screen closes.
        Button(tradeup.transform, "Accept", "Accept", contract.AcceptTradeup, tradeup.CloseViewController);
        Button(tradeup.transform, "Cancel", "Cancel", contract.CancelTradeup, tradeup.CloseViewController);

        var award = Screen<ItemAwardView>("Award", false, false, true, true);
        award.itemIcon = Fill(Child(award.transform, "Item").AddComponent<ItemIcon>());

        var toolbar = Screen<BottomToolbar>("Toolbar", false, true, false, false);
        var background = Child(toolbar.transform, "Background").transform;
        // Each toolbar button opens its screen, then notifies the ad manager, then plays the
        // button sound.
        Button(background, "Inventory", "Inventory", toolbar.OpenInventory, ads.ToolbarButtonPressed, sfx.PlayButtonSound);
        Button(background, "Perks", "Perks", toolbar.OpenPerks, ads.ToolbarButtonPressed, sfx.PlayButtonSound);
        Button(background, "Shop", "Shop", toolbar.OpenShop, ads.ToolbarButtonPressed, sfx.PlayButtonSound);
        Button(background, "Main", "Cases", toolbar.OpenMain, ads.ToolbarButtonPressed, sfx.PlayButtonSound);
        Button(background, "Ranks", "Ranks", toolbar.OpenRanks, ads.ToolbarButtonPressed, sfx.PlayButtonSound);

        var alert = Screen<ZALVITIAAlertViewController>("Alert", false, false, true, false);
        alert.windowTitleLabel = Text(alert.transform, "Title", "");
        alert.textBody = Text(alert.transform, "Body", "");
        // The alert's button prefab is a live child under Buttons with no listener, and unlike the
        // other prefabs it is not passed to Asset.
        alert.masterButtonPrefab = Button(Child(alert.transform, "Buttons").transform, "Button", "OK");
        alert.closeBtn = Button(alert.transform, "Close", "Close", alert.CloseViewController);

        // The case opening screen is not stored in a field; it is registered by name with
        // Resources.
        Resources.Register("CaseOpeningViewController", CaseOpeningPrefab());

        // Inventory and DailyRewardManager are created after every screen exists; Inventory raises
        // EInventoryParseFinished from its Start.
        Object<Inventory>("InventoryLoader");
        Object<DailyRewardManager>("DailyRewardManager");
        Player.StartScene();
    }

    /// <summary>
    /// A null parent leaves the object at the root, which is how the prefabs are made. Passing
    /// false to SetParent keeps the local position instead of the world one.
    /// </summary>
    static GameObject Child(Transform parent, string name) {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static T Object<T>(string name) where T : Component {
        return new GameObject(name).AddComponent<T>();
    }

    /// <summary>
    /// The clip carries only its name.
    /// </summary>
    static AudioClip Clip(string name) {
        return new AudioClip { name = name };
    }

    static Text Text(Transform parent, string name, string text) {
        var label = Child(parent, name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Listeners are added in argument order. With no actions the button has no listener, as with
    /// prefabs and the alert's master button.
    /// </summary>
    static Button Button(Transform parent, string name, string label, params UnityAction[] onClick) {
        var button = Child(parent, name).AddComponent<Button>();
        Text(button.transform, "Label", label);
        foreach (var action in onClick) button.onClick.AddListener(action);
        return button;
    }

    static Toggle Toggle(Transform parent, string name, string label, UnityAction onChange) {
        var toggle = Child(parent, name).AddComponent<Toggle>();
        Text(toggle.transform, "Label", label);
        // onValueChanged fires on both switching on and switching off, and the bool is dropped, so
        // the handler runs on every change.
        toggle.onValueChanged.AddListener(on => onChange());
        return toggle;
    }

    static void Trigger(EventTrigger trigger, EventTriggerType type, UnityAction<BaseEventData> action) {
        var entry = new EventTrigger.Entry { eventID = type };
        entry.callback.AddListener(action);
        trigger.triggers.Add(entry);
    }

    /// <summary>
    /// A screen: its canvas hidden until presented, its flags, and a close button where the player closes it.
    /// The popups that block others animate; the tabs, the menu and the toolbar do not, since an opening
    /// animation kills every other tween, closing ones too.
    /// </summary>
    static T Screen<T>(string name, bool closeOthers, bool stayOpen, bool blocksOthers, bool closeButton) where T : FMGUIViewController<T>, new() {
        var screen = new GameObject(name).AddComponent<T>();
        // Only T is added here, so the Canvas must already be on the object after AddComponent;
        // the canvas stays disabled until the screen is presented.
        screen.GetComponent<Canvas>().enabled = false;
        screen.closeOtherActiveViewControllers = closeOthers;
        screen.stayOpen = stayOpen;
        screen.disableOtherUIElements = blocksOthers;
        // Callers can override this afterwards, as the Tradeup screen does.
        screen.AnimateViewController = blocksOthers;
        if (closeButton) Button(screen.transform, "Close", "Close", screen.CloseViewController);
        return screen;
    }

    /// <summary>
    /// Gives each unset inspector field of a UI or object type a child object of that type.
    /// </summary>
    static T Fill<T>(T component) where T : Component {
        // Reflection uses the runtime type, so public instance fields declared in subclasses are
        // included. Fields of other types, such as strings or lists, are left as they are.
        foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
            // The null test is on the boxed object, so any field already assigned is kept.
            if (field.GetValue(component) != null) continue;
            var type = field.FieldType;
            // Each created child is named after the field. A Button's label is also the field
            // name; for example, an Image field selectedImage becomes a child "selectedImage" with
            // an Image.
            if (type == typeof(Button)) field.SetValue(component, Button(component.transform, field.Name, field.Name));
            else if (type == typeof(GameObject)) field.SetValue(component, Child(component.transform, field.Name));
            else if (type == typeof(Transform) || type == typeof(RectTransform)) field.SetValue(component, Child(component.transform, field.Name).transform);
            else if (type == typeof(Text) || type == typeof(Image) || type == typeof(ScrollRect)) field.SetValue(component, Child(component.transform, field.Name).AddComponent(type));
        }
        return component;
    }

    /// <summary>
    /// Returns the same component it was given, so it can wrap Fill or construction inline.
    /// </summary>
    static T Asset<T>(T prefab) where T : Component {
        Player.MakeAsset(prefab.gameObject);
        return prefab;
    }

    static Perk PerkOf(PerksViewController screen, Perk.PerkType type, params float[] levelValues) {
        var perk = Child(screen.transform, type.ToString()).AddComponent<Perk>();
        perk.perkType = type;
        // Six values give maxLevel 5. levelCosts always has six entries, so levelValues should
        // also have six for costs and values to line up.
        perk.maxLevel = levelValues.Length - 1;
        perk.levelCosts = new[] { 0, 5, 10, 20, 40, 80 };
        perk.levelValues = levelValues;
        perk.currentLevelLabel = Text(perk.transform, "Level", "");
        perk.upgradeButton = Button(perk.transform, "Upgrade", "", perk.BuyUpgrade);
        // GetComponentInChildren finds the Label Text that Button created on the upgrade button.
        perk.upgradeButtonLabel = perk.upgradeButton.GetComponentInChildren<Text>();
        return perk;
    }

    static CaseShopButton CaseShopButtonPrefab(System.Func<CaseShopButton, UnityAction> buy) {
        var button = Child(null, "CaseButton").AddComponent<Button>();
        // Fill runs before the listener is added; the listener comes from the buy selector applied
        // to this prefab's own component.
        var caseButton = Fill(button.gameObject.AddComponent<CaseShopButton>());
        button.onClick.AddListener(buy(caseButton));
        return Asset(caseButton);
    }

    static ItemIcon ItemIconPrefab() {
        return Asset(Fill(Child(null, "ItemIcon").AddComponent<ItemIcon>()));
    }

    static SkinIcon SkinIconPrefab() {
        var button = Child(null, "SkinIcon").AddComponent<Button>();
        var icon = button.gameObject.AddComponent<SkinIcon>();
        button.onClick.AddListener(icon.PressSkinBtn);
        // Fill must come first, because selectedImage is null until Fill creates it; the whole
        // icon's click goes to PressSkinBtn.
        Fill(icon).selectedImage.enabled = false;
        Button(icon.transform, "Sell", "Sell", icon.SellSkin);
        return Asset(icon);
    }

    static CaseIcon CaseIconPrefab() {
        var icon = Child(null, "CaseIcon").AddComponent<CaseIcon>();
        // Open and Sell are plain children rather than fields, so the later Fill leaves them as
        // they are.
        Button(icon.transform, "Open", "Open", icon.OpenCase);
        Button(icon.transform, "Sell", "Sell", icon.SellCase);
        return Asset(Fill(icon));
    }

    /// <summary>
    /// The case opening prefab: a reel of five elements 210 apart, so that the jump of 1050 closes the loop,
    /// and the indicator over the middle one.
    /// </summary>
    static GameObject CaseOpeningPrefab() {
        var opening = Screen<CaseOpeningViewController>("CaseOpening", false, false, true, true);
        // RemoveInstanceAfterClose is set because this screen is registered in Resources rather
        // than built once with the rest.
        opening.RemoveInstanceAfterClose = true;
        opening.gameObject.AddComponent<AudioSource>();
        opening.openingSound = Clip("case opening");
        opening.collectionView = Child(opening.transform, "Collection").AddComponent<CaseCollectionView>();
        opening.collectionView.itemiconPrefab = ItemIconPrefab();
        opening.collectionView.contentContainer = Child(opening.collectionView.transform, "Content").transform;
        var reel = Child(opening.transform, "Reel").transform;
        opening.upperContentContainer = reel;
        // The elements sit at x = 0, 210, 420, 630 and 840, and 5 × 210 gives the jump of 1050.
        opening.poolElements = new ScrollViewPoolElement[5];
        for (int i = 0; i < 5; i++) {
            var element = Child(reel, "Item").AddComponent<ScrollViewPoolElement>();
            // ItemIndicator reads the prize from each element's ItemIcon component, so every
            // element needs one.
            Fill(element.gameObject.AddComponent<ItemIcon>());
            element.GetComponent<RectTransform>().anchoredPosition = new Vector2(210 * i, 0);
            opening.poolElements[i] = element;
        }
        // The indicator is a child of the reel, so ItemIndicator's search through its parent finds
        // all five elements. At x = 420 it sits over element index 2.
        opening.indicator = Child(reel, "Indicator").AddComponent<ItemIndicator>();
        opening.indicator.GetComponent<RectTransform>().anchoredPosition = new Vector2(420, 0);
        opening.indicator.gameObject.SetActive(false);
        Button(opening.transform, "Open", "Open", opening.OpenCaseBtnPressed);
        // Fill runs last so the hand-built collection view, reel and indicator are kept; the
        // returned GameObject is what gets registered.
        return Fill(opening).gameObject;
    }
}
