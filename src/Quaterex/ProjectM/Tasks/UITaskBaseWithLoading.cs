/*
 * Shows the shared loading screen while resources load. OnStart shows the screen and defers the
 * base start through ExecAfterTicks by 1, a resume that needs an atlas reload defers it by 3, and
 * PreOnLoadResComplete hides the screen just before the view is pushed.
 */
using UnityEngine;
using Quaterex.ProjectM.Core;

namespace Quaterex.ProjectM.Tasks
{
	public abstract class UITaskBaseWithLoading : UITaskBase
	{
		public UITaskBaseWithLoading(string name) : base(name)
		{ }

		/// <summary>
		/// Named after the class.
		/// </summary>
		public UITaskBaseWithLoading() : base(null)
		{ }

		protected override bool OnStart()
		{
			UITaskManager.Instance.ShowLoading(true);
			ExecAfterTicks(()=>{
				base.OnStart();
			},1);

			return true;
		}

		protected override bool OnResume()
		{
			if(IsNeedUpdateDynamicDataCache())
			{
				UpdateDynamicDataCache();
			}

			if(IsNeedReloadDynamicRes())
			{
				UITaskManager.Instance.ShowLoading(true);
				ExecAfterTicks(()=>{
					BlockUIInput();
					StartLoadDynamicRes(OnDynamicResLoadFinished);
				},3);
			}
			else
			{
				SceneManager.instance.PushStack(_uiLayer);
				UpdateDynamicDataToView(_storedUpdateViewParam);
			}

			return true;
		}

		protected override void PreOnLoadResComplete()
		{
			UITaskManager.Instance.ShowLoading(false);
		}
	}
}
