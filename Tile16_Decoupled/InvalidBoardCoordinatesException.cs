/*
 * Thrown by Board for a point outside 0..width-1 or 0..height-1.
 */
using System;

namespace Tile16_Decoupled
{
    public class InvalidBoardCoordinatesException : Exception
    {
        public InvalidBoardCoordinatesException() : base()
        {
            
        }
    }
}
