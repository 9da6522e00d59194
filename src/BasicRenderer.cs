/*
 * Renders one frame: the tile world first, then each character in list order, so later characters
 * overlap earlier ones. Each character is drawn in its own SpriteBatch Begin/End pair. Its body
 * parts are issued back to front, because every call uses the same layer depth and the default
 * sort keeps call order. All positions are world coordinates shifted by game.currentViewport.
 * Character images are 480-pixel square cells picked out of texture atlases by
 * CreateSourceRectangle.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace solvevo
{
    class BasicRenderer : IRenderer
    {
        // Draws everything that is in the game
        public void Draw(SpriteBatch spriteBatch, Game1 game)
        {
            DrawWorld(spriteBatch, game);

            // Only basicSoldier and martian entries are drawn; any other character type is skipped
            // without error.
            for (int i = 0; i < game.characterList.Count(); i++)
            {
                if (game.characterList[i].characterType == CharacterType.basicSoldier)
                    DrawBasicSoldier(spriteBatch, game.characterList[i] as BasicSoldier, game);
                else if (game.characterList[i].characterType == CharacterType.martian)
                    DrawMartian(spriteBatch, game.characterList[i] as Martian, game);
            }                        
        }

        /// <summary>
        /// Layers a soldier as legs, its bullets, arm, torso and gun, so bullets appear above the
        /// legs but beneath the upper body and gun.
        /// </summary>
        private void DrawBasicSoldier(SpriteBatch spriteBatch, BasicSoldier soldier, Game1 game)
        {
            Rectangle sourceRectangleLegs = CreateSourceRectangle(soldier.imageLegs, soldier.currentFrameLegs);
            Rectangle sourceRectangleArm = CreateSourceRectangle(soldier.imageArm, soldier.currentFrameArm);
            Rectangle sourceRectangleTorso = CreateSourceRectangle(soldier.imageTorso, soldier.currentFrameTorso);
            Rectangle sourceRectangleGun = CreateSourceRectangle(soldier.imageGun, soldier.currentFrameGun);

            spriteBatch.Begin();

            // Each part is a 480 by 480 destination square whose origin is the cell's centre, so
            // the character location is the sprite's centre and rotation pivots around it; all
            // parts share one angle, the character rotation less a quarter turn.
            spriteBatch.Draw(soldier.imageLegs, new Rectangle((int)soldier.location[0] + (int)game.currentViewport.X, (int)soldier.location[1] + (int)game.currentViewport.Y, 480, 480), sourceRectangleLegs, Color.White, soldier.rotation - MathHelper.ToRadians(90f), new Vector2(480 / 2f, 480 / 2f), SpriteEffects.None, 1f);

            // Bullets use their whole texture as the source, are centred on their own location
            // with integer-halved sizes, and are turned by their rotation plus 270 degrees.
            for (int bullet = 0; bullet < soldier.projectiles.Count(); bullet++)
            {
                spriteBatch.Draw(soldier.projectiles[bullet].image, new Rectangle((int)soldier.projectiles[bullet].location[0] + (int)game.currentViewport.X, (int)soldier.projectiles[bullet].location[1] + (int)game.currentViewport.Y, soldier.projectiles[bullet].image.Width, soldier.projectiles[bullet].image.Height), new Rectangle(0, 0, soldier.projectiles[bullet].image.Width, soldier.projectiles[bullet].image.Height), Color.White, soldier.projectiles[bullet].rotation + MathHelper.ToRadians(270f), new Vector2(soldier.projectiles[bullet].image.Width / 2, soldier.projectiles[bullet].image.Height / 2), SpriteEffects.None, 1f);
            }

            spriteBatch.Draw(soldier.imageArm, new Rectangle((int)soldier.location[0] + (int)game.currentViewport.X, (int)soldier.location[1] + (int)game.currentViewport.Y, 480, 480), sourceRectangleArm, Color.White, soldier.rotation - MathHelper.ToRadians(90f), new Vector2(480 / 2f, 480 / 2f), SpriteEffects.None, 1f);

            spriteBatch.Draw(soldier.imageTorso, new Rectangle((int)soldier.location[0] + (int)game.currentViewport.X, (int)soldier.location[1] + (int)game.currentViewport.Y, 480, 480), sourceRectangleTorso, Color.White, soldier.rotation - MathHelper.ToRadians(90f), new Vector2(480 / 2f, 480 / 2f), SpriteEffects.None, 1f);

            spriteBatch.Draw(soldier.imageGun, new Rectangle((int)soldier.location[0] + (int)game.currentViewport.X, (int)soldier.location[1] + (int)game.currentViewport.Y, 480, 480), sourceRectangleGun, Color.White, soldier.rotation - MathHelper.ToRadians(90f), new Vector2(480 / 2f, 480 / 2f), SpriteEffects.None, 1f);

            spriteBatch.End();
        }

        /// <summary>
        /// Martian layering is legs, bullets, torso, gun and head, so the head is drawn last and
        /// sits on top of everything else for this martian.
        /// </summary>
        private void DrawMartian(SpriteBatch spriteBatch, Martian martian, Game1 game)
        {
            Rectangle sourceRectangleLegs = CreateSourceRectangle(martian.imageLegs, martian.currentFrameLegs);
            Rectangle sourceRectangleTorso = CreateSourceRectangle(martian.imageTorso, martian.currentFrameTorso);
            Rectangle sourceRectangleGun = CreateSourceRectangle(martian.imageGun, martian.currentFrameGun);
            Rectangle sourceRectangleHead = CreateSourceRectangle(martian.imageHead, martian.currentFrameHead);

            spriteBatch.Begin();

            // Only the legs add currentAdditionalLegRotation to the shared angle, letting the legs
            // face a different way from the torso, gun and head.
            spriteBatch.Draw(martian.imageLegs, new Rectangle((int)martian.location[0] + (int)game.currentViewport.X, (int)martian.location[1] + (int)game.currentViewport.Y, 480, 480), sourceRectangleLegs, Color.White, (martian.rotation - MathHelper.ToRadians(90f)) + martian.currentAdditionalLegRotation, new Vector2(480 / 2f, 480 / 2f), SpriteEffects.None, 1f);

            for (int bullet = 0; bullet < martian.projectiles.Count(); bullet++)
            {
                spriteBatch.Draw(martian.projectiles[bullet].image, new Rectangle((int)martian.projectiles[bullet].location[0] + (int)game.currentViewport.X, (int)martian.projectiles[bullet].location[1] + (int)game.currentViewport.Y, martian.projectiles[bullet].image.Width, martian.projectiles[bullet].image.Height), new Rectangle(0, 0, martian.projectiles[bullet].image.Width, martian.projectiles[bullet].image.Height), Color.White, martian.projectiles[bullet].rotation + MathHelper.ToRadians(270f), new Vector2(martian.projectiles[bullet].image.Width / 2, martian.projectiles[bullet].image.Height / 2), SpriteEffects.None, 1f);
            }
                                       
            spriteBatch.Draw(martian.imageTorso, new Rectangle((int)martian.location[0] + (int)game.currentViewport.X, (int)martian.location[1] + (int)game.currentViewport.Y, 480, 480), sourceRectangleTorso, Color.White, martian.rotation - MathHelper.ToRadians(90f), new Vector2(480 / 2f, 480 / 2f), SpriteEffects.None, 1f);

            spriteBatch.Draw(martian.imageGun, new Rectangle((int)martian.location[0] + (int)game.currentViewport.X, (int)martian.location[1] + (int)game.currentViewport.Y, 480, 480), sourceRectangleGun, Color.White, martian.rotation - MathHelper.ToRadians(90f), new Vector2(480 / 2f, 480 / 2f), SpriteEffects.None, 1f);
           
            spriteBatch.Draw(martian.imageHead, new Rectangle((int)martian.location[0] + (int)game.currentViewport.X, (int)martian.location[1] + (int)game.currentViewport.Y, 480, 480), sourceRectangleHead, Color.White, martian.rotation - MathHelper.ToRadians(90f), new Vector2(480 / 2f, 480 / 2f), SpriteEffects.None, 1f);

            spriteBatch.End();
        }

        /// <summary>
        /// Draws every tile in its own batch before any character, so characters always cover the
        /// ground.
        /// </summary>
        private void DrawWorld(SpriteBatch spriteBatch, Game1 game)
        {
            spriteBatch.Begin();

            for (int row = 0; row < game.world.rows; row++)
            {
                for (int column = 0; column < game.world.columns; column++)
                {
                    // worldMap is a flat row-major array: with 10 columns, row 2 column 3 reads
                    // index 23 and is placed at worldOrigin plus 3 tile widths across and 2 tile
                    // heights down, then shifted by the viewport.
                    spriteBatch.Draw(game.world.worldMap[(row * game.world.columns) + column], new Vector2(game.world.worldOrigin[0] + (game.world.width * column) + (int)game.currentViewport.X, game.world.worldOrigin[1] + (game.world.height * row) + (int)game.currentViewport.Y), Color.White);
                }
            }

            spriteBatch.End();
        }

        // Creates the source rectangle that is displayed in the spite batch
        private Rectangle CreateSourceRectangle(Texture2D textureAtlas, int currentFrame)
        {
            // Cell size is fixed at 480 pixels, matching the destination size used for every
            // character part.
            int widthHeight = 480;
            // Frames run left to right, then wrap to the next row. For a 1920-wide atlas there are
            // 4 cells per row, so frame 6 gives column 2, row 1 and the rectangle (960, 480, 480,
            // 480).
            int column = currentFrame % (textureAtlas.Width / widthHeight);
            int row = currentFrame / (textureAtlas.Width / widthHeight);
            return new Rectangle(widthHeight * column, widthHeight * row, widthHeight, widthHeight);
        }
    }
}
