/*
 * Places new tiles on random free cells of a Board, with values kept within
 * minTileValue..maxTileValue (both 1 until set). When no value is repeated on the board, the next
 * tile copies an existing tile's value so a merge becomes possible; otherwise the value is random
 * within the bounds.
 */
using System;

namespace Tile16_Decoupled
{
    public class TileSpawner
    {
        private Board board;
        private Random rand = new Random();
        private bool hasDuplicate;
        private int maxTileValue = 1, minTileValue = 1;

        public TileSpawner(Board board)
        {
            this.board = board;
        }

        public void Spawn(int count)
        {
            // Caps the request at the number of free cells, e.g. asking for 4 with 2 free places
            // 2.
            count = count > board.NumberOfUnoccupiedSpace() ? board.NumberOfUnoccupiedSpace() : count;
            hasDuplicate = false;
            SpawnMultipleRandomTiles(count);
        }

        private void SpawnMultipleRandomTiles(int count)
        {
            for (int i = 0; i < count; ++i)
            {
                // Rechecked before each tile, because the previous tile may have created a
                // duplicate.
                hasDuplicate = board.HasDuplicate();
                if(!hasDuplicate)
                    board.AddTileToRandomLocation(SpawnRepeatTile());
                else
                    board.AddTileToRandomLocation(GenerateTile());
            }
        }

        private Tile GenerateTile()
        {
            return hasDuplicate ? GenerateRandomBoundedTile() : SpawnRepeatTile();
        }

        private Tile SpawnRepeatTile()
        {
            if(board.Empty()) return GenerateRandomBoundedTile();

            var list = board.GetTileList();
            Tile t = list[rand.Next(0, board.TileCount())];
            // Clamped to maxTileValue, e.g. copying a 7 with max 4 gives a 4.
            return new Tile(Math.Min(t.GetValue(), maxTileValue));
        }

        protected virtual Tile GenerateRandomBoundedTile()
        {
            // Random.Next excludes its upper bound, hence the +1; min must not exceed max.
            return new Tile(rand.Next(minTileValue, maxTileValue + 1));
        }

        public void SetMaxSpawnTileValue(int value)
        {
            maxTileValue = value;
        }

        public void SetMinSpawnTileValue(int value)
        {
            minTileValue = value;
        }
    }
}
