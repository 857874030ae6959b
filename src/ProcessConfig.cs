/*
 * Serializable classes group the animation clips and effect prefabs that a character or effect
 * uses, so they can be edited as nested fields in the Unity inspector. ProcessConfig is a
 * ScriptableObject asset that implements IProcessDataLoader and holds static paths to its own
 * asset and to the client and server process-data JSON files.
 */
using System;
using UnityEngine;

using Quaterex.ProjectM.BattleSimulater.Process;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Config;

[Serializable]
public class AnimationConfig {
    public string name;
    /// <summary>
    /// Typed as UnityEngine.Object, so the inspector accepts any asset type here, not only an
    /// Animator or controller.
    /// </summary>
    public UnityEngine.Object animator;

    public AnimationClip slash;
    public AnimationClip slashCritical;
    public AnimationClip multiSlash;
    public AnimationClip shoot;
    public AnimationClip shootCritical;
    public AnimationClip shootToSky;
    public AnimationClip castMagic;
    public AnimationClip heal;
    public AnimationClip charge;
    public AnimationClip PowerMeleeAttack;
    public AnimationClip PowerRangeAttack;
    public AnimationClip SlashTwice;
}
[Serializable]
public class CastingEffectConfig {
    public GameObject effect;
    public AnimationClip animationClip;//the corresponding animationclip for the fx.
}
[Serializable]
public class FallingObjectConfig {
    public GameObject effect;
    public AnimationClip animationClip;//the corresponding animationclip for the fx.
}
public class ProcessConfig : ScriptableObject , IProcessDataLoader
{
    public static string processConfigAssetPath = "Assets/WorkingAssets/ProcessConfigs/ProcessConfig.asset";
    public static string processDataPath = "DataRoot/ConfigData/ProcessData.json";
    public static string commonClientProcessDataPath = "../../Config/Client/Data/ProcessData.json";
    public static string commonServerProcessDataPath = "../../Config/Server/Data/ProcessData.json";

    public ProcessData GetProcessData(string animationName, FightProcessType processType)
    {
        return null;
    }
}
