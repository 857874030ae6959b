using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Tasks;

/// <summary>
/// A small dialog of several kinds: each kind is a child named as its
/// <see cref="SimpleFunctionalDlgUITask.FunctionalDlgType"/>. A click on any of its buttons reports
/// the button's name.
/// </summary>
public class SimpleFunctionalDlgUIController : UIControllerBase
{
    [AutoBind("SweepCountSelectionDlg")]
    public GameObject SweepCountSelectionDlg;

    [AutoBind("SweepCountSelectionDlg/SweepMultiLabel")]
    public UILabel SweepMultiLabel;

    [AutoBind("SweepCountSelectionDlg/ButtonSweepOnce")]
    public UIButton ButtonSweepOnce;

    [AutoBind("SweepCountSelectionDlg/ButtonSweepMulti")]
    public UIButton ButtonSweepMulti;

    [AutoBind("SweepCountSelectionDlg/ButtonClose")]
    public UIButton ButtonClose;

    [AutoBind("RechargeSuccessDlg")]
    public GameObject RechargeSuccessDlg;

    [AutoBind("RechargeSuccessDlg/RechargeInfoLabel")]
    public UILabel RechargeInfoLabel;

    [AutoBind("RechargeSuccessDlg/ConfirmButton")]
    public UIButton ConfirmButton;

    private Action<string> _onButtonClick;

    private void Awake()
    {
        foreach (var button in GetComponentsInChildren<UIButton>(true))
        {
            UIEventListener.Get(button.gameObject).onClick += OnButtonClick;
        }
    }

    /// <summary>
    /// Shows the dialog of that kind, sets the named labels' texts and reports its button clicks
    /// to <paramref name="onButtonClick"/>.
    /// </summary>
    public void SetupDlgByType(SimpleFunctionalDlgUITask.FunctionalDlgType type, Action<string> onButtonClick, Dictionary<string, string> labelName2TextDic)
    {
        _onButtonClick = onButtonClick;
        GameObject dlg = null;
        foreach (var root in new GameObject[] { SweepCountSelectionDlg, RechargeSuccessDlg })
        {
            root.SetActive(root.name == type.ToString());
            if (root.activeSelf) dlg = root;
        }
        if (dlg == null || labelName2TextDic == null)
        {
            return;
        }
        foreach (var label in dlg.GetComponentsInChildren<UILabel>(true))
        {
            string text;
            if (labelName2TextDic.TryGetValue(label.name, out text))
            {
                label.text = text;
            }
        }
    }

    public override void ClearContext()
    {
        _onButtonClick = null;
    }

    private void OnButtonClick(GameObject go)
    {
        if (_onButtonClick != null)
        {
            _onButtonClick(go.name);
        }
    }
}
