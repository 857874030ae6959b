/*
 * Shows a single mail's details from the ProMailDetailInfo given to SetupForStart, which must be
 * called before the task starts. Sprite collection turns each attachment into an icon path. Load
 * completion finds the controller, pushes the layer if it is not yet on the stack, and passes the
 * mail and loaded sprites to it. The button handler covers four actions: Close stops the task;
 * Return fetches the brief list and reopens the mail list; GetAward claims the attachments of an
 * unread mail and shows them; GoTo opens the mall for function 3. Every network step blocks UI
 * input until its task stops.
 */
using System;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Protocol;

using Debug = UnityEngine.Debug;
using Quaterex.ProjectM;
using Quaterex.ProjectM.LogicData;
using System.Collections.Generic;


namespace Quaterex.ProjectM.Tasks
{
    class MailDetailInfoUITask : UITaskBase
    {
        public MailDetailInfoUITask() : base(typeof(MailDetailInfoUITask).Name)
        { }

        public void SetupForStart(ProMailDetailInfo _detailInfo)
        {
            _mailDetailInfo = _detailInfo;
        }

        protected override bool OnStart()
        {
            Debug.Log("MailDetailInfoUITask::OnStart");

            return base.OnStart();
        }

        protected override void OnStop()
        {
            Debug.Log("MailDetailInfoUITask::OnStop");

            base.OnStop();
        }

        protected override bool OnResume()
        {
            Debug.Log("MailDetailInfoUITask::OnResume");

            return base.OnResume();
        }

        protected override void OnPause()
        {
            Debug.Log("MailDetailInfoUITask::OnPause");

            base.OnPause();
        }

        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            // A null or empty attachment list collects no sprites.
            if(_mailDetailInfo.Attachment != null && _mailDetailInfo.Attachment.Count > 0)
            {
                foreach (var _it in _mailDetailInfo.Attachment)
                {
                    // GetDetailFromDropItemInfo fills all three values, but only the icon path is
                    // used here. Attachments it rejects are skipped.
                    string _iconPath = null;

                    string _txtLabel = null;
                    bool _isNeedCheckBag = false;

                    if (PlayerContext.GetDetailFromDropItemInfo(_it, out _iconPath, out _txtLabel, ref _isNeedCheckBag))
                    {
                        SpriteInfo _sinfo = new SpriteInfo(_iconPath);
                        // Uses indexer assignment rather than Add, so two attachments with the
                        // same icon overwrite each other instead of throwing.
                        spriteDict[_iconPath] = _sinfo;
                    }
                }
            }

            return;
        }

        protected override void OnLoadResComplete()
        {
            Debug.Log("MailDetailInfoUITask::OnLoadResComplete");

            // The controller is found and its button event subscribed only on the first load.
            if (_mailDetailUiCtrl == null)
            {
                MailDetailInfoUIController[] _listUi = _uiLayer.GetComponentsInChildren<MailDetailInfoUIController>(true);
                if (_listUi.Length == 0)
                    throw new System.Exception("MailDetailInfoUIController can not find");
                else
                    _mailDetailUiCtrl = _listUi[0];

                _mailDetailUiCtrl.EventOnButtonClick += OnMailDetailUIButtonClick;
            }

            // A depth of -1 means the layer is not on the stack. The check stops a reload from
            // pushing it a second time.
            if (SceneManager.instance.GetDepthInStack(_uiLayer) == -1)
                SceneManager.instance.PushStack(_uiLayer);

            UpdateDynamicDataToView();

            UnblockUIInput();
        }

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager _sm = SceneManager.instance;
            _uiLayer = _sm.FindOrCreateLayer("MailDetailInfoUI", ScreenLayerType.UI,
                ResourcePathHelper.GetResPath("MailDetailInfoUI"));

            _uiLayer.events += OnLayerLoadFinished;
        }

        protected override void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            Debug.Log("MailDetailInfoUITask::OnLayerLoadFinished");

            base.OnLayerLoadFinished(layerName, eventName, param);
        }

        protected override bool IsNeedReloadDynamicRes()
        {
            return true;
        }

        /// <summary>
        /// Returns false because the view reads _mailDetailInfo directly, so there is no cache to
        /// rebuild.
        /// </summary>
        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return false;
        }

        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            _mailDetailUiCtrl.ShowMailDetailUI(_mailDetailInfo, _spriteDict);
        }

        /// <summary>
        /// The sprite dictionary is emptied after the base cleanup, so the next load collects its
        /// icons afresh.
        /// </summary>
        protected override void ClearDynamicRes()
        {
            base.ClearDynamicRes();

            _spriteDict.Clear();
        }

        protected MailDetailInfoUIController _mailDetailUiCtrl
        {
            get { return _uiCtrl as MailDetailInfoUIController; }
            set { _uiCtrl = value; }
        }

        protected void OnMailDetailUIButtonClick(MailDetailInfoUIController.MailDetailUIButtonType _btnType)
        {
            // Ignores clicks while input is blocked or while the task is in any state other than
            // Running.
            if (_blockUIInput || state != TaskState.Running)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");

            switch (_btnType)
            {
                case MailDetailInfoUIController.MailDetailUIButtonType.Close:
                    {
                        Stop();
                    }
                    break;
                case MailDetailInfoUIController.MailDetailUIButtonType.Return:
                    {
                        // Input stays blocked while the list is refetched. The onStop handler
                        // unblocks it first and then branches on the result.
                        BlockUIInput();
                        MailBriefInfoListReqNetTask _task = new MailBriefInfoListReqNetTask();
                        _task.onStop += (task) =>
                        {
                            UnblockUIInput();

                            MailBriefInfoListReqNetTask _returnTask = task as MailBriefInfoListReqNetTask;
                            if (_returnTask.isSuccess)
                            {
                                // The mail list is opened only after a successful fetch, and this
                                // task is stopped before the list task starts.
                                Stop();
                                UITaskManager.Instance.StartUITask<MailListUITask>(typeof(MailListUITask).Name);
                            }
                            else
                            {
                                // On failure, a relogin failure gets its own message from the
                                // string table; every other failure gets the generic one.
                                if(_returnTask.isRelogin)
                                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value);
                                else 
                                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value);
                            }
                        };

                        _task.Start();
                    }
                    break;
                case MailDetailInfoUIController.MailDetailUIButtonType.GetAward:
                    {
                        // Only unread mail can be claimed. For mail that is already read, this
                        // button only plays the click sound.
                        if(!_mailDetailInfo.IsRead)
                        {
                            BlockUIInput();
                            MailAttachmentReqNetTask _task = new MailAttachmentReqNetTask();
                            _task.onStop += (task) =>
                            {
                                UnblockUIInput();

                                MailAttachmentReqNetTask _returnTask = task as MailAttachmentReqNetTask;
                                if (_returnTask.isSuccess)
                                {
                                    //关闭界面
                                    Stop();
                                    //弹出获取道具界面
                                    UITaskManager.Instance.StartUITask<GetItemUITask>(typeof(GetItemUITask).Name, (getitemTask) =>
                                    {
                                        // Passes the ack's attachment list to the item popup.
                                        getitemTask.SetupForStart(_returnTask.Msg.Attachment);
                                    });
                                    //设置邮件已读
                                    if (!_mailDetailInfo.IsRead)
                                    {
                                        // After a successful claim, the mail is marked read in the
                                        // player context by its instance id.
                                        GameClient.instance.playerContext.UpdateMailReadState(_mailDetailInfo.InstanceId);
                                    }
                                }
                                else
                                {
                                    if (_returnTask.isRelogin)
                                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value);
                                    else
                                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value);
                                }//if

                            };

                            // The id is set before Start because StartNetWorking sends it.
                            _task.MailInstanceId = _mailDetailInfo.InstanceId;
                            _task.Start();
                        }
                    }
                    break;
                case MailDetailInfoUIController.MailDetailUIButtonType.GoTo:
                    {
                        //目前跳转到抽卡界面,因为只有一个地方需要跳转.
                        switch(_mailDetailInfo.GotoFunction)
                        {
                            // GotoFunction 0 logs an error, 1 and 2 do nothing, and 3 opens the
                            // mall. Any other value matches no case and is ignored.
                            case 0:
                                Debug.LogError("Invalid GoToFunction");
                                break;
                            case 1:
                                break;
                            case 3:
                                // Mall info is fetched only when the player context has none yet.
                                // Otherwise the mall opens straight away.
                                if(GameClient.instance.playerContext.MallInfo == null)
                                {
                                    BlockUIInput();
                                    MallInfoReqNetTask _task = new MallInfoReqNetTask();
                                    _task.onStop += (task) =>
                                    {
                                        UnblockUIInput();

                                        MallInfoReqNetTask _returnTask = task as MallInfoReqNetTask;
                                        if (_returnTask.isSuccess)
                                        {
                                            Stop();
                                            UITaskManager.Instance.StartUITask<MallUITask>(typeof(MallUITask).Name, (uiTask) => 
                                            {
                                                MallUITask _mallTask = uiTask as MallUITask;
                                                // The mall task is opened on its "GambleCharacter"
                                                // page.
                                                _mallTask.SetupForStart("GambleCharacter");
                                            });
                                        }
                                        else
                                        {
                                            if (_returnTask.isRelogin)
                                                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value);
                                            else
                                                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value);
                                        }
                                    };

                                    _task.Start();
                                }
                                else
                                {
                                    Stop();
                                    UITaskManager.Instance.StartUITask<MallUITask>(typeof(MallUITask).Name, (uiTask) =>
                                    {
                                        MallUITask _mallTask = uiTask as MallUITask;
                                        _mallTask.SetupForStart("GambleCharacter");
                                    });
                                }
                                break;
                            case 2:
                                break;
                        }//switch
                    }
                    break;
            }//switch

            return;
        }

        /// <summary>
        /// Set only by SetupForStart. It must be non-null before resources load, because both
        /// sprite collection and the view read it.
        /// </summary>
        protected ProMailDetailInfo _mailDetailInfo
        {
            get;
            set;
        }
    }
}
