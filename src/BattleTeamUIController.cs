/*
 * Drives a team screen for one card: it fills labels, sprites, equipment and gongfu slots, link
 * labels and a row of seven card icons from values the caller passes in, and turns every click
 * into one of its own events. Awake attaches NGUI click listeners to its buttons and subscribes to
 * the click events of the three equipment and three gongfu slot controllers. Each slot event
 * carries the slot controller, so a single outside handler can tell the slots apart. ClearContext
 * drops all outside subscribers. The property-change effects are created from two prefabs on first
 * use and then reused.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Object = UnityEngine.Object;

public class BattleTeamUIController : UIControllerBase
{
    /// <summary>
    /// Built on first read from CardItem0 to CardItem6 in that order, and each icon is given its
    /// position 0 to 6 through SetIndex. Later reads return the same list, so the indices are
    /// assigned only once. Any read, including those in ClearContext and SetCardIcon, can trigger
    /// this fill.
    /// </summary>
    [UnityEngine.HideInInspector]
    public List<BattleTeamUICardIconController> CardItemList
    {
        get
        {
            if (this._cardItemList.Count == 0)
            {
                this._cardItemList.Add(this.CardItem0);
                this._cardItemList.Add(this.CardItem1);
                this._cardItemList.Add(this.CardItem2);
                this._cardItemList.Add(this.CardItem3);
                this._cardItemList.Add(this.CardItem4);
                this._cardItemList.Add(this.CardItem5);
                this._cardItemList.Add(this.CardItem6);

                this.CardItem0.SetIndex(0);
                this.CardItem1.SetIndex(1);
                this.CardItem2.SetIndex(2);
                this.CardItem3.SetIndex(3);
                this.CardItem4.SetIndex(4);
                this.CardItem5.SetIndex(5);
                this.CardItem6.SetIndex(6);
            }
            return this._cardItemList;
        }
    }

    /// <summary>
    /// Stays empty until the CardItemList getter first runs; the getter treats Count == 0 as the
    /// not-yet-filled marker.
    /// </summary>
    private List<BattleTeamUICardIconController> _cardItemList = new List<BattleTeamUICardIconController>();

    [UnityEngine.HideInInspector]
    public event System.Action EventOnCardPictureClick;

    [UnityEngine.HideInInspector]
    public event System.Action EventOnMainUIButtonClick;

    [UnityEngine.HideInInspector]
    public event System.Action EventOnEquipNowButtonClick;

    [UnityEngine.HideInInspector]
    public event System.Action EventOnEnhanceButtonClick;

    [UnityEngine.HideInInspector]
    public event System.Action EventOnCardReplaceButtonClick;

    [UnityEngine.HideInInspector]
    public event System.Action EventOnFormationButtonClick;

    [UnityEngine.HideInInspector]
    public event System.Action EventOnReturnButtonClick;

    /// <summary>
    /// Raised with whichever of the three equipment slots was clicked, because all three slots
    /// forward into the same handler.
    /// </summary>
    [UnityEngine.HideInInspector]
    public event System.Action<BattleTeamUIEquipController> EventOnEquipmentSpriteClick;

    [UnityEngine.HideInInspector]
    public event System.Action<BattleTeamUIEquipController> EventOnEquipBackGroundClick;

    /// <summary>
    /// Raised with whichever of the three gongfu slots was clicked, for the same reason as the
    /// equipment events.
    /// </summary>
    [UnityEngine.HideInInspector]
    public event System.Action<BattleTeamUIGongfuController> EventOnGonfuSpriteClick;

    [UnityEngine.HideInInspector]
    public event System.Action<BattleTeamUIGongfuController> EventOnGongfuBackGroundClick;

    [AutoBind]
    public GameObject PropertyEnhanceEffectUIRoot;

    [UnbindDependence]
    [AutoBind("Assets/ArtistAssets/Prefabs/UI/Effect/PropertyAdditionEffectUIPrefab.prefab", BindRange.InProject)]
    public GameObject propertyEvolutionEffectUIPrefab;
    /// <summary>
    /// Instance of propertyEvolutionEffectUIPrefab, created on the first
    /// SetPropertyEffectLabelValue call and reused afterwards; null means it has not been created
    /// yet.
    /// </summary>
    private GameObject EffectObjCache = null;

    [AutoBind("Assets/ArtistAssets/Prefabs/UI/Effect/PropertyReduceEffectUIPrefab.prefab", BindRange.InProject)]
    [UnbindDependence]
    public GameObject propertyUnSetEffectUIPrefab;

    /// <summary>
    /// Instance of propertyUnSetEffectUIPrefab, kept separately from EffectObjCache so the add and
    /// reduce effects never share one object.
    /// </summary>
    private GameObject UnSetEffectObjCache = null;

    [AutoBind]
    public UISprite CardPicture;

    [AutoBind]
    public UILabel CardPictureNameLabel;

    [AutoBind]
    public CardOverflyInfoUIController OverflyInfo;

    [AutoBind]
    public UILabel ATKValueLabel;

    [AutoBind]
    public UILabel HPValueLabel;

    [AutoBind]
    public UILabel CharLevelValueLabel;

    [AutoBind]
    public GameObject EvolutionPlus;

    [AutoBind]
    public UILabel EvolutionValueLabel;

    [AutoBind]
    public UILabel AttackPowerValueLabel;

    [AutoBind]
    public BattleTeamUIEquipController EquipAccessorie;

    [AutoBind]
    public BattleTeamUIEquipController EquipArmor;

    [AutoBind]
    public BattleTeamUIEquipController EquipWeapon;

    [AutoBind]
    public BattleTeamUIGongfuController Gongfu01;

    [AutoBind]
    public BattleTeamUIGongfuController Gongfu02;

    [AutoBind]
    public BattleTeamUIGongfuController Gongfu03;

    [AutoBind]
    public UILabel LinkInfoLabel01;

    [AutoBind]
    public UILabel LinkInfoLabel02;

    [AutoBind]
    public UILabel LinkInfoLabel03;

    [AutoBind]
    public UILabel LinkInfoLabel04;

    [AutoBind]
    public UIButton MainUIButton;

    [AutoBind]
    public UIButton EquipNowButton;

    [AutoBind]
    public UIButton EnhanceButton;

    [AutoBind]
    public UIButton CardReplaceButton;

    [AutoBind]
    public UIButton FormationButton;

    [AutoBind]
    public UISprite FormationButtonGray;

    [AutoBind]
    public UIButton ReturnButton;

    [AutoBind]
    public UIScrollView CardsScrollView;

    [AutoBind]
    public BattleTeamUICardIconController CardItem0;

    [AutoBind]
    public BattleTeamUICardIconController CardItem1;

    [AutoBind]
    public BattleTeamUICardIconController CardItem2;

    [AutoBind]
    public BattleTeamUICardIconController CardItem3;

    [AutoBind]
    public BattleTeamUICardIconController CardItem4;

    [AutoBind]
    public BattleTeamUICardIconController CardItem5;

    [AutoBind]
    public BattleTeamUICardIconController CardItem6;

    /// <summary>
    /// The inner listeners are attached here and are not removed anywhere in this class, and
    /// ClearContext clears only the outward events, so this wiring survives context resets.
    /// </summary>
    private void Awake()
    {
        UIEventListener.Get(MainUIButton.gameObject).onClick += OnMainUIButtonClick;
        UIEventListener.Get(EquipNowButton.gameObject).onClick += OnEquipNowButtonClick;
        UIEventListener.Get(EnhanceButton.gameObject).onClick += OnEnhanceButtonClick;
        UIEventListener.Get(CardReplaceButton.gameObject).onClick += OnCardReplaceButtonClick;
        UIEventListener.Get(FormationButton.gameObject).onClick += OnFormationButtonClick;
        UIEventListener.Get(CardPicture.gameObject).onClick += OnCardPictrueClick;
        UIEventListener.Get(ReturnButton.gameObject).onClick += OnReturnButtonClick;
        

        // All three equipment slots share OnEquipmentSpriteClick and OnEquipBackGroundClick; each
        // slot passes itself as the argument, which is how subscribers learn which slot was
        // clicked.
        this.EquipWeapon.EventOnEquipmentSpriteClick += OnEquipmentSpriteClick;
        this.EquipWeapon.EventOnBackGroundClick += OnEquipBackGroundClick;
        this.EquipArmor.EventOnEquipmentSpriteClick += OnEquipmentSpriteClick;
        this.EquipArmor.EventOnBackGroundClick += OnEquipBackGroundClick;
        this.EquipAccessorie.EventOnEquipmentSpriteClick += OnEquipmentSpriteClick;
        this.EquipAccessorie.EventOnBackGroundClick += OnEquipBackGroundClick;

        this.Gongfu01.EventOnGonfuSpriteClick += OnGonfuSpriteClick;
        this.Gongfu01.EventOnBackGroundClick += OnGongfuBackGroundClick;
        this.Gongfu02.EventOnGonfuSpriteClick += OnGonfuSpriteClick;
        this.Gongfu02.EventOnBackGroundClick += OnGongfuBackGroundClick;
        this.Gongfu03.EventOnGonfuSpriteClick += OnGonfuSpriteClick;
        this.Gongfu03.EventOnBackGroundClick += OnGongfuBackGroundClick;
    }

    /// <summary>
    /// Clears the icons and drops all subscribers so a reused screen does not call the previous
    /// owner's handlers. EventOnEnhanceButtonClick is cleared along with the others.
    /// </summary>
    public override void ClearContext()
    {
        // Reading CardItemList here fills the list and assigns the indices if nothing has read it
        // before.
        this.CardItemList.ForEach(item => item.ClearContext());

        this.EventOnCardReplaceButtonClick = null;
        this.EventOnEquipBackGroundClick = null;
        this.EventOnEquipmentSpriteClick = null;
        this.EventOnEquipNowButtonClick = null;
        this.EventOnEnhanceButtonClick = null;
        this.EventOnFormationButtonClick = null;
        this.EventOnGonfuSpriteClick = null;
        this.EventOnGongfuBackGroundClick = null;
        this.EventOnMainUIButtonClick = null;
        this.EventOnCardPictureClick = null;
        this.EventOnReturnButtonClick = null;
    }

    public void SetButtonByMode(string mode)
    {
        // Only the two listed mode strings change anything; any other value, including null,
        // matches no case and leaves every button as it was. The two modes mirror each other: the
        // own-team mode shows the action buttons and hides Return, while the other-team mode shows
        // only Return and the gray formation sprite in place of the live formation button.
        switch (mode) {
            case "SelfBattleTeam":
                this.MainUIButton.gameObject.SetActive(true);
                this.EquipNowButton.gameObject.SetActive(true);
                this.CardReplaceButton.gameObject.SetActive(true);
                this.ReturnButton.gameObject.SetActive(false);
                this.FormationButton.gameObject.SetActive(true);
                this.FormationButtonGray.gameObject.SetActive(false);
                this.EnhanceButton.gameObject.SetActive(true);
                break;
            case "AnotherBattleTeam":
                this.MainUIButton.gameObject.SetActive(false);
                this.EquipNowButton.gameObject.SetActive(false);
                this.CardReplaceButton.gameObject.SetActive(false);
                this.ReturnButton.gameObject.SetActive(true);
                this.FormationButton.gameObject.SetActive(false);
                this.FormationButtonGray.gameObject.SetActive(true);
                this.EnhanceButton.gameObject.SetActive(false);
                break;
        }
    }

    public void SetCardBigPicture(SpriteInfo sprite)
    {
        // sprite is dereferenced without a check, so a null SpriteInfo throws here.
        this.CardPicture.atlas = sprite.atlas;
        this.CardPicture.spriteName = sprite.spriteName;
    }

    public void SetAttack(int value)
    {
        this.ATKValueLabel.text = value.ToString();
    }

    public void SetHp(int value)
    {
        this.HPValueLabel.text = value.ToString();
    }

    public void SetLevel(int Level)
    {
        this.CharLevelValueLabel.text = Level.ToString();
    }

    public void SetEvolution(int value)
    {
        // Both evolution elements are hidden first and shown again only for a value of 1 or more,
        // so 0 and negative values show nothing; for example, 3 shows the plus marker with "3".
        this.EvolutionPlus.SetActive(false);
        this.EvolutionValueLabel.gameObject.SetActive(false);
        if (value >= 1)
        {
            this.EvolutionPlus.SetActive(true);
            this.EvolutionValueLabel.gameObject.SetActive(true);
            this.EvolutionValueLabel.text = value.ToString();
        }
    }

    public void SetAttackPower(int value)
    {
        this.AttackPowerValueLabel.text = value.ToString();
    }

    public void SetEquip(EquipSubType equipType, ClientEquipInfo equipInfo, SpriteInfo sprite)
    {
        // Routes by subtype to the matching slot, with Jewelry going to EquipAccessorie; any other
        // subtype is ignored without an error.
        switch (equipType)
        {
            case EquipSubType.Weapon:
                this.EquipWeapon.SetEquip(equipType, equipInfo, sprite);
                break;

            case EquipSubType.Armor:
                this.EquipArmor.SetEquip(equipType, equipInfo, sprite);
                break;

            case EquipSubType.Jewelry:
                this.EquipAccessorie.SetEquip(equipType, equipInfo, sprite);
                break;

            default:
                break;
        }
    }

    public void SetGongfu(int index, ClientKongfuInfo kongfuInfo, SpriteInfo sprite)
    {
        // Indexes 0, 1 and 2 map to Gongfu01 to Gongfu03, and the same index is passed on so the
        // slot stores it; any other index does nothing.
        if (index == 0)
        {
            this.Gongfu01.SetGongfu(index, kongfuInfo, sprite);
        }
        else if (index == 1)
        {
            this.Gongfu02.SetGongfu(index, kongfuInfo, sprite);
        }
        else if (index == 2)
        {
            this.Gongfu03.SetGongfu(index, kongfuInfo, sprite);
        }
    }

    public void SetLinkInfo(List<KeyValuePair<string, bool>> linkList)
    {
        // Every label is hidden first so that entries from an earlier call do not linger when the
        // new list is shorter.
        UILabel[] linkLabelArr = { this.LinkInfoLabel01, this.LinkInfoLabel02, this.LinkInfoLabel03, this.LinkInfoLabel04 };
        foreach (UILabel item in linkLabelArr)
        {
            item.gameObject.SetActive(false);
        }
        // Only the first min(count, 4) entries are shown: 6 entries fill all four labels and drop
        // the last two, while 2 entries leave labels 3 and 4 hidden. An empty list leaves all four
        // hidden.
        int length = Math.Min(linkList.Count, linkLabelArr.Length);
        for (int i = 0; i < length; i++)
        {
            linkLabelArr[i].gameObject.SetActive(true);
            linkLabelArr[i].text = linkList[i].Key;
            // An entry whose bool is true is drawn gray, and false is drawn white.
            linkLabelArr[i].color = linkList[i].Value ? Color.gray : Color.white;
        }
    }

    public void SetPropertyEffectLabelValue(string property1Name, string property1Value, string property2Name, string property2Value)
    {
        // The effect object is created only on the first call. It is parented under
        // PropertyEnhanceEffectUIRoot, and its local position, rotation and scale are reset so it
        // sits exactly at the root whatever transform the prefab stores. Later calls only rewrite
        // its labels.
        if (this.EffectObjCache == null)
        {
            var effectObj = Object.Instantiate(propertyEvolutionEffectUIPrefab) as GameObject;
            effectObj.transform.parent = PropertyEnhanceEffectUIRoot.transform;
            effectObj.transform.localPosition = Vector3.zero;
            effectObj.transform.localEulerAngles = Vector3.zero;
            effectObj.transform.localScale = Vector3.one;
            EffectObjCache = effectObj;
        }
        // The prefab is expected to carry a PropertyEnhanceEffectUIController; each call
        // overwrites the labels set by the previous one.
        EffectObjCache.GetComponent<PropertyEnhanceEffectUIController>().SetValueLabel(property1Name, property1Value, property2Name, property2Value, 0);
    }

    public void UnSetPropertyEffectLabelValue(string property1Name, string property1Value, string property2Name, string property2Value)
    {
        // Uses the same create-once-then-reuse pattern as SetPropertyEffectLabelValue, but from
        // the reduce prefab and into its own cache, so the add and reduce effects are two separate
        // objects under the same root.
        if (this.UnSetEffectObjCache == null)
        {
            var effectObj = Object.Instantiate(propertyUnSetEffectUIPrefab) as GameObject;
            effectObj.transform.parent = PropertyEnhanceEffectUIRoot.transform;
            effectObj.transform.localPosition = Vector3.zero;
            effectObj.transform.localEulerAngles = Vector3.zero;
            effectObj.transform.localScale = Vector3.one;
            UnSetEffectObjCache = effectObj;
        }
        UnSetEffectObjCache.GetComponent<PropertyEnhanceEffectUIController>().SetValueLabel(property1Name, property1Value, property2Name, property2Value, 0);
    }

    public void PropertyEffect(int property1Value, int property2Value, bool isUnSet)
    {
        // Looks up the attack and HP captions in the string table by key and formats both deltas
        // with GetValueString. The result goes to the reduce effect when isUnSet is true and to
        // the add effect otherwise. For example, (120, -30, false) shows "+120" beside the attack
        // caption and "-30" beside the HP caption on the add effect.
        var Attributes = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("AttackString", string.Empty).Value;
        var HpValue = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("HPString", string.Empty).Value;
        string property1 = GetValueString(property1Value);
        string property2 = GetValueString(property2Value);

        if (isUnSet)
        {
            this.UnSetPropertyEffectLabelValue(Attributes, property1, HpValue, property2);
        }
        else
        {
            this.SetPropertyEffectLabelValue(Attributes, property1, HpValue, property2);
        }
    }

    /// <summary>
    /// Gives positive numbers an explicit plus sign: 0 becomes "0", 15 becomes "+15" and -8 becomes
    /// "-8", since ToString already includes the minus sign. The three branches together cover
    /// every int.
    /// </summary>
    private string GetValueString(int i)
    {
        string value = string.Empty;
        if (i == 0)
        {
            value = "0";
        }
        else if (i > 0)
        {
            value = string.Format("+{0}", i);
        }
        else if (i < 0)
        {
            value = i.ToString();
        }
        return value;
    }

    public void SetCardIcon(int index, bool isLock, SpriteInfo sprite)
    {
        // Once filled, the list always holds seven icons, so an index of 7 or more logs an error
        // and returns without changing any icon.
        if (this.CardItemList.Count <= index)
        {
            Debug.LogError("CardItemList.Count <= index");
            return;
        }
        var controller = this.CardItemList[index];
        // A locked slot gets the lock display, and the sprite argument is not used.
        if (isLock)
        {
            controller.SetLock();
        }
        else
        {
            controller.SetCardSprite(sprite);
        }
    }

    public void SetScrollViewPos(float pos)
    {
        // The drag amount is applied one update later through ExcuteNextUpdate rather than at
        // once. pos is the horizontal drag amount, the vertical amount is fixed at 0, and the
        // scrollbars are not updated.
        this.ExcuteNextUpdate(() =>
        {
            this.CardsScrollView.SetDragAmount(pos, 0, false);
        });
    }

    public void SetCardLinks(List<KeyValuePair<string, bool>> links)
    {
        // Uses the same layout as SetLinkInfo, with up to four labels shown in order, but the
        // colours are reversed: an entry whose bool is true is white, and false is grey.
        UILabel[] labelArr = { this.LinkInfoLabel01, this.LinkInfoLabel02, this.LinkInfoLabel03, this.LinkInfoLabel04 };
        foreach (UILabel item in labelArr)
        {
            item.gameObject.SetActive(false);
        }
        int length = Math.Min(links.Count, labelArr.Length);
        for (int i = 0; i < length; i++)
        {
            labelArr[i].gameObject.SetActive(true);
            labelArr[i].text = links[i].Key;
            labelArr[i].color = links[i].Value ? Color.white : Color.grey;
        }
    }

    public void SetCardSelectedState(int index, bool isSelected, bool needSelectEffect = true)
    {
        // Lists the icons in the same order as CardItemList, so the index here matches the value
        // given by SetIndex; an index outside 0 to 6 throws IndexOutOfRangeException.
        BattleTeamUICardIconController[] cardArr = { CardItem0, CardItem1, CardItem2, CardItem3, CardItem4, CardItem5, CardItem6 };
        cardArr[index].SetSelectedState(isSelected, needSelectEffect);
    }

    public void ClearAnySelectedState()
    {
        // Clears the selection on all seven icons through the single-argument SetSelectedState
        // call.
        BattleTeamUICardIconController[] cardArr = { CardItem0, CardItem1, CardItem2, CardItem3, CardItem4, CardItem5, CardItem6 };
        foreach (BattleTeamUICardIconController item in cardArr)
        {
            item.SetSelectedState(false);
        }
    }

    public void SetOverflyLevel(int level)
    {
        this.OverflyInfo.SetOverflyLevel(level);
    }

    /// <summary>
    /// Each forwarder checks for subscribers before invoking, so a click with no subscriber, such
    /// as one after ClearContext, does nothing; the clicked GameObject is discarded.
    /// </summary>
    private void OnMainUIButtonClick(GameObject go)
    {
        if (this.EventOnMainUIButtonClick != null)
        {
            this.EventOnMainUIButtonClick();
        }
    }

    private void OnEquipNowButtonClick(GameObject go)
    {
        if (this.EventOnEquipNowButtonClick != null)
        {
            this.EventOnEquipNowButtonClick();
        }
    }

    private void OnEnhanceButtonClick(GameObject go)
    {
        if (this.EventOnEnhanceButtonClick != null)
        {
            this.EventOnEnhanceButtonClick();
        }
    }

    private void OnCardReplaceButtonClick(GameObject go)
    {
        if (this.EventOnCardReplaceButtonClick != null)
        {
            this.EventOnCardReplaceButtonClick();
        }
    }

    private void OnFormationButtonClick(GameObject go)
    {
        if (this.EventOnFormationButtonClick != null)
        {
            this.EventOnFormationButtonClick();
        }
    }

    private void OnCardPictrueClick(GameObject go)
    {
        if (this.EventOnCardPictureClick != null)
        {
            this.EventOnCardPictureClick();
        }
    }

    /// <summary>
    /// The gongfu and equipment forwarders pass the slot controller through unchanged, so
    /// subscribers can read its stored info or index.
    /// </summary>
    private void OnGongfuBackGroundClick(BattleTeamUIGongfuController ctrl)
    {
        if (this.EventOnGongfuBackGroundClick != null)
        {
            this.EventOnGongfuBackGroundClick(ctrl);
        }
    }

    private void OnGonfuSpriteClick(BattleTeamUIGongfuController ctrl)
    {
        if (this.EventOnGonfuSpriteClick != null)
        {
            this.EventOnGonfuSpriteClick(ctrl);
        }
    }

    private void OnEquipmentSpriteClick(BattleTeamUIEquipController ctrl)
    {
        if (this.EventOnEquipmentSpriteClick != null)
        {
            this.EventOnEquipmentSpriteClick(ctrl);
        }
    }

    private void OnEquipBackGroundClick(BattleTeamUIEquipController ctrl)
    {
        if (this.EventOnEquipBackGroundClick != null)
        {
            this.EventOnEquipBackGroundClick(ctrl);
        }
    }

    private void OnReturnButtonClick(GameObject go)
    {
        if (this.EventOnReturnButtonClick != null)
        {
            this.EventOnReturnButtonClick();
        }
    }
}
