/*
 * Shows one server's name and state icon. A click anywhere on the row is reported with the row
 * itself, so the listener can read mServerListItem.
 */
using System;
using UnityEngine;
using Quaterex.ProjectM.Core;

/// <summary>
/// One server row of the login screen's server list.
/// </summary>
public class LoginServerListItemUIController : UIControllerBase
{
    [AutoBind("ServerNameLabel")]
    public UILabel ServerNameLabel;

    [AutoBind("StateSprite")]
    public UISprite StateSprite;

    /// <summary>
    /// The server this row shows.
    /// </summary>
    [HideInInspector]
    public ServerListItem mServerListItem;

    public event Action<LoginServerListItemUIController> EventOnButtonClick;

    private void Awake()
    {
        // The listener sits on the row's own object, so the whole row acts as the button.
        UIEventListener.Get(gameObject).onClick += OnButtonClick;
    }

    public void SetServerListItem(ServerListItem item)
    {
        mServerListItem = item;
        ServerNameLabel.text = item.ServerName;
        // The sprite name is the prefix followed by the State value, so each state shown needs a
        // sprite of that name in the atlas.
        StateSprite.spriteName = "ServerState_" + item.State;
    }

    public override void ClearContext()
    {
        EventOnButtonClick = null;
    }

    private void OnButtonClick(GameObject go)
    {
        if (EventOnButtonClick != null)
        {
            EventOnButtonClick(this);
        }
    }
}
