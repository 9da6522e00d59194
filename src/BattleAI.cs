/*
 * Declares the alert levels and assignment kinds, and the battle AI contract that Game1 drives
 * with one Update call per frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace solvevo
{
    public enum CombatState { peaceful, alert, combat };
    public enum CombatAssignments { none, pursue, guardLocation, searchArea, getHelp, callReinforcements };

    interface IBattleAI
    {
        void Update();
    }
}
