/*
 * Drives the main menu scene: it switches among five NGUI panels, centers a scrollable row of
 * numbered level buttons, and runs a shop of hats and skins. Level buttons carry their level
 * number as the GameObject name, and LoadLevel, Play and the scroll-visibility handler parse that
 * name. Starting a level only stores the number and shows the loading panel; Update then loads
 * that scene. Shop items are built per tab from the ShopItemData arrays, and centering an item
 * refreshes its labels and the buy or equip button. Sound state and money come from Params.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Menu : MonoBehaviourSingleton<Menu>
{
    /// <summary>
    /// Static reference to this instance, set in Awake.
    /// </summary>
    public static Menu get;
    public UIPanel PanelMain;
	public UIPanel PanelLevelSelection;
    public UIPanel PanelLoading;
    public UIPanel PanelShop;
    public UIPanel PanelNeedMore;

    public UIButton ButtonSoundControl;

    public UICenterOnChild CenterOnChild;
    public List<Transform> LevelButtons;
    public GameObject ButtonScrollLeft;
    public GameObject ButtonScrollRight;

    public UICenterOnChild ShopCenterOnChild;
    public List<GameObject> ShopList; 
    public GameObject ShopGrid;
    public GameObject ShopItemPrefab;

    public GameObject ShopButtonScrollLeft;
    public GameObject ShopButtonScrollRight;

    public UILabel ShopName;
    public UILabel ShopDesc;
    public GameObject ButtonBuy;
    public GameObject ButtonEquip; 

    public UILabel Money;

	/// <summary>
	/// The five panels, built in Awake; ActivatePanel shows one of them and hides the rest.
	/// </summary>
	private List<UIPanel> panels;
	/// <summary>
	/// Scene build index waiting to be loaded; 0 means none is pending, and OnEnable resets it.
	/// </summary>
	private int level;

	void Awake()
	{
        get = this;
		panels = new List<UIPanel>{PanelMain, PanelLevelSelection, PanelLoading, PanelShop, PanelNeedMore};
	}

	/// <summary>
	/// When UIElementsGame.LevelSelection has set Params.LevelSelection before loading this scene,
	/// the menu opens straight on level selection and clears the flag so later visits start on the
	/// main panel.
	/// </summary>
	void Start()
	{
	    CenterOnChild.onCenter += HandleScrollButtonsVisibility;
	    ShopCenterOnChild.onCenter += ShopHandleScrollButtonsVisibility;

        // select last level
        if (Params.LevelSelection)
        {
            ActivatePanel(PanelMain);
            // This second call hides the main panel again, leaving only level selection shown.
            ActivatePanel(PanelLevelSelection);
            Params.LevelSelection = false;
            StartCoroutine(SelectLastLevel());
        }
        else
        {
            ActivatePanel(PanelMain);
        }
	}

	/// <summary>
	/// Turns on the given panel and turns off every other one in panels; a panel not in the list
	/// leaves all of them hidden.
	/// </summary>
	void ActivatePanel(UIPanel panel)
	{
		for (int i = 0; i < panels.Count; i++)
		{
			NGUITools.SetActive(panels[i].gameObject, panels[i] == panel);
		}
	}

	public void ShowLevelSelection()
	{
		ActivatePanel(PanelLevelSelection); 

	    // select last level
        StartCoroutine(SelectLastLevel());
	}

    /// <summary>
    /// Waits one frame, then centers on the last entry of LevelButtons; it is started right after
    /// the selection panel is switched on.
    /// </summary>
    IEnumerator SelectLastLevel()
    {
        yield return null;
        CenterOnChild.CenterOn(LevelButtons[LevelButtons.Count - 1]);
    }
 
	public void ShowMainMenu()
	{
		ActivatePanel(PanelMain);
	}

	/// <summary>
	/// Button callback: the pressed button's name must be an integer string, e.g. "7" stores build
	/// index 7; any other name makes Convert.ToInt32 throw.
	/// </summary>
	public void LoadLevel()
	{
	    UIButton current = UIButton.current;
		level = Convert.ToInt32(current.name);
		ActivatePanel(PanelLoading);
	}

    public void SelectionScrollLeft()
    { 
        Scroll(false);
    }

    public void SelectionScrollRight()
    {
        Scroll(true);
    }

    /// <summary>
    /// Moves the centered level one step and clamps it, e.g. at index 0 going left gives -1,
    /// clamped back to 0; an uncentered object (IndexOf returns -1) going right lands on 0.
    /// </summary>
    void Scroll(bool right)
    {
        int currentLevelButtonIndex = LevelButtons.IndexOf(CenterOnChild.centeredObject.transform);
        currentLevelButtonIndex = currentLevelButtonIndex + (right ? 1 : -1);
        currentLevelButtonIndex = Mathf.Clamp(currentLevelButtonIndex, 0, LevelButtons.Count - 1);
       
        CenterOnChild.CenterOn(LevelButtons[currentLevelButtonIndex]);
       
        HandleScrollButtonsVisibility(currentLevelButtonIndex);
    }

    /// <summary>
    /// The left arrow is hidden on the first button and the right arrow on the last.
    /// </summary>
    void HandleScrollButtonsVisibility(int currentIndex)
    {
        ButtonScrollLeft.SetActive(currentIndex > 0);
        ButtonScrollRight.SetActive(currentIndex < LevelButtons.Count - 1);
    }

    /// <summary>
    /// onCenter handler; it assumes a button named "N" sits at index N-1 in LevelButtons, e.g. "3"
    /// maps to index 2.
    /// </summary>
    void HandleScrollButtonsVisibility(GameObject centeredObject)
    {
        int currentIndex =  Convert.ToInt32(centeredObject.name) - 1;
     
        HandleScrollButtonsVisibility(currentIndex);
    }

    public void ShowAchievements()
    {
        Social.ShowAchievementsUI();
    }

    /// <summary>
    /// Starts whichever level is centered, using its name as the level number; it does nothing if
    /// nothing is centered.
    /// </summary>
    public void Play()
    {
        if (CenterOnChild.centeredObject != null)
        { 
            level = Convert.ToInt32(CenterOnChild.centeredObject.name);
            ActivatePanel(PanelLoading);
        }
    }

    public void OnSoundButtonPress()
    {
        Params.SoundEnabled = !Params.SoundEnabled;
    }

    public void SoundButtonStateChanger(bool state)
    {
        Helpers.ChangeSoundButtonState(ButtonSoundControl, state);
    }

    /// <summary>
    /// Loads the stored level on a later frame than the request, after the loading panel has been
    /// switched on.
    /// </summary>
    void Update()
    {
        if (level > 0)
        {
            Application.LoadLevel(level);
        }
    }

    /// <summary>
    /// Reassigning SoundEnabled runs its setter with the current value; the sound button is then
    /// subscribed to later changes, and the money label and button state are refreshed.
    /// </summary>
    void OnEnable()
    {
        Params.SoundEnabled = Params.SoundEnabled;
        Params.OnSoundValueChanged += SoundButtonStateChanger;
        level = 0;
        Money.text = Params.Money.ToString();
        Helpers.ChangeSoundButtonState(ButtonSoundControl, Params.SoundEnabled);
    }

    void OnDisable()
    {
        Params.OnSoundValueChanged -= SoundButtonStateChanger;
    }

    public void ShowShop()
    {
        ActivatePanel(PanelShop);
    }
   
    /// <summary>
    /// Every item costs 13, and the purchase is stored through ShopItem.IsPurshased. With less
    /// money, the need-more panel replaces the shop.
    /// </summary>
    public void Buy()
    {
        if (Params.Money >= 13)
        { 
            Params.Money -= 13;
            Money.text = Params.Money.ToString();
            ShopCenterOnChild.centeredObject.GetComponent<ShopItem>().IsPurshased = true;
            ButtonBuy.SetActive(false);
            ButtonEquip.SetActive(true);
        }
        else
        {
            ActivatePanel(PanelNeedMore);
        }
    }

    /// <summary>
    /// Records the centered item's icon as the equipped hat or skin, depending on IsHats.
    /// </summary>
    public void Equip()
    {
        ShopItemData data = ShopCenterOnChild.centeredObject.GetComponent<ShopItem>().Data;

        if (data.IsHats)
        {
            ShopItemData.HatsEquiped = data.Icon;
        }
        else
        {
            ShopItemData.SkinEquiped = data.Icon;
        }
    }

    /// <summary>
    /// UIToggle notifies both the tab turning on and the one turning off; only the one turning on
    /// rebuilds the list. A toggle named "hats" shows hats, and any other name shows skins.
    /// </summary>
    public void OnSwitchShopTab(UIToggle sender)
    {
        if (!sender.value)
            return;

        if (sender.name == "hats")
        {
            SetShopList(ShopItemData.Hats);
        }
        else
        {
            SetShopList(ShopItemData.Skins);
        }
    }

    /// <summary>
    /// Rebuilds the grid: it removes old children, instantiates one prefab per item named after the
    /// item, sets its data and sprite, then centers on the first and repositions. An empty array
    /// makes ShopList[0] throw.
    /// </summary>
    void SetShopList(ShopItemData[] items)
    {
        ATools.RemoveAllChildren(ShopGrid.transform);
        ShopList.Clear();

        foreach (ShopItemData typeofitem in items)
        {
            GameObject go = NGUITools.AddChild(ShopGrid.gameObject, ShopItemPrefab);
            go.name = typeofitem.Name;
            go.GetComponent<ShopItem>().Data = typeofitem;
            go.GetComponent<UISprite>().spriteName = typeofitem.Icon;
            ShopList.Add(go);
        }

        ShopCenterOnChild.CenterOn(ShopList[0].transform);

        ShopGrid.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Steps to the next item; the clamp stops it at the last one.
    /// </summary>
    public void OnNextItem()
    {
        int currentItemIndex = ShopList.IndexOf(ShopCenterOnChild.centeredObject);
        currentItemIndex = currentItemIndex + 1;
        currentItemIndex = Mathf.Clamp(currentItemIndex, 0, ShopList.Count - 1);

        ShopCenterOnChild.CenterOn(ShopList[currentItemIndex].transform);
    }

    public void OnPrevItem()
    {
        int currentItemIndex = ShopList.IndexOf(ShopCenterOnChild.centeredObject);
        currentItemIndex = currentItemIndex - 1;
        currentItemIndex = Mathf.Clamp(currentItemIndex, 0, ShopList.Count - 1);

        ShopCenterOnChild.CenterOn(ShopList[currentItemIndex].transform);
    }

    /// <summary>
    /// onCenter handler for the shop: it refreshes the arrows, the name and description (restarting
    /// the typewriter effect), and shows Buy for unowned items and Equip for owned ones.
    /// </summary>
    void ShopHandleScrollButtonsVisibility(GameObject centeredobject)
    {
        int currentIndex = ShopList.IndexOf(centeredobject);

        ShopButtonScrollLeft.SetActive(currentIndex < ShopList.Count - 1);
        ShopButtonScrollRight.SetActive(currentIndex > 0);


        ShopItem item = centeredobject.GetComponent<ShopItem>();


        ShopName.text = item.Data.Name;
        ShopDesc.text = item.Data.Description;
        ShopDesc.GetComponent<TypewriterEffect>().ResetToBeginning();
        
        ButtonBuy.SetActive(!item.IsPurshased);
        ButtonEquip.SetActive(item.IsPurshased);
    }

}
