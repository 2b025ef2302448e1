/*
 * Thrown by Board when a tile is read or popped from an empty cell.
 */
using System;

namespace Tile16_Decoupled
{
    public class BoardLocationNotOccupiedException : Exception
    {
        public BoardLocationNotOccupiedException() : base()
        {
            
        }
    }
}
