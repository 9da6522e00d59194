/*
 * Runs one enemy soldier on each game update. It keeps the soldier's screen position in step with
 * the scrolling world, walks a patrol or guards a post, turns and fires at the player once
 * spotted, and drives separate torso, arm, leg and gun sprite-sheet frames. Update is the single
 * entry point and works in a fixed order: world scroll, route planning, waypoint movement, combat
 * or look-around, detection, animation state, frame advance and projectiles. The active sprite
 * sheet is found by comparing texture references with Content.Load results, which works because
 * the content manager returns the same cached instance for a given asset name. Once health drops
 * to zero or below, a one-off death setup runs, and after that the AI and movement no longer run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace solvevo
{
    class BasicSoldier : ICharacter
    {
        /// <summary>
        /// Supplies the content manager, pathfinder, world walls, character list and the per-update
        /// scroll vector that Update reads throughout.
        /// </summary>
        Game1 mainGame;
        
        /// <summary>
        /// Its bestAccuracy, decreaseRate, firingSpeed and folder drive aiming, firing and the
        /// choice of gun sprite sheet.
        /// </summary>
        internal IGun gun;

        /// <summary>
        /// Sheets currently shown for each body part; Update swaps them and tells which one is
        /// active by reference comparison with cached Content.Load results.
        /// </summary>
        internal Texture2D imageTorso, imageArm, imageLegs, imageGun;

        /// <summary>
        /// Value passed to gun.Fire; it starts at gun.bestAccuracy, rises by gun.decreaseRate while
        /// aimed fire goes on and drops back to bestAccuracy whenever the aim breaks.
        /// </summary>
        float currentAccuracy;

        /// <summary>
        /// Frame indices into each sheet; after each advance the gun frame copies the torso frame.
        /// </summary>
        internal int currentFrameTorso = 0, currentFrameArm = 0, currentFrameLegs = 0, currentFrameGun = 0;

        CombatAssignments combatAssignment = CombatAssignments.none;

        /// <summary>
        /// Behaviour chosen by the AI part of Update; the animation part then steers sheets and
        /// frames toward it.
        /// </summary>
        TorsoAction torsoAction = TorsoAction.none;
        LegsAction legsAction = LegsAction.still;
        
        /// <summary>
        /// Patrol points in screen coordinates; a single point makes a stationary guard post, and
        /// more than one makes the soldier walk the points end to end and back.
        /// </summary>
        List<Vector2> patrolRoute = new List<Vector2>();
        /// <summary>
        /// Path points still to walk; index 0 is the current target and is removed once reached.
        /// </summary>
        List<Vector2> wayPoints = new List<Vector2>();
        /// <summary>
        /// Player position at the last update the player was seen, shifted with the world so it
        /// stays valid while the view scrolls.
        /// </summary>
        Vector2 lastKnownLocation = new Vector2(0, 0);

        internal List<Layer> drawOrder = new List<Layer>();
        internal List<IProjectile> projectiles = new List<IProjectile>();

        List<Direction> possibleDirections = new List<Direction>();

        /// <summary>
        /// Screen position as [x, y]; CharacterLocation hands out this same array.
        /// </summary>
        internal float[] location = new float[2];
        /// <summary>
        /// Facing angle in radians; the soldier faces opposite the angle's unit vector, so 0 faces
        /// negative X and 180 degrees faces positive X.
        /// </summary>
        internal float rotation = 0;
        float goalRotation = 0;

        /// <summary>
        /// Frame counts of the current sheets: 35 for walk sheets, 6 for aim, 11 for arm
        /// transitions and death.
        /// </summary>
        internal int totalFramesTorso = 35, totalFramesArm = 35, totalFramesLegs = 35, totalFramesGun = 35;

        /// <summary>
        /// Sightings count each return of the player into view; spotted-for rises on each update in
        /// view and falls on each update out of view; time-since counts updates out of view.
        /// </summary>
        internal int totalTimesPlayerSighted = 0, playerBeenSpottedFor = 0, timeSincePlayerLastSeen = 0;

        int timeSinceLastShot = 0;

        /// <summary>
        /// Counts updates so that sprite frames advance only on every second update.
        /// </summary>
        int animationSpace = 0;
        /// <summary>
        /// Any value of zero or less counts as fatal in Update.
        /// </summary>
        int health = 5;
        /// <summary>
        /// Update counter for a stationary guard's look direction; a new direction is drawn when it
        /// is 0, and it wraps at 400.
        /// </summary>
        int timeActing = 0;

        /// <summary>
        /// True while the arm is in its primary walking pose; it flips when a transition between
        /// the primary and secondary arm sheets starts.
        /// </summary>
        bool armPrimary = true;
        /// <summary>
        /// Set when the player is noticed; nothing in this class clears it, so once set the soldier
        /// stays in combat mode.
        /// </summary>
        internal bool suspicious = false;
        /// <summary>
        /// Stop the every-other-update frame advance for that part, either to hold a pose or
        /// because Update is already stepping that frame itself.
        /// </summary>
        bool pauseLegs = false, pauseTorso = false;
        /// <summary>
        /// Set when a path to the last known player position came back empty, so the search isn't
        /// replanned on every update; reset on the next sighting.
        /// </summary>
        bool triedMovement = false;

        /// <summary>
        /// Stays true until the first update with zero or less health sets up the death sheets.
        /// </summary>
        bool alive = true;

        /// <summary>
        /// patrol must hold at least one point, since the soldier is placed on its first point; the
        /// list itself is stored and shifted in place as the world scrolls.
        /// </summary>
        internal BasicSoldier(Game1 game, List<Vector2> patrol)
        {
            mainGame = game;

            gun = new AssaultRifle();

            currentAccuracy = gun.bestAccuracy;

            projectiles.Clear();

            mainGame.Content.Load<Texture2D>("Basic Soldier\\BSAimTorso");
            imageTorso = mainGame.Content.Load<Texture2D>("Basic Soldier\\BSWalkTorso");
            imageArm = mainGame.Content.Load<Texture2D>("Basic Soldier\\BSWalkArmPrimary");
            imageLegs = mainGame.Content.Load<Texture2D>("Basic Soldier\\BSWalkLegs");
            imageGun = mainGame.Content.Load<Texture2D>(gun.folder + "\\Walk");

            patrolRoute = patrol;

            location[0] = patrolRoute[0].X;
            location[1] = patrolRoute[0].Y;

            drawOrder.Clear();
            drawOrder.Add(Layer.arm);
            drawOrder.Add(Layer.torso);
            drawOrder.Add(Layer.gun);
            drawOrder.Add(Layer.head);
        }

        /// <summary>
        /// Called once per game update; every timer here (shot cooldown, look-around, sight
        /// counters, animation pacing) counts in these calls.
        /// </summary>
        public void Update()
        {
            // The world scrolls by mainGame.movement, so each screen-space point is moved by the
            // opposite amount; position and last known player spot shift even after death, which
            // keeps the body fixed on the map.
            location[0] -= mainGame.movement.X;
            location[1] -= mainGame.movement.Y;

            lastKnownLocation -= mainGame.movement;

            if (health > 0)
            {
                // Patrol points scroll only while alive; after death nothing reads them.
                for (int i = 0; i < patrolRoute.Count(); i++)
                {
                    patrolRoute[i] -= mainGame.movement;
                }

                // Only walking patrols plan here. A whole pass of the route is planned only when
                // the previous one is used up and the soldier is within 50 of an end point;
                // between the ends with no waypoints, nothing is planned.
                if (!suspicious && patrolRoute.Count() > 1)
                {
                    if (wayPoints.Count() <= 0 && patrolRoute.Count() > 0)
                    {
                        // Near the first point the route is planned forward; with points A, B, C
                        // the legs run from the soldier to B, then from the end of that path to C.
                        if (Vector2.Distance(new Vector2(location[0], location[1]), patrolRoute[0]) < 50)
                        {
                            Vector2 start = new Vector2(location[0], location[1]);
                            
                            for (int i = 0; i < patrolRoute.Count() - 1; i++) // Loops through patrol waypoints,
                            {                                                 // plotting a course between them.
                                // PlotCourse takes the destination first and the start second.
                                // Each leg starts from the last waypoint added so far, which
                                // chains the legs together; while no leg has come back with a
                                // path, the next leg starts from the soldier.
                                List<Vector2> courseRoute = mainGame.Pathfinder.PlotCourse(patrolRoute[i + 1], start, mainGame);

                                for (int j = 0; j < courseRoute.Count(); j++)
                                {
                                    wayPoints.Add(courseRoute[j]);
                                }

                                if (wayPoints.Count() > 0)
                                    start = wayPoints[wayPoints.Count() - 1];
                            }
                        }
                        else if (Vector2.Distance(new Vector2(location[0], location[1]), patrolRoute[patrolRoute.Count() - 1]) < 50)
                        {
                            Vector2 start = new Vector2(location[0], location[1]);

                            for (int i = 0; i < patrolRoute.Count() - 1; i++) // Loops through patrol waypoints,
                            {                                                 // plotting a course between them.
                                List<Vector2> courseRoute = mainGame.Pathfinder.PlotCourse(patrolRoute[patrolRoute.Count() - (i + 2)], start, mainGame);

                                for (int j = 0; j < courseRoute.Count(); j++)
                                {
                                    wayPoints.Add(courseRoute[j]);
                                }

                                if (wayPoints.Count() > 0)
                                    start = wayPoints[wayPoints.Count() - 1];
                            }
                        }
                    }
                }

                // Any waypoints, whether from a patrol, a return to post or a search, are walked
                // here.
                if (wayPoints.Count() > 0)
                {
                    legsAction = LegsAction.move;

                    float rotationX = location[0] - wayPoints[0].X;
                    float rotationY = location[1] - wayPoints[0].Y;

                    // Atan2 of soldier minus target matches the facing convention, so turning to
                    // this angle faces the waypoint.
                    goalRotation = (float)Math.Atan2(rotationY, rotationX);

                    Vector2 movement = new Vector2(0, 0);
                    // Steps 2 units along the current rotation, not the goal, so the soldier keeps
                    // moving while it turns; (-2, 0) rotated by r is (-2cos r, -2sin r), which
                    // heads at the target once r equals the goal.
                    movement += Vector2.Transform(new Vector2(-2, 0), Matrix.CreateRotationZ(rotation));

                    location[0] += movement.X;
                    location[1] += movement.Y;

                    // Shifted after the step, the same scroll correction that is applied to the
                    // position.
                    for (int i = 0; i < wayPoints.Count(); i++)
                    {
                        wayPoints[i] -= mainGame.movement;
                    }
                    
                    // && binds before ||, so an intermediate waypoint counts as reached within 50
                    // units, which rounds corners, while the final one needs to be within 5.
                    if (Vector2.Distance(new Vector2(location[0], location[1]), wayPoints[0]) <= 50 && wayPoints.Count() > 1 || Vector2.Distance(new Vector2(location[0], location[1]), wayPoints[0]) <= 5)
                        wayPoints.RemoveAt(0);
                }

                // A stationary guard with nothing to walk rests its legs, and if it is more than
                // 10 units off its post it plans a path back.
                if (!suspicious && patrolRoute.Count() == 1 && wayPoints.Count() == 0)
                {
                    legsAction = LegsAction.still;

                    if (Vector2.Distance(new Vector2(location[0], location[1]), patrolRoute[0]) >= 10 && wayPoints.Count() == 0)
                    {
                        List<Vector2> courseRoute = mainGame.Pathfinder.PlotCourse(patrolRoute[0], new Vector2(location[0], location[1]), mainGame);

                        for (int i = 0; i < courseRoute.Count; i++)
                        {
                            wayPoints.Add(courseRoute[i]);
                        }
                    }
                }
                else if (suspicious)
                {
                    // Both angles are mapped into 0 to 2π before comparing: a negative angle
                    // becomes 2π minus its size, so -90 degrees becomes 270. goalRotation is
                    // rewritten in place and keeps that range afterwards.
                    float storedRotation = rotation;

                    if (storedRotation < 0)
                    {
                        storedRotation *= -1;
                        storedRotation = MathHelper.ToRadians(180 - MathHelper.ToDegrees(storedRotation) + 180);
                    }

                    if (goalRotation < 0)
                    {
                        goalRotation *= -1;
                        goalRotation = MathHelper.ToRadians(180 - MathHelper.ToDegrees(goalRotation) + 180);
                    }
                    
                    if (storedRotation > MathHelper.ToRadians(360))
                        storedRotation = MathHelper.ToRadians(storedRotation - 360);

                    if (goalRotation > MathHelper.ToRadians(360))
                        goalRotation = MathHelper.ToRadians(goalRotation - 360);

                    // The cooldown counts every suspicious update, seen or not, so the first shot
                    // after the player comes back into view can be immediate.
                    timeSinceLastShot++;

                    // The player counts as seen when within 90 degrees either side of the facing
                    // and LineOfSight, taken from a radius-10 circle around the soldier, returns
                    // success false.
                    if (FacingTowards(new Vector2(mainGame.characterList[mainGame.playerIndex].CharacterLocation[0], mainGame.characterList[mainGame.playerIndex].CharacterLocation[1]), 90) && !mainGame.Pathfinder.LineOfSight(new Vector2(location[0], location[1]), new Vector2(mainGame.characterList[mainGame.playerIndex].CharacterLocation[0], mainGame.characterList[mainGame.playerIndex].CharacterLocation[1]), new Circle(new Vector2(location[0], location[1]), 10), mainGame).success)
                    {
                        float rotationX = location[0] - mainGame.characterList[mainGame.playerIndex].CharacterLocation[0];
                        float rotationY = location[1] - mainGame.characterList[mainGame.playerIndex].CharacterLocation[1];
                        
                        goalRotation = (float)Math.Atan2(rotationY, rotationX) - MathHelper.ToRadians(1.75f);

                        // A fresh sighting cancels any search path and allows a new search once
                        // the player is lost again.
                        triedMovement = false;
                        wayPoints.Clear();
                        
                        // Counts only the change from unseen to seen, because
                        // timeSincePlayerLastSeen is above 0 only after at least one update out of
                        // view.
                        if (timeSincePlayerLastSeen > 0)
                            totalTimesPlayerSighted++;

                        timeSincePlayerLastSeen = 0;
                        playerBeenSpottedFor++;

                        if (legsAction != LegsAction.still)
                            legsAction = LegsAction.still;

                        // Switching to aim takes up this update. Shots are considered from the
                        // next update on, and only when the goal is within 15 degrees of the
                        // facing; 345 covers wraparound, so facing 355 with a goal of 5 differs by
                        // 350 and passes.
                        if (torsoAction != TorsoAction.aim)
                            torsoAction = TorsoAction.aim;
                        else if (Math.Abs(goalRotation - storedRotation) <= MathHelper.ToRadians(15) || Math.Abs(goalRotation - storedRotation) >= MathHelper.ToRadians(345))
                        {
                            // Fires only while the aim sheet is on its last frame, where the aim
                            // animation holds. With a best of 5 and a rate of 3, the value goes 8,
                            // 11, up to 26, then stops because 26 is not below 25.
                            if (currentFrameTorso == totalFramesTorso - 1 && imageTorso == mainGame.Content.Load<Texture2D>("Basic Soldier\\BSAimTorso"))
                            {
                                if (currentAccuracy < gun.bestAccuracy + 20)
                                    currentAccuracy += gun.decreaseRate;

                                // Shots are spaced at least gun.firingSpeed updates apart; the
                                // counter restarts after each shot.
                                if (timeSinceLastShot >= gun.firingSpeed)
                                {
                                    gun.Fire(this, currentAccuracy, mainGame);

                                    timeSinceLastShot = 0;
                                }
                            }
                            else currentAccuracy = gun.bestAccuracy;
                        }
                        else currentAccuracy = gun.bestAccuracy;
                        
                        // Kept as the search target for when the player leaves view.
                        lastKnownLocation = new Vector2(mainGame.characterList[mainGame.playerIndex].CharacterLocation[0], mainGame.characterList[mainGame.playerIndex].CharacterLocation[1]);
                    }
                    else
                    {
                        // Out of view, the torso lowers, and if the soldier has no path and hasn't
                        // already failed, it plans a path to the last known player position.
                        playerBeenSpottedFor--;
                        timeSincePlayerLastSeen++;

                        if (torsoAction != TorsoAction.none)
                            torsoAction = TorsoAction.none;

                        if (wayPoints.Count() == 0 && !triedMovement)
                        {
                            List<Vector2> courseRoute = mainGame.Pathfinder.PlotCourse(lastKnownLocation, new Vector2(location[0], location[1]), mainGame);

                            // An empty path sets triedMovement so the planner isn't asked again on
                            // every update; a successful plan is walked by the movement block on
                            // the next update.
                            if (courseRoute.Count() == 0)
                                triedMovement = true;

                            for (int i = 0; i < courseRoute.Count(); i++)
                            {
                                wayPoints.Add(courseRoute[i]);
                            }
                        }
                    }
                }

                // Near a waypoint (under 50 units) the speed value passed to SmoothRotation jumps
                // from 2.5 to 180, so the soldier turns sharply at corners.
                if (rotation != goalRotation)
                {
                    float speed = 2.5f;

                    if (wayPoints.Count() > 0 && Vector2.Distance(new Vector2(location[0], location[1]), wayPoints[0]) < 50)
                        speed = 180;

                    rotation = mainGame.Pathfinder.SmoothRotation(rotation, goalRotation, speed);
                }

                if (!suspicious && patrolRoute.Count() == 1)
                {
                    // Filled only while empty, and nothing empties it, so the wall probe runs
                    // once, from wherever the guard stands the first time this block runs.
                    if (possibleDirections.Count() == 0)
                    {
                        bool blocked = false;

                        // Each probe is a 300 by 50 box reaching out from the soldier in one
                        // direction and centred across its position; a direction is open when no
                        // wall rectangle intersects its box.
                        Rectangle testCollisionRight = new Rectangle((int)location[0], (int)location[1] - 25, 300, 50);
                        Rectangle testCollisionLeft = new Rectangle((int)location[0] - 300, (int)location[1] - 25, 300, 50);
                        Rectangle testCollisionUp = new Rectangle((int)location[0] - 25, (int)location[1] - 300, 50, 300);
                        Rectangle testCollisionDown = new Rectangle((int)location[0] - 25, (int)location[1], 50, 300);

                        for (int i = 0; i < mainGame.world.walls.Count(); i++)
                        {
                            if (testCollisionRight.Intersects(mainGame.world.walls[i]))
                            {
                                blocked = true; 
                                break;
                            }
                        }

                        if (!blocked)
                            possibleDirections.Add(Direction.right);

                        blocked = false;

                        for (int i = 0; i < mainGame.world.walls.Count(); i++)
                        {
                            if (testCollisionLeft.Intersects(mainGame.world.walls[i]))
                            {
                                blocked = true; 
                                break;
                            }
                        }

                        if (!blocked)
                            possibleDirections.Add(Direction.left);

                        blocked = false;

                        for (int i = 0; i < mainGame.world.walls.Count(); i++)
                        {
                            if (testCollisionUp.Intersects(mainGame.world.walls[i]))
                            {
                                blocked = true; 
                                break;
                            }
                        }

                        if (!blocked)
                            possibleDirections.Add(Direction.up);

                        blocked = false;

                        for (int i = 0; i < mainGame.world.walls.Count(); i++)
                        {
                            if (testCollisionDown.Intersects(mainGame.world.walls[i]))
                            {
                                blocked = true; 
                                break;
                            }
                        }

                        if (!blocked)
                            possibleDirections.Add(Direction.down);

                        // If all four directions are blocked, right is used so that random.Next
                        // always has at least one choice.
                        if (possibleDirections.Count() == 0)
                            possibleDirections.Add(Direction.right);
                    }

                    // A new open direction is drawn every 400 updates; by the facing convention,
                    // 180 degrees faces right, 90 faces up (negative Y), 0 faces left and -90
                    // faces down.
                    if (timeActing == 0)
                    {
                        Random random = new Random();
                        int selector = random.Next(possibleDirections.Count());

                        Direction chosenDirection = possibleDirections[selector];

                        if (chosenDirection == Direction.right)
                            goalRotation = MathHelper.ToRadians(180);
                        else if (chosenDirection == Direction.up)
                            goalRotation = MathHelper.ToRadians(90);
                        else if (chosenDirection == Direction.left)
                            goalRotation = MathHelper.ToRadians(0);
                        else
                            goalRotation = MathHelper.ToRadians(-90);
                    }

                    timeActing++;

                    if (timeActing >= 400) timeActing = 0;
                }

                // Calm detection uses a cone of 25 degrees either side for walkers and 45 for
                // guards, with line of sight taken from a radius-30 circle.
                if (!suspicious)
                {
                    int peripheral = 25;

                    if (patrolRoute.Count() == 1)
                        peripheral = 45;

                    if (FacingTowards(new Vector2(mainGame.characterList[mainGame.playerIndex].CharacterLocation[0], mainGame.characterList[mainGame.playerIndex].CharacterLocation[1]), peripheral))
                    {
                        Vector2 bsLocation = new Vector2(location[0], location[1]);

                        if (!mainGame.Pathfinder.LineOfSight(bsLocation, new Vector2(mainGame.characterList[mainGame.playerIndex].CharacterLocation[0], mainGame.characterList[mainGame.playerIndex].CharacterLocation[1]), new Circle(bsLocation, 30), mainGame).success)
                            suspicious = true;
                    }
                }

                // Pause flags are rebuilt from the current actions on every update.
                pauseTorso = false;
                pauseLegs = false;

                // Standing legs step one frame per update toward frame 13 of the walk sheet, with
                // the normal advance paused so the two steps don't add up.
                if (legsAction == LegsAction.still) // Standing up action.
                {
                    if (imageLegs != mainGame.Content.Load<Texture2D>("Basic Soldier\\BSWalkLegs"))
                    {
                        imageLegs = mainGame.Content.Load<Texture2D>("Basic Soldier\\BSWalkLegs");
                        currentFrameLegs = 0;
                        totalFramesLegs = 35;
                    }
                    
                    if (currentFrameLegs != 13)
                        currentFrameLegs += UndoAnimation(currentFrameLegs, 13, 34, totalFramesLegs); // Second parameter is the goal.

                    pauseLegs = true;
                }
                else if (legsAction == LegsAction.move)
                {
                    if (imageLegs != mainGame.Content.Load<Texture2D>("Basic Soldier\\BSWalkLegs"))
                    {
                        imageLegs = mainGame.Content.Load<Texture2D>("Basic Soldier\\BSWalkLegs");
                        currentFrameLegs = 0;
                        totalFramesLegs = 35;
                    }
                }

                // While the aim sheet shows, lowering runs the torso backward one frame per update
                // with the arm in step, and at frame 0 the walk sheets come back.
                if (torsoAction == TorsoAction.none)
                {
                    pauseTorso = false;

                    if (imageTorso == mainGame.Content.Load<Texture2D>("Basic Soldier\\BSAimTorso"))
                    {
                        if (currentFrameTorso <= 0)
                        {
                            imageTorso = mainGame.Content.Load<Texture2D>("Basic Soldier\\BSWalkTorso");
                            imageArm = mainGame.Content.Load<Texture2D>("Basic Soldier\\BSWalkArmPrimary");
                            imageGun = mainGame.Content.Load<Texture2D>(gun.folder + "\\Walk");

                            currentFrameTorso = 0;
                            totalFramesTorso = 35;
                            totalFramesArm = 35;
                        }
                        else
                        {
                            currentFrameTorso--;
                            currentFrameArm = currentFrameTorso;
                        }
                    }

                    // Standing with the walk torso holds it on frame 0.
                    if (imageTorso == mainGame.Content.Load<Texture2D>("Basic Soldier\\BSWalkTorso") && legsAction == LegsAction.still)
                    {
                        pauseTorso = true;

                        imageGun = mainGame.Content.Load<Texture2D>(gun.folder + "\\Walk");

                        currentFrameTorso = 0;
                        totalFramesTorso = 35;
                    }
                }
                else if (torsoAction == TorsoAction.aim) // Bring torso towards goal rotation w/ respect to turning player & stop walking animation.
                { 
                    // Raising first brings the walk torso to frame 13, then the 6-frame aim sheets
                    // replace it starting at frame 0.
                    if (imageTorso != mainGame.Content.Load<Texture2D>("Basic Soldier\\BSAimTorso"))
                    {
                        if (imageTorso == mainGame.Content.Load<Texture2D>("Basic Soldier\\BSWalkTorso"))
                        {
                            if (currentFrameTorso != 13)
                            {
                                currentFrameTorso += UndoAnimation(currentFrameTorso, 13, 34, totalFramesTorso);
                                currentFrameArm = currentFrameTorso;

                                pauseTorso = true;
                            }
                            else
                            {
                                imageTorso = mainGame.Content.Load<Texture2D>("Basic Soldier\\BSAimTorso");
                                imageGun = mainGame.Content.Load<Texture2D>(gun.folder + "\\Aim");

                                // The arm's aim sheet depends on whether the arm was in the
                                // primary walk pose.
                                if (imageArm == mainGame.Content.Load<Texture2D>("Basic Soldier\\BSWalkArmPrimary"))
                                    imageArm = mainGame.Content.Load<Texture2D>("Basic Soldier\\BSAimArmFromPosition");
                                else imageArm = mainGame.Content.Load<Texture2D>("Basic Soldier\\BSAimArmFromSide");

                                currentFrameTorso = 0;
                                currentFrameArm = 0;
                                totalFramesTorso = 6;
                                totalFramesArm = 6;

                                pauseTorso = false;
                            }
                        }
                    }
                    else
                    {
                        // Once the aim sheet reaches frame 5, its last, the torso holds there; the
                        // firing check waits for that frame.
                        if (currentFrameTorso >= totalFramesTorso - 1)
                            pauseTorso = true;
                    }
                }
            }
            else if (alive) // Initialize dying animation.
            {
                // This setup runs on exactly one update. Sheets are picked by what was showing, so
                // the aim torso leads into the from-aim death torso; all frames restart at 0 with
                // 11 frames, and alive becomes false so the setup never repeats.
                if (imageTorso == mainGame.Content.Load<Texture2D>("Basic Soldier\\BSAimTorso"))
                    imageTorso = mainGame.Content.Load<Texture2D>("Basic Soldier\\BSDeathForwardTorsoFromAim");
                else imageTorso = mainGame.Content.Load<Texture2D>("Basic Soldier\\BSDeathForwardTorsoFromStatic");

                if (imageArm == mainGame.Content.Load<Texture2D>("Basic Soldier\\BSAimArmFromPosition") ||
                    imageArm == mainGame.Content.Load<Texture2D>("Basic Soldier\\BSAimArmFromSide"))
                    imageArm = mainGame.Content.Load<Texture2D>("Basic Soldier\\BSDeathForwardArmFromAim");
                else if (imageArm == mainGame.Content.Load<Texture2D>("Basic Soldier\\BSWalkArmSecondary"))
                    imageArm = mainGame.Content.Load<Texture2D>("Basic Soldier\\BSDeathForwardArmFromSide");
                else imageArm = mainGame.Content.Load<Texture2D>("Basic Soldier\\BSDeathForwardArmFromStatic");

                imageLegs = mainGame.Content.Load<Texture2D>("Basic Soldier\\BSDeathForwardLegs");

                currentFrameTorso = 0;
                currentFrameArm = 0;
                currentFrameGun = 0;
                currentFrameLegs = 0;
                totalFramesTorso = 11;
                totalFramesArm = 11;
                totalFramesLegs = 11;

                pauseTorso = false;
                pauseLegs = false;

                alive = false;
            }
            else // Once dying animation is complete...
            {
                // After death, the torso and legs hold on their last death frame.
                if (currentFrameTorso >= totalFramesTorso - 1)
                    pauseTorso = true;

                if (currentFrameLegs >= totalFramesLegs - 1)
                    pauseLegs = true;
            }

            animationSpace++;

            if (animationSpace >= 2)
            {
                if (!pauseTorso)
                    currentFrameTorso++;

                if (!pauseLegs)
                    currentFrameLegs++;

                currentFrameGun = currentFrameTorso;

                if (alive) // Arm testing depending on the animation it's currently using and which frames.
                {
                    // When the torso is paused, the arm holds. Otherwise the arm advances unless
                    // it is on the primary walk sheet and more than two frames from the torso.
                    // With the torso at 20 and the primary arm at 10, the arm waits while the
                    // torso loops round, then moves with it from torso frame 8.
                    if (!((imageArm == mainGame.Content.Load<Texture2D>("Basic Soldier\\BSWalkArmPrimary") || pauseTorso) &&
                        (!(imageArm == mainGame.Content.Load<Texture2D>("Basic Soldier\\BSWalkArmPrimary") && Math.Abs(currentFrameTorso - currentFrameArm) <= 2) || pauseTorso))) // The if statement is very complicated... This was generated by original animations.
                        currentFrameArm++;
                }
                else if (!alive) // Locks arm animation with torso animation.
                {
                    // The arm frame copies the torso frame, so both hold on the last death frame
                    // together.
                    currentFrameArm = currentFrameTorso;
                }

                animationSpace = 0;
            }

            if (currentFrameTorso >= totalFramesTorso)
                currentFrameTorso = 0;

            // A finished arm cycle either completes a transition and lands on the other side's
            // walk sheet, or is the point where a new transition may start.
            if (currentFrameArm >= totalFramesArm)
            {
                currentFrameArm = 0;

                if (imageArm == mainGame.Content.Load<Texture2D>("Basic Soldier\\BSArmTransitionPrimary") || imageArm == mainGame.Content.Load<Texture2D>("Basic Soldier\\BSArmTransitionSecondary"))
                {
                    if (imageArm == mainGame.Content.Load<Texture2D>("Basic Soldier\\BSArmTransitionPrimary"))
                        imageArm = mainGame.Content.Load<Texture2D>("Basic Soldier\\BSWalkArmSecondary");
                    else imageArm = mainGame.Content.Load<Texture2D>("Basic Soldier\\BSWalkArmPrimary");

                    totalFramesArm = 35;
                }
                else
                {
                    if (!suspicious) // Only randomly switches arms when not in combat.
                    {
                        Random random = new Random();

                        // Next(18) returns 0 to 17, so each finished calm arm cycle has a 1 in 18
                        // chance of switching sides.
                        if (random.Next(18) == 1)
                        {
                            if (armPrimary)
                            {
                                armPrimary = false;
                                imageArm = mainGame.Content.Load<Texture2D>("Basic Soldier\\BSArmTransitionPrimary");
                            }
                            else
                            {
                                armPrimary = true;
                                imageArm = mainGame.Content.Load<Texture2D>("Basic Soldier\\BSArmTransitionSecondary");
                            }

                            totalFramesArm = 11;
                        }
                    }
                    else
                    {
                        // In combat, an arm on the secondary side goes back to primary through the
                        // secondary transition sheet.
                        if (!armPrimary)
                        {
                            armPrimary = true;
                            imageArm = mainGame.Content.Load<Texture2D>("Basic Soldier\\BSArmTransitionSecondary");
                            totalFramesArm = 11;
                        }
                    }
                }
            }

            if (currentFrameLegs >= totalFramesLegs)
                currentFrameLegs = 0;

            if (currentFrameGun >= totalFramesGun)
                currentFrameGun = 0;
            
            // Projectiles keep updating after death; stepping i back after RemoveAt keeps the next
            // element from being skipped.
            for (int i = 0; i < projectiles.Count(); i++) // Update projectiles.
            {
                projectiles[i].Update(mainGame.world);

                if (projectiles[i].intersected)
                {
                    projectiles.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Returns whether the target lies within peripheral degrees either side of the facing. The
        /// bearing uses the same convention as the movement angle, and both angles are mapped into
        /// 0 to 360. A difference of 360 minus peripheral or more also passes, so facing 350 with
        /// the target at 10 gives 340, which passes for peripheral 25.
        /// </summary>
        private bool FacingTowards(Vector2 targetLocation, int peripheral)
        {
            float rotationX = location[0] - targetLocation.X;
            float rotationY = location[1] - targetLocation.Y;

            float targetRotation = (float)Math.Atan2(rotationY, rotationX);

            float storedRotation = rotation;

            if (storedRotation < 0)
            {
                storedRotation *= -1;
                storedRotation = MathHelper.ToRadians(180 - MathHelper.ToDegrees(storedRotation) + 180);
            }

            if (targetRotation < 0)
            {
                targetRotation *= -1;
                targetRotation = MathHelper.ToRadians(180 - MathHelper.ToDegrees(targetRotation) + 180);
            }

            if (storedRotation > MathHelper.ToRadians(360))
                storedRotation = MathHelper.ToRadians(storedRotation - 360);

            if (targetRotation > MathHelper.ToRadians(360))
                targetRotation = MathHelper.ToRadians(targetRotation - 360);

            if (Math.Abs(targetRotation - storedRotation) <= MathHelper.ToRadians(peripheral) || Math.Abs(targetRotation - storedRotation) >= MathHelper.ToRadians(360 - peripheral))
                return true;

            return false;
        }
        
        /// <summary>
        /// Returns a one-frame step, +1 or -1. With the arguments Update passes (goal 13, altGoal
        /// 34, total 35), the first test holds for every frame below 13, since 35 - 13 + c exceeds
        /// 13 - c for any c of 0 or more; frames above 13 get -1. From frame 20 it takes seven
        /// steps to reach 13.
        /// </summary>
        private int UndoAnimation(int current, int goal, int altGoal, int total)
        {
            if (current < goal && total - goal + current > goal - current || current < altGoal && total - altGoal + current < altGoal - current && total - altGoal + current < total - goal + current && current > current + 5)
                return 1;
            else return -1;
        }

        public CharacterType characterType
        {
            get { return CharacterType.basicSoldier; }
        }

        /// <summary>
        /// Returns the live position array, so writes through it move the soldier.
        /// </summary>
        public float[] CharacterLocation
        {
            get { return location; }
        }

        /// <summary>
        /// The setter has no limits; a value of zero or less starts the death setup on the next
        /// Update.
        /// </summary>
        public int Health
        {
            get { return health; }
            set { health = value; }
        }

        public List<Layer> DrawOrder
        {
            get { return drawOrder; }
        }

        public bool Alive
        {
            get { return alive; }
        }

        /// <summary>
        /// Builds a new empty list on every read, so anything a caller adds isn't kept.
        /// </summary>
        public List<PassiveAbilities> passiveAbilities
        {
            get 
            {
                return new List<PassiveAbilities>();
            }
        }

        /// <summary>
        /// Incoming messages are ignored.
        /// </summary>
        public void InputMessage(string Message) { }
    }
}
