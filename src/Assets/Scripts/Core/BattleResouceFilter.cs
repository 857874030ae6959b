/*
 * Collects the distinct resource names a PvE battle needs: the player's cards come first, then the
 * monsters of every wave of the configured battle. All Filter methods append into one shared list
 * through AddUnique, which drops null, empty and repeated names, so each name appears once, in
 * order of first use. Every skill expands into its casting, hit and falling effects, its fly
 * object and its buff effects. All lookups go through LogicDataHelper.ConfigDataLoader, which must
 * be set before any call.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;

namespace Assets.Scripts.Core
{
    public static class BattleResouceFilter
    {
        //4pve
        public static List<string> Filter4PveBattle(PlayerBattleTeamInfo playerTeam, ushort pveBattleId)
        {
            List<string> resList = new List<string>();

            // Player resources are added first, so they come before monster resources in the
            // returned list.
            Filter4PlayerTeam(playerTeam, resList);

            // The battle row supplies the wave id list walked below.
            ConfBattleInfo confBattleInfo = LogicDataHelper.ConfigDataLoader.GetBattleInfo(pveBattleId);
            Filter4BattleWave(confBattleInfo.WaveIdList, resList);
            return resList;
        }

        //4player
        public static void Filter4PlayerTeam(PlayerBattleTeamInfo playerTeam, List<string> resList)
        {
            foreach (var cardInfo in playerTeam.CardInfoList)
            {
                // ConfAvatarInfo is only assigned in CardInfo.InitializeWithInstanceData, so each
                // card must have been initialized before this runs.
                resList.AddUnique(cardInfo.ConfAvatarInfo.BodyModelRes);

                // Three skills are gathered per card: its own active skill, its normal skill and
                // its melee skill for shooters. Ids without a config row add nothing.
                Filter4Skill(cardInfo.ConfActiveSkillInfo, resList);
                Filter4Skill(LogicDataHelper.ConfigDataLoader.GetActiveSkillInfo(cardInfo.ConfCardInfo.NormalActiveSkillId), resList);
                Filter4Skill(LogicDataHelper.ConfigDataLoader.GetActiveSkillInfo(cardInfo.ConfCardInfo.MeleeActiveSkillId4Shooter), resList);
            }
        }

        //4monster
        public static void Filter4BattleWave(List<int> waveList, List<string> resList)
        {
            foreach (int waveId in waveList)
            {
                ConfBattleWaveInfo confBattleWaveInfo = LogicDataHelper.ConfigDataLoader.GetBattleWaveInfo(waveId);
                // A wave, wave monster, monster or avatar id without a config row is skipped
                // silently, and the scan carries on.
                if (confBattleWaveInfo != null)
                {
                    foreach (int waveMonsterId in confBattleWaveInfo.WaveMonsterIdList)
                    {
                        ConfBattleWaveMonsterInfo confBattleWaveMonsterInfo = LogicDataHelper.ConfigDataLoader.GetBattleWaveMonsterInfo(waveMonsterId);
                        if (confBattleWaveMonsterInfo != null)
                        {
                            ConfMonsterInfo confMonsterInfo = LogicDataHelper.ConfigDataLoader.GetMonsterInfo(confBattleWaveMonsterInfo.MonsterId);
                            if (confMonsterInfo != null)
                            {
                                ConfAvatarInfo confAvatarInfo = LogicDataHelper.ConfigDataLoader.GetAvatarInfo(confMonsterInfo.AvatarInfoId);

                                if (confAvatarInfo != null)
                                {
                                    resList.AddUnique(confAvatarInfo.BodyModelRes);
                                }

                                Filter4Skill(LogicDataHelper.ConfigDataLoader.GetActiveSkillInfo(confMonsterInfo.MeleeActiveSkillId4Shooter), resList);
                                Filter4Skill(LogicDataHelper.ConfigDataLoader.GetActiveSkillInfo(confMonsterInfo.NormalActiveSkillId), resList);
                                Filter4Skill(LogicDataHelper.ConfigDataLoader.GetActiveSkillInfo(confMonsterInfo.ActiveSkillId), resList);
                                Filter4Skill(LogicDataHelper.ConfigDataLoader.GetActiveSkillInfo(confMonsterInfo.MeleeActiveSkillId4Shooter), resList);
                            }
                        }
                    }
                }

            }
        }


        /// <summary>
        /// 考虑技能可能是空的，那就是不需要资源
        /// </summary>
        public static void Filter4Skill(ConfActiveSkillInfo confActiveSkillInfo, List<string> resList)
        {
            // A null skill, such as an id the loader has no row for, contributes no resources.
            if (confActiveSkillInfo == null)
            {
                return;
            }

            resList.AddUnique(confActiveSkillInfo.CastingEffect);
            resList.AddUnique(confActiveSkillInfo.CastingStartEffect);
            resList.AddUnique(confActiveSkillInfo.CastingStartEffectSlave);
            resList.AddUnique(confActiveSkillInfo.FallingObjectEffect);
            resList.AddUnique(confActiveSkillInfo.OnHitEffect);

            // The fly object and the buff are resolved from ids on the skill row, and either may
            // be absent.
            ConfFlyObjectInfo confFlyObjectInfo = LogicDataHelper.ConfigDataLoader.GetFlyObjectInfo(confActiveSkillInfo.FlyObjectId);
            if (confFlyObjectInfo != null)
            {
                resList.AddUnique(confFlyObjectInfo.FlyObjectResource);
            }

            ConfBufInfo confBufInfo = LogicDataHelper.ConfigDataLoader.GetBufInfo(confActiveSkillInfo.BufId);
            Filter4Buf(confBufInfo, resList);
        }

        /// <summary>
        /// 考虑BUF可能是空的，那就是不需要资源
        /// </summary>
        private static void Filter4Buf(ConfBufInfo confBufInfo, List<string> resList)
        {
            if (confBufInfo == null)
            {
                return;
            }
            resList.AddUnique(confBufInfo.AttachingEffectRes);
            resList.AddUnique(confBufInfo.AttachStartEffectRes);
        }


        /// <summary>
        /// 包装一下List，不重复地添加到List里面
        /// </summary>
        public static void AddUnique(this List<string> l, string value)
        {
            // Contains is a linear scan, so adding n names costs about n squared comparisons.
            // Adding "a" twice leaves one "a".
            if (value != null && value.Length != 0)
            {
                if (!l.Contains(value))
                {
                    l.Add(value);
                }
            }
        }
    }

}
