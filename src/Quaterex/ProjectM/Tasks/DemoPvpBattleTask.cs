/*
 * Plays a scripted PvP battle with no player choices and returns to the main scene when it ends.
 * SetupForStart builds two fixed five-card teams and a timed script, and it must run before
 * StartBattle, which hands them to a DemoPvpBattle. OnTick advances that battle in 10 ms frames
 * and copies each actor's state onto its character controller. Script events come back through
 * IDemoPvpBattleListener: a storyboard freezes time, and a fade-out ramps the time scale down
 * before the white mask, black mask and last hint word lead to Stop. The flags _isInStoryMode,
 * _isBattleEnd and mIsInSkillCutScene, together with the global Time.timeScale, decide whether
 * OnTick advances the battle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Debug = Quaterex.ProjectM.CommonUtility.PMDebug;
using UnityEngine;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.BattleSimulater.FightActorNs;
using Quaterex.ProjectM.BattleSimulater.Buf;
using BufType = Quaterex.ProjectM.BattleSimulater.Buf.BufDefine.BufType;
using Quaterex.ProjectM.BattleSimulater.Skill;
using Quaterex.ProjectM.BattleSimulater.Process;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using LogicTypes = Quaterex.ProjectM.BattleSimulater.LogicTypes;
using AudioConfig = Quaterex.ProjectM.Config.AudioConfig;
using BattleDefine = Quaterex.ProjectM.BattleSimulater.BattleDefine;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Tasks;

namespace Quaterex.ProjectM.Tasks
{ 
	internal class DemoPvpBattleTask : PvpBattleTask, IBattleListener, IDemoPvpBattleListener, IPvpBattleListener  
	{ 
		/// <summary>
		/// Target of the fade-out time-scale ramp in OnTick, and the scale ShowFadeOutEffect forces
		/// before showing the white mask.
		/// </summary>
		private const float BattleEndTimeScale = 0.05f; 
		
		/// <summary>
		/// Null until SetupForStart fills it; StartBattle passes it to DemoPvpBattle as the
		/// timeline to play.
		/// </summary>
		private List<DemoPvpBattleScriptItem> _battleScript = null;
		private DemoPvpBattleUIController _demoBattleUICtrl;
		/// <summary>
		/// True from the start of a storyboard until its end event; while it is set, OnTick
		/// advances no frames.
		/// </summary>
		private bool _isInStoryMode = false;
		/// <summary>
		/// Set once the white mask has faded in and never cleared, so OnTick stops simulating for
		/// the rest of the task.
		/// </summary>
		private bool _isBattleEnd = false;
		
		public DemoPvpBattleTask():base(typeof(DemoPvpBattleTask)) 
		{ 
		} 
		
		#region IPvpBattleListener 
		
		/// <summary>
		/// The demo shows no skill-ball or fight-start feedback, so these three handlers are empty.
		/// </summary>
		void IPvpBattleListener.OnPvpFightActorTakeSkillBall(bool taken, FightActor actor)
		{
		}
		
		void IPvpBattleListener.OnPvpDecreaseSkillBall(FightActor actor, int cost)
		{
		}
		
		void IPvpBattleListener.OnPvpFightStart()
		{

		}
		
		#endregion
		
		/// <summary>
		/// Time.timeScale 0 freezes Unity's scaled time and _isInStoryMode makes OnTick skip
		/// simulation; both are undone only by the storyboard's end event.
		/// </summary>
		void IDemoPvpBattleListener.OnDemoPvpBattleStartStroyBoard(int storyBoardId)
		{
			_isInStoryMode = true;
			Time.timeScale = 0f;
			
			// The lambda configures the storyboard with its id before it starts; the end handler
			// is attached after StartUITask returns.
			var storyBoardTask = UITaskManager.Instance.StartUITask<StoryBoardTask>(typeof(StoryBoardTask).Name, (newTask) => { newTask.SetupForStart(storyBoardId); });
			storyBoardTask.OnStoryEndEvent += () => {
				_isInStoryMode = false;
				// Resumes at the fixed demo speed of 1.5 (the same as UpdateBattleTimeScale), not
				// at whatever scale was in effect before the storyboard.
				Time.timeScale = 1.5f;
			};
		}
		
		void IDemoPvpBattleListener.OnDemoPvpBattleFadeout()
		{
			// Runs as a coroutine because the fade-out waits in scaled time before showing the
			// white mask.
			coroutineManager.StartCoroutine(ShowFadeOutEffect());
		}
		
		protected DemoPvpBattle currDemoBattle
		{
			// The cast yields null when currBattle is not a DemoPvpBattle; OnTick falls back to
			// base.OnTick in that case.
			get { return currBattle as DemoPvpBattle; }
			set { currBattle = value; }
		}
		
		public void SetupForStart()
		{
			_fightInfo = new ProPVPFightInfo();
			// The random seed is fixed at 0.
			_fightInfo.RandomSeed = 0;
			
			#region Team0
			
			// Team 0 uses the card ids the script's team 0 CastSkill entries name; each slot's
			// position comes from Grid, while Index is 0 and Level is 1 for every slot.
			ProBattleSlotInfo battleSlot2 = new ProBattleSlotInfo
			{
				Card = new ProCardDetailInfo { Card = new ProCardInfo { CardId = 1015, InstanceId = 23, EvolutionLevel = 1, Level = 1 }},
				Index = 0,
				Grid = new ProVector2D { X = 2, Y = 1}
			};
			ProBattleSlotInfo battleSlot3 = new ProBattleSlotInfo
			{
				Card = new ProCardDetailInfo { Card = new ProCardInfo { CardId = 1013, InstanceId = 24, EvolutionLevel = 1, Level = 1 }},
				Index = 0,
				Grid = new ProVector2D { X = 1, Y = 1}
			};
			
			ProBattleSlotInfo battleSlot4 = new ProBattleSlotInfo
			{
				Card = new ProCardDetailInfo { Card = new ProCardInfo { CardId = 1012, InstanceId = 25, EvolutionLevel = 1, Level = 1 }},
				Index = 0,
				Grid = new ProVector2D { X = 1, Y = 0}
			};

			ProBattleSlotInfo battleSlot5 = new ProBattleSlotInfo
			{
				Card = new ProCardDetailInfo { Card = new ProCardInfo { CardId = 1011, InstanceId = 26, EvolutionLevel = 1, Level = 1 }},
				Index = 0,
				Grid = new ProVector2D { X = 0, Y = 2}
			};
			
			ProBattleSlotInfo battleSlot6 = new ProBattleSlotInfo
			{
				Card = new ProCardDetailInfo { Card = new ProCardInfo { CardId = 1014, InstanceId = 27, EvolutionLevel = 1, Level = 1 }},
				Index = 0,
				Grid = new ProVector2D { X = 0, Y = 1}
			};
			
			_fightInfo.Team0.Add(battleSlot2);
			_fightInfo.Team0.Add(battleSlot3);
			_fightInfo.Team0.Add(battleSlot4);
			_fightInfo.Team0.Add(battleSlot5);
			_fightInfo.Team0.Add(battleSlot6);
			#endregion
			
			#region Team1
			
			// Team 1 lists card ids 1001 and 1002 twice each with distinct InstanceIds; the
			// script's team 1 entry names 1003, which appears once.
			ProBattleSlotInfo battleSlot7 = new ProBattleSlotInfo
			{
				Card = new ProCardDetailInfo { Card = new ProCardInfo { CardId = 1001, InstanceId = 33, EvolutionLevel = 1, Level = 1 }},
				Index = 0,
				Grid = new ProVector2D { X = 0, Y = 2}
			};
			ProBattleSlotInfo battleSlot8 = new ProBattleSlotInfo
			{
				Card = new ProCardDetailInfo { Card = new ProCardInfo { CardId = 1001, InstanceId = 35, EvolutionLevel = 1, Level = 1 }},
				Index = 0,
				Grid = new ProVector2D { X = 0, Y = 0}
			};
			ProBattleSlotInfo battleSlot9 = new ProBattleSlotInfo
			{
				Card = new ProCardDetailInfo { Card = new ProCardInfo { CardId = 1003, InstanceId = 36, EvolutionLevel = 1, Level = 1 }},
				Index = 0,
				Grid = new ProVector2D { X = 1, Y = 1}
			};
			ProBattleSlotInfo battleSlot10 = new ProBattleSlotInfo
			{
				Card = new ProCardDetailInfo { Card = new ProCardInfo { CardId = 1002, InstanceId = 37, EvolutionLevel = 1, Level = 1 }},
				Index = 0,
				Grid = new ProVector2D { X = 2, Y = 2}
			};
			ProBattleSlotInfo battleSlot11 = new ProBattleSlotInfo
			{
				Card = new ProCardDetailInfo { Card = new ProCardInfo { CardId = 1002, InstanceId = 39, EvolutionLevel = 1, Level = 1 }},
				Index = 0,
				Grid = new ProVector2D { X = 2, Y = 0}
			};
			_fightInfo.Team1.Add(battleSlot7);
			_fightInfo.Team1.Add(battleSlot8);
			_fightInfo.Team1.Add(battleSlot9);
			_fightInfo.Team1.Add(battleSlot10);
			_fightInfo.Team1.Add(battleSlot11);
			
			#endregion
			
			// The entries are added in rising time order: a storyboard at 0, five team 0 skill
			// casts 3000 apart from 1000 to 13000, a second storyboard at 16000, a team 1 cast at
			// 17000 and the fade-out at 18000.
			_battleScript = new List<DemoPvpBattleScriptItem>();
			
			DemoPvpBattleScriptItem scriptItem0 = new DemoPvpBattleScriptItem {
				type = DemoPvpBattleScriptItem.Type.StartStroyBoard,
				time = 0,
				stroyBoardId = 101,
			};
			
			DemoPvpBattleScriptItem scriptItem2 = new DemoPvpBattleScriptItem {
				type = DemoPvpBattleScriptItem.Type.CastSkill,
				time = 1000,
				team = 0,
				cardId = 1015
			};
			
			DemoPvpBattleScriptItem scriptItem3 = new DemoPvpBattleScriptItem {
				type = DemoPvpBattleScriptItem.Type.CastSkill,
				time = 4000,
				team = 0,
				cardId = 1011
			};
			
			DemoPvpBattleScriptItem scriptItem4 = new DemoPvpBattleScriptItem {
				type = DemoPvpBattleScriptItem.Type.CastSkill,
				time = 7000,
				team = 0,
				cardId = 1012
			};
			
			DemoPvpBattleScriptItem scriptItem5 = new DemoPvpBattleScriptItem {
				type = DemoPvpBattleScriptItem.Type.CastSkill,
				time = 10000,
				team = 0,
				cardId = 1013
			};
			
			DemoPvpBattleScriptItem scriptItem6 = new DemoPvpBattleScriptItem {
				type = DemoPvpBattleScriptItem.Type.CastSkill,
				time = 13000,
				team = 0,
				cardId = 1014
			};
			
			DemoPvpBattleScriptItem scriptItem7 = new DemoPvpBattleScriptItem {
				type = DemoPvpBattleScriptItem.Type.StartStroyBoard,
				time = 16000,
				stroyBoardId = 201
			};
			
			DemoPvpBattleScriptItem scriptItem8 = new DemoPvpBattleScriptItem {
				type = DemoPvpBattleScriptItem.Type.CastSkill,
				time = 17000,
				team = 1,
				cardId = 1003,
			};
			
			DemoPvpBattleScriptItem scriptItem9 = new DemoPvpBattleScriptItem {
				type = DemoPvpBattleScriptItem.Type.Fadeout,
				time = 18000,
			};
			
			_battleScript.Add(scriptItem0);
			_battleScript.Add(scriptItem2);
			_battleScript.Add(scriptItem3);
			_battleScript.Add(scriptItem4);
			_battleScript.Add(scriptItem5);
			_battleScript.Add(scriptItem6);
			_battleScript.Add(scriptItem7);
			_battleScript.Add(scriptItem8);
			_battleScript.Add(scriptItem9);
			
			// InitTeamInfoFromSlotInfo fills the team objects created here from the slot lists
			// built above; StartBattle passes them to the battle.
			_team0 = new PlayerBattleTeamInfo();
			_team1 = new PlayerBattleTeamInfo();
			Quaterex.ProjectM.Core.PlayerContext.InitTeamInfoFromSlotInfo(_team0, _fightInfo.Team0);
			Quaterex.ProjectM.Core.PlayerContext.InitTeamInfoFromSlotInfo(_team1, _fightInfo.Team1);

            mBattleFieldBG = "Assets/ArtistAssets/Prefabs/Scene/DemoPvpBattleBackground.prefab";
		} 
		
		protected override bool StartBattle()
		{
			// Any exception while building the context or the battle is logged and reported as a
			// failed start by returning false.
			try {
				Debug.WriteLine("DemoPvp start timescale-" + Time.timeScale);
				_currPvpBattleSimCtx = new PvpBattleSimCtx();
				currDemoBattle = new DemoPvpBattle(ConstDefine.BattleTickFrameTime, 0, _currPvpBattleSimCtx, this, _team0, _team1, _battleScript);
				// Sets the fixed demo speed before the first tick.
				UpdateBattleTimeScale();
			}
			catch(Exception e)
			{
				Debug.SystemLogException(e.ToString());
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Stops the music, releases the UI controller and clears the simulation context before the
		/// base class stops the task.
		/// </summary>
		protected override void OnStop()
		{
			Debug.WriteLine("DemoPvp stop");
			AudioManager.Instance.StopBackGroundMusic();
			
			// If the task stops before OnLoadResComplete, or the lookup failed,
			// _demoBattleUICtrl is still null here.
			if (_demoBattleUICtrl != null)
			{
				_demoBattleUICtrl.ClearContext();
			}
			// Clearing the reference makes later callbacks that check it, such as
			// OnCutSceneAnimationFinished, skip the UI.
			_demoBattleUICtrl = null;
			ClearBattleSimContext();
			
			base.OnStop();
		}
		
		protected override void StartLoadUILayer()
		{
			// Finds the layer by name or creates it from its resource path; the handler reports
			// when its load finishes.
			uiLayer = SceneManager.instance.FindOrCreateLayer("DemoPvpBattleUI", ScreenLayerType.UI, ResourcePathHelper.GetResPath("DemoPvpBattleUI"));
			uiLayer.events += OnUiLayerLoadFinished;
		}
		
		private void OnUiLayerLoadFinished(string layerName, string eventName, string param)
		{
			// Unsubscribes only when this layer reports LoadOk while the task is still running.
			if(layerName == uiLayer.name && eventName == ScreenLayerEvent.LoadOk && state != TaskState.Stopped)
			{
				uiLayer.events -= OnUiLayerLoadFinished;
				
			}
			// Runs for every event received, so whichever event finds all resources loaded
			// triggers OnLoadResComplete.
			if (CheckLoadResComplete())
			{
				OnLoadResComplete();
			}
		}
		
		/// <summary>
		/// The field layer is pushed before the UI layer. Each controller is taken as the first
		/// match from GetComponentsInChildren, with inactive objects included.
		/// </summary>
		protected override void OnLoadResComplete()
		{
			UITaskManager.Instance.ShowLoading(false);
			
			SceneManager.instance.PushStack(fieldLayer);
			mBattleSceneCtrl = fieldLayer.GetComponentsInChildren(typeof(BattleSceneController), true)[0] as BattleSceneController;
			if (mBattleSceneCtrl == null)
			{
				Debug.LogError("Cannot find BattleSceneController instance.");
			}
			mBattleSceneCtrl.SetBattleSceneBackground(mBattleFieldBackground);
			
			SceneManager.instance.PushStack(uiLayer);

			_demoBattleUICtrl = uiLayer.GetComponentsInChildren(typeof(DemoPvpBattleUIController), true)[0] as DemoPvpBattleUIController;
			if(_demoBattleUICtrl == null)
			{
				Debug.LogError("Cannot find DemoPvpBattleUIController instance.");
				// Returning here skips the event hookups, fonts, PostOnLoadResComplete and the
				// music below.
				return;
			}
			_demoBattleUICtrl.ShowBattleUI(true);
			_demoBattleUICtrl.TouchBlock = true;
			// These two events drive the ending: white mask fade-in leads to the black mask, and
			// the last hint word leads to StopTaskWithDelay.
			_demoBattleUICtrl.EventOnWhiteMaskFadeInFinised += OnWhiteMaskFadeInFinished;
			_demoBattleUICtrl.EventOnLastHintWordTweenFinished += OnLastHintWordTweenFinished;
			
			mSkillCutinAnimationCtrl = uiLayer.GetComponentsInChildren(typeof(SkillCutinAnimationController), true)[0] as SkillCutinAnimationController;
			if (mSkillCutinAnimationCtrl == null)
			{
				Debug.LogError("Cannot find SkillCutinAnimationController instance.");
			}
			// Each damage-number font is looked up in mFonts by the name ClientDefine gives for
			// its damage type.
			_demoBattleUICtrl.ordinaryFont = mFonts[ClientDefine.GetFontNameWithDamageType(EDamageType.eOrdinary)];
			_demoBattleUICtrl.healingFont = mFonts[ClientDefine.GetFontNameWithDamageType(EDamageType.eHealing)];
			_demoBattleUICtrl.hurtBySkillFont = mFonts[ClientDefine.GetFontNameWithDamageType(EDamageType.eHurtByActiveSkill)];
			_demoBattleUICtrl.poisonFont = mFonts[ClientDefine.GetFontNameWithDamageType(EDamageType.ePoison)];
			_demoBattleUICtrl.MainCamera = mBattleSceneCtrl.MainCamera;
			
			PostOnLoadResComplete();
			PMCommonUtility.PlayBackgroundMusicWithID("PVPBattleBG");
		}
		
		protected override bool OnTick()
		{
			if(currDemoBattle != null)
			{
				// Returning true while paused leaves the battle where it is.
				if(mIsInSkillCutScene || _isInStoryMode || _isBattleEnd)
				{
					return true;
				}
				
				if(mAdjustTimeScale)
				{
					mAdjustTimeScaleTimer += Time.deltaTime;
					// Linear ramp from mTimeScaleStart to BattleEndTimeScale driven by scaled
					// delta time; with start 1 and duration 1, a timer of 0.5 gives 1 + (0.05 - 1)
					// * 0.5 = 0.525.
					Time.timeScale = mTimeScaleStart + (BattleEndTimeScale - mTimeScaleStart) * mAdjustTimeScaleTimer / mAdjustTimeScaleDuration;
					if(mAdjustTimeScaleTimer >= mAdjustTimeScaleDuration)
					{
						Time.timeScale = BattleEndTimeScale;
						mAdjustTimeScale = false;
					}
				}
				
				// Elapsed milliseconds are truncated to int and accumulated; each loop pass spends
				// 10 of them on one TickFrame. For example, 25 ms runs two frames and keeps 5 for
				// the next tick.
				remainedTickTime += (int)(Timer.deltaTime * 1000f);
				while (remainedTickTime >= 10)
				{
					// Checked before every frame, so a cut scene or storyboard that has begun
					// stops the remaining frames, and their time stays in remainedTickTime.
					if(mIsInSkillCutScene || _isInStoryMode)
					{
						return true;
					}
					currBattle.TickFrame();
					remainedTickTime -= 10;
					
					// After each frame, every controller takes its actor's location, HP and
					// visibility, so the view tracks the simulation frame by frame.
					foreach(var info in mActorIdToCharCtrlMap)
					{
						var actor = info.Value.fightActor;
						if(actor != null)
						{
							var charCtrl = info.Value;
							var newLoc = actor.CurrLocation;
							charCtrl.SimPosition = newLoc;
							charCtrl.CurrentHP = actor.CurrHP;
							charCtrl.IsVisible = actor.IsVisible();
						}
					}
				}
				
				if(mSceneObjectToFlyObjectMap != null)
				{
					foreach(var info in mSceneObjectToFlyObjectMap)
					{
						var flyObject = info.Value;
						if(flyObject != null)
						{
							var flyObjLoc = flyObject.CurrLocation;
							// The render position shifts by a fixed X offset signed by the fly
							// object's Direction, plus a fixed Y offset.
							var locForRender = new Vector2D{
								X = flyObjLoc.X + ClientDefine.FLYOBJECT_OFFSET_X * flyObject.Direction,
								Y = flyObjLoc.Y + ClientDefine.FLYOBJECT_OFFSET_Y
							};
							mBattleSceneCtrl.UpdateSceneObjectPosition(info.Key, locForRender);
						}
					}
				}
				
				return true;
			}
			
			// Reached only when no DemoPvpBattle exists.
			return base.OnTick();
		}
		
		protected override void RegisterControllerEvent()
		{
			mBattleSceneCtrl.OnCutInAnimFinishedEvent += OnCutSceneAnimationFinished;
		}
		
		protected override void PlayActiveSkillCutSceneAnimation(FightActor _actor)
		{
			if(mIsInSkillCutScene)
			{
				Debug.LogWarning("battle task already in skill cut scene");
			}
			// Team 1 casts skip the cut scene: the effect is added and the base finish handler
			// runs at once, leaving mIsInSkillCutScene and the UI untouched.
			if(_actor.TeamId == 1)
			{
				var charObj = GetCharacterControllerWithActorId(_actor.ActorId).gameObject;
				mBattleSceneCtrl.AddSkillEffectOnCharacter(charObj);
				base.OnCutSceneAnimationFinished(charObj);
				return;
			}
			mIsInSkillCutScene = true;
			_demoBattleUICtrl.ShowBattleUI(false);
			// Slows time to 0.1 for the cut scene; the character animation starts after a 0.2
			// delay and the UI cut-in follows.
			Time.timeScale = 0.1f;
			var charDelay = 0.2f;
			mBattleSceneCtrl.PlaySkillCutSceneAnimation(GetCharacterControllerWithActorId(_actor.ActorId).gameObject, charDelay);
			coroutineManager.StartCoroutine(PlayUICutSceneAnimationWithDelay(_actor, charDelay));
		}
		
		private IEnumerator PlayUICutSceneAnimationWithDelay(FightActor _actor, float _delay)
		{
			// WaitForSeconds counts scaled time, so with the scale at 0.1 this waits 0.2 * 0.1 =
			// 0.02 scaled seconds, about 0.2 real seconds, matching the character delay.
			yield return new WaitForSeconds(_delay * 0.1f);
			// Assumes the actor is a CardFightActor; its config supplies the picture, skill name
			// and body sprite.
			var cardInfo = (_actor as CardFightActor).CardInfo.ConfCardInfo;
			var picInfo = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(cardInfo.CardPictureId);
			string skillName = LogicDataHelper.ConfigDataLoader.GetActiveSkillInfo(cardInfo.ActiveSkillId).SkillName;
			
			mSkillCutinAnimationCtrl.GetComponent<SkillCutinAnimationController>().StartAnimation(
				skillName,
				mBodySprites[cardInfo.CardId].atlas, mBodySprites[cardInfo.CardId].spriteName,
				0f, 1.25f, _actor.TeamId == 1);
		}
		
		protected override void OnCutSceneAnimationFinished(GameObject _selChar)
		{
			// Runs the base handling before showing the UI again and clearing the cut-scene flag,
			// which lets OnTick resume.
			base.OnCutSceneAnimationFinished(_selChar);
			if(_demoBattleUICtrl != null)
			{
				_demoBattleUICtrl.ShowBattleUI(true);
			}
			mIsInSkillCutScene = false;
		}
		
		protected override void UpdateBattleTimeScale()
		{
			// The demo always runs at 1.5 instead of a computed scale.
			Time.timeScale = 1.5f;
		}
		
		protected override void OnPostFightActorEnter(FightActor actor, PMCharacterController charCtrl)
		{
		}
		
		protected override void OnPostFightActorDead(FightActor fightActor)
		{
		}
		
		protected override void OnPostFightActorOnDodge(FightActor dstActor, ProcessSource source)
		{
			var charCtrl = GetCharacterControllerWithActorId(dstActor.ActorId);
			// A dodge is shown as an ordinary damage number of 0.
			_demoBattleUICtrl.ShowDamage(charCtrl, EDamageType.eOrdinary, 0);
		}
		
		protected override void OnPostFightActorOnHit(FightActor srcActor, FightActor destActor, ActiveSkill skill, int damage, bool isCritical)
		{
			var charCtrl = GetCharacterControllerWithActorId(destActor.ActorId);
			// Active-skill hits use the skill font; other hits show critical or ordinary by
			// isCritical.
			if(skill.IsActiveSkill())
			{
				_demoBattleUICtrl.ShowDamage(charCtrl, EDamageType.eHurtByActiveSkill, damage);
			}
			else
			{
				_demoBattleUICtrl.ShowDamage(charCtrl, isCritical ? EDamageType.eCriticalStrike : EDamageType.eOrdinary, damage);
			}
		}
		
		protected override void OnPostFightActorOnHitByBuf(FightBuf buf, int damage)
		{
			// Damage from a buff is shown on the buff's owner in the poison style.
			var charCtrl = GetCharacterControllerWithActorId(buf.OwnerActor.ActorId);
			_demoBattleUICtrl.ShowDamage(charCtrl, EDamageType.ePoison, damage);
		}
		
		protected override void OnPostFightActorOnHeal(FightActor srcActor, FightActor destActor, ActiveSkill skill, int heal)
		{
			var charCtrl = GetCharacterControllerWithActorId(destActor.ActorId);
			_demoBattleUICtrl.ShowDamage(charCtrl, EDamageType.eHealing, heal);
		}
		
		protected override void OnPostFightActorOnHealByBuf(FightActor destActor, FightBuf buf, int heal)
		{
			var charCtrl = GetCharacterControllerWithActorId(destActor.ActorId);
			_demoBattleUICtrl.ShowDamage(charCtrl, EDamageType.eHealing, heal);
		}
		
		protected override void OnPostBufAddSkillBallOnKill(ProfessionType collor, bool isTake, FightActor fightActor)
		{
			int poolType = ClientDefine.GetSkillBallTypeWithProfessionType(collor);
		}
		
		protected override void OnPostFightActorAttachBuf(FightActor fightActor, ActiveSkill skill, FightBuf buf)
		{
			// The effect is shown on the buff's owner, not on fightActor.
			var charCtrl = GetCharacterControllerWithActorId(buf.OwnerActor.ActorId);
			_demoBattleUICtrl.ShowBuffEffect(charCtrl, buf.BufInfo);
		}
		
		protected override void OnPostFightActorAttachBufByBuf(FightActor fightActor, FightBuf buf)
		{
			var charCtrl = GetCharacterControllerWithActorId(buf.OwnerActor.ActorId);
			_demoBattleUICtrl.ShowBuffEffect(charCtrl, buf.BufInfo);
		}
		
		protected override GameObject OnCreateCharacterObject(FightActor actor)
		{
			string fAvatarInfo = GetFighterAvatorInfo(actor);
			// The character prefab is looked up in mDynamicRes by the avatar info string; the team
			// decides the third CreateCharacter argument.
			GameObject ret = mDynamicRes[fAvatarInfo];

			var obj = CreateCharacter(ret, actor.ProfessionType, actor.TeamId == 0 ? false : true, false);
			return obj;
		}
		
		private IEnumerator ShowFadeOutEffect()
		{
			// These fields start the ramp that OnTick applies each tick, from 1 down to
			// BattleEndTimeScale over 1 second.
			mAdjustTimeScale = true;
			mTimeScaleStart = 1f;
			mAdjustTimeScaleDuration = 1f;
			// Waits 1 * 1.05 / 2 + 0.1 = 0.625 scaled seconds, which lasts longer in real time as
			// the scale falls.
			yield return new WaitForSeconds(mAdjustTimeScaleDuration * 1.05f / 2f + 0.1f);
			Time.timeScale = BattleEndTimeScale;
			_demoBattleUICtrl.ShowWhiteMask();
		}
		
		/// <summary>
		/// Ends simulation for good, cancels the ramp and restores speed 1.5 before the black mask.
		/// </summary>
		public void OnWhiteMaskFadeInFinished()
		{
			_isBattleEnd = true;
			mAdjustTimeScale = false;
			Time.timeScale = 1.5f;
			_demoBattleUICtrl.ShowBlackMask();
		}
		
		public void OnLastHintWordTweenFinished()
		{
			coroutineManager.StartCoroutine(StopTaskWithDelay());
		}
		
		private IEnumerator StopTaskWithDelay()
		{
			// Resetting to 1 makes the 2-second wait below last 2 real seconds.
			Time.timeScale = 1f;
			yield return new WaitForSeconds(2f);
			// Records the analytics event, stops this task, then starts the main scene UI task.
			DataEyeManger.instance.OnEvent("UserGuide", "FirstDemoPvp");
			Stop();
            UITaskManager.Instance.StartUITask<MainSceneUITask>(typeof(MainSceneUITask).Name, null);
		}
	} 
}
