/*
 * Drives the real Game1 one frame at a time through RunOneFrame and checks its state after each
 * step. Keys are injected through MonoGame's non-public static Keyboard.SetKeys, and the player's
 * input is replaced by writing a TestController into Martian's private controller field. Private
 * fields are read back through Field<T>. The tests rely on a fixed layout of characterList: index
 * 0 is the player, 1 the first patrolling soldier and 2 the guard they move by hand. Parallel runs
 * are turned off because the injected keyboard state is static and would leak between games.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace solvevo
{
    /// <summary>
    /// One test a job of the game, each driving the real Game1 frame by frame.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Starts the real game and steps it the given number of frames.
        /// </summary>
        internal static Game1 Start(int frames)
        {
            // Releases every key before the game exists, so a key held by an earlier test, such as
            // Escape, cannot reach the new game's first update.
            Press();
            Game1 game = new Game1();
            // MonoGame's RunOneFrame initializes the game and loads its content on its first call,
            // so any state the tests read exists only after this step.
            Step(game, frames);
            return game;
        }

        internal static void Step(Game1 game, int frames)
        {
            // A count of zero or less runs no frames.
            for (int i = 0; i < frames; i++)
                game.RunOneFrame();
        }

        /// <summary>
        /// Sets the keys that MonoGame's keyboard reports as held, as its window events would.
        /// </summary>
        internal static void Press(params Keys[] keys)
        {
            // SetKeys is not public, so it is found by reflection. With no arguments, keys is an
            // empty array, so the list is empty and no key is held.
            typeof(Keyboard).GetMethod("SetKeys", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { new List<Keys>(keys) });
        }

        [Fact]
        public void StartPutsPlayerAtCentreSpawnsOneSoldierPerRouteAndEscQuits()
        {
            using (Game1 game = Start(10))
            {
                Martian player = Assert.IsType<Martian>(game.characterList[0]);
                Assert.Equal(0, game.playerIndex);
                // The player starts at (750, 475), half of the 1500 by 950 back buffer that the
                // draw test reads.
                Assert.Equal(new[] { 750f, 475f }, player.location);
                Assert.Equal(7, game.world.patrolLocations.Count);
                // Each of the seven patrol routes gets exactly one soldier.
                Assert.Equal(7, game.characterList.OfType<BasicSoldier>().Count());

                bool exiting = false;
                game.Exiting += (sender, e) => exiting = true;
                Press(Keys.Escape);
                // Escape is held for a single frame, then released before the assert so the key
                // does not carry into later frames.
                game.RunOneFrame();
                Press();
                Assert.True(exiting);
            }
        }
    
        /// <summary>
        /// Reads a private field of one of the game's objects.
        /// </summary>
        internal static T Field<T>(object owner, string name)
        {
            // Only instance fields that are not public and are declared on the owner's runtime
            // type are found. T must match the field's type, or the cast throws.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        [Fact]
        public void MoreThanThreeSuspiciousSoldiersRaiseTheAlert()
        {
            using (Game1 game = Start(10))
            {
                StandardBattleAI battleAI = Assert.IsType<StandardBattleAI>(game.battleAI);
                // The battle AI tracks soldiers by their characterList indices, which are 1 to 7,
                // after the player at 0.
                Assert.Equal(Enumerable.Range(1, 7), Field<List<int>>(battleAI, "soldiers"));
                List<BasicSoldier> soldiers = game.characterList.OfType<BasicSoldier>().ToList();
                for (int i = 0; i < 3; i++)
                    soldiers[i].suspicious = true;
                game.RunOneFrame();
                // Three suspicious soldiers are not enough, so the state stays peaceful after a
                // full update.
                Assert.Equal(CombatState.peaceful, Field<CombatState>(battleAI, "combatState"));

                soldiers[3].suspicious = true;
                game.RunOneFrame();
                // A fourth suspicious soldier changes the state within the same single frame.
                Assert.Equal(CombatState.alert, Field<CombatState>(battleAI, "combatState"));
            }
        }
    
        /// <summary>
        /// Puts a test controller in place of the player's keyboard and mouse.
        /// </summary>
        internal static TestController Control(Game1 game)
        {
            TestController controller = new TestController();
            // Start must already have run, because the field is set on the Martian at index 0.
            typeof(Martian).GetField("controller", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(game.characterList[0], controller);
            return controller;
        }

        static float[] Origin(Game1 game)
        {
            // A copy is taken, so later frames that change worldOrigin do not change this
            // snapshot.
            return (float[])game.world.worldOrigin.Clone();
        }

        [Fact]
        public void MoveScrollsTheWorldStopsAtWallsAndSprintsFaster()
        {
            using (Game1 game = Start(3))
            {
                Martian player = (Martian)game.characterList[0];
                TestController controller = Control(game);

                // Down: the world scrolls up by the step while the player stays put.
                controller.movement = -MathHelper.PiOver2;
                float[] before = Origin(game);
                game.RunOneFrame();
                // Walking moves 2 units a frame.
                Assert.Equal(2f, game.movement.Length(), 3);
                // The world origin moves by the step instead of the player, so worldOrigin[1]
                // drops by exactly 2.
                Assert.Equal(before[1] - 2f, game.world.worldOrigin[1], 3);
                Assert.Equal(new[] { 750f, 475f }, player.location);

                // Sprinting left speeds up past the walk and switches to the run sheets.
                controller.movement = 0;
                controller.fastMove = true;
                Step(game, 40);
                Assert.True(game.movement.Length() > 6f);
                // Content.Load returns its cached instance for the same asset name, so Assert.Same
                // checks which sheet is in use.
                Assert.Same(game.Content.Load<Texture2D>("Martian\\MRunLegs"), player.imageLegs);
                controller.fastMove = false;

                // Up against the top wall: the player stops short of it.
                controller.movement = MathHelper.PiOver2;
                // 150 frames of walking up are enough to reach the top wall, so the next frame can
                // be checked for a blocked move.
                Step(game, 150);
                before = Origin(game);
                game.RunOneFrame();
                Assert.Equal(0f, game.movement.Y);
                // The facing has followed the cursor straight above the player.
                Assert.Equal(MathHelper.PiOver2, player.rotation, 3);
                Assert.Equal(before[1], game.world.worldOrigin[1]);
                // The player's offset from the world's top edge stays at least 103 (30 + 75 - 2).
                Assert.True(player.location[1] - game.world.worldOrigin[1] >= 30 + 75 - 2);
            }
        }

        [Fact]
        public void AimedShotsFlyStopAtWallsAndKillSoldiers()
        {
            using (Game1 game = Start(10))
            {
                Martian player = (Martian)game.characterList[0];
                TestController controller = Control(game);
                controller.secondary = true;
                // Forty frames of aiming let the aim torso play to its last frame and stay there.
                Step(game, 40);
                Assert.Same(game.Content.Load<Texture2D>("Martian\\MAimTorso"), player.imageTorso);
                Assert.Equal(player.totalFramesTorso - 1, player.currentFrameTorso);

                // Facing up, a shot flies toward the top wall and is dropped there.
                controller.primary = true;
                game.RunOneFrame();
                controller.primary = false;
                // One frame with the trigger down adds exactly one bullet to the player's own
                // list.
                IProjectile bullet = Assert.Single(player.projectiles);
                float y = bullet.location[1];
                game.RunOneFrame();
                // Screen y falls going up, so the bullet has moved more than 15 units toward the
                // top wall in one frame.
                Assert.True(bullet.location[1] < y - 15);
                Step(game, 15);
                Assert.Empty(player.projectiles);

                // A soldier held between the player and the wall is hit until it dies.
                BasicSoldier soldier = (BasicSoldier)game.characterList[2];
                controller.primary = true;
                // The guard starts at health 5. It is moved back to (750, 320) every frame, 155
                // units straight above the player and in the line of fire, because its own update
                // would move it away. The loop stops on the first hit or after 60 frames.
                for (int i = 0; i < 60 && soldier.Health == 5; i++)
                {
                    soldier.location[0] = 750;
                    soldier.location[1] = 320;
                    game.RunOneFrame();
                }
                // Health from 1 to 4 shows a hit that did not kill.
                Assert.InRange(soldier.Health, 1, 4);
                for (int i = 0; i < 60 && soldier.Alive; i++)
                {
                    soldier.location[0] = 750;
                    soldier.location[1] = 320;
                    game.RunOneFrame();
                }
                Assert.False(soldier.Alive);
                Assert.True(soldier.Health <= 0);
            }
        }

        [Fact]
        public void WheelUpSwapsToTheHighEnergyRifle()
        {
            using (Game1 game = Start(3))
            {
                Martian player = (Martian)game.characterList[0];
                TestController controller = Control(game);
                controller.scroll = Direction.up;
                // The scroll is reported once, and the swap torso shows at once while gunSelected
                // is still 0.
                game.RunOneFrame();
                Assert.Same(game.Content.Load<Texture2D>("Martian\\MAltWeaponTorso"), player.imageTorso);
                Assert.Equal(0, player.gunSelected);
                Step(game, 60);
                // The selected gun only changes after the swap animation has run for some of the
                // next 60 frames.
                Assert.Equal(1, player.gunSelected);
                Assert.Same(game.Content.Load<Texture2D>("HER\\Walk"), player.imageGun);
            }
        }

        [Fact]
        public void TabMakesTheCameraLeadTowardTheCursor()
        {
            using (Game1 game = Start(3))
            {
                TestController controller = Control(game);
                controller.toggleView = true;
                // Tab is reported once, so the camera lead switches on for this frame only.
                game.RunOneFrame();
                // Cursor at (750, 0), assault rifle range 1.1.
                Assert.Equal(new Vector2(0, 475 / 1.1f), game.desiredViewport);
                // On the first frame the camera covers 1/35 of the way to its target. With a
                // target y of 475 / 1.1, about 431.8, it reaches about 12.34.
                Assert.Equal(game.desiredViewport.Y / 35, game.currentViewport.Y, 3);
                game.RunOneFrame();
                // The camera keeps easing toward the target on later frames.
                Assert.True(game.currentViewport.Y > game.desiredViewport.Y / 35);

                controller.toggleView = true;
                game.RunOneFrame();
                // A second toggle turns the lead off and sets the target back to zero.
                Assert.Equal(Vector2.Zero, game.desiredViewport);
            }
        }

        /// <summary>
        /// Holds a guard at the player's height, the given distance to the player's left, facing
        /// the player, for the given frames or until the condition holds.
        /// </summary>
        static BasicSoldier HoldGuard(Game1 game, float distance, int frames, System.Func<BasicSoldier, bool> until)
        {
            BasicSoldier soldier = (BasicSoldier)game.characterList[2];
            // The condition is tested before each frame, so if it already holds no frame runs.
            for (int i = 0; i < frames && !until(soldier); i++)
            {
                // The guard is placed again every frame so that its own movement and turning
                // cannot undo the setup.
                soldier.location[0] = 750 - distance;
                soldier.location[1] = 475;
                soldier.rotation = MathHelper.Pi;
                game.RunOneFrame();
            }
            return soldier;
        }

        [Fact]
        public void SoldiersPatrolAndFireAtAPlayerInSightButNotThroughWalls()
        {
            using (Game1 game = Start(10))
            {
                BasicSoldier walker = (BasicSoldier)game.characterList[1];
                float[] start = (float[])walker.location.Clone();
                Assert.NotEmpty(Field<List<Vector2>>(walker, "wayPoints"));
                Step(game, 30);
                // In 30 frames the walker moves more than 40 units from where it started.
                Assert.True(Vector2.Distance(new Vector2(start[0], start[1]), new Vector2(walker.location[0], walker.location[1])) > 40);

                // The inner wall stands between the player and a guard 875 to its left.
                BasicSoldier soldier = HoldGuard(game, 875, 10, s => false);
                Assert.False(soldier.suspicious);

                // At 375 units there is no wall in the way. The guard is held for up to 150 frames
                // until it has fired.
                soldier = HoldGuard(game, 375, 150, s => s.projectiles.Count > 0);
                Assert.True(soldier.suspicious);
                Assert.NotEmpty(soldier.projectiles);

                // Turned away, it loses sight and heads for the player's last known place.
                soldier.rotation = 0;
                game.RunOneFrame();
                // Losing sight adds the player's position, (750, 475), as the last waypoint.
                Assert.Equal(new Vector2(750, 475), Field<List<Vector2>>(soldier, "wayPoints").Last());
                // Back on the walk sheets, the arm loops all 35 frames again.
                Step(game, 12);
                Assert.Same(game.Content.Load<Texture2D>("Basic Soldier\\BSWalkTorso"), soldier.imageTorso);
                // The arm sheet has 35 frames again, not the aiming count.
                Assert.Equal(35, soldier.totalFramesArm);

                // At a route end with no path to the next point, the walker waits.
                Vector2 origin = new Vector2(game.world.worldOrigin[0], game.world.worldOrigin[1]);
                List<Vector2> route = game.world.patrolLocations[0];
                // Keeps only the first two points of route 0, so the route needs at least four
                // points beforehand.
                route.RemoveRange(2, 2);
                route[0] = origin + new Vector2(2025, 925);
                route[1] = origin + new Vector2(1125, 1525);
                walker.location[0] = route[0].X;
                walker.location[1] = route[0].Y;
                walker.suspicious = false;
                // Clearing the waypoints and the suspicious flag makes the walker plan from
                // scratch at the route's start point.
                Field<List<Vector2>>(walker, "wayPoints").Clear();
                game.RunOneFrame();
                // No path to the next point is found, so no waypoints are added and the walker
                // stays where it is.
                Assert.Empty(Field<List<Vector2>>(walker, "wayPoints"));
            }
        }

        [Fact]
        public void SoldiersBulletsCutThePlayersHealthUntilTheGameExits()
        {
            using (Game1 game = Start(10))
            {
                bool exiting = false;
                game.Exiting += (sender, e) => exiting = true;

                // A bullet that reaches the player either hits or is deflected, and either way
                // is spent.
                game.movement = Vector2.Zero;
                bool deflected = false;
                // Identical shots are retried up to 100 times, because the test only needs one of
                // them to leave health unchanged. Health is reset to 80 before each shot.
                for (int i = 0; i < 100 && !deflected; i++)
                {
                    game.characterList[0].Health = 80;
                    // The bullet starts 40 units right of the player, with rotation 0, accuracy 0,
                    // speed 20 and damage 1.
                    RegularBullet bullet = new RegularBullet(game, new[] { 790f, 475f }, 0, 0, 20, 1, Vector2.Zero);
                    bullet.Update(game.world);
                    Assert.True(bullet.intersected);
                    deflected = game.characterList[0].Health == 80;
                }
                Assert.True(deflected);

                game.characterList[0].Health = 3;
                // At health 3, the guard's fire is expected to bring health to zero and make the
                // game exit within 600 frames.
                HoldGuard(game, 375, 600, s => exiting);
                Assert.True(game.characterList[0].Health <= 0);
                Assert.True(exiting);
            }
        }

        [Fact]
        public void DrawShowsTheWorldTileAtTheOriginOverTheClearColour()
        {
            using (Game1 game = Start(3))
            {
                // The array matches the 1500 by 950 back buffer. The world's top edge must lie at
                // least 2 rows inside the buffer for both reads to be in range.
                Color[] pixels = new Color[1500 * 950];
                game.GraphicsDevice.GetBackBufferData(pixels);
                int top = (int)game.world.worldOrigin[1];
                // Two rows above the world's top edge, at column 750, only the clear colour shows.
                Assert.Equal(Color.CornflowerBlue, pixels[(top - 2) * 1500 + 750]);
                Assert.Equal(new Color(150, 110, 70), pixels[(top + 2) * 1500 + 750]);
            }
        }
    }

    /// <summary>
    /// Stands in for the player's keyboard and mouse; Scroll and ToggleView report once.
    /// </summary>
    class TestController : IController
    {
        /// <summary>
        /// Each flag is returned as it stands on every call, so it holds until the test clears it.
        /// </summary>
        internal bool primary, secondary, toggleView, fastMove;
        internal float movement = -1;
        internal Direction scroll = Direction.none;

        public bool PrimaryAction() { return primary; }
        public bool SecondaryAction() { return secondary; }
        public bool TertiaryAction() { return false; }
        public bool FastMove() { return fastMove; }
        /// <summary>
        /// The cursor is fixed at (750, 0), straight above the player at the top of the screen.
        /// </summary>
        public Vector2 ControllerLocation() { return new Vector2(750, 0); }
        /// <summary>
        /// The rotation is ignored, and the stored angle is returned as it is.
        /// </summary>
        public float Movement(float rotation) { return movement; }
        public int ExtraRotation() { return 0; }

        public Direction Scroll()
        {
            Direction scrolled = scroll;
            // The scroll is reset after reading, so one wheel step is reported only once.
            scroll = Direction.none;
            return scrolled;
        }

        public bool ToggleView()
        {
            bool toggled = toggleView;
            // The toggle is cleared after reading, so setting it once counts as a single press.
            toggleView = false;
            return toggled;
        }
    }
}
