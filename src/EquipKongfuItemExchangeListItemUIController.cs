using System;

/// <summary>
/// One shop row selling equipment, kongfu or an item: its icon and name, the price and the
/// exchanges left today.
/// </summary>
public class EquipKongfuItemExchangeListItemUIController : ExchangeListItemUIControllerBase<EquipKongfuItemExchangeListItemUIController>
{
    [AutoBind("IconSprite")] public UISprite IconSprite;

    public event Action<EquipKongfuItemExchangeListItemUIController> EventOnIconSpriteClick;

    protected override UISprite Picture { get { return IconSprite; } }

    protected override void OnPictureClick()
    {
        Raise(EventOnIconSpriteClick);
    }

    public override void ClearContext()
    {
        base.ClearContext();
        EventOnIconSpriteClick = null;
    }
}
