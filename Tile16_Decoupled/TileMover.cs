/*
 * Applies one player move to a Board. A move into a free cell shifts the tile, a move onto an
 * equal-valued tile merges the two, and anything else does nothing. A BoardPathFinder can veto
 * moves, and by default NullPathFinder allows all of them.
 */
namespace Tile16_Decoupled
{
    public class TileMover
    {
        private Board board;
        private BoardPathFinder pathFinder;

        public TileMover(Board board)
        {
            this.board = board;
            pathFinder = new NullPathFinder();
        }

        public void Move(Point from, Point to)
        {
            if (from.Equals(to) || !pathFinder.PathExists(from, to))
                return;

            if(board.TileNotExists(to))
                board.MoveTile(from, to);
            else
                CombineTiles(from, to);
            
        }

        private void CombineTiles(Point from, Point to)
        {
            Tile src = board.GetTile(from);
            Tile dest = board.GetTile(to);

            if(!dest.Equals(src))
                return;

            // A merge yields one tile one value higher, not the sum: two 3s become a 4 at to and
            // free from, and AddTile records the 4 as newly added.
            dest = new Tile(dest.GetValue() + 1);
            board.PopTile(from);
            board.PopTile(to);
            board.AddTile(dest, to);
        }

        public void SetPathFinder(BoardPathFinder pathFinder)
        {
            this.pathFinder = pathFinder ?? new NullPathFinder();
        }
    }
}
