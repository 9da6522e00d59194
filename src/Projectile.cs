/*
 * Declares the projectile contract: Update advances one step against a world, and getters expose
 * the type, texture, rotation, damage, x, y location and the intersected flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace solvevo
{
    public enum ProjectileType { regularBullet };

    interface IProjectile
    {
        void Update(IWorld world);

        ProjectileType projectileType{get;}
        Texture2D image { get; }
        float rotation { get; }
        int damage { get; }
        float[] location { get; }
        bool intersected { get; }
    }
}
