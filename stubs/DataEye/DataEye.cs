// Stand-in for the DataEye analytics SDK (a reporting service that can't be had here).
// It keeps the calls that DataEyeManger makes and reports nothing.
using System.Collections.Generic;

public enum DCReportMode
{
    DC_AFTER_LOGIN,
}

public enum DCTaskType
{
    DC_GuideLine,
}

/// <summary>
/// Every method in these classes has an empty body and keeps nothing, so ids, levels and amounts
/// are dropped, whereas the DataEye SDK records such calls and sends them to its service.
/// </summary>
public static class DCAgent
{
    public static void setReportMode(DCReportMode mode) { }
    public static void initWithAppIdAndChannelId(string appId, string channelId) { }
    public static void onResume() { }
    public static void onPause() { }
    public static void onKillProcessOrExit() { }
}

public static class DCAccount
{
    public static void login(string accountId) { }
    public static void setGameServer(string gameServer) { }
    public static void setLevel(int level) { }
}

public static class DCLevels
{
    public static void begin(int levelNumber, string levelId) { }
    public static void complete(string levelId) { }
    public static void fail(string levelId, string failPoint) { }
}

public static class DCTask
{
    public static void begin(string taskId, DCTaskType taskType) { }
    public static void complete(string taskId) { }
    public static void fail(string taskId, string reason) { }
}

public static class DCItem
{
    public static void buy(string itemId, string itemType, int itemCount, long virtualCurrency, string currencyType, string consumePoint) { }
    public static void get(string itemId, string itemType, int itemCount, string reason) { }
    public static void consume(string itemId, string itemType, int itemCount, string reason) { }
}

public static class DCCoin
{
    public static void setCoinNum(long total, string coinType) { }
    public static void lost(string reason, string coinType, long lost, long left) { }
    public static void gain(string reason, string coinType, long gain, long left) { }
}

public static class DCVirtualCurrency
{
    public static void onCharge(string orderId, double currencyAmount, string currencyType, string paymentType) { }
    public static void onChargeSuccess(string orderId) { }
}

public static class DCEvent
{
    public static void onEvent(string eventId) { }
    public static void onEvent(string eventId, string label) { }
    public static void onEvent(string eventId, Dictionary<string, string> map) { }
}
