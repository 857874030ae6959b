using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Core;

/// <summary>
/// Gacha result scene: one card drawn, revealed after the cut-in (or at once), with again and
/// confirm buttons; or ten cards drawn with one confirm button.
/// </summary>
public class MallUICutSceneController : UIControllerBase
{
    public enum GachaType
    {
        None = 0,
        Common = 1,
        Rare = 2,
        SuperRare = 3,
    }

    /// <summary>
    /// The buttons under one drawn card; the mode names how another draw is paid: "Free", "Gold",
    /// "Item" or "None" (no further draw).
    /// </summary>
    public class OneGachaGetController : UIControllerBase
    {
        [AutoBind("AgainButton")] public UIButton AgainButton;
        [AutoBind("AgainButton/FreeLabel")] public UILabel FreeLabel;
        [AutoBind("AgainButton/NeedGoldLabel")] public UILabel NeedGoldLabel;
        [AutoBind("AgainButton/ItemLabel")] public UILabel ItemLabel;
        [AutoBind("ConfirmButton")] public UIButton ConfirmButton;

        public void SwitchMode(string mode)
        {
            AgainButton.gameObject.SetActive(mode != "None");
            FreeLabel.gameObject.SetActive(mode == "Free");
            NeedGoldLabel.gameObject.SetActive(mode == "Gold");
            ItemLabel.gameObject.SetActive(mode == "Item");
        }

        public void SetNeedGold(int gold)
        {
            NeedGoldLabel.text = gold.ToString();
        }
    }

    [AutoBind("CutIn")] public GameObject CutIn;
    [AutoBind("CutIn/CardSprite")] public UISprite CutInCardSprite;
    [AutoBind("OneGet")] public GameObject OneGet;
    [AutoBind("OneGet/CardSprite")] public UISprite OneGetCardSprite;
    [AutoBind("OneGet/NameLabel")] public UILabel OneGetNameLabel;
    [AutoBind("OneGet/StarLabel")] public UILabel OneGetStarLabel;
    [AutoBind("OneGet/Buttons")] public OneGachaGetController OneGachaGetCtrl;
    [AutoBind("TenGet")] public GameObject TenGet;
    [AutoBind("TenGet/Grid")] public UIGrid TenGetGrid;
    [AutoBind("TenGet/Grid/CardSource")] public UISprite TenGetCardSource;
    [AutoBind("TenGet/ConfirmButton")] public UIButton TenGetConfirmButton;

    /// <summary>
    /// Seconds the cut-in plays before the card shows.
    /// </summary>
    public float CutInTime = 1.5f;

    public event Action EventOnOneGetAgainButtonClick;
    public event Action EventOnOneGetConfirmButtonClick;
    public event Action EventOnTenGetConfirmButtonClick;
    public event Action EventOnCutSceneEnd;

    private List<GameObject> _tenGetCards = new List<GameObject>();

    private void Awake()
    {
        TenGetCardSource.gameObject.SetActive(false);
        UIEventListener.Get(OneGachaGetCtrl.AgainButton.gameObject).onClick += go => Raise(EventOnOneGetAgainButtonClick);
        UIEventListener.Get(OneGachaGetCtrl.ConfirmButton.gameObject).onClick += go => Raise(EventOnOneGetConfirmButtonClick);
        UIEventListener.Get(TenGetConfirmButton.gameObject).onClick += go => Raise(EventOnTenGetConfirmButtonClick);
    }

    private static void Raise(Action action)
    {
        if (action != null) action();
    }

    /// <summary>
    /// Plays the cut-in with the card's picture, then shows the card drawn.
    /// </summary>
    public void InitGachaCutScene(GachaType gachaType, ClientCardInfo cardInfo, SpriteInfo normalSpriteInfo, SpriteInfo cardSpriteInfo)
    {
        StopAllCoroutines();
        TenGet.SetActive(false);
        OneGet.SetActive(false);
        CutIn.SetActive(true);
        SpriteInfo.SetSprite(CutInCardSprite, cardSpriteInfo);
        StartCoroutine(PlayCutIn(cardInfo, normalSpriteInfo));
    }

    private IEnumerator PlayCutIn(ClientCardInfo cardInfo, SpriteInfo normalSpriteInfo)
    {
        yield return new WaitForSeconds(CutInTime);
        ShowOneGachaGetQuick(cardInfo, normalSpriteInfo);
    }

    /// <summary>
    /// Shows the card drawn at once, skipping the cut-in.
    /// </summary>
    public void ShowOneGachaGetQuick(ClientCardInfo cardInfo, SpriteInfo normalSpriteInfo)
    {
        StopAllCoroutines();
        CutIn.SetActive(false);
        OneGet.SetActive(true);
        SpriteInfo.SetSprite(OneGetCardSprite, normalSpriteInfo);
        OneGetNameLabel.text = cardInfo.CardName;
        OneGetStarLabel.text = cardInfo.Star.ToString();
        Raise(EventOnCutSceneEnd);
    }

    /// <summary>
    /// Shows the ten cards drawn, each with its normal picture from the atlas loaded for that path.
    /// </summary>
    public void InitGachaCutScene(List<ClientCardInfo> cardInfoList, Dictionary<string, SpriteInfo> spriteInfoDic)
    {
        StopAllCoroutines();
        CutIn.SetActive(false);
        OneGet.SetActive(false);
        TenGet.SetActive(true);
        foreach (var go in _tenGetCards)
        {
            Destroy(go);
        }
        _tenGetCards.Clear();
        foreach (var card in cardInfoList)
        {
            var go = NGUITools.AddChild(TenGetGrid.gameObject, TenGetCardSource.gameObject);
            go.SetActive(true);
            var picture = new SpriteInfo(card.confCardPictureInfo.NormalPicRes);
            SpriteInfo loaded;
            spriteInfoDic.TryGetValue(picture.atlasPath, out loaded);
            picture.atlas = loaded != null ? loaded.atlas : null;
            SpriteInfo.SetSprite(go.GetComponent<UISprite>(), picture);
            _tenGetCards.Add(go);
        }
        TenGetGrid.repositionNow = true;
        Raise(EventOnCutSceneEnd);
    }

    public override void ClearContext()
    {
        StopAllCoroutines();
        EventOnOneGetAgainButtonClick = null;
        EventOnOneGetConfirmButtonClick = null;
        EventOnTenGetConfirmButtonClick = null;
        EventOnCutSceneEnd = null;
    }
}
