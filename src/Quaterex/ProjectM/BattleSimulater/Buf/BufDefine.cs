namespace Quaterex.ProjectM.BattleSimulater.Buf
{
    public static class BufDefine
    {
        /// <summary>
        /// What a buf does to its owner's fighting, as flags. The ones in ConstDefine.DebufFightFlag
        /// keep the owner from acting.
        /// </summary>
        [System.Flags]
        public enum BufType
        {
            None = 0,
            Stun = 1,
        }
    }
}
