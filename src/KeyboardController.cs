/*
 * Polls keyboard and mouse state on each call and turns it into game actions. Most buttons are
 * read live. Tab and the scroll wheel keep their last seen value in fields, so ToggleView and
 * Scroll report changes between calls rather than a held state. Movement combines the WASD keys
 * into an angle relative to the character's facing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace solvevo
{
    class KeyboardController : IController  //keyboard and mouse controlls
    {

        /// <summary>
        /// Seeded from the current state, so a Tab key already held when the controller is created
        /// does not trigger ToggleView.
        /// </summary>
        private bool tab = Keyboard.GetState().IsKeyDown(Keys.Tab);
        /// <summary>
        /// Baseline for Scroll, so the first call compares against the wheel value at construction.
        /// </summary>
        private int mouseWheel = Mouse.GetState().ScrollWheelValue;
        

        public bool PrimaryAction()     //left mouse button
        {
            if (Mouse.GetState().LeftButton == ButtonState.Pressed)
            {
                return true;
            }
            return false;
        }
        public bool SecondaryAction()       //right mouse button
        {
            if (Mouse.GetState().RightButton == ButtonState.Pressed)
            {
                return true;
            }
            return false;
        }
        public bool TertiaryAction()        //spacebar
        {
            if (Keyboard.GetState().IsKeyDown(Keys.Space))
            {
                return true;
            }
            return false;
        }
        public Vector2 ControllerLocation() //mouse location
        {
            // Raw cursor coordinates, taken from two separate state reads.
            return new Vector2(Mouse.GetState().X, Mouse.GetState().Y);
        }
        public float Movement(float rotation)   //direction of character - wasd keys
        {
            // Facing is mapped into 0..360 degrees. For example, -90 becomes 90 and then
            // 180-90+180 = 270.
            rotation = MathHelper.ToDegrees(rotation);
            if (rotation < 0)
            {
                rotation *= -1;
                rotation = 180 - rotation + 180;
            }
            KeyboardState state = Keyboard.GetState();
            // Offsets are degrees clockwise from the facing: W is 0, D is 90, S is 180, A is 270.
            // Diagonal pairs are checked first, so W+S+D still yields 45. Otherwise opposite keys
            // cancel each other and -1 remains, meaning no movement.
            float moveTo=-1;
            if (state.IsKeyDown(Keys.W) && state.IsKeyDown(Keys.D))
            {
                moveTo = 45;
            }
            else if (state.IsKeyDown(Keys.W) && state.IsKeyDown(Keys.A))
            {
                moveTo = 315;
            }
            else if (state.IsKeyDown(Keys.S) && state.IsKeyDown(Keys.D))
            {
                moveTo = 135;
            }
            else if (state.IsKeyDown(Keys.S) && state.IsKeyDown(Keys.A))
            {
                moveTo = 225;
            }
            else
            {
                if(state.IsKeyDown(Keys.W) && state.IsKeyDown(Keys.S))
                {
                }
                else if (state.IsKeyDown(Keys.W))
                {
                    moveTo = 0;
                }
                else if (state.IsKeyDown(Keys.S))
                {
                    moveTo = 180;
                }
                if (state.IsKeyDown(Keys.D) && state.IsKeyDown(Keys.A))
                {
                }
                else if (state.IsKeyDown(Keys.D))
                {
                    if (moveTo == -1)
                    {
                        moveTo = 90;
                    }
                    else if (moveTo == 0)
                    {
                        moveTo = 45;
                    }
                    else if (moveTo == 180)
                    {
                        moveTo = 135;
                    }
                }
                else if (state.IsKeyDown(Keys.A))
                {
                    if (moveTo == -1)
                    {
                        moveTo = 270;
                    }
                    else if (moveTo == 0)
                    {
                        moveTo = 315;
                    }
                    else if (moveTo == 180)
                    {
                        moveTo = 225;
                    }
                }
            }
            // The -1 sentinel is returned unchanged and is not converted to radians.
            if (moveTo == -1)
            {
                return moveTo;
            }
            // Example: facing 300 degrees with D held gives 390, which wraps to 30 and is returned
            // in radians.
            float heading= rotation + moveTo;
            if (heading > 360)
            {
                heading -= 360;
            }
            return MathHelper.ToRadians(heading);
            
            
        }
        /// <summary>
        /// W+D and S+A give 30, W+A and S+D give 330, and anything else gives 0. W+D is tested
        /// first, so holding all four keys gives 30.
        /// </summary>
        public int ExtraRotation()      //extra rotation for diagonal movement
        {
            KeyboardState state = Keyboard.GetState();
            if ((state.IsKeyDown(Keys.W) && state.IsKeyDown(Keys.D))
                 || (state.IsKeyDown(Keys.S) && state.IsKeyDown(Keys.A)))
            {
                return 30;
            }
            if ((state.IsKeyDown(Keys.W) && state.IsKeyDown(Keys.A))
                 || (state.IsKeyDown(Keys.S) && state.IsKeyDown(Keys.D)))
            {
                return 330;
            }
            return 0;
        }
        public Direction Scroll()           //mouse wheel movement
        {
            // Every path overwrites mouseWheel, so each call reports only the change since the
            // previous call.
            if (mouseWheel> Mouse.GetState().ScrollWheelValue)
            {
                mouseWheel = Mouse.GetState().ScrollWheelValue;
                return Direction.down;
            }
            else if (mouseWheel < Mouse.GetState().ScrollWheelValue)
            {
                mouseWheel = Mouse.GetState().ScrollWheelValue;
                return Direction.up;
            }
            mouseWheel = Mouse.GetState().ScrollWheelValue;
            return Direction.none;
        }
        /// <summary>
        /// Edge-triggered: returns true only on the first call after Tab goes down, and releasing
        /// Tab re-arms it.
        /// </summary>
        public bool ToggleView()                //tab button to view statistics
        {
            if (Keyboard.GetState().IsKeyDown(Keys.Tab) && tab == false)
            {
                tab = true;
                return true;
            }
            else if (Keyboard.GetState().IsKeyUp(Keys.Tab))
            {
                tab = false;
            }
            return false;
        }
        public bool FastMove()      //shift to move faster
        {
            // Only the left Shift key is checked.
            if (Keyboard.GetState().IsKeyDown(Keys.LeftShift))
            {
                return true;
            }
            return false;
        }
        
    }
}
