/*
 * Shows up to four dropped items in four fixed cells taken from the scene. ItemCtrlList gathers
 * the cells in the order Item1 to Item4, and that order maps them to list indexes. InitWithList
 * first clears and hides every cell. It then shows and fills one cell per item and hides the rest.
 * Items after the fourth are not shown.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using UnityEngine;

public class GetItem4UIController : UIControllerBase
{
    [AutoBind("./ConfirmButton", AutoBindAttribute.InitState.NotInit, false)]
    public UIButton ConfirmButton;
    [AutoBind("./ItemSource", AutoBindAttribute.InitState.NotInit, false)]
    public GetItemUIItemController Item1;
    [AutoBind("./ItemSource (1)", AutoBindAttribute.InitState.NotInit, false)]
    public GetItemUIItemController Item2;
    [AutoBind("./ItemSource (2)", AutoBindAttribute.InitState.NotInit, false)]
    public GetItemUIItemController Item3;
    [AutoBind("./ItemSource (3)", AutoBindAttribute.InitState.NotInit, false)]
    public GetItemUIItemController Item4;

    [HideInInspector]
    public List<GetItemUIItemController> ItemCtrlList
    {
        get
        {
            // Filled on first access only. If a bound field is null, its null entry still counts
            // toward the four.
            if (this._itemCtrlList.Count == 0)
            {
                this._itemCtrlList.Add(this.Item1);
                this._itemCtrlList.Add(this.Item2);
                this._itemCtrlList.Add(this.Item3);
                this._itemCtrlList.Add(this.Item4);
            }
            return this._itemCtrlList;
        }
    }
    private void Awake()
    {
    }
    public void InitWithList(List<ProDropItemInfo> itemList, Dictionary<string, SpriteInfo> spriteDict)
    {
        this.ClearContext();

        for (int i = 0; i < this.ItemCtrlList.Count; i++)
        {
            var t = this.ItemCtrlList[i];
            // With two items, cells 0 and 1 are filled and cells 2 and 3 stay hidden.
            if (i < itemList.Count)
            {
                var itemInfo = itemList[i];
                t.gameObject.SetActive(true);
                t.SetDropItem(itemInfo, spriteDict);
            }
            else
            {
                t.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Resets each cell's icon and hides the cell, so a later InitWithList starts from all cells
    /// hidden.
    /// </summary>
    public override void ClearContext()
    {
        foreach(var t in this.ItemCtrlList)
        {
            t.ClearContext();
            t.gameObject.SetActive(false);
        }
    }

    private List<GetItemUIItemController> _itemCtrlList = new List<GetItemUIItemController>();
}
