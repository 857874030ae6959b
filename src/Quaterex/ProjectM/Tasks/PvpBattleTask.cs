/*
 * Replays a PvP fight on the client from server fight info (both teams and a random seed) and
 * shows it with scene and UI controllers. SetupForStart must run before the task starts, because
 * the loading steps read the teams and background path it stores. OnStart shows the loading
 * screen, and the UI-layer and dynamic-asset loads each end in a CheckLoadResComplete test, so
 * OnLoadResComplete runs once the field layer, UI layer and assets are all ready. StartBattle
 * builds a seeded PvpBattle, OnTick advances it in 10 ms steps and copies actor state onto
 * character controllers, and the simulation's listener callbacks drive damage numbers, skill balls
 * and cut-ins. At the end a slow-motion coroutine plays, after which a result task chosen by the
 * source task's type name is opened and this task stops.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.BattleSimulater.Process;
using Quaterex.ProjectM.BattleSimulater.Buf;
using Quaterex.ProjectM.BattleSimulater.FightActorNs;
using Quaterex.ProjectM.BattleSimulater.Skill;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.SDK;

namespace Quaterex.ProjectM.Tasks
{
	using BJDebug = Debug;

	internal class PvpBattleTask : BattleTask, IBattleListener, IPvpBattleListener
	{
		/// <summary>
		/// Time scale applied the moment the battle ends, holding the scene almost still while the
		/// flash and camera shake play.
		/// </summary>
		private const float PauseTimeScale = 0.01f;
		/// <summary>
		/// Time scale at which the end-of-battle ramp starts; OnTick then raises it linearly back
		/// to 1.
		/// </summary>
		private const float VictoryTimeScale = 0.3f;
		
		private PvpBattleUIController mBattleUICtrl;
		
		/// <summary>
		/// Seconds after StartBattle during which the simulation is held after its first frame;
		/// when the timer passes this, the UI is told the battle has started.
		/// </summary>
		float battleStartPauseTime = 3.5f;
		
		protected PvpBattleSimCtx _currPvpBattleSimCtx;
		
		private PvpBattle								_currBattle;
		
		protected ProPVPFightInfo _fightInfo;
		protected ProPVPFightDropInfo _dropInfo;
		protected string _team0Name;
		protected string _team1Name;
		protected PlayerBattleTeamInfo _team0;
		protected PlayerBattleTeamInfo _team1;
		
		/// <summary>
		/// Reset to 0 in StartBattle; OnTick runs a single simulation frame while it is exactly 0,
		/// then counts it up to battleStartPauseTime.
		/// </summary>
		private float mPauseTimer;
		/// <summary>
		/// Compared with _fightInfo.Result at battle end to choose which characters fall into weak
		/// idle and which celebrate.
		/// </summary>
		protected int _selfTeamIndex;
		
		/// <summary>
		/// Only its Name is used, to pick the result task opened in OnBattleEndCutSceneOver.
		/// </summary>
		protected Type _srcTaskType;
		protected bool _blockUIInput;
		
		public PvpBattleTask() : base(typeof(PvpBattleTask).Name)
		{}

        protected PvpBattleTask(Type actualType) : base(actualType.Name)
        { }

		/// <summary>
		/// Adds the skill ball in the UI of the character controller mapped to this actor's id.
		/// </summary>
		public void OnPvpFightActorTakeSkillBallPreNtf(FightActor actor)
		{
			mBattleUICtrl.AddSkillBallToCharacter (mActorIdToCharCtrlMap [actor.ActorId]);
		}

		void IPvpBattleListener.OnPvpFightActorTakeSkillBall(bool taken, FightActor actor)
		{
			// now on OnPvpFightActorTakeSkillBallPreNtf
		}

		void IPvpBattleListener.OnPvpDecreaseSkillBall(FightActor actor, int cost)
		{
			// Removes cost balls from the UI of the actor's character controller.
			mBattleUICtrl.RemoveSkillBallFromChar(mActorIdToCharCtrlMap[actor.ActorId], cost);
		}

		/// <summary>
		/// Hands the UI both rosters: team1's name goes with the BANDIT actors and reinforcements,
		/// team0's name with the ARMY ones. The end-of-effect handler is subscribed before the
		/// start effect is played one tick later, and it removes itself once called.
		/// </summary>
		void IPvpBattleListener.OnPvpFightStart()
		{	
			mBattleUICtrl.StartPvpBattle(_team1Name, _team0Name, _currBattle.GetTeamActorList(TeamId.BANDIT), _currBattle.GetTeamReinforcement(TeamId.BANDIT), _currBattle.GetTeamActorList(TeamId.ARMY), _currBattle.GetTeamReinforcement(TeamId.ARMY));
			
			mBattleSceneCtrl.OnStartBattleEffectEndEvent += OnBattleSceneStartEffectEnd;
			
			ExecAfterTicks(() =>
			{
				mBattleSceneCtrl.PlayPvPStartBattleEffect();
			}, 1);
		}

		/// <summary>
		/// Hides the base property; the setter writes both the base field and the typed PvpBattle
		/// field, so setting null in ClearBattleSimContext clears both and OnTick falls back to
		/// base.OnTick.
		/// </summary>
		protected new PvpBattle currBattle
		{
			get
			{
				return _currBattle;
			}
			set
			{
				base.currBattle = value;
				_currBattle = value;
			}
		}

		/// <summary>
		/// Must be called before the task starts: StartLoadDynamicRes reads _team0, _team1 and
		/// mBattleFieldBG set here. Both team infos are built from the slot data in fightInfo.Team0
		/// and Team1.
		/// </summary>
		public void SetupForStart(ProPVPFightInfo fightInfo, ProPVPFightDropInfo dropInfo, string name0, string name1, int selfTeamIndex, Type srcTaskType)
		{
			_fightInfo = fightInfo;
			_dropInfo = dropInfo;
			_team0Name = name0;
			_team1Name = name1;
			_selfTeamIndex = selfTeamIndex;
			_srcTaskType = srcTaskType;
			
			_team0 = new PlayerBattleTeamInfo();
			_team1 = new PlayerBattleTeamInfo();
			PlayerContext.InitTeamInfoFromSlotInfo(_team0, _fightInfo.Team0);
			PlayerContext.InitTeamInfoFromSlotInfo(_team1, _fightInfo.Team1);
			
			mBattleFieldBG = "Assets/ArtistAssets/Prefabs/Scene/PvpBattleBackground.prefab";
		}

		/// <summary>
		/// Returns true at once; the base start-up is deferred by one tick, after the loading
		/// screen has been requested.
		/// </summary>
		protected override bool OnStart()
		{
			// 显示loading界面 end时候调用ShowLoading(false) ...
			UITaskManager.Instance.ShowLoading(true);
			// hide the sdk toolbar when in battle.
			SDKManager.instance.ShowSDKToolbar(false);
			
			ExecAfterTicks(()=>
			{
				base.OnStart();
			}, 1);
			
			return true;
		}

		/// <summary>
		/// The UI controller is cleared before the simulation context, and the base stop runs last.
		/// </summary>
		protected override void OnStop()
		{
			AudioManager.Instance.StopBackGroundMusic();
			
			// show the sdk toolbar when exiting battle.
			SDKManager.instance.ShowSDKToolbar(true);
			
			if (mBattleUICtrl != null)
			{
				mBattleUICtrl.ClearContext();
				mBattleUICtrl = null;
			}
			ClearBattleSimContext();
			
			base.OnStop();
		}
		protected override void StartLoadUILayer()
		{
			uiLayer = SceneManager.instance.FindOrCreateLayer("PvpBattleScene_UI", ScreenLayerType.UI, ResourcePathHelper.GetResPath("PvpBattleScene_UI"));
			uiLayer.events += OnUiLayerLoadFinished;
		}

		private void OnUiLayerLoadFinished(string layerName, string eventName, string param)
		{
			// Unsubscribes only on this layer's LoadOk while the task is not stopped; the
			// completion check below runs for every event.
			if (layerName == uiLayer.name && eventName == ScreenLayerEvent.LoadOk && state != TaskState.Stopped)
			{
				uiLayer.events -= OnUiLayerLoadFinished;
			}
			if (CheckLoadResComplete())
			{
				OnLoadResComplete();
			}
		}
		/// <summary>
		/// Clears every cached asset from a previous load, then requests all assets the battle
		/// needs in one LoadAssetsTask. The per-category path lists record what to pull back out of
		/// the results in OnDynamicResLoadFinished.
		/// </summary>
		protected override void StartLoadDynamicRes()
		{
			mIsDynamicResLoaded = false;

			// clear cached resources  
			{
				mBodySprites.Clear();
				GameObject.Destroy(mBattleFieldBackground);
				mBattleFieldBackground = null;
				foreach (var res in mDynamicRes)
				{
					GameObject.Destroy(res.Value);
				}
				mDynamicRes.Clear();
				mDynamicResPaths.Clear();
				
				foreach (var font in mFonts)
				{
					GameObject.Destroy(font.Value.gameObject);
				}
				mFonts.Clear();
				mFontResPaths.Clear();
				
				GameObject.Destroy(mCharacterShadowPrefab);
				mCharacterShadowPrefab = null;
				foreach (var charSelPrefab in mCharSelectionPrefabs)
				{
					GameObject.Destroy(charSelPrefab.Value);
				}
				mCharSelectionPrefabs.Clear();
				mCharSelectionResPaths.Clear();
			}

			// A set, so a path requested by several cards, teams or categories is loaded only
			// once.
			var resPaths = new HashSet<string> ();
			resPaths.Add(mBattleFieldBG);
			// Each card's cut-in sprite is stored under its CardId, so a card appearing in both
			// teams keeps a single entry; only the atlas path is loaded, and the atlas is attached
			// later.
			for (int i = 0; i < _team0.CardInfoList.Count; i++)
			{
				ConfCardInfo cardInfo = LogicDataHelper.ConfigDataLoader.GetCardInfo(_team0.CardInfoList[i].CardId);
				ConfCardPictureInfo picInfo = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(cardInfo.CardPictureId);
				SpriteInfo spInfo = new SpriteInfo(picInfo.BattleCutInRes);
				mBodySprites[_team0.CardInfoList[i].CardId] = spInfo;
				resPaths.Add(spInfo.atlasPath);
			}
			
			for (int i = 0; i < _team1.CardInfoList.Count; i++)
			{
				ConfCardInfo cardInfo = LogicDataHelper.ConfigDataLoader.GetCardInfo(_team1.CardInfoList[i].CardId);
				ConfCardPictureInfo picInfo = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(cardInfo.CardPictureId);
				SpriteInfo spInfo = new SpriteInfo(picInfo.BattleCutInRes);
				mBodySprites[_team1.CardInfoList[i].CardId] = spInfo;
				resPaths.Add(spInfo.atlasPath);
			}
			
			var path0 = new List<string>();
			// Filter4PlayerTeam fills the list with the team's asset paths; mDynamicResPaths can
			// therefore hold repeats, which the ContainsKey check on load skips.
			BattleResouceFilter.Filter4PlayerTeam(_team0, path0);
			foreach(var path in path0)
			{
				mDynamicResPaths.Add(path);
				resPaths.Add(path);
			}
			var path1 = new List<string>();
			BattleResouceFilter.Filter4PlayerTeam(_team1, path1);
			foreach(var path in path1)
			{
				mDynamicResPaths.Add(path);
				resPaths.Add(path);
			}
			
			// Five damage fonts, one for each EDamageType the UI draws; OnLoadResComplete reads
			// mFonts back under these same names.
			mFontResPaths.Add(ClientDefine.GetFontNameWithDamageType(EDamageType.eOrdinary));
			resPaths.Add(ClientDefine.GetFontNameWithDamageType(EDamageType.eOrdinary));
			mFontResPaths.Add(ClientDefine.GetFontNameWithDamageType(EDamageType.eHealing));
			resPaths.Add(ClientDefine.GetFontNameWithDamageType(EDamageType.eHealing));
			mFontResPaths.Add(ClientDefine.GetFontNameWithDamageType(EDamageType.eHurtByActiveSkill));
			resPaths.Add(ClientDefine.GetFontNameWithDamageType(EDamageType.eHurtByActiveSkill));
			mFontResPaths.Add(ClientDefine.GetFontNameWithDamageType(EDamageType.ePoison));
			resPaths.Add(ClientDefine.GetFontNameWithDamageType(EDamageType.ePoison));
			mFontResPaths.Add(ClientDefine.GetFontNameWithDamageType(EDamageType.eDodge));
			resPaths.Add(ClientDefine.GetFontNameWithDamageType(EDamageType.eDodge));
			
			// The shadow path is kept in no list; OnDynamicResLoadFinished rebuilds the same
			// string to find it.
			resPaths.Add(ClientDefine.CHARACTER_ATTACHMENT_PREFAB_PATH + ClientDefine.CHARACTER_SHADOW_PREFAB_NAME);

			// One selection prefab for each of the four professions.
			string resPath = ClientDefine.GetSelectionPrefabName(ProfessionType.Attacker);
			mCharSelectionResPaths.Add(resPath);
			resPaths.Add(resPath);
			resPath = ClientDefine.GetSelectionPrefabName(ProfessionType.Defender);
			mCharSelectionResPaths.Add(resPath);
			resPaths.Add(resPath);
			resPath = ClientDefine.GetSelectionPrefabName(ProfessionType.Healer);
			mCharSelectionResPaths.Add(resPath);
			resPaths.Add(resPath);
			resPath = ClientDefine.GetSelectionPrefabName(ProfessionType.Shooter);
			mCharSelectionResPaths.Add(resPath);
			resPaths.Add(resPath);
			resPaths.Add(ClientDefine.BLOCK_EFFECT_NAME);
			
			var loadedAssets = new Dictionary<string, UnityEngine.Object>();
			// The results reach OnDynamicResLoadFinished through onStop, which reads them from the
			// task's loadedAssets.
			var task = new LoadAssetsTask("LoadPveResourcesTask", resPaths, loadedAssets);
			task.onStop += OnDynamicResLoadFinished;
		}

		/// <summary>
		/// Moves each loaded asset into its cache: background instance, sprite atlases, character
		/// prefabs, shadow, selection prefabs, block effect and fonts. Failed lookups are logged.
		/// The loaded flag is set and completion checked only at the end, so OnLoadResComplete sees
		/// filled caches.
		/// </summary>
		private void OnDynamicResLoadFinished(Task task)
		{
			var loadAssetsTask = task as LoadAssetsTask;
			if (loadAssetsTask == null)
			{
				BJDebug.LogError("Unexpected task.");
				return;
			}
			
			UnityEngine.Object res = null;
			bool ok = loadAssetsTask.loadedAssets.TryGetValue(mBattleFieldBG, out res);
			if (!ok)
			{
				BJDebug.LogError("loadedAssets.TryGetValue fail", mBattleFieldBG);
			}
			mBattleFieldBackground = GameObject.Instantiate(res as GameObject) as GameObject;
			
			// Attaches the UIAtlas component to each sprite entry; an entry whose asset is
			// missing, not a GameObject or has no UIAtlas keeps no atlas and is only logged.
			foreach (var atlasPair in mBodySprites)
			{
				ok = loadAssetsTask.loadedAssets.TryGetValue(atlasPair.Value.atlasPath, out res);
				if (!ok)
				{
					BJDebug.LogError("loadedAssets.TryGetValue fail", atlasPair.Key);
					continue;
				}
				GameObject go = res as GameObject;
				if (go == null)
				{
					BJDebug.LogError("Can't get gameobject from asset ", atlasPair.Key);
					continue;
				}
				UIAtlas atlas = go.GetComponent<UIAtlas>();
				if (atlas == null)
				{
					BJDebug.LogError("Can't get UIAtlas from gameobject ", atlasPair.Key);
					continue;
				}
				atlasPair.Value.atlas = atlas;
			}
			
			foreach (var resPath in mDynamicResPaths)
			{
				ok = loadAssetsTask.loadedAssets.TryGetValue(resPath, out res);
				if (!ok)
				{
					BJDebug.LogError("loadedAssets.TryGetValue fail");
				}
				else if(!mDynamicRes.ContainsKey(resPath))
				{
					mDynamicRes[resPath] = res as GameObject;
				}
			}
			
			{
				string resPath = ClientDefine.CHARACTER_ATTACHMENT_PREFAB_PATH + ClientDefine.CHARACTER_SHADOW_PREFAB_NAME;
				ok = loadAssetsTask.loadedAssets.TryGetValue(resPath, out res);
				if (!ok)
				{
					BJDebug.LogError("loadedAssets.TryGetValue fail", resPath);
				}
				mCharacterShadowPrefab = res as GameObject;
			}
			
			foreach (var resPath in mCharSelectionResPaths)
			{
				ok = loadAssetsTask.loadedAssets.TryGetValue(resPath, out res);
				if (!ok)
				{
					BJDebug.LogError("loadedAssets.TryGetValue fail", resPath);
				}
				else if(!mCharSelectionPrefabs.ContainsKey(resPath))
				{
					mCharSelectionPrefabs[resPath] = res as GameObject;
				}
			}
			
			{
				string resPath = ClientDefine.BLOCK_EFFECT_NAME;
				ok = loadAssetsTask.loadedAssets.TryGetValue(resPath, out res);
				if (!ok)
				{
					BJDebug.LogError("loadedAssets.TryGetValue fail", resPath);
				}
				mCharBlockEffectPrefab = res as GameObject;
			}
			
			foreach (var resPath in mFontResPaths)
			{
				ok = loadAssetsTask.loadedAssets.TryGetValue(resPath, out res);
				if (!ok)
				{
					BJDebug.LogError("loadedAssets.TryGetValue fail");
				}
				else if(!mFonts.ContainsKey(resPath))
				{
					// Fonts are cached by path as their UIFont component.
					mFonts[resPath] = (res as GameObject).GetComponent<UIFont>();
				}
			}
			
			mIsDynamicResLoaded = true;
			
			if (CheckLoadResComplete())
			{
				OnLoadResComplete();
			}
		}

		/// <summary>
		/// Returns true every frame while a battle exists; base.OnTick runs only once currBattle
		/// has been cleared. While a skill cut-in plays the simulation is frozen.
		/// </summary>
		protected override bool OnTick()
		{
			if (currBattle != null)
			{
				if (mIsInSkillCutScene == true)
				{
					return true;
				}
				if (mAdjustTimeScale == true)
				{
					mAdjustTimeScaleTimer += Time.deltaTime;
					// Linear ramp from mTimeScaleStart to 1 over mAdjustTimeScaleDuration: with
					// start 0.3 and duration 2, a timer of 1.0 gives 0.3 + 0.7 × 1 / 2 = 0.65.
					Time.timeScale = mTimeScaleStart + (1.0f - mTimeScaleStart)*mAdjustTimeScaleTimer / mAdjustTimeScaleDuration;
					if (Time.timeScale >= 1.0f || mAdjustTimeScaleTimer >= mAdjustTimeScaleDuration)
					{
						Time.timeScale = 1.0f;
						mAdjustTimeScale = false;
					}
				}
				if (mPauseTimer < battleStartPauseTime)
				{
					// Exactly one frame is simulated at the very start of the pause, then the
					// timer advances.
					if (Mathf.Abs(mPauseTimer) <= Single.Epsilon)
					{
						currBattle.TickFrame();
					}
					mPauseTimer += Timer.deltaTime;
					if(mPauseTimer >= battleStartPauseTime)
					{
						mBattleUICtrl.BattleStarted = true;
					}

				}
				else
				{
					// Fixed-step accumulator in whole milliseconds, one simulation frame per 10
					// ms: a 0.033 s frame adds 33, runs 3 frames and carries 3 ms over. The int
					// cast drops fractions, so 33.9 ms counts as 33.
					remainedTickTime += (int)(Timer.deltaTime * 1000.0f);
					while (remainedTickTime >= 10)
					{
						// Checked per step because a frame can start a skill cut-in; the leftover
						// time stays in remainedTickTime for later.
						if (mIsInSkillCutScene == true)
						{
							return true;
						}
						currBattle.TickFrame();
						remainedTickTime -= 10;
						foreach (var pair in mActorIdToCharCtrlMap)
						{
							var fightActor = pair.Value.fightActor;
							if (fightActor != null)
							{
								var charCtrl = pair.Value;
								// Position, HP and visibility are copied after every step so
								// controllers follow the simulation frame by frame.
								charCtrl.SimPosition = fightActor.CurrLocation;
								charCtrl.CurrentHP = fightActor.CurrHP;
								charCtrl.IsVisible = fightActor.IsVisible();
							}
						}
					}
				}
				
				if (mSceneObjectToFlyObjectMap != null)
				{
					foreach (var fly in mSceneObjectToFlyObjectMap)
					{
						var flyObject = fly.Value;
						if (flyObject != null)
						{	
							var flyCharLoc = flyObject.CurrLocation;
							var flyLoc = new Vector2D();
							// The X offset is multiplied by the fly object's Direction, mirroring
							// it for objects moving the other way.
							flyLoc.X = flyCharLoc.X + ClientDefine.FLYOBJECT_OFFSET_X * flyObject.Direction;
							flyLoc.Y = flyCharLoc.Y + ClientDefine.FLYOBJECT_OFFSET_Y;
							mBattleSceneCtrl.UpdateSceneObjectPosition(fly.Key, flyLoc);
						}
					}
				}
				return true;
			}
			return base.OnTick();
		}

		protected override bool CheckLoadResComplete()
		{
			// All three loads must be finished; both layer callbacks and the asset callback call
			// this, so the last one to finish triggers OnLoadResComplete.
			var res = fieldLayer.isLoaded && uiLayer.isLoaded && mIsDynamicResLoaded;
			return res;
		}

		protected override void OnLoadResComplete()
		{
			// 关闭loading界面
			UITaskManager.Instance.ShowLoading(false);
			
			base.OnLoadResComplete();
			
			SceneManager.instance.PushStack(uiLayer);
			// GetComponentsInChildren with true also searches inactive children of the UI layer.
			mBattleUICtrl = uiLayer.GetComponentsInChildren(typeof(PvpBattleUIController), true)[0] as PvpBattleUIController;
			if (mBattleUICtrl == null)
			{
				BJDebug.LogError("Cannot find PveBattleUIController instance.");
			}
			mBattleUICtrl.ShowBattleUI(true);
			
			mSkillCutinAnimationCtrl = uiLayer.GetComponentsInChildren(typeof(SkillCutinAnimationController), true)[0] as SkillCutinAnimationController;
			if (mSkillCutinAnimationCtrl == null)
			{
				BJDebug.LogError("Cannot find SkillCutinAnimationController instance.");
			}
			
			// These keys match the font names requested in StartLoadDynamicRes.
			mBattleUICtrl.ordinaryFont = mFonts[ClientDefine.GetFontNameWithDamageType(EDamageType.eOrdinary)];
			mBattleUICtrl.healingFont = mFonts[ClientDefine.GetFontNameWithDamageType(EDamageType.eHealing)];
			mBattleUICtrl.hurtBySkillFont = mFonts[ClientDefine.GetFontNameWithDamageType(EDamageType.eHurtByActiveSkill)];
			mBattleUICtrl.poisonFont = mFonts[ClientDefine.GetFontNameWithDamageType(EDamageType.ePoison)];
			mBattleUICtrl.dodgeFont = mFonts[ClientDefine.GetFontNameWithDamageType(EDamageType.eDodge)];
			
			mBattleUICtrl.MainCamera = mBattleSceneCtrl.MainCamera;
			// 资源和控件都准备好的时候, 调用这个函数, 可以初始化一些贴图和数据.
			PostOnLoadResComplete();
			
			PMCommonUtility.PlayBackgroundMusicWithID("PVPBattleBG");
		}
		
		protected override void RegisterControllerEvent()
		{
			base.RegisterControllerEvent();
			// Button presses from the PvP UI go to OnPvPUIButtonHandler.
			mBattleUICtrl.OnPvPBattleUIButtonEvent += this.OnPvPUIButtonHandler;
			mBattleUICtrl.EventOnApplicationPause += HandleEventOnApplicationPause;
		}
		void HandleEventOnApplicationPause ()
		{
		}

		/// <summary>
		/// Skip stops all coroutines first, so the end-of-battle coroutine cannot call
		/// OnBattleEndCutSceneOver a second time. Speed cycles Normal → SpeedTwo → SpeedThree →
		/// Normal and is saved under the same preference key that StartBattle reads back.
		/// </summary>
		public void OnPvPUIButtonHandler(PvpBattleUIController.EButtonType _type)
		{
			PMCommonUtility.PlaySoundWithID("CommonButton");
			
			switch (_type)
			{
				case PvpBattleUIController.EButtonType.Skip:
				{
					coroutineManager.StopAllCoroutines();
					OnBattleEndCutSceneOver();
					break;
				}
				case PvpBattleUIController.EButtonType.Speed:
				{
					switch ( mCurrentBattleSpeed )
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
					default:
						break;
					}
					
					PlayerPrefs.SetInt(ClientDefine.GetPvEBattleSpeedPlayerPrefKey(), (int)mCurrentBattleSpeed);
					UpdateBattleTimeScale();
					break;
				}
			}
		}

		/// <summary>
		/// After the base applies the speed, the UI speed indicator is refreshed.
		/// </summary>
		protected override void UpdateBattleTimeScale()
		{
			base.UpdateBattleTimeScale();
			mBattleUICtrl.UpdateBattleSpeed(mCurrentBattleSpeed);
		}

		/// <summary>
		/// Any exception while building the simulation is logged and turned into a false return.
		/// </summary>
		protected override bool StartBattle()
		{
			try
			{
				_currPvpBattleSimCtx = new PvpBattleSimCtx();
				
				BJDebug.LogWarning(string.Format("Start Battle: OnArenaPVPFightAck-------------------------------------result:{0}  random:{1}",_fightInfo.Result,_fightInfo.RandomSeed));
				
				// The simulation is seeded with the server's RandomSeed and given this task as
				// listener and both team infos.
				currBattle = new PvpBattle(1, ConstDefine.BattleTickFrameTime, _fightInfo.RandomSeed, _currPvpBattleSimCtx, this, _team0, _team1);
				
				mPauseTimer = 0.0f;
				
				// The saved speed is restored, defaulting to Normal.
				mCurrentBattleSpeed = (BATTLE_SPEED)PlayerPrefs.GetInt(ClientDefine.GetPvEBattleSpeedPlayerPrefKey(),
				                                                       (int)BATTLE_SPEED.Normal);
				UpdateBattleTimeScale();
			}
			catch (Exception e)
			{
				BJDebug.SystemLogException(string.Format("PvpBattle() fail {0}", e.Message), e.StackTrace);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Team names and _selfTeamIndex are kept; everything the simulation used is dropped.
		/// </summary>
		protected void ClearBattleSimContext()
		{
			_currPvpBattleSimCtx = null;
			currBattle = null;
			_fightInfo = null;
			_dropInfo = null;
			_team0 = null;
			_team1 = null;
		}
		
		/// <summary>
		/// Nearly freezes time, then sets each character's pose from Result and _selfTeamIndex. For
		/// example, with Result 0 and self index 0, non-army characters enter weak idle and army
		/// characters plain idle; with Result 1 the roles swap.
		/// </summary>
		protected override void OnPostBattleEnd()
		{
			mBattleUICtrl.BattleStarted = false;
			
			Time.timeScale = PauseTimeScale;
			foreach (var pair in mActorIdToCharCtrlMap)
			{
				pair.Value.IsBattleEnded = true;
				if((_fightInfo.Result == _selfTeamIndex && !pair.Value.IsArmy()) ||
				   (_fightInfo.Result != _selfTeamIndex && pair.Value.IsArmy()))
				{
					pair.Value.OnStateEnter(PMCharacterController.ECharacterStateType.eWeakIdle);
				}
				else
				{
					pair.Value.OnStateEnter(PMCharacterController.ECharacterStateType.eIdle);
				}
			}
			
			coroutineManager.StartCoroutine(ShowBattleEndCutSceneAnimation());
		}
		
		/// <summary>
		/// End timeline: flash and camera shake for 1.5 s, then a slow-motion ramp, then the
		/// celebration, then the result screen.
		/// </summary>
		private IEnumerator ShowBattleEndCutSceneAnimation()
		{
			const float screenFlashDuration = 1.5f;
			mBattleUICtrl.ShowFlashMask(screenFlashDuration);
			
			var camera = Camera.main.GetComponent<BJCameraShake>();
			camera.StartShake(screenFlashDuration);
			
			// 1.5 × 0.01 = 0.015 seconds; if counted in scaled time, as WaitForSeconds counts,
			// this lasts about 1.5 real seconds under the 0.01 time scale.
			yield return new WaitForSeconds(screenFlashDuration * PauseTimeScale);
			
			Time.timeScale = VictoryTimeScale ;
			// OnTick raises the time scale from 0.3 toward 1 over 2 seconds; the wait below is 2 ×
			// 1.3 / 2 = 1.3 seconds, after which the scale is forced to 1.
			mAdjustTimeScale = true;
			mTimeScaleStart = VictoryTimeScale;
			mAdjustTimeScaleDuration = 2.0f;
			yield return new WaitForSeconds(mAdjustTimeScaleDuration * 1.3f / 2.0f);
			Time.timeScale = 1.0f;
			
			mSceneObjectToFlyObjectMap.Clear();
			mBattleSceneCtrl.ClearFlyObjects();
			
			foreach (var pair in mActorIdToCharCtrlMap)
			{
				// Opposite of the weak-idle test in OnPostBattleEnd, so the characters that stayed
				// upright celebrate.
				if((_fightInfo.Result == _selfTeamIndex && pair.Value.IsArmy()) ||
				   (_fightInfo.Result != _selfTeamIndex && !pair.Value.IsArmy()))
				{
					pair.Value.IsBattleEnded = true;
					pair.Value.Celebrate();
				}
			}
			yield return new WaitForSeconds(4.0f);
			OnBattleEndCutSceneOver();
		}
		
		/// <summary>
		/// The fields are copied into locals because the setup lambdas may run after Stop, and
		/// OnStop's ClearBattleSimContext nulls _fightInfo and _dropInfo.
		/// </summary>
		protected virtual void OnBattleEndCutSceneOver()
		{
			Time.timeScale = 1.0f;
			var fightInfo = _fightInfo;
			var dropInfo = _dropInfo;
			
			var name0 = _team0Name;
			var name1 = _team1Name;
			var selfTeamIndex = _selfTeamIndex;
			switch (_srcTaskType.Name)
			{
				case "PvpArenaUITask":
					{
						// The arena and result-task sources both open PvpBattleResultTask and
						// differ only in the final bool.
						UITaskManager.Instance.StartUITask<PvpBattleResultTask>(typeof(PvpBattleResultTask).Name, (PvpBattleResultTask task) =>
						                                                        {
							task.SetupForStart(fightInfo, dropInfo, name0, name1, selfTeamIndex, false);
						});
						break;
					}
					
				case "PvpBattleResultTask":
					{
						UITaskManager.Instance.StartUITask<PvpBattleResultTask>(typeof(PvpBattleResultTask).Name, (PvpBattleResultTask task) =>
						                                                        {
							task.SetupForStart(fightInfo, dropInfo, name0, name1, selfTeamIndex, true);
						});
						break;
					}
				case "PvpArenaRelplayListUITask":
				case "PvpBattleReplayResultUITask":
					{
						// Replay result tasks take selfTeamIndex before the names, unlike
						// PvpBattleResultTask.
						UITaskManager.Instance.StartUITask<PvpBattleReplayResultUITask> (typeof(PvpBattleReplayResultUITask).Name, (PvpBattleReplayResultUITask task) => {
							task.SetupForStart (fightInfo, dropInfo, selfTeamIndex, name0, name1);
						});
						break;
					}
				case "KongfuRobDlgReplayListUITask":
				case "KongfuRobReplayResultUITask":
					{
						UITaskManager.Instance.StartUITask<KongfuRobReplayResultUITask> (typeof(KongfuRobReplayResultUITask).Name, (KongfuRobReplayResultUITask task) => {
							task.SetupForStart (fightInfo, dropInfo, selfTeamIndex, name0, name1);
						});
						break;
					}
				// An unknown source opens no result task, but the task still stops.
				default:
					break;
			}
			
			Stop();
		}
		
		/// <summary>
		/// Sets the flag that freezes OnTick's stepping and hides the battle UI; a repeat call only
		/// logs a warning and restarts the cut-in.
		/// </summary>
		protected override void PlayActiveSkillCutSceneAnimation(FightActor _actor)
		{
			if (mIsInSkillCutScene)
			{
				BJDebug.LogWarning("battle task already in skill cut scene");
			}
			mIsInSkillCutScene = true;	
			mBattleUICtrl.ShowBattleUI(false);

			Time.timeScale = 0.1f;
			// 0.2 s delay given to the scene animation; the UI coroutine waits the same time in
			// scaled terms.
			const float kCutScreenDelay = 200f / 1000.0f;

			mBattleSceneCtrl.PlaySkillCutSceneAnimation(GetCharacterControllerWithActorId(_actor.ActorId).gameObject, kCutScreenDelay);

			coroutineManager.StartCoroutine(PlayUICutSceneAnimationWithDelay(_actor, kCutScreenDelay));
		}
		
		private IEnumerator PlayUICutSceneAnimationWithDelay(FightActor _actor, float _delay)
		{
			// 0.2 × 0.1 = 0.02 scaled seconds, which under the 0.1 time scale is about 0.2
			// seconds, matching the scene animation's delay.
			yield return new WaitForSeconds(_delay * 0.1f);

			// The actor is cast to CardFightActor; its cut-in sprite comes from mBodySprites,
			// filled per CardId in StartLoadDynamicRes. The last argument is true for ARMY actors.
			var cardInfo = (_actor as CardFightActor).CardInfo.ConfCardInfo;
			var picInfo = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(cardInfo.CardPictureId);
			var activeSkillInfo = LogicDataHelper.ConfigDataLoader.GetActiveSkillInfo(cardInfo.ActiveSkillId);
			var skillName = activeSkillInfo.SkillName;
			
			mSkillCutinAnimationCtrl.GetComponent<SkillCutinAnimationController>().StartAnimation(skillName, mBodySprites[cardInfo.CardId].atlas, mBodySprites[cardInfo.CardId].spriteName, 0f, 1.25f, _actor.TeamId == TeamId.ARMY);
		}
		
		/// <summary>
		/// Clearing the flag lets OnTick resume stepping; the UI controller may already be null
		/// after OnStop.
		/// </summary>
		protected override void OnCutSceneAnimationFinished(GameObject _selChar)
		{
			base.OnCutSceneAnimationFinished(_selChar);
			if(mBattleUICtrl!=null)
			{
				mBattleUICtrl.ShowBattleUI(true);
			}
			
			mIsInSkillCutScene = false;
		}

		protected override void OnPostFightActorEnter(FightActor actor, PMCharacterController charCtrl)
		{
			mBattleUICtrl.OnCharacterBorn(charCtrl);
		}

		protected override void OnPostFightActorDead(FightActor fightActor)
		{
		}

		protected override void OnPostFightActorOnDodge(FightActor dstActor, ProcessSource source)
		{
			var dstCharCtrl = GetCharacterControllerWithActorId(dstActor.ActorId);
			mBattleUICtrl.ShowDamage(dstCharCtrl, EDamageType.eDodge, 0);
		}

		/// <summary>
		/// Non-skill hits add 2 to eOrdinary when critical, picking the EDamageType value two
		/// places after it.
		/// </summary>
		protected override void OnPostFightActorOnHit(FightActor srcActor, FightActor destActor, ActiveSkill skill, int damage, bool isCritical)
		{
			var destCharCtrl = GetCharacterControllerWithActorId(destActor.ActorId);
			if (skill.IsActiveSkill())
			{
				mBattleUICtrl.ShowDamage(destCharCtrl, EDamageType.eHurtByActiveSkill, damage);
			}
			else
			{
				mBattleUICtrl.ShowDamage(destCharCtrl, Quaterex.ProjectM.Config.EDamageType.eOrdinary + (isCritical ? 2 : 0), damage);
			}
		}

		/// <summary>
		/// All damage from a buf is shown with the poison style.
		/// </summary>
		protected override void OnPostFightActorOnHitByBuf(FightBuf buf, int damage)
		{
			var dstCharCtrl = GetCharacterControllerWithActorId(buf.OwnerActor.ActorId);
			mBattleUICtrl.ShowDamage(dstCharCtrl, EDamageType.ePoison, damage);
		}

		protected override void OnPostFightActorOnHeal(FightActor srcActor, FightActor destActor, ActiveSkill skill, int heal)
		{
			var dstCharCtrl = GetCharacterControllerWithActorId(destActor.ActorId);
			mBattleUICtrl.ShowDamage(dstCharCtrl, EDamageType.eHealing, heal);
		}

		protected override void OnPostFightActorOnHealByBuf(FightActor destActor, FightBuf buf, int heal)
		{
			var dstCharCtrl = GetCharacterControllerWithActorId(destActor.ActorId);
			mBattleUICtrl.ShowDamage(dstCharCtrl, EDamageType.eHealing, heal);
		}

		protected override void OnPostBufAddSkillBallOnKill(ProfessionType collor, bool isTake, FightActor fightActor)
		{
			var ballType = ClientDefine.GetSkillBallTypeWithProfessionType(collor);
		}

		protected override void OnPostFightActorAttachBuf(FightActor fightActor, ActiveSkill skill, FightBuf buf)
		{
			// The effect is shown on the buf's owner, not on the actor passed in.
			var dstCharCtrl = GetCharacterControllerWithActorId(buf.OwnerActor.ActorId);
			mBattleUICtrl.ShowBuffEffect(dstCharCtrl, buf.BufInfo);
		}

		protected override void OnPostFightActorAttachBufByBuf(FightActor fightActor, FightBuf buf)
		{
			var dstCharCtrl = GetCharacterControllerWithActorId(buf.OwnerActor.ActorId);
			mBattleUICtrl.ShowBuffEffect(dstCharCtrl, buf.BufInfo);
		}

		/// <summary>
		/// The avatar path must be among the prefabs loaded through Filter4PlayerTeam; the third
		/// argument is true for every team except BANDIT.
		/// </summary>
		protected override GameObject OnCreateCharacterObject(FightActor actor)
		{
			string resPath = GetFighterAvatorInfo(actor);
			GameObject srcRes = mDynamicRes[resPath];
			GameObject charGo = CreateCharacter(srcRes, actor.ProfessionType, actor.TeamId!=TeamId.BANDIT, false);
			return charGo;
		}

		/// <summary>
		/// One-shot handler: it unsubscribes itself, then shows the character state bars.
		/// </summary>
		private void OnBattleSceneStartEffectEnd()
		{
			mBattleSceneCtrl.OnStartBattleEffectEndEvent -= OnBattleSceneStartEffectEnd;
			mBattleUICtrl.ShowCharacterStateBars(true);
		}
		
		/// <summary>
		/// Network task that starts a PVP demo fight through the player context and completes when
		/// the fight-result notification arrives. The handler is added after the base registration
		/// and removed before the base unregistration. On arrival it marks success, keeps the
		/// message in Msg and stops.
		/// </summary>
		private class PvpInstanceBattleCommitNetTask : NetworkTransactionTask
		{
			public PvpInstanceBattleCommitNetTask()
				: base(typeof(PvpInstanceBattleCommitNetTask).Name, 0, 10f)
			{}
			
			protected override void RegisterNetworkEvent()
			{
				base.RegisterNetworkEvent();
				GameClient.instance.playerContext.EventOnPVPFightResultNtf += OnPVPCommonFightResultVerifyAck;
			}
			
			protected override void UnregisterNetworkEvent()
			{
				GameClient.instance.playerContext.EventOnPVPFightResultNtf -= OnPVPCommonFightResultVerifyAck;
				base.UnregisterNetworkEvent();
			}
			
			protected override void StartNetWorking()
			{
				base.StartNetWorking();
				GameClient.instance.playerContext.OnPVPDemoFightStart();
			}
			
			private void OnPVPCommonFightResultVerifyAck(PVPFightResultNtf msg)
			{
				isSuccess = true;
				Msg = msg;
				Stop();
			}
			
			public PVPFightResultNtf Msg { get; private set; }
		}
	}
}
