/*
 * Immutable tile holding a value of at least 1. Equality and hashing use only the value, so
 * distinct tiles with the same value compare equal; TileMover relies on this to decide merges.
 */
using System;

namespace Tile16_Decoupled
{
    public class Tile
    {
        private readonly int value;

        public Tile(int value)
        {
            AssertValidTileValue(value);
            this.value = value;
        }

        private static void AssertValidTileValue(int value)
        {
            if(value < 1)
                throw new InvalidTileValueException();
        }

        public Tile()
        {
            value = 1;
        }

        public int GetValue()
        {
            return value;
        }

        public override bool Equals(Object obj)
        {
            Tile t = (Tile) obj;
            return (t.GetValue() == value);
        }

        /// <summary>
        /// Sums the values into a new tile, e.g. 2 plus 3 gives 5; neither operand changes.
        /// </summary>
        public Tile Plus(Tile tile)
        {
            return new Tile(tile.GetValue() + value);
        }

        public override int GetHashCode()
        {
            return value;
        }

        public override string ToString()
        {
            return value.ToString();
        }

    }
}
