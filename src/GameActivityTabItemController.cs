using UnityEngine;

/// <summary>
/// A tab of the activity screen: its text, a selected mark and a new-event tag.
/// </summary>
public class GameActivityTabItemController : UIControllerBase
{
    [AutoBind("TabLabel")]
    public UILabel TabLabel;

    [AutoBind("Selected")]
    public GameObject SelectedMark;

    [AutoBind("NewEventTag")]
    public GameObject NewEventTag;

    public string TabText
    {
        get { return TabLabel.text; }
        set { TabLabel.text = value; }
    }

    public bool IsSelected
    {
        get { return SelectedMark.activeSelf; }
        set { SelectedMark.SetActive(value); }
    }

    public void ShowNewEventTag(bool show)
    {
        NewEventTag.SetActive(show);
    }
}
