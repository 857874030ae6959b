/*
 * Adds the main UI, rob and decompose confirm buttons to the decompose list base and raises one
 * event per button. SwitchMode records the mode and chooses which button group is visible.
 */
using System;

/// <summary>
/// Kongfu list screen. Modes: KongfuList and KongfuSet show the normal bar; KongfuDecomposeSelect
/// the decompose bar.
/// </summary>
public class KongfuListUIController : DecomposeListUIControllerBase
{
    [AutoBind("MainUIButton")] public UIButton MainUIButton;
    [AutoBind("NormalGroup/KongfuRobButton")] public UIButton KongfuRobButton;
    [AutoBind("DecomposeGroup/ConfirmButton")] public UIButton KongfuDecomposeConfirmButton;

    public event Action EventOnMainUIButtonClick;
    public event Action EventOnKongfuRobButtonClick;
    public event Action EventOnKongfuDecomposeConfirmButtonClick;

    protected override void Awake()
    {
        base.Awake();
        // Each lambda reads its event field at click time, so subscribers added later are still
        // reached.
        UIEventListener.Get(MainUIButton.gameObject).onClick += go => Raise(EventOnMainUIButtonClick);
        UIEventListener.Get(KongfuRobButton.gameObject).onClick += go => Raise(EventOnKongfuRobButtonClick);
        UIEventListener.Get(KongfuDecomposeConfirmButton.gameObject).onClick += go => Raise(EventOnKongfuDecomposeConfirmButtonClick);
    }

    public void SwitchMode(string mode)
    {
        Mode = mode;
        // Mode names must match exactly; any other string hides both groups.
        NormalGroup.SetActive(mode == "KongfuList" || mode == "KongfuSet");
        DecomposeGroup.SetActive(mode == "KongfuDecomposeSelect");
    }

    public override void ClearContext()
    {
        // The base context is cleared before this screen's three events.
        base.ClearContext();
        EventOnMainUIButtonClick = null;
        EventOnKongfuRobButtonClick = null;
        EventOnKongfuDecomposeConfirmButtonClick = null;
    }
}
