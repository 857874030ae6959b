/*
 * Bridges the game's SDK interface to Java methods on the current Android activity and turns the
 * activity's replies back into SDKManager callbacks. Outgoing calls all go through javaObj, which
 * Awake sets and StartInit refreshes. Replies arrive as single strings in the NCB methods, which
 * split them on ':' and pass a result code on to SDKManager. The app lifecycle hooks also drive
 * the activity: quitting calls its Quit method, and pausing or resuming toggles the floating
 * toolbar.
 */
using System;
using Quaterex.ProjectM.SDK;
using UnityEngine;

 public class ChinaGameAndroidSDKProvider : MonoBehaviour, ISDKProvider
 {
     private AndroidJavaClass javaClass;
     /// <summary>
     /// Handle to UnityPlayer.currentActivity; every Java call and both lifecycle hooks use it.
     /// </summary>
     private AndroidJavaObject javaObj;

       void ISDKProvider.SwitchAccount()
     {
         Debug.Log("ChinaGameAndroidSDKProvider :: SwitchAccount    Java Call Login");
         javaObj.Call("Login");
     }

     void ISDKProvider.StartInit()
     {
         Debug.Log("ChinaGameAndroidSDKProvider :: StartInit    Java Call Init");
         javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
         javaObj = javaClass.GetStatic<AndroidJavaObject>("currentActivity");
         javaObj.Call("Init");
     }

     void ISDKProvider.StartSDKLogin()
     {
         Debug.Log("ChinaGameAndroidSDKProvider :: StartSDKLogin    Java Call Login");
         javaObj.Call("Login");
     }

     void ISDKProvider.CreateGameRole(string roledId, string roleName, string roleLevel, int serverId, string serverName)
     {
         Debug.Log("ChinaGameAndroidSDK::CreateGameRole   Do without");
     }

     void ISDKProvider.StartSDKRecharge(int rechargeId, int gameCurrency, int needPayRMB, string gameOrderId)
     {
         Debug.Log("ChinaGameAndroidSDKProvider :: StartSDKRecharge    Java Call StartSDKRecharge");
         string userId = Quaterex.ProjectM.Core.GameClient.instance.playerContext.ServerDNName;
         string orderSerial = Quaterex.ProjectM.Core.GameClient.instance.playerContext.ServerDNName;
         
         
         string roleName = Quaterex.ProjectM.Core.GameClient.instance.playerContext.bjName;
         string roleId = Quaterex.ProjectM.Core.GameClient.instance.playerContext.bjName;
         int amonut = needPayRMB;
         string goodsName = "Pay";
         // For example, gameOrderId "A1" and rechargeId 3 become "orderId:A1;recharegeId:3".
         string goodsDesc = string.Format("orderId:{0};recharegeId:{1}", gameOrderId, rechargeId);

         int startGame = 1;


         // The Java method is resolved by name and argument types, so this order and the int types
         // of amount and startGame must match the activity's signature.
         javaObj.Call("StartSDKRecharge", userId, orderSerial, roleName, roleId, amonut, goodsName, goodsDesc, startGame);
     }

     string ISDKProvider.GetDeviceId()
     {
         return SystemInfo.deviceUniqueIdentifier;
     }

     void ISDKProvider.EnterGameForum()
     {
         Debug.LogError("ChinaGame Don't Need GameForum");
     }


     void ISDKProvider.ShowSDKToolbar(bool isShow)
     {
         Debug.Log("ChinaGameAndroidSDKProvider :: ShowSDKToolbar " + isShow);
         ShowSDKToolbarImpl(isShow);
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
         
         javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
         javaObj = javaClass.GetStatic<AndroidJavaObject>("currentActivity");

     }

     private void ShowSDKToolbarImpl(bool isShow)
     {
         if (isShow)
         {
             // Controller views belong to the Android UI thread, so the show or hide call is
             // posted with runOnUiThread instead of being made from Unity's thread.
             javaObj.Call("runOnUiThread", new AndroidJavaRunnable(() =>
             {
                 javaObj.Call("showDragonController");
             }));
         }
         else
         {
             javaObj.Call("runOnUiThread", new AndroidJavaRunnable(() =>
             {
                 javaObj.Call("hideDragonController");
             }));
         }
     }

     private void OnApplicationQuit()
     {
         Debug.Log("ChinaGameAndroidSDKProvider :: OnApplicationQuit    Java Call SDKQuit");
         javaObj.Call("Quit");
     }

     private void OnApplicationPause(bool isPause)
     {
         // Pausing (isPause true) shows the toolbar and resuming hides it, both through the
         // UI-thread path above.
         ShowSDKToolbarImpl(isPause);
     }

     //--------------------------------------------------
     // 游戏层接收SDK层的回调数据
     // Native Call By Back
     //----------------------------------------------------
     private void OnInitEndNCB(string msg)
     {
         // The message text is ignored and init is always reported as success. This sets
         // SDKManager.Inited, which StartSDKLogin requires.
         Debug.Log("ChinaGameAndroidSDKProvider :: OnInitEndNCB");
         SDKManager.instance.OnInitEnd(0, string.Empty);
     }

     private void OnSDKLoginEndNCB(string msg)
     {
         Debug.Log("Meg for SDK: " + msg);
         // Expects "code:uid". For "0:12345", the uid is "12345" and the login string passed on is
         // "?userid=12345".
         if (msg.Split(':')[0] == "0")
         {
             string uid = msg.Split(':')[1];
             SDKManager.instance.OnSDKLoginEnd(0, uid, string.Format("?userid={0}", uid));
             Debug.Log("Login To Game Server :" + uid);
         }
         else
         {
             Debug.Log("SDK Login Fail");
             int code;
             // A non-numeric code such as "abc", or a code that parses to zero without being the
             // literal "0" (such as "00"), becomes -1, so a failure is never reported as 0.
             if (!int.TryParse(msg.Split(':')[0], out code) || code == 0)
             {
                 code = -1;
             }
             SDKManager.instance.OnSDKLoginEnd(code, string.Empty, string.Empty);
         }
     }

     private void OnSDKRechargeEndNCB(string msg)
     {
         Debug.Log("ChinaGameAndroidSDKProvider :: OnSDKRechargeEndNCB:" + msg);
         string[] mss = msg.Split(':');
         // The first ':'-separated field is the result code, and "0" maps to SDKRechargeRet.Ok.
         if (mss[0] == "0")
         {
             SDKManager.instance.OnSDKRechargeEnd(SDKManager.SDKRechargeRet.Ok);
         }
         else
         {
             int temStep = (int)SDKManager.SDKRechargeRet.OthersError;
             // A numeric code is cast straight to SDKRechargeRet, so "1" gives CancelByPlayer and
             // "2" gives NetworkError. A non-numeric code gives OthersError, and numbers outside 0
             // to 5 pass through as unnamed enum values.
             if (!int.TryParse(mss[0], out temStep))
             {
                 temStep = (int)SDKManager.SDKRechargeRet.OthersError;
             }
             SDKManager.instance.OnSDKRechargeEnd((SDKManager.SDKRechargeRet)(temStep));
         }
     }

    

 }
