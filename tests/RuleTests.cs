/*
 * Checks game rules as xUnit facts: circle and rectangle overlap, path planning and clear-line
 * checks, smooth turning, keyboard mapping, bullet damage, bullet removal at a wall, the deflect
 * arm animation and the battle AI's state changes. Most facts start a game through
 * GameTests.Start, change characters or input, then advance it with RunOneFrame or GameTests.Step
 * and read the result. Keyboard state is set through GameTests.Press and cleared afterwards, so a
 * test that presses keys must reset it even when an assertion fails.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace solvevo
{
    /// <summary>
    /// The rules the jobs rest on: hit boxes, path planning, turning, key mapping, bullets,
    /// deflection and the battle AI's escalation.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void CircleMeetsARectangleAtAnEdgeOrACornerButNotPastTheCorner()
        {
            // The circle spans 50 to 150 on each axis, so each rectangle below sits just inside or
            // just outside that reach.
            Circle circle = new Circle(new Vector2(100, 100), 50);
            // An edge crosses the circle with no corner inside it.
            Assert.True(circle.Intersects(new Rectangle(140, 0, 100, 200)));
            // The corner at (130, 130) is about 42.4 from the centre, under the radius of 50, so
            // the corner lies inside the circle.
            Assert.True(circle.Intersects(new Rectangle(130, 130, 100, 100)));
            // Within the bounding square but beyond the rounded corner.
            Assert.False(circle.Intersects(new Rectangle(140, 140, 100, 100)));
            // The left edge at x = 151 is one unit past the circle's rightmost point at 150.
            Assert.False(circle.Intersects(new Rectangle(151, 0, 100, 200)));
        }

        [Fact]
        public void PlotCourseGoesStraightWhenClearAndAroundAWall()
        {
            using (Game1 game = GameTests.Start(3))
            {
                Vector2 origin = new Vector2(game.world.worldOrigin[0], game.world.worldOrigin[1]);
                Vector2 clear = origin + new Vector2(2575, 700);
                // The goal comes first and the start second; with nothing in the way the course is
                // a single point, the goal itself.
                Assert.Equal(new List<Vector2> { clear }, game.Pathfinder.PlotCourse(clear, origin + new Vector2(2575, 247), game));

                // Building 1 stands between the two points.
                Vector2 start = origin + new Vector2(2100, 900);
                Vector2 goal = origin + new Vector2(2500, 900);
                Circle body = new Circle(start, 75);
                // A true success means something blocks the line, which is why AssertClear expects
                // false for each clear leg.
                Assert.True(game.Pathfinder.StraightShot(start, goal, body, game).success);
                List<Vector2> path = game.Pathfinder.PlotCourse(goal, start, game);
                Assert.True(path.Count > 1);
                // The course need only end within 10 units of the goal, not exactly on it.
                Assert.True(Vector2.Distance(path.Last(), goal) < 10);
                AssertClear(game, start, path);

                // Past the top end of the inner wall: the wall search starts where the blocked
                // leg began.
                start = origin + new Vector2(825, 125);
                goal = origin + new Vector2(1025, 725);
                path = game.Pathfinder.PlotCourse(goal, start, game);
                Assert.True(Vector2.Distance(path.Last(), goal) < 10);
                AssertClear(game, start, path);

                // Openings that fail leave no legs behind for the next one.
                start = origin + new Vector2(625, 1125);
                AssertClear(game, start, game.Pathfinder.PlotCourse(origin + new Vector2(2425, 825), start, game));
            }
        }

        /// <summary>
        /// Each leg of the path, from the start on, is clear of walls and cover.
        /// </summary>
        static void AssertClear(Game1 game, Vector2 from, List<Vector2> path)
        {
            // Legs are chained: the first runs from the start to the first point, and each later
            // one from the previous point.
            foreach (Vector2 point in path)
            {
                // The 75 radius matches the body used for the blocked check above, so each leg is
                // tested for the same width.
                Assert.False(game.Pathfinder.StraightShot(from, point, new Circle(from, 75), game).success);
                from = point;
            }
        }

        [Fact]
        public void SmoothRotationTurnsTheShorterWayAndStopsOnTheGoal()
        {
            Pathfinding pathfinding = new Pathfinding();
            float degrees(float radians) { return MathHelper.ToDegrees(radians); }
            // From 350 toward 10 the short way crosses 0, so one step of 5 gives 355, not 345.
            Assert.Equal(355f, degrees(pathfinding.SmoothRotation(MathHelper.ToRadians(350), MathHelper.ToRadians(10), 5)), 3);
            Assert.Equal(5f, degrees(pathfinding.SmoothRotation(MathHelper.ToRadians(10), MathHelper.ToRadians(-10), 5)), 3);
            // The goal is only 2 degrees away, so the turn stops at 92 instead of overshooting to
            // 95.
            Assert.Equal(92f, degrees(pathfinding.SmoothRotation(MathHelper.ToRadians(90), MathHelper.ToRadians(92), 5)), 3);
        }

        [Fact]
        public void KeyboardControllerMapsKeysToDirectionsFromTheFacing()
        {
            KeyboardController controller = new KeyboardController();
            try
            {
                GameTests.Press(Keys.W, Keys.D);
                // With facing 0, W together with D gives a diagonal of 45 degrees.
                Assert.Equal(45f, MathHelper.ToDegrees(controller.Movement(0)), 3);
                Assert.Equal(30, controller.ExtraRotation());
                GameTests.Press(Keys.W, Keys.S);
                // Opposite keys cancel, and Movement reports -1 rather than an angle.
                Assert.Equal(-1f, controller.Movement(0));
                // Facing -60 degrees (300), left adds 270 and wraps to 210.
                GameTests.Press(Keys.A);
                Assert.Equal(210f, MathHelper.ToDegrees(controller.Movement(MathHelper.ToRadians(-60))), 3);
            }
            finally
            {
                // Pressing nothing clears the shared key state, so later tests do not start with
                // keys held.
                GameTests.Press();
            }
        }

        [Fact]
        public void BulletHitsFourTimesHarderWhenItWouldPassNearTheCentre()
        {
            using (Game1 game = GameTests.Start(10))
            {
                game.movement = Vector2.Zero;
                BasicSoldier soldier = (BasicSoldier)game.characterList[2];
                float[] at = soldier.location;

                RegularBullet direct = new RegularBullet(game, new[] { at[0] + 60, at[1] }, 0, 0, 20, 1, Vector2.Zero);
                direct.Update(game.world);
                Assert.True(direct.intersected);
                // A damage-1 bullet leaves the soldier at 1 health after passing straight through
                // the centre.
                Assert.Equal(1, soldier.Health);

                // Health is set back to 5 so the graze's loss can be read on its own.
                soldier.Health = 5;
                // Offset 40 on both axes, this bullet passes off-centre and takes only its plain
                // damage of 1, leaving 4.
                RegularBullet graze = new RegularBullet(game, new[] { at[0] + 40, at[1] + 40 }, 0, 0, 20, 1, Vector2.Zero);
                graze.Update(game.world);
                Assert.True(graze.intersected);
                Assert.Equal(4, soldier.Health);
            }
        }

        [Fact]
        public void PlayerDropsABulletAtAWallWithoutSkippingTheNext()
        {
            using (Game1 game = GameTests.Start(3))
            {
                Martian player = (Martian)game.characterList[0];
                GameTests.Control(game);
                float wall = game.world.worldOrigin[1];
                // This bullet starts 20 from the wall, one step at speed 20, and is dropped on
                // reaching it.
                player.projectiles.Add(new RegularBullet(game, new[] { 100f, wall + 20 }, MathHelper.PiOver2, 0, 20, 1, Vector2.Zero));
                player.projectiles.Add(new RegularBullet(game, new[] { 100f, wall + 300 }, MathHelper.PiOver2, 0, 20, 1, Vector2.Zero));
                game.RunOneFrame();
                IProjectile next = Assert.Single(player.projectiles);
                // The second bullet moved once, from 300 to 280 past the wall, so removing the
                // first did not skip its update.
                Assert.Equal(wall + 280, next.location[1], 3);
            }
        }

        [Fact]
        public void DeflectPlaysTheDeflectArmThenReturnsToTheWalkArm()
        {
            using (Game1 game = GameTests.Start(3))
            {
                Martian player = (Martian)game.characterList[0];
                GameTests.Control(game);
                player.InputMessage("Deflect");
                game.RunOneFrame();
                // ContentManager hands back its cached texture for a path, so Assert.Same can
                // compare against a fresh Load.
                Assert.Same(game.Content.Load<Texture2D>("Martian\\MDeflectArmFromStatic"), player.imageArm);
                GameTests.Step(game, 24);
                // After 24 more frames the deflect animation has ended and the walk arm is back.
                Assert.Same(game.Content.Load<Texture2D>("Martian\\MWalkArm"), player.imageArm);
            }
        }

        [Fact]
        public void BattleAIGoesOnAlertAfterThreeSightingsAndToCombatAfterFiveKills()
        {
            using (Game1 game = GameTests.Start(10))
            {
                StandardBattleAI battleAI = new StandardBattleAI(Enumerable.Range(1, 7).ToList(), game);
                BasicSoldier watcher = (BasicSoldier)game.characterList[6];
                // Two sightings by a suspicious soldier keep the AI peaceful; the third moves it
                // to alert.
                watcher.suspicious = true;
                watcher.totalTimesPlayerSighted = 2;
                battleAI.Update();
                Assert.Equal(CombatState.peaceful, GameTests.Field<CombatState>(battleAI, "combatState"));
                watcher.totalTimesPlayerSighted = 3;
                battleAI.Update();
                Assert.Equal(CombatState.alert, GameTests.Field<CombatState>(battleAI, "combatState"));

                // Five of the seven watched soldiers lose all health; one frame lets the game
                // process that before the AI updates.
                for (int i = 1; i <= 5; i++)
                    game.characterList[i].Health = 0;
                game.RunOneFrame();
                for (int i = 0; i < 5; i++)
                    battleAI.Update();
                Assert.Equal(CombatState.combat, GameTests.Field<CombatState>(battleAI, "combatState"));
            }
        }
    }
}
