/*
 * Declares the renderer that Game1.Draw calls each frame after clearing the screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace solvevo
{
    interface IRenderer
    {
        void Draw(SpriteBatch spriteBatch, Game1 game);
    }
}
