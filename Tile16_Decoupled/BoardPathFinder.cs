/*
 * Lets TileMover ask whether a tile can travel between two points before moving it.
 */
namespace Tile16_Decoupled
{
    public interface BoardPathFinder
    {
        bool PathExists(Point from, Point to);
    }
}
