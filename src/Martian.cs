/*
 * Drives a player character drawn as separate leg, torso, arm, head and gun sprite sheets, and
 * holds its two guns and its live projectiles. The constructor loads the textures, shifts the
 * world origin so the character sits at screen centre, and sets a layer order. Each Update call
 * reads the controller, turns toward the pointer, sets the game's viewport and movement vectors,
 * cancels movement into walls or cover, handles firing and projectiles, then picks a sheet and
 * frame for each body part. Sheets are told apart by comparing references with ContentManager.Load
 * results, which works because the content manager hands back its cached instance for a repeated
 * asset name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace solvevo
{
    /// <summary>
    /// Keeps animation state as per-part action enums, texture references and frame counters, which
    /// Update changes together each call; InputMessage can start an arm action that Update then
    /// plays out.
    /// </summary>
    class Martian : ICharacter
    {
        #region Fields

        private Game1 game;

        /// <summary>
        /// Set again on every Update from the secondary action, so it never outlives one call.
        /// </summary>
        private TorsoAction torsoAction = TorsoAction.none;
        /// <summary>
        /// Only InputMessage moves this to deflect, and only the end of the deflect animation sets
        /// it back to none.
        /// </summary>
        private ArmAction armAction = ArmAction.none;
        /// <summary>
        /// Chosen each Update from the controller's movement and fast-move input, and read by both
        /// the leg and torso animation branches.
        /// </summary>
        private LegsAction legsAction = LegsAction.still;

        private IController controller;

        /// <summary>
        /// Two slots; gunSelected and correctGun index into this array.
        /// </summary>
        internal IGun[] guns = new IGun[2];
        internal List<IProjectile> projectiles = new List<IProjectile>();
        internal List<Layer> drawOrder = new List<Layer>();
        /// <summary>
        /// Backing list handed out as-is by the passiveAbilities property.
        /// </summary>
        private List<PassiveAbilities> passivePowers = new List<PassiveAbilities>();

        internal Texture2D imageLegs, imageTorso, imageArm, imageHead, imageGun;
        /// <summary>
        /// Frame indexes into the current sheet of each part; gun and head frames are not advanced
        /// on their own but copied from the torso frame at the end of Update.
        /// </summary>
        internal int currentFrameLegs = 0, currentFrameTorso = 0, currentFrameArm = 0, currentFrameGun = 0, currentFrameHead = 0;
        /// <summary>
        /// Frame counts of the sheets now shown; they are rewritten whenever a sheet is swapped,
        /// for example 10 for the to-run sheets, 20 for run, 6 for aim and 26 for the weapon swap.
        /// </summary>
        internal int totalFramesLegs = 35, totalFramesTorso = 35, totalFramesArm = 35;
        /// <summary>
        /// Angle in radians of the vector from the pointer to the character, recomputed each
        /// Update.
        /// </summary>
        private float goalRotation;

        /// <summary>
        /// Index of the gun in hand, used for firing and gun sheets; it only takes the value of
        /// correctGun when the swap animation reaches its last frame.
        /// </summary>
        internal int gunSelected = 0;
        /// <summary>
        /// Gun asked for by scrolling; while it differs from gunSelected the torso runs the swap
        /// branch instead of its normal animation.
        /// </summary>
        private int correctGun = 0;
        /// <summary>
        /// Counts Update calls, so a gun's firingSpeed is measured in Update calls between shots.
        /// </summary>
        private int timeSinceLastShot = 0;
        /// <summary>
        /// Frames advance only when this reaches 2, so animations run at half the Update rate.
        /// </summary>
        private int animationSpace = 0;
        private int health = 80;
        /// <summary>
        /// Spread used when firing: it starts at the gun's bestAccuracy, grows by decreaseRate each
        /// Update the trigger is held while ready, and resets when released. Growth stops once it
        /// reaches bestAccuracy + 20, so with best 5 and rate 3 it goes 5, 8, ... 23, 26 and stays
        /// at 26.
        /// </summary>
        private float currentAccuracy;
        /// <summary>
        /// Starts as a world position; the constructor converts it to screen space.
        /// </summary>
        internal float[] location = { 2575, 247 };
        internal float rotation = 0;
        /// <summary>
        /// Eased toward additionalLegRotation while moving, so the legs turn gradually.
        /// </summary>
        internal float currentAdditionalLegRotation = 0;
        private float additionalLegRotation = 0;
        /// <summary>
        /// Fast-move speed multiplier, kept between 1 and about 3.5 in steps of 0.1 per Update.
        /// </summary>
        private float extraSpeed = 1;

        /// <summary>
        /// Reset to false each Update; a branch that sets one true stops that part's frame from
        /// being advanced in the increment step.
        /// </summary>
        private bool pauseBody = false;
        private bool pauseArm = false;
        private bool pauseLegs = false;

        #endregion

        #region Constructors
        /// <summary>
        /// Creates a keyboard controller, equips an assault rifle and a high energy rifle, and
        /// starts with the walk sheets at frame 0.
        /// </summary>
        internal Martian(Game1 Game)
        {
            game = Game;

            controller = new KeyboardController();

            guns[0] = new AssaultRifle();
            guns[1] = new HighEnergyRifle();

            // Aim spread starts at the equipped gun's best value.
            currentAccuracy = guns[gunSelected].bestAccuracy;

            // Each sheet Update may switch to is loaded here with the result discarded; the
            // content manager keeps loaded assets, so later Load calls with these names return the
            // same instances and the reference comparisons in Update match.
            game.Content.Load<Texture2D>("Martian\\MToRunTorso");
            game.Content.Load<Texture2D>("Martian\\MToRunArm");
            game.Content.Load<Texture2D>("Martian\\MToRunHead");
            game.Content.Load<Texture2D>("Martian\\MToRunLegs");
            game.Content.Load<Texture2D>("Martian\\MRunTorso");
            game.Content.Load<Texture2D>("Martian\\MRunArm");
            game.Content.Load<Texture2D>("Martian\\MRunHead");
            game.Content.Load<Texture2D>("Martian\\MRunLegs");
            game.Content.Load<Texture2D>("Martian\\MAimTorso");
            game.Content.Load<Texture2D>("Martian\\MAimArm");
            game.Content.Load<Texture2D>("Martian\\MDeflectArmFromStatic");
            game.Content.Load<Texture2D>("Martian\\MDeflectArmFromAim");
            game.Content.Load<Texture2D>("Martian\\MAirBlastArmFromStatic"); 
            game.Content.Load<Texture2D>("Martian\\MAirBlastArmFromAim");
            // Gun sheets come from each gun's folder; the Aim, Store and Retrieve gun sheets and
            // the alternate weapon torso and arm sheets are loaded the first time Update asks for
            // them.
            game.Content.Load<Texture2D>(guns[0].folder + "\\ToRun");
            game.Content.Load<Texture2D>(guns[1].folder + "\\ToRun");
            game.Content.Load<Texture2D>(guns[0].folder + "\\Run");
            game.Content.Load<Texture2D>(guns[1].folder + "\\Run");

            imageTorso = game.Content.Load<Texture2D>("Martian\\MWalkTorso");
            imageLegs = game.Content.Load<Texture2D>("Martian\\MWalkLegs");
            imageArm = game.Content.Load<Texture2D>("Martian\\MWalkArm");
            imageHead = game.Content.Load<Texture2D>("Martian\\MWalkHead");
            imageGun = game.Content.Load<Texture2D>(guns[gunSelected].folder + "\\Walk");

            // Shifts the world origin so the character starts at the screen centre. With an origin
            // of 0 and a 1500 wide back buffer, the origin becomes -(2575 - 750) = -1825.
            game.world.worldOrigin[0] = game.world.worldOrigin[0] - (location[0] - game.graphics.PreferredBackBufferWidth / 2);
            game.world.worldOrigin[1] = game.world.worldOrigin[1] - (location[1] - game.graphics.PreferredBackBufferHeight / 2);
            // From here on, location is in screen space. In the example above it becomes -1825 +
            // 2575 = 750, the screen centre.
            location[0] = game.world.worldOrigin[0] + location[0];
            location[1] = game.world.worldOrigin[1] + location[1];
            // Default layer order with the gun in front of the torso; the swap animation moves the
            // gun behind the torso while the old gun is put away and restores this order for the
            // retrieve.
            drawOrder.Clear();
            drawOrder.Add(Layer.arm);
            drawOrder.Add(Layer.torso);
            drawOrder.Add(Layer.gun);
            drawOrder.Add(Layer.head);

            // Goes through the passiveAbilities property, which returns passivePowers itself, so
            // the ability lands in the backing list.
            passiveAbilities.Add(PassiveAbilities.deflectTierTwo);
        }
        #endregion

        #region ICharacter Requirements

        public CharacterType characterType
        {
            get
            {
                return CharacterType.martian;
            }
        }

        /// <summary>
        /// Returns the field array itself, so a caller holding it sees later changes and can write
        /// to it.
        /// </summary>
        public float[] CharacterLocation
        {
            get
            {
                return location;
            }
        }

        public int Health
        {
            get
            {
                return health;
            }
            set
            {
                health = value;
            }
        }

        public List<Layer> DrawOrder
        {
            get
            {
                return drawOrder;
            }
        }

        public bool Alive
        {
            get
            {
                return true;
            }
        }

        public List<PassiveAbilities> passiveAbilities
        {
            get
            {
                return passivePowers;
            }
        }
        #endregion

        #region Update Method
        /// <summary>
        /// Order matters: movement is set before the wall and cover checks clip it, and the
        /// animation branches read the clipped movement, so a character pressed against a wall
        /// plays the idle animation. Torso state is settled before the arm copies its frame, and
        /// the frame counters are advanced and wrapped last.
        /// </summary>
        public void Update()
        {
            // Pointer minus character reversed, so Atan2 gives the facing angle; a pointer
            // straight to the right gives xDistance negative and yDistance 0, which is an angle of
            // pi.
            float xDistance = location[0] - controller.ControllerLocation().X;
            float yDistance = location[1] - controller.ControllerLocation().Y;

            goalRotation = (float)System.Math.Atan2(yDistance, xDistance);
            // Rotation is eased toward the goal through the pathfinder rather than snapped to it.
            rotation = game.Pathfinder.SmoothRotation(rotation, goalRotation, 3.5f);

            float range;
            Vector2 direction;
            Circle body;
            int count;
            Direction scroll;

            // Each ToggleView press flips between a fixed viewport and one that leans toward the
            // pointer.
            if (controller.ToggleView())
                if (game.viewportStationary)
                    game.viewportStationary = false;
                else
                    game.viewportStationary = true;

            // Should the viewport be moving?
            if (!game.viewportStationary)
            {
                // The magnitude of the viewport depends on which weapon is being used.
                range = guns[gunSelected].range;
                // Dividing by range shrinks the lean; fast movement forces a divisor of at least
                // 2. With a 1500 wide buffer and the pointer at x 0, range 1 gives an offset of
                // (-750 + 1500) / 1 = 750, while range 2 gives 375.
                if (legsAction == LegsAction.fastMove && range < 2)
                    range = 2;

                // The direction of the viewport depends on where the controller is pointed.
                game.desiredViewport = new Vector2((-(game.graphics.PreferredBackBufferWidth / 2) + (game.graphics.PreferredBackBufferWidth - controller.ControllerLocation().X)) / range,
                    (-(game.graphics.PreferredBackBufferHeight / 2) + (game.graphics.PreferredBackBufferHeight - controller.ControllerLocation().Y)) / range);
            }
            // The viewport should not be moving. Bring it back to the origin.
            else
                game.desiredViewport = new Vector2(0, 0);

            // Movement returns -1 when no direction is pressed and an angle otherwise; it is
            // called again below with the same rotation to build the vector.
            if (controller.Movement(rotation) != -1)
            {
                // The direction of pressing is whatever side we're facing + a direction
                direction = new Vector2(0, 0);
                // Rotates a base vector of length 2 by the returned angle; an angle of pi/2 turns
                // (-2, 0) into (0, -2).
                direction += Vector2.Transform(new Vector2(-2, 0),
                            Matrix.CreateRotationZ(controller.Movement(rotation)));
                // Normal movement uses the unscaled vector; only the fast-move branch applies
                // extraSpeed, which in the normal branch just decays back toward 1.
                game.movement = direction;
                if (controller.FastMove())
                {
                    // The multiplier climbs 0.1 per Update from 1 until it reaches 3.5, about 25
                    // Updates of holding fast move.
                    legsAction = LegsAction.fastMove;
                    // If we can increase the speed some more...
                    if (extraSpeed < 3.5f)
                        extraSpeed = extraSpeed + 0.1f;
                    game.movement = direction * extraSpeed;
                }
                else
                {
                    legsAction = LegsAction.move;
                    // If we can decrease the speed...
                    if (extraSpeed > 1)
                        extraSpeed = extraSpeed - 0.1f;
                }

                // Controller extra rotation is in degrees; the leg rotation eases toward it only
                // while a direction is pressed.
                additionalLegRotation = MathHelper.ToRadians(controller.ExtraRotation());
                if (currentAdditionalLegRotation != additionalLegRotation)
                    currentAdditionalLegRotation = game.Pathfinder.SmoothRotation(currentAdditionalLegRotation,
                        additionalLegRotation, 2f);
            }
            else
            {
                // Standing still resets the target leg rotation, but the current leg rotation is
                // only eased while moving.
                legsAction = LegsAction.still;
                additionalLegRotation = 0;
            }

            // Collision body of radius 75 around the character's screen position.
            body = new Circle(new Vector2(location[0], location[1]), 75);

            // For each wall the body overlaps, movement toward the wall is zeroed and movement
            // away is left alone. Y is cancelled when the centre is above the wall and moving
            // down, or below it and moving up; with a wall at Y 100 and height 50, a centre at Y
            // 80 moving +Y is stopped. X is cancelled only when the centre lies within the wall's
            // vertical span widened by the radius and moves toward the wall's side.
            for (count = 0; count < game.world.walls.Count(); count++)
            {
                if (body.Intersects(game.world.walls[count]))
                {
                    if (((body.Center.Y < game.world.walls[count].Y) && game.movement.Y > 0) ||
                        ((body.Center.Y > game.world.walls[count].Y + game.world.walls[count].Height) && game.movement.Y < 0))
                        game.movement.Y = 0;
                    if ((body.Center.Y > game.world.walls[count].Y - body.Radius) && (body.Center.Y < game.world.walls[count].Y + game.world.walls[count].Height + body.Radius))
                        if (((body.Center.X < game.world.walls[count].X) && (game.movement.X > 0)) ||
                            ((body.Center.X > game.world.walls[count].X + game.world.walls[count].Width) && (game.movement.X < 0)))
                            game.movement.X = 0;
                }
            }
            // Cover pieces block movement with the same rules as walls.
            for (count = 0; count < game.world.cover.Count(); count++)
            {
                if (body.Intersects(game.world.cover[count]))
                {
                    if (((body.Center.Y < game.world.cover[count].Y) && game.movement.Y > 0) ||
                        ((body.Center.Y > game.world.cover[count].Y + game.world.cover[count].Height) && game.movement.Y < 0))
                        game.movement.Y = 0;
                    if ((body.Center.Y > game.world.cover[count].Y - body.Radius) && (body.Center.Y < game.world.cover[count].Y + game.world.cover[count].Height + body.Radius))
                        if (((body.Center.X < game.world.cover[count].X) && (game.movement.X > 0)) ||
                            ((body.Center.X > game.world.cover[count].X + game.world.cover[count].Width) && (game.movement.X < 0)))
                            game.movement.X = 0;
                }
            }

            // Scrolling only chooses the wanted gun, up for slot 1 and down for slot 0; the torso
            // swap animation later makes it the gun in hand.
            scroll = controller.Scroll();
            if (scroll != Direction.none)
            {
                // Up means it's been scrolled to a lesser value.
                if (scroll == Direction.up)
                {
                    correctGun = 1;
                }
                else if (scroll == Direction.down)
                {
                    correctGun = 0;
                }
            }

            timeSinceLastShot++;
            if (controller.PrimaryAction())
            {
                // Firing needs the aim torso on its last frame, frame 5 of 6, so shots only leave
                // once the gun is fully raised.
                if ((torsoAction == TorsoAction.aim) && (currentFrameTorso == totalFramesTorso - 1) && (imageTorso == game.Content.Load<Texture2D>("Martian\\MAimTorso")))
                {
                    if (currentAccuracy < guns[gunSelected].bestAccuracy + 20)
                        currentAccuracy = currentAccuracy + guns[gunSelected].decreaseRate;
                    // The gun fires at most once per firingSpeed Updates; holding the trigger
                    // earlier only widens the spread.
                    if (timeSinceLastShot >= guns[gunSelected].firingSpeed)
                    {
                        guns[gunSelected].Fire(this, currentAccuracy, game);
                        timeSinceLastShot = 0;
                    }
                }
            }
            else
                currentAccuracy = guns[gunSelected].bestAccuracy;

            // Fast movement cancels aiming, and the torso then lowers the gun before running.
            if (controller.SecondaryAction() && (legsAction != LegsAction.fastMove))
                torsoAction = TorsoAction.aim;
            else
                torsoAction = TorsoAction.none;

            controller.TertiaryAction();
            
            // Projectiles that report an intersection are removed from the list; count steps back
            // so the next one is not skipped.
            for (count = 0; count < projectiles.Count(); count++)
            {
                projectiles[count].Update(game.world);
                if (projectiles[count].intersected)
                    projectiles.RemoveAt(count--);
            }

            // Cleared here so a pause lasts only for the Update whose branch set it.
            pauseBody = false;
            pauseLegs = false;
            pauseArm = false;

            #region legs
            // Legs count as idle when still or when the summed absolute movement is below 0.8, as
            // after a wall cancels it. Idle legs return to the walk sheet and step one frame per
            // Update toward frame 13, while the pause keeps the increment step from moving them.
            if (legsAction == LegsAction.still || (legsAction != LegsAction.still && Math.Abs(game.movement.X) + Math.Abs(game.movement.Y) < 0.8f))
            {
                if (imageLegs != game.Content.Load<Texture2D>("Martian\\MWalkLegs"))
                {
                    imageLegs = game.Content.Load<Texture2D>("Martian\\MWalkLegs");
                    totalFramesLegs = 35;
                    // Clamps a frame carried over from a longer sheet; run sheets are shorter than
                    // 35, so this only matters for unusual frame values.
                    if (currentFrameLegs > totalFramesLegs)
                        currentFrameLegs = totalFramesLegs;
                }
                if (currentFrameLegs != 13)
                    currentFrameLegs = currentFrameLegs + UndoAnimation(currentFrameLegs, 13, 34, totalFramesLegs);
                pauseLegs = true;
            }
            else if (legsAction == LegsAction.move)
            {
                // Coming back from running, the legs restart the walk sheet at frame 0.
                if (imageLegs != game.Content.Load<Texture2D>("Martian\\MWalkLegs") && !controller.FastMove())
                {
                    imageLegs = game.Content.Load<Texture2D>("Martian\\MWalkLegs");
                    currentFrameLegs = 0;
                    totalFramesLegs = 35;
                }
            }
            else if (legsAction == LegsAction.fastMove)
            {
                // Fast movement plays the 10 frame to-run sheet once, then loops the 20 frame run
                // sheet. The frame reset skips the to-run sheet, so its frame can reach the last
                // index here instead of wrapping to 0.
                if (imageLegs != game.Content.Load<Texture2D>("Martian\\MToRunLegs") &&
                    imageLegs != game.Content.Load<Texture2D>("Martian\\MRunLegs"))
                {
                    imageLegs = game.Content.Load<Texture2D>("Martian\\MToRunLegs");
                    currentFrameLegs = 0;
                    totalFramesLegs = 10;
                }

                else if (imageLegs == game.Content.Load<Texture2D>("Martian\\MToRunLegs") && currentFrameLegs >= totalFramesLegs - 1)
                {
                    imageLegs = game.Content.Load<Texture2D>("Martian\\MRunLegs");
                    currentFrameLegs = 0;
                    totalFramesLegs = 20;
                }
            }
            #endregion
            #region body
            // Normal torso animation while no gun swap is pending; the else branch below handles
            // the swap.
            if (gunSelected == correctGun)
            {
                // Body must walk normally
                if ((torsoAction == TorsoAction.none && legsAction == LegsAction.still && imageTorso != game.Content.Load<Texture2D>("Martian\\MAimTorso")) ||
                    (torsoAction == TorsoAction.none && legsAction == LegsAction.still && imageTorso == game.Content.Load<Texture2D>("Martian\\MAimTorso") && currentFrameTorso > 0) ||
                    (torsoAction == TorsoAction.aim && legsAction == LegsAction.still && imageTorso != game.Content.Load<Texture2D>("Martian\\MWalkTorso") && imageTorso != game.Content.Load<Texture2D>("Martian\\MAimTorso")) ||
                    (legsAction != LegsAction.still && Math.Abs(game.movement.X) + Math.Abs(game.movement.Y) < 0.8f))
                {
                    // Idle case: a walking torso eases to frame 13 and holds there. A running
                    // torso unwinds by jumping to frame 10 if above it and counting down to 0,
                    // then plays the to-run sheet backward from frame 9 to 0 before returning to
                    // walk.
                    if (imageTorso == game.Content.Load<Texture2D>("Martian\\MWalkTorso"))
                    {
                        imageGun = game.Content.Load<Texture2D>(guns[gunSelected].folder + "\\Walk");
                        if (currentFrameTorso != 13)
                            currentFrameTorso = currentFrameTorso + UndoAnimation(currentFrameTorso, 13, 34, totalFramesTorso);
                        pauseBody = true;
                    }
                    else
                    {
                        pauseBody = true;
                        if (imageTorso == game.Content.Load<Texture2D>("Martian\\MRunTorso"))
                        {
                            // For example, run frame 15 becomes 10, then 9, 8 and so on; reaching
                            // 0 switches to the to-run sheet at frame 9.
                            if (currentFrameTorso <= 10)
                                currentFrameTorso--;
                            else
                                currentFrameTorso = 10;
                            if (currentFrameTorso <= 0)
                            {
                                imageTorso = game.Content.Load<Texture2D>("Martian\\MToRunTorso");
                                totalFramesTorso = 10;
                                currentFrameTorso = 9;
                                imageHead = game.Content.Load<Texture2D>("Martian\\MToRunHead");
                                imageGun = game.Content.Load<Texture2D>(guns[gunSelected].folder + "\\ToRun");
                            }
                        }
                        else if (imageTorso == game.Content.Load<Texture2D>("Martian\\MToRunTorso"))
                        {
                            if (currentFrameTorso > 0)
                                currentFrameTorso--;
                            if (currentFrameTorso <= 0)
                            {
                                imageTorso = game.Content.Load<Texture2D>("Martian\\MWalkTorso");
                                totalFramesTorso = 35;
                                currentFrameTorso = 0;
                                imageHead = game.Content.Load<Texture2D>("Martian\\MWalkHead");
                                imageGun = game.Content.Load<Texture2D>(guns[gunSelected].folder + "\\Walk");
                                pauseBody = false;
                            }
                        }
                        else if (imageTorso == game.Content.Load<Texture2D>("Martian\\MAimTorso"))
                        {
                            // A lowered aim torso goes straight back to walking at frame 13, the
                            // same pose idle walking rests on.
                            imageTorso = game.Content.Load<Texture2D>("Martian\\MWalkTorso");
                            totalFramesTorso = 35;
                            currentFrameTorso = 13;
                            imageHead = game.Content.Load<Texture2D>("Martian\\MWalkHead");
                            imageGun = game.Content.Load<Texture2D>(guns[gunSelected].folder + "\\Walk");
                            pauseBody = false;
                        }
                    }
                }
                // The body returns to walking while the legs move
                else if ((torsoAction == TorsoAction.none && legsAction == LegsAction.move && imageTorso != game.Content.Load<Texture2D>("Martian\\MAimTorso")) ||
                    (torsoAction == TorsoAction.none && legsAction == LegsAction.move && imageTorso == game.Content.Load<Texture2D>("Martian\\MAimTorso") && currentFrameTorso > 0) ||
                    (torsoAction == TorsoAction.aim && legsAction == LegsAction.move && imageTorso != game.Content.Load<Texture2D>("Martian\\MWalkTorso") &&
                        imageTorso != game.Content.Load<Texture2D>("Martian\\MAimTorso")))
                {
                    // While moving the torso unwinds the same way, but the to-run sheet lands on
                    // walk frame 13 rather than 0.
                    if (imageTorso != game.Content.Load<Texture2D>("Martian\\MWalkTorso"))
                    {
                        pauseBody = true;
                        if (imageTorso == game.Content.Load<Texture2D>("Martian\\MRunTorso"))
                        {
                            if (currentFrameTorso <= 10)
                                currentFrameTorso--;
                            else
                                currentFrameTorso = 10;
                            if (currentFrameTorso <= 0)
                            {
                                imageTorso = game.Content.Load<Texture2D>("Martian\\MToRunTorso");
                                totalFramesTorso = 10;
                                currentFrameTorso = 9;
                                imageHead = game.Content.Load<Texture2D>("Martian\\MToRunHead");
                                imageGun = game.Content.Load<Texture2D>(guns[gunSelected].folder + "\\ToRun");
                            }
                        }
                        else if (imageTorso == game.Content.Load<Texture2D>("Martian\\MToRunTorso"))
                        {
                            if (currentFrameTorso > 0)
                                currentFrameTorso--;
                            if (currentFrameTorso <= 0)
                            {
                                imageTorso = game.Content.Load<Texture2D>("Martian\\MWalkTorso");
                                totalFramesTorso = 35;
                                currentFrameTorso = 13;
                                imageHead = game.Content.Load<Texture2D>("Martian\\MWalkHead");
                                imageGun = game.Content.Load<Texture2D>(guns[gunSelected].folder + "\\Walk");
                                pauseBody = false;
                            }
                        }
                        else if (imageTorso == game.Content.Load<Texture2D>("Martian\\MAimTorso"))
                        {
                            imageTorso = game.Content.Load<Texture2D>("Martian\\MWalkTorso");
                            totalFramesTorso = 35;
                            currentFrameTorso = 13;
                            imageHead = game.Content.Load<Texture2D>("Martian\\MWalkHead");
                            imageGun = game.Content.Load<Texture2D>(guns[gunSelected].folder + "\\Walk");
                            pauseBody = false;
                        }
                    }
                }
                else if (torsoAction == TorsoAction.none && legsAction == LegsAction.fastMove)
                {
                    // Fast movement without aiming: walk switches to the 10 frame to-run sheet,
                    // which switches to the 20 frame run sheet once it reaches its last frame. An
                    // aim torso first steps backward to frame 0 and then returns to walking.
                    if (imageTorso == game.Content.Load<Texture2D>("Martian\\MWalkTorso"))
                    {
                        imageTorso = game.Content.Load<Texture2D>("Martian\\MToRunTorso");
                        currentFrameTorso = 0;
                        totalFramesTorso = 10;
                        imageHead = game.Content.Load<Texture2D>("Martian\\MToRunHead");
                        imageGun = game.Content.Load<Texture2D>(guns[gunSelected].folder + "\\ToRun");
                    }
                    else if (imageTorso == game.Content.Load<Texture2D>("Martian\\MToRunTorso"))
                    {
                        if (currentFrameTorso >= totalFramesTorso - 1)
                        {
                            imageTorso = game.Content.Load<Texture2D>("Martian\\MRunTorso");
                            currentFrameTorso = 0;
                            totalFramesTorso = 20;
                            imageHead = game.Content.Load<Texture2D>("Martian\\MRunHead");
                            imageGun = game.Content.Load<Texture2D>(guns[gunSelected].folder + "\\Run");
                        }
                    }
                    else if (imageTorso == game.Content.Load<Texture2D>("Martian\\MAimTorso"))
                    {
                        if (currentFrameTorso > 0)
                        {
                            pauseBody = true;
                            currentFrameTorso--;
                        }
                        else
                        {
                            imageTorso = game.Content.Load<Texture2D>("Martian\\MWalkTorso");
                            totalFramesTorso = 35;
                            currentFrameTorso = 0;
                            imageHead = game.Content.Load<Texture2D>("Martian\\MWalkHead");
                            imageGun = game.Content.Load<Texture2D>(guns[gunSelected].folder + "\\Walk");
                            pauseBody = false;
                        }
                    }
                }
                else if (torsoAction == TorsoAction.aim)
                {
                    // Aiming switches the walking torso to the 6 frame aim sheet and pauses at
                    // frame 5 to hold the raised pose; the frame reset skips the torso while
                    // aiming, so it does not wrap.
                    if (imageTorso == game.Content.Load<Texture2D>("Martian\\MWalkTorso"))
                    {
                        imageTorso = game.Content.Load<Texture2D>("Martian\\MAimTorso");
                        currentFrameTorso = 0;
                        totalFramesTorso = 6;
                        imageHead = game.Content.Load<Texture2D>("Martian\\MWalkHead");
                    }
                    if (imageTorso == game.Content.Load<Texture2D>("Martian\\MAimTorso"))
                    {
                        if (currentFrameTorso == 5)
                            pauseBody = true;
                        imageGun = game.Content.Load<Texture2D>(guns[gunSelected].folder + "\\Aim");
                    }
                }
            }
            #endregion
            #region swap gun...

            else
            {
                // Swap in progress: the 26 frame alternate weapon torso plays. At frame 13 the gun
                // sheet changes to the new gun's Retrieve sheet and the gun goes back in front of
                // the torso; at the last frame the torso returns to walk frame 13 and gunSelected
                // becomes correctGun.
                if (imageTorso == game.Content.Load<Texture2D>("Martian\\MAltWeaponTorso"))
                {
                    if (currentFrameTorso == 13)
                    {
                        imageGun = game.Content.Load<Texture2D>(guns[correctGun].folder + "\\Retrieve");
                        currentFrameGun = 0;
                        drawOrder.Clear();
                        drawOrder.Add(Layer.arm);
                        drawOrder.Add(Layer.torso);
                        drawOrder.Add(Layer.gun);
                        drawOrder.Add(Layer.head);
                    }
                    else
                    {
                        if (currentFrameTorso >= totalFramesTorso - 1)
                        {
                            imageTorso = game.Content.Load<Texture2D>("Martian\\MWalkTorso");
                            totalFramesTorso = 35;
                            currentFrameTorso = 13;
                            imageGun = game.Content.Load<Texture2D>(guns[correctGun].folder + "\\Walk");
                            gunSelected = correctGun;
                        }
                    }
                }
                else
                {
                    // Before a swap can start, run and aim torsos unwind to walking the same way
                    // as in the normal branch.
                    if (imageTorso == game.Content.Load<Texture2D>("Martian\\MRunTorso"))
                    {
                        pauseBody = true;
                        if (currentFrameTorso <= 10)
                            currentFrameTorso--;
                        else
                            currentFrameTorso = 10;
                        if (currentFrameTorso <= 0)
                        {
                            imageTorso = game.Content.Load<Texture2D>("Martian\\MToRunTorso");
                            totalFramesTorso = 10;
                            currentFrameTorso = 9;
                            imageHead = game.Content.Load<Texture2D>("Martian\\MToRunHead");
                            imageGun = game.Content.Load<Texture2D>(guns[gunSelected].folder + "\\ToRun");
                        }
                    }
                    else if (imageTorso == game.Content.Load<Texture2D>("Martian\\MToRunTorso"))
                    {
                        if (currentFrameTorso > 0)
                            currentFrameTorso--;
                        if (currentFrameTorso <= 0)
                        {
                            imageTorso = game.Content.Load<Texture2D>("Martian\\MWalkTorso");
                            totalFramesTorso = 35;
                            currentFrameTorso = 0;
                            imageHead = game.Content.Load<Texture2D>("Martian\\MWalkHead");
                            imageGun = game.Content.Load<Texture2D>(guns[gunSelected].folder + "\\Walk");
                            pauseBody = false;
                        }
                    }
                    else if (imageTorso == game.Content.Load<Texture2D>("Martian\\MAimTorso"))
                    {
                        if (currentFrameTorso > 0)
                        {
                            pauseBody = true;
                            currentFrameTorso--;
                        }
                        else
                        {
                            imageTorso = game.Content.Load<Texture2D>("Martian\\MWalkTorso");
                            totalFramesTorso = 35;
                            currentFrameTorso = 0;
                            imageHead = game.Content.Load<Texture2D>("Martian\\MWalkHead");
                            imageGun = game.Content.Load<Texture2D>(guns[gunSelected].folder + "\\Walk");
                            pauseBody = false;
                        }
                    }
                    else
                    {
                        // From the walk torso the swap starts: the old gun plays its Store sheet
                        // and is drawn behind the torso.
                        imageTorso = game.Content.Load<Texture2D>("Martian\\MAltWeaponTorso");
                        currentFrameTorso = 0;
                        totalFramesTorso = 26;
                        imageGun = game.Content.Load<Texture2D>(guns[gunSelected].folder + "\\Store");
                        drawOrder.Clear();
                        drawOrder.Add(Layer.arm);
                        drawOrder.Add(Layer.gun);
                        drawOrder.Add(Layer.torso);
                        drawOrder.Add(Layer.head);
                    }
                }
            }
            #endregion

            // The deflect arm plays its own 11 frame sheet; in every other case the arm copies the
            // torso's frame and matching arm sheet.
            if (armAction != ArmAction.action)
            {
                if (armAction == ArmAction.deflect)
                {
                    // The deflect sheet is picked from the arm pose it starts from, aiming or
                    // static.
                    if ((imageArm != game.Content.Load<Texture2D>("Martian\\MDeflectArmFromStatic")) && (imageArm != game.Content.Load<Texture2D>("Martian\\MDeflectArmFromAim")))
                    {
                        if (imageArm == game.Content.Load<Texture2D>("Martian\\MAimArm"))
                            imageArm = game.Content.Load<Texture2D>("Martian\\MDeflectArmFromAim");
                        else
                            imageArm = game.Content.Load<Texture2D>("Martian\\MDeflectArmFromStatic");
                        currentFrameArm = 0;
                        totalFramesArm = 11;
                    }

                    // At the end of a deflect the arm goes back to the aim or walk arm, resynced
                    // with the torso frame, and the arm action clears.
                    if (currentFrameArm >= totalFramesArm - 1)
                    {
                        if (imageArm == game.Content.Load<Texture2D>("Martian\\MDeflectArmFromAim"))
                        {
                            imageArm = game.Content.Load<Texture2D>("Martian\\MAimArm");
                            currentFrameArm = currentFrameTorso;
                            totalFramesArm = totalFramesTorso;
                        }
                        else
                        {
                            imageArm = game.Content.Load<Texture2D>("Martian\\MWalkArm");
                            currentFrameArm = currentFrameTorso;
                            totalFramesArm = totalFramesTorso;
                        }
                        armAction = ArmAction.none;
                    }
                }
                else
                {
                    // The arm frame follows the torso frame every Update, so it never drifts from
                    // the torso.
                    currentFrameArm = currentFrameTorso;
                    if (totalFramesArm != totalFramesTorso)
                        totalFramesArm = totalFramesTorso;
                    if (imageTorso == game.Content.Load<Texture2D>("Martian\\MWalkTorso") && imageArm != game.Content.Load<Texture2D>("Martian\\MWalkArm"))
                        imageArm = game.Content.Load<Texture2D>("Martian\\MWalkArm");
                    else if (imageTorso == game.Content.Load<Texture2D>("Martian\\MAimTorso") && imageArm != game.Content.Load<Texture2D>("Martian\\MAimArm"))
                        imageArm = game.Content.Load<Texture2D>("Martian\\MAimArm");
                    else if (imageTorso == game.Content.Load<Texture2D>("Martian\\MToRunTorso") && imageArm != game.Content.Load<Texture2D>("Martian\\MToRunArm"))
                        imageArm = game.Content.Load<Texture2D>("Martian\\MToRunArm");
                    else if (imageTorso == game.Content.Load<Texture2D>("Martian\\MRunTorso") && imageArm != game.Content.Load<Texture2D>("Martian\\MRunArm"))
                        imageArm = game.Content.Load<Texture2D>("Martian\\MRunArm");
                    else if (imageTorso == game.Content.Load<Texture2D>("Martian\\MAltWeaponTorso") && imageArm != game.Content.Load<Texture2D>("Martian\\MAltWeaponArm"))
                        imageArm = game.Content.Load<Texture2D>("Martian\\MAltWeaponArm");
                }
            }
            #region frame incriment/decriment
            // Runs on every second Update. A torso on the aim sheet while not aiming plays
            // backward to lower the gun; all other unpaused torsos play forward. The arm advances
            // itself only during an arm action, since otherwise it copies the torso.
            animationSpace++;
            if (animationSpace >= 2)
            {
                if (!pauseLegs)
                    currentFrameLegs++;
                if (!pauseBody)
                {
                    if (currentFrameTorso > 0 && torsoAction == TorsoAction.none &&
                        imageTorso == game.Content.Load<Texture2D>("Martian\\MAimTorso"))
                    {
                        currentFrameTorso--;
                    }
                    else
                        currentFrameTorso++;
                }
                if (armAction != ArmAction.none)
                {
                    if (!pauseArm)
                    {
                        currentFrameArm++;
                    }
                }
                animationSpace = 0;
            }
            #region frame resets
            // Frames wrap to 0 at the end of a sheet, except on the to-run sheets, which hold at
            // the end until the branches above switch to the run sheets.
            if (currentFrameLegs >= totalFramesLegs && imageLegs != game.Content.Load<Texture2D>("Martian\\MToRunLegs"))
                currentFrameLegs = 0;
            if (currentFrameTorso >= totalFramesTorso && torsoAction != TorsoAction.aim && imageTorso != game.Content.Load<Texture2D>("Martian\\MToRunTorso"))
                currentFrameTorso = 0;
            if (currentFrameArm >= totalFramesArm && imageArm != game.Content.Load<Texture2D>("Martian\\MToRunArm"))
                currentFrameArm = 0;
            // During Retrieve the gun frame trails the torso by 13, so torso frame 20 shows gun
            // frame 7 and the retrieve starts at 0 when the torso reaches 13.
            if (imageGun != game.Content.Load<Texture2D>(guns[correctGun].folder + "\\Retrieve"))
                currentFrameGun = currentFrameTorso;
            else
                currentFrameGun = currentFrameTorso - 13;
            // Outside a swap the head copies the torso frame; during a swap the head keeps its
            // last frame.
            if (imageTorso != game.Content.Load<Texture2D>("Martian\\MAltWeaponTorso"))
                currentFrameHead = currentFrameTorso;
            #endregion
            #endregion


        }
        #endregion
        #region Helper Methods
        /// <summary>
        /// Returns the step, +1 or -1, that moves a looping frame toward a rest frame. With goal 13
        /// and total 35, the first test holds for each current from 0 to 12, since 35 - 13 +
        /// current is always more than 13 - current, so low frames count up; frames above 13 get -1
        /// and count down, e.g. 20, 19, ... 13.
        /// </summary>
        private int UndoAnimation(int current, int goal, int altGoal, int total)
        {
            if ((current < goal && total - goal + current > goal - current) ||
                (current < altGoal && total - altGoal + current < altGoal - current && total - altGoal + current < total - goal + current &&
                (current > current + 5)))
                return 1;
            else
                return -1;
        }
        #endregion

        #region Input Message

        /// <summary>
        /// Only the "Deflect" message has an effect, and only when no arm action is running and the
        /// arm shows the walk or aim sheet; a deflect during running or a swap is ignored.
        /// </summary>
        public void InputMessage(string Message)
        {
            if (Message == "Deflect")
                if ((armAction == ArmAction.none && imageArm == game.Content.Load<Texture2D>("Martian\\MWalkArm")) ||
                    (armAction == ArmAction.none && imageArm == game.Content.Load<Texture2D>("Martian\\MAimArm")))
                    armAction = ArmAction.deflect;
        }
        #endregion

    }
}
