/*
 * Passes the main UI button's click on to EventOnMainUIButtonClick subscribers. ClearContext also
 * clears the embedded item list's context.
 */
using System;
using UnityEngine;

/// <summary>
/// Item bag screen: the item list and the main UI button.
/// </summary>
public class ItemListUIController : UIControllerBase
{
    [AutoBind("MainUIButton")] public UIButton MainUIButton;
    [AutoBind("AnyItemList")] public AnyItemListPrefabUIController anyItemListPrefabUIController;

    public event Action EventOnMainUIButtonClick;

    private void Awake()
    {
        UIEventListener.Get(MainUIButton.gameObject).onClick += OnMainUIButtonClick;
    }

    public override void ClearContext()
    {
        // The child list's context is cleared together with this screen's own event.
        anyItemListPrefabUIController.ClearContext();
        EventOnMainUIButtonClick = null;
    }

    private void OnMainUIButtonClick(GameObject go)
    {
        if (EventOnMainUIButtonClick != null)
        {
            EventOnMainUIButtonClick();
        }
    }
}
