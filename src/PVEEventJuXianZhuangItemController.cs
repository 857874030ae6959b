/*
 * A PVE event tile that adds a remaining-time label and an IsSpecial flag, both set by the list
 * that places it.
 */
using Quaterex.ProjectM.Config;
using UnityEngine;

public class PVEEventJuXianZhuangItemController : PVEEventItemController
{
    [AutoBind]
    public UILabel remainTimeLabel;

    [HideInInspector]
    public bool IsSpecial { get; set; }

    public void SetRemainTime(string timeInfo)
    {
        remainTimeLabel.text = timeInfo;
    }
}
