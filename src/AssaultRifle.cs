/*
 * Defines the assault rifle's fixed stats and its firing action, which turns a shot into a
 * RegularBullet owned by the shooting character. Fire reads the gun's own bulletSpeed, damage and
 * origin properties, so changing a property value changes every bullet fired afterwards.
 */
using Microsoft.Xna.Framework;

namespace solvevo
{
    class AssaultRifle : IGun
    {
        /// <summary>
        /// Adds one bullet at the shooter's location and rotation to that shooter's projectiles
        /// list; a character of any type other than martian or basicSoldier gets no bullet.
        /// </summary>
        public void Fire(ICharacter character, float Accuracy, Game1 game)
        {
            if (character.characterType == CharacterType.martian)
            {
                Martian martian = character as Martian;

                martian.projectiles.Add(new RegularBullet(game, martian.location, martian.rotation, Accuracy, bulletSpeed, damage, origin));
            }
            else if (character.characterType == CharacterType.basicSoldier)
            {
                BasicSoldier soldier = character as BasicSoldier;

                soldier.projectiles.Add(new RegularBullet(game, soldier.location, soldier.rotation, Accuracy, bulletSpeed, damage, origin));
            }
        }


        // All the properties for this gun

        public GunType gunType
        {
            get { return GunType.assaultRifle; }
        }

        public string folder
        {
            get { return "AR"; }
        }

        public float range
        {
            get { return 1.1f; }
        }

        public int firingSpeed
        {
            get { return 15; }
        }

        public int damage
        {
            get { return 1; }
        }

        public float bulletSpeed
        {
            get { return 20f; }
        }

        public float bestAccuracy
        {
            get { return 5f; }
        }

        public Vector2 origin
        {
            get { return new Vector2(100f, 30f); }
        }

        public float decreaseRate
        {
            get { return 0.1f; }
        }
    }
}
