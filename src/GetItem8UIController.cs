/*
 * Shows up to eight dropped items in eight fixed cells bound under ItemsBackgourd. It follows the
 * same scheme as the four-cell panel. ItemCtrlList collects Item1 to Item8 once, in that order,
 * and list position i shows itemList[i]. InitWithList runs ClearContext first, so every cell
 * starts cleared and hidden. It then shows and fills the first cells up to the number of items and
 * leaves the remaining cells hidden. Entries beyond the eighth are ignored.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using UnityEngine;

public class GetItem8UIController : UIControllerBase
{
    [AutoBind("./ConfirmButton", AutoBindAttribute.InitState.NotInit, false)]
    public UIButton ConfirmButton;
    [AutoBind("./ItemsBackgourd/ItemSource", AutoBindAttribute.InitState.NotInit, false)]
    public GetItemUIItemController Item1;
    [AutoBind("./ItemsBackgourd/ItemSource (1)", AutoBindAttribute.InitState.NotInit, false)]
    public GetItemUIItemController Item2;
    [AutoBind("./ItemsBackgourd/ItemSource (2)", AutoBindAttribute.InitState.NotInit, false)]
    public GetItemUIItemController Item3;
    [AutoBind("./ItemsBackgourd/ItemSource (3)", AutoBindAttribute.InitState.NotInit, false)]
    public GetItemUIItemController Item4;
    [AutoBind("./ItemsBackgourd/ItemSource (4)", AutoBindAttribute.InitState.NotInit, false)]
    public GetItemUIItemController Item5;
    [AutoBind("./ItemsBackgourd/ItemSource (5)", AutoBindAttribute.InitState.NotInit, false)]
    public GetItemUIItemController Item6;
    [AutoBind("./ItemsBackgourd/ItemSource (6)", AutoBindAttribute.InitState.NotInit, false)]
    public GetItemUIItemController Item7;
    [AutoBind("./ItemsBackgourd/ItemSource (7)", AutoBindAttribute.InitState.NotInit, false)]
    public GetItemUIItemController Item8;

    [HideInInspector]
    public List<GetItemUIItemController> ItemCtrlList
    {
        get
        {
            // Built lazily the first time the list is read, and only while it is still empty.
            // Later reads return the same eight references.
            if (this._itemCtrlList.Count == 0)
            {
                this._itemCtrlList.Add(this.Item1);
                this._itemCtrlList.Add(this.Item2);
                this._itemCtrlList.Add(this.Item3);
                this._itemCtrlList.Add(this.Item4);
                this._itemCtrlList.Add(this.Item5);
                this._itemCtrlList.Add(this.Item6);
                this._itemCtrlList.Add(this.Item7);
                this._itemCtrlList.Add(this.Item8);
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
            // For five items, cells 0 to 4 are shown and filled and cells 5 to 7 stay hidden.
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
    /// Each cell's ClearContext only resets its icon. Hiding the cell is what removes the old names
    /// and counts from view.
    /// </summary>
    public override void ClearContext()
    {
        foreach (var t in this.ItemCtrlList)
        {
            t.ClearContext();
            t.gameObject.SetActive(false);
        }
    }

    private List<GetItemUIItemController> _itemCtrlList = new List<GetItemUIItemController>();
}
