/*
 * Drives the shared frame of the card info screen. It forwards clicks, drags and presses from its
 * bound buttons and character-show collider to public events, and its setters write card stats,
 * lock state, overfly level and background into bound widgets. Awake hooks each private handler
 * through UIEventListener, and each handler raises its event only when something has subscribed.
 * The SetFrameGroupFor methods choose which of five child panels and which button group is
 * visible, and the Set...TabSelected methods swap selected and unselected tab buttons to match.
 * The enhance effect is created on first use and then reused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;

public class CardInfoUIBaseSubController : UIControllerBase
{
    /// <summary>
    /// Outward events, one per bound control. Each is raised only by its matching private On...
    /// handler below and is null until a caller subscribes.
    /// </summary>
    [HideInInspector]
    public event Action eventOnBackButtonClick;

    [HideInInspector]
    public event Action eventOnMainSceneButtonClick;

    [HideInInspector]
    public event Action eventOnCardBGButtonClick;

    [HideInInspector]
    public event Action eventOnLockButtonClick;

    [HideInInspector]
    public event Action eventOnUnlockButtonClick;

    /// <summary>
    /// Carries the drag delta that UIEventListener.onDrag reports for the character-show collider,
    /// passed on unchanged.
    /// </summary>
    [HideInInspector]
    public event Action<Vector2> EventOnCharacterShowDrag;

    /// <summary>
    /// Carries the press state from onPress: true when the press starts and false when it is
    /// released.
    /// </summary>
    [HideInInspector]
    public event Action<bool> EventOnCharacterShowPress;

    /// <summary>
    /// OnCharacterShowClick always raises this with false, whatever the click state was.
    /// </summary>
    [HideInInspector]
    public event Action<bool> EventOnCharacterShowClick;

    [HideInInspector]
    public event Action eventOnCultivationButtonClick;



    [HideInInspector]
    public event Action eventOnChangeCardButtonClick;

    [HideInInspector]
    public event Action eventOnIntoBattleButtonClick;

    [HideInInspector]
    public event Action eventOnCardInfoTabButtonClick;

    [HideInInspector]
    public event Action eventOnPassiveSkillTabButtonClick;

    [HideInInspector]
    public event Action eventOnEvolutionTabButtonClick;

    [HideInInspector]
    public event Action eventOnEnhanceTabButtonClick;

    [HideInInspector]
    public event Action eventOnOverflyTabButtonClick;

    [HideInInspector]
    public event Action eventOnStartEvolutionButtonClick;

    [HideInInspector]
    public event Action eventOnStartAutoEnhanceButtonClick;

    [HideInInspector]
    public event Action eventOnStartEnhanceButtonClick;

    [HideInInspector]
    public event Action eventOnStartOverflyButtonClick;

    //属性升级特效
    bool isShow = false;

    /// <summary>
    /// Template for the property enhance effect, taken from a project asset rather than the scene.
    /// SetEffect instantiates it once, so later calls never read this field again.
    /// </summary>
    [UnbindDependence]
    [AutoBind("Assets/ArtistAssets/Prefabs/UI/Effect/PropertyEnhanceNormalEffectUIPrefab.prefab", BindRange.InProject)]
    public GameObject propertyEnhanceEffectUIPrefab;

    /// <summary>
    /// Parent for the instantiated effect. When this is null, SetEffect skips the reparenting step
    /// and leaves the effect where Instantiate put it.
    /// </summary>
    [AutoBind]
    public GameObject PropertyEnhanceEffectUIRoot;

    [AutoBind("BackButton")]
    public UIButton backButton;

    [AutoBind("MainSceneButton")]
    public UIButton mainSceneButton;

    [AutoBind("LockButton")]
    public UIButton lockButton;

    [AutoBind("UnlockButton")]
    public UIButton unlockButton;

    //角色展示礼卡
    [AutoBind]
    public UISprite CharacterShowCollider;

    [AutoBind("CultivationButton")]
    public UIButton cultivationButton;

    [AutoBind("ChangeCardButton")]
    public UIButton changeCardButton;

    [AutoBind("IntoBattleButton")]
    public UIButton intoBattleButton;

    [AutoBind("StartEvolutionButton")]
    public UIButton startEvolutionButton;

    [AutoBind("StartEnhanceButton")]
    public UIButton startEnhanceButton;

    [AutoBind("StartAutoEnhanceButton")]
    public UIButton startAutoEnhanceButton;

    [AutoBind("StartOverflyButton")]
    public UIButton startOverflyButton;

    /// <summary>
    /// Tab buttons come in pairs: the plain one is the selected look and the Unselected one is the
    /// clickable look. Awake hooks only the Unselected buttons, so clicking a tab that is already
    /// selected raises no event from this class.
    /// </summary>
    [AutoBind("CardInfoTab")]
    public UIButton cardInfoTabButton;

    [AutoBind("UnselectedCardInfoTab")]
    public UIButton unselectedCardInfoTabButton;

    [AutoBind("PassiveSkillTab")]
    public UIButton passiveSkillTabButton;

    [AutoBind("UnselectedPassiveSkillTab")]
    public UIButton unselectedPassiveSkillTabButton;

    [AutoBind("EnhanceTab")]
    public UIButton enhanceTabButton;

    [AutoBind("UnselectedEnhanceTab")]
    public UIButton unselectedEnhanceTabButton;

    //进化
    [AutoBind("EvolutionTab")]
    public UIButton evolutionTabButton;

    [AutoBind("UnselectedEvolutionTab")]
    public UIButton unselectedEvolutionTabButton;

    [AutoBind("OverflyTab")]
    public UIButton overflyTabButton;

    [AutoBind("UnselectedOverflyTab")]
    public UIButton unselectedOverflyTabButton;

    /// <summary>
    /// TabRoot and BaseButtons form the frame for the detail and passive-skill pages.
    /// SecondTabRoot, together with exactly one of the enhance, evolution or overfly button groups,
    /// forms the frame for the other three pages.
    /// </summary>
    [AutoBind("TabRoot")]
    public GameObject baseTabRoot;

    [AutoBind("SecondTabRoot")]
    public GameObject secondTabRoot;

    [AutoBind("BaseButtons")]
    public GameObject baseButtons;

    [AutoBind("EnhanceButtons")]
    public GameObject enhanceButtons;

    [AutoBind("EvolutionButtons")]
    public GameObject evolutionButtons;

    [AutoBind("OverflyButtons")]
    public GameObject overflyButtons;

    [AutoBind("ATKLabel")]
    public UILabel attackLabel;

    [AutoBind("CardBG")]
    public UISprite cardBGSprite;

    /// <summary>
    /// ShowCardSprit reparents LeftCardRoot between the normal anchor and the show anchor below.
    /// </summary>
    [AutoBind]
    public Transform LeftCardRoot;

    [AutoBind]
    public Transform LeftCardRootNormalAnchor;

    [AutoBind]
    public Transform LeftCardRootShowAnchor;

    [AutoBind]
    public UIButton CardBGButton;

    [AutoBind("CardNameLabel")]
    public UILabel cardNameLabel;

    [AutoBind("HPLabel")]
    public UILabel cardHPLabel;

    [AutoBind("LVLabel")]
    public UILabel cardLVLabel;

    [AutoBind("EvolutionInfo")]
    public GameObject evolutionInfoObj;

    [AutoBind("EvolutionValueLabel")]
    public UILabel evolutionInfoLabel;

    //超限系统
    [AutoBind("OverflyBall1")]
    public GameObject overflyBall1;

    [AutoBind("OverflyBall2")]
    public GameObject overflyBall2;

    [AutoBind("OverflyBall3")]
    public GameObject overflyBall3;

    [AutoBind("OverflyBall4")]
    public GameObject overflyBall4;

    [AutoBind("OverflyBall5")]
    public GameObject overflyBall5;

    /// <summary>
    /// Backing store for overflyBallList. It stays null until the property is first read.
    /// </summary>
    private List<GameObject> _overflyBallList;
    /// <summary>
    /// The list is built on first access from the five ball fields, in order 1 to 5.
    /// SetOverflyLevel relies on that index order. Because it is built only once, reassigning a
    /// ball field afterwards does not change the list.
    /// </summary>
    private List<GameObject> overflyBallList
    {
        get
        {
            if (this._overflyBallList == null)
            {
                this._overflyBallList = new List<GameObject>();
                this._overflyBallList.Add(this.overflyBall1);
                this._overflyBallList.Add(this.overflyBall2);
                this._overflyBallList.Add(this.overflyBall3);
                this._overflyBallList.Add(this.overflyBall4);
                this._overflyBallList.Add(this.overflyBall5);
            }
            return this._overflyBallList;
        }
    }

    #region sub
    /// <summary>
    /// Child panels that the SetFrameGroupFor methods show and hide. Each frame group shows one of
    /// them and hides the rest.
    /// </summary>
    [AutoBind("CardInfoRoot")]
    public CardInfoUIDetailSubController detailController;

    [AutoBind("EnhanceRoot")]
    public CardInfoUIEnhanceSubController enhanceController;

    [AutoBind("EvolutionRoot")]
    public CardInfoUIEvolutionSubController evolutionController;

    [AutoBind("PassiveSkillRoot")]
    public CardInfoUIPassiveSkillSubController passiveSkillController;

    [AutoBind("OverflyRoot")]
    public CardInfoOverflyUIController overflyController;
    #endregion



    /// <summary>
    /// Hooks every bound control to its private handler. All of these AutoBind fields must be set
    /// before Awake runs, or the .gameObject access throws.
    /// </summary>
    private void Awake()
    {
        UIEventListener.Get(backButton.gameObject).onClick += OnBackButtonClick;
        UIEventListener.Get(mainSceneButton.gameObject).onClick += OnMainSceneButtonClick;

        UIEventListener.Get(lockButton.gameObject).onClick += OnLockButtonClick;

        UIEventListener.Get(unlockButton.gameObject).onClick += OnUnlockButtonClick;

        UIEventListener.Get(cultivationButton.gameObject).onClick += OnCultivationButtonClick;

        UIEventListener.Get(changeCardButton.gameObject).onClick += OnChangeCardButtonClick;

        UIEventListener.Get(intoBattleButton.gameObject).onClick += OnIntoBattleButtonClick;

        UIEventListener.Get(unselectedCardInfoTabButton.gameObject).onClick += OnCardInfoTabButtonClick;

        UIEventListener.Get(unselectedPassiveSkillTabButton.gameObject).onClick += OnPassiveSkillTabButtonClick;

        UIEventListener.Get(unselectedEnhanceTabButton.gameObject).onClick += OnEnhanceTabButtonClick;

        UIEventListener.Get(unselectedEvolutionTabButton.gameObject).onClick += OnEvolutionTabButtonClick;

        UIEventListener.Get(unselectedOverflyTabButton.gameObject).onClick += OnOverflyTabButtonClick;

        UIEventListener.Get(startEvolutionButton.gameObject).onClick += OnStartEvolutionButtonClick;

        UIEventListener.Get(startEnhanceButton.gameObject).onClick += OnStartEnhanceButtonClick;

        UIEventListener.Get(startAutoEnhanceButton.gameObject).onClick += OnStartAutoEnhanceButtonClick;

        UIEventListener.Get(CharacterShowCollider.gameObject).onDrag += OnCharacterShowDrag;

        UIEventListener.Get(CharacterShowCollider.gameObject).onPress += OnCharacterShowPress;

        UIEventListener.Get(this.CharacterShowCollider.gameObject).onClick += OnCharacterShowClick;

        UIEventListener.Get(this.CardBGButton.gameObject).onClick += OnCardBGButtonClick;

        UIEventListener.Get(startOverflyButton.gameObject).onClick += OnStartOverflyButtonClick;
    }


    /// <summary>
    /// Nulls the outward subscribers listed here, so later clicks on those controls reach no
    /// outside code. The UIEventListener hooks added in Awake stay in place.
    /// </summary>
    public override void ClearContext()
    {
        this.eventOnBackButtonClick = null;
        this.eventOnCardInfoTabButtonClick = null;
        this.eventOnCultivationButtonClick = null;
        this.eventOnLockButtonClick = null;
        this.eventOnChangeCardButtonClick = null;
        this.eventOnIntoBattleButtonClick = null;
        this.eventOnMainSceneButtonClick = null;
        this.eventOnPassiveSkillTabButtonClick = null;

        this.eventOnEvolutionTabButtonClick = null;
        this.eventOnEnhanceTabButtonClick = null;
        this.eventOnOverflyTabButtonClick = null;

        this.eventOnStartEvolutionButtonClick = null;

        this.eventOnStartAutoEnhanceButtonClick = null;

        this.eventOnStartEnhanceButtonClick = null;
        this.eventOnStartOverflyButtonClick = null;

        this.EventOnCharacterShowDrag = null;

        this.EventOnCharacterShowPress = null;
    }

    /// <summary>
    /// Shows one of the five action buttons for each of their names that appears anywhere in the
    /// string, by plain substring match. For example, "CultivationButton,LockButton" shows those
    /// two and hides the other three. A null or empty string leaves all five hidden.
    /// </summary>
    public void SetVisibleButtons(string buttons)
    {
        // All five buttons are hidden first, so any button whose name is absent stays off from an
        // earlier call.
        this.cultivationButton.gameObject.SetActive(false);
        this.changeCardButton.gameObject.SetActive(false);
        this.intoBattleButton.gameObject.SetActive(false);
        this.lockButton.gameObject.SetActive(false);
        this.unlockButton.gameObject.SetActive(false);
        if (buttons == null)
        {
            return;
        }

        if (buttons.Contains("CultivationButton"))
        {
            this.cultivationButton.gameObject.SetActive(true);
        }
        if (buttons.Contains("ChangeCardButton"))
        {
            this.changeCardButton.gameObject.SetActive(true);
        }
        if (buttons.Contains("IntoBattleButton"))
        {
            this.intoBattleButton.gameObject.SetActive(true);
        }
        // A later SetCardLock call overrides what is set here for the lock and unlock buttons.
        if (buttons.Contains("LockButton"))
        {
            this.lockButton.gameObject.SetActive(true);
        }
        if (buttons.Contains("UnlockButton"))
        {
            this.unlockButton.gameObject.SetActive(true);
        }
    }

    public void SetAttackValue(int attack)
    {
        this.attackLabel.text = attack.ToString();
    }

    /// <summary>
    /// 设置卡牌背景
    /// </summary>
    public void SetCardBackground(SpriteInfo bg)
    {
        // A null sprite info leaves the previous atlas and sprite in place.
        if (bg != null)
        {
            this.cardBGSprite.atlas = bg.atlas;
            this.cardBGSprite.spriteName = bg.spriteName;
        }
    }

    public void SetCardName(string name)
    {
        this.cardNameLabel.text = name;
    }

    public void SetCardHPValue(int hp)
    {
        this.cardHPLabel.text = hp.ToString();
    }

    public void SetCardLVValue(int level)
    {
        this.cardLVLabel.text = level.ToString();
    }

    /// <summary>
    /// A positive evolution count shows the badge with the number. Zero or a negative count hides
    /// the badge and clears its text.
    /// </summary>
    public void SetCardEvolutionInfo(int evolution)
    {
        if (evolution > 0)
        {
            this.evolutionInfoObj.SetActive(true);
            this.evolutionInfoLabel.text = evolution.ToString();
        }
        else
        {
            this.evolutionInfoObj.SetActive(false);
            this.evolutionInfoLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// The two buttons are mutually exclusive: a locked card shows only the unlock button, and an
    /// unlocked card shows only the lock button.
    /// </summary>
    public void SetCardLock(bool isLock)
    {
        if (isLock)
        {
            this.lockButton.gameObject.SetActive(false);
            this.unlockButton.gameObject.SetActive(true);
        }
        else
        {
            this.lockButton.gameObject.SetActive(true);
            this.unlockButton.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Lights the first level balls and hides the rest.
    /// </summary>
    public void SetOverflyLevel(int level)
    {
        // Clamps level to the number of balls. Level 3 shows balls 1 to 3 and hides 4 and 5, level
        // 9 shows all five, and level 0 or a negative level shows none.
        int showLevel = Math.Min(overflyBallList.Count, level);
        for (int index = 0; index < overflyBallList.Count; index++)
        {
            GameObject obj = overflyBallList[index];
            if (index < showLevel)
            {
                obj.SetActive(true);
            }
            else
            {
                obj.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Base frame with the detail panel. Only one of the five child panels is shown.
    /// </summary>
    public void SetFrameGroupForDetail()
    {
        baseTabRoot.SetActive(true);
        baseButtons.SetActive(true);

        secondTabRoot.SetActive(false);
        enhanceButtons.SetActive(false);
        evolutionButtons.SetActive(false);
        overflyButtons.SetActive(false);

        detailController.Show();
        passiveSkillController.Hide();
        enhanceController.Hide();
        evolutionController.Hide();

        overflyController.Hide();
    }

    public void SetFrameGroupForPassiveSkill()
    {
        baseTabRoot.SetActive(true);
        baseButtons.SetActive(true);

        secondTabRoot.SetActive(false);
        enhanceButtons.SetActive(false);
        evolutionButtons.SetActive(false);
        overflyButtons.SetActive(false);

        detailController.Hide();
        passiveSkillController.Show();
        enhanceController.Hide();
        evolutionController.Hide();
        overflyController.Hide();
    }

    /// <summary>
    /// Second-tier frame: the base tabs and buttons are hidden and the evolution buttons are shown
    /// with the evolution panel.
    /// </summary>
    public void SetFrameGroupForEvolution()
    {
        baseTabRoot.SetActive(false);
        baseButtons.SetActive(false);

        secondTabRoot.SetActive(true);
        enhanceButtons.SetActive(false);
        evolutionButtons.SetActive(true);
        overflyButtons.SetActive(false);
        detailController.Hide();
        passiveSkillController.Hide();
        enhanceController.Hide();
        evolutionController.Show();
        overflyController.Hide();
    }

    public void SetFrameGroupForEnhance()
    {
        baseTabRoot.SetActive(false);
        baseButtons.SetActive(false);

        secondTabRoot.SetActive(true);
        enhanceButtons.SetActive(true);
        evolutionButtons.SetActive(false);
        overflyButtons.SetActive(false);

        detailController.Hide();
        passiveSkillController.Hide();
        enhanceController.Show();
        evolutionController.Hide();
        overflyController.Hide();
    }

    public void SetFrameGroupForOverfly()
    {
        baseTabRoot.SetActive(false);
        baseButtons.SetActive(false);

        secondTabRoot.SetActive(true);
        enhanceButtons.SetActive(false);
        evolutionButtons.SetActive(false);
        overflyButtons.SetActive(true);

        detailController.Hide();
        passiveSkillController.Hide();
        enhanceController.Hide();
        evolutionController.Hide();
        overflyController.Show();
    }

    /// <summary>
    /// Selects the card info tab and deselects the passive-skill and overfly tabs. The enhance and
    /// evolution pairs are not touched here.
    /// </summary>
    public void SetCardInfoTabSelected()
    {
        this.unselectedCardInfoTabButton.gameObject.SetActive(false);
        this.cardInfoTabButton.gameObject.SetActive(true);

        this.passiveSkillTabButton.gameObject.SetActive(false);
        this.unselectedPassiveSkillTabButton.gameObject.SetActive(true);

        this.overflyTabButton.gameObject.SetActive(false);
        this.unselectedOverflyTabButton.gameObject.SetActive(true);
    }

    public void SetPassiveSkillTabSelected()
    {
        this.unselectedPassiveSkillTabButton.gameObject.SetActive(false);
        this.passiveSkillTabButton.gameObject.SetActive(true);

        this.cardInfoTabButton.gameObject.SetActive(false);
        this.unselectedCardInfoTabButton.gameObject.SetActive(true);

        this.overflyTabButton.gameObject.SetActive(false);
        this.unselectedOverflyTabButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Selects evolution and deselects the enhance and overfly tabs. SetEnhanceTabSelected mirrors
    /// this for enhance.
    /// </summary>
    public void SetEvolutionTabSelected()
    {
        this.unselectedEnhanceTabButton.gameObject.SetActive(true);
        this.unselectedEvolutionTabButton.gameObject.SetActive(false);

        this.enhanceTabButton.gameObject.SetActive(false);
        this.evolutionTabButton.gameObject.SetActive(true);

        this.overflyTabButton.gameObject.SetActive(false);
        this.unselectedOverflyTabButton.gameObject.SetActive(true);
    }

    public void SetEnhanceTabSelected()
    {
        this.unselectedEnhanceTabButton.gameObject.SetActive(false);
        this.unselectedEvolutionTabButton.gameObject.SetActive(true);

        this.enhanceTabButton.gameObject.SetActive(true);
        this.evolutionTabButton.gameObject.SetActive(false);

        this.overflyTabButton.gameObject.SetActive(false);
        this.unselectedOverflyTabButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Deselects both enhance and evolution and selects overfly.
    /// </summary>
    public void SetOverflyTabSelected()
    {
        this.unselectedEnhanceTabButton.gameObject.SetActive(true);
        this.unselectedEvolutionTabButton.gameObject.SetActive(true);

        this.enhanceTabButton.gameObject.SetActive(false);
        this.evolutionTabButton.gameObject.SetActive(false);

        this.overflyTabButton.gameObject.SetActive(true);
        this.unselectedOverflyTabButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Entry point for the property enhance effect, using the project prefab. level defaults to 1.
    /// </summary>
    public void SetEnhanceEffect(int attackValue, int hPValue, int level = 1)
    {
        this.SetEffect(attackValue, hPValue, this.propertyEnhanceEffectUIPrefab, level);
    }

    /// <summary>
    /// Each call flips isShow and moves the card. The first call goes to the show anchor, and the
    /// next call returns it to the normal anchor.
    /// </summary>
    public void ShowCardSprit()
    {
        isShow = !isShow;
        if (!isShow)
        {
            LeftCardRoot.parent = LeftCardRootNormalAnchor;
        }
        else
        {
            LeftCardRoot.parent = LeftCardRootShowAnchor;
        }

        // Assigning Transform.parent keeps the world position, so the local transform is reset to
        // place the card exactly at the new anchor's origin.
        LeftCardRoot.localPosition = Vector3.zero;
        LeftCardRoot.localEulerAngles = Vector3.zero;
        LeftCardRoot.localScale = Vector3.one;
    }

    /// <summary>
    /// Cached controller of the single effect instance. Once it is set, SetEffect never
    /// instantiates the prefab again.
    /// </summary>
    private PropertyEnhanceEffectUIController propertyEnhanceEffectUICtrl;

    /// <summary>
    /// Instantiates the prefab on the first call and then only updates the existing instance. A
    /// different prefab passed on a later call is ignored.
    /// </summary>
    private void SetEffect(int attackValue, int hpValue, GameObject prefab, int level = 1)
    {
        if (this.propertyEnhanceEffectUICtrl == null)
        {
            GameObject effect = UnityEngine.Object.Instantiate(prefab) as GameObject;
            this.propertyEnhanceEffectUICtrl = effect.GetComponent<PropertyEnhanceEffectUIController>();

            // The effect is reparented only when a root is bound. The local transform is then
            // reset because assigning parent keeps the world position.
            if (this.PropertyEnhanceEffectUIRoot != null )
            {
                effect.transform.parent =  (this.PropertyEnhanceEffectUIRoot != null ? this.PropertyEnhanceEffectUIRoot.transform : this.gameObject.transform);
                effect.transform.localPosition = Vector3.zero;
                effect.transform.localEulerAngles = Vector3.zero;
                effect.transform.localScale = Vector3.one;
            }
        }

        // The prefab must carry a PropertyEnhanceEffectUIController, otherwise the cached
        // reference is null and this call throws.
        this.propertyEnhanceEffectUICtrl.SetAttackHP( attackValue, hpValue, level);
    }


    /// <summary>
    /// Each handler drops the GameObject argument from UIEventListener and raises its event only if
    /// it is non-null.
    /// </summary>
    private void OnBackButtonClick(GameObject go)
    {
        if (this.eventOnBackButtonClick != null)
        {
            this.eventOnBackButtonClick();
        }
    }

    private void OnMainSceneButtonClick(GameObject go)
    {
        if (this.eventOnMainSceneButtonClick != null)
        {
            this.eventOnMainSceneButtonClick();
        }
    }

    private void OnCardBGButtonClick(GameObject go)
    {
        if (this.eventOnCardBGButtonClick != null)
        {
            this.eventOnCardBGButtonClick();
        }
    }

    private void OnLockButtonClick(GameObject go)
    {
        if (this.eventOnLockButtonClick != null)
        {
            this.eventOnLockButtonClick();
        }
    }

    private void OnUnlockButtonClick(GameObject go)
    {
        if (this.eventOnUnlockButtonClick != null)
        {
            this.eventOnUnlockButtonClick();
        }
    }

    /// <summary>
    /// Forwards only the delta. The collider object is not passed on.
    /// </summary>
    private void OnCharacterShowDrag(GameObject go, Vector2 delta)
    {
        if (this.EventOnCharacterShowDrag != null)
        {
            this.EventOnCharacterShowDrag(delta);
        }
    }

    private void OnCharacterShowPress(GameObject go, bool isPress)
    {
        if (this.EventOnCharacterShowPress != null)
        {
            this.EventOnCharacterShowPress(isPress);
        }
    }

    /// <summary>
    /// The click is reported as false, so subscribers cannot tell it apart from a press release by
    /// its value alone.
    /// </summary>
    private void OnCharacterShowClick(GameObject go)
    {
        if (this.EventOnCharacterShowClick != null)
        {
            this.EventOnCharacterShowClick(false);
        }
    }

    private void OnCultivationButtonClick(GameObject go)
    {
        if (this.eventOnCultivationButtonClick != null)
        {
            this.eventOnCultivationButtonClick();
        }
    }

    private void OnCardInfoTabButtonClick(GameObject go)
    {
        if (this.eventOnCardInfoTabButtonClick != null)
        {
            this.eventOnCardInfoTabButtonClick();
        }
    }

    private void OnPassiveSkillTabButtonClick(GameObject go)
    {
        if (this.eventOnPassiveSkillTabButtonClick != null)
        {
            this.eventOnPassiveSkillTabButtonClick();
        }
    }

    private void OnOverflyTabButtonClick(GameObject go)
    {
        if (this.eventOnOverflyTabButtonClick != null)
        {
            this.eventOnOverflyTabButtonClick();
        }
    }

    private void OnStartEvolutionButtonClick(GameObject go)
    {
        if (this.eventOnStartEvolutionButtonClick != null)
        {
            this.eventOnStartEvolutionButtonClick();
        }
    }

    private void OnStartEnhanceButtonClick(GameObject go)
    {
        if (this.eventOnStartEnhanceButtonClick != null)
        {
            this.eventOnStartEnhanceButtonClick();
        }
    }

    private void OnStartAutoEnhanceButtonClick(GameObject go)
    {
        if (this.eventOnStartAutoEnhanceButtonClick != null)
        {
            this.eventOnStartAutoEnhanceButtonClick();
        }
    }

    private void OnEvolutionTabButtonClick(GameObject go)
    {
        if (this.eventOnEvolutionTabButtonClick != null)
        {
            this.eventOnEvolutionTabButtonClick();
        }
    }

    private void OnEnhanceTabButtonClick(GameObject go)
    {
        if (this.eventOnEnhanceTabButtonClick != null)
        {
            this.eventOnEnhanceTabButtonClick();
        }
    }

    private void OnChangeCardButtonClick(GameObject go)
    {
        if (this.eventOnChangeCardButtonClick != null)
        {
            this.eventOnChangeCardButtonClick();
        }
    }

    private void OnIntoBattleButtonClick(GameObject go)
    {
        if (this.eventOnIntoBattleButtonClick != null)
        {
            this.eventOnIntoBattleButtonClick();
        }
    }

    private void OnStartOverflyButtonClick(GameObject go)
    {
        if (this.eventOnStartOverflyButtonClick != null)
        {
            this.eventOnStartOverflyButtonClick();
        }
    }

}
