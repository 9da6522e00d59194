/*
 * Declares the level contract and the world kinds. Game1 reads patrolLocations to spawn soldiers
 * and passes each frame's movement to Update, and bullets read walls. In TestWorld, walls and
 * cover are placed from worldOrigin, the settable x, y shift.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace solvevo
{
    public enum World { testWorld, venus, mars, earth }

    interface IWorld
    {
        World worldType { get; }
        List<Texture2D> worldMap { get; }
        List<Microsoft.Xna.Framework.Rectangle> walls { get; }
        List<Microsoft.Xna.Framework.Rectangle> cover { get; }
        List<List<Vector2>> patrolLocations { get; }
        float[] worldOrigin { get; set; }
        int columns { get; }

        int rows { get; }

        int width { get; }

        int height { get; }
        void Update(Vector2 movement);
    }
}
