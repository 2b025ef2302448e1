/*
 * Reports a path between any two points, so moves are never blocked on path grounds.
 */
namespace Tile16_Decoupled
{
    public class NullPathFinder : BoardPathFinder
    {
        public bool PathExists(Point from, Point to)
        {
            return true;
        }
    }
}
