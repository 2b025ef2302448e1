/*
 * Thrown by the Tile constructor for values below 1, so every tile is at least 1.
 */
using System;

namespace Tile16_Decoupled
{
    public class InvalidTileValueException : Exception
    {
        public InvalidTileValueException() : base()
        {
            
        }
    }
}
