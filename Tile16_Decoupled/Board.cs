/*
 * Keeps a width-by-height grid of tiles in two complementary maps, one for occupied cells and one
 * for free ones. It also keeps a count of tiles per value and the largest value ever added.
 * AddTile, PopTile and MoveTile move cell keys between the two maps, and AddTile also collects
 * tiles for PopNewlyCreatedTiles. TileSpawner places tiles, TileMover shifts and merges them, and
 * WinConditions reads IsFull and GetBiggestTileValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tile16_Decoupled
{
    public class Board
    {
        /// <summary>
        /// Largest value ever passed to AddTile; it starts at 1 and only grows, so popping the
        /// biggest tile does not lower it.
        /// </summary>
        private int biggestTileValue = 1;
        private readonly int width, height;
        private readonly Dictionary<Point, Tile> occupiedGrid;
        /// <summary>
        /// Tiles added since the last PopNewlyCreatedTiles call; spawns and merge results both land
        /// here because both go through AddTile.
        /// </summary>
        public Dictionary<Point, Tile> newlyAddedTiles;
        private Dictionary<Point, object> unoccupiedGrid;

        /// <summary>
        /// Maps a tile value to how many tiles of it are on the board; entries that reach zero are
        /// removed, so each stored count is at least 1.
        /// </summary>
        private readonly Dictionary<int, int> tileValueCount;
        private readonly Random rand = new Random();

        public Board(int width, int height)
        {
            AssertBoardDimensions(width, height);
            this.width = width;
            this.height = height;
            occupiedGrid = new Dictionary<Point, Tile>();
            newlyAddedTiles = new Dictionary<Point, Tile>();
            InitializeUnoccupiedGrid();
            tileValueCount = new Dictionary<int, int>();
        }

        private void InitializeUnoccupiedGrid()
        {
            unoccupiedGrid = new Dictionary<Point, object>();

            // Marks every cell as free, with X over 0..width-1 and Y over 0..height-1 to match
            // AssertCoordinatesNotOutOfRange; a 4x4 board starts with 16 entries.
            for (int row = 0; row < width; ++row)
                for (int col = 0; col < height; ++col)
                    unoccupiedGrid.Add(new Point(row, col), null);
        }

        private static void AssertBoardDimensions(int width, int height)
        {
            if(width <= 0 || height <= 0)
                throw new InvalidBoardDimensionsException();
        }

        public int GetWidth()
        {
            return width;
        }

        public int GetHeight()
        {
            return height;
        }

        public void AddTile(Tile tile, Point point)
        {
            // Both checks run before any map changes, so a rejected call leaves the board
            // untouched.
            AssertCoordinatesNotOutOfRange(point);
            AssertCoordinateNotOccupied(point);

            occupiedGrid[point] = tile;
            newlyAddedTiles[point] = tile;
            unoccupiedGrid.Remove(point);

            AddTileValueCount(tile);
            UpdateBiggestTileValue(tile);
        }

        private void UpdateBiggestTileValue(Tile tile)
        {
            if(tile.GetValue() > biggestTileValue)
                biggestTileValue = tile.GetValue();
        }

        private void AddTileValueCount(Tile tile)
        {
            int count = 0;
            if (tileValueCount.TryGetValue(tile.GetValue(), out count))
                tileValueCount[tile.GetValue()] = count + 1;
            else
                tileValueCount[tile.GetValue()] = 1;
        }

        private void AssertCoordinateNotOccupied(Point point)
        {
            if(TileExists(point))
                throw new BoardLocationOccupiedException();
        }

        private void AssertCoordinatesNotOutOfRange(Point point)
        {
            if(point.X < 0 || point.Y < 0 || point.X >= width || point.Y >= height)
                throw new InvalidBoardCoordinatesException();
        }

        public bool Empty()
        {
            return occupiedGrid.Count == 0;
        }

        public int TileCount()
        {
            return occupiedGrid.Count;
        }

        public bool TileExists(Point point)
        {
            AssertCoordinatesNotOutOfRange(point);
            return occupiedGrid.ContainsKey(point);
        }

        /// <summary>
        /// Answers from unoccupiedGrid, not occupiedGrid; the two agree because AddTile and PopTile
        /// keep the maps complementary.
        /// </summary>
        public bool TileNotExists(Point point)
        {
            AssertCoordinatesNotOutOfRange(point);
            return unoccupiedGrid.ContainsKey(point);
        }

        public void AddTileToRandomLocation(Tile tile)
        {
            AddTile(tile, GenerateRandomUnoccupiedPoint());
        }

        /// <summary>
        /// Copies the free-cell keys to a list and picks one at random; subclasses can override it
        /// to choose the cell. It needs at least one free cell, which TileSpawner.Spawn ensures by
        /// capping its count.
        /// </summary>
        protected virtual Point GenerateRandomUnoccupiedPoint()
        {
            var keys = new List<Point>(unoccupiedGrid.Keys);
            return keys[rand.Next(unoccupiedGrid.Count)];
        }

        public int NumberOfUnoccupiedSpace()
        {
            return unoccupiedGrid.Count;
        }

        public Tile GetTile(Point point)
        {
            AssertCoordinatesNotOutOfRange(point);
            AssertCoordinateOccupied(point);
            return occupiedGrid[point];
        }

        private void AssertCoordinateOccupied(Point point)
        {
            if(TileNotExists(point))
                throw new BoardLocationNotOccupiedException();
        }

        /// <summary>
        /// GetTile throws first if the cell is out of range or empty, so nothing changes in that
        /// case; newlyAddedTiles and biggestTileValue are left as they are.
        /// </summary>
        public Tile PopTile(Point point)
        {
            Tile tile = GetTile(point);
            DecrementTileValueCount(tile);
            occupiedGrid.Remove(point);
            unoccupiedGrid.Add(point, null);
            return tile;
        }

        private void DecrementTileValueCount(Tile tile)
        {
            // Example: with two 3s counted, popping one leaves 1, and popping the other removes
            // the key.
            tileValueCount[tile.GetValue()]--;
            if(tileValueCount[tile.GetValue()] == 0)
                tileValueCount.Remove(tile.GetValue());
        }

        public IList<Tile> GetTileList()
        {
            // Wraps a fresh list as read-only, so callers cannot change the board through it.
            var list = new List<Tile>(occupiedGrid.Values);
            return list.AsReadOnly();
        }

        public bool HasDuplicate()
        {
            return tileValueCount.Values.Any(count => count > 1);
        }

        public int GetBiggestTileValue()
        {
            return biggestTileValue;
        }

        public bool IsFull()
        {
            // Compares against the cell count, e.g. 16 on a 4x4 board.
            return TileCount() == width * height;
        }

        /// <summary>
        /// Hands the collected batch to the caller and starts an empty one, so each added tile is
        /// returned by at most one call.
        /// </summary>
        public Dictionary<Point, Tile> PopNewlyCreatedTiles()
        {
            Dictionary<Point, Tile>  poppedTiles = newlyAddedTiles;
            newlyAddedTiles = new Dictionary<Point, Tile>();
            return poppedTiles;
        }

        /// <summary>
        /// Tile values don't change here, so tileValueCount is untouched; TileMover checks that to
        /// is free with TileNotExists before calling.
        /// </summary>
        public void MoveTile(Point from, Point to)
        {
            if(from.Equals(to) || TileNotExists(from))
                return;

            Tile tile = occupiedGrid[from];
            occupiedGrid.Remove(from);
            occupiedGrid[to] = tile;
            unoccupiedGrid[from] = null;
            unoccupiedGrid.Remove(to);
        }
    }
}
