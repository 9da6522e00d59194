/*
 * Part of Magic; identifies this gun as GunType.magic.
 */
using Microsoft.Xna.Framework;

namespace solvevo
{
    partial class Magic : IGun
    {
        public GunType gunType { get { return GunType.magic; } }
    }
}
