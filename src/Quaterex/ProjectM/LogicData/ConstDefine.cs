/*
 * Holds shared game constants and limits. All of them are public static fields without readonly,
 * so any code can reassign them, and the invalid-id fields have no initializer. CardEquipMax,
 * CardKongfuMax and the two link maxima size CardInfo's slot and link arrays, and InitCardEquip
 * and InitCardKongfu accept only arrays of exactly those lengths.
 */
namespace Quaterex.ProjectM.LogicData
{
    public static class ConstDefine
    {
        public static int PropertiesIdInvalid;
        public static int CommonAnimationIdInvalid;
        public static int PropertiesGrowsTemplateIdInvalid;
        public static ushort ActiveSkillIdInvalid;
        public static ushort BufIdInvalid;
        public static int AiInfoIdInvalid;

        public static ushort PassiveSkillIdInvalid;
        public static int PassiveSkillCountMax = 10;

        public static int BattleTeamSize = 7;
        public static int BattleTeamFightingCount = 5;
        public static int ProfessionTypeCount = 4;
        public static int SkillBallCountMax = 8;

        /// <summary>
        /// Bits 0 through 4 combined, which gives 31.
        /// </summary>
        public static uint DebufFightFlag = (1 | 2 | 4 | 8 | 16);

        public static int BattleTickFrameTime = 10;

        public static int CurrencyTypeMax = 10;
        public static int ShopTypeMax = 10;

        public static ushort CardEvolutionLevelMax = 10;

        public static int CardSellStarMax = 2;
        public static int CardSacrificeStarMin = 3;
        public static int CardRebornStarMin = 3;

        public static int BattleTeamArraySizeMax = 5;

        public static int EquipSellStarMax = 2;
        public static int EquipDecomposeStarMin = 3;

        public static int KongfuDecomposeStarMin = 3;

        public static int CardEquipMax = 3;
        public static int CardKongfuMax = 3;

        public static int KongfuReformStarMin = 3;

        public static int PVPSkillBallPreNtfTime = 1200;

        public static int CardEquipLinkMax = 2;
        public static int CardKongfuLinkMax = 2;
    }
}
