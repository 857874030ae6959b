/*
 * Shows one equipment fragment row on top of the shared fragment row base.
 * UpdateWithEquipFragmentItem keeps the equipment id and hands icon, name, star and owned and
 * needed counts to the base's Show. The icon sprite and its click are supplied to the base through
 * the Picture and OnPictureClick overrides.
 */
using System;
using Quaterex.ProjectM.ClientLogicData;

/// <summary>
/// One equipment fragment row.
/// </summary>
public class EquipFragmentListItemUIController : FragmentListItemUIControllerBase<EquipFragmentListItemUIController>
{
    [AutoBind("IconSprite")] public UISprite IconSprite;

    /// <summary>
    /// The equipment id of the shown fragment.
    /// </summary>
    public int EquipId { get; private set; }

    public event Action<EquipFragmentListItemUIController> EventOnIconSpriteClick;

    protected override UISprite Picture { get { return IconSprite; } }

    protected override void OnPictureClick()
    {
        // Raise is inherited from the base and reports this row to the subscribers of
        // EventOnIconSpriteClick.
        Raise(EventOnIconSpriteClick);
    }

    public void UpdateWithEquipFragmentItem(ClientEquipFragmentInfo fragment)
    {
        // The id is kept so that a click handler can tell which equipment this fragment belongs
        // to.
        EquipId = fragment.EquipId;
        Show(fragment.ConfEquipInfo.IconRes, fragment.ConfEquipInfo.Name, fragment.Star, fragment.CurrCount, fragment.CombineCount);
    }

    public override void ClearContext()
    {
        // Base listeners are cleared first, then this class's own event.
        base.ClearContext();
        EventOnIconSpriteClick = null;
    }
}
