/*
 * Runs a scripted tutorial PVE battle on top of PveBattleTask. SetupForStart builds a fixed list
 * of guide steps for the level, and StartBattle hands that list, with this task as listener, to a
 * UserGuidePveBattle, which calls back through IUserGuidePveBattleListener. Each step callback
 * freezes Unity time and sets _isInUserGuideMode so OnTick stops advancing the simulation. It then
 * asks the guide UI controller to show a dialog or a touch hint at screen positions converted from
 * scene objects. A step ends when the player's move, attack or skill command is accepted, or when
 * the dialog UI raises its end event; either path sets time scale to 1.5, clears the flag, hides
 * the hint and calls OnUserGuideEnd on the battle. A second UI layer is loaded alongside the base
 * layers, and loading counts as complete only once it has loaded too.
 */
using UnityEngine;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using System.Collections.Generic;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.BattleSimulater.FightActorNs;
using Quaterex.ProjectM.BattleSimulater.Process;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// Adds a guide UI layer and controller to the base PVE task, and receives guide callbacks from
    /// the battle it creates because StartBattle passes this instance as the listener.
    /// </summary>
    internal class UserGuidePveBattleTask : PveBattleTask, IUserGuidePveBattleListener
    {
        /// <summary>
        /// Screen layer holding the guide UI; created in StartLoadUILayer and destroyed in OnStop.
        /// </summary>
        protected QuaterexScreenLayer _guideUILayer;
        /// <summary>
        /// Found on _guideUILayer in OnLoadResComplete; null before that and again after OnStop, so
        /// the guide callbacks depend on loading having finished first.
        /// </summary>
        protected UserGuideBattleUIController _guideUICtrl;
        /// <summary>
        /// Guide steps for the current level, rebuilt on each SetupForStart and handed to the
        /// battle in StartBattle, so SetupForStart must run first.
        /// </summary>
        protected List<UserGuidePveBattleScriptItem> _guideBattleScript;

        /// <summary>
        /// True from a guide callback until the step ends; while set, OnTick returns before ticking
        /// the simulation, which pauses battle logic independently of the zero time scale.
        /// </summary>
        private bool _isInUserGuideMode = false;

        void IUserGuidePveBattleListener.OnUserGuidePveBattleStartXiaoman(UserGuidePveBattleScriptItem userGuide)
        {
            _isInUserGuideMode = true;
            // Time scale 0 freezes Unity-driven motion while the dialog shows;
            // OnUserGuideDialogEnd sets it to 1.5 again.
            Time.timeScale = 0f;

            Vector3 srcPos = Vector3.zero;
            // Only these four dialogs are anchored to a character; any other id keeps srcPos at
            // zero, the screen middle in GetScreenPosFromScenePos's centred coordinates, so dialog
            // 101 in level 1011 shows at (-60, 35).
            if (userGuide.xiaomanId == 205 || userGuide.xiaomanId == 207 || userGuide.xiaomanId == 209 || userGuide.xiaomanId == 210)
            {
                foreach (KeyValuePair<ushort, PMCharacterController> kvp in this.mActorIdToCharCtrlMap)
                {
                    // The first actor whose card matches wins; if none matches, srcPos stays at
                    // zero. Monster actors fail the null check on cardFightActor and are skipped.
                    if (kvp.Value.cardFightActor != null && kvp.Value.cardFightActor.CardInfo.CardId == userGuide.pveUserGuideCardId)
                    {
                        srcPos = this.GetScreenPosFromScenePos(kvp.Value.transform.position);
                        break;
                    }
                }                
            }
            // Fixed offset applied in every case, after the optional anchor, moving the dialog 60
            // left and 35 up in scaled UI units.
            srcPos.x -= 60f;
            srcPos.y += 35f;

            _guideUICtrl.ShowXiaomanGuide(userGuide.xiaomanId, srcPos);
        }

        void IUserGuidePveBattleListener.OnUserGuidePveBattleUserGuideStart(UserGuidePveBattleScriptItem userGuide)
        {
            _isInUserGuideMode = true;
            Time.timeScale = 0f;

            Vector3 srcPos = Vector3.zero;
            Vector3 destPos = Vector3.zero;
            
            // Step 104 selects the card's character as if the player had tapped it instead of
            // computing a drag hint, and leaves both positions at zero, so the hint is drawn at
            // (50, 0) after the offsets below.
            if (userGuide.pveUserGuideId == 104)
            {
                foreach (KeyValuePair<ushort, PMCharacterController> kvp in this.mActorIdToCharCtrlMap)
                {
                    if (kvp.Value.cardFightActor != null && kvp.Value.cardFightActor.CardInfo.CardId == userGuide.pveUserGuideCardId)
                    {
                        OnGameObjectSelected(kvp.Value.gameObject);

                        break;
                    }
                }

                // Blocks scene touches so only the skill UI can be used; OnUIInputCastActiveSkill
                // clears this flag once the cast command is accepted.
                mIsSceneTouchBlocked = true;
            }
            else
            {
                // 获取源位置
                foreach (KeyValuePair<ushort, PMCharacterController> kvp in this.mActorIdToCharCtrlMap)
                {
                    // Hint starts at the screen position of the character holding the step's card
                    // id; zero if that card is not on the field.
                    if (kvp.Value.cardFightActor != null && kvp.Value.cardFightActor.CardInfo.CardId == userGuide.pveUserGuideCardId)
                    {
                        srcPos = this.GetScreenPosFromScenePos(kvp.Value.transform.position);
                        break;
                    }
                }

                // 指定移动到地块
                if (userGuide.pveUserGuideId == 102 || userGuide.pveUserGuideId == 208)
                {
                    // Grid indices map to simulator coordinates with a step of 2000 from (-5000,
                    // -2000): grid X 3 with Y 0 gives (1000, -2000), and X 5 gives (5000, -2000).
                    Vector2D destGridSim = userGuide.pveUserGuideInput.DestGridIndex;
                    destGridSim.X = -5000 + destGridSim.X * 2000;
                    destGridSim.Y = -2000 + destGridSim.Y * 2000;                    
                    Vector3 tmpScenePos = PMCommonUtility.TransferSimulatorPointToScene(destGridSim);

                    destPos = this.GetScreenPosFromScenePos(tmpScenePos);
                }
                // 指定攻击怪物
                else if (userGuide.pveUserGuideId == 103 || userGuide.pveUserGuideId == 206)
                {
                    foreach (KeyValuePair<ushort, PMCharacterController> kvp in this.mActorIdToCharCtrlMap)
                    {
                        // Target is the first monster whose configured id matches the step; card
                        // actors are skipped because their monsterFightActor is null.
                        if (kvp.Value.monsterFightActor != null && kvp.Value.monsterFightActor.ConfMonsterInfo.MonsterId == userGuide.pveUserGuideDestMonsterId)
                        {
                            destPos = this.GetScreenPosFromScenePos(kvp.Value.transform.position);
                            break;
                        }
                    }
                }
            }

            // Both ends shift 50 right, including a position left at zero by a failed lookup.
            srcPos.x += 50f;
            destPos.x += 50f;

            _guideUICtrl.ShowTouchGuide(userGuide.pveUserGuideId, srcPos, destPos);
        }

        void IUserGuidePveBattleListener.OnUserGuidePveBattleResetSkillBall(List<ProfessionType> skillBallList)
        {
            // Converts each profession type to the skill ball value the UI uses, keeping the list
            // order; an empty list resets the UI with no entries.
            List<int> skillCapList = new List<int>();
            foreach (ProfessionType type in skillBallList)
            {
                int most_param = ClientDefine.GetSkillBallTypeWithProfessionType(type);
                skillCapList.Add(most_param);
            }
            mBattleUICtrl.ResetSkillPoints(skillCapList);            
        }

        /// <summary>
        /// Typed view of the base class's currBattle; reads null whenever currBattle holds a battle
        /// of another type, which OnTick checks for.
        /// </summary>
        protected UserGuidePveBattle userGuideBattle
        {
            get { return this.currBattle as UserGuidePveBattle; }
            set { this.currBattle = value; }
        }

        public override void SetupForStart(ClientPveInstanceInfo instance, ClientPveInstanceDifficultInfo diffcult, ClientPveLevelInfo level)
        {
            base.SetupForStart(instance, diffcult, level);
            // A fresh list on each setup, so a restarted task never keeps steps from a previous
            // level.
            this._guideBattleScript = new List<UserGuidePveBattleScriptItem>();
			
            // Level 1011 gets four steps: a dialog, a move hint, an attack hint and a skill hint
            // spread over three waves; every other level gets the six-step script in the else
            // branch. Steps are added in wave and time order.
            if (level.LevelId == 1011)
            {
                UserGuidePveBattleScriptItem scriptItem1 = new UserGuidePveBattleScriptItem();
                scriptItem1.type = UserGuidePveBattleScriptItem.Type.StartXiaoman;
                scriptItem1.waveIndex = 0;
                scriptItem1.timeInWave = 7000;
                scriptItem1.xiaomanId = 101;
                this._guideBattleScript.Add(scriptItem1);

                UserGuidePveBattleScriptItem scriptItem2 = new UserGuidePveBattleScriptItem();
                scriptItem2.type = UserGuidePveBattleScriptItem.Type.UserGuide;
                scriptItem2.waveIndex = 0;
                scriptItem2.timeInWave = 7500;
                scriptItem2.pveUserGuideId = 102;
                scriptItem2.pveUserGuideCardId = 407;
                PlayerInputCmd inputCmd1 = new PlayerInputCmd();
                inputCmd1.CmdType = PlayerInputCmdType.ActorMove2Grid;
                Vector2D destGridIndex1 = new Vector2D();
                // Only X is set here; the move callback converts this grid index to a screen point
                // for the hint's end.
                destGridIndex1.X = 3;
                inputCmd1.DestGridIndex = destGridIndex1;
                scriptItem2.pveUserGuideInput = inputCmd1;
                this._guideBattleScript.Add(scriptItem2);

                UserGuidePveBattleScriptItem scriptItem3 = new UserGuidePveBattleScriptItem();
                scriptItem3.type = UserGuidePveBattleScriptItem.Type.UserGuide;
                scriptItem3.waveIndex = 1;
                scriptItem3.timeInWave = 6500;
                scriptItem3.pveUserGuideId = 103;
                scriptItem3.pveUserGuideCardId = 408;
                // Target monster for the attack hint, matched against ConfMonsterInfo.MonsterId.
                scriptItem3.pveUserGuideDestMonsterId = 1109;
                PlayerInputCmd inputCmd2 = new PlayerInputCmd();
                inputCmd2.CmdType = PlayerInputCmdType.ActorAttack;
                scriptItem3.pveUserGuideInput = inputCmd2;
                this._guideBattleScript.Add(scriptItem3);

                UserGuidePveBattleScriptItem script4 = new UserGuidePveBattleScriptItem();
                script4.type = UserGuidePveBattleScriptItem.Type.CastSkillUserGuide;
                script4.waveIndex = 2;
                script4.timeInWave = 8000;
                // Id 104 takes the selection branch in OnUserGuidePveBattleUserGuideStart rather
                // than a drag hint.
                script4.pveUserGuideId = 104;
                script4.pveUserGuideCardId = 407;
                PlayerInputCmd inputCmd3 = new PlayerInputCmd();
                inputCmd3.CmdType = PlayerInputCmdType.ActorCastSkill;
                script4.pveUserGuideInput = inputCmd3;
                this._guideBattleScript.Add(script4);
            }
            else
            {
                UserGuidePveBattleScriptItem scriptItem1 = new UserGuidePveBattleScriptItem();
                scriptItem1.type = UserGuidePveBattleScriptItem.Type.StartXiaoman;
                scriptItem1.waveIndex = 0;
                scriptItem1.timeInWave = 6000;
                scriptItem1.xiaomanId = 205;
                // Dialog steps in this script carry a card id so OnUserGuidePveBattleStartXiaoman
                // can place the dialog beside that character.
                scriptItem1.pveUserGuideCardId = 408;
                this._guideBattleScript.Add(scriptItem1);

                UserGuidePveBattleScriptItem scriptItem4 = new UserGuidePveBattleScriptItem();
                scriptItem4.type = UserGuidePveBattleScriptItem.Type.UserGuide;
                scriptItem4.waveIndex = 0;
                scriptItem4.timeInWave = 6300;
                scriptItem4.pveUserGuideId = 206;
                scriptItem4.pveUserGuideCardId = 408;
                scriptItem4.pveUserGuideDestMonsterId = 1302;
                PlayerInputCmd inputCmd4 = new PlayerInputCmd();
                inputCmd4.CmdType = PlayerInputCmdType.ActorAttack;
                scriptItem4.pveUserGuideInput = inputCmd4;
                this._guideBattleScript.Add(scriptItem4);

                UserGuidePveBattleScriptItem scriptItem7 = new UserGuidePveBattleScriptItem();
                scriptItem7.type = UserGuidePveBattleScriptItem.Type.StartXiaoman;
                scriptItem7.waveIndex = 1;
                scriptItem7.timeInWave = 6000;
                scriptItem7.xiaomanId = 207;
                scriptItem7.pveUserGuideCardId = 317;
                this._guideBattleScript.Add(scriptItem7);

                UserGuidePveBattleScriptItem scriptItem8 = new UserGuidePveBattleScriptItem();
                scriptItem8.type = UserGuidePveBattleScriptItem.Type.UserGuide;
                scriptItem8.waveIndex = 1;
                scriptItem8.timeInWave = 6300;
                scriptItem8.pveUserGuideId = 208;
                scriptItem8.pveUserGuideCardId = 317;
                PlayerInputCmd inputCmd6 = new PlayerInputCmd();
                inputCmd6.CmdType = PlayerInputCmdType.ActorMove2Grid;                
                Vector2D destGridIndex2 = new Vector2D();
                destGridIndex2.X = 5;
                inputCmd6.DestGridIndex = destGridIndex2;
                scriptItem8.pveUserGuideInput = inputCmd6;
                this._guideBattleScript.Add(scriptItem8);

                UserGuidePveBattleScriptItem scriptItem10 = new UserGuidePveBattleScriptItem();
                scriptItem10.type = UserGuidePveBattleScriptItem.Type.StartXiaoman;
                scriptItem10.waveIndex = 2;
                scriptItem10.timeInWave = 6000;
                scriptItem10.xiaomanId = 209;
                scriptItem10.pveUserGuideCardId = 407;
                this._guideBattleScript.Add(scriptItem10);

                UserGuidePveBattleScriptItem scriptItem11 = new UserGuidePveBattleScriptItem();
                scriptItem11.type = UserGuidePveBattleScriptItem.Type.StartXiaoman;
                scriptItem11.waveIndex = 2;
                scriptItem11.timeInWave = 6500;
                scriptItem11.xiaomanId = 210;
                // Dialog 210 is the final step of this script; its end releases the
                // character-shift block set in OnLoadResComplete.
                scriptItem11.pveUserGuideCardId = 103;
                this._guideBattleScript.Add(scriptItem11);                
            }
        }

        protected override void OnStop()
        {
            // The controller is cleared and dropped before its layer is destroyed, and base
            // cleanup runs last.
            if (_guideUICtrl != null)
            {
                _guideUICtrl.ClearContext();
                _guideUICtrl = null;
            }
            SceneManager.instance.DestroyLayer(_guideUILayer);

            base.OnStop();
        }
        
        protected override void StartLoadUILayer()
        {
            base.StartLoadUILayer();
            // Requested after the base layers; CheckLoadResComplete waits for this layer as well.
            _guideUILayer = SceneManager.instance.FindOrCreateLayer("UserGuideBattle_UI", ScreenLayerType.UI, new string[] { ResourcePathHelper.GetResPath("UserGuideBattle_UI") });
            _guideUILayer.events += OnGuideUILoadFinished;
        }

        private void OnGuideUILoadFinished(string layerName, string eventName, string param)
        {
            // Unsubscribes after this layer's LoadOk so later events are ignored; if the task has
            // already stopped, the handler stays attached.
            if (layerName == this._guideUILayer.name && eventName == ScreenLayerEvent.LoadOk)
            {
                if (this.state != TaskState.Stopped)
                {
                    this._guideUILayer.events -= this.OnGuideUILoadFinished;
                }
            }
            // Completion is tested on every event, since this layer may finish before or after the
            // field and UI layers.
            if (this.CheckLoadResComplete())
            {
                this.OnLoadResComplete();
            }
        }

        protected override bool CheckLoadResComplete()
        {
            // Adds the guide layer to the base conditions; all four must hold.
            bool bRet = fieldLayer.isLoaded && uiLayer.isLoaded && _guideUILayer.isLoaded && mIsDynamicResLoaded;
            return bRet;
        }
       
        protected override void OnLoadResComplete()
        {
            base.OnLoadResComplete();

            SceneManager.instance.PushStack(_guideUILayer);            
            // Takes the first controller under the layer, inactive objects included because of the
            // true argument.
            _guideUICtrl = ((MonoBehaviour)_guideUILayer.GetComponentsInChildren(typeof(UserGuideBattleUIController), true)[0]) as UserGuideBattleUIController;
            if (_guideUICtrl == null)
            {
                Debug.LogError("Cannot find UserGuideBattleUIController instance.");
            }
            // Dialog end events from the UI drive OnUserGuideDialogEnd.
            _guideUICtrl.EventOnGuideEnd += this.OnUserGuideDialogEnd;
            // Character shifting stays blocked until dialog 210 ends.
            mBattleUICtrl.ShiftCharacterBlock = true;
        }

        protected override bool StartBattle()
        {
            PveBattleSimCtx simCtx = new PveBattleSimCtx();
            _currPveBattleSimCtx = simCtx;

            try
            {
                ulong battleId = 1;
                int logicTickTime = ConstDefine.BattleTickFrameTime;
                System.DateTime time = System.DateTime.Now;                
                // Seed is the clock's ticks truncated to int; Math.Abs throws OverflowException if
                // that value is int.MinValue, which the catch turns into a false result.
                int randSeed = System.Math.Abs((int)time.Ticks);
                // Passing this as listener routes guide steps back to the
                // IUserGuidePveBattleListener methods above; the script list from SetupForStart is
                // handed over here.
                this.userGuideBattle = new UserGuidePveBattle(
                    battleId, 
                    logicTickTime, 
                    randSeed,
                    _pveLevel, 
                    simCtx, 
                    this, 
                    this._confLevel.LevelId, 
                    GameClient.instance.playerContext.GetPlayerBattleTeamInfo(), 
                    false, 
                    0,
                    this._guideBattleScript);
                // Disables the time-scale ramp in OnTick; the speed is chosen before
                // UpdateBattleTimeScale is called so that call sees SpeedTwo.
                mAdjustTimeScale = false;
                mCurrentBattleSpeed = BATTLE_SPEED.SpeedTwo;
                UpdateBattleTimeScale();
                mAutoFight = 0;
                this.mBattleUICtrl.OnBattleStart();
                this.mBattleUICtrl.ShowFunctionButtons(false);
                this.mBattleUICtrl.MainCamera = mBattleSceneCtrl.MainCamera;
                mBattlePauseUI.HidePauseUI();
                GameClient.instance.playerContext.OnPveInstanceLevelStart(this._instanceInfo.InstanceId, this._difficult.diffcultType, this._level);

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.SystemLogException(new object[] { string.Format("UserGuidePveBattle() fail {0}", ex.Message), ex.StackTrace });
                return false;
            }
        }

        protected override bool OnTick()
        {
            if (userGuideBattle != null)
            {
                // Both a skill cut-scene and an open guide step freeze the simulation;
                // remainedTickTime is not advanced, so paused time is not replayed afterwards.
                if (mIsInSkillCutScene || this._isInUserGuideMode)
                    return true;

                if (this.mAdjustTimeScale)
                {
                    this.mAdjustTimeScaleTimer += UnityEngine.Time.deltaTime;
                    // Linear ramp from mTimeScaleStart to 1 over mAdjustTimeScaleDuration seconds:
                    // start 0.2, duration 1 and 0.5 elapsed give 0.6.
                    UnityEngine.Time.timeScale = mTimeScaleStart + (1f - mTimeScaleStart) * this.mAdjustTimeScaleTimer / this.mAdjustTimeScaleDuration;
                    if (UnityEngine.Time.timeScale >= 1f || mAdjustTimeScaleTimer >= mAdjustTimeScaleDuration)
                    {
                        UnityEngine.Time.timeScale = 1f;
                        mAdjustTimeScale = false;
                    }
                }

                // Frame time is accumulated in milliseconds and spent in fixed BattleTickFrameTime
                // steps.
                this.remainedTickTime += (int)(Timer.deltaTime * 1000f);

                int tickCount = 0;
                while (this.remainedTickTime >= ConstDefine.BattleTickFrameTime)
                {
                    // Checked again for each tick so a guide step starting during a tick stops the
                    // rest; leftover time stays in remainedTickTime and OnPostTick is skipped this
                    // frame.
                    if (mIsInSkillCutScene || this._isInUserGuideMode)
                        return true;

                    // At most ten ticks run per frame; with a 50 ms tick and 600 ms pending, ten
                    // run and 100 ms carries over to the next frame.
                    if (++tickCount > 10)
                    {
                        break;
                    }
                    userGuideBattle.TickFrame();
                    this.remainedTickTime -= ConstDefine.BattleTickFrameTime;

                    // 根据模拟数据更新逻辑数据
                    foreach (KeyValuePair<ushort, PMCharacterController> kvp in this.mActorIdToCharCtrlMap)
                    {
                        // Copies position, HP and visibility from each simulated actor to its view
                        // after every tick, so views match the last tick run.
                        FightActor fa = kvp.Value.fightActor;
                        if (fa != null)
                        {
                            PMCharacterController charCtrl = kvp.Value;
                            charCtrl.SimPosition = fa.CurrLocation;
                            charCtrl.CurrentHP = fa.CurrHP;
                            charCtrl.IsVisible = fa.IsVisible();
                        }
                    }
                }


                // 更新子弹位置
                if (this.mSceneObjectToFlyObjectMap != null)
                {
                    foreach (KeyValuePair<GameObject, ProcessFlyObject.FlyObject> kvp in this.mSceneObjectToFlyObjectMap)
                    {
                        ProcessFlyObject.FlyObject fo = kvp.Value;
                        if (fo != null)
                        {                           
                            Vector2D currLocation = fo.CurrLocation;
                            // Bullets are drawn at a fixed offset from their simulated point, with
                            // the X offset multiplied by Direction so it flips with the flight
                            // direction.
                            Vector2D newPos = new Vector2D
                            {
                                X = currLocation.X + ClientDefine.FLYOBJECT_OFFSET_X * fo.Direction,
                                Y = currLocation.Y + ClientDefine.FLYOBJECT_OFFSET_Y,
                            };
                            this.mBattleSceneCtrl.UpdateSceneObjectPosition(kvp.Key, newPos);
                        }
                    }
                }
                
                // 处理其他tick逻辑
                this.OnPostTick();
            }

            return true;
        }
        
        protected override void ArmyCharacterMoveToPosition(Vector3 _fingerPos)
        {
            // 玩家指定的移动目标
            Vector3 currTouchPos = this.mBattleSceneCtrl.transform.InverseTransformPoint(_fingerPos);

            PlayerInputCmd inputCmd = new PlayerInputCmd(); 
            inputCmd.SrcActor = this.mSelectedArmyCharacter.fightActor.ActorId;
            inputCmd.CmdType = PlayerInputCmdType.ActorMove2Grid;
            inputCmd.DestGridIndex = PMCommonUtility.CheckTouchNearestGrid(currTouchPos);
            
			// The battle decides whether the command is accepted; a rejected command leaves the
			// guide step open.
			bool result = this.userGuideBattle.PushPlayerInputCmd(inputCmd);

            // Only an accepted command during a guide step ends it: time resumes at 1.5, the hint
            // hides and the battle is told the step is done.
            if (this._isInUserGuideMode && result)
            {
                Time.timeScale = 1.5f;
                this._isInUserGuideMode = false;
                _guideUICtrl.HideTouchGuide();
                this.userGuideBattle.OnUserGuideEnd();
            }

            // Runs whether or not the command was accepted.
            DeselectPreviousCharacter();
        }

        protected override void OnAttackEnemyCharacterFightMove2Start(Vector3 _fingerPosition, PMCharacterController _selChar)
        {
            // 选择了战斗位置上的角色
            PlayerInputCmd inputCmd = new PlayerInputCmd();
            inputCmd.CmdType = PlayerInputCmdType.ActorAttack;
            inputCmd.SrcActor = this.mSelectedArmyCharacter.fightActor.ActorId;
            // Param carries the target's actor id.
            inputCmd.Param = _selChar.fightActor.ActorId;

            bool result = this.userGuideBattle.PushPlayerInputCmd(inputCmd);

            if (this._isInUserGuideMode && result)
            {
                Time.timeScale = 1.5f;
                this._isInUserGuideMode = false;
                _guideUICtrl.HideTouchGuide();
                this.userGuideBattle.OnUserGuideEnd();
            }
        }

        protected override void OnUIInputCastActiveSkill(ushort _selActorId)
        {
            // A missing actor is logged and an unavailable skill is silently ignored, so neither
            // ends a guide step.
            FightActor actor = this.currBattle.GetFightActorByActorId(_selActorId);
            if (actor == null)
            {
                Debug.LogWarning("OnCastActiveSkill skill actor not exist");
                return;
            }
            if (!actor.IsActiveSkillAvailable(false))
            {
                return;
            }
            PlayerInputCmd inputCmd = new PlayerInputCmd();
            inputCmd.SrcActor = actor.ActorId;
            inputCmd.CmdType = PlayerInputCmdType.ActorCastSkill;
            bool result = this.userGuideBattle.PushPlayerInputCmd(inputCmd);
            if (this._isInUserGuideMode && result)
            {
                Time.timeScale = 1.5f;
                this._isInUserGuideMode = false;
                this._guideUICtrl.HideTouchGuide();
                this.userGuideBattle.OnUserGuideEnd();
                // Undoes the touch block set for step 104.
                mIsSceneTouchBlocked = false;
            }
        }

        private Vector3 GetScreenPosFromScenePos(Vector3 _scenePos)
        {
            // Converts world to pixel coordinates, then recentres on the screen middle and scales
            // to UI units: on a 1920-wide screen, pixel x 1200 becomes (1200 - 960) *
            // ScreenScaleFactor.
            Vector3 screenPos = this.mBattleSceneCtrl.MainCamera.WorldToScreenPoint(_scenePos);

            return new Vector3((screenPos.x - Screen.width / 2f) * this.mBattleUICtrl.ScreenScaleFactor, (screenPos.y - Screen.height / 2f) * this.mBattleUICtrl.ScreenScaleFactor, 0f);                    
        }

        // 小满对话结束之后回调
        public void OnUserGuideDialogEnd()
        {
            // Ignored unless the current guide is a dialog, so this handler does not resume the
            // battle for touch hints.
            if (this._guideUICtrl.currentGuideType == UserGuideBattleUIController.GuideType.Xiaoman)
            {
                Time.timeScale = 1.5f;
                this._isInUserGuideMode = false;
                _guideUICtrl.HideXiaomanGuide();
                this.userGuideBattle.OnUserGuideEnd();
                if (_guideUICtrl.xiaomanId == 210)
                {
                    mBattleUICtrl.ShiftCharacterBlock = false;
                }
            }
        }
    }
}
