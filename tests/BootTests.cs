using Xunit;

namespace Tests
{
    public class BootTests
    {
        [Fact]
        public void ReturningPlayerBootsToTheMainMenu()
        {
            Game game = Game.Returning();
            game.Run("show");
            Assert.True(game.Shows("MainMenu(Clone)"), game.Output);
        }
    }
}
