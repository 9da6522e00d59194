/*
 * A gun with fixed stats. Fire spawns one RegularBullet at the shooter's location and rotation,
 * using the caller's accuracy and this gun's bullet speed, damage and origin. The bullet is
 * appended to that character's own projectile list.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace solvevo
{
    class HighEnergyRifle : IGun        //fires regular bullet for game, range=.5, firingSpeed=80, damage=5, bulletSpeed=40, bestAccuracy=3, decreaseRate=0
    {
        public void Fire(ICharacter character, float Accuracy, Game1 game)  //create bullet in direction of controller
        {
            // The shooter is cast according to its characterType. For any type other than martian
            // and basicSoldier, nothing is fired.
            if (character.characterType == CharacterType.martian)
            {
                Martian current = character as Martian;
                current.projectiles.Add(new RegularBullet(game, current.location, current.rotation, Accuracy, bulletSpeed, damage,origin));
            }
            else if (character.characterType == CharacterType.basicSoldier) {
                BasicSoldier current = character as BasicSoldier;
                current.projectiles.Add(new RegularBullet(game, current.location, current.rotation, Accuracy, bulletSpeed, damage,origin));

            }
        }
        public GunType gunType { get { return GunType.highEnergyRifle; } }
        public string folder { get { return "HER"; } }
        public float range { get { return .5f; } }
        public int firingSpeed { get { return 80; } }
        public int damage { get { return 5; } }
        public float bulletSpeed { get { return 40f; } }
        public float bestAccuracy { get { return 3f; } }
        /// <summary>
        /// This offset is passed to every RegularBullet this gun creates.
        /// </summary>
        public Vector2 origin { get {return new Vector2(160, 30);} }
        public float decreaseRate { get { return 0f; } }
    }
}
