// Stand-in for the AnySDK platform SDK (sign-in and billing services that can't be had here).
// Sign-in gives a guest user id for this device, whose token the game server stand-in accepts;
// billing never takes money: every payment is answered unpaid unless a test sets RechargeResult.
// It implements the game's ISDKProvider, so it is compiled into src/ProjectM.csproj.
using System;
using Quaterex.ProjectM.SDK;
using UnityEngine;

namespace anysdk
{
    public class AnySDK : MonoBehaviour, ISDKProvider
    {
        /// <summary>
        /// What a payment is answered with. Only a test may change it.
        /// </summary>
        public static SDKManager.SDKRechargeRet RechargeResult = SDKManager.SDKRechargeRet.CancelByPlayer;

        public string GetDeviceId()
        {
            return "device_" + Environment.MachineName;
        }

        public void StartInit()
        {
            SDKManager.instance.OnInitEnd(0, string.Empty);
        }

        public void StartSDKLogin()
        {
            string uid = "guest_" + Environment.MachineName;
            SDKManager.instance.OnSDKLoginEnd(0, uid, uid);
        }

        public void CreateGameRole(string roledId, string roleName, string roleLevel, int serverId, string serverName)
        {
        }

        public void SwitchAccount()
        {
            StartSDKLogin();
        }

        public void StartSDKRecharge(int rechargeId, int gameCurrency, int needPayRMB, string gameOrderId)
        {
            SDKManager.instance.OnSDKRechargeEnd(RechargeResult);
        }

        public void EnterGameForum() { }

        public void ShowSDKToolbar(bool show) { }

        public void AntiAddictionQuery() { }

        public void RealNameRegister() { }

        public void ExitGame() { }
    }
}
