/*
 * Runs a tile-merging puzzle on a 4x4 board, with every engine effect (sound, animation, physics,
 * rendering, frame time) routed through mediator interfaces so the logic can run against
 * substitutes. GameController is ticked once per frame: it counts down a wave timer and asks the
 * injected wave controller for a new wave when the timer reaches zero or the board reports no
 * duplicates, then checks the win and lose conditions. TileCreator places and colors a new tile's
 * view. TileController handles pick-up, mouse following, drop with grid snapping, and combining
 * two equal tiles, and reports moves to the shared TileMover. State is shared through statics: the
 * timer, the global TileMover, the tile lists, the held tile and the input switch. GameController
 * needs SetMediator before NewGame, and both its controllers set before Update; a TileController
 * needs SetMediator before InitTile.
 */
using System;
using Tile16_Decoupled;
using System.Collections.Generic;
using UnityEngine;

namespace Tile16_Unity_Testable
{
    public class GameConstants
    {
        /// <summary>
        /// Grid origin in world space. TileController subtracts it before snapping and adds it back
        /// afterwards, so TileSnappingGrid only ever sees grid-local coordinates starting at zero.
        /// </summary>
        public static Vector2 gridLowerLeftCorner = new Vector2( 2f, 2f );
    }

    public class GameController
    {
        private GameControllerMediator mediator;

        public Board GameBoard;
        /// <summary>
        /// Seconds left in the current wave, shared statically. NewGame sets it to 0, so the first
        /// Update starts a wave at once.
        /// </summary>
        public static float Time;
        public static float WaveTimeOut = 5f;
        private IWaveController waveController;
        private IWinConditions winCondition;

        /// <summary>
        /// Only freezes the countdown; a board with no duplicates still advances the wave.
        /// </summary>
        private bool pauseTimer;

        /// <summary>
        /// Initialize is called immediately, so the mediator must be ready to initialize at the
        /// moment it is passed in.
        /// </summary>
        public void SetMediator( GameControllerMediator mediator )
        {
            this.mediator = mediator;

            mediator.Initialize();
        }

        /// <summary>
        /// Old tile views are destroyed before the new board exists. The global TileMover is then
        /// rebound to the new board, so later tile moves act on it.
        /// </summary>
        public void NewGame()
        {
            TileController.ClearAllTiles();
            TileController.Enabled = true;
            mediator.DisableLoseAnimation();
            mediator.DisableWinAnimation();
            GameBoard = new Board( 4, 4 );
            GlobalTileMover.tileMover = new TileMover( GameBoard );
            Time = 0;
        }

        /// <summary>
        /// Reads winCondition every frame without a null check, so SetWinCondition must come first.
        /// After GameOver the method returns at once.
        /// </summary>
        public void Update()
        {
            if ( winCondition.GameOver )
                return;

            if ( !winCondition.IsGameWon() )
            {
                CountdownTime();
                AdvanceToNextWave();
            }
            else
                Win();
        }

        private void Win()
        {
            mediator.PlayWinSfx();
            mediator.EnableWinAnimation();
            TileController.Enabled = false;
        }

        private void AdvanceToNextWave()
        {
            // Zero is tested within a tolerance of plus or minus 0.0001 because Time is a float.
            // CountdownTime clamps Time to exactly 0, which also falls inside this band. A wave
            // also starts early whenever GameBoard.HasDuplicate returns false.
            if ( ( Time < 0.0001 && Time > -0.0001 ) || !GameBoard.HasDuplicate() )
            {
                // A held tile is put back where it was picked up before the wave changes the
                // board. The timer resets even when no new wave came.
                TileController.RestoreTileIfPickedUp();
                NextWave();
                Time = WaveTimeOut;
            }
        }

        private void NextWave()
        {
            // A false result means no wave could be started, so the code goes on to the lose
            // check.
            if ( waveController.NextWave() )
            {
                mediator.PlayNextWaveSfx();
                mediator.UpdateBoard();
            }
            else
                GameOverButDidntWin();
        }
        
        private void GameOverButDidntWin()
        {
            // The loss is shown only when the win condition confirms it. Otherwise nothing
            // happens, and the next wave is tried after the next timeout.
            if ( !winCondition.GameOverButDidntWin() ) 
                return;

            mediator.PlayLoseSfx();
            mediator.EnableLoseAnimation();
            TileController.Enabled = false;
        }

        /// <summary>
        /// Example: Time 0.3 with a delta of 0.5 gives -0.2, which is clamped to 0. Because
        /// AdvanceToNextWave runs next in Update, the new wave starts in that same frame.
        /// </summary>
        private void CountdownTime()
        {
            if ( Time > 0f )
            {
                Time = pauseTimer
                    ? Time
                    : Time - mediator.GetDeltaTime();

                if ( Time < 0f )
                    Time = 0f;
            }
        }

        public void SetWaveController( IWaveController waveController )
        {
            // A null argument is ignored and the previous controller stays in place.
            if ( waveController == null )
                return;

            this.waveController = waveController;
        }

        public void SetWinCondition( IWinConditions winConditions )
        {
            // Stored without a null check; Update dereferences it every frame.
            this.winCondition = winConditions;
        }

        public void PauseTimer()
        {
            // Each call flips the state, so two calls resume the timer.
            pauseTimer = !pauseTimer;
        }
    }

    public class TileCreator
    {
        private TileCreatorMediator tcm;

        private List<Color32> colorList;

        public TileCreator( TileCreatorMediator tcm )
        {
            this.tcm = tcm;

            InitColorList();
        }

        private void InitColorList()
        {
            // Sixteen colors, indexed by tile value minus one.
            colorList = new List<Color32>
            {
                new Color32( 220, 20, 60, 255 ), // Crimson : Red #DC143C

                new Color32( 218, 112, 214, 225 ), // Orchid : Magenta #DA70D6
                new Color32( 75, 0, 130, 255 ),  // Indigo : Blue #4B0082
                new Color32( 131, 111, 255, 255 ), // Slateblue : Purple #836FFF
                new Color32( 61, 89, 171, 255 ), // Royal Blue : Blue #3D59AB
                new Color32( 70, 130, 180, 255 ), // Steelblue : Blue #4682B4

                new Color32( 0, 245, 255, 255 ), // Turquoise : Dark Green #00F5FF
                new Color32( 0, 128, 128, 255 ), // Teal : Green #008080
                new Color32( 0, 255, 127, 255 ), // Spring Green : Green #00FF7F
                new Color32( 34, 139, 34, 255 ), // Forest Green : Green #228B22
                new Color32( 107, 142, 35, 255 ), // Olive Drab : Dark Green 6B8E23
                new Color32( 128, 128, 0, 255 ), // Olive : Green #808000

                new Color32( 218, 165, 32, 255 ), // Goldenrod : Orange #DAA520
                new Color32( 156, 102, 31, 255 ), // Ochre : Orange #9C661F
                new Color32( 94, 38, 18, 255 ),   // Sepia : Brown #5E2612

                new Color32( 178, 34, 34, 255 ),  // Firebrick : Red #B22222
            };
        }

        /// <summary>
        /// Position example with tileWidth 1 and pos (2,3): the cell centre is (2.5, 3.5), which is
        /// then offset by the grid corner. InstantiateTile runs first, and the setters that follow
        /// take no tile argument.
        /// </summary>
        public void Create( Point pos, Tile tile )
        {
            tcm.InstantiateTile();

            float tileWidth = tcm.GetTileWidth();

            float halfTileWidth = tileWidth / 2f;

            Vector2 position =
                   ( new Vector2( pos.X * tileWidth + halfTileWidth, pos.Y * tileWidth + halfTileWidth ) ) +
                   tcm.GetGridLowerLeftCorner();

            string valueText = tile.GetValue().ToString();

            // Value 1 maps to index 0, and value 17 wraps to (16 % 16) = 0. A value below 1 gives
            // a negative index, which makes the list throw.
            Color32 tileColor = colorList[ ( tile.GetValue() - 1 ) % colorList.Count ];

            tcm.SetValueText( valueText );
            tcm.SetTilePosition( position );
            tcm.SetTileColor( tileColor );

            tcm.AddTileToTileControllerDictionary( tile, pos );
        }
    }

    public class TileController
    {
        /// <summary>
        /// Every constructed controller adds itself here; ClearAllTiles destroys views through this
        /// list.
        /// </summary>
        public static List<TileController> OnScreenTileList = new List<TileController>();
        /// <summary>
        /// Groups controllers by Tile under Tile's own equality and hash code. PickUp and Revert
        /// resize colliders for every controller under the same key.
        /// </summary>
        public static Dictionary<Tile, List<TileController>> TileControllerDictionary = new Dictionary<Tile, List<TileController>>();

        private TileControllerMediator mediator;

        /// <summary>
        /// Gain applied to the distance to the target; the result is capped at MaxSpeed.
        /// </summary>
        public float MoveSpeed = 20f;
        public float MaxSpeed = 30f;

        public bool IsPickedUp;
        /// <summary>
        /// Where the tile was when picked up; DropWithOutMoving returns it here.
        /// </summary>
        public Vector2 PickedUpPosition;

        public Vector2 Velocity;

        /// <summary>
        /// Set by Combine; it blocks any later pick-up, follow, drop or combine of this tile.
        /// </summary>
        public bool Destroyed;

        private Tile tile;
        private Point pos;

        private TileSnappingGrid snappingGrid;

        /// <summary>
        /// Set by PickUp and cleared by both drop paths, so the static RestoreTileIfPickedUp can
        /// find the held tile.
        /// </summary>
        private static TileController pickedUpTile;

        /// <summary>
        /// Checked only by PickUp. It is cleared on a win or loss and set again by NewGame.
        /// </summary>
        public static bool Enabled;

        public  TileController()
        {
            OnScreenTileList.Add( this );
        }

        public void InitTile( Tile tile, Point pos )
        {
            this.tile = tile;
            this.pos = pos;

            snappingGrid = new TileSnappingGrid();

            // Side length is the bound size divided by the scale. The 4x4 grid matches the
            // Board(4, 4) built in NewGame.
            snappingGrid.SetTileSideLength( mediator.GetBoundSizeX() / mediator.GetScaleX() );
            snappingGrid.InitializeGridWithDimensions( 4, 4 );

            AddTileControllerToDictionary();

            mediator.PlaySpawnAnimation();
            mediator.KinematicSet();
        }

        /// <summary>
        /// Creates the list for the first controller under a key. A second call adds the same
        /// controller twice.
        /// </summary>
        public void AddTileControllerToDictionary()
        {
            List<TileController> values;

            if ( !TileControllerDictionary.TryGetValue( tile, out values ) )
            {
                values = new List<TileController>();
                TileControllerDictionary.Add( tile, values );
            }

            values.Add( this );
        }

        public void SetMediator( TileControllerMediator mediator )
        {
            this.mediator = mediator;

            Velocity = mediator.GetVelocity();
        }

        public void PickUp()
        {
            if ( Destroyed || !Enabled )
                return;

            IsPickedUp = true;
            pickedUpTile = this;
            PickedUpPosition = mediator.GetPosition();
            mediator.PlayPickUpAnimation();
            mediator.PlayPickUpSfx();

            PrepareTilesOfSameValue();
        }

        /// <summary>
        /// Makes the held tile non-kinematic so SetVelocity can drive it. The loop shrinks every
        /// same-key collider, the held tile's included, to 0.7, so the held tile is reset to full
        /// size afterwards; doing the reset first would leave it shrunk.
        /// </summary>
        private void PrepareTilesOfSameValue()
        {
            mediator.KinematicUnset();

            foreach ( TileController tileController in TileControllerDictionary[tile] )
                tileController.mediator.SetColliderSize( new Vector2( .7f, .7f ) );

            mediator.SetColliderSize( new Vector2( 1, 1 ) );
        }

        public void FollowMouse( Vector2 to )
        {
            if ( !IsPickedUp || Destroyed )
                return;

            // Example with MoveSpeed 20: an offset of (1,0) gives (20,0), which is kept. An offset
            // of (2,0) gives (40,0), scaled by 30/40 to (30,0), which keeps the direction and caps
            // the speed.
            Velocity = ( to - mediator.GetPosition() ) * MoveSpeed;

            if ( Velocity.magnitude > MaxSpeed )
                Velocity *= MaxSpeed / Velocity.magnitude;

            mediator.SetVelocity( Velocity );
        }

        public void Drop()
        {
            if ( !IsPickedUp || Destroyed )
                return;

            IsPickedUp = false;
            pickedUpTile = null;
            mediator.PlayDropSfx();
            mediator.PlayDropAnimation();
            mediator.KinematicSet();

            // Snapping comes first because MoveBoardPoints reads the position that SnapToPosition
            // has just set.
            SnapToPosition();

            MoveBoardPoints();
            RevertTilesOfSameValue();
        }

        private void SnapToPosition()
        {
            // Outside the grid the position comes back unchanged, so the tile stays where it was
            // dropped.
            mediator.SetPosition( 
                  snappingGrid.GetSnappingPosition( mediator.GetPosition() - GameConstants.gridLowerLeftCorner ) 
                + GameConstants.gridLowerLeftCorner );
        }

        public void Combine( TileController target )
        {
            TileController tileToBeCombined;
            TileController tileKept;

            // The held tile is consumed and the other is kept. If neither is held, target is
            // consumed.
            if ( IsPickedUp )
            {
                tileToBeCombined = this;
                tileKept = target;
            }
            else
            {
                tileToBeCombined = target;
                tileKept = this;
            }

            if ( tileToBeCombined.Destroyed || tileKept.Destroyed )
                return;

            // Tiles combine only when this tile equals the target's tile.
            if ( !tile.Equals( target.tile ) )
                return;

            // Both are marked so that neither can take part in another pick-up, drop or combine.
            tileToBeCombined.Destroyed = true;
            tileKept.Destroyed = true;

            mediator.SetRendererInactive();
            mediator.PlayCombineSfx();

            // The board is told to move the consumed tile onto the kept one's cell before it is
            // redrawn.
            GlobalTileMover.tileMover.Move( tileToBeCombined.pos, tileKept.pos );
            mediator.UpdateBoard();

            mediator.DestroyCollisionObjects();

            // Runs while both controllers are still listed, so their colliders are restored too
            // before they are removed.
            RevertTilesOfSameValue();

            RemoveFromTileLists( tileToBeCombined );
            RemoveFromTileLists( tileKept );
        }

        private void MoveBoardPoints()
        {
            // Truncates toward zero: grid-local (1.7, 0.2) with width 1 gives Point(1, 0). The
            // Vector2 converts implicitly to a Vector3 with z set to 0.
            Point newPos = snappingGrid.GetSnappingPoint( mediator.GetPosition() - GameConstants.gridLowerLeftCorner );
            GlobalTileMover.tileMover.Move( pos, newPos );

            // Updated after the move so that a later Combine or drop starts from the new cell.
            pos = newPos;
        }

        private void RemoveFromTileLists( TileController tileController )
        {
            OnScreenTileList.Remove( tileController );
            List<TileController> sameValueTiles = TileControllerDictionary[tileController.tile];
            sameValueTiles.Remove( tileController );

            // Removing the emptied list keeps the dictionary free of empty keys.
            if ( sameValueTiles.Count == 0 )
                TileControllerDictionary.Remove( tileController.tile );
        }

        private void RevertTilesOfSameValue()
        {
            List<TileController> values;
            // Returns quietly when no controller is registered under this tile.
            TileControllerDictionary.TryGetValue( tile, out values );

            if ( values == null )
                return;

            foreach ( TileController tileController in TileControllerDictionary[tile] )
                tileController.mediator.SetColliderSize( new Vector2( 1, 1 ) );
        }

        public static void RestoreTileIfPickedUp()
        {
            if ( pickedUpTile != null )
                pickedUpTile.DropWithOutMoving();
        }

        /// <summary>
        /// Unlike Drop, there is no snapping and no board move, so the board stays as it was before
        /// the pick-up.
        /// </summary>
        private void DropWithOutMoving()
        {
            if ( !IsPickedUp || Destroyed )
                return;

            IsPickedUp = false;
            pickedUpTile = null;
            mediator.PlayDropSfx();
            mediator.PlayDropAnimation();
            mediator.KinematicSet();
            mediator.SetPosition( PickedUpPosition );
            RevertTilesOfSameValue();
        }

        public static void ClearAllTiles()
        {
            // Each view is destroyed through its mediator before both collections are emptied.
            foreach ( var tile in OnScreenTileList )
                tile.mediator.DestroySelf();

            OnScreenTileList.Clear();
            TileControllerDictionary.Clear();
        }
    }

    public class GlobalTileMover
    {
        /// <summary>
        /// Replaced by NewGame. Combine and MoveBoardPoints report board moves through it.
        /// </summary>
        public static TileMover tileMover;
    }

    public class TileSnappingGrid
    {
        private float tileWidth;

        private int xTiles;
        private int yTiles;
        private float gridWidth;
        private float gridLength;

        public void SetTileSideLength( float width )
        {
            this.tileWidth = width;
        }

        /// <summary>
        /// Reads tileWidth, so SetTileSideLength must be called first.
        /// </summary>
        public void InitializeGridWithDimensions( int xTiles, int yTiles )
        {
            this.xTiles = xTiles;
            this.yTiles = yTiles;

            gridWidth = xTiles * tileWidth;
            gridLength = yTiles * tileWidth;
        }

        public float GetWidth()
        {
            return gridWidth;
        }

        public float GetLength()
        {
            return gridLength;
        }

        /// <summary>
        /// Example with width 1: (2.3, 1.8) is in cell (2, 1) and snaps to (2.5, 1.5).
        /// </summary>
        public Vector2 GetSnappingPosition( Vector2 pos )
        {
            if ( OutOfBound( pos ) )
                return pos;

            var tileX = (int) ( pos.x / tileWidth );
            var tileY = (int) ( pos.y / tileWidth );

            var snappedX = tileX * tileWidth;
            var snappedY = tileY * tileWidth;

            return new Vector2( snappedX + tileWidth / 2,
                                snappedY + tileWidth / 2 );
        }

        private bool OutOfBound( Vector2 pos )
        {
            return ( pos.x < 0
                     || pos.y < 0 )
                   || ( pos.x > gridWidth - 0.0001
                        || pos.y > gridLength - 0.0001 );
        }

        public Point GetSnappingPoint( Vector3 pos )
        {
            // No bounds check. Values between -1 and 0 tile widths truncate to cell 0.
            return new Point( (int) ( pos.x / tileWidth ), (int) ( pos.y / tileWidth ) );
        }
    }

    /// <summary>
    /// Effects GameController cannot produce itself, plus the frame delta used by the countdown.
    /// </summary>
    public interface GameControllerMediator
    {
        void Initialize();
        void UpdateBoard();
        void PlayNextWaveSfx();
        void PlayWinSfx();
        void PlayLoseSfx();
        void EnableWinAnimation();
        void EnableLoseAnimation();
        void DisableWinAnimation();
        void DisableLoseAnimation();
        float GetDeltaTime();
    }

    /// <summary>
    /// Position, physics, collider, animation, sound and board-refresh hooks for one tile's view.
    /// </summary>
    public interface TileControllerMediator
    {
        Vector2 GetPosition();
        void SetPosition( Vector2 vector2 );
        float GetScaleX();
        float GetBoundSizeX();
        void SetRendererInactive();
        void PlayPickUpAnimation();
        void PlayPickUpSfx();
        void PlayDropSfx();
        void PlayDropAnimation();
        void PlayCombineSfx();
        void PlaySpawnAnimation();
        void SetColliderSize( Vector2 vector2 );
        Vector2 GetVelocity();
        void SetVelocity( Vector2 velocity );
        void KinematicUnset();
        void KinematicSet();
        void UpdateBoard();
        void DestroyCollisionObjects();
        void DestroySelf();
    }

    /// <summary>
    /// Builds one tile view: size and origin queries, instantiation, and setters for text, position
    /// and color.
    /// </summary>
    public interface TileCreatorMediator
    {
        float GetTileWidth();
        Vector2 GetGridLowerLeftCorner();
        void InstantiateTile();
        void AddTileToTileControllerDictionary( Tile tile, Point pos );
        void SetNewTile( GameObject newTile );
        void SetValueText( string valueText );
        void SetTilePosition( Vector2 position );
        void SetTileColor( Color32 tileColor );
    }
}
