namespace Quaterex.ProjectM.BattleSimulater
{
    /// <summary>
    /// Integer geometry of the simulator. Every result is an exact integer, so every machine computes
    /// the same fight.
    /// </summary>
    public static class LogicTypes
    {
        public static int Sign(int value)
        {
            return value > 0 ? 1 : (value < 0 ? -1 : 0);
        }

        public static long DistanceSquare(Vector2D a, Vector2D b)
        {
            long dx = a.X - b.X;
            long dy = a.Y - b.Y;
            return dx * dx + dy * dy;
        }

        public static int Distance(Vector2D a, Vector2D b)
        {
            return (int)Sqrt(DistanceSquare(a, b));
        }

        /// <summary>
        /// Integer square root, rounded down.
        /// </summary>
        public static long Sqrt(long value)
        {
            if (value <= 0)
            {
                return 0;
            }
            long x = (long)System.Math.Sqrt(value);
            while (x * x > value) --x;
            while ((x + 1) * (x + 1) <= value) ++x;
            return x;
        }

        /// <summary>
        /// Moves at most step units from from toward to; never passes to.
        /// </summary>
        public static Vector2D MoveTowards(Vector2D from, Vector2D to, int step)
        {
            long dist = Sqrt(DistanceSquare(from, to));
            if (dist <= step)
            {
                return to;
            }
            return new Vector2D(from.X + (int)((to.X - from.X) * (long)step / dist), from.Y + (int)((to.Y - from.Y) * (long)step / dist));
        }
    }
}
