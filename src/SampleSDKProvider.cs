/*
 * Implements ISDKProvider with no platform SDK behind it. Init, login, account switch and recharge
 * call straight back into SDKManager with success before they return. As a result, SDKManager's
 * events fire synchronously inside its Start calls.
 */
using Quaterex.ProjectM.SDK;
using UnityEngine;

class SampleSDKProvider : MonoBehaviour, ISDKProvider
{
    void ISDKProvider.StartInit()
    {
        SDKManager.instance.OnInitEnd(0, string.Empty);
    }

    void ISDKProvider.StartSDKLogin()
    {
        // Every login, and every account switch below, reports the same fixed uid "test001" with
        // the login string "?userid=test001".
        SDKManager.instance.OnSDKLoginEnd(0, "test001", "?userid=test001");
    }
    void ISDKProvider.CreateGameRole(string roledId, string roleName, string roleLevel, int serverId, string serverName)
    {
        Debug.Log("SampleSDKProvider::CreateGameRole   Do without");
    }
    void ISDKProvider.SwitchAccount()
    {
        SDKManager.instance.OnSDKLoginEnd(0, "test001", "?userid=test001");
    }

    void ISDKProvider.StartSDKRecharge(int rechargeId, int gameCurrency, int needPayRMB, string gameOrderId)
    {
        // Reports Ok for any arguments without charging anything.
        SDKManager.instance.OnSDKRechargeEnd(SDKManager.SDKRechargeRet.Ok);
    }

    string ISDKProvider.GetDeviceId()
    {
        return "SampleSDKProvider";
    }

    void ISDKProvider.EnterGameForum()
    {

    }

    void ISDKProvider.ShowSDKToolbar(bool show)
    {

    }

    void ISDKProvider.AntiAddictionQuery()
    {

    }

    void ISDKProvider.RealNameRegister()
    {

    }

    void ISDKProvider.ExitGame()
    {
       
    }

    private void Awake()
    {

    }
}
