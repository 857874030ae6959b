/*
 * Shows a single dropped item in one fixed cell. InitWithItem expects at least one entry and
 * displays only itemList[0].
 */
using System.Collections.Generic;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;

public class GetItem1UIController : UIControllerBase
{
    [AutoBind("./ConfirmButton", AutoBindAttribute.InitState.NotInit, false)]
    public UIButton ConfirmButton;
    [AutoBind("./ItemSource", AutoBindAttribute.InitState.NotInit, false)]
    public GetItemUIItemController Item1;

    /// <summary>
    /// Clears only the cell's icon.
    /// </summary>
    public override void ClearContext()
    {
        Item1.ClearContext();
    }

    public void InitWithItem(List<ProDropItemInfo> itemList, Dictionary<string, SpriteInfo> spriteDict)
    {
        Item1.SetDropItem(itemList[0], spriteDict);
    }
}
