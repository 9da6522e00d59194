/*
 * Declares the weapon contract: the gun kind, a Fire call that takes the shooting character, an
 * accuracy value and the game, and read-only stats for origin offset, asset folder, range,
 * bestAccuracy, decreaseRate, bullet speed, firing speed and damage.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace solvevo
{
    public enum GunType { assaultRifle, highEnergyRifle, magic };

    public interface IGun
    {
        void Fire(ICharacter character, float accuracy, Game1 game);

        GunType gunType { get; }

        Vector2 origin { get; }

        string folder { get; }
        float range { get; }

        float bestAccuracy{get;}

        float decreaseRate { get; }

        float bulletSpeed { get; }

        int firingSpeed { get; }

        int damage { get; }
    }
}
