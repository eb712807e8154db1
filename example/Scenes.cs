// The scenes as the Unity project would hold them: the objects, components, inspector values and
// button wiring that the game's scripts read, with blank art. Build index 0 is "Menu", 1 to 30 are
// the levels "1" to "30"; the levels share one layout and differ in goals and spawn mode.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Count of level scenes, used both by Register and by the menu's AutofillSelection.
    /// </summary>
    public const int Levels = 30;

    /// <summary>
    /// UI units per world unit, as NGUI's root scales its widgets.
    /// </summary>
    const float UIScale = 1f / 300;

    public static void Register()
    {
        Runner.RegisterScene(0, "Menu", BuildMenu);
        for (int level = 1; level <= Levels; level++)
        {
            // The loop variable is copied on each pass because a for loop shares one variable
            // across iterations. Without the copy, every lambda would read its final value, 31,
            // and every scene would build level 31.
            int number = level;
            Runner.RegisterScene(level, level.ToString(), () => BuildLevel(number));
        }
    }

    #region Helpers

    /// <summary>
    /// Creates a named object at a local position, optionally under a parent. With no parent, the
    /// position is in world space and the layer stays the default.
    /// </summary>
    public static GameObject Make(string name, Transform parent = null, Vector3 position = default(Vector3))
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // Setting the parent keeps the world scale, so a child under the UI root scaled by
            // 1/300 would get a scale of 300. Resetting to one makes it follow the parent's scale
            // instead.
            go.transform.parent = parent;
            go.transform.localScale = Vector3.one;
            // The child inherits the parent's layer, which is why root objects get their layer
            // before any children are made.
            go.layer = parent.gameObject.layer;
        }
        // Set after parenting so that the position is relative to the parent.
        go.transform.localPosition = position;
        return go;
    }

    static UIPanel Panel(string name, Transform parent)
    {
        return Make(name, parent).AddComponent<UIPanel>();
    }

    /// <summary>
    /// The callback is optional. When one is given it is added to onClick; when it is null, this
    /// method adds no handler.
    /// </summary>
    static UIButton Button(string name, Transform parent, EventDelegate.Callback onClick = null)
    {
        UIButton button = Make(name, parent).AddComponent<UIButton>();
        if (onClick != null)
        {
            button.onClick.Add(new EventDelegate(onClick));
        }
        return button;
    }

    static UILabel Label(string name, Transform parent, string text = "")
    {
        UILabel label = Make(name, parent).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Shared by the menu and level builders: Prefab, EnemyPrefab and the level's effect list add
    /// to it, and MarkPrefabs empties it. Because it is static, anything left over after a build
    /// would be handed over again by the next build's MarkPrefabs.
    /// </summary>
    static readonly List<GameObject> prefabs = new List<GameObject>();

    /// <summary>
    /// A prefab asset: built like a scene object, then taken out of the scene by MarkPrefabs at
    /// the end of the scene's build.
    /// </summary>
    static T Prefab<T>(string name) where T : Component
    {
        // Uses new GameObject rather than Make, so the prefab has no parent and sits at the
        // origin.
        GameObject go = new GameObject(name);
        prefabs.Add(go);
        return go.AddComponent<T>();
    }

    static void MarkPrefabs()
    {
        // Each collected object is passed to the runner in the order it was added, and then the
        // list is cleared for the next scene.
        foreach (GameObject prefab in prefabs)
        {
            Runner.Prefab(prefab);
        }
        prefabs.Clear();
    }

    /// <summary>
    /// Returns the collider so callers can move its centre, as the ground-standing triggers and
    /// boxes do.
    /// </summary>
    static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    #endregion

    #region Menu

    static void BuildMenu()
    {
        Transform root = Make("UIRoot").transform;
        // The layer is set first, so every child that Make creates under the root copies the UI
        // layer.
        root.gameObject.layer = LayerMask.NameToLayer("UI");
        root.localScale = Vector3.one * UIScale;

        Menu menu = Make("Menu", root).AddComponent<Menu>();
        menu.PanelMain = Panel("PanelMain", root);
        menu.PanelLevelSelection = Panel("PanelLevelSelection", root);
        menu.PanelLoading = Panel("PanelLoading", root);
        menu.PanelShop = Panel("PanelShop", root);
        menu.PanelNeedMore = Panel("PanelNeedMore", root);

        Transform main = menu.PanelMain.transform;
        // These buttons call Menu methods directly through onClick; the ones the menu needs to
        // reach later are also stored on it.
        Button("ButtonLevels", main, menu.ShowLevelSelection);
        Button("ButtonShop", main, menu.ShowShop);
        Button("ButtonAchievements", main, menu.ShowAchievements);
        menu.ButtonSoundControl = Button("ButtonSound", main, menu.OnSoundButtonPress);
        menu.Money = Label("Coins", main);

        Transform selection = menu.PanelLevelSelection.transform;
        GameObject levelGrid = Make("LevelGrid", selection);
        menu.CenterOnChild = levelGrid.AddComponent<UICenterOnChild>();
        UIGrid grid = levelGrid.AddComponent<UIGrid>();
        grid.cellWidth = 200;
        AutofillSelection autofill = levelGrid.AddComponent<AutofillSelection>();
        autofill.Levels = Levels;
        autofill.Grid = grid;
        autofill.Prefab = Prefab<UIButton>("LevelButton").gameObject;
        // The Label is a child of the LevelButton prefab object, so it goes with the prefab rather
        // than staying in the scene.
        Label("Label", autofill.Prefab.transform);
        menu.ButtonScrollLeft = Button("ButtonScrollLeft", selection, menu.SelectionScrollLeft).gameObject;
        menu.ButtonScrollRight = Button("ButtonScrollRight", selection, menu.SelectionScrollRight).gameObject;
        Button("ButtonPlay", selection, menu.Play);
        Button("ButtonBackLevels", selection, menu.ShowMainMenu);

        Transform shop = menu.PanelShop.transform;
        menu.ShopGrid = Make("ShopGrid", shop);
        menu.ShopCenterOnChild = menu.ShopGrid.AddComponent<UICenterOnChild>();
        menu.ShopGrid.AddComponent<UIGrid>().cellWidth = 300;
        menu.ShopItemPrefab = Prefab<ShopItem>("ShopItem").gameObject;
        menu.ShopItemPrefab.AddComponent<UISprite>();
        menu.ShopButtonScrollLeft = Button("ShopScrollLeft", shop, menu.OnNextItem).gameObject;
        menu.ShopButtonScrollRight = Button("ShopScrollRight", shop, menu.OnPrevItem).gameObject;
        menu.ShopName = Label("ShopName", shop);
        menu.ShopDesc = Label("ShopDesc", shop);
        menu.ShopDesc.gameObject.AddComponent<TypewriterEffect>();
        menu.ButtonBuy = Button("ButtonBuy", shop, menu.Buy).gameObject;
        menu.ButtonEquip = Button("ButtonEquip", shop, menu.Equip).gameObject;
        Button("ButtonBackShop", shop, menu.ShowMainMenu);
        // The two tabs share toggle group 1, so only one is on at a time, and hats starts active.
        // Each change calls OnSwitchShopTab with UIToggle.current, which NGUI sets to the toggle
        // raising the event.
        foreach (string tab in new[] { "hats", "skins" })
        {
            UIToggle toggle = Make(tab, shop).AddComponent<UIToggle>();
            toggle.group = 1;
            toggle.startsActive = tab == "hats";
            toggle.onChange.Add(new EventDelegate(() => menu.OnSwitchShopTab(UIToggle.current)));
        }

        Button("ButtonNeedMoreBack", menu.PanelNeedMore.transform, menu.ShowShop);
        Label("LoadingLabel", menu.PanelLoading.transform, "Loading...");

        BuildBackground(root);
        BuildWindows(root);

        Make("Music").AddComponent<DontDestroy>().gameObject.AddComponent<AudioSource>();
        // MarkPrefabs comes last here as well, taking the LevelButton and ShopItem prefabs out of
        // the scene.
        MarkPrefabs();
    }

    static void BuildBackground(Transform root)
    {
        BackgroundAnimator background = Make("Background", root).AddComponent<BackgroundAnimator>();
        background.LeftAnchor = Make("LeftAnchor", root, new Vector3(-640, 0, 0)).transform;
        // Three textures are made, but only the first two are put on the two backgrounds at the
        // start.
        background.Textures = new Texture[3];
        for (int i = 0; i < background.Textures.Length; i++)
        {
            background.Textures[i] = new Texture { name = "Background" + (i + 1) };
        }
        background.FirstBackground = Make("Background1", background.transform).AddComponent<UITexture>();
        background.SecondBackground = Make("Background2", background.transform).AddComponent<UITexture>();
        background.FirstBackground.mainTexture = background.Textures[0];
        background.SecondBackground.mainTexture = background.Textures[1];

        background.FirstPositionTween = background.FirstBackground.gameObject.AddComponent<TweenPosition>();
        background.SecondPositionTween = background.SecondBackground.gameObject.AddComponent<TweenPosition>();
        background.FirstAlphaTween = background.FirstBackground.gameObject.AddComponent<TweenAlpha>();
        background.SecondAlphaTween = background.SecondBackground.gameObject.AddComponent<TweenAlpha>();
        // The alpha tweens cross-fade: the first background fades from 1 to 0 while the second
        // fades from 0 to 1.
        background.FirstAlphaTween.from = 1;
        background.FirstAlphaTween.to = 0;
        background.SecondAlphaTween.from = 0;
        background.SecondAlphaTween.to = 1;
        // Both position tweens last 4, start disabled and call OnMoveEnd when they finish.
        foreach (UITweener tween in new UITweener[] { background.FirstPositionTween, background.SecondPositionTween })
        {
            tween.duration = 4;
            tween.enabled = false;
            tween.onFinished.Add(new EventDelegate(background.OnMoveEnd));
        }
        foreach (UITweener tween in new UITweener[] { background.FirstAlphaTween, background.SecondAlphaTween })
        {
            tween.duration = 1;
            tween.enabled = false;
        }
        // Only the second alpha tween reports its end, so OnAlphaEnd fires once per cross-fade
        // rather than twice.
        background.SecondAlphaTween.onFinished.Add(new EventDelegate(background.OnAlphaEnd));
    }

    static void BuildWindows(Transform root)
    {
        WindowsController windows = Make("Windows", root).AddComponent<WindowsController>();
        // The fade object is a sibling of the windows under the root, with its own panel.
        windows.Fade = Make("Fade", root);
        windows.Fade.AddComponent<UIPanel>();
        WindowBase mainMenu = Make("WindowMainMenu", windows.transform).AddComponent<WindowBase>();
        mainMenu.Type = EWindowType.MAIN_MENU;
        // MAIN_MENU is the only initial window.
        windows.InitWindows = new[] { mainMenu };
        LocationLine location = Make("Location1", mainMenu.transform).AddComponent<LocationLine>();
        location.LocationName = "1";
        // Location1, with the location name 1, is a button whose click calls StartMission on its
        // LocationLine.
        location.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(location.StartMission));
    }

    #endregion
}
