namespace Quaterex.ProjectM.BattleSimulater
{
    /// <summary>
    /// Integer point of the simulator: a location in simulator units or a grid index. A value type,
    /// so a copy can be changed without touching the original.
    /// </summary>
    public struct Vector2D
    {
        public int X;
        public int Y;

        public Vector2D(int x, int y)
        {
            X = x;
            Y = y;
        }

        public static bool operator ==(Vector2D a, Vector2D b)
        {
            return a.X == b.X && a.Y == b.Y;
        }

        public static bool operator !=(Vector2D a, Vector2D b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Vector2D && (Vector2D)obj == this;
        }

        public override int GetHashCode()
        {
            return X * 31 + Y;
        }

        public override string ToString()
        {
            return string.Format("({0},{1})", X, Y);
        }
    }
}
