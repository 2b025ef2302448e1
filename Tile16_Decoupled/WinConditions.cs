/*
 * Tracks whether the game on one Board is won or over. It is won once the board's biggest tile
 * value equals WinningTileValue, and over when won or when the board is full. Both flags stay set
 * until Reset, and WaveController calls UpdateStatusByBiggestTileValue before each wave.
 */
namespace Tile16_Decoupled
{
    public class WinConditions : IWinConditions
    {
        private int winningTileValue = 1;
        private Board board;

        public bool GameWon { get; private set; }
        public bool GameOver { get; private set; }

        public int WinningTileValue
        {
            get => winningTileValue;
            set
            {
                if(value < 1)
                    throw  new InvalidWinningTileValueException();
                winningTileValue = value;
            }
        }

        public void SetBoard(Board board)
        {
            this.board = board;
        }

        public void Reset()
        {
            GameWon = false;
            GameOver = false;
        }

        public void UpdateStatusByBiggestTileValue()
        {
            // Called for its side effect of setting GameWon and GameOver; the return value is
            // ignored.
            IsGameWon();
            if(board.IsFull())
                GameOver = true;
        }

        public bool NotWinningButNotGameOver()
        {
            return !GameWon && !GameOver;
        }

        public bool IsGameWon()
        {
            if (board.GetBiggestTileValue() == winningTileValue)
            {
                GameOver = true;
                return GameWon = true;
            }
            return false;
        }

        public bool GameOverButDidntWin()
        {
            return GameOver && !GameWon;
        }
    }
}
