/*
 * Entry point: creates the game, runs its loop, and disposes of it when the loop ends.
 */
namespace solvevo
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
}
