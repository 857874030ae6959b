using System;
using UnityEngine;
using Quaterex.ProjectM.CommonUtility;

/// <summary>
/// Serialized settings asset for the client; saved at defaultClientPrefPath, so renaming a public
/// field drops its stored value.
/// </summary>
public class ClientPref : ScriptableObject
{
    #region AssetBundleSupport/ConfigAssetBundleLoad
    
    // Use for load data file from local asset bundle without patching
    public bool LoadAssetFromBundleInEditorPlayModeFromBuildPath = false;
    
    // Use for load data file from asset bundle after patching
    public bool LoadAssetFromBundleInEditorPlayModeFromDownloadPath = false;
    
    // Use for load bundle resource
    public bool LoadAssetFromResourcesInEditorPlayMode = false;
    
    #endregion
    
    // Instead of Dispose all dynamic reources delayed by memory budget, restore its dependence resource immediately.
    public bool RestoreDependenceInLoadAssetFromResource = false;
    
    // Work with prerestore dynamic resource step.
    public bool WorkWithPreRestoreRes = false;
    
    public bool DisableUnityEngineLog = false;
    
    public bool ForceValidateConfigMD5 = false;
    
    public bool SkipUpdatePatchFiles = false;
    
    #region For NoNetwork
    /// <summary>
    /// When true, ServerIP and ServerPort are used to reach a server without the server list.
    /// </summary>
    public bool UsePrefIPPort = false;
    
    public string ServerIP;
    
    public int ServerPort;
    #endregion

    // use for test, disable newbie guide, always not open function.
    public bool UseNewcomerGuide = false;

    /// <summary>
    /// Root address for downloads; left empty here and filled in the asset.
    /// </summary>
    public string DownloadRootURL;
    #region Deprecation  : URL and Versions are releated to target server.They shouble not be preset.
    public string LoginAgentUrl;
    public string ServerListUrl;
    
    public string ClientVersion;
    
    public string ClientVersionSeq;
    
    public string ForumURL = "www.baidu.com";
    #endregion
    /// <summary>
    /// Level id and monster level used for test battles; zero until set in the asset.
    /// </summary>
    public int TestPveLevelId;
    public int TestPveMonsterLevel;
    
    // PlatformSDK Variable
    public bool WorkWithPlatformSDK = false;

    // PlatformSDK Variable
    public bool WorkWithDataEye = false;


    #region String Prepared For PlatformUtility
    /// <summary>
    /// Texts shown by the platform utility during startup; each step has a normal and a failure
    /// message.
    /// </summary>
    public string StrCheckingForUpdate;
    public string StrCheckingForUpdateFail;
    public string StrDownloadingDataFiles;
    public string StrDownloadingDataFilesFail;
    public string StrDownloadingServerList;
    public string StrDownloadingServerListFail;
    public string StrLogining;
    public string StrConfigMD5CheckFail;
    
    public string StrInitlizeForGameStart;
    public string StrInitlizeForGameStartFail;
    #endregion

    public string StrServerMaintining;

    #region Main Scene Background Music ResPath
    public string StrMainSceneBackground;
    #endregion

    #region UI sounds ID
    /// <summary>
    /// Sound ids for buttons, given as strings rather than ints.
    /// </summary>
    public string StrCommonButtonSound;
    public string StrFunctionButtonSound;
    public string StrCancelButtonSound;
    #endregion
    //========================================================================
    
    // For pref save
    public static string defaultClientPrefPath = "Assets/Resources/ClientPref.asset";
}
