namespace Quaterex.ProjectM.ClientLogicData
{
    /// <summary>
    /// One passive skill of a card as its info screen shows it: unlocked at evolution level
    /// unlockEvolution, with the icon of its current lock state.
    /// </summary>
    public class CardPassiveSkillDataEntry
    {
        public int skillId;
        public string skillName;
        public string skilldescription;
        public int unlockEvolution;
        public string skillIconPath;
        public string skillIconPathUnLock;
    }
}
