/*
 * Contract for the part that spawns tile waves between moves; WaveController implements it.
 */
namespace Tile16_Decoupled
{
    public interface IWaveController
    {
        int MaxTileSpawnCount { get; set; }
        void InitializeNewGame();
        bool NextWave();
        void SetBoard(Board board);
        void SetWinConditions(WinConditions winConditions);
    }
}
