/*
 * Drives the opponent selection screen. It shows an energy bar and a today's-wins bar, with up to
 * three reward boxes placed along the wins bar at their required win counts. It also holds two
 * groups of four opponent slots, one for robot NPCs and one for players. The slot arrays are built
 * lazily, and each slot's OpponentIndex is set to its position in its group. The caller subscribes
 * to rob and box clicks through the Reg methods. The top buttons raise parameterless events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;

public class KongfuOpponentSelectUIController : UIControllerBase
{
    #region UI Components
    [AutoBind("ReturnButton")]
    public UIButton returnButton;

    [AutoBind("MainUIButton")]
    public UIButton mainUIButton;

    [AutoBind("InfoButton")]
    public UIButton infoButton;

    [AutoBind("RefreshButton")]
    public UIButton refreshButton;

    [AutoBind("EnergyProgressBar")]
    public UIProgressBar energyProgressBar;

    [AutoBind("EnergyValueLabel")]
    public UILabel energyValueLabel;

    [AutoBind("TodayWinNumberValueLabel")]
    public UILabel todayWinNumberValueLabel;

    [AutoBind("StarProgressBar")]
    public UIProgressBar starProgressBar;

    [AutoBind("StarProgressBarFront")]
    public UISprite starProgressBarFront;

    /// <summary>
    /// Opponent1 to Opponent4 form the NPC group and Opponent5 to Opponent8 form the player group.
    /// Positions restart at 0 in each group.
    /// </summary>
    [AutoBind("Opponent1")]
    public KongfuOpponentSelectEnemyItemController opponentNpc_1;

    [AutoBind("Opponent2")]
    public KongfuOpponentSelectEnemyItemController opponentNpc_2;

    [AutoBind("Opponent3")]
    public KongfuOpponentSelectEnemyItemController opponentNpc_3;

    [AutoBind("Opponent4")]
    public KongfuOpponentSelectEnemyItemController opponentNpc_4;

    [AutoBind("Opponent5")]
    public KongfuOpponentSelectEnemyItemController opponentPlayer_1;

    [AutoBind("Opponent6")]
    public KongfuOpponentSelectEnemyItemController opponentPlayer_2;

    [AutoBind("Opponent7")]
    public KongfuOpponentSelectEnemyItemController opponentPlayer_3;

    [AutoBind("Opponent8")]
    public KongfuOpponentSelectEnemyItemController opponentPlayer_4;

    [AutoBind("ItemBox1")]
    public KongfuOpponentSelectBoxItemController itemBox1;

    [AutoBind("ItemBox2")]
    public KongfuOpponentSelectBoxItemController itemBox2;

    [AutoBind("ItemBox3")]
    public KongfuOpponentSelectBoxItemController itemBox3;
    #endregion
    #region Events
    [HideInInspector]
    public event Action eventOnReturnButtonClick;

    [HideInInspector]
    public event Action eventOnMainUIButtonClick;

    [HideInInspector]
    public event Action eventOnInfoButtonClick;

    [HideInInspector]
    public event Action eventOnRefreshButtonClick;
    #endregion

    #region Private Fields

    /// <summary>
    /// These stay null until the matching private getter first builds them.
    /// </summary>
    private KongfuOpponentSelectBoxItemController[] _boxItemList;
    private KongfuOpponentSelectEnemyItemController[] _opponentNpcList;
    private KongfuOpponentSelectEnemyItemController[] _opponentPlayerList;
    #endregion

    #region Unity Event Methods

    void Awake()
    {
        UIEventListener.Get(returnButton.gameObject).onClick += OnReturnButtonClick;
        UIEventListener.Get(mainUIButton.gameObject).onClick += OnMainUIButtonClick;
        UIEventListener.Get(infoButton.gameObject).onClick += OnInfoButtonClick;
        UIEventListener.Get(refreshButton.gameObject).onClick += OnRefreshButtonClick;
    }
    #endregion
    #region Public Methods
    /// <summary>
    /// Clears this screen's events, then the rob event on each NPC slot and the click event on each
    /// box.
    /// </summary>
    public override void ClearContext()
    {
        eventOnInfoButtonClick = null;
        eventOnMainUIButtonClick = null;
        eventOnRefreshButtonClick = null;
        eventOnReturnButtonClick = null;

        //对手节点
        foreach (var opponentItemController in opponentNpcList)
        {
            opponentItemController.ClearContext();
        }

        //宝箱节点
        foreach (var boxItemController in boxItemList)
        {
            boxItemController.ClearContext();
        }
    }

    public void SetEnergyValue(int curr, int max)
    {
        energyValueLabel.text = string.Format("{0}/{1}", curr.ToString(), max.ToString());
        // For example, 30 of 120 gives 0.25. A max of 0 yields a non-finite value, or NaN when
        // curr is also 0.
        energyProgressBar.value = (float)curr / (float)max;
    }

    public void SetTodayWinCount(int winCount, int maxCount)
    {
        todayWinNumberValueLabel.text = winCount.ToString();
        // 4 wins of 8 sets the bar to 0.5. As with energy, maxCount must not be 0.
        starProgressBar.value = (float)winCount / (float)maxCount;
    }

    /// <summary>
    /// All eight slots are hidden first, so only slots named in enemyList end up visible.
    /// </summary>
    public void UpdateOpponentEnemys(List<ProKongfuRobPlayerInfo> enemyList, 
        Dictionary<uint, List<SpriteInfo>> enemyCards)
    {
        //隐藏不用的对手节点
        foreach (var opponentItemController in opponentNpcList)
        {
            opponentItemController.gameObject.SetActive(false);
        }
        
        foreach (var opponentItemController in opponentPlayerList)
        {
            opponentItemController.gameObject.SetActive(false);
        }

        foreach (var enemyInfo in enemyList)
        {
            // IsRobotNpc picks the group and Index picks the slot, so Index must be 0 to 3.
            // enemyCards must contain Index as a key, or the dictionary indexer throws
            // KeyNotFoundException.
            var opponentItem = enemyInfo.IsRobotNpc ? opponentNpcList[enemyInfo.Index]:opponentPlayerList[enemyInfo.Index];

            opponentItem.gameObject.SetActive(true);
            opponentItem.SetPlayerCards(enemyCards[enemyInfo.Index]);
            opponentItem.SetPlayerLevel(enemyInfo.PlayerLevel);
            opponentItem.SetPlayerName (enemyInfo.PlayerName);
        }

    }

    public void SetWinRewardBoxInfo(List<KeyValuePair<int,int>> boxIdAndNeedWinCount, List<byte> boxStates, int maxWinCount)
    {
        // At most three boxes are set. boxStates needs at least count entries.
        int count = Math.Min(boxItemList.Length, boxIdAndNeedWinCount.Count);

        //宝箱节点
        for (int index = 0; index < count; index ++)
        {
            boxItemList[index].SetBoxItemId(boxIdAndNeedWinCount[index].Key);
            boxItemList[index].SetBoxState(boxStates[index]);
            boxItemList[index].SetBoxIndex(index);
            // The box label shows the win count needed to reach it, not the current win count.
            boxItemList[index].SetWinCountInfo(boxIdAndNeedWinCount[index].Value);

            //计算宝箱位置
            UnityEngine.Vector3 pos = new UnityEngine.Vector3(
            (int)(-(starProgressBarFront.width/2f) + 
            starProgressBarFront.width*((float)boxIdAndNeedWinCount[index].Value/(float)maxWinCount)),
            boxItemList[index].transform.localPosition.y);

            boxItemList[index].SetBoxPosition(pos);
        }
    }

    /// <summary>
    /// Removing before adding means repeated registration of the same delegate leaves one
    /// subscription per slot, not duplicates.
    /// </summary>
    public void RegOpponentRobButtonClickEvent(Action<KongfuOpponentSelectEnemyItemController> action)
    {
        foreach (var opponentNpc in opponentNpcList)
        {
            opponentNpc.eventOnRobButtonClick -= action;
            opponentNpc.eventOnRobButtonClick += action;
        }

        foreach (var opponentPlayer in opponentPlayerList)
        {
            opponentPlayer.eventOnRobButtonClick -= action;
            opponentPlayer.eventOnRobButtonClick += action;
        }
    }

    /// <summary>
    /// Uses the same remove-then-add pattern, so each box calls the action once per click.
    /// </summary>
    public void RegBoxItemClickEvent(Action<KongfuOpponentSelectBoxItemController> action)
    {
        foreach (var item in boxItemList)
        {
            item.eventOnBoxItemClick -= action;
            item.eventOnBoxItemClick += action;
        }
    }
    #endregion

    #region Private Methods
    void OnReturnButtonClick(UnityEngine.GameObject go)
    {
        if (eventOnReturnButtonClick != null)
        { 
            eventOnReturnButtonClick ();
        }
    }

    void OnMainUIButtonClick(UnityEngine.GameObject go)
    {
        if(eventOnMainUIButtonClick!=null)
        {
            eventOnMainUIButtonClick();
        }
    }

    void OnInfoButtonClick(UnityEngine.GameObject go)
    {
        if(eventOnInfoButtonClick!=null)
        {
            eventOnInfoButtonClick();
        }
    }

    void OnRefreshButtonClick(UnityEngine.GameObject go)
    {
        if (eventOnRefreshButtonClick != null)
        {
            eventOnRefreshButtonClick();
        }
    }
    #endregion

    #region Private Properties
    [HideInInspector]
    KongfuOpponentSelectBoxItemController[] boxItemList
    {
        get
        {
            if (_boxItemList == null)
            {
                // Array order matches the required-win-count list order in SetWinRewardBoxInfo,
                // where position 0 is ItemBox1.
                _boxItemList = new KongfuOpponentSelectBoxItemController[] { itemBox1, itemBox2, itemBox3 };
            }
            return _boxItemList;
        }
    }

    KongfuOpponentSelectEnemyItemController[] opponentNpcList
    {
        get
        {
            if (_opponentNpcList == null)
            {
                // This order fixes the mapping from the server Index to a slot. Each slot's
                // OpponentIndex is set to its position, 0 to 3.
                _opponentNpcList = new KongfuOpponentSelectEnemyItemController[] { opponentNpc_1, opponentNpc_2, opponentNpc_3, opponentNpc_4 };

                for (uint index = 0; index < _opponentNpcList.Length; index++)
                {
                    _opponentNpcList[index].OpponentIndex = index;
                }
            }

            return _opponentNpcList;
        }
    }

    KongfuOpponentSelectEnemyItemController[] opponentPlayerList
    {
        get
        {
            if (_opponentPlayerList == null)
            {
                // Built the same way as the NPC group, so player slot positions also run 0 to 3.
                _opponentPlayerList = new KongfuOpponentSelectEnemyItemController[] { 
                    opponentPlayer_1, opponentPlayer_2, opponentPlayer_3, opponentPlayer_4 };

                for (uint index = 0; index < _opponentPlayerList.Length; index++)
                {
                    _opponentPlayerList[index].OpponentIndex = index;
                }
            }

            return _opponentPlayerList;
        }
    }
    #endregion
}
