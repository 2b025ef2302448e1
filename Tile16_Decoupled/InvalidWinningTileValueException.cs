/*
 * Thrown by the WinConditions.WinningTileValue setter for values below 1.
 */
using System;

namespace Tile16_Decoupled
{
    public class InvalidWinningTileValueException : Exception
    {
        public InvalidWinningTileValueException() : base()
        {
            
        }
    }
}
