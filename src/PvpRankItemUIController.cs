/*
 * Displays one row of the arena ranking: team name, level, rank and up to five character heads.
 * SetPlayerItemInfo stores the row's data so that a subscriber to eventOnCheckButtonClick receives
 * the whole controller when the check button is pressed. GetHeight reports the row widget's
 * height.
 */
using UnityEngine;
using System.Collections.Generic;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.Core;

public class PvpRankItemUIController : UIControllerBase
{
    [AutoBind("BattleTeamNameLabel")]
    public UILabel battleTeamNameLabel;

    [AutoBind("CharacterHead01")]
    public UISprite characterHead01;

    [AutoBind("CharacterHead02")]
    public UISprite characterHead02;

    [AutoBind("CharacterHead03")]
    public UISprite characterHead03;

    [AutoBind("CharacterHead04")]
    public UISprite characterHead04;

    [AutoBind("CharacterHead05")]
    public UISprite characterHead05;

    [AutoBind("LVValue")]
    public UILabel levelLabel;

    [AutoBind("RankValueLabel")]
    public UILabel rankValueLabel;

    [AutoBind("CheckButton")]
    public UIButton checkButton;

    [AutoBind("ContainerWidget")]
    public UIWidget containWidget;

    [field: HideInInspector]
    public event System.Action<PvpRankItemUIController> eventOnCheckButtonClick;

    [HideInInspector]
    public ProArenaPlayerRankInfo playerInfo;

    void Awake()
    {
        UIEventListener.Get(checkButton.gameObject).onClick += OnCheckButtonClick;
    }

    public override void ClearContext()
    {
        eventOnCheckButtonClick = null;
    }

    public void SetPlayerItemInfo(ProArenaPlayerRankInfo playerInfo)
    {
        this.playerInfo = playerInfo;
    }

    public void SetPlayerLevel(uint level)
    {
        levelLabel.text = "Lv." + level.ToString();
    }

    public void SetPlayerName(string name)
    {
        battleTeamNameLabel.text = name;
    }

    public void SetPlayerRank(int rank)
    {
        rankValueLabel.text = rank.ToString();
    }

    /// <summary>
    /// Slot i shows the head whose key is i in the dictionary. Only keys 0 to 4 are read. Missing
    /// keys hide the slot. A key with a null value leaves the slot visible but clears its atlas.
    /// For example, keys {0, 2} show heads 1 and 3 and hide the other three.
    /// </summary>
    public void SetBattleTeam(Dictionary<int, SpriteInfo> spriteList)
    {
        UISprite[] spriteArray = new UISprite[] { characterHead01, characterHead02, characterHead03, characterHead04, characterHead05 };

        for (int i = 0; i < spriteArray.Length; i++)
        {
            SpriteInfo value = null;
            if (spriteList.TryGetValue(i, out value))
            {
                spriteArray[i].gameObject.SetActive(true);
                if (value != null)
                {
                    spriteArray[i].atlas = value.atlas;
                    spriteArray[i].spriteName = value.spriteName;
                }
                else
                {
                    spriteArray[i].atlas = null;
                }
            }
            else
            {
                spriteArray[i].gameObject.SetActive(false);
            }
        }
    }

    public void ClearCheckButtonClickEvent()
    {
        eventOnCheckButtonClick = null;
    }

    public int GetHeight()
    {
        return containWidget.height;
    }

    /// <summary>
    /// The controller passes itself, so a handler can read playerInfo from the row that was
    /// clicked.
    /// </summary>
    void OnCheckButtonClick(GameObject go)
    {
        if (eventOnCheckButtonClick != null)
        {
            eventOnCheckButtonClick(this);
        }
    }
}
