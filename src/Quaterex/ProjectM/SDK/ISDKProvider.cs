/*
 * Wraps a platform SDK behind one interface. Through it the game starts the SDK, logs in and
 * reports created roles. It also hands over recharge requests with its own order id, a recharge id
 * and the amounts.
 */
using Quaterex.ProjectM.SDK;
using UnityEngine;
using anysdk;

namespace Quaterex.ProjectM.SDK
{
	public interface ISDKProvider
	{
		string GetDeviceId();
		void StartInit();
		void StartSDKLogin();

		void CreateGameRole(string roledId,string roleName, string roleLevel, 
		                    int serverId, string serverName);

		void SwitchAccount();

		void StartSDKRecharge(int rechargeId, int gameCurrency, 
		                      int needPayRMB, string gameOrderId);

		//进入平台论坛
		void EnterGameForum();

		//显示隐藏悬浮窗
		void ShowSDKToolbar(bool show);
		//防沉迷查询
		void AntiAddictionQuery();

		//实名注册
		void RealNameRegister();
		//退出游戏
		void ExitGame();

	}

}
