using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace solvevo
{
    /// <summary>
    /// One test a job of the game, each driving the real Game1 frame by frame.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Starts the real game and steps it the given number of frames.
        /// </summary>
        internal static Game1 Start(int frames)
        {
            Press();
            Game1 game = new Game1();
            Step(game, frames);
            return game;
        }

        internal static void Step(Game1 game, int frames)
        {
            for (int i = 0; i < frames; i++)
                game.RunOneFrame();
        }

        /// <summary>
        /// Sets the keys that MonoGame's keyboard reports as held, as its window events would.
        /// </summary>
        internal static void Press(params Keys[] keys)
        {
            typeof(Keyboard).GetMethod("SetKeys", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { new List<Keys>(keys) });
        }

        [Fact]
        public void StartPutsPlayerAtCentreSpawnsOneSoldierPerRouteAndEscQuits()
        {
            using (Game1 game = Start(10))
            {
                Martian player = Assert.IsType<Martian>(game.characterList[0]);
                Assert.Equal(0, game.playerIndex);
                Assert.Equal(new[] { 750f, 475f }, player.location);
                Assert.Equal(7, game.world.patrolLocations.Count);
                Assert.Equal(7, game.characterList.OfType<BasicSoldier>().Count());

                bool exiting = false;
                game.Exiting += (sender, e) => exiting = true;
                Press(Keys.Escape);
                game.RunOneFrame();
                Press();
                Assert.True(exiting);
            }
        }
    
        /// <summary>
        /// Reads a private field of one of the game's objects.
        /// </summary>
        internal static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        [Fact]
        public void MoreThanThreeSuspiciousSoldiersRaiseTheAlert()
        {
            using (Game1 game = Start(10))
            {
                StandardBattleAI battleAI = Assert.IsType<StandardBattleAI>(game.battleAI);
                Assert.Equal(Enumerable.Range(1, 7), Field<List<int>>(battleAI, "soldiers"));
                List<BasicSoldier> soldiers = game.characterList.OfType<BasicSoldier>().ToList();
                for (int i = 0; i < 3; i++)
                    soldiers[i].suspicious = true;
                game.RunOneFrame();
                Assert.Equal(CombatState.peaceful, Field<CombatState>(battleAI, "combatState"));

                soldiers[3].suspicious = true;
                game.RunOneFrame();
                Assert.Equal(CombatState.alert, Field<CombatState>(battleAI, "combatState"));
            }
        }
    }
}
