/*
 * Raises a shared alert level from peaceful to alert to combat, based on what the soldiers report.
 * Each Update gathers the suspicious soldiers and keeps running maxima of their sighting figures.
 * It then prunes dead soldiers, counting deaths that happen while any soldier is suspicious, and
 * advances the state machine. The soldier list is the one Game1 owns, so pruning here also removes
 * entries from Game1's soldierIndices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace solvevo
{
    class StandardBattleAI : IBattleAI
    {
        List<int> soldiers = new List<int>();
        /// <summary>
        /// Holds positions within soldiers, not characterList indices, and is rebuilt on every
        /// Update.
        /// </summary>
        List<int> watchedSoldiers = new List<int>();
        Game1 game;

        private CombatState combatState = CombatState.peaceful;

        /// <summary>
        /// These hold the highest values seen across all calls; nothing here resets them.
        /// </summary>
        int mostTimesPlayerSpotted = 0;
        int longestTimePlayerSeenFor = 0;
        int timeSincePlayerLastSeen = 0;
        int timeInCombat = 0;
        int soldiersKilled = 0;

        public StandardBattleAI(List<int> ViableSoldiers, Game1 Game)
        {
            soldiers = ViableSoldiers;
            game = Game;
        }

        public void Update()
        {
            watchedSoldiers.Clear();

            for (int i = 0; i < soldiers.Count(); i++)
            {
                // Every entry must index a BasicSoldier: as returns null for any other type, and
                // reading suspicious would then throw.
                BasicSoldier soldier = game.characterList[soldiers[i]] as BasicSoldier;

                if (soldier.suspicious)
                {
                    watchedSoldiers.Add(i);
                    if (mostTimesPlayerSpotted < soldier.totalTimesPlayerSighted)
                        mostTimesPlayerSpotted = soldier.totalTimesPlayerSighted;

                    if (longestTimePlayerSeenFor < soldier.playerBeenSpottedFor)
                        longestTimePlayerSeenFor = soldier.playerBeenSpottedFor;

                    if (timeSincePlayerLastSeen > soldier.timeSincePlayerLastSeen)
                        timeSincePlayerLastSeen = soldier.timeSincePlayerLastSeen;
                }

            }

            for (int i = 0; i < soldiers.Count(); i++)
            {
                if (!game.characterList[soldiers[i]].Alive)
                {
                    // A death counts only if some soldier was suspicious during this Update.
                    if (watchedSoldiers.Count() > 0)
                    {
                        soldiersKilled += 1;
                    }

                    // i steps back so the entry that shifts into slot i is not skipped.
                    soldiers.RemoveAt(i--);
                }
            }

            if (combatState == CombatState.peaceful)
            {
                if (watchedSoldiers.Count() > 0)
                {
                    // Alert needs more than 3 suspicious soldiers, more than 2 sightings by one
                    // soldier, or a spotting time above 450.
                    if (watchedSoldiers.Count() > 3 || mostTimesPlayerSpotted > 2 || longestTimePlayerSeenFor > 450)
                        combatState = CombatState.alert;
                }
            }
            else if (combatState == CombatState.alert)
            {
                timeInCombat += 1;
                // Combat follows 1500 Updates spent in alert or 5 counted deaths, and timeInCombat
                // restarts at 0 for the combat phase.
                if (timeInCombat >= 1500 || soldiersKilled >= 5)
                {
                    timeInCombat = 0;
                    combatState = CombatState.combat;
                }
            }
            else if (combatState == CombatState.combat)
            {
                timeInCombat += 1;
            }
        }
    }
}
