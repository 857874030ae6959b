/*
 * Forwards game analytics calls to the DC* agent, account, level, task, item, coin, currency and
 * event APIs. Every method but the property first checks the client preferences' WorkWithDataEye
 * flag and returns without effect when it is false. Awake stores the component in a static field
 * that the instance property hands out, so other code reaches these methods through
 * DataEyeManger.instance. Init sets the report mode, registers the app id and channel, and resumes
 * the session; OnLoginSuccess then sends the account, server, level and both currency balances.
 * Unity's pause and quit callbacks keep the agent's session state in step with the app.
 */
using UnityEngine;
using System.Collections.Generic;

using Quaterex.ProjectM.Config;
public class DataEyeManger : MonoBehaviour
{
    public static string APPID = "YOUR_DATAEYE_APP_ID";
    /// <summary>
    /// Set by Awake, so the last component to wake wins; nothing here clears it.
    /// </summary>
    private static DataEyeManger _instance;
    void Start()
    {

    }
    public void Init()
    {
        if (!Quaterex.ProjectM.Core.GameClient.instance.preferences.WorkWithDataEye)
            return;

        // The mode is chosen before initialising, and OnLoginSuccess later supplies the account
        // login.
        DCAgent.setReportMode(DCReportMode.DC_AFTER_LOGIN);
        DCAgent.initWithAppIdAndChannelId(APPID, channelName);

        // Opens the session at once; OnApplicationPause then pairs onPause and onResume as the app
        // leaves and returns.
        DCAgent.onResume();
    }

    /// <summary>
    /// Unity passes true when the app is paused and false when it resumes, and each value maps to
    /// the matching agent call.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (!Quaterex.ProjectM.Core.GameClient.instance.preferences.WorkWithDataEye)
            return;
        if (pauseStatus)
        {
            DCAgent.onPause();
        }
        else
        {
            DCAgent.onResume();
        }
    }

    void OnApplicationQuit()
    {
        if (!Quaterex.ProjectM.Core.GameClient.instance.preferences.WorkWithDataEye)
            return;
        DCAgent.onKillProcessOrExit();
    }

    public  void OnLoginSuccess()
    {
        if (!Quaterex.ProjectM.Core.GameClient.instance.preferences.WorkWithDataEye)
            return;

        // The account id joins ChannelID and UserUID by string concatenation, so channel 12 and
        // user 345 give "12345".
        DCAccount.login(Quaterex.ProjectM.Core.GameClient.instance.ChannelID + Quaterex.ProjectM.Core.GameClient.instance.UserUID);
        DCAccount.setGameServer(Quaterex.ProjectM.Core.GameClient.instance.playerContext.ServerDNName);
        DCAccount.setLevel(Quaterex.ProjectM.Core.GameClient.instance.playerContext.bjLevel);

        // Both balances go through CoinSetNum, which checks the flag again, under the currency
        // type names GameMoney and GoldMoney.
        CoinSetNum(Quaterex.ProjectM.Core.GameClient.instance.playerContext.gameMoney, "GameMoney");
        CoinSetNum(Quaterex.ProjectM.Core.GameClient.instance.playerContext.goldMoney, "GoldMoney");
        
    }
    /// <summary>
    /// Fixed channel id passed to the agent during Init.
    /// </summary>
    string channelName
    {
        get { return "DC_CHANNEL"; }
    }
    public  void LevelBegin(int levelNumber, string levelId)
    {
        if (!Quaterex.ProjectM.Core.GameClient.instance.preferences.WorkWithDataEye)
            return;
        DCLevels.begin(levelNumber, levelId);
    }


    public  void LevelComplete(string levelId)
    {
        if (!Quaterex.ProjectM.Core.GameClient.instance.preferences.WorkWithDataEye)
            return;
        DCLevels.complete(levelId);
    }
    //参数：关卡Id，失败的原因（例如：玩家不能够打败平底锅，依然处于33级，知道第33次尝试后，通关平底锅关卡，进入34级） 
    public  void LevelFail(string levelId, string failPoint)
    {
        if (!Quaterex.ProjectM.Core.GameClient.instance.preferences.WorkWithDataEye)
            return;
        DCLevels.fail(levelId, failPoint);
    }
    /// <summary>
    /// Sends playerContext.bjLevel rather than the level argument, so that field must already hold
    /// the new level when this is called.
    /// </summary>
    public  void OnLevelUp(int level)
    {
        if (!Quaterex.ProjectM.Core.GameClient.instance.preferences.WorkWithDataEye)
            return;
        DCAccount.setLevel(Quaterex.ProjectM.Core.GameClient.instance.playerContext.bjLevel);
    }

    public  void TaskBegin(string taskName, DCTaskType taskType)
    {
        if (!Quaterex.ProjectM.Core.GameClient.instance.preferences.WorkWithDataEye)
            return;
        DCTask.begin(taskName, taskType);
    }


    public  void TaskFail(string taskName, string reason)
    {
        if (!Quaterex.ProjectM.Core.GameClient.instance.preferences.WorkWithDataEye)
            return;
        DCTask.fail(taskName, reason);
    }
    public  void TaskComplete(string taskName)
    {
        if (!Quaterex.ProjectM.Core.GameClient.instance.preferences.WorkWithDataEye)
            return;
        DCTask.complete(taskName);
    }


    /// <summary>
    /// Arguments pass straight through to DCItem.buy in the same order.
    /// </summary>
    public  void ItemBuy(string itemId, string itemType, int itemCnt, long vituralCurrency, string currencyType, string consumePoint)
    {
        if (!Quaterex.ProjectM.Core.GameClient.instance.preferences.WorkWithDataEye)
            return;
        DCItem.buy(itemId, itemType, itemCnt, vituralCurrency, currencyType, consumePoint);
    }
    public  void ItemGet(string itemId, string itemType, int itemCnt, string reason)
    {
        if (!Quaterex.ProjectM.Core.GameClient.instance.preferences.WorkWithDataEye)
            return;
        DCItem.get(itemId, itemType, itemCnt, reason);
    }
    public  void ItemConsume(string itemId, string itemType, int itemCnt, string reason)
    {
        if (!Quaterex.ProjectM.Core.GameClient.instance.preferences.WorkWithDataEye)
            return;
        DCItem.consume(itemId, itemType, itemCnt, reason);
    }

    public  void CoinSetNum(long coinNum, string coinType)
    {
        if (!Quaterex.ProjectM.Core.GameClient.instance.preferences.WorkWithDataEye)
            return;
        DCCoin.setCoinNum(coinNum, coinType);
    }
    /// <summary>
    /// Lost and left are int while CoinSetNum takes a long, so balances beyond int range can only
    /// be reported through CoinSetNum.
    /// </summary>
    public  void CoinLost(string reason, string coinType, int Lost, int left)
    {
        if (!Quaterex.ProjectM.Core.GameClient.instance.preferences.WorkWithDataEye)
            return;
        DCCoin.lost(reason, coinType, Lost, left);
    }
    public  void CoinGain(string reason, string coinType, int gain, int left)
    {
        if (!Quaterex.ProjectM.Core.GameClient.instance.preferences.WorkWithDataEye)
            return;
        DCCoin.gain(reason, coinType, gain, left);
    }

    public  void OnCharge(string orderId, double currencyAmount)
    {
        if (!Quaterex.ProjectM.Core.GameClient.instance.preferences.WorkWithDataEye)
            return;
        // The currency code is fixed at CNY and the last argument at Unknown; currencyAmount is
        // passed on unchanged.
        DCVirtualCurrency.onCharge(orderId, currencyAmount, "CNY", "Unknown");
    }

    public  void OnChargeSuccess(string orderId)
    {
        if (!Quaterex.ProjectM.Core.GameClient.instance.preferences.WorkWithDataEye)
            return;
        // Logs only after the flag check, so this line appears only while reporting is on.
        Debug.Log("DataEyeManger::OnChargeSuccess");
        DCVirtualCurrency.onChargeSuccess(orderId);
    }


    /// <summary>
    /// Three overloads send an event by name alone, with one label, or with a dictionary of string
    /// parameters.
    /// </summary>
    public  void OnEvent(string eventName)
    {
        if (!Quaterex.ProjectM.Core.GameClient.instance.preferences.WorkWithDataEye)
            return;
        DCEvent.onEvent(eventName);
    }

    public  void OnEvent(string eventName, string label)
    {
        if (!Quaterex.ProjectM.Core.GameClient.instance.preferences.WorkWithDataEye)
            return;
        DCEvent.onEvent(eventName, label);
    }

    public  void OnEvent(string eventName, Dictionary<string, string> dict)
    {
        if (!Quaterex.ProjectM.Core.GameClient.instance.preferences.WorkWithDataEye)
            return;
        DCEvent.onEvent(eventName, dict);
    }

    /// <summary>
    /// Awake runs before any Start in the scene, so other objects' Start methods can already use
    /// instance.
    /// </summary>
    void Awake()
    {
        _instance = this;
    }

    public static DataEyeManger instance
    {
        get
        {
            // When no component has woken, the getter logs an error and still returns null, so the
            // caller fails on first use.
            if (_instance == null)
            {
                Debug.LogError("DataEyeManager is Null!");
            }
            return _instance;
        }
    }
   
}
