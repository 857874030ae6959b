/*
 * Runs the client side of a PvE battle in one of three modes picked by a SetupForStart method: it
 * loads the UI layer and battle assets, builds a PveBattle simulation with itself as listener,
 * turns touches and buttons into PlayerInputCmd objects pushed onto that battle, and mirrors the
 * simulation's callbacks onto the scene and UI controllers. Loading completes once both load
 * callbacks have run, and then OnLoadResComplete fetches the controllers that most methods use.
 * Touch handlers share the selected, hovered and target characters and the last previewed grid. At
 * battle end a victory or failure sequence runs, and then the result is committed to the server by
 * mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.BattleSimulater.Buf;
using Quaterex.ProjectM.BattleSimulater.FightActorNs;
using Quaterex.ProjectM.BattleSimulater.Process;
using Quaterex.ProjectM.BattleSimulater.Skill;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.SDK;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Assets.Scripts.Core;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.ConfigDataLoader;

namespace Quaterex.ProjectM.Tasks
{
	/// <summary>
	/// Passed as the listener argument when StartBattle constructs PveBattle, so the simulation's
	/// wave, skill-ball and actor callbacks land in the explicit IPveBattleListener members and the
	/// OnPost overrides below. Player actions never touch FightActor state directly; they reach the
	/// simulation only as PlayerInputCmd objects given to PushPlayerInputCmd.
	/// </summary>
	class PveBattleTask : BattleTask, IBattleListener, IPveBattleListener
	{
		/// <summary>
		/// Set by exactly one of the three SetupForStart methods and read by StartBattle,
		/// OnBattleEndCutSceneOver, OnGachaSkillBallMoveFinished and the pause menu's quit button
		/// to choose the per-mode path.
		/// </summary>
		private enum PveBattleType {
			NormalPveBattle,
			ChuangWangBaoZang,
			JuXianZhuang
		};

		/// <summary>
		/// Near-freeze scale used when victory is detected. Unity's WaitForSeconds counts scaled
		/// time, so ShowVictoryCutSceneAnimation waits screenFlashDuration * PauseTimeScale: 1.5 *
		/// 0.01 = 0.015 scaled seconds, which is about 1.5 real seconds at this scale.
		/// </summary>
		const float PauseTimeScale = 0.01f;
		/// <summary>
		/// Slow-motion scale applied after the victory flash; it is also handed to the base class
		/// as mTimeScaleStart together with mAdjustTimeScale.
		/// </summary>
		const float VictoryTimeScale = 0.3f;
		
		/// <summary>
		/// These controllers are null until OnLoadResComplete finds them in the loaded layers, and
		/// OnStop clears and nulls them again, so handlers that use them must only run in between.
		/// </summary>
		PveBattleSkillBallGachaUIController mGachaUICtrl;
		protected PveBattleUIController mBattleUICtrl;
		protected PveBattlePauseUIController mBattlePauseUI;
		protected PveBattleTouchController mBattleTouchCtrl;

		/// <summary>
		/// Holds at most one alert or preview range object; every path that creates one first
		/// destroys the previous one through ClearCharacterAlertRangeObject or an inline Destroy.
		/// </summary>
		SkillRangeObjectController mNormalSkillRangeObjCtrl;

		public PveBattleTask()
			: base(typeof(PveBattleTask).Name)
		{}

		#region IPveBattleListener

		void IPveBattleListener.OnPveWaveStart(int index, ConfBattleWaveInfo confWaveInfo)
		{
			// The simulation's wave index is zero-based, so the gacha UI receives a one-based wave
			// number: index 0 shows as wave 1 of WaveCount.
			ShowGachaUI(index + 1, currBattle.WaveCount, confWaveInfo.IsBossWave == 1);
            Debug.Log("Wave start at:" + Timer.realtimeSinceStartup);
        }

		void IPveBattleListener.OnPveWaveEnd(int index)
		{
			// Hides any drag line left over from a drag that was still in progress when the wave
			// ended.
			if (mSelectedArmyCharacter != null) {
				mBattleSceneCtrl.ShowDraggingLine(false, mSelectedArmyCharacter);
			}
		}
		
		void IPveBattleListener.OnWaveEndDropItem(MonsterFightActor deadActor, bool isBossDrop)
		{
			// The coin or bonus effect is anchored on the dead monster's scene object, found by
			// its ActorId in mActorIdToCharCtrlMap.
			mBattleUICtrl.ShowWaveBonus(mActorIdToCharCtrlMap[deadActor.ActorId].gameObject, true);
		}

		/// <summary>
		/// Three gacha slots that are shared between OnPveWaveStartDelayEnd, which fills them, and
		/// OnGachaUIShow, which hands them to the battle UI when the gacha closes. In each slot, 0
		/// means empty, -1 means the slot is taken out of play, and any other value is a skill-ball
		/// type id.
		/// </summary>
		private int[] _gachaSkillBalls = new int[3];
		/// <summary>
		/// Fills the three slots from the simulation's random record. When the record has fewer
		/// than three entries, 3 - Count slots chosen at random are marked -1, and the results go
		/// into the remaining slots in order. Example: a record of two entries gives removeIndex 1;
		/// if slot 2 is drawn, the array becomes [0,-1,0] and the two results land at indexes 0 and
		/// 2. The record must hold at most three entries.
		/// </summary>
		void IPveBattleListener.OnPveWaveStartDelayEnd(List<ProfessionType> skillBallRandomRecord, int skillBallTakeCount)
		{
            Debug.Log("Wave delay end:" + Timer.realtimeSinceStartup);
            for (int i = 0; i < 3; i++)
			{
				_gachaSkillBalls[i] = 0;
			}
			
			if(skillBallRandomRecord.Count < 3)
			{
				//boss 只会提供两个换球
				List<int> freeSlotIdxList = new List<int>(3);
				// The slot numbers run from 1 to 3, so slot - 1 indexes _gachaSkillBalls.
				freeSlotIdxList.Add(1);
				freeSlotIdxList.Add(2);
				freeSlotIdxList.Add(3);
				
				// For an empty record all three slots become -1 and the foreach below adds
				// nothing.
				int removeIndex = 3 - skillBallRandomRecord.Count;
				while (removeIndex-- > 0)
				{
					int idx = ThreadSafeRandom.ThisThreadsRandom.Next(freeSlotIdxList.Count);
					int slot = freeSlotIdxList[idx];
					freeSlotIdxList.Remove(slot);
					
					_gachaSkillBalls[slot - 1] = -1;
				}
			}
			
			int ipos = 0;
			foreach (ProfessionType pt in skillBallRandomRecord)
			{
				// Skips slots marked -1. Exactly 3 - Count slots were marked, so enough free slots
				// are always left for the record's entries.
				while(_gachaSkillBalls[ipos] == -1)
				{
					ipos++;
				}
				_gachaSkillBalls[ipos++] = ClientDefine.GetSkillBallTypeWithProfessionType(pt);
			}
			
			// Stops the slot animation on the final values. The same array is read later by
			// OnGachaUIShow(false).
			mGachaUICtrl.StopSlots(_gachaSkillBalls);
		}
		
		/// <summary>
		/// Converts the first skillBallTakeCount entries of the record into ball type ids and adds
		/// them to the UI in one call. The count check runs after each Add, so a non-empty record
		/// always yields at least one ball even when skillBallTakeCount is 0 or less.
		/// </summary>
		void IPveBattleListener.OnPveTakeSkillBallOnBattleStart(List<ProfessionType> skillBallRandomRecord,
		                                            int skillBallTakeCount)
		{
			List<int> ballRecords = new List<int>();
			foreach (ProfessionType pt in skillBallRandomRecord)
			{
				int typeId = ClientDefine.GetSkillBallTypeWithProfessionType(pt);
				ballRecords.Add(typeId);

				if(ballRecords.Count >= skillBallTakeCount)
				{
					break;
				}
			}

			mBattleUICtrl.AddSkillPoints(ballRecords);
		}

		void IPveBattleListener.OnPveMonsterPreEnterBattle(int startLine)
		{
			// Shows the warning for the lane a monster is about to enter on. OnEnemyOnBoard hides
			// it again when the monster boards, and OnPostFightActorDead hides it when the monster
			// dies before boarding.
			mBattleSceneCtrl.ShowEnemyIndicator(startLine, true);
		}
		
		void IPveBattleListener.OnPveDecreaseTeamSkillBall(ProfessionType professionType, int cost)
		{
			// 消耗己方技能点
			int ptypeId = ClientDefine.GetSkillBallTypeWithProfessionType(professionType);
			// The cost is removed from the ball type that matches the profession, using the same
			// mapping that was used when the balls were added.
			mBattleUICtrl.RemoveSkillPoint(ptypeId, cost);
		}

		void IPveBattleListener.OnRandomBallStart()
		{
			// The four OnRandomBall callbacks only forward the boss ball's start, end,
			// disappearance and colour change to the battle UI. Picking the ball up goes back to
			// the simulation through OnBossSkillBallItemTouched.
			mBattleUICtrl.BossSkillBallMoveStart();
		}

		void IPveBattleListener.OnRandomBallEnd(ProfessionType endColor, bool isFullBallCapacity)
		{
			mBattleUICtrl.BossSkillBallMoveEnd(endColor, isFullBallCapacity);
		}

		void IPveBattleListener.OnRandomBallDisappear()
		{
			mBattleUICtrl.BossSkillBallDisappear();
		}

		void IPveBattleListener.OnRandomBallChangeColor(ProfessionType newColor)
		{
			mBattleUICtrl.BossSkillBallChangeColor(newColor);
		}
		
		#endregion

		/// <summary>
		/// Update is called once per frame
		/// </summary>
		protected override void OnPostTick()
		{
			// Runs every tick while the finger rests still with an army character selected. It
			// applies only when the touch's simulator X is negative, the same test
			// OnTouchMoveHandler uses before searching for the nearest actor. Re-resolving the
			// nearest actor within 3000 on each tick keeps the hover and the drag-line end up to
			// date as actors move, even though the finger itself does not move.
			if (mPlayerTouchStationary && mSelectedArmyCharacter && touchSimPosition.X < 0)
			{
				FightActor nearestActor = currBattle.GetNearestActorByCentralPoint(mSelectedArmyCharacter.fightActor, touchSimPosition, 3000);

				if (nearestActor != null)
			    {
					GameObject nearestEnemyObj = GetCharacterControllerWithActorId(nearestActor.ActorId).gameObject;
					OnCharacterHover(nearestEnemyObj);
					if (mSelectedDestEnemyCharacter != null)
					{
						// The line ends at the point GetVertocalCrossPoint derives from the
						// selected actor, the target enemy and the touch, rather than at the raw
						// touch point.
						Vector2D vertocalCrossPoint = currBattle.GetVertocalCrossPoint(mSelectedArmyCharacter.fightActor, mSelectedDestEnemyCharacter.fightActor, touchSimPosition);
						Vector3 vertocalCrossPointInScene = PMCommonUtility.TransferSimulatorPointToScene(vertocalCrossPoint);
						mBattleSceneCtrl.UpdateDraggingLineEndPoint(vertocalCrossPointInScene);
					}
				}
			    else
				{
					// With no actor in range, the hover is dropped at once and the line end
					// follows the raw touch position, converted from simulator to scene
					// coordinates.
					OnCharacterHoverEnd(true);
					
					Vector3 vertocalCrossPointInScene = PMCommonUtility.TransferSimulatorPointToScene(touchSimPosition);
					mBattleSceneCtrl.UpdateDraggingLineEndPoint(vertocalCrossPointInScene);
				}
			}
		}

		protected override void OnPostBattleEnd()
		{
			// Clears drag, skill-range and grid-highlight visuals first. The (-1,-1) argument
			// passed to ClearHighlightGrid differs from the mLastTouchPosition argument that other
			// callers pass.
			mBattleSceneCtrl.ShowDraggingLine(false, mSelectedArmyCharacter);
			mBattleSceneCtrl.HideSkillRangeObjects();
			mBattleSceneCtrl.ClearHighlightGrid(new Vector2D(-1, -1));
			
			// Team 0 is the player's side throughout this class, for example in
			// GetTeamActorList(0) and in the friendly-range check, so WinTeam 0 is a victory.
			// Victory almost freezes time and blocks UI touches before the cutscene starts. Defeat
			// runs at normal speed and shows the failure UI for 3.5 seconds.
			if (currBattle.SimCtx.WinTeam == 0) {
				Time.timeScale = PauseTimeScale;
				mBattleUICtrl.TouchBlock = true;
				coroutineManager.StartCoroutine(ShowVictoryCutSceneAnimation());
			} else {
				Time.timeScale = 1.0f;
				coroutineManager.StartCoroutine(ShowFailResultUI(3.5f));
			}
		}

		/// <summary>
		/// Victory sequence made of three timed stages: a flash with camera shake and sound during
		/// the near-freeze, then slow motion with every character idle, then normal speed with a
		/// coin burst and celebration. The flow continues when the scene controller raises
		/// OnAllCoinFlyToEndEvent, which is routed to OnBattleVictoryCoinBurstFinished.
		/// </summary>
		private IEnumerator ShowVictoryCutSceneAnimation()
		{
			var screenFlashDuration = 1.5f;
			
			mBattleUICtrl.ShowFlashMask(screenFlashDuration);
			
			var cam = (Camera.main as Camera).GetComponent<BJCameraShake>();
			cam.StartShake(screenFlashDuration);
			
			PMCommonUtility.PlaySoundWithID("Winning");
			
			yield return new WaitForSeconds(screenFlashDuration * PauseTimeScale);
			
			// Marks every character as finished and forces it to idle, so no character keeps
			// playing combat animations through the slow-motion stage.
			foreach (var pair in mActorIdToCharCtrlMap)
			{				
				pair.Value.IsBattleEnded = true;
				pair.Value.OnStateEnter (PMCharacterController.ECharacterStateType.eIdle);
			}
			
			// Switches from the near-freeze to slow motion and hands the start scale and a 1.0
			// second duration to the base class's time-scale adjustment fields.
			Time.timeScale = VictoryTimeScale;
			mAdjustTimeScale = true;
			mTimeScaleStart = VictoryTimeScale;
			mAdjustTimeScaleDuration = 1.0f;
			
			// Waits 1.0 * 1.3 / 2.0 = 0.65 seconds of scaled time. The real time this takes
			// depends on whatever scale is in force while the wait runs.
			yield return new WaitForSeconds(mAdjustTimeScaleDuration * 1.3f / 2.0f);
			
			Time.timeScale = 1.0f;
			// Clears the flying objects, their lookup map and the state bars before the coin
			// burst, so none of them remain over the celebration.
			mSceneObjectToFlyObjectMap.Clear();
			mBattleSceneCtrl.ClearFlyObjects();
			mBattleUICtrl.ClearAllStateBars();
			
			mBattleSceneCtrl.BurstGoldCoins(2);
			
			foreach (var pair in mActorIdToCharCtrlMap)
			{				
				pair.Value.IsBattleEnded = true;
				// Set again before Celebrate so the flag also covers any character that entered
				// the map during the slow-motion stage.
				pair.Value.Celebrate();
			}
			PMCommonUtility.PlaySoundWithID("Cheer");
		}

		/// <summary>
		/// Subscribed in RegisterControllerEvent to the scene's OnAllCoinFlyToEndEvent. It is the
		/// step that moves the victory path on to committing the result.
		/// </summary>
		public void OnBattleVictoryCoinBurstFinished()
		{
			OnBattleEndCutSceneOver();
		}

		/// <summary>
		/// Failure sequence. Army characters go idle and enemies stand still, then after
		/// _pauseDuration scaled seconds (3.5 at time scale 1) the result handling starts. No
		/// server commit or screen change happens before the wait ends.
		/// </summary>
		private IEnumerator ShowFailResultUI(float _pauseDuration)
		{
			mBattleUICtrl.ClearAllStateBars();
			mBattleUICtrl.ShowFailureUI();
			foreach (var pair in mActorIdToCharCtrlMap)
			{
				pair.Value.IsBattleEnded = true;
				pair.Value.OnStateEnter (pair.Value.IsArmy() ? PMCharacterController.ECharacterStateType.eIdle : PMCharacterController.ECharacterStateType.eStandStill);
			}
			yield return new WaitForSeconds(_pauseDuration);
			
			Time.timeScale = 1.0f;
			OnBattleEndCutSceneOver();
		}
		
		/// <summary>
		/// Commits the battle result according to _mode. In each mode, a successful commit calls
		/// Stop() and then opens PveBattleResultTask with the server's ack. A failed commit opens a
		/// tips window whose confirm button stops this task and returns to login.
		/// </summary>
		private void OnBattleEndCutSceneOver()
		{
			Time.timeScale = 1.0f;
			switch (_mode) {
			case PveBattleType.NormalPveBattle:
				// 战斗结束时的剧情播放
				var battleStory = (LogicDataHelper.ConfigDataLoader as ClientConfigDataLoader).GetBattleStoryWithLevelIdAndStoryType(_confLevel.LevelId, StoryTriggerType.EndBattle);
				// The PlayerPrefs key is built from the level id and the story type, with wave 0,
				// so the end-battle story of each level plays only until it has been seen once.
				string battleStoryPref = ClientDefine.GetStoryBoardPlayerPrefKey(_confLevel.LevelId, StoryTriggerType.EndBattle.ToString(), 0);
				// The flag is set to 1 only inside OnStoryEndEvent, so a story that is interrupted
				// before it ends plays again the next time the level is cleared.
				if(battleStory != null && PlayerPrefs.GetInt(battleStoryPref, 0) == 0)
				{
					mIsInStoryBoardState = true;
					var storyTask = UITaskManager.Instance.StartUITask<StoryBoardTask>(typeof(StoryBoardTask).Name, (StoryBoardTask newTask) => {
						newTask.SetupForStart(battleStory.StoryBoardId);
					});
					
					// The result commit waits for the story to end, so the result screen opens
					// only after the story.
					storyTask.OnStoryEndEvent += () => {
						PlayerPrefs.SetInt(battleStoryPref, 1);

						StartNormalPveBattleResultTask();
					};
				}
				else {
					StartNormalPveBattleResultTask();
				}
				break;
			case PveBattleType.ChuangWangBaoZang:
				// The commit carries _activeInstanceId, the level id and the simulation context
				// recorded during the battle.
				PveActiveFightResultVerifyNetTask task = new PveActiveFightResultVerifyNetTask(
					_activeInstanceId, _confLevel.LevelId, _currPveBattleSimCtx);
				task.onStop += delegate(Task t)
				{
					var netTask = t as PveActiveFightResultVerifyNetTask;
					if (netTask.isSuccess){
						Stop();
						PVEActiveFightResultVerifyAck msg = netTask.Ack;
						UITaskManager.Instance.StartUITask<PveBattleResultTask>(typeof(PveBattleResultTask).Name, (rstTask) => {
							rstTask.SetupForStart(msg);
						});
					} else {
						UITaskManager.Instance.StartUITask<TipsWindowUITask>(typeof(TipsWindowUITask).Name, (tipsTask) => {
							tipsTask.SetupForBattleResultCommitFailed();
							tipsTask.EventOnConfirm += () => {
								Stop();
								LoginTask.ReturnToLogin();
							};
						});
					}
				};
				task.Start();
				break;
			case PveBattleType.JuXianZhuang:
				// Also sends _isDefaultJuXianZhuangActive, the flag given to
				// SetupForStartJuXianZhuang.
				JuxianzhuangFightResultVerifyReqNetTask juXianZhuangTask = new JuxianzhuangFightResultVerifyReqNetTask(
					_juXianZhuangInstanceId, _confLevel.LevelId, _currPveBattleSimCtx, _isDefaultJuXianZhuangActive);
				juXianZhuangTask.onStop += delegate(Task t)
				{
					var netTask = t as JuxianzhuangFightResultVerifyReqNetTask;
					if (netTask.isSuccess){
						Stop();
						JuxianzhuangFightResultVerifyAck msg = netTask.Ack;
						UITaskManager.Instance.StartUITask<PveBattleResultTask>(typeof(PveBattleResultTask).Name, (rstTask) => {
							rstTask.SetupForStart(msg);
						});
					} else {
						UITaskManager.Instance.StartUITask<TipsWindowUITask>(typeof(TipsWindowUITask).Name, (tipsTask) => {
							tipsTask.SetupForBattleResultCommitFailed();
							tipsTask.EventOnConfirm += () => {
								Stop();
								LoginTask.ReturnToLogin();
							};
						});
					}
				};
				juXianZhuangTask.Start();
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Commits a normal-mode result with the instance id, difficulty type, client level info
		/// and the recorded simulation context. It is reached directly, or through the end-battle
		/// story's end event.
		/// </summary>
		private void StartNormalPveBattleResultTask()
		{
			PveInstanceBattleCommitNetTask task = new PveInstanceBattleCommitNetTask(_instanceInfo.InstanceId, _difficult.diffcultType, _level, _currPveBattleSimCtx);
			task.onStop += delegate(Task t)
			{
				var netTask = t as PveInstanceBattleCommitNetTask;
				if (netTask.isSuccess){
					PVECommonFightResultVerifyAck msg = netTask.Ack;
					// The level id and difficulty are copied into locals before Stop(), because
					// OnStop calls ClearBattleSimContext, which nulls _confLevel before the result
					// task's setup lambda runs.
					int level = _confLevel.LevelId;
					string difficulty = _difficult.diffcultType.ToString(); 
					Stop();
					UITaskManager.Instance.StartUITask<PveBattleResultTask>(typeof(PveBattleResultTask).Name, (rstTask) => {
						rstTask.SetupForStart(msg, level, difficulty);
					});
				} else {
					UITaskManager.Instance.StartUITask<TipsWindowUITask>(typeof(TipsWindowUITask).Name, (tipsTask) => {
						tipsTask.SetupForBattleResultCommitFailed();
						tipsTask.EventOnConfirm += () => {
							Stop();
							LoginTask.ReturnToLogin();
						};
					});
				}
			};
			task.Start();
		}

		/// <summary>
		/// Subscribed to the gacha UI's show event. Closing the gacha passes the filled slots to
		/// the battle UI and undoes what ShowGachaUI blocked: skill buttons, UI touch, scene touch
		/// and both mask planes. Opening it only blocks UI touch, because ShowGachaUI has already
		/// blocked scene touch.
		/// </summary>
		public void OnGachaUIShow(bool _show)
		{
			if (!_show) {
				mBattleUICtrl.AddSkillBallsFromGacha(_gachaSkillBalls);
				
				mBattleUICtrl.SetSkillButtonEnable(true);
				
				mBattleUICtrl.TouchBlock = false;
				mBattleSceneCtrl.ShowSkillRangeMaskPlane(false);
				mBattleTouchCtrl.TouchBlocked = false;
				
				mBattleSceneCtrl.ShowSceneMaskPlane(false);
			}
			else {
				mBattleUICtrl.TouchBlock = true;
			}
		}
		
		public void OnUiInputGachaUIStop()
		{
			// Asks the simulation to end the wave-start delay early. Like all player input, it is
			// queued as a command rather than applied here.
			PlayerInputCmd cmd = new PlayerInputCmd();
			cmd.CmdType = PlayerInputCmdType.WaveStartDelayStop;
			
			currBattle.PushPlayerInputCmd(cmd);
		}

		/// <summary>
		/// Queues an active-skill cast for the chosen actor. A missing actor is only logged, and an
		/// actor whose active skill is not available is ignored without feedback, so nothing
		/// reaches the simulation in either case.
		/// </summary>
		protected virtual void OnUIInputCastActiveSkill(ushort _selActorId)
		{
			FightActor actor = currBattle.GetFightActorByActorId(_selActorId);
			if (actor == null)
			{
				Debug.LogWarning("OnCastActiveSkill skill actor not exist");
				return;
			}

			if (!actor.IsActiveSkillAvailable(false)){
				return;
			}

			PlayerInputCmd cmd = new PlayerInputCmd();
			cmd.SrcActor = actor.ActorId;
			cmd.CmdType = PlayerInputCmdType.ActorCastSkill;
			
			currBattle.PushPlayerInputCmd(cmd);
		}

		/// <summary>
		/// Skills cast by the red team get only an effect on the caster and finish at once through
		/// the base method, which skips this class's override, so the UI and touch state are left
		/// alone. Skills cast by the player hide the battle UI, slow time to 0.1, block scene touch
		/// and start the scene and UI cutscenes. OnCutSceneAnimationFinished undoes the UI and
		/// touch changes.
		/// </summary>
		protected override void PlayActiveSkillCutSceneAnimation(FightActor _actor)
		{
			GameObject selChar =  GetCharacterControllerWithActorId(_actor.ActorId).gameObject;
			if (_actor.TeamId == (int)PMCharacterController.ECharacterTeam.eRedTeam){
				mBattleSceneCtrl.AddSkillEffectOnCharacter(selChar);
				
				base.OnCutSceneAnimationFinished(selChar);
				return;
			}


			mIsInSkillCutScene = true;
			mBattleUICtrl.ShowBattleUI(false);

			Time.timeScale = 0.1f;

			float _delay = 0.2f;

			mBattleSceneCtrl.PlaySkillCutSceneAnimation(selChar, _delay);
			mBattleTouchCtrl.TouchBlocked = true;

			coroutineManager.StartCoroutine(PlayUICutSceneAnimationWithDelay(_actor, _delay));
		}

		/// <summary>
		/// The wait is _delay * 0.1 scaled seconds because time runs at 0.1 here: 0.2 * 0.1 = 0.02
		/// scaled seconds is about 0.2 real seconds, so the UI cut-in starts together with the
		/// scene cutscene delayed by the same 0.2. Only player-side actors reach this method, and
		/// it casts them to CardFightActor.
		/// </summary>
		private IEnumerator PlayUICutSceneAnimationWithDelay(FightActor _actor, float _delay)
		{
			yield return new WaitForSeconds(_delay * 0.1f);
			
			var cardInfo = (_actor as CardFightActor).CardInfo.ConfCardInfo;
			var picInfo = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(cardInfo.CardPictureId);
			string _skillName = LogicDataHelper.ConfigDataLoader.GetActiveSkillInfo(cardInfo.ActiveSkillId).SkillName;
			
			// The body sprite comes from mBodySprites, keyed by card id and filled in
			// StartLoadDynamicRes from the player's battle team only.
			mSkillCutinAnimationCtrl.GetComponent<SkillCutinAnimationController>().StartAnimation(_skillName, mBodySprites[cardInfo.CardId].atlas, mBodySprites[cardInfo.CardId].spriteName, 0.0f, 1.25f);
		}

		/// <summary>
		/// Calls the base first, then restores the battle UI and scene touch and clears the
		/// cutscene flag. The time scale is not restored here.
		/// </summary>
		protected override void OnCutSceneAnimationFinished(GameObject _selChar)
		{
			base.OnCutSceneAnimationFinished(_selChar);
			mBattleUICtrl.ShowBattleUI(true);
			
			mBattleTouchCtrl.TouchBlocked = false;
			mIsInSkillCutScene = false;
		}

		/// <summary>
		/// Subscribed to the skill-range button. Hiding removes every range object. Showing turns
		/// on the mask plane and adds shapes by target type: All adds a round object on each team-0
		/// character when the skill targets friends, or one full-field object otherwise. Single and
		/// Roundness add a circle of TargetParam1 around the caster, Self adds a circle of 1000,
		/// and the two rect types add a rectangle built from TargetParam1 to TargetParam3. Any
		/// other target type shows only the mask.
		/// </summary>
		void OnUIInputShowCharacterActiveSkillRange(ushort _selActorId, bool _show = true) {
			FightActor selActor = currBattle.GetFightActorByActorId(_selActorId);
			
			var _rangeOpaque = 1.0f;
			ConfActiveSkillInfo skillInfo = selActor.ActiveSkill.ConfActiveSkillInfo;
			
			if (!_show) {
				mBattleSceneCtrl.HideSkillRangeObjects();
			}
			else {
				mBattleSceneCtrl.ShowSkillRangeMaskPlane(true);
				
				switch(skillInfo.TargetType)
				{
				case ActiveSkillTargetType.All:
				{
					if(skillInfo.Target2Friend)
					{
						foreach (var pair in mActorIdToCharCtrlMap)
						{
							if(pair.Value.fightActor.TeamId == 0)
							{
								var _fridgeRangeObj = mBattleSceneCtrl.AddRoundRangeObject(pair.Value, 1000, skillInfo.Target2Friend);
								// A FadeTo with time 0 sets the object's opacity to 1 at once
								// instead of animating it.
								iTween.FadeTo(_fridgeRangeObj.gameObject, _rangeOpaque, 0.0f);
							}
						}
					}
					else
					{
						var _fridgeRangeObj = mBattleSceneCtrl.AddFullRangeObject(skillInfo.Target2Friend);
						iTween.FadeTo(_fridgeRangeObj.gameObject, _rangeOpaque, 0.0f);
					}
					break;
				}
				case ActiveSkillTargetType.Single:
				case ActiveSkillTargetType.Roundness:
				{
					// The controller is looked up by the caster's own id, so the circle is centred
					// on the caster despite the variable name.
					PMCharacterController _enemyChar = GetCharacterControllerWithActorId(_selActorId);
					var _fridgeRangeObj = mBattleSceneCtrl.AddRoundRangeObject(_enemyChar, skillInfo.TargetParam1, skillInfo.Target2Friend);
					iTween.FadeTo(_fridgeRangeObj.gameObject, _rangeOpaque, 0.0f);
					break;
				}
				case ActiveSkillTargetType.Self:
				{
					PMCharacterController _selfChar = GetCharacterControllerWithActorId(_selActorId);
					var _fridgeRangeObj = mBattleSceneCtrl.AddRoundRangeObject(_selfChar, 1000, skillInfo.Target2Friend);
					iTween.FadeTo(_fridgeRangeObj.gameObject, _rangeOpaque, 0.0f);
					break;
				}
				case ActiveSkillTargetType.SelfOffsetRect:
				case ActiveSkillTargetType.WorldOffsetRect:
				{
					PMCharacterController _selfChar = GetCharacterControllerWithActorId(_selActorId);
					var _rectObj = mBattleSceneCtrl.AddRecRangeObject(skillInfo.TargetParam1, skillInfo.TargetParam2, skillInfo.TargetParam3,
					                                                  skillInfo.TargetType, skillInfo.Target2Friend, _selfChar);
					iTween.FadeTo(_rectObj.gameObject, _rangeOpaque, 0.0f);
					break;
				}
				}
			}
		}

		/// <summary>
		/// Shows the alert range briefly when an army character is selected. Healers and shooters
		/// show the shape of their normal skill: a circle of the skill's target radius, or the
		/// SelfOffsetRect rectangle. Other professions show a guard circle whose radius depends on
		/// which side of GuardRangeChangeLineX the character stands. Any earlier alert object is
		/// destroyed first, even when the call only hides.
		/// </summary>
		void OnUIInputShowCharacterAlertRange(GameObject _charObj, bool _show)
		{
			if (mNormalSkillRangeObjCtrl != null) {
				GameObject.Destroy(mNormalSkillRangeObjCtrl.gameObject);
				mNormalSkillRangeObjCtrl = null;	
			}
			
			if (!_show) return;

			FightActor charActor = _charObj.GetComponent<PMCharacterController>().fightActor;
			SkillRangeObjectController skillRangeObjCtrl = null;
			PMCharacterController charCtrl = _charObj.GetComponent<PMCharacterController>();
			
			//法师和射手通过技能范围能显示其警戒范围
			if (charActor.ProfessionType == ProfessionType.Healer ||
				charActor.ProfessionType == ProfessionType.Shooter) {
				ActiveSkill normalActiveSkill = charActor.GetNormalActiveSkill();
				
				switch(normalActiveSkill.ConfActiveSkillInfo.TargetType)
				{
					case ActiveSkillTargetType.Single:
					case ActiveSkillTargetType.Roundness:
					{
						skillRangeObjCtrl = mBattleSceneCtrl.AddRoundRangeObject(charCtrl, normalActiveSkill.TargetCtxx.GetRadius(), normalActiveSkill.ConfActiveSkillInfo.Target2Friend);
						break;
					}
					case ActiveSkillTargetType.SelfOffsetRect:
					{
						skillRangeObjCtrl = mBattleSceneCtrl.AddRecRangeObject(
							normalActiveSkill.ConfActiveSkillInfo.TargetParam1,
							normalActiveSkill.ConfActiveSkillInfo.TargetParam2,
							normalActiveSkill.ConfActiveSkillInfo.TargetParam3,
							normalActiveSkill.ConfActiveSkillInfo.TargetType,
							normalActiveSkill.ConfActiveSkillInfo.Target2Friend,
							charCtrl);
						break;
					}
					default:
					{
						break;
					}
				}
			}
			else { 	//剑士和防御者通过特定的范围显示其警戒范围
				var x = LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.GuardRangeChangeLineX).Value;
				// Left of the configured X line the larger guard radius is used; at or beyond it
				// the normal radius is used.
				if (charActor.CurrLocation.X < x) {
					skillRangeObjCtrl = mBattleSceneCtrl.AddRoundRangeObject(charCtrl, LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.MeleeCardFightActorGuardRadiusBig).Value, false);
				} else {
					skillRangeObjCtrl = mBattleSceneCtrl.AddRoundRangeObject(charCtrl, LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.MeleeCardFightActorGuardRadius).Value,false);
				}
			}
			
			mNormalSkillRangeObjCtrl = skillRangeObjCtrl;
			MeshRenderer skillRendererCpn = skillRangeObjCtrl.gameObject.GetComponent<MeshRenderer>();
			Color color = skillRendererCpn.material.color;
			// Starts the material fully transparent so that the fade-in below is visible.
			skillRendererCpn.material.color = new Color(color.r, color.g, color.b, 0.0f);

			// The two iTween fades run one after the other: up to alpha 0.5 over 0.5 s, then,
			// after a 0.5 s delay, down to 0 over 0.5 s, ending with a DestroyRangeObject message
			// sent to the range object.
			iTween.FadeTo(skillRangeObjCtrl.gameObject, iTween.Hash("alpha", 0.5, "time", 0.5f));
			iTween.FadeTo(skillRangeObjCtrl.gameObject, 
			              iTween.Hash("alpha", 0,
			              			  "time", 0.5f,
			             			  "delay", 0.5f, 
			                          "oncomplete", "DestroyRangeObject", "oncompletetarget", skillRangeObjCtrl.gameObject));
			
			// The range controller raises this event when its object is destroyed, so
			// mNormalSkillRangeObjCtrl is released instead of keeping a reference to a destroyed
			// object.
			skillRangeObjCtrl.OnDestroyRangeObjectEvent += ClearCharacterAlertRangeObject;
		}
		
		/// <summary>
		/// The handler is unsubscribed before Destroy so that the destroy event cannot call back
		/// into this method. The null check makes repeated calls harmless.
		/// </summary>
		void ClearCharacterAlertRangeObject()
		{
			if (mNormalSkillRangeObjCtrl != null) {
				mNormalSkillRangeObjCtrl.OnDestroyRangeObjectEvent -= ClearCharacterAlertRangeObject;
				
				GameObject.Destroy(mNormalSkillRangeObjCtrl.gameObject);
				mNormalSkillRangeObjCtrl = null;
			}
		}

		/// <summary>
		/// Drag preview at grid _pos: the selected character's attack or guard shape drawn as if it
		/// stood there, plus the highlighted grid. A negative X only clears the previous preview.
		/// Unlike the alert range, the shape is not faded and stays until it is cleared, and melee
		/// characters always use the normal guard radius.
		/// </summary>
		public void OnUIInputShowCharacterAlertAreaAndHighlightGrid(PMCharacterController _char, Vector2D _pos)
		{
			ClearCharacterAlertRangeObject();
			if (_pos.X < 0) return;
			
			FightActor charActor = _char.fightActor;

			if (charActor.ProfessionType == ProfessionType.Healer ||
			    charActor.ProfessionType == ProfessionType.Shooter) {
				ActiveSkill normalActiveSkill = charActor.GetNormalActiveSkill();
				switch(normalActiveSkill.ConfActiveSkillInfo.TargetType)
				{
					case ActiveSkillTargetType.Single:
					case ActiveSkillTargetType.Roundness:
					{
						mNormalSkillRangeObjCtrl = mBattleSceneCtrl.AddRoundRangeObject(_pos, normalActiveSkill.TargetCtxx.GetRadius(), normalActiveSkill.ConfActiveSkillInfo.Target2Friend);
						break;
					}
					case ActiveSkillTargetType.SelfOffsetRect:
					{
						mNormalSkillRangeObjCtrl = mBattleSceneCtrl.AddRecRangeObject(
							normalActiveSkill.ConfActiveSkillInfo.TargetParam1,
							normalActiveSkill.ConfActiveSkillInfo.TargetParam2,
							normalActiveSkill.ConfActiveSkillInfo.TargetParam3,
							normalActiveSkill.ConfActiveSkillInfo.TargetType,
							normalActiveSkill.ConfActiveSkillInfo.Target2Friend,
							_pos);
						break;
					}
					default:
					{
						break;
					}
				}
			}
			else {
				mNormalSkillRangeObjCtrl = mBattleSceneCtrl.AddRoundRangeObject(_pos, LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.MeleeCardFightActorGuardRadius).Value, false);
			}
			
			mBattleSceneCtrl.ShowHighlightGrid(_pos);
		}
		
		public void ClearCharacterAlertAreaAndHighlightGrid(Vector2D _pos)
		{
			ClearCharacterAlertRangeObject();
			
			// The grid position is passed so the scene controller knows which highlight to clear.
			// Callers pass mLastTouchPosition.
			mBattleSceneCtrl.ClearHighlightGrid(_pos);
		}

		#region PveBattleTouchController events

		void OnTouchDownHandler(GameObject _obj)
		{
			// The touch down, move and up handlers all return early while mIsSceneTouchBlocked is
			// true. The stationary handler does not check it.
			if (mIsSceneTouchBlocked){
				return;
			}

			OnGameObjectSelected(_obj);
		}

		/// <summary>
		/// Drag handling. Scene movement is forwarded first, and the rest runs only with an object
		/// under the finger, a running battle and a selected army character. Started anchors the
		/// drag line on the character and records its grid. Updated classifies what lies under the
		/// finger, moves the line end, and updates the grid preview.
		/// </summary>
		void OnTouchMoveHandler(PveBattleTouchController.TouchMotionType _type, GameObject _obj, Vector3 _touchPt) {


			if (mIsSceneTouchBlocked){
				return;
			}

			mBattleSceneCtrl.OnSceneTouchMove(_touchPt);

			if (_obj == null) {
				return;
			}
			
			if (_currBattle.IsBattleEnd) {
				return;
			}

			if (mSelectedArmyCharacter == null) {
				return;
			}
			
			// Touches arrive in world space. They are converted into the battle scene's local
			// space before being passed to grid snapping and to simulator-position conversion.
			Vector3 pos = mBattleSceneCtrl.transform.InverseTransformPoint(_touchPt);
			
			switch (_type)
			{
				case PveBattleTouchController.TouchMotionType.Started:
				{
					// Each new drag starts with no attack target, so a target from an earlier drag
					// cannot leak into this one.
					mSelectedDestEnemyCharacter = null;

					FightActor selFightActor = mSelectedArmyCharacter.fightActor;
					
					// Only characters that have a base grid get a drag line and a recorded
					// original grid, so mSelCharOriPosition keeps its earlier value for characters
					// without one.
					if (selFightActor.BaseGridIndex != null)
					{
						mSelCharOriPosition = PMCommonUtility.CheckTouchNearestGrid(mSelectedArmyCharacter.transform.localPosition);
						Vector2D touchedPosition = PMCommonUtility.CheckTouchNearestGrid(pos);
						if (touchedPosition != mSelCharOriPosition)
						{
							ClearCharacterAlertAreaAndHighlightGrid(mLastTouchPosition);
							mLastTouchPosition = mSelCharOriPosition;
						}

						mBattleSceneCtrl.ShowDraggingLine(true, mSelectedArmyCharacter);
						mBattleSceneCtrl.UpdateDraggingLineStartPoint(mSelectedArmyCharacter.transform.position);
						mBattleSceneCtrl.UpdateDraggingLineEndPoint(mSelectedArmyCharacter.transform.position);
					}
					
					break;
				}
				
				case PveBattleTouchController.TouchMotionType.Updated:
				{
					bool hoveringArmy = false;
					bool foundEnemy = false;

					// Hovering over an army character never selects an attack target. Hovering
					// over an enemy sets one through OnCharacterHover. Over empty ground with a
					// negative simulator X, the nearest actor within 3000 is hovered instead,
					// which lets a drag snap onto a nearby enemy.
					if(PMCommonUtility.OnCheckArmy(_obj))
					{
						OnCharacterHover(_obj);
						hoveringArmy = true;

						mSelectedDestEnemyCharacter = null;
					}
					else if (PMCommonUtility.OnCheckEnemy(_obj)){

						touchSimPosition = PMCommonUtility.GetSimulatorPositionWithScenePosition(pos);

						OnCharacterHover(_obj);
						foundEnemy = true;
					} else {
						touchSimPosition = PMCommonUtility.GetSimulatorPositionWithScenePosition(pos);
						if (touchSimPosition.X < 0)
						{
							FightActor selFightActor = mSelectedArmyCharacter.fightActor;
							FightActor nearestActor = currBattle.GetNearestActorByCentralPoint(selFightActor,touchSimPosition, 3000);
							
							if (nearestActor != null)
							{
								GameObject nearestEnemyObj = GetCharacterControllerWithActorId(nearestActor.ActorId).gameObject;
								OnCharacterHover(nearestEnemyObj);
								foundEnemy = true;
							}
						}
					}
					
					if (mBattleSceneCtrl.draggingLine.Visible)
					{
						// 考虑吸附情况

						if (foundEnemy && mSelectedDestEnemyCharacter != null)
						{
							//投影
							Vector2D vertocalCrossPoint = currBattle.GetVertocalCrossPoint(mSelectedArmyCharacter.fightActor,
							                                                               mSelectedDestEnemyCharacter.fightActor,
							                                                               touchSimPosition);
							Vector3 vertocalCrossPointInScene = PMCommonUtility.TransferSimulatorPointToScene(vertocalCrossPoint);
							mBattleSceneCtrl.UpdateDraggingLineEndPoint(vertocalCrossPointInScene);
						}
						else if (!hoveringArmy)
						{
							mBattleSceneCtrl.UpdateDraggingLineEndPoint(_touchPt);
						}
					}
					
					// -2 marks that no grid was computed, which happens when the finger is over a
					// character. In that case the preview is cleared and mLastTouchPosition falls
					// back to the character's original grid.
					Vector2D gridPos = new Vector2D();
					gridPos.X = gridPos.Y = -2;
					
					if (!hoveringArmy && !foundEnemy)
					{
						OnCharacterHoverEnd(true);
						
						gridPos = PMCommonUtility.CheckTouchNearestGrid(pos);
					}
					
					if (gridPos.X == -2)
					{
						ClearCharacterAlertAreaAndHighlightGrid(mLastTouchPosition);
						mLastTouchPosition = mSelCharOriPosition;
					}
					else if (gridPos != mLastTouchPosition)
					{
						ClearCharacterAlertAreaAndHighlightGrid(mLastTouchPosition);
						if (!hoveringArmy)
						{
							OnUIInputShowCharacterAlertAreaAndHighlightGrid(mSelectedArmyCharacter, gridPos);
							PMCommonUtility.PlaySoundWithID("TakeStep");
						} 
						
						if (gridPos.X >= 0)
						{
							mLastTouchPosition = gridPos;
						}
					}
					
					break;
				}
			case PveBattleTouchController.TouchMotionType.Ended:
					break;
			}
		}

		/// <summary>
		/// The stationary state and simulator-space touch point are shared by
		/// OnTouchStationaryHandler, OnTouchMoveHandler and OnPostTick. They are reset on touch up
		/// and when the gacha opens.
		/// </summary>
		bool mPlayerTouchStationary = false;
		Vector2D touchSimPosition = new Vector2D();
		
		void OnTouchStationaryHandler(PveBattleTouchController.TouchMotionType _type, Vector3 _touchPt) {

			// Once the battle ends or nothing is selected, the stationary flag is cleared so that
			// OnPostTick stops snapping.
			if (_currBattle.IsBattleEnd || mSelectedArmyCharacter == null) {
				mPlayerTouchStationary = false;
				return;
			}
			
			switch (_type)
			{
			case PveBattleTouchController.TouchMotionType.Started:
			case PveBattleTouchController.TouchMotionType.Updated:
			{
				Vector3 pos = mBattleSceneCtrl.transform.InverseTransformPoint(_touchPt);
				
				touchSimPosition = PMCommonUtility.GetSimulatorPositionWithScenePosition(pos);
				
				mPlayerTouchStationary = true;

			}
				break;
			case PveBattleTouchController.TouchMotionType.Ended:
				mPlayerTouchStationary = false;
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Release ends the drag: the stationary flag, drag line and hover are cleared, gold coins
		/// are ignored, and then OnCharacterStartMove turns the release into a command. The target
		/// is reset only after OnCharacterStartMove, because that method may attack
		/// mSelectedDestEnemyCharacter.
		/// </summary>
		void OnTouchUpHandler(GameObject _obj, Vector3 _touchPt) {

			if (mIsSceneTouchBlocked){
				return;
			}

			mPlayerTouchStationary = false;
			
			if (mSelectedArmyCharacter != null) {
				mBattleSceneCtrl.ShowDraggingLine(false, mSelectedArmyCharacter);
			}
			
			// Hover is ended without the immediate flag here, unlike the drag paths, which pass
			// true.
			OnCharacterHoverEnd();
			if (_obj == null) return;
			
			GoldCoinController gcc = _obj.GetComponent<GoldCoinController>();
			if (gcc != null) {
				return;
			}
			
			if (_currBattle.IsBattleEnd) {
				return;
			}
			
			OnCharacterStartMove(_touchPt, _obj);
			ClearCharacterAlertAreaAndHighlightGrid(mLastTouchPosition);
			mSelectedDestEnemyCharacter = null;
		}

		#endregion
		
		/// <summary>
		/// Touch-down selection. A gold coin only gets its bounce ended. Touching the already
		/// selected character sets mSameCharacterTouched and hides its alert range, so that
		/// releasing on it deselects it. Touching a living army character makes it the selection,
		/// updates the UI and shows its alert range. Touching a living enemy while a character is
		/// selected hovers it and makes it the target.
		/// </summary>
		protected void OnGameObjectSelected(GameObject _selObj) {

			if (_selObj == null) return;
			
			GoldCoinController gcc = _selObj.GetComponent<GoldCoinController>();
			if (gcc != null) {
				gcc.BounceEnd = true;
				return;
			}
			
			if (_currBattle.IsBattleEnd) {
				return;
			}
			
			if (mSelectedArmyCharacter != null
			    && _selObj == mSelectedArmyCharacter.gameObject) {
				mSameCharacterTouched = true;
				OnUIInputShowCharacterAlertRange(_selObj, false);
			} else {
				mSameCharacterTouched = false;
			}

			if (mSelectedArmyCharacter == null
			    || _selObj != mSelectedArmyCharacter.gameObject) {
				if (PMCommonUtility.OnCheckArmy(_selObj))
				{
					PMCharacterController pmControlltar = _selObj.GetComponent<PMCharacterController>();
					if (pmControlltar.CharacterState == PMCharacterController.ECharacterStateType.eDead)
					{
						return;
					}

					if (mSelectedArmyCharacter != null)
					{
						mSelectedArmyCharacter.OnCharacterSelected(false);
					}

					// The alert range is drawn before mSelectedArmyCharacter is replaced.
					// OnUIInputShowCharacterAlertRange takes the object directly and does not read
					// the selection.
					OnUIInputShowCharacterAlertRange(_selObj, true);

					mSelectedArmyCharacter = pmControlltar;

					CardFightActor cardActor = mSelectedArmyCharacter.cardFightActor;
					mBattleUICtrl.SelectedFightActor = cardActor;

					mSelectedArmyCharacter.OnCharacterSelected(true);
					PMCommonUtility.PlaySoundWithID("SelectCharacters");
				}
				
				if (mSelectedArmyCharacter != null &&
				    PMCommonUtility.OnCheckEnemy(_selObj))
				{
					if (_selObj.GetComponent<PMCharacterController>().CharacterState == PMCharacterController.ECharacterStateType.eDead)
					{
						return;
					}
					
					OnCharacterHover(_selObj);
				}
			}
		}

		protected void DeselectPreviousCharacter()
		{
			if (mSelectedArmyCharacter == null) {
				return;
			}

			mSelectedArmyCharacter.OnCharacterSelected(false);
			mSelectedArmyCharacter = null;
		}

		/// <summary>
		/// Moves the hover highlight to a character. Dead characters are switched off, and the
		/// selected or already hovered character is ignored. The previous hover is switched off
		/// with the immediate flag set. A hovered non-army character also becomes the attack
		/// target, but hovering an army character does not clear an earlier target; the callers do
		/// that.
		/// </summary>
		void OnCharacterHover(GameObject _hoveringObj)
		{
			PMCharacterController enemyCharCtrl = _hoveringObj.GetComponent<PMCharacterController>();
			if (enemyCharCtrl != null &&  enemyCharCtrl.CharacterState == PMCharacterController.ECharacterStateType.eDead)
			{
				enemyCharCtrl.OnCharacterHover(false);
				return;
			}
			if (enemyCharCtrl == mSelectedArmyCharacter ||
			    enemyCharCtrl == mHoveringCharacter) return;
			
			enemyCharCtrl.OnCharacterHover(true);
			
			if (mHoveringCharacter != null)
			{
				mHoveringCharacter.OnCharacterHover(false, true);
			}

			mHoveringCharacter = enemyCharCtrl;
			
			if (!mHoveringCharacter.IsArmy())
			{
				mSelectedDestEnemyCharacter = mHoveringCharacter;
			}
			
			PMCommonUtility.PlaySoundWithID("TakeStep");
		}
		
		void OnCharacterHoverEnd(bool _immediately = false)
		{
			if (mHoveringCharacter != null)
			{
				mHoveringCharacter.OnCharacterHover(false, _immediately);
				mHoveringCharacter = null;
			}
		}
		
		/// <summary>
		/// Turns a release into an action for the selected character, by what was released on. The
		/// army area gives a grid move. The same army character that was touched at down deselects
		/// it without moving. Another army character swaps positions. An enemy, or an enemy target
		/// snapped to during the drag, gives an attack. Releasing on a character that was selected
		/// by this same touch keeps it selected.
		/// </summary>
		void OnCharacterStartMove(Vector3 _fingerPosition, GameObject _selObj) {

			if (mSelectedArmyCharacter != null) {
				
				if (PMCommonUtility.OnCheckArmyArea(_selObj)) {

					// Move My Army Character To That Position
					ArmyCharacterMoveToPosition(_fingerPosition);
				} else if (PMCommonUtility.OnCheckArmy(_selObj)) {
					
					// Two Army Characters Position EXchange
					if (mSameCharacterTouched) {
						//不移动
						DeselectPreviousCharacter();
						mSameCharacterTouched = false;
					} else if (_selObj != mSelectedArmyCharacter.gameObject) {
						OnArmyCharactersPositionExchange(_fingerPosition, _selObj);
						DeselectPreviousCharacter();
					} 
					
				} else if (PMCommonUtility.OnCheckEnemy(_selObj)) {
					
					//Move My Character To Enemy, Fight
					OnAttackEnemyCharacterFightMove2Start(_fingerPosition, _selObj.GetComponent<PMCharacterController>());
					DeselectPreviousCharacter();
				}
				else if(mSelectedDestEnemyCharacter != null)
				{
					// 允许出手域外的点选择敌人
					//Move My Character To Enemy, Fight
					OnAttackEnemyCharacterFightMove2Start(_fingerPosition, mSelectedDestEnemyCharacter);
					DeselectPreviousCharacter();
				}
			}
		}

		/// <summary>
		/// The release point is snapped to the nearest grid in scene-local space and sent as an
		/// ActorMove2Grid command. The selection is then dropped, so every move needs a fresh
		/// selection.
		/// </summary>
		protected virtual void ArmyCharacterMoveToPosition(Vector3 _fingerPos) {
			Vector3 scrPos = mBattleSceneCtrl.transform.InverseTransformPoint(_fingerPos);
			
			FightActor selFightActor = mSelectedArmyCharacter.fightActor;
			PlayerInputCmd cmd = new PlayerInputCmd();
			
			cmd.SrcActor = selFightActor.ActorId;
			cmd.CmdType = PlayerInputCmdType.ActorMove2Grid;
			cmd.DestGridIndex = PMCommonUtility.CheckTouchNearestGrid(scrPos);
			
			currBattle.PushPlayerInputCmd(cmd);

			DeselectPreviousCharacter();
		}

		/// <summary>
		/// Pushes two commands that send each character to the other's place: the base grid when
		/// the other character stands on its base grid, or else its current location. The selected
		/// character is called new and the one released on is called old.
		/// </summary>
		protected virtual void OnArmyCharactersPositionExchange(Vector3 _fingerPosition, GameObject _selObj) {

			PMCharacterController newCharCtrl = mSelectedArmyCharacter;
			PMCharacterController oldCharCtrl = _selObj.GetComponent<PMCharacterController>();
			
			FightActor newFightActor = newCharCtrl.fightActor;
			FightActor oldFightActor = oldCharCtrl.fightActor;
			
			PlayerInputCmd cmd;
			
			cmd = new PlayerInputCmd();
			cmd.SrcActor = newFightActor.ActorId;
			if (oldFightActor.IsOnBaseGrid()) {
				cmd.CmdType = PlayerInputCmdType.ActorMove2Grid;
				cmd.DestGridIndex = oldFightActor.BaseGridIndex.Value;
			} else {
				cmd.CmdType = PlayerInputCmdType.ActorMove2Location;
				cmd.DestLocation = oldFightActor.CurrLocation;
			}
			
			currBattle.PushPlayerInputCmd(cmd);
			
			
			cmd = new PlayerInputCmd();
			cmd.SrcActor = oldFightActor.ActorId;
			if (newFightActor.IsOnBaseGrid()) {
				cmd.CmdType = PlayerInputCmdType.ActorMove2Grid;
				cmd.DestGridIndex = newFightActor.BaseGridIndex.Value;
			} else {
				cmd.CmdType = PlayerInputCmdType.ActorMove2Location;
				cmd.DestLocation = newFightActor.CurrLocation;
			}
			
			currBattle.PushPlayerInputCmd(cmd);
			
			Debug.Log ("Change position with " + _selObj.name);
		}

		/// <summary>
		/// The target is sent as its ActorId in Param. The selection is dropped by the caller, not
		/// here.
		/// </summary>
		protected virtual void OnAttackEnemyCharacterFightMove2Start(
			Vector3 _fingerPosition, PMCharacterController _selChar) {
			
			PlayerInputCmd cmd = new PlayerInputCmd();
			cmd.CmdType = PlayerInputCmdType.ActorAttack;
			cmd.SrcActor = mSelectedArmyCharacter.fightActor.ActorId;
			cmd.Param = _selChar.fightActor.ActorId;
			
			currBattle.PushPlayerInputCmd(cmd);
		}

		/// <summary>
		/// Combines with bitwise OR the ball type ids of every actor in the map that is a
		/// CardFightActor. Repeated professions add nothing, because OR-ing the same id twice
		/// leaves the value unchanged. The gacha UI receives the result through ShowGachaUI.
		/// </summary>
		protected int GetPossibleSkillBallTypeBitSet()
		{
			int possibleBall = 0;
			foreach (var pair in mActorIdToCharCtrlMap)
			{
				var ActorInfo = currBattle.GetFightActorByActorId(pair.Key) as CardFightActor;
				if (ActorInfo != null)
				{
					var typeId = ClientDefine.GetSkillBallTypeWithProfessionType(ActorInfo.ProfessionType);
					possibleBall |= typeId;
				}
			}
			return possibleBall;
		}

		/// <summary>
		/// Opens the gacha at each wave start and resets all drag state: the preview, drag line,
		/// stationary flag, target and hover are cleared and scene touch is blocked.
		/// OnGachaUIShow(false) undoes the blocking when the gacha closes.
		/// </summary>
		void ShowGachaUI(int _currWaveIdx, int _waveCount, bool _isBossWave)
		{
			mBattleSceneCtrl.ShowSceneMaskPlane(true);

			mGachaUICtrl.Init(_currWaveIdx, _waveCount, _isBossWave, GetPossibleSkillBallTypeBitSet());
			mBattleTouchCtrl.TouchBlocked = true;
			
			ClearCharacterAlertAreaAndHighlightGrid(mLastTouchPosition);
			
			if (mSelectedArmyCharacter != null) {
				mBattleSceneCtrl.ShowDraggingLine(false, mSelectedArmyCharacter);
			}
			mPlayerTouchStationary = false;

			mSelectedDestEnemyCharacter = null;
			OnCharacterHoverEnd(true);
			
			PMCommonUtility.PlaySoundWithID("SkillBallGeting");
		}
		
		void OnEnemyOnBoard(PMCharacterController _charCtrl)
		{
			// Derives a one-based lane number from the simulator Y: Y of 0 gives 1, and Y equal to
			// GridSize gives 2.
			var line = (_charCtrl.SimPosition.Y + BattleFieldDefine.GridSize) / BattleFieldDefine.GridSize;
			mBattleSceneCtrl.ShowEnemyIndicator(line, false);
		}

		protected override GameObject OnCreateCharacterObject(FightActor actor)
		{
			var aviInfo = GetFighterAvatorInfo(actor);
			GameObject charPrefab = mDynamicRes[aviInfo];
			// The prefab is looked up in mDynamicRes by the avatar path. The third argument is
			// true for every team other than blue.
			GameObject newChar = CreateCharacter(charPrefab, actor.ProfessionType, actor.TeamId != (int)PMCharacterController.ECharacterTeam.eBlueTeam, true);
			return newChar;
		}

		/// <summary>
		/// Only the first card actor to enter becomes the UI's selected actor. Later card actors do
		/// not change it.
		/// </summary>
		bool mFirstArmyActor = true;
		protected override void OnPostFightActorEnter(FightActor actor, PMCharacterController charCtrl)
		{
			if (charCtrl.cardFightActor != null)
			{
				if (mFirstArmyActor)
				{
					mBattleUICtrl.SelectedFightActor = actor as CardFightActor;
					mFirstArmyActor = false;
				}
			}
			else
			{
				// Only actors without a card actor get the on-board handler, which hides their
				// lane indicator once they board.
				charCtrl.OnEnemyOnBoardEvent += OnEnemyOnBoard;
			}
			
			mBattleUICtrl.OnCharacterBorn(charCtrl);
		}

		protected override void OnPostFightActorDead(FightActor fightActor)
		{
			if (fightActor == mBattleUICtrl.SelectedFightActor)
			{
				mBattleUICtrl.SetCharInfoPanelEnable(false);
			}

			var charCtrl = GetCharacterControllerWithActorId(fightActor.ActorId);
			// Enemies that die while OnBoard is still false get their lane indicator hidden here,
			// using the same lane formula as OnEnemyOnBoard but reading CurrLocation.
			if (charCtrl != null && !charCtrl.IsArmy() && !charCtrl.OnBoard)
			{
				var line = (fightActor.CurrLocation.Y + BattleFieldDefine.GridSize) / BattleFieldDefine.GridSize;
				mBattleSceneCtrl.ShowEnemyIndicator(line, false);
			}
		}

		protected override void OnPostFightActorOnDodge(
			FightActor dstActor, ProcessSource source)
		{
			PMCharacterController charCtrl = GetCharacterControllerWithActorId(dstActor.ActorId);
			mBattleUICtrl.ShowDamage(charCtrl, EDamageType.eDodge, 0);
		}

		/// <summary>
		/// Active-skill hits always use the active-skill font and ignore isCritical. Other hits
		/// choose between the critical and ordinary fonts.
		/// </summary>
		protected override void OnPostFightActorOnHit (FightActor srcActor, FightActor destActor, ActiveSkill skill, int damage, bool isCritical) 
		{
			PMCharacterController charCtrl = GetCharacterControllerWithActorId(destActor.ActorId);
			if (skill.IsActiveSkill())
			{
				mBattleUICtrl.ShowDamage(charCtrl, EDamageType.eHurtByActiveSkill, damage);
			}
			else
			{
				mBattleUICtrl.ShowDamage(charCtrl, isCritical ? EDamageType.eCriticalStrike : EDamageType.eOrdinary, damage);
			}
		}

		/// <summary>
		/// All damage from buffs is shown with the poison font, whatever the buff is.
		/// </summary>
		protected override void OnPostFightActorOnHitByBuf(FightBuf buf, int damage)
		{
			var ownerActor = buf.OwnerActor;
			PMCharacterController charCtrl = GetCharacterControllerWithActorId(ownerActor.ActorId);
			mBattleUICtrl.ShowDamage(charCtrl, EDamageType.ePoison, damage);
		}

		protected override void OnPostFightActorOnHeal (FightActor srcActor, FightActor destActor, ActiveSkill skill, int heal) 
		{
			PMCharacterController charCtrl = GetCharacterControllerWithActorId(destActor.ActorId);
			mBattleUICtrl.ShowDamage(charCtrl, EDamageType.eHealing, heal);
		}

		protected override void OnPostFightActorOnHealByBuf(FightActor destActor, FightBuf buf, int heal)
		{
			PMCharacterController charCtrl = GetCharacterControllerWithActorId(destActor.ActorId);
			mBattleUICtrl.ShowDamage(charCtrl, EDamageType.eHealing, heal);
		}

		/// <summary>
		/// The new ball's type comes from the kill's profession colour, and the ball is spawned at
		/// the killer's scene object.
		/// </summary>
		protected override void OnPostBufAddSkillBallOnKill(ProfessionType collor, bool isTake, FightActor fightActor)
		{
			var ctrl = GetCharacterControllerWithActorId(fightActor.ActorId);
			var typeId = ClientDefine.GetSkillBallTypeWithProfessionType(collor);
			mBattleUICtrl.AddSkillBallOnKill(typeId, ctrl.gameObject);
		}

		protected override void OnPostFightActorAttachBuf(FightActor fightActor, ActiveSkill skill, FightBuf buf)
		{
			// The effect is shown on the buff's owner, not on the fightActor argument.
			PMCharacterController charCtrl = GetCharacterControllerWithActorId(buf.OwnerActor.ActorId);
			mBattleUICtrl.ShowBuffEffect(charCtrl, buf.BufInfo);
		}
		
		protected override void OnPostFightActorAttachBufByBuf(FightActor fightActor, FightBuf buf)
		{
			PMCharacterController charCtrl = GetCharacterControllerWithActorId(buf.OwnerActor.ActorId);
			mBattleUICtrl.ShowBuffEffect(charCtrl, buf.BufInfo);
		}

		/// <summary>
		/// The pickup command carries no actor or parameter; the simulation knows which boss ball
		/// is in flight.
		/// </summary>
		void OnBossSkillBallItemTouched()
		{
			PlayerInputCmd cmd = new PlayerInputCmd();
			cmd.CmdType = PlayerInputCmdType.PickUpFlySkillBall;
			currBattle.PushPlayerInputCmd(cmd);
		}

		/// <summary>
		/// In normal mode only, plays a one-time story before the current wave. It plays only when
		/// the configured story's WaveId matches the current wave's BattleWaveId and the
		/// wave-specific PlayerPrefs flag is still 0. The game pauses without the menu, and the
		/// flag is set and play resumes when the story ends.
		/// </summary>
		void OnGachaSkillBallMoveFinished()
		{
			if (_mode == PveBattleType.NormalPveBattle) {
				// 每一个Wave开始前的剧情播放
				var battleStory = (LogicDataHelper.ConfigDataLoader as ClientConfigDataLoader).GetBattleStoryWithLevelIdAndStoryType(_confLevel.LevelId, StoryTriggerType.BeforeWave);
				int battleWaveId = currBattle.ConfWaveList[currBattle.CurrWaveIndex].BattleWaveId;
				string battleStoryPref = ClientDefine.GetStoryBoardPlayerPrefKey(_confLevel.LevelId, StoryTriggerType.BeforeWave.ToString(), battleWaveId);
				if(battleStory != null && (battleStory.WaveId == battleWaveId) && PlayerPrefs.GetInt(battleStoryPref, 0) == 0)
				{
					PauseGame(false);
					mIsInStoryBoardState = true;
					var storyTask = UITaskManager.Instance.StartUITask<StoryBoardTask>(typeof(StoryBoardTask).Name, (StoryBoardTask newTask) => {
						newTask.SetupForStart( battleStory.StoryBoardId );
					});
					
					storyTask.OnStoryEndEvent += () => {
						PlayerPrefs.SetInt(battleStoryPref, 1);
						ResumeGame();
					};
				}
			}
		}

		/// <summary>
		/// Cycles the selection through team 0 by dragging the hero icon, skipping dead actors and
		/// actors in reinforcement. A negative distance steps forward and wraps from the last actor
		/// to index 0. Any other distance steps backward and wraps from index 0 to the last actor.
		/// Example: with four actors and index 3 selected, a negative drag tries index 0 first.
		/// </summary>
		private void OnHeroIconDrag(float _dis)
		{
			CardFightActor selInfo = mBattleUICtrl.SelectedFightActor;
			List<FightActor> teamActorList = currBattle.GetTeamActorList(0);
			int index = teamActorList.IndexOf(selInfo);
			
			FightActor selFightActor = null;
			if (_dis < 0.0f) {
				while (index < teamActorList.Count) {
					++index;
					if (index == teamActorList.Count) {
						index = 0;
					}

					selFightActor = teamActorList[index];
					if (!selFightActor.IsInReinforcement && !selFightActor.IsDead) {
						break;
					}
				}
			} else {
				while (index < teamActorList.Count) {
					--index;
					if (index == -1) {
						index = teamActorList.Count - 1;
					}
					
					selFightActor = teamActorList[index];
                    if (!selFightActor.IsInReinforcement && !selFightActor.IsDead) {
						break;
					}
				}
			}

			// Re-selecting goes through OnGameObjectSelected, so it shows the alert range and
			// plays the sound just as a tap would.
			if (selFightActor.ActorId != selInfo.ActorId) {
				PMCharacterController selCharCtrl = GetCharacterControllerWithActorId(selFightActor.ActorId);
				OnGameObjectSelected(selCharCtrl.gameObject);
				mBattleUICtrl.ShiftingHeroIcon(selInfo, _dis > 0.0f);
			}
		}
		
		public void OnBattleUIButtonHandler(PveBattleUIController.EButtonType _type)
		{
			PMCommonUtility.PlaySoundWithID("CommonButton");

			switch (_type) {
				case PveBattleUIController.EButtonType.Speed:
				{
					// Cycles Normal, SpeedTwo, SpeedThree and back to Normal. The choice is saved
					// in PlayerPrefs so that the next StartBattle restores it.
					switch (mCurrentBattleSpeed)
					{
						case BATTLE_SPEED.Normal:
							mCurrentBattleSpeed = BATTLE_SPEED.SpeedTwo;
							break;
						case BATTLE_SPEED.SpeedTwo:
							mCurrentBattleSpeed = BATTLE_SPEED.SpeedThree;
							break;
						case BATTLE_SPEED.SpeedThree:
							mCurrentBattleSpeed = BATTLE_SPEED.Normal;
							break;
					}
					
					PlayerPrefs.SetInt(ClientDefine.GetPvEBattleSpeedPlayerPrefKey(), (int)mCurrentBattleSpeed);

					UpdateBattleTimeScale();
				}
				break;
				
				case PveBattleUIController.EButtonType.Auto:
				{
					ConfMainSceneUIFunctionLevelRequirement requireInfo = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.AutoFight);
					// Auto fight is gated by a configured player level; below it a tip is shown
					// and nothing changes.
					if (GameClient.instance.playerContext.bjLevel < requireInfo.NeedLevel)
					{
						TipsBoxTask.Show(requireInfo.LowerLevelInfo, TipsType.Information);
						return;
					}
					
					// Toggles between 0 and 1 and saves the value. The command pushed by
					// UpdateBattleAutoFightState carries no on/off value, which is why StartBattle
					// pushes it only when the saved value is non-zero.
					mAutoFight = 1 - mAutoFight;
					PlayerPrefs.SetInt(ClientDefine.GetAutoFightPlayerPrefKey(), mAutoFight);

					UpdateBattleAutoFightState();
				}
				break;
				
				case PveBattleUIController.EButtonType.Pause:
				{
					PauseGame(true);
				}
				break;
			}
		}

		/// <summary>
		/// A time scale of 0 stops scaled-time coroutines and scaled animation, and both the UI and
		/// scene touch paths are blocked. The menu flag is set only when the pause menu is shown.
		/// </summary>
		protected void PauseGame(bool _showPauseMenu)
		{
			Time.timeScale = 0;
			mBattleUICtrl.TouchBlock = true;
			mBattleTouchCtrl.TouchBlocked = true;
			
			if (_showPauseMenu)
			{
				mPauseMenuShowState = true;
				mBattlePauseUI.ShowPauseUI(currBattle.CurrWaveIndex, currBattle.WaveCount);
			}
		}

		protected override void PauseGame() {
			Debug.WriteLine ("PveBattleTask.PauseGame");
			PauseGame (false);
		}

		/// <summary>
		/// Undoes every kind of pause, whether from the menu or from a story, and restores the time
		/// scale from the current battle speed instead of 1.
		/// </summary>
		protected override void ResumeGame() {
			Debug.WriteLine ("PveBattleTask.ResumeGame");
			mBattleUICtrl.ResetPauseButton();
			mBattleUICtrl.TouchBlock = false;
			mBattleTouchCtrl.TouchBlocked = false;
			mBattlePauseUI.HidePauseUI();
			mPauseMenuShowState = false;
			mIsInStoryBoardState = false;
			
			UpdateBattleTimeScale();
		}
		
		public void OnPauseUIButtonHandler(PveBattlePauseUIController.EButtonType _type)
		{
			switch (_type)
			{
				case PveBattlePauseUIController.EButtonType.GameMusic:
				{
					// Music and sound settings are stored as 0 or 1 under fixed PlayerPrefs keys,
					// with 1 as the default.
					int musicOn = PlayerPrefs.GetInt("GameMusic", 1);
					musicOn = (musicOn == 1) ? 0 : 1;
					PlayerPrefs.SetInt("GameMusic", musicOn);
					
					if (musicOn == 0) {
						AudioManager.Instance.StopBackGroundMusic();
					} else {
						PMCommonUtility.PlaySoundWithID("CommonButton");
						AudioManager.Instance.PlayBackGroundMusic("PVEBattleBG");
					}
					mBattlePauseUI.UpdateMusicButtonState();
				}
					break;
				
				case PveBattlePauseUIController.EButtonType.GameSound:
				{
					int soundOn = PlayerPrefs.GetInt("GameSound", 1);
					soundOn = (soundOn == 1) ? 0 : 1;
					PlayerPrefs.SetInt("GameSound", soundOn);
					if (soundOn == 1) {
						PMCommonUtility.PlaySoundWithID("CommonButton");
					} 
					mBattlePauseUI.UpdateSoundButtonState();
				}
					break;
				
				case PveBattlePauseUIController.EButtonType.QuitGame:
				{
					// Quitting first restores normal time and hides the menu, then leaves by mode.
					// Normal mode stops and returns to the instance levels screen, with the level
					// and difficulty copied before Stop nulls _confLevel. The ChuangWangBaoZang
					// branch stops only after its request succeeds; on failure a tip is shown and
					// this task stays alive. The JuXianZhuang branch stops before its request is
					// sent.
					Time.timeScale = 1;
					mBattlePauseUI.HidePauseUI();
					PMCommonUtility.PlaySoundWithID("CommonButton");

					switch (_mode) {
					case PveBattleType.NormalPveBattle:
						int level = _confLevel.LevelId;
						string difficulty = _difficult.diffcultType.ToString();
						Stop();
						UITaskManager.Instance.StartUITask<PveInstanceLevelsTask>(typeof(PveInstanceLevelsTask).Name, (PveInstanceLevelsTask uiTask) => {
							uiTask.SetupForStart(GameClient.instance.playerContext.currInstanceId, level, difficulty);
						});
						break;
					case PveBattleType.ChuangWangBaoZang:
						ActiveInstanceReqNetTask task = new ActiveInstanceReqNetTask();
						task.onStop += delegate(Task t)
						{
							ActiveInstanceReqNetTask returnTask = t as ActiveInstanceReqNetTask;
							if (returnTask.isSuccess)
							{
								Stop();
								UITaskManager.Instance.StartUITask<ChuangWangBaoZangUITask>(typeof(ChuangWangBaoZangUITask).Name, (ChuangWangBaoZangUITask uiTask) => {
									uiTask.SetupForStart(returnTask.Msg, ()=> {
										JuxianzhuangActiveInfoReqNetTask newTask = new JuxianzhuangActiveInfoReqNetTask();
										newTask.onStop += delegate(Task returnNetTaskStop)
										{
											JuxianzhuangActiveInfoReqNetTask subActualTask = returnNetTaskStop as JuxianzhuangActiveInfoReqNetTask;
											if (subActualTask.isSuccess)
											{
												UITaskManager.Instance.StartUITask<PVEEventUITask>(typeof(PVEEventUITask).Name, (PVEEventUITask returnUIStartTask) => {
													returnUIStartTask.SetupForStart(subActualTask.Msg);
												});
											} 
											else
											{
												UITaskManager.Instance.StartUITask<TipsWindowUITask>(typeof(TipsWindowUITask).Name, (TipsWindowUITask errorTask) => {
													errorTask.SetupForBattleResultCommitFailed();
													errorTask.EventOnConfirm += () => {
														Stop();
														LoginTask.ReturnToLogin();
													};
												});
											}
										};
										newTask.Start();
									});
								});
							}
							else if (returnTask.isRelogin)
							{
								TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, TipsType.Information);
							}
							else
							{
								TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, TipsType.Information);
							}
						};
						task.Start();
						break;
					case PveBattleType.JuXianZhuang:
						Stop();
						JuxianzhuangActiveInfoReqNetTask newTask = new JuxianzhuangActiveInfoReqNetTask();
						newTask.onStop += delegate(Task t)
						{
							JuxianzhuangActiveInfoReqNetTask returnNetTaskStop = t as JuxianzhuangActiveInfoReqNetTask;
							if (returnNetTaskStop.isSuccess)
							{
								// The default active info is preferred when the server sent one;
								// otherwise the dynamic one is used, and the flag records which
								// was chosen.
								ProJuxianzhuangActiveInfo instanceInfo = returnNetTaskStop.Msg.DefaultActive == null ? returnNetTaskStop.Msg.DynamicActive : returnNetTaskStop.Msg.DefaultActive;
								bool isDefaultInstance = returnNetTaskStop.Msg.DefaultActive != null;
								UITaskManager.Instance.StartUITask<JuXianZhuangWeiRenUITask>(typeof(JuXianZhuangWeiRenUITask).Name, (JuXianZhuangWeiRenUITask uiTask) => {
									uiTask.SetupForStart(instanceInfo, isDefaultInstance);
								});
							}
							else if (returnNetTaskStop.isRelogin)
							{
								TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, TipsType.Information);
							}
							else
							{
								TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, TipsType.Information);
							}
						};
						newTask.Start();
						break;
					default:
						break;
					}
				}
					
					break;
				
				case PveBattlePauseUIController.EButtonType.ResumeGame:
				{
					PMCommonUtility.PlaySoundWithID("CommonButton");
					ResumeGame();
				}
					break;
			}
		}

		
		protected override void UpdateBattleTimeScale()
		{
			base.UpdateBattleTimeScale();
			
			// The base class applies mCurrentBattleSpeed, and then the UI's speed button is
			// updated to match.
			mBattleUICtrl.UpdateBattleSpeed(mCurrentBattleSpeed);
		}

		protected void UpdateBattleAutoFightState()
		{
			PlayerInputCmd cmd = new PlayerInputCmd();
			cmd.CmdType = PlayerInputCmdType.ChangeAutoFightState;
			currBattle.PushPlayerInputCmd(cmd);
			
			mBattleUICtrl.UpdateAutoFightButtonState(mAutoFight != 0);
		}

		/// <summary>
		/// Subscribes to the gacha, battle UI, pause UI and touch controllers, which are assigned
		/// in OnLoadResComplete, so these controllers must already be set when this runs.
		/// </summary>
		protected override void RegisterControllerEvent()
		{
			base.RegisterControllerEvent();
			
			mGachaUICtrl.OnGachaUIShowEvent += OnGachaUIShow;
			
			mBattleUICtrl.EventOnCastActiveSkill += OnUIInputCastActiveSkill;
			mBattleUICtrl.EventOnSkillRangeButtonPressed += OnUIInputShowCharacterActiveSkillRange;
			mBattleUICtrl.EventOnBossSkillBallTouchEvent += OnBossSkillBallItemTouched;
			mBattleUICtrl.OnBattleUIButtonEvent += OnBattleUIButtonHandler;
			mBattleUICtrl.EventOnGachaSkillBallMoveFinished += OnGachaSkillBallMoveFinished;
			mBattleUICtrl.EventOnHeroIconDrag += OnHeroIconDrag;
			mBattleUICtrl.EventOnApplicationPause += HandleEventOnApplicationPause;
			
			mBattleSceneCtrl.OnAllCoinFlyToEndEvent += OnBattleVictoryCoinBurstFinished;
			mBattlePauseUI.OnPauseUIButtonEvent += OnPauseUIButtonHandler;

			mBattleTouchCtrl.OnTouchDownEvent += OnTouchDownHandler;
			mBattleTouchCtrl.OnTouchMoveEvent += OnTouchMoveHandler;
			mBattleTouchCtrl.OnTouchUpEvent += OnTouchUpHandler;
			mBattleTouchCtrl.OnTouchStationaryEvent += OnTouchStationaryHandler;
		}
		
		private void HandleEventOnApplicationPause()
		{
		}

		protected override void OnAppReturn()
		{
			Debug.WriteLine("BattleTask.OnAppReturn");
		}

		/// <summary>
		/// Hides the base class's currBattle behind the PveBattle type. The setter writes both
		/// fields so that base code and this class always see the same battle, and assigning null
		/// in ClearBattleSimContext clears both.
		/// </summary>
		protected PveBattle currBattle
		{
			set
			{
				base.currBattle = value;
				_currBattle = value;
			}
			
			get
			{
				return _currBattle;
			}
		}

		private PveBattle _currBattle;

		/// <summary>
		/// 0 for off and 1 for on, loaded from PlayerPrefs in StartBattle and toggled by the Auto
		/// button.
		/// </summary>
		protected int mAutoFight = 0;
		// Whether to update pause menu UI state.
		protected bool mPauseMenuShowState = false;
		/// <summary>
		/// Set when a story task starts and cleared only by ResumeGame.
		/// </summary>
		protected bool mIsInStoryBoardState = false;
		
		/// <summary>
		/// Requires one of the SetupForStart methods to have run first, because it reads
		/// _confLevel. The loading screen is shown and the level start is reported, and the base
		/// start is deferred by one tick while true is returned at once.
		/// </summary>
		protected override bool OnStart()
		{
			UITaskManager.Instance.ShowLoading (true);
			SDKManager.instance.ShowSDKToolbar(false);
			
			DataEyeManger.instance.LevelBegin(_confLevel.LevelId, _confLevel.Name);

			ExecAfterTicks(()=> {base.OnStart();}, 1);

			return true;
		}

		protected override void OnStop()
		{
			// The outcome is reported from WinTeam before ClearBattleSimContext nulls currBattle
			// further down. The controllers are cleared and nulled here, so no handler may use
			// them after Stop.
			if (currBattle.SimCtx.WinTeam == 0) {
				DataEyeManger.instance.LevelComplete(_confLevel.Name);
			} else {
				DataEyeManger.instance.LevelFail(_confLevel.Name, "Unknown");
			}

			AudioManager.Instance.StopBackGroundMusic();
			SDKManager.instance.ShowSDKToolbar(true);
			
			mBattleUICtrl.ClearContext();
			mBattleUICtrl = null;
			mGachaUICtrl.ClearContext();
			mGachaUICtrl = null;
			mBattlePauseUI.ClearContext();
			mBattlePauseUI = null;
			mBattleTouchCtrl.ClearContext();
			mBattleTouchCtrl = null;
			
			ClearBattleSimContext();
			
			base.OnStop();
		}
		
		public override void ClearPreloadResources()
		{
			mCharHeadSprites.Clear();
			
			base.ClearPreloadResources();
		}
		
		protected override void StartLoadUILayer()
		{
			// Creates or finds the battle UI layer. Its load events go to OnUiLayerLoadFinished,
			// which is one of the two callbacks that can complete loading.
			uiLayer = SceneManager.instance.FindOrCreateLayer(
				"BattleScene_UI", ScreenLayerType.UI,
				new[] {ResourcePathHelper.GetResPath("BattleScene_UI")});
			uiLayer.events += OnUiLayerLoadFinished;
		}
		
		/// <summary>
		/// The selected character's grid at drag start. mLastTouchPosition falls back to it
		/// whenever the grid preview is cleared.
		/// </summary>
		private Vector2D mSelCharOriPosition;

		protected PMCharacterController mSelectedArmyCharacter;
		private PMCharacterController mHoveringCharacter;
		/// <summary>
		/// The grid currently previewed. It is passed to ClearHighlightGrid so the right highlight
		/// is removed.
		/// </summary>
		private Vector2D mLastTouchPosition;
		/// <summary>
		/// True when touch down hit the already selected character. OnCharacterStartMove then
		/// deselects instead of swapping.
		/// </summary>
		private bool mSameCharacterTouched = false;
		
		/// <summary>
		/// The enemy a drag will attack on release. It is set by hovering a non-army character and
		/// cleared at drag start, when hovering an army character, on release and at wave start.
		/// </summary>
		private PMCharacterController mSelectedDestEnemyCharacter;
		
		protected bool mIsSceneTouchBlocked = false;
		
		protected ClientPveLevelInfo _level;
		protected ConfPveLevelInfo _confLevel;
		protected ClientPveInstanceDifficultInfo _difficult;
		protected ClientPveInstanceInfo _instanceInfo;

		protected int _currPveBattleId = 0;
		protected int _pveLevel = 0;
		protected PveBattleSimCtx _currPveBattleSimCtx;
		private int _activeInstanceId = 0;  //创王宝藏副本的Id
		private int _juXianZhuangInstanceId = 0;
		private bool _isDefaultJuXianZhuangActive = false;
		private PVECommonFightResultVerifyAck mBattleResult = null;
		private PVEActiveFightResultVerifyAck mActiveInstanceFightResult = null;
		private JuxianzhuangFightResultVerifyAck mJuXianZhuangFightResult = null;
		private PveBattleType _mode;
		/// <summary>
		/// Path of the background atlas taken from the battle config, or a fixed fallback.
		/// OnDynamicResLoadFinished copies its sprite material onto the background.
		/// </summary>
		private string mBattleBackgroundMaterial;
		/// <summary>
		/// Head sprites keyed by card id and filled from the battle team. Their atlases are
		/// attached after loading and the map is handed to the battle UI.
		/// </summary>
		private Dictionary<int, SpriteInfo> mCharHeadSprites = new Dictionary<int, SpriteInfo>();
		
		/// <summary>
		/// Normal mode setup. When both test preference values are non-zero they replace the level
		/// config, battle id and monster level, while _instanceInfo, _difficult and _level stay as
		/// passed and are still used by the server commit.
		/// </summary>
		public virtual void SetupForStart(ClientPveInstanceInfo instance, ClientPveInstanceDifficultInfo diffcult, ClientPveLevelInfo level)
		{
			_instanceInfo = instance;
			_difficult = diffcult;
			_level = level;
			_confLevel = level.ConfPveLevelInfo;
			_currPveBattleId = _confLevel.BattleId;
			_pveLevel = _confLevel.MonsterLevel;
			_mode = PveBattleType.NormalPveBattle;
			mBattleFieldBG = "Assets/ArtistAssets/Prefabs/Scene/PveBattleBackground.prefab";

			if (GameClient.instance.preferences.TestPveLevelId != 0 && GameClient.instance.preferences.TestPveMonsterLevel != 0) {
				_confLevel = LogicDataHelper.ConfigDataLoader.GetPveLevelInfo(GameClient.instance.preferences.TestPveLevelId);
				_currPveBattleId = _confLevel.BattleId;
				_pveLevel = GameClient.instance.preferences.TestPveMonsterLevel;
			}
		}

		public void SetupForStartChuangWangBaoZang(int activeInstanceId, ConfPveLevelInfo activeInstanceLevelInfo)
		{
			_activeInstanceId = activeInstanceId;
			_confLevel = activeInstanceLevelInfo;
			_pveLevel = _confLevel.MonsterLevel;
			_currPveBattleId = activeInstanceLevelInfo.BattleId;
			_mode = PveBattleType.ChuangWangBaoZang;
			mBattleFieldBG = "Assets/ArtistAssets/Prefabs/Scene/PveBattleBackground.prefab";

			if (GameClient.instance.preferences.TestPveLevelId != 0 && GameClient.instance.preferences.TestPveMonsterLevel != 0) {
				_confLevel = LogicDataHelper.ConfigDataLoader.GetPveLevelInfo(GameClient.instance.preferences.TestPveLevelId);
				_currPveBattleId = _confLevel.BattleId;
				_pveLevel = GameClient.instance.preferences.TestPveMonsterLevel;
			}
		}

		public void SetupForStartJuXianZhuang(int juXianZhuangInstanceId, ProJuxianzhuangLevelInfo levelInfo, bool isDefaultJuXianZhuang)
		{
			_juXianZhuangInstanceId = juXianZhuangInstanceId;
			// A default JuXianZhuang level uses the monster level sent in levelInfo; a non-default
			// one uses the level config's MonsterLevel.
			if (isDefaultJuXianZhuang) {
				_confLevel = LogicDataHelper.ConfigDataLoader.GetPveLevelInfo(levelInfo.LevelId);
	            _pveLevel = (int)levelInfo.MonsterLevel;
			} else {
				_confLevel = LogicDataHelper.ConfigDataLoader.GetPveLevelInfo(levelInfo.LevelId);
	            _pveLevel = _confLevel.MonsterLevel;
			}
			_isDefaultJuXianZhuangActive = isDefaultJuXianZhuang;
			_currPveBattleId = _confLevel.BattleId;
			_mode = PveBattleType.JuXianZhuang;
			mBattleFieldBG = "Assets/ArtistAssets/Prefabs/Scene/PveBattleBackground.prefab";

			if (GameClient.instance.preferences.TestPveLevelId != 0 && GameClient.instance.preferences.TestPveMonsterLevel != 0) {
				_confLevel = LogicDataHelper.ConfigDataLoader.GetPveLevelInfo(GameClient.instance.preferences.TestPveLevelId);
				_currPveBattleId = _confLevel.BattleId;
				_pveLevel = GameClient.instance.preferences.TestPveMonsterLevel;
			}
		}
		
		/// <summary>
		/// Builds the simulation for the current mode with a fresh simulation context that is later
		/// sent to the server. It restores the saved battle speed and auto-fight state and resets
		/// the UI. Any exception during construction or UI setup is logged and makes the method
		/// return false. Normal mode also tells the player context that the instance level has
		/// started, and JuXianZhuang clears its stored result.
		/// </summary>
		protected override bool StartBattle()
		{
			switch (_mode) {
			case PveBattleType.NormalPveBattle:
				_currPveBattleSimCtx = new PveBattleSimCtx();
				try
				{
	                var seed1 = 1L;
	                var tickDeltaTime = Quaterex.ProjectM.LogicData.ConstDefine.BattleTickFrameTime;
	
	                DateTime now = DateTime.Now;
	                currBattle = new PveBattle((ulong) seed1, tickDeltaTime,
				                           Math.Abs ((int)now.Ticks), _pveLevel, _currPveBattleSimCtx,
			                               this, _confLevel.LevelId, GameClient.instance.playerContext.GetPlayerBattleTeamInfo(), false);

					mAdjustTimeScale = false;
					mCurrentBattleSpeed = (BATTLE_SPEED)PlayerPrefs.GetInt(ClientDefine.GetPvEBattleSpeedPlayerPrefKey(), (int)BATTLE_SPEED.Normal);
					UpdateBattleTimeScale();
					
					mAutoFight = PlayerPrefs.GetInt(ClientDefine.GetAutoFightPlayerPrefKey(), 0);
					if (mAutoFight != 0)
					{
						UpdateBattleAutoFightState();
					}
					
					mBattleUICtrl.OnBattleStart();
					mBattleUICtrl.MainCamera = mBattleSceneCtrl.MainCamera;
					mBattlePauseUI.HidePauseUI();
	
					GameClient.instance.playerContext.OnPveInstanceLevelStart(_instanceInfo.InstanceId, _difficult.diffcultType, _level);
				}
				catch (Exception ex)
				{
					Debug.SystemLogException(string.Format("PveBattle() fail {0}", ex.Message), ex.StackTrace);
					return false;
				}
				break;
			case PveBattleType.ChuangWangBaoZang:
				_currPveBattleSimCtx = new PveBattleSimCtx();
				try
				{
	                var seed1 = 1L;
	                var tickDeltaTime = Quaterex.ProjectM.LogicData.ConstDefine.BattleTickFrameTime;
					
					DateTime now = DateTime.Now;
					currBattle = new PveBattle((ulong) seed1, tickDeltaTime,
					                           Math.Abs ((int)now.Ticks), _pveLevel, _currPveBattleSimCtx,
					                           this, _confLevel.LevelId, GameClient.instance.playerContext.GetPlayerBattleTeamInfo(), false);

					mAdjustTimeScale = false;
					mCurrentBattleSpeed = (BATTLE_SPEED)PlayerPrefs.GetInt(ClientDefine.GetPvEBattleSpeedPlayerPrefKey(), (int)BATTLE_SPEED.Normal);
					UpdateBattleTimeScale();
					
					mAutoFight = PlayerPrefs.GetInt(ClientDefine.GetAutoFightPlayerPrefKey(), 0);
					if (mAutoFight != 0)
					{
						UpdateBattleAutoFightState();
					}
					
					mBattleUICtrl.OnBattleStart();
					mBattleUICtrl.MainCamera = mBattleSceneCtrl.MainCamera;
					mBattlePauseUI.HidePauseUI();
				}
				catch (Exception ex)
				{
					Debug.SystemLogException(string.Format("PveBattle() fail {0}", ex.Message), ex.StackTrace);
					return false;
				}
				break;
			case PveBattleType.JuXianZhuang:
				_currPveBattleSimCtx = new PveBattleSimCtx();
				try
				{
	                var seed1 = 1L;
	                var tickDeltaTime = Quaterex.ProjectM.LogicData.ConstDefine.BattleTickFrameTime;
					
					DateTime now = DateTime.Now;
					currBattle = new PveBattle((ulong) seed1, tickDeltaTime,
					                           Math.Abs ((int)now.Ticks), _pveLevel, _currPveBattleSimCtx,
					                           this, _confLevel.LevelId, GameClient.instance.playerContext.GetPlayerBattleTeamInfo(), false);

					mAdjustTimeScale = false;
					mCurrentBattleSpeed = (BATTLE_SPEED)PlayerPrefs.GetInt(ClientDefine.GetPvEBattleSpeedPlayerPrefKey(), (int)BATTLE_SPEED.Normal);
					UpdateBattleTimeScale();
					
					mAutoFight = PlayerPrefs.GetInt(ClientDefine.GetAutoFightPlayerPrefKey(), 0);
					if (mAutoFight != 0)
					{
						UpdateBattleAutoFightState();
					}
					
					mBattleUICtrl.OnBattleStart();
					mBattleUICtrl.MainCamera = mBattleSceneCtrl.MainCamera;
					mBattlePauseUI.HidePauseUI();
					mJuXianZhuangFightResult = null;
				}
				catch (Exception ex)
				{
					Debug.SystemLogException(string.Format("PveBattle() fail {0}", ex.Message), ex.StackTrace);
					return false;
				}
				break;
			default:
				break;
			}

			return true;
		}
		
		/// <summary>
		/// Called from OnStop. It drops the battle, its context and the level config, so any later
		/// code that reads _confLevel must have copied the values beforehand.
		/// </summary>
		private void ClearBattleSimContext()
		{
			_currPveBattleId = 0;
			_currPveBattleSimCtx = null;
			currBattle = null;
			_activeInstanceId = 0;
			_confLevel = null;
		}

		/// <summary>
		/// Destroys the assets from any previous load, then collects into a HashSet every path the
		/// battle needs: background prefab and atlas, head and cut-in atlases for each team card,
		/// filtered battle resources, five damage fonts, shadow, four selection prefabs, two aim
		/// prefabs and the block effect. The set removes shared atlas paths, and
		/// OnDynamicResLoadFinished runs when the load task stops.
		/// </summary>
		protected override void StartLoadDynamicRes()
		{
			mIsDynamicResLoaded = false;

			mCharHeadSprites.Clear();

			UnityEngine.Object.Destroy(mBattleFieldBackground);
			mBattleFieldBackground = null;

			mBodySprites.Clear();

			foreach (var pair in mDynamicRes)
			{
				UnityEngine.Object.Destroy(pair.Value);
			}
			mDynamicRes.Clear();
			mDynamicResPaths.Clear();

			foreach (var pair in mFonts)
			{
				UnityEngine.Object.Destroy(pair.Value.gameObject);
			}
			mFonts.Clear();
			mFontResPaths.Clear();

			UnityEngine.Object.Destroy(mCharacterShadowPrefab);
			mCharacterShadowPrefab = null;

			foreach (var pair in mCharSelectionPrefabs)
			{
				UnityEngine.Object.Destroy(pair.Value);
			}
			mCharSelectionPrefabs.Clear();
			mCharSelectionResPaths.Clear();

			UnityEngine.Object.Destroy(mFriendAimPrefab);
			mFriendAimPrefab = null;
			
			UnityEngine.Object.Destroy(mEnemyAimPrefab);
			mEnemyAimPrefab = null;

			var loadPaths = new HashSet<string>();
			loadPaths.Add(mBattleFieldBG);

			var battleInfo = LogicDataHelper.ConfigDataLoader.GetBattleInfo(_currPveBattleId);
			mBattleBackgroundMaterial = (battleInfo == null ? null : battleInfo.BackGroundSprite);
			// Used when the battle config is missing or has no background sprite.
			if (mBattleBackgroundMaterial == null) {
				mBattleBackgroundMaterial = "Assets/ArtistAssets/UI/Chapters/Bamboo/Bamboo.prefab";
			}
			loadPaths.Add(mBattleBackgroundMaterial);
			
			for (int i = 0; i < GameClient.instance.playerContext.battleTeamCardList.Count; ++i)
			{
				var info = GameClient.instance.playerContext.battleTeamCardList[i];
				
				var picInfo = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(info.ConfCardInfo.CardPictureId);
				
				var spInfo = new SpriteInfo(picInfo.BattlePicRes);
				mCharHeadSprites[info.CardId] = spInfo;
				loadPaths.Add(spInfo.atlasPath);
				
				var bdInfo = new SpriteInfo(picInfo.BattleCutInRes);
				mBodySprites[info.CardId] = bdInfo;
				loadPaths.Add(bdInfo.atlasPath);
			}
			
			// These paths are also kept in mDynamicResPaths so the load callback can fill
			// mDynamicRes, from which OnCreateCharacterObject takes character prefabs.
			var rsc4Claes = BattleResouceFilter.Filter4PveBattle(	GameClient.instance.playerContext.GetPlayerBattleTeamInfo(), (ushort)_currPveBattleId);
			
			foreach (string path in rsc4Claes)
			{
				mDynamicResPaths.Add(path);
				loadPaths.Add(path);
			}
			
			// Each font path is kept in mFontResPaths and looked up again by the same key in
			// OnLoadResComplete, so a path collected here must also load successfully.
			mFontResPaths.Add(ClientDefine.GetFontNameWithDamageType(EDamageType.eOrdinary));
			loadPaths.Add(ClientDefine.GetFontNameWithDamageType(EDamageType.eOrdinary));
			
			mFontResPaths.Add(ClientDefine.GetFontNameWithDamageType(EDamageType.eHealing));
			loadPaths.Add(ClientDefine.GetFontNameWithDamageType(EDamageType.eHealing));
			
			mFontResPaths.Add(ClientDefine.GetFontNameWithDamageType(EDamageType.eHurtByActiveSkill));
			loadPaths.Add(ClientDefine.GetFontNameWithDamageType(EDamageType.eHurtByActiveSkill));
			
			mFontResPaths.Add(ClientDefine.GetFontNameWithDamageType(EDamageType.ePoison));
			loadPaths.Add(ClientDefine.GetFontNameWithDamageType(EDamageType.ePoison));
			
			mFontResPaths.Add(ClientDefine.GetFontNameWithDamageType(EDamageType.eDodge));
			loadPaths.Add(ClientDefine.GetFontNameWithDamageType(EDamageType.eDodge));

			loadPaths.Add(ClientDefine.CHARACTER_ATTACHMENT_PREFAB_PATH + ClientDefine.CHARACTER_SHADOW_PREFAB_NAME);
			
			string selectionPrefab;
			
			selectionPrefab =
				ClientDefine.GetSelectionPrefabName(ProfessionType.Attacker);
			mCharSelectionResPaths.Add(selectionPrefab);
			loadPaths.Add(selectionPrefab);

			selectionPrefab =
				ClientDefine.GetSelectionPrefabName(ProfessionType.Defender);
			mCharSelectionResPaths.Add(selectionPrefab);
			loadPaths.Add(selectionPrefab);

			selectionPrefab =
				ClientDefine.GetSelectionPrefabName(ProfessionType.Healer);
			mCharSelectionResPaths.Add(selectionPrefab);
			loadPaths.Add(selectionPrefab);

			selectionPrefab =
				ClientDefine.GetSelectionPrefabName(ProfessionType.Shooter);
			mCharSelectionResPaths.Add(selectionPrefab);
			loadPaths.Add(selectionPrefab);

			loadPaths.Add (ClientDefine.CHARACTER_ATTACHMENT_PREFAB_PATH + ClientDefine.TARGET_ARMY_PREFAB_NAME);
			
			loadPaths.Add (ClientDefine.CHARACTER_ATTACHMENT_PREFAB_PATH + ClientDefine.TARGET_ENEMY_PREFAB_NAME);

			loadPaths.Add (ClientDefine.BLOCK_EFFECT_NAME);

			var loadedAssets = new Dictionary<string, UnityEngine.Object>();
			var loadTask = new LoadAssetsTask("LoadPveResourcesTask", loadPaths, loadedAssets);
			loadTask.onStop += OnDynamicResLoadFinished;
		}

		protected override bool CheckLoadResComplete()
		{
			// Both load callbacks call this, so whichever of the UI layer and the dynamic assets
			// finishes last triggers OnLoadResComplete.
			bool completed = fieldLayer.isLoaded && 
				uiLayer.isLoaded &&
				mIsDynamicResLoaded;
				
			return completed;
		}
		
		private void OnUiLayerLoadFinished(string layerName, string eventName, string param)
		{
			// Unsubscribes after its own layer reports LoadOk while the task is not stopped. The
			// completion check still runs on every event received.
			if (layerName == uiLayer.name
				&& eventName == ScreenLayerEvent.LoadOk
				&& state != TaskState.Stopped) {
				uiLayer.events -= OnUiLayerLoadFinished;
			}
			
			if (CheckLoadResComplete()) {
				OnLoadResComplete();
			}
		}

		/// <summary>
		/// Moves loaded assets into the task's fields. Missing entries are logged; for maps they
		/// are skipped, and single prefabs are left null.
		/// </summary>
		private void OnDynamicResLoadFinished(Task task)
		{
			LoadAssetsTask loadTask = task as LoadAssetsTask;
			if (loadTask == null) {
				Debug.LogError("Unexpected task.");
				return;
			}
			
			UnityEngine.Object objBattleFieldBg = null;
			bool get = loadTask.loadedAssets.TryGetValue(mBattleFieldBG, out objBattleFieldBg);
			if (get == false) {
				Debug.LogError("loadedAssets.TryGetValue fail " + mBattleFieldBG);
			}

			mBattleFieldBackground =
				UnityEngine.Object.Instantiate(objBattleFieldBg as GameObject) as GameObject;

			objBattleFieldBg = null;
			get = loadTask.loadedAssets.TryGetValue(mBattleBackgroundMaterial, out objBattleFieldBg);
			if (get == false) {
				Debug.LogError("loadedAssets.TryGetValue fail" + mBattleBackgroundMaterial);
			}

			UIAtlas atlas = (objBattleFieldBg as GameObject).GetComponent<UIAtlas> ();
			// The atlas material is copied before its shader is changed, so the shared atlas
			// material itself stays unmodified.
			Material mat = UnityEngine.Object.Instantiate(atlas.spriteMaterial) as Material;
			mat.shader = Shader.Find("Mobile/Diffuse");
			mBattleFieldBackground.GetComponent<PveBattleSceneBackgroundController>().SetBackgroundMaterial(mat);
			
			foreach (var pair in mCharHeadSprites) {
				UnityEngine.Object obj = null;
				get = loadTask.loadedAssets.TryGetValue(pair.Value.atlasPath, out obj);
				if (get == false) {
					Debug.LogError("loadedAssets.TryGetValue fail " + pair.Key);
					continue;
				}
				
				GameObject atlasObj = obj as GameObject;
				if (atlasObj == null) {
					Debug.LogError("Can't get gameobject from asset " + pair.Key);
					continue;
				}
				
				UIAtlas headAtlas = atlasObj.GetComponent<UIAtlas>();
				if (headAtlas == null) {
					Debug.LogError("Can't get UIAtlas from gameobject " + pair.Key);
					continue;
				}
				
				pair.Value.atlas = headAtlas;
			}
			
			foreach (var pair in mBodySprites) {
				UnityEngine.Object obj = null;
				get = loadTask.loadedAssets.TryGetValue(pair.Value.atlasPath, out obj);
				if (get == false) {
					Debug.LogError("loadedAssets.TryGetValue fail " + pair.Key);
					continue;
				}
				
				GameObject atlasObj = obj as GameObject;
				if (atlasObj == null) {
					Debug.LogError("Can't get gameobject from asset " + pair.Key);
					continue;
				}
				
				UIAtlas bodyAtlas = atlasObj.GetComponent<UIAtlas>();
				if (bodyAtlas == null) {
					Debug.LogError("Can't get UIAtlas from gameobject " + pair.Key);
					continue;
				}
				
				pair.Value.atlas = bodyAtlas;
			}

			foreach (string path in mDynamicResPaths) {
				UnityEngine.Object obj = null;
				get = loadTask.loadedAssets.TryGetValue(path, out obj);

				if (get == false) {
					Debug.LogError(string.Format("loadedAssets.TryGetValue fail " + path));
					continue;
				}

				// The first asset stored for a path is kept.
				if (!mDynamicRes.ContainsKey(path))
				{
					mDynamicRes[path] = obj as GameObject;
				}
			}

			// Init character shadow prefab .
			{
				string charShadowPath = ClientDefine.CHARACTER_ATTACHMENT_PREFAB_PATH + ClientDefine.CHARACTER_SHADOW_PREFAB_NAME;
				UnityEngine.Object obj = null;
				get = loadTask.loadedAssets.TryGetValue(
					charShadowPath, out obj);
				if (get == false) {
					Debug.LogError("loadedAssets.TryGetValue fail" + charShadowPath);
				}

				mCharacterShadowPrefab = obj as GameObject;
			}

			foreach (string path in mCharSelectionResPaths) {
				UnityEngine.Object obj = null;
				get = loadTask.loadedAssets.TryGetValue(path, out obj);
				
				if (get == false) {
					Debug.LogError(string.Format("loadedAssets.TryGetValue fail " + path));
					continue;
				}
				
				if (!mCharSelectionPrefabs.ContainsKey(path))
				{
					mCharSelectionPrefabs[path] = obj as GameObject;
				}
			}
			
			{
				string friendAimPath = ClientDefine.CHARACTER_ATTACHMENT_PREFAB_PATH + ClientDefine.TARGET_ARMY_PREFAB_NAME;
				UnityEngine.Object friendAimObj = null;
				get = loadTask.loadedAssets.TryGetValue(
					friendAimPath, out friendAimObj);
				if (get == false) {
					Debug.LogError("loadedAssets.TryGetValue fail " + friendAimPath);
				}
				
				mFriendAimPrefab = friendAimObj as GameObject;
				
				string enemyAimPath = ClientDefine.CHARACTER_ATTACHMENT_PREFAB_PATH + ClientDefine.TARGET_ENEMY_PREFAB_NAME;
				friendAimObj = null;
				get = loadTask.loadedAssets.TryGetValue(
					enemyAimPath, out friendAimObj);
				if (get == false) {
					Debug.LogError("loadedAssets.TryGetValue fail " + enemyAimPath);
				}
				
				mEnemyAimPrefab = friendAimObj as GameObject;
			}
			
			{
				{
					UnityEngine.Object obj = null;
					get = loadTask.loadedAssets.TryGetValue(ClientDefine.BLOCK_EFFECT_NAME, out obj);
					if (get == false) {
						Debug.LogError("loadedAssets.TryGetValue fail " + ClientDefine.BLOCK_EFFECT_NAME);
					}

					mCharBlockEffectPrefab = obj as GameObject;
				}
			}
			
			foreach (string path in mFontResPaths) {
				UnityEngine.Object obj = null;
				get = loadTask.loadedAssets.TryGetValue(path, out obj);
				
				if (get == false) {
					Debug.LogError(string.Format("loadedAssets.TryGetValue fail " + path));
					continue;
				}
				
				if (!mFonts.ContainsKey(path))
				{
					mFonts[path] = (obj as GameObject).GetComponent<UIFont>();
				}
			}

			// Set only after every field has been filled, so CheckLoadResComplete cannot report
			// completion while assets are half assigned.
			mIsDynamicResLoaded = true;
			
			if (CheckLoadResComplete()) {
				OnLoadResComplete();
			}
		}
		
		protected override void OnLoadResComplete()   
		{
			UITaskManager.Instance.ShowLoading (false);

			base.OnLoadResComplete();
			
			SceneManager.instance.PushStack(uiLayer);
			
			// GetComponentsInChildren with true also searches inactive children, and the first
			// match is taken as the layer's controller.
			mGachaUICtrl = uiLayer.GetComponentsInChildren(typeof(PveBattleSkillBallGachaUIController), true)[0] as PveBattleSkillBallGachaUIController;
			if (mGachaUICtrl == null)
			{
				Debug.LogError("Cannot find PveBattleSkillBallGachaUIController instance.");
			}
			
			mBattlePauseUI = uiLayer.GetComponentsInChildren(typeof(PveBattlePauseUIController), true)[0] as PveBattlePauseUIController;
			if (mBattlePauseUI == null)
			{
				Debug.LogError("Cannot find PveBattlePauseUIController instance");
			}
			
			mBattleUICtrl = uiLayer.GetComponentsInChildren(typeof(PveBattleUIController), true)[0] as PveBattleUIController;
			if (mBattleUICtrl == null) {
				Debug.LogError("Cannot find PveBattleUIController instance.");
			}

			mBattleUICtrl.ShowBattleUI(true);
			mBattleUICtrl.TouchBlock = false;

			mSkillCutinAnimationCtrl = uiLayer.GetComponentsInChildren(typeof(SkillCutinAnimationController), true)[0] as SkillCutinAnimationController;
			if (mSkillCutinAnimationCtrl == null) 
			{
				Debug.LogError("Cannot find SkillCutinAnimationController instance.");
			} 

			mBattleTouchCtrl = fieldLayer.GetComponentsInChildren(typeof(PveBattleTouchController), true)[0] as PveBattleTouchController; 
			if (mBattleTouchCtrl == null) 
			{
				Debug.LogError("Cannot find PveBattleTouchController instance.");
			}	
			
			// Each font is read by the same path key that StartLoadDynamicRes added to
			// mFontResPaths.
			mBattleUICtrl.ordinaryFont = mFonts[ClientDefine.GetFontNameWithDamageType(EDamageType.eOrdinary)];
			mBattleUICtrl.healingFont = mFonts[ClientDefine.GetFontNameWithDamageType(EDamageType.eHealing)];
			mBattleUICtrl.hurtBySkillFont = mFonts[ClientDefine.GetFontNameWithDamageType(EDamageType.eHurtByActiveSkill)];
			mBattleUICtrl.poisonFont = mFonts[ClientDefine.GetFontNameWithDamageType(EDamageType.ePoison)];
			mBattleUICtrl.dodgeFont = mFonts[ClientDefine.GetFontNameWithDamageType(EDamageType.eDodge)];
			mBattleUICtrl.charHeadSprites = mCharHeadSprites;
			
			PostOnLoadResComplete();
			
            PMCommonUtility.PlayBackgroundMusicWithID("PVEBattleBG");
		}
	}
}
