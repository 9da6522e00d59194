/*
 * Renders one frame in painter's order. The tiled world is drawn first, then each character as up
 * to five 480-pixel sprite layers (legs, torso with its bullets, gun, head, arm), each cut from
 * its current animation frame. Dead characters are drawn completely first, then the legs of every
 * living character, then each living character's upper layers in its own DrawOrder. Every layer
 * opens and closes its own SpriteBatch, so overlap follows call order. Positions are world
 * coordinates shifted by game.currentViewport.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace solvevo
{
    class LayerRenderer : IRenderer
    {
        public void Draw(SpriteBatch spriteBatch, Game1 game)
        {
            //Draw world before any other layer

            DrawWorld(spriteBatch, game);

            //This portion of code is to ensure legs are distinctly drawn first for all players.
            //If this was not done then there would be a buildup where different character's legs would effect other characters

            for (int i = 0; i < game.characterList.Count();i++)
            {
                // Dead characters are drawn whole before anything else, so any living character is
                // painted over them.
                if(!game.characterList[i].Alive)
                {
                    DrawLegs(spriteBatch, game.characterList[i], game);
                    for (int j = 0; j < game.characterList[i].DrawOrder.Count(); j++)
                    {
                        // Any DrawOrder entry other than arm, gun or head draws the torso.
                        if (game.characterList[i].DrawOrder[j] == Layer.arm)
                            DrawArm(spriteBatch, game.characterList[i], game);

                        else if (game.characterList[i].DrawOrder[j] == Layer.gun)
                            DrawGun(spriteBatch, game.characterList[i], game);


                        else if (game.characterList[i].DrawOrder[j] == Layer.head)
                            DrawHead(spriteBatch, game.characterList[i], game);

                        else
                            DrawTorso(spriteBatch, game.characterList[i], game);
                    }
                }
            }
            for (int i = 0; i < game.characterList.Count(); i++)
            {
                if (game.characterList[i].Alive)
                    DrawLegs(spriteBatch, game.characterList[i], game);
            }
            //Once legs are drawn draw all layers according to the draworder of the given character.  
            for (int i = 0; i < game.characterList.Count(); i++)
            {

                // Layers follow the character's DrawOrder list, so a layer listed twice is drawn
                // twice.
                if (game.characterList[i].Alive)
                {
                    for (int j = 0; j < game.characterList[i].DrawOrder.Count(); j++)
                    {
                        if (game.characterList[i].DrawOrder[j] == Layer.arm)
                            DrawArm(spriteBatch, game.characterList[i], game);

                        else if (game.characterList[i].DrawOrder[j] == Layer.gun)
                            DrawGun(spriteBatch, game.characterList[i], game);


                        else if (game.characterList[i].DrawOrder[j] == Layer.head)
                            DrawHead(spriteBatch, game.characterList[i], game);

                        else
                            DrawTorso(spriteBatch, game.characterList[i], game);
                    }
                }
            }
        }

        /// <summary>
        /// Draws one character's legs centered on its location. Types other than martian and
        /// basicSoldier fall back to the RegularBullet texture with a 1x1 source rectangle.
        /// ContentManager caches assets by name, so repeated loads return the same texture.
        /// </summary>
        private void DrawLegs(SpriteBatch spriteBatch, ICharacter character, Game1 game)
        {
            //populate default values for legs

            Texture2D image = game.Content.Load<Texture2D>("RegularBullet");
            Vector2 location = new Vector2(0, 0);
            float rotation = 0;
            // Only martians supply an extra leg rotation, which is added directly to the radian
            // angle. basicSoldier legs therefore follow the facing exactly.
            float extraRotation = 0;
            Rectangle source=new Rectangle(0,0,1,1);

            //this code is inefficient at time, scince when more characters/guns are added, this block will have to grow

            if (character.characterType == CharacterType.martian)
            {
                Martian current = character as Martian;
                image = current.imageLegs;
                // Location is stored as [0] for x and [1] for y.
                location = new Vector2(current.location[0], current.location[1]);
                rotation = current.rotation;
                extraRotation = current.currentAdditionalLegRotation;
                source = CreateSourceRectangle(image, current.currentFrameLegs);
            }

            else if (character.characterType == CharacterType.basicSoldier)
            {
                BasicSoldier current = character as BasicSoldier;
                image = current.imageLegs;
                location = new Vector2(current.location[0], current.location[1]);
                rotation = current.rotation;
                source = CreateSourceRectangle(image, current.currentFrameLegs);
            }

            //Draw

            spriteBatch.Begin();

            // The destination is a 480x480 square at the location plus the viewport offset. Origin
            // (240,240) is the center of a 480 tile, so the sprite rotates about the character's
            // location. The angle is the facing minus 90 degrees.
            spriteBatch.Draw(image,
                new Rectangle((int)location.X + (int)game.currentViewport.X, (int)location.Y + (int)game.currentViewport.Y, 480, 480), source, Color.White, rotation - MathHelper.ToRadians(90) + extraRotation,
                new Vector2(240, 240), SpriteEffects.None, 1);

            // End flushes this batch, so the legs are on screen before the next layer's batch
            // starts.
            spriteBatch.End();
        }

        /// <summary>
        /// Torso layer, using currentFrameTorso; it also draws the owner's bullets in the same
        /// batch.
        /// </summary>
        private void DrawTorso(SpriteBatch spriteBatch, ICharacter character, Game1 game)
        {
            //populate default values for torso

            Texture2D image = game.Content.Load<Texture2D>("RegularBullet");
            Vector2 location = new Vector2(0, 0);
            float rotation = 0f;
            Rectangle source = new Rectangle(0, 0, 1, 1);
            // An empty default, so other character types draw no bullets.
            List<IProjectile> bullets = new List<IProjectile>();

            //this code is inefficient at time, scince when more characters/guns are added, this block will have to grow

            if (character.characterType == CharacterType.martian)
            {
                Martian current = character as Martian;
                image = current.imageTorso;
                location = new Vector2(current.location[0], current.location[1]);
                rotation = current.rotation;
                bullets = current.projectiles;
                source = CreateSourceRectangle(image, current.currentFrameTorso);
            }

            else if (character.characterType == CharacterType.basicSoldier)
            {
                BasicSoldier current = character as BasicSoldier;
                image = current.imageTorso;
                location = new Vector2(current.location[0], current.location[1]);
                rotation = current.rotation;
                bullets = current.projectiles;
                source = CreateSourceRectangle(image, current.currentFrameTorso);
            }

            spriteBatch.Begin();

            //Draw torso

            spriteBatch.Draw(image,
                new Rectangle((int)location.X + (int)game.currentViewport.X, (int)location.Y + (int)game.currentViewport.Y, 480, 480), source, Color.White, rotation - MathHelper.ToRadians(90),
                new Vector2(240, 240), SpriteEffects.None, 1);

            //Draw bullets shot from the torso(if they exist

            for (int i = 0; i < bullets.Count(); i++)
            {
                // Each bullet is drawn at its own image size, centered on its location, with its
                // rotation plus 270 degrees. Sharing the torso's batch puts bullets above the
                // torso and below any layer drawn later.
                spriteBatch.Draw(bullets[i].image,
                    new Rectangle((int)bullets[i].location[0] + (int)game.currentViewport.X, (int)bullets[i].location[1] + (int)game.currentViewport.Y, bullets[i].image.Width, bullets[i].image.Height), new Rectangle(0,0,bullets[i].image.Width,bullets[i].image.Height), Color.White, bullets[i].rotation+MathHelper.ToRadians(270),
                    new Vector2(bullets[i].image.Width/2, bullets[i].image.Height/2), SpriteEffects.None, 1);
            }


            spriteBatch.End();
        }

        /// <summary>
        /// Gun layer, using the same 480 tile, center origin and -90 degree offset as the torso,
        /// cut from currentFrameGun.
        /// </summary>
        private void DrawGun(SpriteBatch spriteBatch, ICharacter character, Game1 game)
        {
            //populate default values for gun

            Texture2D image = game.Content.Load<Texture2D>("RegularBullet");
            Vector2 location = new Vector2(0, 0);
            float rotation = 0f;
            Rectangle source = new Rectangle(0, 0, 1, 1);

            //this code is inefficient at time, scince when more characters/guns are added, this block will have to grow

            if (character.characterType == CharacterType.martian)
            {
                Martian current = character as Martian;
                image = current.imageGun;
                location = new Vector2(current.location[0], current.location[1]);
                rotation = current.rotation;
                source = CreateSourceRectangle(image, current.currentFrameGun);
            }

            else if (character.characterType == CharacterType.basicSoldier)
            {
                BasicSoldier current = character as BasicSoldier;
                image = current.imageGun;
                location = new Vector2(current.location[0], current.location[1]);
                rotation = current.rotation;
                source = CreateSourceRectangle(image, current.currentFrameGun);
            }

           
            //draw gun

            spriteBatch.Begin();

            spriteBatch.Draw(image,
                new Rectangle((int)location.X + (int)game.currentViewport.X, (int)location.Y + (int)game.currentViewport.Y, 480, 480), source, Color.White, rotation- MathHelper.ToRadians(90),
                new Vector2(240, 240), SpriteEffects.None, 1);

            

            spriteBatch.End();
        }

        private void DrawHead(SpriteBatch spriteBatch, ICharacter character, Game1 game)
        {

            //populate default values for head

            //basicSoldier does not draw a head and reutns

            if (character.characterType != CharacterType.basicSoldier)
            {
                // Types other than martian and basicSoldier reach this point and draw the
                // RegularBullet fallback texture.
                Texture2D image = game.Content.Load<Texture2D>("RegularBullet");
                Vector2 location = new Vector2(0, 0);
                float rotation = 0f;
                Rectangle source = new Rectangle(0, 0, 1, 1);

                if (character.characterType == CharacterType.martian)
                {
                    Martian current = character as Martian;
                    image = current.imageHead;
                    location = new Vector2(current.location[0], current.location[1]);
                    rotation = current.rotation;
                    source = CreateSourceRectangle(image, current.currentFrameHead);
                }
                
                //draw head
                
                spriteBatch.Begin();

                spriteBatch.Draw(image,
                    new Rectangle((int)location.X + (int)game.currentViewport.X, (int)location.Y + (int)game.currentViewport.Y, 480, 480), source, Color.White, rotation- MathHelper.ToRadians(90),
                    new Vector2(240, 240), SpriteEffects.None, 1);

                spriteBatch.End();
            }

        }

        /// <summary>
        /// Arm layer, built like the gun layer but from imageArm and currentFrameArm.
        /// </summary>
        private void DrawArm(SpriteBatch spriteBatch, ICharacter character, Game1 game)
        {
            //populate default values for arm

            Texture2D image = game.Content.Load<Texture2D>("RegularBullet");
            Vector2 location = new Vector2(0, 0);
            float rotation = 0f;
            Rectangle source = new Rectangle(0, 0, 1, 1);

            //this code is inefficient at time, scince when more characters/guns are added, this block will have to grow


            if (character.characterType == CharacterType.martian)
            {
                Martian current = character as Martian;
                image = current.imageArm;
                location = new Vector2(current.location[0], current.location[1]);
                rotation = current.rotation;
                source = CreateSourceRectangle(image, current.currentFrameArm);
            }
            
            else if (character.characterType == CharacterType.basicSoldier)
            {
                BasicSoldier current = character as BasicSoldier;
                image = current.imageArm;
                location = new Vector2(current.location[0], current.location[1]);
                rotation = current.rotation;
                source = CreateSourceRectangle(image, current.currentFrameArm);
            }

            //draw

            spriteBatch.Begin();

            spriteBatch.Draw(image,
                new Rectangle((int)location.X + (int)game.currentViewport.X, (int)location.Y + (int)game.currentViewport.Y, 480, 480), source, Color.White, rotation- MathHelper.ToRadians(90),
                new Vector2(240, 240), SpriteEffects.None, 1);

            spriteBatch.End();
        }



        private void DrawWorld(SpriteBatch spriteBatch, Game1 game)         //Draw the background
        {
            spriteBatch.Begin();
            // All tiles share one batch. worldMap is a flat row-major array: with 4 columns, row 2
            // column 1 is index 9, drawn at worldOrigin plus (width*1, height*2) plus the viewport
            // offset.
            for (int i = 0; i < game.world.rows; i++)
            {
                for (int j = 0; j < game.world.columns; j++)
                {
                    // Tiles are drawn at their natural size without rotation. world.width and
                    // world.height only set the spacing between their top-left corners.
                    spriteBatch.Draw(game.world.worldMap[i * game.world.columns + j], new Vector2(game.world.worldOrigin[0] + game.world.width * j + (int)game.currentViewport.X, game.world.worldOrigin[1] + game.world.height * i+ (int)game.currentViewport.Y), Color.White);
                }
            }
            spriteBatch.End();
        }
        /// <summary>
        /// Frames run left to right and then wrap to the next row of 480px tiles. For a 1440-wide
        /// atlas, frame 4 is at row 1, column 1, which gives the rectangle (480,480,480,480).
        /// </summary>
        private Rectangle CreateSourceRectangle(Texture2D textureAtlas, int currentFrame)       //creates animation from 
                                                                                                //currentframe number for texture
        {
            // The atlas must be at least 480 pixels wide. A narrower atlas gives 0 tiles per row,
            // and the modulo throws DivideByZeroException.
            int tileSize = 480;

            int column = currentFrame % (textureAtlas.Width / tileSize);
            // Width beyond a whole number of tiles is ignored, so a 1000-wide atlas holds 2 frames
            // per row.
            int row = currentFrame / (textureAtlas.Width / tileSize);
            return new Rectangle(tileSize * column, tileSize * row, tileSize, tileSize);
        }


    }

}
