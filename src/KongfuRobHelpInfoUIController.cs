/*
 * Help panel controller that forwards its close button's click to the
 * eventOnKongRobHelpInfoButtonCloseClick event; ClearContext drops all subscribers, so a reused
 * panel raises nothing stale.
 */
using UnityEngine;

public class KongfuRobHelpInfoUIController : UIControllerBase
{
	[HideInInspector]
	public event System.Action eventOnKongRobHelpInfoButtonCloseClick;

	[AutoBind]
	public UIButton ButtonClose;//关闭帮助信息界面的按钮

	private void Awake()
	{
		UIEventListener.Get(ButtonClose.gameObject).onClick += OnKongfuRobHelpInfoButtonCloseClick;
	}

	public override void ClearContext ()
	{
		eventOnKongRobHelpInfoButtonCloseClick = null;
	}

	private void OnKongfuRobHelpInfoButtonCloseClick(GameObject go)
	{
		if(eventOnKongRobHelpInfoButtonCloseClick != null)
		{
			eventOnKongRobHelpInfoButtonCloseClick();
		}
	}
}
