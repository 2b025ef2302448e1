/*
 * Thrown by the WaveController.MaxTileSpawnCount setter for values below 1.
 */
using System;

namespace Tile16_Decoupled
{
    public class InvalidMaxTileSpawnCountException: Exception
    {
        public InvalidMaxTileSpawnCountException(): base()
        {
            
        }
    }
}
