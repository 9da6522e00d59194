using Microsoft.Xna.Framework;

namespace solvevo
{
    /// <summary>
    /// The other part of Magic: fixed stats, and Fire adds one bullet to the shooter's own
    /// projectile list, as the rifles do. Nothing equips it yet.
    /// </summary>
    partial class Magic
    {
        public void Fire(ICharacter character, float Accuracy, Game1 game)
        {
            if (character.characterType == CharacterType.martian)
            {
                Martian current = character as Martian;
                current.projectiles.Add(new RegularBullet(game, current.location, current.rotation, Accuracy, bulletSpeed, damage, origin));
            }
            else if (character.characterType == CharacterType.basicSoldier)
            {
                BasicSoldier current = character as BasicSoldier;
                current.projectiles.Add(new RegularBullet(game, current.location, current.rotation, Accuracy, bulletSpeed, damage, origin));
            }
        }
        public string folder { get { return "Magic"; } }
        public float range { get { return 1f; } }
        public int firingSpeed { get { return 30; } }
        public int damage { get { return 2; } }
        public float bulletSpeed { get { return 25f; } }
        public float bestAccuracy { get { return 4f; } }
        public Vector2 origin { get { return new Vector2(60, 30); } }
        public float decreaseRate { get { return 0.05f; } }
    }
}
