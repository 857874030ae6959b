/*
 * Singleton that starts, resumes, pauses and tracks UI tasks by name. Each registered name maps to
 * a group. Starting a task from the login, out-of-battle or in-battle group first closes the
 * tracked tasks registered to other groups, sparing the shared groups, and then unloads unused
 * assets. Launching reuses a tracked task that LaunchTask accepts and otherwise creates one, and
 * tracked tasks leave the dictionary when they stop. Static helpers open detail screens for drops
 * and configured items.
 */
using System;
using System.Collections.Generic;

using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.Tasks
{
	public class UITaskManager 
	{
		/// <summary>
		/// CommonIncludeLogin tasks survive every group switch; Common tasks survive switches to
		/// out-of-battle or in-battle but are closed when a login-group task starts.
		/// </summary>
		public enum UITaskGroupID:int
		{
			CommonIncludeLogin	= 0,
			Common				= 1,
			GroupLogin			= 2,
			GroupOutOfBattle	= 3,
			GroupInBattle		= 4,
		}

		static UITaskManager _instance;
		
		/// <summary>
		/// Names absent here never trigger conflict closing and are never closed by it.
		/// </summary>
		Dictionary<string, UITaskGroupID>	_taskRelationDict 		= new Dictionary<string, UITaskGroupID>();
		/// <summary>
		/// OnUITaskStop and CloseAllConfilctTask remove entries by task.name, so an entry only goes
		/// away if that name equals its key.
		/// </summary>
		Dictionary<string, Task>				_UITaskDict				= new Dictionary<string, Task>();
		
		/// <summary>
		/// Keys are type names, matching the typeof(X).Name that callers pass as taskName; Add
		/// throws on a duplicate name.
		/// </summary>
		public UITaskManager()
		{
			_taskRelationDict.Add(typeof(LoginTask).Name			,UITaskGroupID.GroupLogin);
			_taskRelationDict.Add(typeof(LoadingUITask).Name		,UITaskGroupID.CommonIncludeLogin);	
			_taskRelationDict.Add(typeof(ReloginTask).Name			,UITaskGroupID.CommonIncludeLogin);
			_taskRelationDict.Add(typeof(TipsBoxTask).Name			,UITaskGroupID.CommonIncludeLogin);	
			_taskRelationDict.Add(typeof(TipsWindowUITask).Name		,UITaskGroupID.CommonIncludeLogin);	
			_taskRelationDict.Add(typeof(GetItemUITask).Name		,UITaskGroupID.Common);			
			_taskRelationDict.Add(typeof(UserGuideUITask).Name		,UITaskGroupID.Common);
			_taskRelationDict.Add(typeof(StoryBoardTask).Name		,UITaskGroupID.Common);	
			_taskRelationDict.Add(typeof(MainSceneUITask).Name		,UITaskGroupID.GroupOutOfBattle);
			_taskRelationDict.Add(typeof(AnnouncementUITask).Name	,UITaskGroupID.GroupOutOfBattle);	
			_taskRelationDict.Add(typeof(DailyTaskBonusBoxRewardUITask).Name,UITaskGroupID.GroupOutOfBattle);		
			_taskRelationDict.Add(typeof(SignInUITask).Name			,UITaskGroupID.GroupOutOfBattle);
			_taskRelationDict.Add(typeof(GameActivityUITask).Name	,UITaskGroupID.GroupOutOfBattle);	
			_taskRelationDict.Add(typeof(BattleTeamUITask).Name		,UITaskGroupID.GroupOutOfBattle);	
			_taskRelationDict.Add(typeof(CardListUITask).Name		,UITaskGroupID.GroupOutOfBattle);	
			_taskRelationDict.Add(typeof(CardInfoUITask).Name		,UITaskGroupID.GroupOutOfBattle);	
			_taskRelationDict.Add(typeof(LookForDropUITask).Name	,UITaskGroupID.GroupOutOfBattle);		
			_taskRelationDict.Add(typeof(EquipListUITask).Name		,UITaskGroupID.GroupOutOfBattle);	
			_taskRelationDict.Add(typeof(EquipKongfuDetailUITask).Name,UITaskGroupID.GroupOutOfBattle);	
			_taskRelationDict.Add(typeof(EquipEnhanceReformUITask).Name	,UITaskGroupID.GroupOutOfBattle);	
			_taskRelationDict.Add(typeof(KongfuListUITask).Name		,UITaskGroupID.GroupOutOfBattle);	
			_taskRelationDict.Add(typeof(KongfuReformEnhanceUITask).Name,UITaskGroupID.GroupOutOfBattle);
			_taskRelationDict.Add(typeof(ItemInfoUITask).Name		,UITaskGroupID.GroupOutOfBattle);	
			_taskRelationDict.Add(typeof(DecomposeUITask).Name		,UITaskGroupID.GroupOutOfBattle);	
			_taskRelationDict.Add(typeof(MailListUITask).Name		,UITaskGroupID.GroupOutOfBattle);	
			_taskRelationDict.Add(typeof(MailDetailInfoUITask).Name	,UITaskGroupID.GroupOutOfBattle);	
			_taskRelationDict.Add(typeof(SettingsUITask).Name		,UITaskGroupID.GroupOutOfBattle);	
			_taskRelationDict.Add(typeof(BookUITask).Name			,UITaskGroupID.GroupOutOfBattle);	
			_taskRelationDict.Add(typeof(ItemListUITask).Name		,UITaskGroupID.GroupOutOfBattle);	
			_taskRelationDict.Add(typeof(OpeningUITask).Name		,UITaskGroupID.GroupOutOfBattle);
			_taskRelationDict.Add(typeof(MallUITask).Name		    ,UITaskGroupID.GroupOutOfBattle);	
			_taskRelationDict.Add(typeof(LackMoneyMsgBoxUITask).Name,UITaskGroupID.GroupOutOfBattle);
			_taskRelationDict.Add(typeof(RechargeUITask).Name,UITaskGroupID.GroupOutOfBattle);
			_taskRelationDict.Add(typeof(MallItemGiftListUITask).Name,UITaskGroupID.GroupOutOfBattle);
			_taskRelationDict.Add(typeof(GiftPreviewUITask).Name,UITaskGroupID.GroupOutOfBattle);

			_taskRelationDict.Add(typeof(PveInstanceTask).Name		,UITaskGroupID.GroupOutOfBattle);	
			_taskRelationDict.Add(typeof(PveInstanceLevelsTask).Name,UITaskGroupID.GroupOutOfBattle);	
			_taskRelationDict.Add(typeof(SimpleFunctionalDlgUITask).Name,UITaskGroupID.GroupOutOfBattle);	
			_taskRelationDict.Add(typeof(PveInstanceLevelsBoxRewardUITask).Name,UITaskGroupID.GroupOutOfBattle);
			_taskRelationDict.Add(typeof(PveInstanceLeveSweepResultUITask).Name,UITaskGroupID.GroupOutOfBattle);
			_taskRelationDict.Add(typeof(PVEEventUITask).Name,UITaskGroupID.GroupOutOfBattle);
			_taskRelationDict.Add(typeof(ChuangWangBaoZangUITask).Name,UITaskGroupID.GroupOutOfBattle);
			_taskRelationDict.Add(typeof(JuXianZhuangWeiRenUITask).Name,UITaskGroupID.GroupOutOfBattle);
			
			_taskRelationDict.Add(typeof(PvpArenaUITask).Name		,UITaskGroupID.GroupOutOfBattle);	
			_taskRelationDict.Add(typeof(PvpArenaRelplayListUITask).Name,UITaskGroupID.GroupOutOfBattle);	
			_taskRelationDict.Add(typeof(PvpRankUITask).Name,UITaskGroupID.GroupOutOfBattle);	
			_taskRelationDict.Add(typeof(PvpRewardCheckUITask).Name,UITaskGroupID.GroupOutOfBattle);
			
			_taskRelationDict.Add(typeof(KongfuRobUITask).Name,UITaskGroupID.GroupOutOfBattle);	
			_taskRelationDict.Add(typeof(KongfuRobAvoidBattleMsgBoxTask).Name,UITaskGroupID.GroupOutOfBattle);
			_taskRelationDict.Add(typeof(KongfuRobDlgReplayListUITask).Name,UITaskGroupID.GroupOutOfBattle);
			_taskRelationDict.Add(typeof(KongfuRobOpponentSelectTask).Name,UITaskGroupID.GroupOutOfBattle);
			_taskRelationDict.Add(typeof(KongfuRobOpponentSelectBoxRewardUITask).Name,UITaskGroupID.GroupOutOfBattle);

			_taskRelationDict.Add(typeof(PveBattleTask).Name,UITaskGroupID.GroupInBattle);
			_taskRelationDict.Add(typeof(PvpBattleTask).Name,UITaskGroupID.GroupInBattle);
			_taskRelationDict.Add(typeof(PvpBattleKongfuRobTask).Name,UITaskGroupID.GroupInBattle);			
			_taskRelationDict.Add(typeof(PveBattleResultTask).Name,UITaskGroupID.GroupInBattle);
			_taskRelationDict.Add(typeof(PvpBattleResultTask).Name,UITaskGroupID.GroupOutOfBattle);
			_taskRelationDict.Add(typeof(PvpBattleReplayResultUITask).Name,UITaskGroupID.GroupOutOfBattle);
			
			_taskRelationDict.Add(typeof(KongfuRobBattleResultTask).Name,UITaskGroupID.GroupOutOfBattle);
			_taskRelationDict.Add(typeof(KongfuRobReplayResultUITask).Name,UITaskGroupID.GroupOutOfBattle);
			_taskRelationDict.Add(typeof(DemoPvpBattleTask).Name,UITaskGroupID.GroupInBattle);

			_taskRelationDict.Add(typeof(UserGuidePveBattleTask).Name,UITaskGroupID.GroupInBattle);
		}

		/// <summary>
		/// If the name is not tracked, or LaunchTask rejects the tracked task, a new instance is
		/// launched and stored, overwriting any old entry.
		/// </summary>
		public TaskType StartUITask<TaskType>(string taskName, Action<TaskType> setupForLaunch = null)where TaskType:Task, new()
		{
			//line 插入关闭界面
			CloseAllConfilctTask(taskName);
			//line END
			
			if(_UITaskDict.ContainsKey(taskName))
			{
				TaskType task = _UITaskDict[taskName] as TaskType;
				if(LaunchTask(task ,setupForLaunch))
				{
					return task;
				}
			}
			
			TaskType newTask = new TaskType();
			if(LaunchTask(newTask, setupForLaunch))
			{
				_UITaskDict[taskName] = newTask;
			}
			else
			{
				// A failed launch throws instead of returning null.
				throw new System.Exception("fail to start task "+typeof(TaskType)+" "+taskName);
			}

			return newTask;
		}

		/// <summary>
		/// StartUITask for a task class of this namespace given only by name.
		/// </summary>
		public Task StartUITask(string taskName, Action<Task> setupForLaunch)
		{
			CloseAllConfilctTask(taskName);

			Task task;
			if(_UITaskDict.TryGetValue(taskName, out task) && LaunchTask(task, setupForLaunch))
			{
				return task;
			}

			// Resolves taskName in this manager's assembly and namespace, e.g. "MallUITask"
			// becomes Quaterex.ProjectM.Tasks.MallUITask; GetType with true throws when no such
			// type exists, and CreateInstance needs a public parameterless constructor.
			task = (Task)Activator.CreateInstance(GetType().Assembly.GetType(GetType().Namespace + "." + taskName, true));
			if(!LaunchTask(task, setupForLaunch))
			{
				throw new System.Exception("fail to start task "+taskName);
			}
			_UITaskDict[taskName] = task;
			return task;
		}

		/// <summary>
		/// Only a Running tracked task is paused; unknown names and other states are ignored.
		/// </summary>
		public void PauseUITask(string taskName)
		{
			if(_UITaskDict.ContainsKey(taskName))
			{
				Task task = _UITaskDict[taskName];
				if(task.state == TaskState.Running)
				{
					task.Pause();
				}
			}
		}

		/// <summary>
		/// Returns null for names not tracked, including tasks removed after stopping.
		/// </summary>
		public Task GetUITask(string name)
		{	
			if(_UITaskDict.ContainsKey(name))
			{
				Task task = _UITaskDict[name];
				return task;
			}else{
				return null;
			}
		}

		public void InitLoadingUI()
		{
			ShowLoading(true);
		}

		/// <summary>
		/// Showing goes through StartUITask, so conflict closing runs too, but LoadingUITask's
		/// group is CommonIncludeLogin, so nothing is closed.
		/// </summary>
		public void ShowLoading(bool isShow)
		{
			if(isShow)
			{
				this.StartUITask<LoadingUITask>(typeof(LoadingUITask).Name);
			}else{
				this.PauseUITask(typeof(LoadingUITask).Name);
			}
		}
		
		/// <summary>
		/// Example: starting MainSceneUITask (GroupOutOfBattle) closes tracked GroupLogin and
		/// GroupInBattle tasks and leaves Common, CommonIncludeLogin and other GroupOutOfBattle
		/// tasks alone.
		/// </summary>
		private void CloseAllConfilctTask(string taskName)
		{	
			//判断是否是打开的task
			//关闭所有从属的UITask
			//关闭所有和改task有冲突的task
			UITaskGroupID taskGroupId;

			if(_taskRelationDict.TryGetValue(taskName,out taskGroupId))
			{
				if(taskGroupId != UITaskGroupID.Common && taskGroupId != UITaskGroupID.CommonIncludeLogin)
				{
					// Tasks are collected first so _UITaskDict is not changed while it is
					// enumerated.
					List<Task> stopTasks = new List<Task>(); 
					foreach(KeyValuePair<string, Task> pair in _UITaskDict)
					{	
						//共用仍然打开
						UITaskGroupID tempGroupId;
						if(_taskRelationDict.TryGetValue(pair.Key, out tempGroupId))
						{			
							switch(taskGroupId)
							{
							case UITaskGroupID.GroupLogin:
								
								if(tempGroupId != UITaskGroupID.CommonIncludeLogin 
									&& tempGroupId != taskGroupId)
								{
									stopTasks.Add (pair.Value);
								}			
								break;
							case UITaskGroupID.GroupOutOfBattle:
							case UITaskGroupID.GroupInBattle:							
								if(tempGroupId != UITaskGroupID.Common
									&& tempGroupId != UITaskGroupID.CommonIncludeLogin 
									&& tempGroupId != taskGroupId)
								{
									stopTasks.Add (pair.Value);
								}								
								break;
							default:
								break;
							}
						}
					}

					foreach(Task task in stopTasks)
					{
						// Running or Paused tasks are stopped, and the OnUITaskStop handler added
						// at launch removes them; tasks in any other state are simply dropped from
						// the dictionary.
						if(task.state == TaskState.Paused || task.state == TaskState.Running)
						{	
							Debug.Log("CloseAllConfilctTask task:"+task.name);
							task.Stop();
						}else{
							_UITaskDict.Remove(task.name);
						}
					}

					// Runs whenever the new task belongs to a non-shared group, even if nothing
					// was stopped.
					ResourceManager.instance.UnloadUnusedAsset();
				}
			}
		}

		/// <summary>
		/// Init tasks get setup, the stop handler and Start; Paused tasks get setup and Resume;
		/// Running tasks are accepted unchanged, without setup; any other state returns false, so
		/// the caller creates a new instance.
		/// </summary>
		private bool LaunchTask<TaskType>(TaskType task, Action<TaskType> setupForLaunch) where TaskType:Task
		{
			if(task.state == TaskState.Init)
			{
				Debug.Log("UITaskManager::LaunchTask start "+task.name);
				if(setupForLaunch != null)
				{
					setupForLaunch(task);
				}
				// Subscribed only on first start, so resuming never adds the handler twice.
				task.onStop += OnUITaskStop;
				task.Start();
				return true;
			}
			else if(task.state == TaskState.Paused)
			{
				Debug.Log("UITaskManager::LaunchTask Resume "+task.name);
				if(setupForLaunch != null)
				{
					setupForLaunch(task);
				}
				task.Resume();
				return true;
			}
			else if(task.state == TaskState.Running)
			{
				Debug.Log("UITaskManager::LaunchTask already Runing "+task.name);
				return true;
			}
			
			Debug.LogWarning("UITaskManager::LaunchTask fail "+task.name);
			return false;
		}

		void OnUITaskStop(Task task)
		{
			Debug.Log("UITaskManager::OnUITaskStop "+task.name);

			if(_UITaskDict.ContainsKey(task.name))
			{
				_UITaskDict.Remove(task.name);
			}
		}

		/// <summary>
		/// Chooses the detail screen by item type: cards and card fragments open CardInfoUITask,
		/// kongfu, equipment and their fragments share EquipKongfuDetailUITask, and plain items
		/// open ItemInfoUITask with the drop count; other types open nothing.
		/// </summary>
		public static void ShowProDropItem(ProDropItemInfo proDropitemInfo)
		{
			Debug.Log("PalyerContext::ShowProDropItem");
			switch((ItemType)proDropitemInfo.Type)
			{
			case ItemType.Card:
			case ItemType.CardFragment:
				// Config is read before launching; the setup lambda then runs inside LaunchTask,
				// before Start or Resume.
				ConfCardInfo cardInfo = LogicDataHelper.ConfigDataLoader.GetCardInfo(proDropitemInfo.Id);
				Instance.StartUITask<CardInfoUITask>(typeof(CardInfoUITask).Name, task=>{
					task.SetupOnStart(cardInfo, string.Empty);
				});
				break;
			case ItemType.Kongfu:
			case ItemType.KongfuFragment:
				ConfKongfu kongIngfo = LogicDataHelper.ConfigDataLoader.GetKongfuInfo(proDropitemInfo.Id);
				Instance.StartUITask<EquipKongfuDetailUITask>(typeof(EquipKongfuDetailUITask).Name, task=>{
					task.SetupForStart(kongIngfo, string.Empty);
				});
				break;
			case ItemType.Equip:
			case ItemType.EquipFragment:
				ConfEquip equipInfo = LogicDataHelper.ConfigDataLoader.GetEquipInfo(proDropitemInfo.Id);
				Instance.StartUITask<EquipKongfuDetailUITask>(typeof(EquipKongfuDetailUITask).Name, task=>{
					task.SetupForStart(equipInfo, string.Empty);
				});
				break;
			case ItemType.Item:
				ConfItem itemInfo = LogicDataHelper.ConfigDataLoader.GetItemInfo(proDropitemInfo.Id);
				Instance.StartUITask<ItemInfoUITask>(typeof(ItemInfoUITask).Name, task=>{
					task.SetupForStart(itemInfo, (int)proDropitemInfo.Num);
				});
				break;
			}
		}

		/// <summary>
		/// Opens ItemInfoUITask for the given item config and count, passing both to SetupForStart
		/// during launch.
		/// </summary>
		public static void ShowConfItem(ConfItem itemInfo,int num)
		{
			Instance.StartUITask<ItemInfoUITask>(typeof(ItemInfoUITask).Name, task=>{
				task.SetupForStart(itemInfo, num);
			});
		}





		/// <summary>
		/// Created lazily on first access, with no locking.
		/// </summary>
		public static UITaskManager Instance
		{
			get {
				if( _instance == null ) {
					_instance = new UITaskManager();
				}
				return _instance;
			}
		}
	}
}
