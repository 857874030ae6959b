/*
 * Base for a single request-and-reply exchange with the server that shows a waiting layer, watches
 * for timeouts and connection failures, and recovers through relogin. OnStart registers the
 * connection events and starts loading the NetWorkingUI layer. Once that layer loads, the derived
 * StartNetWorking sends the request, and a derived ack handler sets isSuccess and calls Stop. A
 * failure or an expired timeout pauses the task and waits for a ReloginTask, and afterwards the
 * task resends only when autoResend is set.
 */
#region Usings

using System;
using Quaterex.ProjectM.Core;

#endregion

namespace Quaterex.ProjectM.Tasks
{
    class NetworkTransactionTask : Task
    {
        #region User Properties

		public bool isRelogin = false;

		/// <summary>
		/// Result code of a successful ack.
		/// </summary>
		protected const int OK = (int)Quaterex.ProjectM.Protocol.AckErrorCode.OK;

        #endregion
	
		#region Constructors


		/// <summary>
		/// timeout is in seconds of Timer.realTime, and zero or a negative value turns off the
		/// timeout check in OnTick. When blockTask is given, its UI input is blocked from OnStart
		/// until OnStop.
		/// </summary>
		public NetworkTransactionTask(string name, int priority = 0, float timeout = 10.0f, bool autoResend = false, UITaskBase blockTask = null)
			: base(name, priority)
		{
			_timeout = timeout;
			_toBlockUIInputTask = blockTask;
			_autoResend = autoResend;
		}

		#endregion

		#region Override

		protected override bool OnStart()
		{
            UnityEngine.Debug.Log(String.Format("{0}::OnStart", this.GetType().Name));
			_startTime = Timer.realTime;
			RegisterNetworkEvent();
			if (_toBlockUIInputTask != null)
				_toBlockUIInputTask.BlockUIInput();

			SceneManager SM = SceneManager.instance;
			// The request is sent only after this layer reports LoadOk, from OnLayerLoadFinished.
			_uiLayer = SM.FindOrCreateLayer("NetWorkingUI", ScreenLayerType.UI, ResourcePathHelper.GetResPath("NetWorkingUI"));
			_uiLayer.events += OnLayerLoadFinished;

			return true;
		}

		protected override bool OnResume()
		{
			// Resetting the start time and the timeout flag gives a resent request a full new
			// timeout window. isMsgShowed is not reset, so the one-second message step does not
			// run again.
			SceneManager.instance.PushStack(_uiLayer);
			_startTime = Timer.realTime;
			isTimeOuted = false;
			return true;
		}

		protected override void OnPause()
		{
			SceneManager.instance.RemoveFromStack(_uiLayer);
		}

		void OnLayerLoadFinished(string layerName, string eventName, string param)
		{
			// The state check keeps a layer that finishes loading after the task stopped from
			// being pushed or from starting a request.
			if (layerName == _uiLayer.name && eventName == ScreenLayerEvent.LoadOk && state != TaskState.Stopped)
			{
				_uiLayer.events -= OnLayerLoadFinished;
				SceneManager.instance.PushStack(_uiLayer);

				var comps = _uiLayer.GetComponentsInChildren<NetWorkingUIController>(true);
				if (comps.Length == 0) { throw new Exception("NetWorkingUIController can not find");}
				_uiCtrl = comps[0];
				_uiCtrl.EventOnReturnToLoginButtonClick += OnReturnToLoginButtonClick;
                _uiCtrl.HideAll();
				// A data-inconsistency notice that came before the layer loaded is shown now, and the
				// request is not sent.
				if (isReturnToLoginByDirtyData)
					_uiCtrl.ShowReturnToLogin();
				else
					StartNetWorking();
			}
		}

		protected override void OnStop()
		{
            // If Stop comes before LoadOk, _uiCtrl is still null here.
            if (_uiCtrl != null)
            {
                _uiCtrl.ClearContext();
                _uiCtrl = null;
            }
			UnregisterNetworkEvent();
			if (_toBlockUIInputTask != null)
			{
				_toBlockUIInputTask.UnblockUIInput();
			}

			SceneManager.instance.RemoveFromStack(_uiLayer);
		}

		protected virtual void StartNetWorking() { }

		/// <summary>
		/// The flag is set first, so that if the layer has not loaded yet, OnLayerLoadFinished
		/// shows the notice instead of sending. The events are dropped so that no reply or failure
		/// is handled afterwards.
		/// </summary>
		protected void ReturnToLoginByDirtyData()
		{
            isReturnToLoginByDirtyData = true;
			if (_uiCtrl != null)
				_uiCtrl.ShowReturnToLogin();
			UnregisterNetworkEvent();
		} 

		protected virtual void RegisterNetworkEvent()
		{
			GameClient.instance.playerContext.EventOnDisconnected += OnDisconnected;
            GameClient.instance.playerContext.EventOnConnectFail += OnConnectFail;
            GameClient.instance.playerContext.EventOnRecvDataFail += OnRecvDataFail;
            GameClient.instance.playerContext.EventOnSendDataFail += OnSendDataFail;

            GameClient.instance.playerContext.EventOnServerDataInconsistentNtf += OnServerDataInconsistentNtf;
		}
		protected virtual void UnregisterNetworkEvent()
		{
			GameClient.instance.playerContext.EventOnDisconnected -= OnDisconnected;
            GameClient.instance.playerContext.EventOnConnectFail -= OnConnectFail;
            GameClient.instance.playerContext.EventOnRecvDataFail -= OnRecvDataFail;
            GameClient.instance.playerContext.EventOnSendDataFail -= OnSendDataFail;
            GameClient.instance.playerContext.EventOnServerDataInconsistentNtf -= OnServerDataInconsistentNtf;
		}

		protected override bool OnTick()
		{
            // After a data-inconsistency notice, the waiting message and the timeout are skipped.
            if (isReturnToLoginByDirtyData) { return true; }

            // Example: with _startTime 100 and the default 10-second timeout, the waiting message
            // appears once realTime passes 101, and OnTimeOut runs once it passes 110.
            if (!isMsgShowed && Timer.realTime > _startTime + 1 && _uiCtrl != null)
            {
                isMsgShowed = true;
                _uiCtrl.ShowNetWorkingMsg();
            } 

            // isTimeOuted makes the timeout fire only once, until OnResume clears it.
            if (!isTimeOuted && _timeout > 0 && Timer.realTime > _startTime + _timeout)
			{
                isTimeOuted = true;
				OnTimeOut();
				return true;
			}

			return true;
		} 

		protected virtual void OnTimeOut()
		{
			LaunchRelogin();
		}

		protected void OnConnectFail()
		{
			LaunchRelogin();
		}

		protected void OnDisconnected()
		{
			LaunchRelogin();
		}

		 
		protected void OnSendDataFail()
		{
			LaunchRelogin();
		}

		protected void OnRecvDataFail()
		{
			LaunchRelogin();
		}

		void OnServerDataInconsistentNtf()
		{
			ReturnToLoginByDirtyData();
		}

		protected virtual void OnReloginDone(Task task)
		{
			ReloginTask relogin = task as ReloginTask;
			relogin.onStop -= OnReloginDone;

			// 失败
			RegisterNetworkEvent();
			if (!relogin.isLoginOK)
			{
                isSuccess = false;  
                ClearOnStopEvent();  
                Stop();
				return;
			} 

			// 成功
			if (_autoResend)
			{
				// Resume pushes the layer again and restarts the timeout window before the request
				// is sent again.
				Resume();
				StartNetWorking();
			}
			else
			{
				isSuccess = false;
				Stop();
			}

		}

		protected void LaunchRelogin()
		{
            isRelogin = true;
            // If a ReloginTask is already running, this task joins it instead of starting another.
            // Either way its events are dropped, so failures during relogin do not call
            // LaunchRelogin again.
            Pause();
            ReloginTask relogin = TaskManager.instance.FindTask("ReloginTask") as ReloginTask;
            if (null == relogin)
            {
                UnregisterNetworkEvent();

                relogin = new ReloginTask();
                relogin.onStop += OnReloginDone;
                relogin.Start();
            }
            else
            {
                UnregisterNetworkEvent();
                relogin.onStop += OnReloginDone;
            }
		}
		 
		void OnReturnToLoginButtonClick()
		{
            isSuccess = false;
            ClearOnStopEvent();  
            Stop();
			LoginTask.ReturnToLogin();
		}

		#endregion

		#region Tools
		private float _timeout;
		private float _startTime;
		public bool isSuccess { get; protected set; }
		private UITaskBase _toBlockUIInputTask = null;
		protected LavaScreenLayer _uiLayer = null;
		NetWorkingUIController _uiCtrl = null; 
		bool _autoResend = false;
        
        // 同时只能进行一个网络操作, 那个资源未加载, 转圈圈显示晚了, 会导致正常的网络加响应错误转圈 
        bool isMsgShowed = false; 

		bool isTimeOuted = false;
		bool isReturnToLoginByDirtyData = false;

		#endregion
	}
}
