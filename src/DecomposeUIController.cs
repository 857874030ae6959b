/*
 * Runs the decompose screen: a Decompose page holding six item slots and a Reborn page holding
 * one, chosen by SwitchMode. Most button clicks are forwarded as events for outside code to act
 * on. The info button, the help panel's close button and the tab highlighting are handled here.
 * Outside code fills the slots through the Set*List methods, plays or resets a shared tween
 * effect, and calls ClearContext to empty the slots and drop its subscriptions.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.CommonUtility;
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;

public class DecomposeUIController : UIControllerBase
{
	[AutoBindAttribute]
	public UIButton MainUIButton;

	[AutoBindAttribute]
	public UIButton InfoButton;

	// Tabs
	[AutoBindAttribute]
	public UIButton DecomposeTab;

	[AutoBindAttribute]
	public UIButton RebornTab;

	[AutoBindAttribute]
	public UIButton ShopTab;

	// Effect on Tab switching
	[UnbindDependenceAttribute]
	[AutoBindAttribute("Assets/ArtistAssets/Effects/UI/5220_decompress.prefab", BindRange.InProject)]
	public GameObject EffectPrefab;
	[AutoBindAttribute]
	public GameObject EffectRoot;
	/// <summary>
	/// Created on first use by either tween method and reused afterwards.
	/// </summary>
	private GameObject EffectGameObjectCache;

	// Decompose UI
	[AutoBindAttribute]
	public GameObject DecomposeRoot;

	[AutoBindAttribute]
	public UIButton AddCardButton;

    [AutoBindAttribute]
    public UIButton AddEquipButton;

    [AutoBindAttribute]
    public UIButton AddKongfuButton;

	[AutoBindAttribute]
	public UIButton DecomposeConfirmButton;


	[AutoBindAttribute]
	public DecomposeItemUIController ItemSelect1;

	[AutoBindAttribute]
	public DecomposeItemUIController ItemSelect2;

	[AutoBindAttribute]
	public DecomposeItemUIController ItemSelect3;

	[AutoBindAttribute]
	public DecomposeItemUIController ItemSelect4;

	[AutoBindAttribute]
	public DecomposeItemUIController ItemSelect5;

	[AutoBindAttribute]
	public DecomposeItemUIController ItemSelect6;

	/// <summary>
	/// Backing list for DecomposeItemList, filled lazily from the six ItemSelect fields.
	/// </summary>
	private List<DecomposeItemUIController> _decomposeItemList = new List<DecomposeItemUIController>();

	// Reborn
	[AutoBindAttribute]
	public GameObject RebornRoot;

	[AutoBindAttribute]
	public DecomposeItemUIController RebornItemSelect;

	[AutoBindAttribute]
	public UIButton RebornlConfirmButton;

	[AutoBindAttribute]
	public DecomposeRebornInfoUIController DecomposeRebornInfoRoot;

	[AutoBindAttribute("BodyRoot/ButtonRoot/ShopTab/NewEventTag")]
	public GameObject shopTabNewEventTag;

	/// <summary>
	/// Null until the first SwitchMode call, so that first call always goes through; only
	/// "Decompose" and "Reborn" are accepted.
	/// </summary>
	[HideInInspector]
	public string Mode;

	[HideInInspector]
	public event Action EventOnMainUIButtonClick;

    [HideInInspector]
    public event Action EventOnDecomposeTabClick;

    [HideInInspector]
    public event Action EventOnRebornTabClick;

    [HideInInspector]
    public event Action EventOnShopTabClick;

    [HideInInspector]
    public event Action EventOnAddCardButtonClick;

    [HideInInspector]
    public event Action EventOnAddEquipButtonClick;

    [HideInInspector]
    public event Action EventOnAddKongfuButtonClick;

    [HideInInspector]
    public event Action EventOnDecomposeConfirmButtonClick;

    [HideInInspector]
    public event Action EventOnRebornlConfirmButtonClick;

	/// <summary>
	/// Reading DecomposeItemList here builds the six-slot list, and each slot learns its position,
	/// 0 to 5.
	/// </summary>
	void Awake()
	{
		// Bind data to the view
		for (int i = 0; i < DecomposeItemList.Count; ++i)
		{
			DecomposeItemList[i].SetIndex(i);
		}

		// Register buttons to methods
		UIEventListener.Get(MainUIButton.gameObject).onClick += OnMainUIButtonClick;
		UIEventListener.Get(InfoButton.gameObject).onClick += OnInfoButtonClick;
        UIEventListener.Get(DecomposeTab.gameObject).onClick += OnDecomposeTabClick;
        UIEventListener.Get(RebornTab.gameObject).onClick += OnRebornTabClick;
        UIEventListener.Get(ShopTab.gameObject).onClick += this.OnShopTabClick;
        UIEventListener.Get(AddCardButton.gameObject).onClick += this.OnAddCardButtonClick;
        UIEventListener.Get(AddEquipButton.gameObject).onClick += this.OnAddEquipButtonClick;
        UIEventListener.Get(AddKongfuButton.gameObject).onClick += this.OnAddKongfuButtonClick;
        UIEventListener.Get(DecomposeConfirmButton.gameObject).onClick += this.OnDecomposeConfirmButtonClick;
        UIEventListener.Get(RebornlConfirmButton.gameObject).onClick += this.OnRebornlConfirmButtonClick;
        // The help panel's close button is handled here rather than forwarded as an event.
        UIEventListener.Get(DecomposeRebornInfoRoot.CloseButton.gameObject).onClick += OnInfoCloseButtonClick;
	}

	public void SwitchMode(string mode)
	{
		// Repeating the current mode does nothing, so tab sprites and page visibility change only
		// on a real switch.
		if (Mode == mode)
		{
			return;
		}

		Mode = mode;

		// Mode is stored and both pages are hidden before the switch, so an unknown value throws
		// with both pages left hidden.
		DecomposeRoot.SetActive(false);
		RebornRoot.SetActive(false);

		switch (Mode)
		{
			case "Decompose":
				DecomposeRoot.SetActive(true);
				// The chosen tab gets the first sprite name and the other two get the second. The
				// chosen tab is brought forward within this screen so it draws over its
				// neighbours. The shop tab is never the chosen one here.
				DecomposeTab.normalSprite = "Button_B_001";
				RebornTab.normalSprite = "Button_B_002";
				ShopTab.normalSprite = "Button_B_002";
				NGUITools.BringForwardInRoot(DecomposeTab.gameObject, this.gameObject);
				break;

			case "Reborn":
				RebornRoot.SetActive(true);
				DecomposeTab.normalSprite = "Button_B_002";
				RebornTab.normalSprite = "Button_B_001";
				ShopTab.normalSprite = "Button_B_002";
				NGUITools.BringForwardInRoot(RebornTab.gameObject, this.gameObject);
				break;

			default:
				throw new Exception("Unknown Mode");
		}
	}

	/// <summary>
	/// Creates the effect child under EffectRoot on first use, tilted -90 degrees on x, then
	/// resumes the PlayTweenEffect on both it and the Decompose page. ResetTweenEffect creates it
	/// the same way and resets both instead.
	/// </summary>
	public void playTweenEffect()	
	{
		if (EffectGameObjectCache == null)
		{
			EffectGameObjectCache = NGUITools.AddChild(EffectRoot, EffectPrefab);
			EffectGameObjectCache.transform.localEulerAngles = new Vector3(-90, 0, 0);
		}
		EffectGameObjectCache.GetComponent<PlayTweenEffect>().Resume();
		this.DecomposeRoot.GetComponent<PlayTweenEffect>().Resume();
	}

	public void ResetTweenEffect()
	{
		if (EffectGameObjectCache == null)
		{
			EffectGameObjectCache = NGUITools.AddChild(EffectRoot, EffectPrefab);
			EffectGameObjectCache.transform.localEulerAngles = new Vector3(-90, 0, 0);
		}
		EffectGameObjectCache.GetComponent<PlayTweenEffect>().Reset();
		this.DecomposeRoot.GetComponent<PlayTweenEffect>().Reset();
	}

    /// <summary>
    /// Always writes all six slots: entries past the sixth are ignored and slots without an entry
    /// are cleared. With 4 cards, slots 0 to 3 show cards and slots 4 and 5 are emptied. The
    /// equipment and kongfu versions behave the same way.
    /// </summary>
    public void SetDecomposeCardList(List<ClientCardInfo> cardList, Dictionary<string, SpriteInfo> spriteDict)
	{
		for (int i = 0; i < 6; ++i)
		{
			if (i < cardList.Count)
			{
				DecomposeItemList[i].SetCardItem(cardList[i], spriteDict);
			}
			else
			{
                DecomposeItemList[i].SetCardItem(null, spriteDict);
			}
		}
	}

    public void SetDecomposeEquipList(List<ClientEquipInfo> equipList, Dictionary<string, SpriteInfo> spriteDict)
    {
        for (int i = 0; i < 6; ++i)
        {
            if (i < equipList.Count)
            {
                DecomposeItemList[i].SetEquipItem(equipList[i], spriteDict);
            }
            else
            {
                DecomposeItemList[i].SetEquipItem(null, spriteDict);
            }
        }
    }

    public void SetDecomposeKongfuList(List<ClientKongfuInfo> kongfuList, Dictionary<string, SpriteInfo> spriteDict)
    {
        for (int i = 0; i < 6; ++i)
        {
            if (i < kongfuList.Count)
            {
                DecomposeItemList[i].SetKongfuItem(kongfuList[i], spriteDict);
            }
            else
            {
                DecomposeItemList[i].SetKongfuItem(null, spriteDict);
            }
        }
    }

    public void SetRebornCard(ClientCardInfo card, Dictionary<string, SpriteInfo> spriteDict)
	{
        // Uses the same slot controller as the grid, so passing null clears the reborn slot.
        RebornItemSelect.SetCardItem(card, spriteDict);
	}

	/// <summary>
	/// Built on first read from ItemSelect1 to ItemSelect6 in that order, so indices 0 to 5 match
	/// those fields.
	/// </summary>
	[HideInInspector]
	public List<DecomposeItemUIController> DecomposeItemList {
		get {
			if (_decomposeItemList.Count == 0)
			{
				_decomposeItemList.Add(ItemSelect1);
				_decomposeItemList.Add(ItemSelect2);
				_decomposeItemList.Add(ItemSelect3);
				_decomposeItemList.Add(ItemSelect4);
				_decomposeItemList.Add(ItemSelect5);
				_decomposeItemList.Add(ItemSelect6);
			}

			return _decomposeItemList;
		}
	}

	/// <summary>
	/// Called with no argument, it hides the tag; when shown, the tag's scale tween restarts from
	/// the beginning.
	/// </summary>
	public void ShowNewEventTag(bool show = false)
	{
		NGUITools.SetActive(this.shopTabNewEventTag, show);
		if (show) 
		{
			var tween = shopTabNewEventTag.GetComponent<TweenScale>();
			tween.ResetToBeginning();
			tween.enabled = true;
		}
	}

    private void OnMainUIButtonClick(GameObject go)
    {
        if (EventOnMainUIButtonClick != null)
        {
            EventOnMainUIButtonClick();
        }
    }

    /// <summary>
    /// Opens the help panel on the page matching the current mode; before any SwitchMode call, it
    /// only plays the sound.
    /// </summary>
    private void OnInfoButtonClick(GameObject go)
    {
        PMCommonUtility.PlaySoundWithID("CommonButton");

		switch (Mode)
		{
		case "Decompose":
			DecomposeRebornInfoRoot.gameObject.SetActive(true);
			DecomposeRebornInfoRoot.ShowDecomposeInfo();
			break;
			
		case "Reborn":
			DecomposeRebornInfoRoot.gameObject.SetActive(true);
			DecomposeRebornInfoRoot.ShowRebornInfo();
			break;
			
		default:
			break;
		}
    }

	private void OnInfoCloseButtonClick(GameObject go)
	{
		PMCommonUtility.PlaySoundWithID("CancelButton");

		this.DecomposeRebornInfoRoot.gameObject.SetActive(false);
	}

    /// <summary>
    /// The tab click only raises the event; the page changes only if a subscriber calls SwitchMode.
    /// </summary>
    private void OnDecomposeTabClick(GameObject go)
    {
        if (EventOnDecomposeTabClick != null)
        {
            EventOnDecomposeTabClick();
        }
    }

    private void OnRebornTabClick(GameObject go)
    {
        if (EventOnRebornTabClick != null)
        {
            EventOnRebornTabClick();
        }
    }

    private void OnShopTabClick(GameObject go)
    {
        if (EventOnShopTabClick != null)
        {
            EventOnShopTabClick();
        }
    }

    private void OnAddCardButtonClick(GameObject go)
    {
        if (EventOnAddCardButtonClick != null)
        {
            EventOnAddCardButtonClick();
        }
    }

    private void OnAddEquipButtonClick(GameObject go)
    {
        if (EventOnAddEquipButtonClick != null)
        {
            EventOnAddEquipButtonClick();
        }
    }

    private void OnAddKongfuButtonClick(GameObject go)
    {
        if (EventOnAddKongfuButtonClick != null)
        {
            EventOnAddKongfuButtonClick();
        }
    }

    private void OnDecomposeConfirmButtonClick(GameObject go)
    {
        if (EventOnDecomposeConfirmButtonClick != null)
        {
            EventOnDecomposeConfirmButtonClick();
        }
    }

    private void OnRebornlConfirmButtonClick(GameObject go)
    {
        if (EventOnRebornlConfirmButtonClick != null)
        {
            EventOnRebornlConfirmButtonClick();
        }
    }

    /// <summary>
    /// Empties every grid slot and the reborn slot and drops all outside subscribers. Mode is left
    /// unchanged, so switching back to the same mode later returns early, and the button hooks from
    /// Awake stay.
    /// </summary>
    public override void ClearContext()
    {
        foreach (var item in DecomposeItemList)
        {
            item.ClearContext();
        }

        RebornItemSelect.ClearContext();

        EventOnMainUIButtonClick = null;
        EventOnDecomposeTabClick = null;
        EventOnRebornTabClick = null;
        EventOnShopTabClick = null;
        EventOnAddCardButtonClick = null;
        EventOnAddEquipButtonClick = null;
        EventOnAddKongfuButtonClick = null;
        EventOnDecomposeConfirmButtonClick = null;
        EventOnRebornlConfirmButtonClick = null;
    }
}
