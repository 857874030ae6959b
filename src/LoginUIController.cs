/*
 * Drives the login screen. The caller picks one panel with SwitchMode and fills its labels through
 * the setters. Each button is heard through its own parameterless event, and server rows report
 * through EventOnServerItemButtonClick. The server list keeps two fixed rows for the last logins
 * and a grid of rows cloned from a hidden template, rebuilt on each UpdateServerList. ClearContext
 * drops every listener at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Core;

/// <summary>
/// Login screen. Each mode is a child object named as the mode; SwitchMode shows only that one.
/// </summary>
public class LoginUIController : UIControllerBase
{
    #region Modes
    /// <summary>
    /// Each root's object name must equal the mode string given to SwitchMode, because the match is
    /// made by name.
    /// </summary>
    [AutoBind("LoginMsg")] public GameObject LoginMsgRoot;
    [AutoBind("ReconnectMsg")] public GameObject ReconnectMsgRoot;
    [AutoBind("UpdateConfirmMsg")] public GameObject UpdateConfirmMsgRoot;
    [AutoBind("RedownloadMsg")] public GameObject RedownloadMsgRoot;
    [AutoBind("Updateing")] public GameObject UpdateingRoot;
    [AutoBind("WaitForLogin")] public GameObject WaitForLoginRoot;
    [AutoBind("ServerAnnouncement")] public GameObject ServerAnnouncementRoot;
    [AutoBind("LoginInput")] public GameObject LoginInputRoot;
    [AutoBind("Register")] public GameObject RegisterRoot;
    [AutoBind("ServerList")] public GameObject ServerListRoot;
    #endregion

    [AutoBind("VersionLabel")] public UILabel VersionLabel;
    [AutoBind("LoginMsg/MsgLabel")] public UILabel LoginMsgLabel;
    [AutoBind("ReconnectMsg/MsgLabel")] public UILabel ReconnectMsgLabel;
    [AutoBind("ReconnectMsg/ReconnectButton")] public UIButton ReconnectButton;
    [AutoBind("UpdateConfirmMsg/SizeLabel")] public UILabel UpdateSizeLabel;
    [AutoBind("UpdateConfirmMsg/CancelButton")] public UIButton UpdateMsgCancelButton;
    [AutoBind("UpdateConfirmMsg/ConfirmButton")] public UIButton UpdateMsgConfirmButton;
    [AutoBind("RedownloadMsg/ConfirmButton")] public UIButton RedownloadConfirmButton;
    [AutoBind("Updateing/MsgLabel")] public UILabel UpdateMsgLabel;
    [AutoBind("Updateing/ProgressBar")] public UIProgressBar UpdateProgressBar;
    [AutoBind("Updateing/SpeedLabel")] public UILabel UpdateSpeedLabel;
    [AutoBind("WaitForLogin/ServerNameLabel")] public UILabel LoginServerNameLabel;
    [AutoBind("WaitForLogin/SelectServerButton")] public UIButton SelectServerButton;
    [AutoBind("WaitForLogin/EnterGameButton")] public UIButton EnterGameButton;
    [AutoBind("WaitForLogin/RegisterButton")] public UIButton RegisterButton;
    [AutoBind("WaitForLogin/AccountNameButton")] public UIButton AccountNameButton;
    [AutoBind("WaitForLogin/AccountNameButton/Label")] public UILabel AccountNameLabel;
    [AutoBind("ServerAnnouncement/ContentLabel")] public UILabel ServerAnnouncementLabel;
    [AutoBind("ServerAnnouncement/ConfirmButton")] public UIButton ServerAnnouncementConfirmButton;
    [AutoBind("LoginInput/AccountInput")] public UIInput AccountInput;
    [AutoBind("LoginInput/PasswordInput")] public UIInput PasswardInput;
    [AutoBind("LoginInput/CloseButton")] public UIButton LoginInputCloseButton;
    [AutoBind("LoginInput/LoginButton")] public UIButton LoginInputLoginButton;
    [AutoBind("LoginInput/RegisterButton")] public UIButton LoginInputRegisterButton;
    [AutoBind("Register/CloseButton")] public UIButton RegisterCloseButton;
    [AutoBind("Register/RegisterAndLoginButton")] public UIButton RegisterAndLoginButton;
    /// <summary>
    /// These two fixed rows are never cloned or destroyed; UpdateServerList only refills or hides
    /// them.
    /// </summary>
    [AutoBind("ServerList/LastLoginServer")] public LoginServerListItemUIController LastLoginServerItem;
    [AutoBind("ServerList/LastLoginServerSecond")] public LoginServerListItemUIController LastLoginServerSecondItem;
    [AutoBind("ServerList/ScrollView/Grid")] public UIGrid ServerGrid;
    /// <summary>
    /// Template for server rows: it is hidden in Awake and never added to _serverItems.
    /// </summary>
    [AutoBind("ServerList/ScrollView/Grid/ServerItemSource")] public LoginServerListItemUIController ServerItemSource;

    public event Action EventOnReconnectButtonClick;
    public event Action EventOnEnterGameButtonClick;
    public event Action EventOnRegisterButtonClick;
    public event Action EventOnSelectServerButtonClick;
    public event Action<LoginServerListItemUIController> EventOnServerItemButtonClick;
    public event Action EventOnAccountNameButtonClick;
    public event Action EventOnLoginInputCloseButtonClick;
    public event Action EventOnLoginInputLoginButtonClick;
    public event Action EventOnLoginInputRegisterButtonClick;
    public event Action EventOnRegisterCloseButtonClick;
    public event Action EventOnRegisterAndLoginButtonClick;
    public event Action EventOnUpdateMsgCancelButtonClick;
    public event Action EventOnUpdateMsgConfirmButtonClick;
    public event Action EventOnRedownloadCorfirmButtonClick;
    public event Action EventOnServerAnnoucementConfirmButtonClick;

    /// <summary>
    /// Rows cloned into ServerGrid by the last UpdateServerList; the next call destroys and
    /// replaces them.
    /// </summary>
    private List<LoginServerListItemUIController> _serverItems = new List<LoginServerListItemUIController>();

    private void Awake()
    {
        // Each lambda passes the event's value at click time, so listeners added after Awake are
        // still reached.
        UIEventListener.Get(ReconnectButton.gameObject).onClick += go => Raise(EventOnReconnectButtonClick);
        UIEventListener.Get(EnterGameButton.gameObject).onClick += go => Raise(EventOnEnterGameButtonClick);
        UIEventListener.Get(RegisterButton.gameObject).onClick += go => Raise(EventOnRegisterButtonClick);
        UIEventListener.Get(SelectServerButton.gameObject).onClick += go => Raise(EventOnSelectServerButtonClick);
        UIEventListener.Get(AccountNameButton.gameObject).onClick += go => Raise(EventOnAccountNameButtonClick);
        UIEventListener.Get(LoginInputCloseButton.gameObject).onClick += go => Raise(EventOnLoginInputCloseButtonClick);
        UIEventListener.Get(LoginInputLoginButton.gameObject).onClick += go => Raise(EventOnLoginInputLoginButtonClick);
        UIEventListener.Get(LoginInputRegisterButton.gameObject).onClick += go => Raise(EventOnLoginInputRegisterButtonClick);
        UIEventListener.Get(RegisterCloseButton.gameObject).onClick += go => Raise(EventOnRegisterCloseButtonClick);
        UIEventListener.Get(RegisterAndLoginButton.gameObject).onClick += go => Raise(EventOnRegisterAndLoginButtonClick);
        UIEventListener.Get(UpdateMsgCancelButton.gameObject).onClick += go => Raise(EventOnUpdateMsgCancelButtonClick);
        UIEventListener.Get(UpdateMsgConfirmButton.gameObject).onClick += go => Raise(EventOnUpdateMsgConfirmButtonClick);
        UIEventListener.Get(RedownloadConfirmButton.gameObject).onClick += go => Raise(EventOnRedownloadCorfirmButtonClick);
        UIEventListener.Get(ServerAnnouncementConfirmButton.gameObject).onClick += go => Raise(EventOnServerAnnoucementConfirmButtonClick);
        // The fixed rows are wired here once; their clicks end up on the same public event as the
        // cloned rows.
        LastLoginServerItem.EventOnButtonClick += OnServerItemClick;
        LastLoginServerSecondItem.EventOnButtonClick += OnServerItemClick;
        // Hiding the template keeps it out of the visible list; each clone is switched on after it
        // is made.
        ServerItemSource.gameObject.SetActive(false);
    }

    /// <summary>
    /// Calls the action only when it has a listener, since an event with none is null.
    /// </summary>
    private static void Raise(Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    /// <summary>
    /// Shows the mode root named <paramref name="mode"/> and hides the others.
    /// </summary>
    public void SwitchMode(string mode)
    {
        GameObject[] roots = { LoginMsgRoot, ReconnectMsgRoot, UpdateConfirmMsgRoot, RedownloadMsgRoot, UpdateingRoot,
            WaitForLoginRoot, ServerAnnouncementRoot, LoginInputRoot, RegisterRoot, ServerListRoot };
        foreach (var root in roots)
        {
            // Plain string equality: a mode that matches no root's name hides every root, and
            // roots sharing one name would all show.
            root.SetActive(root.name == mode);
        }
    }

    public void SetVersion(string version)
    {
        VersionLabel.text = version;
    }

    public void SetLoginMsg(string msg)
    {
        LoginMsgLabel.text = msg;
    }

    public void SetReconnectMsg(string msg)
    {
        ReconnectMsgLabel.text = msg;
    }

    /// <summary>
    /// Shows the patch size in MB.
    /// </summary>
    public void SetUpdateSize(long bytes)
    {
        // 1048576 bytes is one MB (1024 × 1024), so 5242880 bytes shows as "5.00MB".
        UpdateSizeLabel.text = string.Format("{0:F2}MB", bytes / 1048576f);
    }

    public void SetUpdateMsg(string msg)
    {
        UpdateMsgLabel.text = msg;
    }

    public void SetUpdateProcess(float process)
    {
        UpdateProgressBar.value = process;
    }

    /// <summary>
    /// Shows the download speed, given in KB per second.
    /// </summary>
    public void SetUpdateSpeed(float speed)
    {
        // One decimal place: a speed of 12.345 shows as "12.3KB/s".
        UpdateSpeedLabel.text = string.Format("{0:F1}KB/s", speed);
    }

    public void SetLoginServerName(string name)
    {
        LoginServerNameLabel.text = name;
    }

    /// <summary>
    /// No account is stored: the register button stands where the account name would be.
    /// </summary>
    public void SetRegisterButtonActive()
    {
        // This and SetLoginAccountName switch the same two buttons in opposite ways, so just one
        // of them is left showing.
        RegisterButton.gameObject.SetActive(true);
        AccountNameButton.gameObject.SetActive(false);
    }

    public void SetLoginAccountName(string name)
    {
        AccountNameLabel.text = name;
        AccountNameButton.gameObject.SetActive(true);
        RegisterButton.gameObject.SetActive(false);
    }

    public void HideAccountNameButton()
    {
        // Hides the account button without showing the register button, leaving neither visible.
        AccountNameButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the common announcement followed by the server's own.
    /// </summary>
    public void SetServerAnnouncement(ServerListItem server, string commonAnnouncement)
    {
        var parts = new List<string>();
        // Null or empty parts are dropped before joining, so no blank line appears; with both
        // missing the label becomes empty.
        if (!string.IsNullOrEmpty(commonAnnouncement)) parts.Add(commonAnnouncement);
        if (server != null && !string.IsNullOrEmpty(server.Announcement)) parts.Add(server.Announcement);
        // A common text "A" and a server text "B" give "A\nB".
        ServerAnnouncementLabel.text = string.Join("\n", parts.ToArray());
    }

    /// <summary>
    /// Fills the server list; the last two servers logged into are shown apart, hidden when unknown.
    /// </summary>
    public void UpdateServerList(ServerListItem lastLogin, ServerListItem lastLoginSecond, List<ServerListItem> serverList)
    {
        // A null server hides its fixed row.
        SetServerItem(LastLoginServerItem, lastLogin);
        SetServerItem(LastLoginServerSecondItem, lastLoginSecond);

        // ClearContext drops each old row's click listener before Destroy, which Unity carries out
        // at the end of the frame.
        foreach (var item in _serverItems)
        {
            item.ClearContext();
            Destroy(item.gameObject);
        }
        _serverItems.Clear();
        // A null list leaves the grid empty, while the fixed rows set above still apply.
        if (serverList != null)
        {
            foreach (var server in serverList)
            {
                var go = NGUITools.AddChild(ServerGrid.gameObject, ServerItemSource.gameObject);
                // The clone copies the inactive template, so it has to be switched on.
                go.SetActive(true);
                var item = go.GetComponent<LoginServerListItemUIController>();
                item.SetServerListItem(server);
                // Cloned rows share OnServerItemClick with the fixed rows, so a listener sees
                // every row through one event.
                item.EventOnButtonClick += OnServerItemClick;
                _serverItems.Add(item);
            }
        }
        // Asks the grid to lay out its children again after rows were added and removed.
        ServerGrid.repositionNow = true;
    }

    private void SetServerItem(LoginServerListItemUIController item, ServerListItem server)
    {
        // A null server only hides the row; its earlier server and text stay in place.
        item.gameObject.SetActive(server != null);
        if (server != null)
        {
            item.SetServerListItem(server);
        }
    }

    private void OnServerItemClick(LoginServerListItemUIController item)
    {
        if (EventOnServerItemButtonClick != null)
        {
            EventOnServerItemButtonClick(item);
        }
    }

    public void SetAccountInput(string account)
    {
        // Writes straight into the input field, replacing whatever the player typed.
        AccountInput.value = account;
    }

    public void SetPasswardInput(string passward)
    {
        PasswardInput.value = passward;
    }

    public string GetAccountInput()
    {
        return AccountInput.value;
    }

    public string GetPasswardInput()
    {
        return PasswardInput.value;
    }

    /// <summary>
    /// Awake's button wiring stays in place and raises nothing until new listeners are added.
    /// </summary>
    public override void ClearContext()
    {
        EventOnReconnectButtonClick = null;
        EventOnEnterGameButtonClick = null;
        EventOnRegisterButtonClick = null;
        EventOnSelectServerButtonClick = null;
        EventOnServerItemButtonClick = null;
        EventOnAccountNameButtonClick = null;
        EventOnLoginInputCloseButtonClick = null;
        EventOnLoginInputLoginButtonClick = null;
        EventOnLoginInputRegisterButtonClick = null;
        EventOnRegisterCloseButtonClick = null;
        EventOnRegisterAndLoginButtonClick = null;
        EventOnUpdateMsgCancelButtonClick = null;
        EventOnUpdateMsgConfirmButtonClick = null;
        EventOnRedownloadCorfirmButtonClick = null;
        EventOnServerAnnoucementConfirmButtonClick = null;
    }
}
