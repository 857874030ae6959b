/*
 * Chooses which sweep result box is shown: InitMsgForOnceSweep activates the single-sweep box and
 * InitMsgForMultiSweep the multi-sweep box, and each deactivates the other.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.CommonUtility;
using UnityEngine;
using Quaterex.ProjectM;

public class SweepMsgUIController : UIControllerBase
{
    #region Auto Generated
    [AutoBind]
    public SweepMsg1TimeBoxUIController SweepMsg1TimeBox;
    [AutoBind]
    public SweepMsgTimesBoxUIController SweepMsgTimesBox;
    #endregion


    void Awake()
    {
    }
    public void InitMsgForOnceSweep()
    {
        SweepMsg1TimeBox.gameObject.SetActive(true);
        SweepMsgTimesBox.gameObject.SetActive(false);
    }
    public void InitMsgForMultiSweep()
    {
        SweepMsgTimesBox.gameObject.SetActive(true);
        SweepMsg1TimeBox.gameObject.SetActive(false);
    }
}
