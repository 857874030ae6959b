/*
 * Drives one card row in a list. Awake wires clicks on the picture and on the three buttons to C#
 * events that pass the row itself. Init stores a sprite lookup and picks which single button
 * shows, and UpdateWithCardInstanceItem then fills the row from a card. Init should come before
 * updates, because the picture is looked up in the dictionary Init stores. ClearContext drops the
 * subscribers of the row's four events, so a reused row does not report to an earlier listener.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Core;

/// <summary>
/// One card row of the card list. Of its buttons only the one named at Init shows.
/// </summary>
public class CardListItemUIController : AnyItemListItemUIControllerBase
{
    [AutoBind("PictureSprite")] public UISprite PictureSprite;
    [AutoBind("NameLabel")] public UILabel NameLabel;
    [AutoBind("LevelLabel")] public UILabel LevelLabel;
    [AutoBind("StarLabel")] public UILabel StarLabel;
    [AutoBind("EvolutionLabel")] public UILabel EvolutionLabel;
    [AutoBind("InBattleTeamTag")] public GameObject InBattleTeamTag;
    [AutoBind("LockTag")] public GameObject LockTag;
    [AutoBind("SelectedTag")] public GameObject SelectedTag;
    [AutoBind("TrainingButton")] public UIButton TrainingButton;
    [AutoBind("JoinBattleTeamButton")] public UIButton JoinBattleTeamButton;
    [AutoBind("SelectButton")] public UIButton SelectButton;

    /// <summary>
    /// The shown card's instance id.
    /// </summary>
    public ulong CardInstanceId { get; private set; }

    public event Action<CardListItemUIController> EventOnPictureSpriteClick;
    public event Action<CardListItemUIController> EventOnTrainingButtonClick;
    public event Action<CardListItemUIController> EventOnJoinBattleTeamButtonClick;
    public event Action<CardListItemUIController> EventOnSelectButtonClick;

    private Dictionary<string, SpriteInfo> _spriteDict;

    private void Awake()
    {
        // Each lambda reads the event field when the click happens, not when it is wired, so
        // handlers added after Awake still fire.
        UIEventListener.Get(PictureSprite.gameObject).onClick += go => Raise(EventOnPictureSpriteClick);
        UIEventListener.Get(TrainingButton.gameObject).onClick += go => Raise(EventOnTrainingButtonClick);
        UIEventListener.Get(JoinBattleTeamButton.gameObject).onClick += go => Raise(EventOnJoinBattleTeamButtonClick);
        UIEventListener.Get(SelectButton.gameObject).onClick += go => Raise(EventOnSelectButtonClick);
    }

    /// <summary>
    /// The null check covers a click with no subscriber. The row passes itself, so one handler can
    /// serve many rows and read CardInstanceId from the sender.
    /// </summary>
    private void Raise(Action<CardListItemUIController> action)
    {
        if (action != null) action(this);
    }

    /// <summary>
    /// Keeps the sprites for later updates and shows only the button named <paramref name="buttonName"/>.
    /// </summary>
    public void Init(Dictionary<string, SpriteInfo> spriteDict, string buttonName)
    {
        _spriteDict = spriteDict;
        foreach (var button in new UIButton[] { TrainingButton, JoinBattleTeamButton, SelectButton })
        {
            // A button shows only when its name equals buttonName, so a name matching none of the
            // three hides them all.
            button.gameObject.SetActive(button.name == buttonName);
        }
        // Init also clears the selected mark, so a reused row starts unselected.
        SetSelected(false);
    }

    public void UpdateWithCardInstanceItem(ClientCardInfo card)
    {
        CardInstanceId = card.CardInstanceId;
        SpriteInfo sprite;
        // A missing dictionary, or a picture key that is not in it, leaves the sprite as it was,
        // showing whatever this row showed before.
        if (_spriteDict != null && _spriteDict.TryGetValue(card.confCardPictureInfo.LongPicRes, out sprite))
        {
            PictureSprite.atlas = sprite.atlas;
            PictureSprite.spriteName = sprite.spriteName;
        }
        NameLabel.text = card.CardName;
        LevelLabel.text = card.Level.ToString();
        StarLabel.text = card.Star.ToString();
        // An evolution level of 0 or below shows nothing; for example, EvolutionLevel 3 shows
        // "+3".
        EvolutionLabel.text = card.EvolutionLevel > 0 ? "+" + card.EvolutionLevel : string.Empty;
        InBattleTeamTag.SetActive(card.IsInBattleTeam());
        LockTag.SetActive(card.IsLock);
    }

    public void SetSelected(bool isSelected)
    {
        SelectedTag.SetActive(isSelected);
    }

    public override void ClearContext()
    {
        base.ClearContext();
        EventOnPictureSpriteClick = null;
        EventOnTrainingButtonClick = null;
        EventOnJoinBattleTeamButtonClick = null;
        EventOnSelectButtonClick = null;
    }
}
