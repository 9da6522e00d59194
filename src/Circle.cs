/*
 * A circular hitbox value type that tests overlap with points, other circles and rectangles. Every
 * test compares Euclidean distance to the radius with <=, so circles and points that only touch
 * count as contact. The rectangle test goes from cheapest to costliest: first a bounding-square
 * rejection, then five sample points, then a scan of every integer point of the rectangle.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;




namespace solvevo
{
    struct Circle       //used for hitbox
    {
        public Vector2 Center;
        public float Radius;
        public Circle(Vector2 center, float radius)
        {
            Center = center;
            Radius = radius;
        }

        public bool Contains(Vector2 point)     //if passed in vector is inside of hitbox
        {
            // The boundary is inclusive. With center (0,0) and radius 5, the point (3,4) is at
            // distance exactly 5, so it is contained.
            Vector2 dist = point - Center;
            float distance = dist.Length();
            if (distance <= Radius)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public bool Intersects(Circle other)        //Returns true if intersecting circle
        {
            Vector2 dist = other.Center - Center;
            float distance = dist.Length();
            // Two circles overlap when their center distance is at most the sum of their radii.
            // Radii 2 and 3 with centers 5 apart count as touching.
            if (distance <= (this.Radius + other.Radius))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public bool Intersects(Rectangle other)     //returns true if intersecting with a rectangle
            //uses contains function with corners of rectangle
        {
            // Returns false early when the rectangle lies wholly outside the circle's axis-aligned
            // bounding square.
            if (other.X > (this.Center.X + this.Radius)
                 || other.X + other.Width < (this.Center.X - this.Radius)
                 || other.Y > (this.Center.Y + this.Radius)
                 || other.Y + other.Height < (this.Center.Y - this.Radius))
            {

                return false;
            }
            if (
                this.Contains(new Vector2(other.Center.X, other.Center.Y))
                     || this.Contains(new Vector2(other.X, other.Y))
                     || this.Contains(new Vector2(other.Right, other.Y))
                     || this.Contains(new Vector2(other.Right, other.Bottom))
                     || this.Contains(new Vector2(other.X, other.Bottom))
                 )
            {

                return true;
            }
            bool found = false;
            // Covers overlaps that only cross an edge, such as a circle poking into the middle of
            // one side. Every integer point from (X,Y) to (Right-1,Bottom-1) is tested, which
            // costs up to Width*Height Contains calls.
            for (int i = 0; i < other.Height; i++)
            {
                for (int j = 0; j < other.Width; j++)
                {
                    if (this.Contains(new Vector2(other.X + j, other.Y + i)))
                    {
                        found = true;
                        break;
                    }
                }
            }
            if (!found)
            {
                return false;
            }
            return true;
        }
    }
}
