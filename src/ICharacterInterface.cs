/*
 * Declares the character kinds, which Game1 checks to update martians first, and the magic ability
 * kinds.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace solvevo
{
    public enum CharacterType { basicSoldier, venusian, martian, terran };

    public enum MagicAbilities { airBlast };

}
