/*
 * A plain record of a location, the Direction it came from and a success flag, all set by the
 * constructor and readable within the assembly.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace solvevo
{
    class Waypoint
    {
        internal Vector2 location;
        internal Direction cameFrom;
        internal bool success;

        internal Waypoint(Vector2 Location, Direction CameFrom, bool Success)
        {
            location = Location;
            cameFrom = CameFrom;
            success = Success;
        }
    }
}
