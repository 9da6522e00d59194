/*
 * Declares the character contract and enums for stance, actions, draw layers and passive
 * abilities. Game1 calls Update once per frame and exits when the player's Health reaches zero or
 * below. RegularBullet reads Alive, CharacterLocation as an x, y pair and passiveAbilities, lowers
 * Health, and sends "Deflect" through InputMessage.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace solvevo
{
    public enum Position { standing, crouching };
    public enum LegsAction { still, move, fastMove };
    public enum TorsoAction { none, aim};
    public enum ArmAction { none, deflect, action };
    public enum Layer { arm, torso, gun, head };

    public enum PassiveAbilities { none, deflectTierOne, deflectTierTwo };

    public interface ICharacter
    {
        void Update();

        CharacterType characterType { get; }

        List<Layer> DrawOrder { get; }

        List<PassiveAbilities> passiveAbilities { get; }

        float[] CharacterLocation { get; }
        int Health { get; set; }

        bool Alive { get; }

        void InputMessage(string Message);
    }
}
