/*
 * Runs the game loop. Setup builds the renderer, the test world, the player at characterList index
 * 0, the pathfinder and the battle AI. Each Update then spawns soldiers, steps every character,
 * the AI and the world, and eases the camera. characterList is the shared roster that bullets and
 * the battle AI index into. movement is a per-frame shift that is zeroed before the characters run
 * and then passed to world.Update.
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
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        internal GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        internal Pathfinding Pathfinder;
        internal IWorld world;
        IRenderer renderer;
        internal IBattleAI battleAI;

        /// <summary>
        /// characterList indices of the soldiers, kept by the battle AI as its own list.
        /// </summary>
        List<int> soldierIndices = new List<int>();

        internal int playerIndex;

        /// <summary>
        /// Counts up and is reset to 0 inside the block it gates, so the block runs on every Update
        /// call.
        /// </summary>
        int lag = 0;

        internal List<ICharacter> characterList = new List<ICharacter>();

        internal Vector2 movement = new Vector2(0,0);
        internal Vector2 currentViewport = new Vector2(0,0);
        internal Vector2 desiredViewport = new Vector2(0, 0);
        internal bool viewportStationary = true;

        public Game1()
            : base()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            graphics.PreferredBackBufferWidth = 1500;
            graphics.PreferredBackBufferHeight = 950;
            graphics.ApplyChanges();

            IsMouseVisible = true;

            // With a variable time step, Update runs once per drawn frame, so thresholds counted
            // in Updates, here and in the battle AI, depend on frame rate.
            IsFixedTimeStep = false;
        }

        protected override void Initialize()
        {
            renderer = new LayerRenderer();
            world = new TestWorld(this);
            
            characterList.Add(new Martian(this));
            playerIndex = 0;

            Pathfinder = new Pathfinding();
            // The AI keeps soldierIndices itself rather than a copy, so soldiers added later in
            // Update reach the AI, and soldiers the AI prunes leave this list too.
            battleAI = new StandardBattleAI(soldierIndices, this);
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        protected override void UnloadContent()
        {

        }

        protected override void Update(GameTime gameTime)
        {
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Escape) || characterList[playerIndex].Health <= 0)
                Exit();

            lag += 1;
            if (lag > 0)
            {
                // Spawns at most one soldier per frame until there is one per patrol route. The
                // soldier at characterList index n takes route n - 1, so the seven test routes
                // fill indices 1 to 7 over seven frames.
                if (characterList.Count()-1 < world.patrolLocations.Count())
                {
                    // Count is read before the Add below, so this records the index the new
                    // soldier is about to take.
                    soldierIndices.Add(characterList.Count());
                    characterList.Add(new BasicSoldier(this, world.patrolLocations[characterList.Count()-1]));
                }

                movement = new Vector2(0, 0);

                // Martians update in a first pass and all other characters in a second, so the
                // others run after whatever the martian pass writes to shared fields such as
                // movement.
                for (int j = 0; j < characterList.Count(); j++)
                {
                    if (characterList[j].characterType == CharacterType.martian)
                        characterList[j].Update();
                }

                for (int j = 0; j < characterList.Count(); j++)
                {
                    if (characterList[j].characterType != CharacterType.martian)
                        characterList[j].Update();

                }

                battleAI.Update();
                world.Update(movement);
                
                // Moves the camera by 1/35 of the remaining gap per frame: going from 0 toward 350
                // it moves 10, then about 9.71, and slows as it nears the target.
                if (currentViewport != desiredViewport)
                {
                    currentViewport.X += (desiredViewport.X - currentViewport.X) / 35;
                    currentViewport.Y += (desiredViewport.Y - currentViewport.Y) / 35;
                }
                lag = 0;
            }

            base.Update(gameTime);
            
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);
            renderer.Draw(spriteBatch, this);
            
            base.Draw(gameTime);
        }


    }
}
