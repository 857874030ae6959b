/*
 * Turns a short resource name into a load path, using a dictionary built once from three fixed
 * name lists on the first GetResPath call and reused by every later call. UI and scene names
 * become prefab asset paths under two roots. Icon names become an atlas-prefixed sprite path in
 * the "atlas/sprite" form that the SpriteInfo constructor takes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quaterex.ProjectM.Core
{
	/// <summary>
	/// The table of resource names to resource paths: UI prefabs under Prefabs/UI, scene prefabs
	/// under Prefabs/Scene, and icons as sprite full paths "atlas path/sprite name".
	/// </summary>
	public static class ResourcePathHelper
	{
		/// <summary>
		/// Already ends in a slash, so a name is appended directly with no separator.
		/// </summary>
		const string UIPrefabRoot = "Assets/ArtistAssets/Prefabs/UI/";
		const string ScenePrefabRoot = "Assets/ArtistAssets/Prefabs/Scene/";
		/// <summary>
		/// No trailing slash here, because the icon loop adds one: GoldMoneyIcon becomes
		/// CommonIcon/GoldMoneyIcon.
		/// </summary>
		const string IconAtlas = "CommonIcon";

		static readonly string[] UIPrefabs =
		{
			"AnnouncementUI", "AvoidBattleMsgBoxPrefab", "BattleScene_UI", "BattleTeamFormationUI",
			"BattleTeamUI", "BookUIPrefab", "CardInfoDetailPrefab", "CardInfoEnhanceEffecPrefab",
			"CardListUI", "CardSortUI", "ChuangWangBaoZangUIPrefab", "DailyTaskUI", "DecomposeUI",
			"DemoPvpBattleUI", "EquipEnhanceReformUI", "EquipKongfuDetailUI", "EquipListUI",
			"EvolutionSuccessUIPrefab", "ExpressLevelUpUI", "GameActivityUI", "GetItemUI",
			"GiftPreviewUI", "HistoryBestRecordPrefab", "ItemInfoUI", "ItemListUI",
			"JuXianZhuangDifficultSelectUIPrefab", "JuXianZhuangLevelActionUIPrefab",
			"JuXianZhuangWeiRenUIPrefab", "KongfuListUI", "KongfuOpponentSelectBoxRewardUIPrefab",
			"KongfuOpponentSelectPrefab", "KongfuReformEnhanceUIPrefab",
			"KongfuRobBattleResultUIPrefab", "KongfuRobDlgReplayListUIPrefab",
			"KongfuRobHelpInfoUIPrefab", "KongfuRobUIPrefab", "LackMoneyMsgBoxUIPrefab",
			"LoadingUI", "LoginUI", "LookForDropUIPrefab", "MailDetailInfoUI", "MailListUI",
			"MainSceneUI", "MainSceneUIBG", "MallItemGiftUI", "MallRechargeUI", "MallUI",
			"NetWorkingUI", "OpeningUI", "OverflySuccessUIPrefab", "PVEEventUIPrefab",
			"PVPBattleResultUI", "PlayerInfoUI", "PlayerNameChange", "PveBattleResultExpPBUI",
			"PveBattleResultUI", "PveInstanceLeveSweepResultUI",
			"PveInstanceLevelsBoxRewardPrefab", "PveInstanceLevelsUI", "PveInstanceNextUnlockTips",
			"PveInstanceUI", "PvpArenaRelplayListUI", "PvpArenaUI", "PvpBattleReplayResultUI",
			"PvpBattleScene_UI", "PvpRankUIPrefab", "PvpRewardCheckUIPrefab",
			"SelectItemNumPrefab", "SettingsUI", "ShopListUI", "SignInItemUI",
			"SimpleFunctionalDlgUIPrefab", "StoryBoardUI", "TipsWindowUIPrefab",
			"TreasureHuntUIPrefab", "UserGuideBattle_UI", "UserGuideUIPrefab"
		};

		static readonly string[] ScenePrefabs =
		{
			"BattleScene_Field", "CardInfoCharacterShow", "MainSceneCharacterShow",
			"PveBattleResultModelScenne"
		};

		static readonly string[] Icons =
		{
			"ArenaCredit", "CardSoulIcon", "GameMoneyIcon", "GoldMoneyIcon", "LegacyPoint"
		};

		/// <summary>
		/// Null until the first GetResPath call fills it; nothing clears it afterwards.
		/// </summary>
		static Dictionary<string, string> _paths;

		/// <summary>
		/// The path of a named resource; an unknown name is logged and gives null.
		/// </summary>
		public static string GetResPath(string name)
		{
			// The lists are read only on this first call, so any later call goes straight to the
			// lookup.
			if (_paths == null)
			{
				_paths = new Dictionary<string, string>();
				foreach (string n in UIPrefabs)
				{
					// Indexer assignment, not Add, so a name found in more than one list keeps the
					// path from the last loop that sets it (icons over scene over UI). LoginUI
					// becomes Assets/ArtistAssets/Prefabs/UI/LoginUI.prefab.
					_paths[n] = UIPrefabRoot + n + ".prefab";
				}
				foreach (string n in ScenePrefabs)
				{
					_paths[n] = ScenePrefabRoot + n + ".prefab";
				}
				foreach (string n in Icons)
				{
					// Icons get no file extension: the result names an atlas and a sprite, not an
					// asset file.
					_paths[n] = IconAtlas + "/" + n;
				}
			}
			string path;
			// On a miss, path stays null from the out parameter and that null is returned after
			// the log line; a null name makes TryGetValue throw instead.
			if (!_paths.TryGetValue(name, out path))
			{
				Debug.LogError("ResourcePathHelper: unknown resource " + name);
			}
			return path;
		}
	}
}
