/*
 * Thrown by Board.AddTile when the target cell already holds a tile.
 */
using System;

namespace Tile16_Decoupled
{
    public class BoardLocationOccupiedException : Exception
    {
        public BoardLocationOccupiedException() : base()
        {
            
        }
    }
}
