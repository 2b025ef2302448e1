/*
 * Thrown by the Board constructor when width or height is zero or negative.
 */
using System;

namespace Tile16_Decoupled
{
    public class InvalidBoardDimensionsException : Exception
    {
        public InvalidBoardDimensionsException() : base()
        {
            
        }
    }
}
