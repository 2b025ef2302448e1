/*
 * Immutable grid coordinate with X and Y stored as short, used as the dictionary key throughout
 * Board. Equality compares both fields, and the hash packs Y into the high 16 bits and X into the
 * low 16 bits.
 */
using System;

namespace Tile16_Decoupled
{
    public struct Point
    {
        public readonly short X, Y;

        /// <summary>
        /// A coordinate outside the short range throws PointTooLargeException, e.g. new
        /// Point(40000, 0).
        /// </summary>
        public Point(int x, int y)
            : this((short) x, (short) y)
        {
            if (IsOutOfBound(x, y))
                throw new PointTooLargeException();
        }

        private static bool IsOutOfBound(int x, int y)
        {
            return IsOutOfXBound(x) || IsOutOfYBound(y);
        }

        private static bool IsOutOfXBound(int x)
        {
            return x > short.MaxValue || x < short.MinValue;
        }

        private static bool IsOutOfYBound(int y)
        {
            return y > short.MaxValue || y < short.MinValue;
        }

        public Point(short x, short y)
        {
            X = x;
            Y = y;
        }

        public override  bool  Equals  (Object obj)
        {
            Point p = (Point) obj;
            return p.X == X && p.Y == Y;
        }

        public override int GetHashCode()
        {
            // Example: Point(3, 2) hashes to 2 << 16 | 3 = 131075.
            int hash = Y;
            hash <<= 16;
            hash |= X; 
            return hash;
        }

        public override  string    ToString  ()
        {
            return X + "," + Y;
        }

    }
}
