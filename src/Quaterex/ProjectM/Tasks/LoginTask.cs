/*
 * Runs the login screen: it checks for and downloads data updates, fetches the server list, lets
 * the player choose a server and an account, then logs in and hands off to the next screen.
 * OnLoadResComplete picks a starting path from the preferences. OnTick then advances the download
 * manager each frame and reacts to changes in its state, until ShowWaitForLoginUI shows the server
 * and account. Button handlers and SDK callbacks lead to StartGameLogin, which registers the
 * network events. The network callbacks then either show a reconnect message or, on
 * OnPlayerInitEndNtf, stop this task and start the opening or main-scene task.
 */
namespace Quaterex.ProjectM.Tasks
{
    using System;
    using System.Collections.Generic;
    using Quaterex.ProjectM.Core;
    using Quaterex.ProjectM.LogicData;
    using Quaterex.ProjectM.Protocol;
    using Quaterex.ProjectM.SDK;
    using UnityEngine;

    /// <summary>
    /// One UI task owning the login layer; most handlers read and write the shared fields below, so
    /// the order of callbacks determines which server and account are used.
    /// </summary>
    internal class LoginTask : UITaskBase
    {
        /// <summary>
        /// Server the next login will connect to; set by ShowWaitForLoginUI or by picking from the
        /// list, and null until one of those runs, which is why the enter-game paths check it.
        /// </summary>
        ServerListItem _loginServer;
        /// <summary>
        /// Account name used for login; loaded from PlayerPrefs, typed in the login input, or set
        /// to the SDK uid on the platform path.
        /// </summary>
        string _userId;
        /// <summary>
        /// Password paired with _userId; used with it to build a token when no SDK token is given.
        /// </summary>
        string _passwd;

        // State
        bool _checkAndUpdating;
        /// <summary>
        /// Download state seen on the previous tick; OnTick compares it with the current state to
        /// detect transitions, so it must only be written inside OnTick.
        /// </summary>
        LavaDownloadManager.StateId _oldDownloadState;
        /// <summary>
        /// Result of the last config MD5 notification; stays false until a notification says
        /// otherwise, which gates OnPlayerInitEndNtf when MD5 validation is forced.
        /// </summary>
        bool _configMd5CheckResult;

        // UIController
        LoginUIController _loginUICtrl
        {
            // The base field is typed generally; the `as` cast yields null if the stored
            // controller is some other type.
            get { return _uiCtrl as LoginUIController; }
            set { _uiCtrl = value; }
        }

        public LoginTask() : base("LoginTask")
        {
        }
        
        /// <summary>
        /// PlayerPrefs keys; all reads and writes below go through these, so renaming one leaves
        /// old stored values unreachable.
        /// </summary>
        static string strPrefKeyForSelectServerId = "SelectServerId";
        static string strPrefKeyForLastLoginServerId = "LastLoginServerId";
        /// <summary>
        /// Holds the previously used server when the player switches servers; written only in
        /// OnLoginByAuthTokenAck.
        /// </summary>
        static string strPrefKeyForLastLoginServerIdSecond = "LastLoginServerIdSecond";
        static string strPrefKeyForAccountName = "AccountName";
        static string strPrefKeyForPassword = "Password";

        /// <summary>
        /// Starts a fresh LoginTask and then clears client state for the return; callers use this
        /// to go back to the login screen from elsewhere.
        /// </summary>
        public static void ReturnToLogin()
        {
            UITaskManager.Instance.StartUITask<LoginTask>(typeof(LoginTask).Name, null);
            GameClient.instance.ClearForReturnToLogin();
        }
        
        protected override bool OnStart()
        {
            Debug.Log("LoginTask::OnStart");
            // SDK login callbacks are subscribed for the whole life of the task and removed in
            // OnStop, so a login finishing after the task stops is not handled here.
            SDKManager.instance.EventOnSDKLoginEnd += OnSDKLoginEnd;
            SDKManager.instance.EventOnLoginAgentLoginEnd += OnLoginAgentLoginEnd;
            SDKManager.instance.EventOnLeavePlatform += OnSDKLeavePlatform;
            return base.OnStart();
        }

         protected override void OnStop()
        {
            Debug.Log("LoginTask::OnStop");
            // Network events are only registered once StartGameLogin runs; removing a handler that
            // was never added is a no-op for C# events, so this is fine on every stop path.
            UnregisterNetEvent();
            _uiCtrl.ClearContext();

            //remove ui layer
            var sceneManager = Quaterex.ProjectM.Core.SceneManager.instance;
            // The layer is popped from the scene stack before being destroyed, the reverse of
            // OnLoadResComplete pushing it.
            sceneManager.RemoveFromStack(_uiLayer);
            Quaterex.ProjectM.Core.SceneManager.instance.DestroyLayer(_uiLayer.name);

            SDKManager.instance.EventOnSDKLoginEnd -= OnSDKLoginEnd;
            SDKManager.instance.EventOnLoginAgentLoginEnd -= OnLoginAgentLoginEnd;
            SDKManager.instance.EventOnLeavePlatform -= OnSDKLeavePlatform;
        }

        /// <summary>
        /// Finds or creates the "LoginUI" layer and reports back through the given delegate when it
        /// has loaded, which leads to OnLoadResComplete.
        /// </summary>
        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            //load ui layer
            _uiLayer = Quaterex.ProjectM.Core.SceneManager.instance.FindOrCreateLayer("LoginUI", ScreenLayerType.UI, ResourcePathHelper.GetResPath("LoginUI"));
            _uiLayer.events += OnLayerLoadFinished;
        }

        protected override void OnLoadResComplete()
        {
            // set ui layer
            var sceneManager = Quaterex.ProjectM.Core.SceneManager.instance;
            sceneManager.PushStack(_uiLayer);

            // The true argument includes inactive children, so the controller is found even if its
            // object starts hidden.
            var arr = _uiLayer.GetComponentsInChildren<LoginUIController>(true);
            if (arr.Length == 0)
            {
                Debug.LogError("Can't find LoginUIController");
                // With no controller, no button events are wired and no update or server flow
                // starts, so the screen stays idle.
                return;
            }

            //register ui event
            _loginUICtrl = arr[0];
            _loginUICtrl.EventOnReconnectButtonClick += OnReconnectButtonClick;
            _loginUICtrl.EventOnEnterGameButtonClick += OnEnterGameButtonClick;
            _loginUICtrl.EventOnRegisterButtonClick += OnRegisterButtonClick;
            _loginUICtrl.EventOnSelectServerButtonClick += OnSelectServerButtonClick;
            _loginUICtrl.EventOnServerItemButtonClick += OnServerItemButtonClick;
            _loginUICtrl.EventOnAccountNameButtonClick += OnAccountNameButtonClick;
            _loginUICtrl.EventOnLoginInputCloseButtonClick += OnLoginInputCloseButtonClick;
            _loginUICtrl.EventOnLoginInputLoginButtonClick += OnLoginInputLoginButtonClick;
            _loginUICtrl.EventOnLoginInputRegisterButtonClick += OnLoginInputRegisterButtonClick;
            _loginUICtrl.EventOnRegisterCloseButtonClick += OnRegisterCloseButtonClick;
            _loginUICtrl.EventOnRegisterAndLoginButtonClick += OnRegisterAndLoginButtonClick;
            _loginUICtrl.EventOnUpdateMsgCancelButtonClick += OnUpdateMsgCancelButtonClick;
            _loginUICtrl.EventOnUpdateMsgConfirmButtonClick += OnUpdateMsgConfirmButtonClick;
            _loginUICtrl.EventOnRedownloadCorfirmButtonClick += OnRedownloadCorfirmButtonClick;
            _loginUICtrl.EventOnServerAnnoucementConfirmButtonClick += OnServerAnnoucementConfirmButtonClick;

            UpdateDynamicDataToView(string.Empty);
            // Input starts unblocked; StartGameLogin blocks it and the failure callbacks unblock
            // it again.
            UnblockUIInput();
            
            _loginUICtrl.SetVersion(GameClient.instance.preferences.ClientVersion);
            AudioManager.Instance.PlayBackGroundMusic(GameClient.instance.preferences.StrMainSceneBackground);

            // Picks the start path: skip updates with a preset IP and port goes straight to the
            // login view; skip updates alone downloads only the server list; otherwise the full
            // update check runs. OnReconnectButtonClick repeats the same choice.
            if (GameClient.instance.preferences.SkipUpdatePatchFiles)
            {
                if (GameClient.instance.preferences.UsePrefIPPort)
                {
                    ShowWaitForLoginUIWithSetting();
                }
                else
                {
                    // Set before the download starts so that OnTick begins ticking the manager and
                    // watching for the server-list result.
                    _checkAndUpdating = true;
                    _loginUICtrl.SwitchMode("LoginMsg");
                    _loginUICtrl.SetLoginMsg(GameClient.instance.preferences.StrDownloadingServerList);
                    LavaDownloadManager.Instance.StartDownloadServerList();
                }
            }
            else
            {
                StartCheckAndUpdate();
            }
        }

        /// <summary>
        /// Both overrides return false, so the base task neither reloads dynamic resources nor
        /// refreshes a dynamic data cache for this screen.
        /// </summary>
        protected override bool IsNeedReloadDynamicRes()
        {
            return false;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return false;
        }

        /// <summary>
        /// Begins the full update check; the flag makes OnTick drive the download manager, and the
        /// manager must be initialised with the root URL before StartDownload.
        /// </summary>
        void StartCheckAndUpdate()
        {
            _checkAndUpdating = true;
            LavaDownloadManager.Instance.Initlize(GameClient.instance.preferences.DownloadRootURL);
            LavaDownloadManager.Instance.StartDownload();

            DataEyeManger.instance.OnEvent("StartCheckAndUpdate");

            _loginUICtrl.SwitchMode("LoginMsg");
            _loginUICtrl.SetLoginMsg(GameClient.instance.preferences.StrCheckingForUpdate);
        }

        /// <summary>
        /// Always returns true. The switch is on the state from the previous tick, while each
        /// branch tests the state after this tick's Tick call, so each branch reacts to a move out
        /// of one phase. For example, old DownloadMD5ForMD5File and new
        /// WaitForStartDownLoadDataFiles shows the update prompt once.
        /// </summary>
        protected override bool OnTick()
        {
            if (_checkAndUpdating)
            {
                // Tick must run before State is read, so the current state reflects this frame's
                // progress.
                LavaDownloadManager.Instance.Tick();
                var oldState = _oldDownloadState;
                _oldDownloadState = LavaDownloadManager.Instance.State;

                switch (oldState)
                {
                    // CheckAndUpdating
                    case LavaDownloadManager.StateId.None:
                    case LavaDownloadManager.StateId.Inited:
                    case LavaDownloadManager.StateId.DownloadMD5ListFile:
                    case LavaDownloadManager.StateId.DownloadMD5ForMD5File:
                        // In the checking phases an error ends the flow: the reconnect message is
                        // shown and ticking stops until the reconnect button restarts it.
                        if (LavaDownloadManager.Instance.ErrCode != LavaDownloadManager.ErrorCode.None)
                        {
                            Debug.LogError("LavaDownloadManager.Instance.ErrCode = " + LavaDownloadManager.Instance.ErrCode);
                            _loginUICtrl.SwitchMode("ReconnectMsg");
                            _loginUICtrl.SetReconnectMsg(GameClient.instance.preferences.StrCheckingForUpdateFail);
                            _checkAndUpdating = false;
                            return true;
                        }
                        else if (LavaDownloadManager.Instance.State == LavaDownloadManager.StateId.WaitForStartDownLoadDataFiles)
                        {
                            // Shows the pending download size and waits; nothing more happens
                            // until OnUpdateMsgConfirmButtonClick starts the data file download.
                            _loginUICtrl.SwitchMode("UpdateConfirmMsg");
                            _loginUICtrl.SetUpdateSize(LavaDownloadManager.Instance.ByteWaitForDownload);

                            DataEyeManger.instance.OnEvent("WaitForStartDownLoadDataFiles");
                        }
                        else if (LavaDownloadManager.Instance.State == LavaDownloadManager.StateId.DataUpdateComplete)
                        {
                            // A downloaded client version that differs from the running one shows
                            // the redownload prompt, whose confirm button quits the app, and the
                            // flow goes no further.
                            if (string.Compare(LavaDownloadManager.Instance.GetDownloadClientVersion(), GameClient.instance.preferences.ClientVersion) != 0)
                            {
                                _loginUICtrl.SwitchMode("RedownloadMsg");
                            }
                            else
                            {
                                if (GameClient.instance.preferences.UsePrefIPPort)
                                {
                                    ShowWaitForLoginUIWithSetting();
                                    // ShowWaitForLoginUIWithSetting clears _checkAndUpdating, so
                                    // ticking stops here.
                                    return true;
                                }
                                else
                                {
                                    DataEyeManger.instance.OnEvent("StartDownloadServerListAfterUpdate");
                                    _loginUICtrl.SetLoginMsg(GameClient.instance.preferences.StrDownloadingServerList);
                                    // The state was already recorded as DataUpdateComplete this
                                    // tick, whose case does nothing; the next tick records the
                                    // state the manager then reports, and the server-list case
                                    // handles it from there.
                                    LavaDownloadManager.Instance.StartDownloadServerList();
                                }
                            }
                        }
                        break;

                    // DownLoadDataFiles
                    case LavaDownloadManager.StateId.WaitForStartDownLoadDataFiles:
                    // Covers waiting for confirmation and active downloading; while waiting with
                    // no error, none of the branches below match, so the prompt simply stays up.
                    case LavaDownloadManager.StateId.DownLoadDataFiles:
                        if (LavaDownloadManager.Instance.ErrCode != LavaDownloadManager.ErrorCode.None)
                        {
                            Debug.LogError("LavaDownloadManager.Instance.ErrCode = " + LavaDownloadManager.Instance.ErrCode);
                            _loginUICtrl.SwitchMode("ReconnectMsg");
                            _loginUICtrl.SetReconnectMsg(GameClient.instance.preferences.StrDownloadingDataFilesFail);
                            _checkAndUpdating = false;
                            return true;
                        }
                        else if (LavaDownloadManager.Instance.State == LavaDownloadManager.StateId.DataUpdateComplete)
                        {
                            if (GameClient.instance.preferences.UsePrefIPPort)
                            {
                                ShowWaitForLoginUIWithSetting();
                                return true;
                            }
                            else
                            {
                                DataEyeManger.instance.OnEvent("StartDownloadServerListAfterUpdate");
                                _loginUICtrl.SetLoginMsg(GameClient.instance.preferences.StrDownloadingServerList);
                                LavaDownloadManager.Instance.StartDownloadServerList();
                            }
                        }
                        else if (LavaDownloadManager.Instance.State == LavaDownloadManager.StateId.DownLoadDataFiles)
                        {
                            _loginUICtrl.SwitchMode("Updateing");
                            _loginUICtrl.SetUpdateMsg(GameClient.instance.preferences.StrDownloadingDataFiles);
                            // The float cast avoids integer division; for example, 5,242,880 of
                            // 20,971,520 bytes gives 0.25 rather than 0. The bar and speed are
                            // refreshed on every tick while the state stays DownLoadDataFiles.
                            _loginUICtrl.SetUpdateProcess((float)LavaDownloadManager.Instance.ByteDownloaded / LavaDownloadManager.Instance.ByteWaitForDownload);
                            _loginUICtrl.SetUpdateSpeed(LavaDownloadManager.Instance.GetDataFilesDownLoadSpeed());
                        }
                        break;

                    // DataDownLoadComplete
                    case LavaDownloadManager.StateId.DataUpdateComplete:
                        // No action; being recorded as the old state only lets the following tick
                        // pick up the server-list phase.
                        break;

                    // DownloadServerList
                    case LavaDownloadManager.StateId.DownloadServerList:
                        if (LavaDownloadManager.Instance.ErrCode != LavaDownloadManager.ErrorCode.None)
                        {
                            Debug.LogError("LavaDownloadManager.Instance.ErrCode = " + LavaDownloadManager.Instance.ErrCode);
                            _loginUICtrl.SwitchMode("ReconnectMsg");
                            _loginUICtrl.SetReconnectMsg(GameClient.instance.preferences.StrDownloadingServerListFail);
                            _checkAndUpdating = false;
                            return true;
                        }
                        else if (LavaDownloadManager.Instance.State == LavaDownloadManager.StateId.DownloadServerListOk)
                        {
                            // Without a default, GetInt returns 0 when the key is absent; that id
                            // is looked up, with the recommended server used when the lookup
                            // yields null.
                            var LastLoginServerId = PlayerPrefs.GetInt(strPrefKeyForLastLoginServerId);
                            var server = LavaDownloadManager.Instance.GetServerListItem(LastLoginServerId);
                            if (server == null)
                            {
                                server = LavaDownloadManager.Instance.GetRecommendServerListItem();
                            }
                            // With neither the last server nor a recommended one, the server-list
                            // failure message is shown as if the download had failed.
                            if (server == null)
                            {
                                Debug.LogError("GetFirstServerListItem = null");
                                _loginUICtrl.SwitchMode("ReconnectMsg");
                                _loginUICtrl.SetReconnectMsg(GameClient.instance.preferences.StrDownloadingServerListFail);
                                _checkAndUpdating = false;
                                return true;
                            }
                            // Ends the update flow: ShowWaitForLoginUI clears _checkAndUpdating
                            // and shows the chosen server.
                            ShowWaitForLoginUI(server);
                        }
                        break;

                    // DownloadServerListOk
                    case LavaDownloadManager.StateId.DownloadServerListOk:
                        // Once the list is loaded nothing more is driven from here; in practice
                        // ticking has already stopped through ShowWaitForLoginUI.
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Moves to the waiting-for-login view for the given server. It stores the server as the
        /// selected one, reloads the saved account and password into the fields, and offers the
        /// register button when no account is saved. Under the platform SDK the account-name button
        /// is hidden, because accounts come from the SDK.
        /// </summary>
        void ShowWaitForLoginUI(ServerListItem server)
        {
            // Stops OnTick from ticking the download manager; every path that reaches the login
            // view goes through here.
            _checkAndUpdating = false;
            _loginServer = server;
            PlayerPrefs.SetInt(strPrefKeyForSelectServerId, _loginServer.ServerId);
            PlayerPrefs.Save();

            _userId = PlayerPrefs.GetString(strPrefKeyForAccountName);
            _passwd = PlayerPrefs.GetString(strPrefKeyForPassword);
            _loginUICtrl.SwitchMode("WaitForLogin");
            _loginUICtrl.SetLoginServerName(_loginServer.ServerName);
            if (string.IsNullOrEmpty(_userId))
            {
                _loginUICtrl.SetRegisterButtonActive();
            }
            else
            {
                _loginUICtrl.SetLoginAccountName(_userId);
            }
            if (GameClient.instance.preferences.WorkWithPlatformSDK)
            {
                _loginUICtrl.HideAccountNameButton();
            }
        }

        /// <summary>
        /// Builds a single server entry from the preferences' IP and port with id 1. Its OpenedNew
        /// state lets it pass the NotOpen/OpenForTest check in OnEnterGameButtonClickImpl.
        /// </summary>
        void ShowWaitForLoginUIWithSetting()
        {
            var server = new ServerListItem();
            server.ServerId = 1;
            server.IP = GameClient.instance.preferences.ServerIP;
            server.Port = GameClient.instance.preferences.ServerPort;
            server.ServerName = "TestServer";
            server.State = ServerListItem.ServerListItemState.OpenedNew;
            ShowWaitForLoginUI(server);
        }

        /// <summary>
        /// Called only after InitlizeForGameStart succeeds; playerContext is the source of every
        /// connection, login and player-init callback handled below.
        /// </summary>
        void RegisterNetEvent()
        {
            GameClient.instance.playerContext.EventOnDisconnected += OnDisconnected;
            GameClient.instance.playerContext.EventOnConnectFail += OnConnectFail;
            GameClient.instance.playerContext.EventOnRecvDataFail += OnRecvDataFail;
            GameClient.instance.playerContext.EventOnSendDataFail += OnSendDataFail;
            GameClient.instance.playerContext.EventOnLoginByAuthTokenAck += OnLoginByAuthTokenAck;
            GameClient.instance.playerContext.EventOnConfigDataMD5Ntf += OnConfigDataMD5Ntf;
            GameClient.instance.playerContext.EventOnPlayerInitEndNtf += OnPlayerInitEndNtf;
        }

        /// <summary>
        /// Mirrors RegisterNetEvent one for one; any event added there must be removed here too, or
        /// its handler would outlive the task.
        /// </summary>
        void UnregisterNetEvent()
        {
            GameClient.instance.playerContext.EventOnDisconnected -= OnDisconnected;
            GameClient.instance.playerContext.EventOnConnectFail -= OnConnectFail;
            GameClient.instance.playerContext.EventOnRecvDataFail -= OnRecvDataFail;
            GameClient.instance.playerContext.EventOnSendDataFail -= OnSendDataFail;
            GameClient.instance.playerContext.EventOnLoginByAuthTokenAck -= OnLoginByAuthTokenAck;
            GameClient.instance.playerContext.EventOnConfigDataMD5Ntf -= OnConfigDataMD5Ntf;
            GameClient.instance.playerContext.EventOnPlayerInitEndNtf -= OnPlayerInitEndNtf;
        }

        /// <summary>
        /// Each button handler first drops the click while input is blocked or the task is not
        /// running, so clicks during a login attempt or after stop have no effect.
        /// </summary>
        void  OnReconnectButtonClick()
        {
            Debug.Log("LoginTask::OnReconnectButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            AudioManager.Instance.PlaySound(GameClient.instance.preferences.StrCommonButtonSound);
            // Retries from the same point OnLoadResComplete would start from, after any failure
            // that showed the reconnect message.
            if (GameClient.instance.preferences.SkipUpdatePatchFiles)
            {
                if (GameClient.instance.preferences.UsePrefIPPort)
                {
                    ShowWaitForLoginUIWithSetting();
                }
                else
                {
                    DataEyeManger.instance.OnEvent("StartDownloadServerList");
                    _checkAndUpdating = true;
                    _loginUICtrl.SwitchMode("LoginMsg");
                    _loginUICtrl.SetLoginMsg(GameClient.instance.preferences.StrDownloadingServerList);
                    LavaDownloadManager.Instance.StartDownloadServerList();
                }
            }
            else
            {
                StartCheckAndUpdate();
            }
        }

        void OnEnterGameButtonClick()
        {
            Debug.Log("LoginTask::OnEnterGameButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            AudioManager.Instance.PlaySound(GameClient.instance.preferences.StrFunctionButtonSound);
            
            // No server is set until the update flow reaches the login view, so enter-game clicks
            // before then are ignored.
            if (_loginServer == null)
            {
                return;
            }
            var commmonAnnouncement = LavaDownloadManager.Instance.GetCommonServerListAnnouncement();
            // The announcement view appears if either the common or the per-server announcement is
            // non-empty; its confirm button then continues through OnEnterGameButtonClickImpl.
            if (string.IsNullOrEmpty(commmonAnnouncement) && string.IsNullOrEmpty(_loginServer.Announcement))
            {
                OnEnterGameButtonClickImpl();
                return;
            }
            
            _loginUICtrl.SwitchMode("ServerAnnouncement");
            _loginUICtrl.SetServerAnnouncement(_loginServer, commmonAnnouncement);
        }
        
        /// <summary>
        /// Continues entering the game. Servers that are not open or open only for test show a
        /// maintenance tip and stop. Otherwise the SDK login starts on the platform path, or the
        /// game login starts directly with the saved account, or the account input is shown when no
        /// account is saved.
        /// </summary>
        void OnEnterGameButtonClickImpl()
        {
            if (_loginServer == null)
            {
                return;
            }
            switch (_loginServer.State)
            {
                case ServerListItem.ServerListItemState.NotOpen:
                case ServerListItem.ServerListItemState.OpenForTest:
                    TipsBoxTask.Show(GameClient.instance.preferences.StrServerMaintining, TipsBoxType.Single);
                    return;
                default:
                    break;
            }

            if (GameClient.instance.preferences.WorkWithPlatformSDK)
            {
                if (SDKManager.instance.Inited)
                {
                    // The SDK result comes back through OnSDKLoginEnd and then
                    // OnLoginAgentLoginEnd, which calls StartGameLogin with the agent's token.
                    SDKManager.instance.StartSDKLogin();
                }
                else
                {
                    Debug.LogError("LoginTask::OnEnterGameButtonClick !SDKManager.instance.Inited");
                }
            }
            else
            {
                if (string.IsNullOrEmpty(_userId))
                {
                    _loginUICtrl.SwitchMode("LoginInput");
                }
                else
                {
                    StartGameLogin();
                }
            }
        }

        void OnRegisterButtonClick()
        {
            Debug.Log("LoginTask::OnRegisterButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            AudioManager.Instance.PlaySound(GameClient.instance.preferences.StrFunctionButtonSound);

            // On the platform path, registering also means starting the SDK login; otherwise the
            // local register view is shown.
            if (GameClient.instance.preferences.WorkWithPlatformSDK)
            {
                if (SDKManager.instance.Inited)
                {
                    SDKManager.instance.StartSDKLogin();
                }
                else
                {
                    Debug.LogError("LoginTask::OnRegisterButtonClick !SDKManager.instance.Inited");
                }
            }
            else
            {
                _loginUICtrl.SwitchMode("Register");
            }
        }

        void OnSelectServerButtonClick()
        {
            Debug.Log("LoginTask::OnSelectServerButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            // With a preset IP and port there is no downloaded list to choose from, so the list
            // view is not opened.
            if (GameClient.instance.preferences.UsePrefIPPort)
            {
                return;
            }
            AudioManager.Instance.PlaySound(GameClient.instance.preferences.StrCommonButtonSound);

            // Here -1 is the default for missing keys, unlike the 0 default in OnTick; the two
            // recent servers are looked up and passed with the full list so the view can show them
            // separately.
            var LastLoginServerId = PlayerPrefs.GetInt(strPrefKeyForLastLoginServerId, -1);
            var LastLoginServerIdSecond = PlayerPrefs.GetInt(strPrefKeyForLastLoginServerIdSecond, -1);

            var lastLoginServerListItem = LavaDownloadManager.Instance.GetServerListItem(LastLoginServerId);
            var lastLoginServerSecondListItem = LavaDownloadManager.Instance.GetServerListItem(LastLoginServerIdSecond);
            List<ServerListItem> serverList = LavaDownloadManager.Instance.DownloadedServerListInfo.ServerItemList;

            _loginUICtrl.SwitchMode("ServerList");
            _loginUICtrl.UpdateServerList(lastLoginServerListItem, lastLoginServerSecondListItem, serverList);
        }

        /// <summary>
        /// Runs without the input-block and task-state check used by the other handlers. It makes
        /// the clicked item the login server and returns to the waiting view; the selection is
        /// saved as last-login only after a successful auth.
        /// </summary>
        void OnServerItemButtonClick(LoginServerListItemUIController loginServerUIController)
        {
            AudioManager.Instance.PlaySound(GameClient.instance.preferences.StrCommonButtonSound);
            Debug.Log("LoginTask :: OnServerButtonClick");

            var serverListItem = loginServerUIController.mServerListItem;
            if (string.IsNullOrEmpty(serverListItem.Announcement))
            {
                Debug.Log("LoginTask :: OnServerButtonClick : ConmmenAnnoncement: " + serverListItem.Announcement);
            }
            else
            {
                Debug.Log("LoginTask :: OnServerButtonClick : ServerAnnoncement: " + serverListItem.Announcement);
            }
            _loginServer = serverListItem;
            _loginUICtrl.SetLoginServerName(_loginServer.ServerName);
            _loginUICtrl.SwitchMode("WaitForLogin");
        }

        void OnAccountNameButtonClick()
        {
            Debug.Log("LoginTask::OnAccountNameLabelClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            AudioManager.Instance.PlaySound(GameClient.instance.preferences.StrCommonButtonSound);
            
            if (GameClient.instance.preferences.WorkWithPlatformSDK)
            {
                // Input stays blocked while the SDK account switch runs; OnSDKLeavePlatform
                // unblocks it.
                BlockUIInput();
                if (SDKManager.instance.Inited)
                {
                    SDKManager.instance.SwitchAccount();
                }
                else
                {
                    Debug.LogError("LoginTask::OnAccountNameButtonClick !SDKManager.instance.Inited");
                }
            }
            else
            {
                _loginUICtrl.SwitchMode("LoginInput");
                // Pre-fills the inputs with the stored account and password so the player can edit
                // them.
                _loginUICtrl.SetAccountInput(_userId);
                _loginUICtrl.SetPasswardInput(_passwd);
            }
        }

        void OnLoginInputCloseButtonClick()
        {
            Debug.Log("LoginTask::OnLoginInputCloseButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            AudioManager.Instance.PlaySound(GameClient.instance.preferences.StrCancelButtonSound);
            _loginUICtrl.SwitchMode("WaitForLogin");
        }
        
        void OnLoginInputLoginButtonClick()
        {
            Debug.Log("LoginTask::OnLoginInputLoginButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            AudioManager.Instance.PlaySound(GameClient.instance.preferences.StrFunctionButtonSound);
            // Typed values replace the fields, and StartGameLogin saves them to PlayerPrefs before
            // connecting.
            _userId = _loginUICtrl.GetAccountInput();
            _passwd = _loginUICtrl.GetPasswardInput();
            StartGameLogin();
        }

        void OnLoginInputRegisterButtonClick()
        {
            Debug.Log("LoginTask::OnLoginInputRegisterButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            AudioManager.Instance.PlaySound(GameClient.instance.preferences.StrFunctionButtonSound);
            _loginUICtrl.SwitchMode("Register");
        }

        void OnRegisterCloseButtonClick()
        {
            Debug.Log("LoginTask::OnRegisterCloseButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            AudioManager.Instance.PlaySound(GameClient.instance.preferences.StrCancelButtonSound);
            _loginUICtrl.SwitchMode("WaitForLogin");
        }

        /// <summary>
        /// Only plays the button sound; no register or login action follows in this handler.
        /// </summary>
        void OnRegisterAndLoginButtonClick()
        {
            Debug.Log("LoginTask::OnRegisterAndLoginButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            AudioManager.Instance.PlaySound(GameClient.instance.preferences.StrFunctionButtonSound);
        }

        void OnUpdateMsgCancelButtonClick()
        {
            Debug.Log("LoginTask::OnUpdateMsgCancelButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            AudioManager.Instance.PlaySound(GameClient.instance.preferences.StrCancelButtonSound);
            Debug.LogError("UnityEngine.Application.Quit");
            // Declining the data update quits the application, so the game cannot continue without
            // the update.
            Application.Quit();
        }

        void OnUpdateMsgConfirmButtonClick()
        {
            Debug.Log("LoginTask::OnUpdateMsgConfirmButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            AudioManager.Instance.PlaySound(GameClient.instance.preferences.StrCommonButtonSound);
            _loginUICtrl.SwitchMode("Updateing");
            _loginUICtrl.SetUpdateMsg(GameClient.instance.preferences.StrDownloadingDataFiles);
            // Progress starts at zero; later values come from OnTick while the state stays
            // DownLoadDataFiles.
            _loginUICtrl.SetUpdateProcess(0.0f);
            _loginUICtrl.SetUpdateSpeed(LavaDownloadManager.Instance.GetDataFilesDownLoadSpeed());

            DataEyeManger.instance.OnEvent("StartDownloadDataFiles");
            // The state moves out of WaitForStartDownLoadDataFiles, and OnTick then shows progress
            // or completion.
            LavaDownloadManager.Instance.StartDownloadDataFiles();
        }

        void OnRedownloadCorfirmButtonClick()
        {
            Debug.Log("LoginTask::OnRedownloadCorfirmButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            AudioManager.Instance.PlaySound(GameClient.instance.preferences.StrCommonButtonSound);
            Application.Quit();
        }

        void OnServerAnnoucementConfirmButtonClick()
        {
            Debug.Log("LoginTask::OnServerAnnoucementConfirmButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            AudioManager.Instance.PlaySound(GameClient.instance.preferences.StrCommonButtonSound);
            OnEnterGameButtonClickImpl();
        }

        /// <summary>
        /// Starts the game-server login with the current account. It blocks input, saves account
        /// and password, and shows a message, then runs the rest through ExecAfterTicks with 30.
        /// Client start-up must succeed before the network events are registered and the connection
        /// is made. A null or empty authToken means a token is built from the account and password.
        /// </summary>
        protected void StartGameLogin(string authToken = null)
        {
            Debug.Log("LoginTask StartGameLogin");
            // Blocked until a failure callback unblocks it; on success it stays blocked until
            // OnPlayerInitEndNtf stops the task.
            BlockUIInput();

            PlayerPrefs.SetString(strPrefKeyForAccountName, _userId);
            PlayerPrefs.SetString(strPrefKeyForPassword, _passwd);
            PlayerPrefs.Save();

            _loginUICtrl.SwitchMode("LoginMsg");
            _loginUICtrl.SetLoginMsg(GameClient.instance.preferences.StrInitlizeForGameStart);

            ExecAfterTicks(() =>
            {
                // On start-up failure nothing is registered or connected; the reconnect message
                // lets the player retry the whole flow.
                if (!GameClient.instance.InitlizeForGameStart())
                {
                    Debug.LogError("InitlizeForGameStart fail");
                    _loginUICtrl.SwitchMode("ReconnectMsg");
                    _loginUICtrl.SetReconnectMsg(GameClient.instance.preferences.StrInitlizeForGameStartFail);
                    UnblockUIInput();
                    return;
                }

                // Registered before StartGameAuthLogin so that connection failures and the auth
                // reply raised by it are caught.
                RegisterNetEvent();

                _loginUICtrl.SetLoginMsg(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("LoginUI_Connecting").Value);
                if (string.IsNullOrEmpty(authToken))
                {
                    authToken = GameClient.instance.playerContext.CreateFakeAuthToken(_userId, _passwd);
                }
                // Uses the IP and port of the selected server; the reply arrives through
                // OnLoginByAuthTokenAck or one of the failure callbacks.
                GameClient.instance.playerContext.StartGameAuthLogin(_loginServer.IP, _loginServer.Port, authToken);
            }, 30);
        }

        /// <summary>
        /// Handles the auth reply: 0 means success, and any other value is an error code shown in
        /// the reconnect view.
        /// </summary>
        void OnLoginByAuthTokenAck(int result)
        {
            if (result == 0)
            {
                _loginUICtrl.SwitchMode("LoginMsg");
                _loginUICtrl.SetLoginMsg(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("AuthLoginOk").Value);

                PlayerInfoReq req = new PlayerInfoReq();
                // After a successful auth, player info is requested; its arrival leads to the
                // config MD5 and player-init notifications handled below.
                if (!GameClient.instance.serverConnection.SendMessage(req))
                {
                    _loginUICtrl.SwitchMode("ReconnectMsg");
                    _loginUICtrl.SetReconnectMsg(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SendMessageFail").Value);
                    UnblockUIInput();
                    Debug.LogError("SendMessage PlayerInfoReq fail");
                    return;
                }
                // Keeps the two most recent servers. For example, with last 3 and a login to 5,
                // last becomes 5 and second becomes 3. A repeat login to 3 changes nothing, and
                // with no stored last only last is set to 5.
                var LastLoginServerId = PlayerPrefs.GetInt(strPrefKeyForLastLoginServerId, -1);
                if (LastLoginServerId != -1)
                {
                    if (LastLoginServerId != _loginServer.ServerId)
                    {
                        PlayerPrefs.SetInt(strPrefKeyForLastLoginServerId, _loginServer.ServerId);
                        PlayerPrefs.SetInt(strPrefKeyForLastLoginServerIdSecond, LastLoginServerId);
                    }
                    else
                    {
                        Debug.Log("Select Server is Last Server");
                    }
                }
                else
                {
                    PlayerPrefs.SetInt(strPrefKeyForLastLoginServerId, _loginServer.ServerId);
                }
                PlayerPrefs.Save();
            }
            else
            {
                UnblockUIInput();
                _loginUICtrl.SwitchMode("ReconnectMsg");
                // Codes -2 and -3 share the wrong-server text; unlisted codes such as -5 show the
                // generic text followed by ":" and the code, giving "…:-5".
                switch (result)
                {
                    case -1:
                        _loginUICtrl.SetReconnectMsg(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("OnLoginByAuthTokenAckResult_Unknown").Value);
                        break;
                    case -2:
                        _loginUICtrl.SetReconnectMsg(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("OnLoginByAuthTokenAckResult_WrongServer").Value);
                        break;
                    case -3:
                        _loginUICtrl.SetReconnectMsg(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("OnLoginByAuthTokenAckResult_WrongServer").Value);
                        break;
                    case -4:
                        _loginUICtrl.SetReconnectMsg(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("OnLoginByAuthTokenAckClientVersionError").Value);
                        break;
                    case -8:
                        _loginUICtrl.SetReconnectMsg(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("OnLoginByAuthTokenAckTestAccountError").Value);
                        break;
                    case -9:
                        _loginUICtrl.SetReconnectMsg(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("OnLoginByAuthTokenAckBanAccount").Value);
                        break;
                    default:
                        _loginUICtrl.SetReconnectMsg(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("OnLoginByAuthTokenAckResult").Value + ":" + result);
                        break;
                }
            }
        }

        
        /// <summary>
        /// Stores the MD5 check result for OnPlayerInitEndNtf. When validation is forced and the
        /// check fails, the player is sent to the reconnect view; otherwise a failure is only
        /// recorded.
        /// </summary>
        void OnConfigDataMD5Ntf(bool isSuccess)
        {
            _configMd5CheckResult = isSuccess;
            if (GameClient.instance.preferences.ForceValidateConfigMD5 && !_configMd5CheckResult)
            {
                Debug.LogError("OnConfigDataMD5Ntf fail");
                UnblockUIInput();
                _loginUICtrl.SwitchMode("ReconnectMsg");
                _loginUICtrl.SetReconnectMsg(GameClient.instance.preferences.StrConfigMD5CheckFail);
            }
            else
            {
                Debug.Log("OnConfigDataMD5Ntf success");
            }
        }

        void OnPlayerInitEndNtf()
        {
            Debug.Log("LoginTask OnPlayerInitEndNtf");
            // With forced validation, entry requires a successful MD5 notification beforehand;
            // otherwise the reconnect view from OnConfigDataMD5Ntf stays up.
            if (GameClient.instance.preferences.ForceValidateConfigMD5 && !_configMd5CheckResult)
            {
                return;
            }
            // The task stops before the next task starts, so OnStop removes this layer and all
            // handlers first.
            Stop();
            DataEyeManger.instance.OnLoginSuccess();

            // The chosen server is handed to the client for later use outside this task.
            GameClient.instance.LoginServer = _loginServer;
            if (GameClient.instance.preferences.WorkWithPlatformSDK)
            {
                SDKManager.instance.CreateGameRole(GameClient.instance.UserUID, GameClient.instance.playerContext.bjName, GameClient.instance.playerContext.bjLevel.ToString(), _loginServer.ServerId, _loginServer.ServerName);
            }

            // A player with guide step 0 at level 1 gets the opening task with the login music
            // stopped; everyone else goes to the main scene, set up through the callback with
            // SetupForStart(true).
            if (GameClient.instance.playerContext.UserGuideStep == 0 && GameClient.instance.playerContext.bjLevel == 1)
            {
                AudioManager.Instance.StopBackGroundMusic();
                var openingTask = UITaskManager.Instance.StartUITask<OpeningUITask>(typeof(OpeningUITask).Name, null);
            }
            else
            {
                var mainTask = UITaskManager.Instance.StartUITask<MainSceneUITask>(typeof(MainSceneUITask).Name, (mainTask1)=>
                {
                    mainTask1.SetupForStart(true);
                });
            }
        }

        /// <summary>
        /// The four connection failure handlers share one pattern: show the reconnect view with
        /// their own message and unblock input so the reconnect button works.
        /// </summary>
        void OnConnectFail()
        {
            _loginUICtrl.SwitchMode("ReconnectMsg");
            _loginUICtrl.SetReconnectMsg(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("OnConnectFail").Value);
            UnblockUIInput();
        }

        void OnDisconnected()
        {
            _loginUICtrl.SwitchMode("ReconnectMsg");
            _loginUICtrl.SetReconnectMsg(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("OnDisconnected").Value);
            UnblockUIInput();
        }

        protected void OnSendDataFail()
        {
            _loginUICtrl.SwitchMode("ReconnectMsg");
            _loginUICtrl.SetReconnectMsg(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("OnSendDataFail").Value);
            UnblockUIInput();
        }

        protected void OnRecvDataFail()
        {
            _loginUICtrl.SwitchMode("ReconnectMsg");
            _loginUICtrl.SetReconnectMsg(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("OnRecvDataFail").Value);
            UnblockUIInput();
        }


        /// <summary>
        /// Final step of the SDK path: on ret 0 the uid becomes both the login account and the
        /// client's user id, and the agent's token is passed to StartGameLogin instead of a built
        /// one. Any other ret shows a failure tip and leaves the login view as it was.
        /// </summary>
        void OnLoginAgentLoginEnd(int ret, string uid, string authToken)
        {
            Debug.Log(string.Format("OnLoginAgentLoginEnd ret={0} uid={1}", ret, uid));
            if (ret == 0)
            {
                _userId = uid;
                GameClient.instance.UserUID = uid;
                StartGameLogin(authToken);
                SDKManager.instance.ShowSDKToolbar(true);
            }
            else
            {
                Debug.LogError("OnLoginAgentLoginEnd fail ret=" + ret);
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("OnLoginAgentLoginFail", "OnLoginAgentLoginFail").Value, TipsBoxType.Single);
            }
        }

        void OnSDKLoginEnd(int ret, string uid, string loginAgentLoginString)
        {
            Debug.Log(string.Format("OnSDKLoginEnd ret={0} uid={1}", ret, uid));
            if (ret == 0)
            {
                // A successful SDK login continues to the login agent with the SDK's uid and
                // string; its result comes back through OnLoginAgentLoginEnd.
                SDKManager.instance.StartLoginAgentLogin(uid, loginAgentLoginString);
            }
            else
            {
                Debug.LogError("OnSDKLoginEnd fail ret=" + ret);
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("OnLoginAgentLoginFail", "OnLoginAgentLoginFail").Value, TipsBoxType.Single);
            }
        }

        /// <summary>
        /// Releases the input block set when an SDK account switch began in
        /// OnAccountNameButtonClick.
        /// </summary>
        void OnSDKLeavePlatform()
        {
            UnblockUIInput();
        }
    }
}
