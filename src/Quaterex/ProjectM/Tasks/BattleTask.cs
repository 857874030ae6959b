/*
 * Drives the on-screen side of a battle: it loads the field layer and preloaded assets, then
 * advances the battle simulation in fixed 10 ms frames on each task tick and copies actor
 * position, HP and visibility into character controllers. Through IBattleListener, simulation
 * events create, animate, decorate and destroy the scene objects, keyed by actor id in
 * mActorIdToCharCtrlMap and by spawned GameObject in mSceneObjectToFlyObjectMap. Effects and fly
 * objects are instantiated from mDynamicRes by asset path, so those paths must be loaded before
 * the battle emits them. Loading runs OnStart, StartLoadRes, the field-layer event,
 * CheckLoadResComplete and then OnLoadResComplete, and subclasses fill the virtual hooks.
 */
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.BattleSimulater.Buf;
using Quaterex.ProjectM.BattleSimulater.FightActorNs;
using Quaterex.ProjectM.BattleSimulater.Skill;
using Quaterex.ProjectM.BattleSimulater.Process;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Quaterex.ProjectM.Tasks {
    public partial class BattleTask : Task, IBattleListener {

        /// <summary>
        /// Layer whose load events drive resource completion; OnStop destroys it together with
        /// uiLayer.
        /// </summary>
        protected QuaterexScreenLayer fieldLayer;
        protected QuaterexScreenLayer uiLayer;
        protected BattleSceneController mBattleSceneCtrl;
        protected GameObject mBattleFieldBackground;
        protected string mBattleFieldBG;

        /// <summary>
        /// Preloaded assets and their path lists; ClearPreloadResources drops these references but
        /// does not destroy any instances made from them.
        /// </summary>
        protected Dictionary<int, SpriteInfo> mBodySprites = new Dictionary<int, SpriteInfo>();
        protected bool mIsDynamicResLoaded = false;
        /// <summary>
        /// Prefabs keyed by asset path; CreateEffectObject and CreateFlyObject index it directly,
        /// so an unloaded path throws KeyNotFoundException.
        /// </summary>
        protected Dictionary<string, GameObject> mDynamicRes = new Dictionary<string, GameObject>();
        protected List<string> mDynamicResPaths = new List<string>();
        protected GameObject mCharacterShadowPrefab;
        protected Dictionary<string, GameObject> mCharSelectionPrefabs = new Dictionary<string, GameObject>();
        protected List<string> mCharSelectionResPaths = new List<string>();
        protected GameObject mFriendAimPrefab;
        protected GameObject mEnemyAimPrefab;
        protected Dictionary<string, UIFont> mFonts = new Dictionary<string, UIFont>();
        protected List<string> mFontResPaths = new List<string>();
        protected GameObject mCharBlockEffectPrefab;

        protected SkillCutinAnimationController mSkillCutinAnimationCtrl;

        /// <summary>
        /// Time-scale ramp state: while mAdjustTimeScale is set, OnTick moves Time.timeScale
        /// linearly from mTimeScaleStart to 1 over mAdjustTimeScaleDuration seconds.
        /// </summary>
        protected bool mAdjustTimeScale = false;
        protected float mTimeScaleStart = 1f;
        protected float mAdjustTimeScaleDuration = 0f;
        protected float mAdjustTimeScaleTimer = 0f;
        /// <summary>
        /// While true, OnTick runs no simulation frames, fly-object updates or OnPostTick.
        /// </summary>
        protected bool mIsInSkillCutScene = false;

        /// <summary>
        /// Filled in OnFightActorEnter and emptied in OnFightActorLeave and ClearBattleScene;
        /// Dictionary.Add throws if an actor id enters twice.
        /// </summary>
        protected Dictionary<ushort, PMCharacterController> mActorIdToCharCtrlMap = new Dictionary<ushort, PMCharacterController>();
        /// <summary>
        /// Maps each spawned fly-object GameObject to its simulation object so OnTick can move it
        /// and OnFightActorProcessEnd can destroy it.
        /// </summary>
        protected Dictionary<GameObject, ProcessFlyObject.FlyObject> mSceneObjectToFlyObjectMap = new Dictionary<GameObject, ProcessFlyObject.FlyObject>();

        /// <summary>
        /// Read by UpdateBattleTimeScale whenever normal speed is restored after a cut-in or a
        /// pause.
        /// </summary>
        protected BATTLE_SPEED mCurrentBattleSpeed;
        protected BattleBase currBattle { get; set; }

        /// <summary>
        /// Milliseconds of elapsed time not yet consumed by 10 ms simulation frames; the remainder
        /// carries over between ticks.
        /// </summary>
        protected int remainedTickTime = 0;

        /// <summary>
        /// UpdateBattleTimeScale maps these to time scales 1, 1.5 and 2.
        /// </summary>
        public enum BATTLE_SPEED {
            Normal = 0,
            SpeedTwo = 1,
            SpeedThree = 2,
        }

        /// <summary>
        /// Registers the task at scene priority.
        /// </summary>
        public BattleTask(string taskName) :
            base(taskName, (int)TaskPriority.Scene) {
        }

        /// <summary>
        /// Returns true at once; loading finishes asynchronously and completes through
        /// OnFieldLayerLoadFinished.
        /// </summary>
        protected override bool OnStart() {
            // create Battle Scene
            StartLoadRes();
            Debug.WriteLine("BattleTask attach home button event");
            return true;
        }

        /// <summary>
        /// Tears down controllers and maps first, then drops asset references, then destroys both
        /// layers before the base stop.
        /// </summary>
        protected override void OnStop() {
            ClearBattleScene();
            ClearPreloadResources();

            SceneManager.instance.DestroyLayer(uiLayer);
            SceneManager.instance.DestroyLayer(fieldLayer);

            Debug.WriteLine("BattleTask dettach home button event");

            base.OnStop();
        }

        /// <summary>
        /// The handler is subscribed before the UI and dynamic loads start, so the field layer's
        /// LoadOk event cannot be missed.
        /// </summary>
        protected virtual void StartLoadRes() {
            SceneManager mSceneMgr = SceneManager.instance;
            fieldLayer = SceneManager.instance.FindOrCreateLayer(
                "BattleScene_Field", ScreenLayerType.Scene, new string[] { ResourcePathHelper.GetResPath("BattleScene_Field") });
            fieldLayer.events += OnFieldLayerLoadFinished;
            StartLoadUILayer();
            StartLoadDynamicRes();
        }

        /// <summary>
        /// Events arriving after the task stopped are ignored. The handler unsubscribes only on
        /// this layer's LoadOk, but it runs the completion check on every event it receives, so
        /// whichever load finishes last leads to OnLoadResComplete.
        /// </summary>
        protected virtual void OnFieldLayerLoadFinished(string layerName, string eventName, string param) {
            if (state == TaskState.Stopped)
                return;

            if (layerName == fieldLayer.name && eventName == ScreenLayerEvent.LoadOk) {
                fieldLayer.events -= OnFieldLayerLoadFinished;
            }

            if (CheckLoadResComplete())
                OnLoadResComplete();
        }

        /// <summary>
        /// Hooks for subclasses to start their own loads; empty in this class.
        /// </summary>
        protected virtual void StartLoadUILayer() { }

        protected virtual void StartLoadDynamicRes() { }

        /// <summary>
        /// Returns false here, so OnLoadResComplete runs only when a subclass reports all loads
        /// finished.
        /// </summary>
        protected virtual bool CheckLoadResComplete() { return false; }

        /// <summary>
        /// Pushes the field layer onto the scene stack, then takes the first BattleSceneController
        /// under it, including inactive children, and gives it the background object.
        /// </summary>
        protected virtual void OnLoadResComplete() {
            SceneManager.instance.PushStack(fieldLayer);

            mBattleSceneCtrl = fieldLayer.GetComponentsInChildren(typeof(BattleSceneController), true)[0] as BattleSceneController;
            if (mBattleSceneCtrl == null) {
                Debug.LogError("Cannot find BattleSceneController instance.");
            }

            mBattleSceneCtrl.SetBattleSceneBackground(mBattleFieldBackground);
        }

        /// <summary>
        /// Not called from OnLoadResComplete here. It subscribes to the cut-in event before
        /// StartBattle so the handler is in place once the battle runs.
        /// </summary>
        protected virtual void PostOnLoadResComplete() {
            RegisterControllerEvent();
            StartBattle();
        }

        protected virtual void RegisterControllerEvent() {
            mBattleSceneCtrl.OnCutInAnimFinishedEvent += OnCutSceneAnimationFinished;
        }

        /// <summary>
        /// Lets each character controller release its context before the maps are emptied, then
        /// clears the scene controller and nulls it so a later clear skips it.
        /// </summary>
        public void ClearBattleScene() {
            foreach (KeyValuePair<ushort, PMCharacterController> pair in mActorIdToCharCtrlMap) {
                PMCharacterController charCtrl = pair.Value.GetComponent<PMCharacterController>();
                charCtrl.ClearContext();
            }
            mActorIdToCharCtrlMap.Clear();
            mSceneObjectToFlyObjectMap.Clear();

            if (mBattleSceneCtrl != null) {
                mBattleSceneCtrl.ClearContext();
            }
            mBattleSceneCtrl = null;
        }

        /// <summary>
        /// Only drops references and path lists; objects already instantiated from these prefabs
        /// stay in the scene.
        /// </summary>
        public virtual void ClearPreloadResources() {
            mBodySprites.Clear();
            mDynamicRes.Clear();
            mDynamicResPaths.Clear();
            mCharacterShadowPrefab = null;
            mCharSelectionPrefabs.Clear();
            mCharSelectionResPaths.Clear();
            mFriendAimPrefab = null;
            mEnemyAimPrefab = null;
            mFonts.Clear();
            mFontResPaths.Clear();
            mCharBlockEffectPrefab = null;
        }

        /// <summary>
        /// Returns to the base tick only when no battle exists. The ramp is advanced with
        /// Time.deltaTime, while simulation time is accumulated from Timer.deltaTime.
        /// </summary>
        protected override bool OnTick() {
            if (currBattle != null) {

                if (mIsInSkillCutScene)
                    return true;

                if (mAdjustTimeScale) {
                    mAdjustTimeScaleTimer += Time.deltaTime;
                    // Example: a start of 0.2, a duration of 0.5 s and a timer of 0.25 s give 0.2
                    // + 0.8 × 0.25 / 0.5 = 0.6. The scale snaps to 1 and the ramp ends once either
                    // the scale or the timer reaches its limit.
                    Time.timeScale = mTimeScaleStart + (1f - mTimeScaleStart) * mAdjustTimeScaleTimer / mAdjustTimeScaleDuration;
                    if (Time.timeScale >= 1f || mAdjustTimeScaleTimer >= mAdjustTimeScaleDuration) {
                        Time.timeScale = 1f;
                        mAdjustTimeScale = false;
                    }
                }

                // Converts seconds to whole milliseconds, truncating. Example: 0.035 s adds 35 ms,
                // three frames run and 5 ms carry to the next tick.
                remainedTickTime += (int)(Timer.deltaTime * 1000f);
                int frameTickCount = 0;
                while (remainedTickTime >= 10) {
                    // A skill cast inside a frame can start a cut-in, so the flag is checked again
                    // before each frame; leftover milliseconds stay in remainedTickTime.
                    if (mIsInSkillCutScene)
                        return true;
                    // At most 10 frames (100 ms of simulation) run per tick. Example: a 250 ms
                    // hitch runs 10 frames and carries 150 ms forward.
                    if (++frameTickCount > 10)
                        break;

                    currBattle.TickFrame();
                    remainedTickTime -= 10;

                    // After every frame, the simulated location, HP and visibility are copied into
                    // each character controller.
                    foreach (KeyValuePair<ushort, PMCharacterController> pair in mActorIdToCharCtrlMap) {
                        FightActor fightActor = pair.Value.fightActor;
                        if (fightActor != null) {
                            PMCharacterController charCtrl = pair.Value;
                            charCtrl.SimPosition = fightActor.CurrLocation;
                            charCtrl.CurrentHP = fightActor.CurrHP;
                            charCtrl.IsVisible = fightActor.IsVisible();
                        }
                    }
                }

                // 更新飞行物体坐标
                if (mSceneObjectToFlyObjectMap != null) {
                    // Positions follow the simulation with a fixed offset; the X offset is
                    // multiplied by the fly object's Direction, so a direction of -1 would mirror
                    // it.
                    foreach (KeyValuePair<GameObject, ProcessFlyObject.FlyObject> pair in mSceneObjectToFlyObjectMap) {
                        ProcessFlyObject.FlyObject flyObj = pair.Value;
                        if (flyObj != null) {
                            Vector2D srcPos = flyObj.CurrLocation;
                            Vector2D destPos = new Vector2D();
                            destPos.X = srcPos.X + ClientDefine.FLYOBJECT_OFFSET_X * flyObj.Direction;
                            destPos.Y = srcPos.Y + ClientDefine.FLYOBJECT_OFFSET_Y;
                            mBattleSceneCtrl.UpdateSceneObjectPosition(pair.Key, destPos);
                        }
                    }
                }

                OnPostTick();
                return true;
            }

            return base.OnTick();
        }

        protected virtual void OnPostTick() { }

        /// <summary>
        /// Hook for subclasses to show the active-skill cut-in; empty here.
        /// </summary>
        protected virtual void PlayActiveSkillCutSceneAnimation(FightActor _actor) { }

        /// <summary>
        /// Runs when the cut-in ends. It first restores the speed-based time scale, then plays the
        /// skill's casting-start effect on the battlefield or on the character model, depending on
        /// the attach type derived from the asset path.
        /// </summary>
        protected virtual void OnCutSceneAnimationFinished(GameObject _selChar) {
            UpdateBattleTimeScale();

            // 时停结束后播放技能的施放光效
            PMCharacterController charCtrl = _selChar.GetComponent<PMCharacterController>();
            if (charCtrl.fightActor.ActiveSkill.ConfActiveSkillInfo.CastingStartEffect != null) {
                PMCharacterController srcCharCtrl = GetCharacterControllerWithActorId(charCtrl.fightActor.ActorId);
                GameObject effectObj = CreateEffectObject(charCtrl.fightActor.ActiveSkill.ConfActiveSkillInfo.CastingStartEffect, ClientDefine.CHARACTER_BUFF_EFFECT_DURATION);
                PMCommonUtility.EffectAttachType effectType = PMCommonUtility.GetEffectAttachTypeFromAssetPath(charCtrl.fightActor.ActiveSkill.ConfActiveSkillInfo.CastingStartEffect);
                if (effectType == PMCommonUtility.EffectAttachType.eBattleField) {
                    mBattleSceneCtrl.AddSkillEffectToScene(effectObj, charCtrl.IsArmy());
                } else {
                    charCtrl.AttachNonLoopEffectToCharacterModel(effectObj, effectType);
                }
            }
            // 从配置文件中判断是否有从效果以及延迟时间，有的的话，播放从效果
            if(charCtrl.fightActor.ActiveSkill.ConfActiveSkillInfo.CastingStartEffectSlave != null) {
                // The slave effect's delay is configured in milliseconds and converted to seconds
                // here; for example, 300 becomes 0.3 s.
                coroutineManager.StartCoroutine(PlayCastingStartEffectSlaveWithDelay(charCtrl, charCtrl.fightActor.ActiveSkill.ConfActiveSkillInfo.CastingStartEffectSlave, 
                    charCtrl.fightActor.ActiveSkill.ConfActiveSkillInfo.CastingStartEffectSlaveDelay / 1000f));
            }
        }

        /// <summary>
        /// WaitForSeconds counts scaled time, so at the 2× speed setting a 0.3 s delay passes in
        /// 0.15 real seconds. After the wait, the effect is attached with the same
        /// battlefield-or-model choice and a fixed casting-effect lifetime.
        /// </summary>
        private IEnumerator PlayCastingStartEffectSlaveWithDelay(PMCharacterController _charCtrl, string _effectPath, float _delay) {
            yield return new WaitForSeconds(_delay);

            GameObject effectObj = CreateEffectObject(_effectPath, ClientDefine.CASTING_EFFECT_DURATION);
            PMCommonUtility.EffectAttachType effectType = PMCommonUtility.GetEffectAttachTypeFromAssetPath(_effectPath);
            if (effectType == PMCommonUtility.EffectAttachType.eBattleField) {
                mBattleSceneCtrl.AddSkillEffectToScene(effectObj, _charCtrl.IsArmy());
            } else {
                _charCtrl.AttachNonLoopEffectToCharacterModel(effectObj, effectType);
            }
        }
        #region Battle Calculate Listener
        void IBattleListener.OnBattleStart() {
            Debug.Log("OnBattleStart()");
        }

        void IBattleListener.OnBattleEnd() {
            Debug.Log("OnBattleEnd()");
            // Gives subclasses the end-of-battle handling through the OnPostBattleEnd hook.
            OnPostBattleEnd();
        }

        /// <summary>
        /// The character object comes from the OnCreateCharacterObject hook and must carry a
        /// PMCharacterController. The controller is registered by actor id before its initial
        /// direction, HP and position are set from the actor.
        /// </summary>
        void IBattleListener.OnFightActorEnter(FightActor actor) {
            // Create character object
            GameObject charObj = OnCreateCharacterObject(actor);
            mBattleSceneCtrl.AddCharacterToScene(charObj, actor);

            PMCharacterController charCtrl = charObj.GetComponent<PMCharacterController>();
            charCtrl.fightActor = actor;
            mActorIdToCharCtrlMap.Add(actor.ActorId, charCtrl);

            charCtrl.CurrDirection = actor.GetSkillDirection(null);
            charCtrl.CurrentHP = actor.CurrHP;
            charCtrl.SimPosition = actor.CurrLocation;

            // listen for character block event
            charCtrl.OnCharBlockEvent += OnCharacterBlock;

            OnPostFightActorEnter(actor, charCtrl);
        }

        /// <summary>
        /// Puts the controller into the dead state but leaves it in the map; removal happens in
        /// OnFightActorLeave.
        /// </summary>
        void IBattleListener.OnFightActorDead(FightActor fightActor) {
            // Play Character Dead effect
            PMCharacterController charCtrl = GetCharacterControllerWithActorId(fightActor.ActorId);
            charCtrl.OnStateEnter(PMCharacterController.ECharacterStateType.eDead);

            // 移除角色死亡事件相关回调
            charCtrl.OnCharBlockEvent -= OnCharacterBlock;

            OnPostFightActorDead(fightActor);
        }

        /// <summary>
        /// Unknown ids are skipped. Removal from the map is immediate, so OnTick stops syncing the
        /// actor, while the GameObject lives for another 2 s before Destroy takes effect.
        /// </summary>
        void IBattleListener.OnFightActorLeave(FightActor actor) {
            // Remove character object
            if (mActorIdToCharCtrlMap.ContainsKey(actor.ActorId)) {
                PMCharacterController charCtrl = mActorIdToCharCtrlMap[actor.ActorId];
                charCtrl.CurrentHP = 0;
                charCtrl.ClearContext();
                GameObject.Destroy(charCtrl.gameObject, 2f);
                mActorIdToCharCtrlMap.Remove(actor.ActorId);
            }
        }

        /// <summary>
        /// Maps simulation states to animation states; actors without a controller are ignored.
        /// CastingSkill leaves the current animation, and any unlisted state falls back to idle.
        /// </summary>
        void IBattleListener.OnFightActorStateEnter(FightActor actor, FightActor.StateId stateId) {
            
            PMCharacterController characterController = GetCharacterControllerWithActorId(actor.ActorId);
            if (characterController == null) {
                return;
            }

            switch (stateId) {
                case FightActor.StateId.Idle:
                    characterController.OnStateEnter(PMCharacterController.ECharacterStateType.eIdle);
                    // 战斗开始时转身
                    if (characterController.CurrDirection != BattleFieldDefine.TeamDirections[actor.TeamId]) {
                        characterController.RotateCharacterToDirection(BattleFieldDefine.TeamDirections[actor.TeamId]);
                    }
                    break;
                case FightActor.StateId.AttackingIdle:
                    characterController.OnStateEnter(PMCharacterController.ECharacterStateType.eIdle);
                    break;
                case FightActor.StateId.HoldShield:
                    characterController.OnStateEnter(PMCharacterController.ECharacterStateType.eBlock);
                    break;
                case FightActor.StateId.KnockBack:                   
                    characterController.OnStateEnter(PMCharacterController.ECharacterStateType.eKnockBack);
                    break;
                case FightActor.StateId.Move:
                    characterController.OnStateEnter(PMCharacterController.ECharacterStateType.eWalk);
                    break;
                case FightActor.StateId.StunIdle:
                    characterController.OnStateEnter(PMCharacterController.ECharacterStateType.eStunIdle);
                    break;
                case FightActor.StateId.CastingSkill:
                    break;
                default:
                    characterController.OnStateEnter(PMCharacterController.ECharacterStateType.eIdle);
                    break;
            }
        }

        void IBattleListener.OnFightActorStateLeave(FightActor actor, FightActor.StateId stateId) {
            // empty right now
        }

        void IBattleListener.OnFightActorSkillCast(FightActor actor, ActiveSkill skill) {
            // changing skill will trigger this calling, so we need to check the skill pointer here
            if (skill.IsActiveSkill()) {
                CardFightActor cardFightActor = actor as CardFightActor;
                if (cardFightActor != null) {
                    if (cardFightActor.CardInfo.ConfCardInfo.SkillDialog != null) {
                        AudioManager.Instance.PlaySound(cardFightActor.CardInfo.ConfCardInfo.SkillDialog);
                    }
                }

                PlayActiveSkillCutSceneAnimation(actor);
            }
        }

        /// <summary>
        /// Turns the character to the process direction, then enters the animation or spawns the
        /// object that matches the process type; actors without a controller are ignored.
        /// </summary>
        void IBattleListener.OnFightActorProcessStart(FightActor actor, ProcessBase process) {
            PMCharacterController charCtrl = GetCharacterControllerWithActorId(actor.ActorId);
            if (charCtrl == null) {
                return;
            }

            // 战斗开始时转身
            if (process.Direction != charCtrl.CurrDirection) {
                charCtrl.RotateCharacterToDirection(process.Direction);
            }

            switch (process.ProcessType) {
                case FightProcessType.Slash:
                    charCtrl.OnStateEnter(PMCharacterController.ECharacterStateType.eCloseAttack);
                    break;
                case FightProcessType.SlashCritical:
                case FightProcessType.ShootCritical:
                    charCtrl.OnStateEnter(PMCharacterController.ECharacterStateType.eCriticalAttack);                    
                    break;
                case FightProcessType.MultiSlash:
                    charCtrl.OnStateEnter(PMCharacterController.ECharacterStateType.eMultiSlash);
                    break;
                case FightProcessType.CastMagic:
                    charCtrl.OnStateEnter(PMCharacterController.ECharacterStateType.eCastMagic);
                    break;
                case FightProcessType.Heal:
                    charCtrl.OnStateEnter(PMCharacterController.ECharacterStateType.eHeal);
                    break;
                case FightProcessType.Shoot:
                    charCtrl.OnStateEnter(PMCharacterController.ECharacterStateType.eLongDisAttack);
                    break;
                case FightProcessType.Sing:
                    charCtrl.OnStateEnter(PMCharacterController.ECharacterStateType.eSing);
                    break;
                case FightProcessType.Charge:
                    charCtrl.OnStateEnter(PMCharacterController.ECharacterStateType.eCharge);
                    break;
                case FightProcessType.PowerMeleeAttack:
                    charCtrl.OnStateEnter(PMCharacterController.ECharacterStateType.ePowerSkillMelee);
                    break;
                case FightProcessType.PowerRangeAttack:
                    charCtrl.OnStateEnter(PMCharacterController.ECharacterStateType.ePowerSkillRange);
                    break;
                case FightProcessType.SlashTwice:
                    charCtrl.OnStateEnter(PMCharacterController.ECharacterStateType.eSlashTwice);
                    break;
                case FightProcessType.FlyObject:
                    // A fly object gets a yaw of 0° for team 0 and 180° for any other team, and is
                    // registered for per-tick movement. The early return skips the second
                    // direction check below.
                    ProcessFlyObject.FlyObject flyObj = (process as ProcessFlyObject).InsideFlyObject;
                    GameObject flyObject = CreateFlyObject(flyObj);
                    flyObject.transform.rotation = Quaternion.Euler(new Vector3(0, 
                        (actor.TeamId == 0) ? 0f : 180f, 0) );
                    mBattleSceneCtrl.AddFlyObjectToScene(flyObject, flyObj.CurrLocation, flyObj.Direction);

                    mSceneObjectToFlyObjectMap.Add(flyObject, flyObj);
                    return;
                case FightProcessType.CastingEffect:
                    ActiveSkill skill = process.SrcSkill;
                    if (skill.ConfActiveSkillInfo.CastingEffect != null) {
                        GameObject effectObj = CreateEffectObject(skill.ConfActiveSkillInfo.CastingEffect, ClientDefine.CASTING_EFFECT_DURATION);
                        PMCommonUtility.EffectAttachType effectType = PMCommonUtility.GetEffectAttachTypeFromAssetPath(skill.ConfActiveSkillInfo.CastingEffect);
                        if (effectType == PMCommonUtility.EffectAttachType.eBattleField) {
                            mBattleSceneCtrl.AddSkillEffectToScene(effectObj, charCtrl.IsArmy());
                        } else {
                            charCtrl.AttachNonLoopEffectToCharacterModel(effectObj, effectType);
                        }
                    }
                    break;
                case FightProcessType.FallingObjectEffect:
                    ActiveSkill fallingObjectSkillProcess = process.SrcSkill;
                    if (fallingObjectSkillProcess.ConfActiveSkillInfo.FallingObjectEffect != null) {
                        // The falling-object effect goes onto the process owner's model, not onto
                        // a target's.
                        PMCharacterController targetController = GetCharacterControllerWithActorId(process.OwnerActor.ActorId);
                        GameObject fallingObjectEffObj = CreateEffectObject(fallingObjectSkillProcess.ConfActiveSkillInfo.FallingObjectEffect, ClientDefine.CHARACTER_BUFF_EFFECT_DURATION);
                        PMCommonUtility.EffectAttachType effectType = PMCommonUtility.GetEffectAttachTypeFromAssetPath(fallingObjectSkillProcess.ConfActiveSkillInfo.FallingObjectEffect);
                        targetController.AttachNonLoopEffectToCharacterModel(fallingObjectEffObj, effectType);
                    }
                    break;
                default:
                    break;
            }

            // 战斗开始时转身
            if (process.Direction != charCtrl.CurrDirection) {
                charCtrl.RotateCharacterToDirection(process.Direction);
            }
        }

        /// <summary>
        /// Only fly-object processes need cleanup. The loop breaks right after Remove because
        /// changing a Dictionary invalidates its running foreach enumerator.
        /// </summary>
        void IBattleListener.OnFightActorProcessEnd(FightActor actor, ProcessBase process) {
            switch (process.ProcessType) {
                case FightProcessType.FlyObject:
                    ProcessFlyObject flyObjProcess = process as ProcessFlyObject;
                    foreach (KeyValuePair<GameObject, ProcessFlyObject.FlyObject> pair in mSceneObjectToFlyObjectMap) {
                        if (pair.Value == flyObjProcess.InsideFlyObject) {
                            mSceneObjectToFlyObjectMap.Remove(pair.Key);
                            GameObject.Destroy(pair.Key);
                            break;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        void IBattleListener.OnFightActorProcessCancel(FightActor actor, ProcessBase process) {
        }

        /// <summary>
        /// Attaches the skill's on-hit effect when one is configured, always adds the Hurt shader,
        /// then calls the subclass hook.
        /// </summary>
        void IBattleListener.OnFightActorOnHit(FightActor srcActor, FightActor destActor, ActiveSkill skill, int damage,
            bool isCritical) {
            PMCharacterController destCharCtrl = GetCharacterControllerWithActorId(destActor.ActorId);
            if (skill.ConfActiveSkillInfo.OnHitEffect != null) {
                GameObject effObj = CreateEffectObject(skill.ConfActiveSkillInfo.OnHitEffect, ClientDefine.CHARACTER_BUFF_EFFECT_DURATION);
                PMCommonUtility.EffectAttachType effAttachType = PMCommonUtility.GetEffectAttachTypeFromAssetPath(skill.ConfActiveSkillInfo.OnHitEffect);
                destCharCtrl.AttachNonLoopEffectToCharacterModel(effObj, effAttachType);
            }

            destCharCtrl.AddShaderTypeToModel(PMShaderManager.EShaderType.Hurt);

            OnPostFightActorOnHit(srcActor, destActor, skill, damage, isCritical);
        }

        void IBattleListener.OnFightActorOnDodge(FightActor dstActor, ProcessSource source) {
            OnPostFightActorOnDodge(dstActor, source);
        }

        /// <summary>
        /// Replays the buff's attaching effect as a timed, non-looping effect each time the buff
        /// deals damage.
        /// </summary>
        void IBattleListener.OnFightActorOnHitByBuf(FightBuf buf, int damage) {
            PMCharacterController charCtrl = GetCharacterControllerWithActorId(buf.OwnerActor.ActorId);
            if (buf.BufInfo.AttachingEffectRes != null) {
                GameObject effObj = CreateEffectObject(buf.BufInfo.AttachingEffectRes, ClientDefine.CHARACTER_BUFF_EFFECT_DURATION);
                PMCommonUtility.EffectAttachType effectType = PMCommonUtility.GetEffectAttachTypeFromAssetPath(buf.BufInfo.AttachingEffectRes);
                charCtrl.AttachNonLoopEffectToCharacterModel(effObj, effectType);
            }
            OnPostFightActorOnHitByBuf(buf, damage);
        }

        /// <summary>
        /// Heals reuse the skill's OnHitEffect path for their visual.
        /// </summary>
        void IBattleListener.OnFightActorOnHeal(FightActor srcActor, FightActor destActor, ActiveSkill skill, int heal) {
            PMCharacterController destCharCtrl = GetCharacterControllerWithActorId(destActor.ActorId);
            if (skill.ConfActiveSkillInfo.OnHitEffect != null) {
                GameObject effObj = CreateEffectObject(skill.ConfActiveSkillInfo.OnHitEffect, ClientDefine.CHARACTER_BUFF_EFFECT_DURATION);
                PMCommonUtility.EffectAttachType effectType = PMCommonUtility.GetEffectAttachTypeFromAssetPath(skill.ConfActiveSkillInfo.OnHitEffect);
                destCharCtrl.AttachNonLoopEffectToCharacterModel(effObj, effectType);
            }

            OnPostFightActorOnHeal(srcActor, destActor, skill, heal);
        }

        void IBattleListener.OnFightActorAttachBuf(FightActor fightActor, ActiveSkill skill, FightBuf buf) {
            AttachBuffEffectToCharacterModel(fightActor, buf);
            OnPostFightActorAttachBuf(fightActor, skill, buf);
        }

        /// <summary>
        /// Removes the looping effect registered under the same asset path in
        /// AttachBuffEffectToCharacterModel, and the Buff shader when the buff tints the skin.
        /// </summary>
        void IBattleListener.OnFightActorDetachBuf(FightActor fightActor, ActiveSkill skill, FightBuf buf) {
            PMCharacterController charCtrl = GetCharacterControllerWithActorId(buf.OwnerActor.ActorId);
            if (buf.BufInfo.AttachingEffectRes != null) {
                charCtrl.DettachLoopEffectFromCharacterModel(buf.BufInfo.AttachingEffectRes);
            }
            if (buf.BufInfo.SkinCollorRGB) {
                charCtrl.RemoveShaderTypeFromModel(PMShaderManager.EShaderType.Buff);
            }
        }

        /// <summary>
        /// Same visual removal as a normal detach, used when a buff expires by time.
        /// </summary>
        void IBattleListener.OnFightActorDetachBufByTime(FightBuf buf) {
            PMCharacterController charCtrl = GetCharacterControllerWithActorId(buf.OwnerActor.ActorId);
            if (buf.BufInfo.AttachingEffectRes != null) {
                charCtrl.DettachLoopEffectFromCharacterModel(buf.BufInfo.AttachingEffectRes);
            }
            if (buf.BufInfo.SkinCollorRGB) {
                charCtrl.RemoveShaderTypeFromModel(PMShaderManager.EShaderType.Buff);
            }
        }

        void IBattleListener.OnFightActorOnHealByBuf(FightActor destActor, FightBuf buf, int heal) {
            OnPostFightActorOnHealByBuf(destActor, buf, heal);
        }

        void IBattleListener.OnFightActorAttachBufByBuf(FightActor fightActor, FightBuf buf) {
            OnPostFightActorAttachBufByBuf(fightActor, buf);
        }

        void IBattleListener.OnBufAddSkillBallOnKill(ProfessionType collor, bool isTake, FightActor fightActor) {
            OnPostBufAddSkillBallOnKill(collor, isTake, fightActor);
        }

        /// <summary>
        /// A passive skill activation shows the same visuals as a buff attach.
        /// </summary>
        void IBattleListener.OnFightActorPassiveSkillActive(FightActor actor, FightBuf buf) {
            AttachBuffEffectToCharacterModel(actor, buf);
        }
        #endregion

        /// <summary>
        /// Returns null for unknown or already-left actors; callers that check for null treat that
        /// as "no visual".
        /// </summary>
        protected PMCharacterController GetCharacterControllerWithActorId(ushort _actorId) {
            if (mActorIdToCharCtrlMap.ContainsKey(_actorId))
                return mActorIdToCharCtrlMap[_actorId];
            return null;
        }

        /// <summary>
        /// The flying object's prefab is looked up by its configured resource path in mDynamicRes.
        /// </summary>
        protected GameObject CreateFlyObject(ProcessFlyObject.FlyObject _flyObj) {
            string path = _flyObj.ConfFlyObjectInfo.FlyObjectResource;
            return GameObject.Instantiate(mDynamicRes[path]) as GameObject;
        }

        protected virtual void OnPostBattleEnd() { }

        /// <summary>
        /// Example: SpeedTwo gives 1.5, so one second of real time advances Unity's scaled time by
        /// 1.5 s.
        /// </summary>
        protected virtual void UpdateBattleTimeScale() {
            switch (mCurrentBattleSpeed) {
                case BATTLE_SPEED.Normal:
                    Time.timeScale = 1f;
                    break;
                case BATTLE_SPEED.SpeedTwo:
                    Time.timeScale = 1.5f;
                    break;
                case BATTLE_SPEED.SpeedThree:
                    Time.timeScale = 2f;
                    break;
                default:
                    Time.timeScale = 1f;
                    break;
            }
        }

        /// <summary>
        /// Card actors carry their avatar info; any other actor is treated as a monster, whose
        /// avatar info is looked up by id. The body model resource path is returned.
        /// </summary>
        protected string GetFighterAvatorInfo(FightActor fightActor) {
            CardFightActor cardFightActor = fightActor as CardFightActor;
            ConfAvatarInfo avatarInfo = null;
            if (cardFightActor != null) {
                avatarInfo = cardFightActor.CardInfo.ConfAvatarInfo;
            } else {
                MonsterFightActor monsterFightActor = fightActor as MonsterFightActor;
                avatarInfo = LogicDataHelper.ConfigDataLoader.GetAvatarInfo(monsterFightActor.ConfMonsterInfo.AvatarInfoId);
            }

            return avatarInfo.BodyModelRes;
        }

        /// <summary>
        /// Instantiates a character from its model prefab with a reset transform and a fixed
        /// capsule collider, orients the model child by side, then adds a new foot point, a shadow,
        /// and optionally a selection ring and an aim marker.
        /// </summary>
        protected GameObject CreateCharacter(GameObject modelPrefab, ProfessionType _proType, bool _isEnemy = false, bool _isPvE = true) {
            GameObject character = GameObject.Instantiate(modelPrefab) as GameObject;
            character.transform.localRotation = Quaternion.identity;
            character.transform.localScale = Vector3.one;
            character.transform.localPosition = Vector3.zero;

            CapsuleCollider collider = character.GetComponent<CapsuleCollider>();
            collider.center = new Vector3(0, 0.25f, 0);
            collider.height = 1.6f;

            PMCharacterController charCtrl = character.GetComponent<PMCharacterController>();
            GameObject model = character.transform.Find(ClientDefine.CHARACTER_MODEL_NAME).gameObject;

            // Enemies negate the model's Z scale to mirror it. The uniform 1.14 scale that follows
            // keeps the mirror, so an enemy scale of (1, 1, 1) ends as (1.14, 1.14, -1.14).
            if (_isEnemy) {
                model.transform.localRotation = ClientDefine.ENEMY_FACING_ROATION_PVP;
                Vector3 scale = model.transform.localScale;
                model.transform.localScale = new Vector3(scale.x, scale.y, scale.z * -1);
            } else {
                model.transform.localRotation = ClientDefine.ARMY_FACING_ROTATION;
            }
            model.transform.localPosition = ClientDefine.MODEL_POSITION;
            Vector3 lscale = model.transform.localScale;
            model.transform.localScale = lscale * 1.14f;

            // A fresh child named CHARACTER_NEW_FOOT_POINT_NAME is placed at the found foot
            // point's world position with identity local rotation and becomes the controller's
            // ModelFootObject.
            Transform footObject = character.transform.FindChild(ClientDefine.MODEL_FOOT_POINT_NAME);
            GameObject newMatrix = new GameObject();
            newMatrix.name = ClientDefine.CHARACTER_NEW_FOOT_POINT_NAME;
            newMatrix.transform.parent = character.transform;
            newMatrix.transform.position = footObject.position;
            newMatrix.transform.localRotation = Quaternion.identity;            
            charCtrl.ModelFootObject = newMatrix;
            charCtrl.IsInPvEScene = _isPvE;

            GameObject shadow = GameObject.Instantiate(mCharacterShadowPrefab) as GameObject;
            shadow.name = ClientDefine.CHARACTER_SHADOW_OBJECT_NAME;
            shadow.transform.parent = character.transform;
            shadow.transform.localRotation = Quaternion.Euler(ClientDefine.SHADOW_ROTATION);
            shadow.transform.localPosition = ClientDefine.SHADOW_POSITION;
            shadow.transform.localScale = ClientDefine.SHADOW_SCALE;

            // 玩家Selection prefab
            if (!_isEnemy && _proType != ProfessionType.eProfessionUnknown) {
                GameObject selectionObj = GameObject.Instantiate(mCharSelectionPrefabs[ClientDefine.GetSelectionPrefabName(_proType)]) as GameObject;
                selectionObj.name = ClientDefine.CHARACTER_SELECTION_OBJECT_NAME;
                selectionObj.transform.parent = character.transform;
                selectionObj.transform.localRotation = Quaternion.identity;
                selectionObj.transform.localScale = ClientDefine.SELECTION_SCALE;
                selectionObj.transform.localPosition = ClientDefine.SELECTION_POSITION;
            }

            // 角色目标Prefab
            if (_isPvE) {
                GameObject aimObj = GameObject.Instantiate(_isEnemy ? mEnemyAimPrefab : mFriendAimPrefab) as GameObject;
                aimObj.name = ClientDefine.CHARACTER_TARGET_OBJECT_NAME;
                aimObj.transform.parent = character.transform;
                aimObj.transform.localRotation = Quaternion.identity;
                aimObj.transform.localPosition = ClientDefine.TARGETMARK_POSITION;
                aimObj.transform.localScale = ClientDefine.TARGETMARK_SCALE;
                aimObj.GetComponent<MeshRenderer>().enabled = false;
            }

            character.tag = _isEnemy ? ClientDefine.TAG_ENEMY_CHARACTER : ClientDefine.TAG_ARMY_CHARACTER;

            charCtrl.AddShaderTypeToModel(PMShaderManager.EShaderType.Normal);
            return character;
        }

        /// <summary>
        /// With the default duration of 0, no timed Destroy is scheduled and the caller owns the
        /// object's lifetime, as with the looping buff effects.
        /// </summary>
        public GameObject CreateEffectObject(string _effectName, float _duration = 0) {
            GameObject effObj = GameObject.Instantiate(mDynamicRes[_effectName]) as GameObject;
            effObj.transform.localRotation = Quaternion.identity;
            effObj.transform.localScale = Vector3.one;
            effObj.transform.localPosition = Vector3.zero;
            if (Mathf.Abs(_duration) > float.Epsilon) {
                GameObject.Destroy(effObj, _duration);
            }

            return effObj;
        }

        /// <summary>
        /// The block effect's lifetime is fixed, and its attach type comes from BLOCK_EFFECT_NAME
        /// instead of from the prefab instantiated here.
        /// </summary>
        protected void OnCharacterBlock(PMCharacterController _charCtrl) {
            GameObject battleEffObj = GameObject.Instantiate(mCharBlockEffectPrefab) as GameObject;
            GameObject.Destroy(battleEffObj, ClientDefine.CHARACTER_BLOCKING_DURATION);
            PMCommonUtility.EffectAttachType effAttachType = PMCommonUtility.GetEffectAttachTypeFromAssetPath(ClientDefine.BLOCK_EFFECT_NAME);
            _charCtrl.AttachNonLoopEffectToCharacterModel(battleEffObj, effAttachType);
        }

        protected virtual void OnAppReturn() {
            Debug.WriteLine("BattleTask.OnAppReturn");
        }

        protected virtual void PauseGame() {
            Debug.WriteLine("BattleTask.PauseGame");
            // A scale of 0 stops scaled time; ResumeGame restores it from the speed setting, not
            // from any in-progress ramp.
            Time.timeScale = 0;
        }

        protected virtual void ResumeGame() {
            Debug.WriteLine("BattleTask.ResumeGame");
            UpdateBattleTimeScale();
        }

        #region BattleTaskPostProcess

        /// <summary>
        /// Returns null in this class, so a subclass must return an object with a
        /// PMCharacterController before actors can enter.
        /// </summary>
        protected virtual GameObject OnCreateCharacterObject(FightActor actor) { return null; }

        protected virtual void OnPostFightActorEnter(FightActor actor, PMCharacterController charCtrl) { }

        protected virtual void OnPostFightActorDead(FightActor fightActor) { }

        protected virtual void OnPostFightActorOnHit(FightActor srcActor, FightActor destActor, ActiveSkill skill, int damage, bool isCritical) { }

        protected virtual void OnPostFightActorOnDodge(FightActor srcActor, ProcessSource source) { }

        protected virtual void OnPostFightActorOnHitByBuf(FightBuf buf, int damage) { }

        protected virtual void OnPostFightActorOnHeal(FightActor srcActor, FightActor destActor, ActiveSkill skill, int heal) { }

        protected virtual void OnPostFightActorAttachBuf(FightActor fightActor, ActiveSkill skill, FightBuf buf) { }

        protected virtual void OnPostFightActorOnHealByBuf(FightActor destActor, FightBuf buf, int heal) { }

        protected virtual void OnPostFightActorAttachBufByBuf(FightActor fightActor, FightBuf buf) { }

        protected virtual void OnPostBufAddSkillBallOnKill(ProfessionType collor, bool isTake, FightActor fightActor) { }
        #endregion

        /// <summary>
        /// Shared by buff attach and passive activation. The start effect is timed, while the
        /// attaching effect is looping and registered under its asset path so a detach can find it.
        /// </summary>
        private void AttachBuffEffectToCharacterModel(FightActor actor, FightBuf buf) {
            PMCharacterController charCtrl = GetCharacterControllerWithActorId(buf.OwnerActor.ActorId);
            if (buf.BufInfo.AttachStartEffectRes != null) {
                GameObject effObj = CreateEffectObject(buf.BufInfo.AttachStartEffectRes, ClientDefine.CHARACTER_BUFF_EFFECT_DURATION);
                PMCommonUtility.EffectAttachType effectType = PMCommonUtility.GetEffectAttachTypeFromAssetPath(buf.BufInfo.AttachStartEffectRes);
                charCtrl.AttachNonLoopEffectToCharacterModel(effObj, effectType);
            }

            if (buf.BufInfo.AttachingEffectRes != null) {
                GameObject effObj = CreateEffectObject(buf.BufInfo.AttachingEffectRes);
                PMCommonUtility.EffectAttachType effectType = PMCommonUtility.GetEffectAttachTypeFromAssetPath(buf.BufInfo.AttachingEffectRes);
                charCtrl.AttachLoopEffectToCharacterModel(effObj, buf.BufInfo.AttachingEffectRes, effectType);
            }

            if (buf.BufInfo.SkinCollorRGB) {
                charCtrl.AddShaderTypeToModel(PMShaderManager.EShaderType.Buff);
            }
        }
    }
}
