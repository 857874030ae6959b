/*
 * Shows one opponent slot with its name, level and up to three character head sprites. The rob
 * button raises an event that carries this controller. A handler can read OpponentIndex, which the
 * parent screen sets when it builds its slot arrays, and PlayerName, which SetPlayerName sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Core;

public class KongfuOpponentSelectEnemyItemController : UIControllerBase
{
    #region UI Components
    [AutoBind("LevelInfo")]
    public UnityEngine.GameObject levelInfo;

    [AutoBind("LvValueLabel")]
    public UILabel levelLabel;

    [AutoBind("OpponentNameLabel")]
    public UILabel opponentNameLabel;

    [AutoBind("CharacterHeadSprite1")]
    public UISprite characterHeadSprite_1;

    [AutoBind("CharacterHeadSprite2")]
    public UISprite characterHeadSprite_2;

    [AutoBind("CharacterHeadSprite3")]
    public UISprite characterHeadSprite_3;

    [AutoBind("RobButton")]
    public UIButton robButton;
    #endregion

    #region Public Properties
    /// <summary>
    /// 对手索引
    /// </summary>
    [HideInInspector]
    public uint OpponentIndex {get; set; }

    [HideInInspector]
    public string PlayerName { get; set; }
    #endregion

    #region Events
    /// <summary>
    /// Passes this controller so one handler shared by all slots can read OpponentIndex and
    /// PlayerName.
    /// </summary>
    [HideInInspector]
    public event Action<KongfuOpponentSelectEnemyItemController> eventOnRobButtonClick;
    #endregion

    #region Unity Event Methods
    void Awake()
    {
        UIEventListener.Get(robButton.gameObject).onClick += OnRobButtonClick;
    }
    #endregion

    #region Public Methods
    public override void ClearContext()
    {
        eventOnRobButtonClick = null;
    }

    /// <summary>
    /// The name is kept in PlayerName as well as the label so click handlers can read it without
    /// touching the UI.
    /// </summary>
    public void SetPlayerName(string name)
    {
        opponentNameLabel.text = name;
        this.PlayerName = name;
    }

    public void SetPlayerLevel(uint level)
    {
        // Level 12 shows as "Lv." on one line and "12" on the next.
        levelLabel.text = "Lv." + "\n" + level.ToString();
    }

    public void SetPlayerCards(List<SpriteInfo> spriteList)
    {
        UISprite[] playerCardSprites = new UISprite[] { 
            characterHeadSprite_1, characterHeadSprite_2, characterHeadSprite_3 };

        //隐藏不用的卡牌
        foreach (var cardSprite in playerCardSprites)
        {
            cardSprite.gameObject.SetActive(false);
        }

        // Fills up to three heads. Fewer entries leave the rest hidden, and a null entry shows the
        // head with its atlas cleared.
        int count = Math.Min(playerCardSprites.Length, spriteList.Count);
        for (int index = 0; index < count; index++)
        {
            playerCardSprites[index].gameObject.SetActive(true);
            if (spriteList[index] != null)
            {
                playerCardSprites[index].atlas = spriteList[index].atlas;
                playerCardSprites[index].spriteName = spriteList[index].spriteName;
            }
            else
            {
                playerCardSprites[index].atlas = null;
            }
        }
    }
    #endregion

    #region Private Methods

    void OnRobButtonClick(UnityEngine.GameObject go)
    {
        if (eventOnRobButtonClick != null)
        {
            eventOnRobButtonClick(this);
        }
    }
    #endregion
}
