using Quaterex.ProjectM.ClientLogicData;
using UnityEngine;

/// <summary>
/// One kongfu of the rob screen's fragment row: icon, name and a selected mark.
/// </summary>
public class KongfuRobFragmentItemUIController : UIControllerBase
{
    [AutoBind("Background")]
    public UIWidget background;

    [AutoBind("KongfuSprite")]
    public UISprite kongfuSprite;

    [AutoBind("KongfuNameLabel")]
    public UILabel kongfuNameLabel;

    [AutoBind("Selected")]
    public GameObject selectedMark;

    [HideInInspector]
    public ClientKongfuFragmentInfo fragmentInfo;

    /// <summary>
    /// Position in the row.
    /// </summary>
    [HideInInspector]
    public int fragmentIndex;

    public int GetItemWidth()
    {
        return background.width;
    }

    public void SetFragmentInfo(ClientKongfuFragmentInfo info)
    {
        fragmentInfo = info;
    }

    public void SetFragmentIndex(int index)
    {
        fragmentIndex = index;
    }

    public void SetKongfuName(string name)
    {
        kongfuNameLabel.text = name;
    }

    /// <summary>
    /// A null sprite clears the icon.
    /// </summary>
    public void SetKongfuSprite(SpriteInfo sprite)
    {
        SpriteInfo.SetSprite(kongfuSprite, sprite);
    }

    public void SetSelectedState(bool selected)
    {
        selectedMark.SetActive(selected);
    }
}
