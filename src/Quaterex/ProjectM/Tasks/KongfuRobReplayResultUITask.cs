/*
 * Result screen for a replayed kongfu-rob PVP battle that overrides three button handlers of the
 * PVP replay result task, each returning early while input is blocked. Confirm stops this screen
 * and reopens the rob screen with its record list opened. The team button pauses and shows the
 * other team, then returns to a new copy of this screen. Replay restarts the battle task from the
 * stored fight data.
 */
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using System.Collections.Generic;
using UnityEngine;

namespace Quaterex.ProjectM.Tasks
{
	internal class KongfuRobReplayResultUITask : PvpBattleReplayResultUITask
	{
		public KongfuRobReplayResultUITask() : base (typeof(KongfuRobReplayResultUITask)) { }
		
		protected override void OnButtonConfirmClick()
		{
			if (_blockUIInput)
			{
				return;
			}

			Stop();
			UITaskManager.Instance.StartUITask<KongfuRobUITask>(typeof(KongfuRobUITask).Name,
				(task) =>
				{
					// Subscribes before setup so the rob screen opens its record list as soon as
					// its data is drawn; the rob screen clears this event after firing it once.
					task.eventOnDynamicDataToViewFinished += (newTask) => { newTask.OnCheckRecordButtonClick(); };
					task.SetupForStartWithOldReturnAction(GameClient.instance.playerContext.clientKongfuFragmentList
					, GameClient.instance.playerContext.avoidBattleEndTime);
				});
		}

		protected override void OnButtonBattleTeamClick()
		{
			if (_blockUIInput)
			{
				return;
			}

			PMCommonUtility.PlaySoundWithID("CommonButton");
						
			Pause();
			UITaskManager.Instance.StartUITask<BattleTeamUITask>(typeof(BattleTeamUITask).Name,
				(task) =>
				{
					// Shows the team opposite the viewer: _selfTeamIndex 0 gives Team1, and any
					// other value gives Team0.
					List<ProBattleSlotInfo> teamInfo = _selfTeamIndex == 0 ? _fightInfo.Team1 : _fightInfo.Team0;
					task.SetupForStartByAnotherTeam(teamInfo, 
						() => { UITaskManager.Instance.StartUITask<KongfuRobReplayResultUITask>(typeof(KongfuRobReplayResultUITask).Name, 
							(returnTask) => { returnTask.SetupForStart(_fightInfo, null, _selfTeamIndex, _team0Name, _team1Name); }); });
				}
			);
		}

		protected override void OnButtonReplayClick()
		{
			if (_blockUIInput)
			{
				return;
			}

			PMCommonUtility.PlaySoundWithID("CommonButton");
			UITaskManager.Instance.StartUITask<PvpBattleKongfuRobTask>(typeof(PvpBattleKongfuRobTask).Name,
				(task) => { task.SetupForStart(_fightInfo, _dropInfo, null, _team0Name, _team1Name, _selfTeamIndex, 0u, true); });
		}
	}
}
