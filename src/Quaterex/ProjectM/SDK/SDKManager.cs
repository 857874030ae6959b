/*
 * Holds the single SDKManager that sits between game code and the active ISDKProvider. Game code
 * calls the Start methods, which pass the request to the provider, and the provider reports back
 * through the On methods, which raise the matching events. Listeners should therefore subscribe
 * before a call starts. SDK login is refused until OnInitEnd has reported success. The recharge
 * query reports a server order serial through its event, StartSDKRecharge takes such an order id,
 * and the provider answers through OnSDKRechargeEnd.
 */
using System;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Tasks;
using UnityEngine;


namespace Quaterex.ProjectM.SDK
{
    public class SDKManager
    {
        #region SDK 返回结果

        public enum SDKRechargeRet
        {
            Ok = 0,
            CancelByPlayer,
            NetworkError,
            ServerReturnError,
            Submitted,
            OthersError,
        }
        #endregion


        private static SDKManager _instance;
        /// <summary>
        /// Only StartInit sets this field. GetDeviceId off Android, CreateGameRole, SwitchAccount
        /// and StartSDKRecharge call it without a null check, so they need StartInit to have run
        /// first. The toolbar, forum, anti-addiction, real-name and exit wrappers do nothing while
        /// it is null.
        /// </summary>
        private ISDKProvider _provider;

        public event Action<int, string> EventOnInitEnd;
        public event Action<int, string, string> EventOnSDKLoginEnd;
        public event Action<int, string, string> EventOnLoginAgentLoginEnd;
        public event Action<int, string> EventOnQueryGameServerRechargeOrderIdEnd;
        public event Action<SDKRechargeRet> EventOnSDKRechargeEnd;
        public event Action EventOnAppReturn;
        public event Action EventOnLeavePlatform;

        private string _gameOrderId;

        public string GetDeviceId()
        {
            // On Android, Unity's own device id is returned without asking the provider, so this
            // works even before StartInit. Elsewhere the provider's id is used, such as
            // "SampleSDKProvider" from the sample provider.
            if (Application.platform == RuntimePlatform.Android)
            {
                return SystemInfo.deviceUniqueIdentifier;
            }
            else
            {
                return _provider.GetDeviceId();
            }
        }

        // 初始化
        public void StartInit(ISDKProvider provider)
        {
            Debug.Log("SDKManager.StartInit");
            // The provider is stored before its StartInit runs because a provider may answer
            // synchronously, as the sample provider does by calling OnInitEnd from inside
            // StartInit.
            _provider = provider;
            _provider.StartInit();
        }

        public void OnInitEnd(int ret, string msg)
        {
            Debug.Log(string.Format("SDKManager.OnInitEnd {0} {1}", ret, msg));
            // A non-zero ret leaves Inited unchanged, and Inited is never reset to false here, so
            // a later failure does not undo an earlier success.
            if (ret == 0)
            {
                Inited = true;
            }

            if (EventOnInitEnd != null)
            {
                EventOnInitEnd(ret, msg);
            }
        }

        // 登陆SDK
        public bool StartSDKLogin()
        {
            Debug.Log(string.Format("SDKManager.StartSDKLogin"));
            DataEyeManger.instance.OnEvent("StartSDKLogin");
            // Returns false without calling the provider until OnInitEnd has reported success; the
            // analytics event above is sent either way.
            if (!Inited)
            {
                return false;
            }
            _provider.StartSDKLogin();
            return true;
        }

        public void OnSDKLoginEnd(int ret, string uid, string loginAgentLoginString)
        {
            Debug.Log(string.Format("SDKManager.OnSDKLoginEnd {0} {1} {2}", ret, uid, loginAgentLoginString));
            if (EventOnSDKLoginEnd != null)
            {
                EventOnSDKLoginEnd(ret, uid, loginAgentLoginString);
            }
        }

        public void StartLoginAgentLogin(string uid, string loginString)
        {
            Debug.Log(string.Format("SDKManager.StartLoginAgentLogin"));
            try
            {
                const int ret = 0;
                // The login string from OnSDKLoginEnd (such as "?userid=12345") is passed through
                // unchanged as the auth token with ret 0. The catch block reports -1 with empty
                // strings instead.
                string authToken = loginString;
                OnLoginAgentLoginEnd(ret, uid, authToken);
                return;
            }
            catch (Exception exception)
            {
                Debug.LogError("StartLoginAgentLogin fail " + exception);
                OnLoginAgentLoginEnd(-1, string.Empty, string.Empty);
            }
        }

        private void OnLoginAgentLoginEnd(int ret, string uid, string authToken)
        {
            Debug.Log(string.Format("SDKManager.OnSDKLoginEnd {0} {1} {2}", ret, uid, authToken));
            if (EventOnLoginAgentLoginEnd != null)
            {
                EventOnLoginAgentLoginEnd(ret, uid, authToken);
            }
        }
        public void CreateGameRole(string roledId, string roleName, string roleLevel, int serverId, string serverName)
        {
            _provider.CreateGameRole( roledId,  roleName,  roleLevel,  serverId,  serverName);
        }
        public void SwitchAccount()
        {
            Debug.Log(string.Format("SDKManager.SwitchAccount"));
            _provider.SwitchAccount();
        }

        public void StartQueryGameServerRechargeOrderId()
        {
            Debug.Log(string.Format("SDKManager.StartQueryGameServerRechargeOrderId"));
            var t = new MallRechargeOrderSerialReqNetTask();
            // The handler reads the task's outcome when it stops. Success reports 0 with the ack's
            // OrderSerial, and any other stop reports -1 with a null id.
            t.onStop += task =>
                {
                    var t2 = task as MallRechargeOrderSerialReqNetTask;
                    if (t2.isSuccess)
                    {
                        OnQueryGameServerRechargeOrderIdEnd(0, t2.Msg.OrderSerial);
                    }
                    else
                    {
                        OnQueryGameServerRechargeOrderIdEnd(-1, null);
                    }
                };
            t.Start();
        }

        public void OnQueryGameServerRechargeOrderIdEnd(int ret, string gameOrderId)
        {
            Debug.Log(string.Format("SDKManager.OnQueryGameServerRechargeOrderIdEnd {0} {1}", ret, gameOrderId));
            if (EventOnQueryGameServerRechargeOrderIdEnd != null)
            {
                EventOnQueryGameServerRechargeOrderIdEnd(ret, gameOrderId);
            }
        }

        public void StartSDKRecharge(int rechargeId, int gameCurrency, int needPayRMB, string gameOrderId)
        {
            Debug.Log(string.Format("SDKManager.StartSDKPayForProduct {0} {1} {2}", rechargeId, needPayRMB, gameOrderId));
            _gameOrderId = gameOrderId;
            // The analytics charge is recorded with the order id and amount before the provider
            // starts the payment, so it is logged whatever the payment's result.
            DataEyeManger.instance.OnCharge(gameOrderId, needPayRMB);
            _provider.StartSDKRecharge(rechargeId, gameCurrency, needPayRMB, gameOrderId);
            return;
        }

        /// <summary>
        /// SDK充值结束
        /// </summary>
        /// <param name="ret">SDK返回结果</param>
        public void OnSDKRechargeEnd(SDKRechargeRet ret)
        {
            Debug.Log(string.Format("SDKManager.OnSDKRechargeEnd {0}", ret));
            if (EventOnSDKRechargeEnd != null)
            {
                EventOnSDKRechargeEnd(ret);
            }
        }

        private void ParseLoginAgentResponse(string resString, out int ret, out string uid, out string authToken)
        {
            // The input is either the literal "Fail", which gives ret -1 and empty strings, or
            // JSON such as {"ext":"tok","common":{"uid":"42","user_sdk":"ch"}}. That example gives
            // authToken "tok" and uid "42", and sets GameClient.instance.ChannelID to "ch".
            if (resString == "Fail")
            {
                ret = -1;
                uid = string.Empty;
                authToken = string.Empty;
            }
            else
            {
                ret = 0;
                Newtonsoft.Json.Linq.JObject jo = Newtonsoft.Json.Linq.JObject.Parse(resString);
                Newtonsoft.Json.Linq.JProperty extProperty = jo.Property("ext");
                authToken = (string)extProperty.Value;
                // The "common" value is parsed again from its text, so it may be a nested object
                // or a string holding JSON. If any of "ext", "common", "uid" or "user_sdk" is
                // missing, Property returns null and the next access throws.
                Newtonsoft.Json.Linq.JObject commonObj = Newtonsoft.Json.Linq.JObject.Parse(jo.Property("common").Value.ToString());
                Newtonsoft.Json.Linq.JProperty uidProperty = commonObj.Property("uid");
                uid = (string)uidProperty.Value;


                Newtonsoft.Json.Linq.JProperty ChannelId = commonObj.Property("user_sdk");
                GameClient.instance.ChannelID = (string)ChannelId.Value;

            }
        }

        public ISDKProvider FindSDKProvider()
        {
            ISDKProvider provider = null;
            if (provider == null)
            {
                // Creates a new GameObject named SDKRoot with an anysdk.AnySDK component and
                // returns that component as the provider.
                var go = new GameObject("SDKRoot", typeof(anysdk.AnySDK));
                provider = go.GetComponent<anysdk.AnySDK>();
            }
            return provider;
        }

        public void OnAppReturn()
        {
            Debug.WriteLine("SDKManager.OnAppReturn:");
            if (EventOnAppReturn != null)
            {
                EventOnAppReturn();
            }
        }
        public void OnPlayerLeavePlatform()
        {
            if (EventOnLeavePlatform != null)
            {
                EventOnLeavePlatform();
            }
        }

        public void OnPlayerLogoutPlatform()
        {
            Debug.Log("SDKManager::OnPlayerLogoutPlatform");
            ShowSDKToolbar(false);
            Debug.Log("SDKManager::OnPlayerLogoutPlatform" + GameClient.instance.HasLogined());
            // When the player is not logged in, only the toolbar is hidden. Otherwise, if a
            // LoginTask is already running, only MainSceneUITask.ReturnToLoginNow is set; if none
            // is running, LoginTask.ReturnToLogin is called directly.
            if (GameClient.instance.HasLogined())
            {
                var loginTask = TaskManager.instance.FindTask(typeof(LoginTask).Name);
                Debug.Log("SDKManager::loginTask" + loginTask);
                if (loginTask != null)
                {
                    MainSceneUITask.ReturnToLoginNow = true;
                    Debug.Log("SDKManager:: MainSceneUITask.ReturnToLoginNow" + MainSceneUITask.ReturnToLoginNow);
                }
                else
                {
                    LoginTask.ReturnToLogin();
                }
            }
        }

        public static SDKManager instance
        {
            get
            {
                // The instance is created lazily on first access and is never cleared in this
                // class.
                if (_instance == null)
                {
                    _instance = new SDKManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Becomes true only through OnInitEnd with ret 0 and is not reset anywhere in this class.
        /// </summary>
        public bool Inited { get; private set; }

        public void EnterGameForum()
        {
            if (_provider != null)
            {
                _provider.EnterGameForum();
            }
        }

        public void ShowSDKToolbar(bool show)
        {
            if (_provider != null)
            {
                _provider.ShowSDKToolbar(show);
            }
        }

        public void AntiAddictionQuery()
        {
            if (_provider != null)
            {
                _provider.AntiAddictionQuery();
            }
        }

        public void RealNameRegister()
        {
            if (_provider != null)
            {
                _provider.RealNameRegister();
            }
        }

        public void ExitGame()
        {
            if (_provider != null)
            {
                _provider.ExitGame();
            }
        }
    }
}
