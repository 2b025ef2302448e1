/*
 * Runs the spawning between player moves. NextWave refreshes the win state and, while the game
 * goes on, spawns 1 to MaxTileSpawnCount tiles whose values trail the board's biggest tile.
 * SetBoard and SetWinConditions must come before InitializeNewGame, which builds the TileSpawner
 * and resets the win state. InitializeNewGame must run before NextWave.
 */
using System;

namespace Tile16_Decoupled
{
    public class WaveController: IWaveController
    {
        protected TileSpawner tileSpawner;
        private Board board;
        protected WinConditions winConditions;
        private int maxTileSpawnCount = 4, biggestTileValue;

        public int MaxTileSpawnCount
        {
            get => maxTileSpawnCount;
            set
            {
                if(value < 1)
                    throw new InvalidMaxTileSpawnCountException();
                maxTileSpawnCount = value;
            }
        }

        public void SetWinConditions(WinConditions winConditions)
        {
            this.winConditions = winConditions;
        }

        public void SetBoard(Board board)
        {
            this.board = board;
        }

        public void InitializeNewGame()
        {
            tileSpawner = new TileSpawner(board);
            winConditions.Reset();
            biggestTileValue = 0;
        }

        private void SpawnTileClampedByBiggestTileValue()
        {
            biggestTileValue = board.GetBiggestTileValue();
            MinMaxTileValue();
            tileSpawner.Spawn(GenerateSpawnCount());
        }

        private void MinMaxTileValue()
        {
            // Max is 3 below the biggest value and min is 10 below, both floored at 1: biggest 12
            // gives 2..9, and biggest 3 gives 1..1.
            tileSpawner.SetMaxSpawnTileValue(Math.Max(biggestTileValue - 3, 1));
            tileSpawner.SetMinSpawnTileValue(Math.Max(biggestTileValue - 10, 1));
        }

        private bool NoWinningTileValueAndBoardIsNotFull()
        {
            return winConditions.NotWinningButNotGameOver();
        }

        protected virtual int GenerateSpawnCount()
        {
            Random rand = new Random();
            // Returns 2..max inclusive, or 1 when max is 1.
            return rand.Next(Math.Min(2, maxTileSpawnCount), maxTileSpawnCount+1);
        }

        public bool NextWave()
        {
            // Status is refreshed before spawning, so a board won or filled by the last move ends
            // the game without another wave.
            winConditions.UpdateStatusByBiggestTileValue();
            bool waveIsValid = NoWinningTileValueAndBoardIsNotFull();
            if(waveIsValid)
                SpawnTileClampedByBiggestTileValue();
            return waveIsValid;
        }
    }
}
