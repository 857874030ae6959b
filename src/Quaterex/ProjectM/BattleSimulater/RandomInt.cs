namespace Quaterex.ProjectM.BattleSimulater
{
    /// <summary>
    /// Seeded integer random (SplitMix64). The same seed gives the same sequence on every machine,
    /// which lets a fight be replayed from its seed and inputs.
    /// </summary>
    public class RandomInt
    {
        private ulong mState;

        public RandomInt(int seed)
        {
            mState = (ulong)(uint)seed;
        }

        /// <summary>
        /// A value in [0, maxValue); 0 when maxValue is not positive.
        /// </summary>
        public int Next(int maxValue)
        {
            if (maxValue <= 0)
            {
                return 0;
            }
            return (int)(((ulong)NextUInt() * (ulong)maxValue) >> 32);
        }

        /// <summary>
        /// A value in [minValue, maxValue).
        /// </summary>
        public int Next(int minValue, int maxValue)
        {
            return minValue + Next(maxValue - minValue);
        }

        private uint NextUInt()
        {
            mState += 0x9E3779B97F4A7C15UL;
            ulong z = mState;
            z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9UL;
            z = (z ^ (z >> 27)) * 0x94D049BB133111EBUL;
            return (uint)((z ^ (z >> 31)) >> 32);
        }
    }
}
