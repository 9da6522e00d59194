/*
 * Describes the test level: seven patrol routes, a two-image map in one row, and wall and cover
 * rectangles placed relative to a moving world origin. The origin starts at 0, 0, and Update
 * subtracts each frame's movement from it. Walls and cover are rebuilt from the origin on every
 * access, so they slide with the view while the patrol points stay as fixed numbers. Bullets test
 * their location against walls, and Game1 spawns one soldier per patrol route.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace solvevo
{
    class TestWorld : IWorld
    {
        Game1 game;

        /// <summary>
        /// Holds one list of points per route; Game1 gives route n to the soldier at characterList
        /// index n + 1.
        /// </summary>
        List<List<Vector2>> patrols = new List<List<Vector2>>();

        float[] worldLocation = new float[2];

        public TestWorld(Game1 Game)
        {
            game = Game;



            // Route 0 has four points and route 2 has two; each of the other five routes holds a
            // single point.
            patrols.Add(new List<Vector2>());
            patrols[0].Add(new Vector2(-775, 828));
            patrols[0].Add(new Vector2(-1225, 728));
            patrols[0].Add(new Vector2(-425, 1328));
            patrols[0].Add(new Vector2(-125, 728));

            patrols.Add(new List<Vector2>());
            patrols[1].Add(new Vector2(-1675, 378));

            patrols.Add(new List<Vector2>());
            patrols[2].Add(new Vector2(-125, 1828));
            patrols[2].Add(new Vector2(-1650, 1828));

            patrols.Add(new List<Vector2>());
            patrols[3].Add(new Vector2(-150, 428));

            patrols.Add(new List<Vector2>());
            patrols[4].Add(new Vector2(-1675, 578));

            patrols.Add(new List<Vector2>());
            patrols[5].Add(new Vector2(-1475, 378));

            patrols.Add(new List<Vector2>());
            patrols[6].Add(new Vector2(-1475, 578));
        }

        
        public World worldType
        {
            get { return World.testWorld; }
        }

        //Since our world image changes with x and y, this is a list that is handled by its rows
        public List<Texture2D> worldMap
        {
            get
            {
                // Builds a new list on each access, while ContentManager returns its cached
                // textures after the first load.
                List<Texture2D> Image = new List<Texture2D>();
                Image.Add(game.Content.Load<Texture2D>("TestWorld1"));
                Image.Add(game.Content.Load<Texture2D>("TestWorld2"));

                return Image;
            }
        }

        public List<Rectangle> walls
        {
            get
            {
                // Builds a fresh list of 13 rectangles on every access, each offset by the current
                // origin truncated to int, so each read reflects the origin at that moment.
                List<Rectangle> Walls = new List<Rectangle>();
                // The first six rectangles form the outer boundary; the left edge spans 1200 + 720
                // = 1920, which equals height.
                Walls.Add(new Rectangle((int)worldLocation[0], (int)worldLocation[1] - 20, 2850, 50));
                Walls.Add(new Rectangle((int)worldLocation[0] - 20, (int)worldLocation[1], 50, 1200 + 720));
                Walls.Add(new Rectangle((int)worldLocation[0], (int)worldLocation[1] + 1850, 2850, 50));
                // The wall at x + 1850 is split into two spans, 0 to 929 and 1230 to 1920, which
                // leaves an opening 301 units tall between them.
                Walls.Add(new Rectangle((int)worldLocation[0] + 1850, (int)worldLocation[1], 20, 929));
                Walls.Add(new Rectangle((int)worldLocation[0] + 1850, (int)worldLocation[1] + 1230, 20, 690));
                Walls.Add(new Rectangle((int)worldLocation[0] + 2830, (int)worldLocation[1], 50, 1950));
                //Box 1
                Walls.Add(new Rectangle(768 + (int)worldLocation[0], 221 + (int)worldLocation[1], 69, 661));
                //Box 2
                Walls.Add(new Rectangle(485 + (int)worldLocation[0], 1318 + (int)worldLocation[1], 1372, 66));
                //Box 3
                Walls.Add(new Rectangle(1394 + (int)worldLocation[0], 16 + (int)worldLocation[1], 66, 809));
                //T Structure
                Walls.Add(new Rectangle(830 + (int)worldLocation[0], 813 + (int)worldLocation[1], 168, 69));
                Walls.Add(new Rectangle(1225 + (int)worldLocation[0], 813 + (int)worldLocation[1], 425, 69));
                //Building 1, Building 2
                Walls.Add(new Rectangle(2264 + (int)worldLocation[0], 813 + (int)worldLocation[1], 65, 172));
                Walls.Add(new Rectangle(2264 + (int)worldLocation[0], 1181 + (int)worldLocation[1], 65, 172));

                return Walls;
            }
        }

        public List<Rectangle> cover
        {
            get
            {
                // Three cover rectangles, rebuilt from the origin on each access in the same way
                // as walls.
                List<Rectangle> cover = new List<Rectangle>();
                cover.Add(new Rectangle(997 + (int)worldLocation[0], 882 + (int)worldLocation[1], 229, 21));
                cover.Add(new Rectangle(710 + (int)worldLocation[0], 1383 + (int)worldLocation[1], 22, 231));
                cover.Add(new Rectangle(2288 + (int)worldLocation[0], 985 + (int)worldLocation[1], 22, 231));

                return cover;
            }
        }

        public float[] worldOrigin
        {
            get
            {
                // Returns the live array, so writing through the getter, as Update does, moves the
                // world; the setter replaces the array outright.
                return worldLocation;
            }

            set
            {
                worldLocation = value;
            }
        }

        /// <summary>
        /// Two columns and one row, matching the two images that worldMap returns in a single row.
        /// </summary>
        public int columns
        {
            get { return 2; }
        }

        public int rows
        {
            get { return 1; }
        }


        /// <summary>
        /// Moves the origin opposite to movement: (3, -2) turns an origin of (0, 0) into (-3, 2).
        /// </summary>
        public void Update(Vector2 movement)
        {
            worldOrigin[0] -= movement.X;
            worldOrigin[1] -= movement.Y;
        }

        public int width
        {
            get { return 1874; }
        }

        public int height
        {
            get { return 1920; }
        }

        public List<List<Vector2>> patrolLocations
        {
            get { return patrols; }
               
        }
    }
}
