/*
 * Thrown by Point(int, int) when a coordinate does not fit in a short.
 */
using System;

namespace Tile16_Decoupled
{
    public class PointTooLargeException : Exception
    {
        public PointTooLargeException() : base()
        {
            
        }
    }
}
