/*
 * Plans a walking path around walls and cover for a mover and eases an angle toward a target.
 * PlotCourse first tests the straight line to the goal. If that line is blocked, it plans a
 * staircase of axis-aligned legs and dry-runs it with SuccessOfFutureAction. If the dry run fails,
 * it uses FindWallOpenings to slide past the blocking obstacle and tries a new staircase from each
 * opening. The probes move a Circle in fixed steps and test it against game.world.walls and,
 * except in LineOfSight, game.world.cover, so callers reset circle.Center to the current location
 * between legs. SmoothRotation stands apart from the path code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace solvevo
{
    /// <summary>
    /// Has no fields, so each call builds its own lists and reads only its arguments and the game's
    /// world.
    /// </summary>
    class Pathfinding
    {
        /// <summary>
        /// Returns the points to visit in order. A clear straight line yields just the goal.
        /// Otherwise the list holds each leg's end point and may repeat a point where a leg had no
        /// distance to cover. It comes back empty when the line is blocked, the staircase fails and
        /// no wall opening works.
        /// </summary>
        internal List<Vector2> PlotCourse(Vector2 goal, Vector2 location, Game1 mainGame)
        {
            List<Vector2> path = new List<Vector2>();
            Circle circle = new Circle(new Vector2(location.X, location.Y), 75);
            Waypoint shot = StraightShot(location, goal, circle, mainGame);
            // StraightShot puts its blocked flag in the Waypoint's success slot, so false here
            // means the straight line hit nothing and the goal can be walked to directly.
            if (!shot.success)
            {
                path.Add(goal);
                return path;
            }
            List<Waypoint> foundPath = new List<Waypoint>();
            // The probe circle is rebuilt at location so the staircase starts from the mover's own
            // position, whatever StraightShot did with the circle it was given.
            circle = new Circle(new Vector2(location.X, location.Y), 75);
            // These are absolute gaps per axis, and the first leg runs along the larger one. For
            // example, from (0,0) to (300,100) xDif 300 beats yDif 100, so the first move is
            // right. A tie picks the vertical axis.
            float xDif = Vector2.Distance(new Vector2(location.X, 0), new Vector2(goal.X, 0));
            float yDif = Vector2.Distance(new Vector2(0, location.Y), new Vector2(0, goal.Y));
            List<Direction> steps = new List<Direction>();
            Direction firstMove = Direction.none;
            if (xDif > yDif)
            {
                if (location.X > goal.X)
                    firstMove = Direction.left;
                else
                    firstMove = Direction.right;
                steps.Add(firstMove);
            }
            else
            {
                // A goal with a smaller Y counts as up, as in screen coordinates.
                if (location.Y > goal.Y)
                {
                    firstMove = Direction.up;
                }
                else
                {
                    firstMove = Direction.down;
                }
                steps.Add(firstMove);
            }
            // Adds four more legs that switch axis each time, always toward the goal, for five in
            // all. The (0,0) to (300,100) case plans right, down, right, down, right. Since
            // location and goal don't change in this loop, each axis keeps one direction.
            for (int i = 0; i < 4; i++)
            {
                if (steps[steps.Count()-1] != Direction.right && steps[steps.Count() - 1] != Direction.left)
                {
                    if (location.X > goal.X)
                        firstMove = Direction.left;
                    else
                        firstMove = Direction.right;
                    steps.Add(firstMove);
                }
                else if (steps[steps.Count() - 1] != Direction.up && steps[steps.Count() - 1] != Direction.down)
                {
                    if (location.Y > goal.Y)
                    {
                        firstMove = Direction.up;
                    }
                    else
                    {
                        firstMove = Direction.down;
                    }
                    steps.Add(firstMove);
                }
            }
            // The staircase is walked for real only when its dry run ends on a successful leg.
            // Repeated legs matter because each Check measures what is left to the goal. A right
            // leg blocked at x=150 backs off, the down leg changes row, and the next right leg
            // retries the rest from there. An unblocked first leg already reaches the goal's X, so
            // later legs on that axis cover no distance.
            if (SuccessOfFutureAction(steps, location, goal, circle, mainGame))
            {
                for (int i = 0; i < steps.Count(); i++)
                {
                    if (steps[i] == Direction.right)
                        foundPath.Add(CheckRight(location, goal, circle, mainGame));
                    else if (steps[i] == Direction.left)
                        foundPath.Add(CheckLeft(location, goal, circle, mainGame));
                    else if (steps[i] == Direction.up)
                        foundPath.Add(CheckUp(location, goal, circle, mainGame));
                    else if (steps[i] == Direction.down)
                        foundPath.Add(CheckDown(location, goal, circle, mainGame));
                    // Check methods start from circle.Center but size the leg from location, so
                    // both are moved to the leg's end before the next leg.
                    location = foundPath[foundPath.Count() - 1].location;
                    circle.Center = location;
                }
            }
            else
            {
                // cruise ends up holding the same directions as steps. It later grows with the
                // legs planned from each wall opening.
                List<Direction> cruise = new List<Direction>();
                // If no leg fails below, cruiseStart stays at (0,0) and the wall search starts
                // from the origin.
                Vector2 cruiseStart = new Vector2(0, 0);
                List<Waypoint> waypointTest = new List<Waypoint>();
                for (int i = 0; i < steps.Count(); i++)
                {
                    if (steps[i] == Direction.right)
                    {
                        waypointTest.Add(CheckRight(location, goal, circle, mainGame));
                        cruise.Add(Direction.right);
                    }
                    else if (steps[i] == Direction.left)
                    {
                        waypointTest.Add(CheckLeft(location, goal, circle, mainGame));
                        cruise.Add(Direction.left);
                    }
                    else if (steps[i] == Direction.up)
                    {
                        waypointTest.Add(CheckUp(location, goal, circle, mainGame));
                        cruise.Add(Direction.up);
                    }
                    else if (steps[i] == Direction.down)
                    {
                        waypointTest.Add(CheckDown(location, goal, circle, mainGame));
                        cruise.Add(Direction.down);
                    }
                    // A failed leg leaves location where that leg began and records it as
                    // cruiseStart, so the wall search starts from the last position before a
                    // blocked leg. A clear leg advances location as usual.
                    if (!waypointTest[waypointTest.Count() - 1].success)
                        cruiseStart = location;
                    else
                    {
                        location = waypointTest[waypointTest.Count() - 1].location;
                        circle.Center = location;
                    }
                }
                // Runs up to four rounds of wall following. Each round searches from cruiseStart
                // along the last direction in cruise and stops early once within 10 units of the
                // goal.
                for (int i = 0; i < 4; i++)
                {
                    List<Waypoint> followedWall = FindWallOpenings(cruise[cruise.Count() - 1], cruiseStart, circle, mainGame);
                    for (int j = 0; j < followedWall.Count(); j++)
                    {
                        // Openings whose side probe was blocked come back with success false and
                        // are skipped.
                        if(followedWall[j].success)
                        {
                            foundPath.Add(followedWall[j]);
                            // legsBefore marks where this opening's legs begin in cruise, so they
                            // can be cut off again if the dry run fails.
                            int legsBefore = cruise.Count();
                            // The new run starts with the opening's recorded direction, which is
                            // opposite to the side probe that found it. Six more legs follow that
                            // alternate axis toward the goal, as in the first staircase.
                            cruise.Add(followedWall[j].cameFrom);
                            for (int k = 0; k < 6; k++)
                            {
                                if (cruise[cruise.Count() - 1] != Direction.right && cruise[cruise.Count() - 1] != Direction.left)
                                {
                                    if (location.X > goal.X)
                                        cruise.Add(Direction.left);
                                    else
                                        cruise.Add(Direction.right);
                                }
                                else if (cruise[cruise.Count() - 1] != Direction.up && cruise[cruise.Count() - 1] != Direction.down)
                                {
                                    if (location.Y > goal.Y)
                                    {
                                        cruise.Add(Direction.up);
                                    }
                                    else
                                    {
                                        cruise.Add(Direction.down);
                                    }
                                }
                            }
                            // The search goes on from the opening, and the dry run replays the
                            // whole cruise list, earlier legs included, from there. A leg pointing
                            // away from the goal has a distance of zero or less and doesn't move.
                            location = foundPath[foundPath.Count() - 1].location;
                            circle.Center = location;
                            // The new staircase is kept only if its dry run ends clear. Otherwise
                            // the opening waypoint and its legs are taken back out and the next
                            // opening is tried.
                            if (SuccessOfFutureAction(cruise, location, goal, circle, mainGame))
                            {
                                for (int k = 0; k < cruise.Count(); k++)
                                {
                                    if (cruise[k] == Direction.right)
                                        foundPath.Add(CheckRight(location, goal, circle, mainGame));
                                    else if (cruise[k] == Direction.left)
                                        foundPath.Add(CheckLeft(location, goal, circle, mainGame));
                                    else if (cruise[k] == Direction.up)
                                        foundPath.Add(CheckUp(location, goal, circle, mainGame));
                                    else if (cruise[k] == Direction.down)
                                        foundPath.Add(CheckDown(location, goal, circle, mainGame));
                                    location = foundPath[foundPath.Count() - 1].location;
                                    circle.Center = location;
                                    // Walking stops as soon as a leg ends within 10 units of the
                                    // goal, and the remaining legs are not added.
                                    if (Vector2.Distance(location, goal) < 10)
                                        break;
                                }
                                // Only the first opening whose dry run succeeds is used in a
                                // round.
                                break;
                            }
                            else
                            {
                                foundPath.RemoveAt(foundPath.Count() - 1);
                                cruise.RemoveRange(legsBefore, cruise.Count() - legsBefore);
                            }
                        }
                    }
                    if (Vector2.Distance(location, goal) < 10)
                        break;
                }
            }
            // Only positions are returned; the success flags and directions are dropped.
            for (int i = 0; i< foundPath.Count(); i++)
            {
                path.Add(foundPath[i].location);
            }
            return path;
        }

        /// <summary>
        /// Moves the circle from its current center toward goal in steps of 5 along the line from
        /// location to goal, testing walls and then cover after each step. It takes the ceiling of
        /// distance/5 steps, so a 12-unit gap takes 3 steps and ends 3 units past the goal. It
        /// returns the center where it stopped, with Direction.none and the blocked flag in the
        /// success slot. When location equals goal the distance is 0 and no step is taken.
        /// </summary>
        internal Waypoint StraightShot(Vector2 location, Vector2 goal, Circle circle, Game1 game)
        {
            float distance = Vector2.Distance(location, goal);
            // This is the per-step offset pointing from goal back to location, scaled to 5. It is
            // subtracted below so the circle moves toward the goal.
            float xDifToTravel = (location.X - goal.X) / distance * 5;
            float yDifToTravel = (location.Y - goal.Y) / distance * 5;
            bool blocked = false;
            for (int i = 0; i < distance / 5; i++)
            {
                circle.Center -= new Vector2(xDifToTravel, yDifToTravel);
                for (int j = 0; j < game.world.walls.Count(); j++)
                {
                    if (circle.Intersects(game.world.walls[j]))
                    {
                        blocked = true;
                        break;
                    }
                }
                if (!blocked)
                {
                    for (int j = 0; j < game.world.cover.Count(); j++)
                    {
                        if (circle.Intersects(game.world.cover[j]))
                        {
                            blocked = true;
                            break;
                        }
                    }
                }
                if (blocked)
                {
                    break;
                }
            }
            return new Waypoint(circle.Center, Direction.none, blocked);
        }

        /// <summary>
        /// Steps exactly like StraightShot, but only walls stop the probe and cover is passed
        /// through. The success slot again carries the blocked flag.
        /// </summary>
        internal Waypoint LineOfSight(Vector2 location, Vector2 goal, Circle circle, Game1 game)
        {
            float distance = Vector2.Distance(location, goal);
            float xDifToTravel = (location.X - goal.X) / distance * 5;
            float yDifToTravel = (location.Y - goal.Y) / distance * 5;
            bool blocked = false;
            for (int i = 0; i < distance / 5; i++)
            {
                circle.Center -= new Vector2(xDifToTravel, yDifToTravel);
                for (int j = 0; j < game.world.walls.Count(); j++)
                {
                    if (circle.Intersects(game.world.walls[j]))
                    {
                        blocked = true;
                        break;
                    }
                }
                if (blocked)
                {
                    break;
                }
            }
            return new Waypoint(circle.Center, Direction.none, blocked);
        }

        /// <summary>
        /// Steps the circle right from its current center in 10-unit moves, testing walls and then
        /// cover. The number of steps is the ceiling of (goal.X - location.X)/10. If the goal is
        /// not to the right, that count is zero or less, no step runs and the waypoint reports
        /// success at the starting center. The waypoint records Direction.left, the side it came
        /// from.
        /// </summary>
        private Waypoint CheckRight(Vector2 location, Vector2 goal, Circle circle, Game1 game)
        {
            float distance = goal.X - location.X;
            bool blocked = false;
            bool success = true;
            // The loop runs while i < distance/10, so a 305-unit leg takes 31 steps and ends at
            // 310, 5 past the goal's X.
            for (int i = 0; i < distance / 10; i++)
            {
                circle.Center.X += 10;
                for (int j = 0; j < game.world.walls.Count(); j++)
                {
                    if (circle.Intersects(game.world.walls[j]))
                    {
                        blocked = true;
                        break;
                    }
                }
                if (!blocked)
                {
                    for (int j = 0; j < game.world.cover.Count(); j++)
                    {
                        if (circle.Intersects(game.world.cover[j]))
                        {
                            blocked = true;
                            break;
                        }
                    }
                }
                if (blocked)
                {
                    // After a hit the circle backs off by one tenth of the whole leg, but at least
                    // one step. For example, a 200-unit leg backs off 20 and a 50-unit leg 10.
                    circle.Center.X -= Math.Max(distance / 10, 10);
                    success = false;
                    break;
                }
            }
            return new Waypoint(circle.Center, Direction.left, success);
        }

        /// <summary>
        /// Mirrors CheckRight: it moves left by location.X - goal.X, backs off to the right on a
        /// hit and records Direction.right.
        /// </summary>
        private Waypoint CheckLeft(Vector2 location, Vector2 goal, Circle circle, Game1 game)
        {
            float distance = location.X - goal.X;
            bool blocked = false;
            bool success = true;
            for (int i = 0; i < distance / 10; i++)
            {
                circle.Center.X -= 10;
                for (int j = 0; j < game.world.walls.Count(); j++)
                {
                    if (circle.Intersects(game.world.walls[j]))
                    {
                        blocked = true;
                        break;
                    }
                }
                if (!blocked)
                {
                    for (int j = 0; j < game.world.cover.Count(); j++)
                    {
                        if (circle.Intersects(game.world.cover[j]))
                        {
                            blocked = true;
                            break;
                        }
                    }
                }
                if (blocked)
                {
                    circle.Center.X += Math.Max(distance / 10, 10);
                    success = false;
                    break;
                }
            }
            return new Waypoint(circle.Center, Direction.right, success);
        }

        /// <summary>
        /// Mirrors CheckRight on the Y axis: it moves toward smaller Y by location.Y - goal.Y,
        /// backs off downward on a hit and records Direction.down.
        /// </summary>
        private Waypoint CheckUp(Vector2 location, Vector2 goal, Circle circle, Game1 game)
        {
            float distance = location.Y - goal.Y;
            bool blocked = false;
            bool success = true;
            for (int i = 0; i < distance / 10; i++)
            {
                circle.Center.Y -= 10;
                for (int j = 0; j < game.world.walls.Count(); j++)
                {
                    if (circle.Intersects(game.world.walls[j]))
                    {
                        blocked = true;
                        break;
                    }
                }
                if (!blocked)
                {
                    for (int j = 0; j < game.world.cover.Count(); j++)
                    {
                        if (circle.Intersects(game.world.cover[j]))
                        {
                            blocked = true;
                            break;
                        }
                    }
                }
                if (blocked)
                {
                    circle.Center.Y += Math.Max(distance / 10, 10);
                    success = false;
                    break;
                }
            }
            return new Waypoint(circle.Center, Direction.down, success);
        }

        /// <summary>
        /// Moves toward larger Y by goal.Y - location.Y, backs off upward on a hit and records
        /// Direction.up.
        /// </summary>
        private Waypoint CheckDown(Vector2 location, Vector2 goal, Circle circle, Game1 game)
        {
            float distance = goal.Y - location.Y;
            bool blocked = false;
            bool success = true;
            for (int i = 0; i < distance / 10; i++)
            {
                circle.Center.Y += 10;
                for (int j = 0; j < game.world.walls.Count(); j++)
                {
                    if (circle.Intersects(game.world.walls[j]))
                    {
                        blocked = true;
                        break;
                    }
                }
                if (!blocked)
                {
                    for (int j = 0; j < game.world.cover.Count(); j++)
                    {
                        if (circle.Intersects(game.world.cover[j]))
                        {
                            blocked = true;
                            break;
                        }
                    }
                }
                if (blocked)
                {
                    circle.Center.Y -= Math.Max(distance / 10, 10);
                    success = false;
                    break;
                }
            }
            return new Waypoint(circle.Center, Direction.up, success);
        }

        /// <summary>
        /// Starts at location and moves along wallDirection in 10-unit steps, at most 200, until a
        /// wall or cover is hit. It then probes sideways past both ends of that obstacle to find a
        /// way round. It returns up to two waypoints: the side toward smaller coordinates is added
        /// only when clear, and the larger side is always added with its clear flag. Each waypoint
        /// records the direction opposite to its probe.
        /// </summary>
        private List<Waypoint> FindWallOpenings(Direction wallDirection, Vector2 location, Circle circle, Game1 game)
        {
            List<Waypoint> cruiseLine = new List<Waypoint>();
            circle.Center = location;
            if (wallDirection == Direction.right || wallDirection == Direction.left)
            {
                bool blocked = false;
                bool usedCover = false;
                int obstacleIndex = 0;
                int offset = 1;
                if (wallDirection == Direction.left)
                    offset = -1;
                // If nothing is hit in 200 steps, obstacleIndex stays 0, so the first wall's extent
                // is used below.
                for (int i = 0; i < 200; i++)
                {
                    circle.Center.X += 10 * offset;
                    for (int j = 0; j < game.world.walls.Count(); j++)
                    {
                        if (circle.Intersects(game.world.walls[j]))
                        {
                            blocked = true;
                            obstacleIndex = j;
                            break;
                        }
                    }
                    if (!blocked)
                    {
                        for (int j = 0; j < game.world.cover.Count(); j++)
                        {
                            if (circle.Intersects(game.world.cover[j]))
                            {
                                blocked = true;
                                usedCover = true;
                                obstacleIndex = j;
                                break;
                            }
                        }
                    }
                    if (blocked)
                        break;
                }
                // Only the obstacle's Y range is kept; the X of 0 and the width of 1 are not read
                // below.
                Rectangle collided;
                if (usedCover)
                    collided = new Rectangle(0, game.world.cover[obstacleIndex].Y, 1, game.world.cover[obstacleIndex].Height);
                else
                    collided = new Rectangle(0, game.world.walls[obstacleIndex].Y, 1, game.world.walls[obstacleIndex].Height);
                // These are the sideways distances from the contact point past each end of the
                // obstacle, plus 90 of clearance. An obstacle at Y 100 with height 200, hit with
                // the center at Y 180, gives 80+90=170 up and 300-180+90=210 down.
                float closestSpaceUp = (circle.Center.Y - collided.Y) + 90;
                float closestSpaceDown = (collided.Y + collided.Height - circle.Center.Y) + 90;
                Vector2 originalLocation = circle.Center;
                bool blockedUp = false;
                bool blockedDown = false;
                bool firstCheck = true;
                // Each side is probed in 20 equal steps, so 170 up moves 8.5 per step. The
                // obstacle just hit is left out of its own list because the circle already touches
                // it.
                if (closestSpaceUp > 0)
                {
                    for (int i = 0; i < 20; i++)
                    {
                        circle.Center.Y -= closestSpaceUp / 20;
                        for (int j = 0; j < game.world.walls.Count(); j++)
                        {
                            if((!usedCover && j != obstacleIndex && circle.Intersects(game.world.walls[j])) || (usedCover && circle.Intersects(game.world.walls[j])))
                            {                            
                                // The first wall hit on the way shifts the circle 50 back against
                                // the travel direction and the probe goes on. A second wall hit,
                                // or any other cover, blocks that side.
                                if (firstCheck)
                                {
                                    firstCheck = false;
                                    circle.Center.X -= 50 * offset;
                                }
                                else
                                {
                                    blockedUp = true;
                                    break;
                                }
                            }
                        }
                        if (blockedUp)
                            break;
                        for (int j = 0; j < game.world.cover.Count(); j++)
                        {
                            if((usedCover && j != obstacleIndex && circle.Intersects(game.world.cover[j])) || (circle.Intersects(game.world.cover[j]) && !usedCover))
                            {
                                blockedUp = true;
                                break;
                            }
                        }
                        if (blockedUp)
                            break;
                    }
                    if (!blockedUp)
                        cruiseLine.Add(new Waypoint(circle.Center, Direction.down, true));
                }
                // The down probe starts again from the contact point and gets its own one-time
                // 50-unit shift.
                circle.Center = originalLocation;
                firstCheck = true;
                if (closestSpaceDown > 0)
                {
                    for (int i = 0; i < 20; i++)
                    {
                        circle.Center.Y += closestSpaceDown / 20;
                        for (int j = 0; j < game.world.walls.Count(); j++)
                        {
                            if ((!usedCover && j != obstacleIndex && circle.Intersects(game.world.walls[j])) || (usedCover && circle.Intersects(game.world.walls[j])))
                            {
                                if (firstCheck)
                                {
                                    firstCheck = false;
                                    circle.Center.X -= 50 * offset;
                                }
                                else
                                {
                                    blockedDown = true;
                                    break;
                                }
                            }
                        }
                        if (blockedDown)
                            break;
                        for (int j = 0; j < game.world.cover.Count(); j++)
                        {
                            if ((usedCover && j != obstacleIndex && circle.Intersects(game.world.cover[j])) || (!usedCover && circle.Intersects(game.world.cover[j])))
                            {
                                blockedDown = true;
                                break;
                            }
                        }
                        if (blockedDown)
                            break;
                    }
                    bool success = false;
                    if (!blockedDown)
                        success = true;
                    cruiseLine.Add(new Waypoint(circle.Center, Direction.up, success));
                }
            }
            else if (wallDirection == Direction.down || wallDirection == Direction.up)
            {
                bool blocked = false;
                bool usedCover = false;
                int obstacleIndex = 0;
                int offset = 1;
                if (wallDirection == Direction.up)
                    offset = -1;
                // This is the same forward search as the horizontal case, stepping 10 along Y,
                // with up as the negative direction.
                for (int i = 0; i < 200; i++)
                {
                    circle.Center.Y += 10 * offset;
                    for (int j = 0; j < game.world.walls.Count(); j++)
                    {
                        if (circle.Intersects(game.world.walls[j]))
                        {
                            blocked = true;
                            obstacleIndex = j;
                            break;
                        }
                    }
                    if (!blocked)
                    {
                        for (int j = 0; j < game.world.cover.Count(); j++)
                        {
                            if (circle.Intersects(game.world.cover[j]))
                            {
                                blocked = true;
                                usedCover = true;
                                obstacleIndex = j;
                                break;
                            }
                        }
                    }
                    if (blocked)
                        break;
                }
                // The vertical case mirrors the horizontal one using the obstacle's X range. It
                // has no 50-unit shift, so any other obstacle blocks a side at once.
                Rectangle collided;
                if (usedCover)
                    collided = new Rectangle(game.world.cover[obstacleIndex].X, 1, game.world.cover[obstacleIndex].Width, 1);
                else
                    collided = new Rectangle(game.world.walls[obstacleIndex].X, 1, game.world.walls[obstacleIndex].Width, 1);
                // An obstacle at X 400 with width 100, hit with the center at X 430, gives
                // 30+90=120 to the left and 500-430+90=160 to the right.
                float closestSpaceLeft = (circle.Center.X - collided.X) + 90;
                float closestSpaceRight = (collided.X + collided.Width - circle.Center.X) + 90;
                Vector2 originalLocation = circle.Center;
                bool blockedLeft = false;
                bool blockedRight = false;
                if (closestSpaceLeft > 0)
                {
                    for (int i = 0; i < 20; i++)
                    {
                        circle.Center.X -= closestSpaceLeft / 20;
                        for (int j = 0; j < game.world.walls.Count(); j++)
                        {
                            if ((!usedCover && j != obstacleIndex && circle.Intersects(game.world.walls[j])) || (usedCover && circle.Intersects(game.world.walls[j])))
                            {
                                blockedLeft = true;
                                break;
                            }
                        }
                        if (blockedLeft)
                            break;
                        for (int j = 0; j < game.world.cover.Count(); j++)
                        {
                            if ((usedCover && j != obstacleIndex && circle.Intersects(game.world.cover[j])) || (circle.Intersects(game.world.cover[j]) && !usedCover))
                            {
                                blockedLeft = true;
                                break;
                            }
                        }
                        if (blockedLeft)
                            break;
                    }
                    if (!blockedLeft)
                        cruiseLine.Add(new Waypoint(circle.Center, Direction.right, true));
                }
                circle.Center = originalLocation;
                if (closestSpaceRight > 0)
                {
                    for (int i = 0; i < 20; i++)
                    {
                        circle.Center.X += closestSpaceRight / 20;
                        for (int j = 0; j < game.world.walls.Count(); j++)
                        {
                            if ((!usedCover && j != obstacleIndex && circle.Intersects(game.world.walls[j])) || (usedCover && circle.Intersects(game.world.walls[j])))
                            {
                                blockedRight = true;
                                break;
                            }
                        }
                        if (blockedRight)
                            break;
                        for (int j = 0; j < game.world.cover.Count(); j++)
                        {
                            if ((usedCover && j != obstacleIndex && circle.Intersects(game.world.cover[j])) || (!usedCover && circle.Intersects(game.world.cover[j])))
                            {
                                blockedRight = true;
                                break;
                            }
                        }
                        if (blockedRight)
                            break;
                    }
                    bool success = false;
                    if (!blockedRight)
                        success = true;
                    cruiseLine.Add(new Waypoint(circle.Center, Direction.left, success));
                }
            }
            return cruiseLine;
        }

        /// <summary>
        /// Dry-runs the legs from location, moving location and the circle to each leg's end just
        /// as PlotCourse does. It reports only whether the last leg succeeded, so earlier blocked
        /// legs count only through where they left the circle. Any direction other than right, left
        /// or up is run as down. An empty list has no last waypoint, and indexing it throws.
        /// </summary>
        private bool SuccessOfFutureAction(List<Direction> steps, Vector2 location, Vector2 goal, Circle circle, Game1 game)
        {
            List<Waypoint> foundPath = new List<Waypoint>();
            bool succeeds = true;
            for (int i = 0; i < steps.Count(); i++)
            {
                if (steps[i] == Direction.right)
                    foundPath.Add(CheckRight(location, goal, circle, game));
                else if (steps[i] == Direction.left)
                    foundPath.Add(CheckLeft(location, goal, circle, game));
                else if (steps[i] == Direction.up)
                    foundPath.Add(CheckUp(location, goal, circle, game));
                else
                    foundPath.Add(CheckDown(location, goal, circle, game));
                location = foundPath[foundPath.Count() - 1].location;
                circle.Center = location;
            }
            if (!foundPath[foundPath.Count() - 1].success)
                succeeds = false;
            return succeeds;
        }

        /// <summary>
        /// Turns currentRotation toward rotationGoal by at most speed degrees per call and returns
        /// the new angle in radians. Both angles are first brought into 0 to 360 degrees. A
        /// negative angle -a becomes 360 - a, so -30° becomes 330°, and one full turn is taken off
        /// anything above 360°.
        /// </summary>
        internal float SmoothRotation(float currentRotation, float rotationGoal, float speed)
        {
            if (currentRotation < 0)
            {
                currentRotation *= -1;
                currentRotation = MathHelper.ToRadians(180 - MathHelper.ToDegrees(currentRotation) + 180);
            }
            if (rotationGoal < 0)
            {
                rotationGoal *= -1;
                rotationGoal = MathHelper.ToRadians(180 - MathHelper.ToDegrees(rotationGoal) + 180);
            }
            if (currentRotation > MathHelper.ToRadians(360))
                currentRotation = currentRotation - MathHelper.ToRadians(360);
            if (rotationGoal > MathHelper.ToRadians(360))
                rotationGoal = rotationGoal - MathHelper.ToRadians(360);
            // The step is speed degrees, cut to the raw difference when that is smaller, so the
            // angle lands on the goal when the two are close on the same side of 0°.
            float distanceBetween = MathHelper.ToRadians(speed);
            if (Math.Abs(currentRotation - rotationGoal) < MathHelper.ToRadians(speed))
                distanceBetween = Math.Abs(currentRotation - rotationGoal);
            // The angle turns up when the goal is less than 180° above it, or more than 180° below
            // it so the short way crosses 0°. Otherwise it turns down, which includes an exact
            // 180° gap; for example, 350° toward 10° adds the step. The result isn't wrapped: 2°
            // toward 300° at speed 5 returns -3°, and 358° toward 2° returns 363°. The next call
            // brings these back to 357° and 3°.
            if ((Math.Abs(MathHelper.ToDegrees(currentRotation) - MathHelper.ToDegrees(rotationGoal)) < 180 && currentRotation < rotationGoal) || (Math.Abs(MathHelper.ToDegrees(currentRotation) - MathHelper.ToDegrees(rotationGoal)) > 180 && currentRotation > rotationGoal))
                return currentRotation + distanceBetween;
            else
                return currentRotation - distanceBetween;
        }
    }
}
