using DeadShell;
using Xunit;

namespace Tests
{
    public class BootTests
    {
        [Fact]
        public void ReturningPlayerBootsToTheMainMenu()
        {
            // A save from before data version 2 has its old notifications, ids 1 to 3, cancelled.
            Game game = Game.Returning().Set("NotificationManager.lastNotificationId", 4);
            game.Run("show");
            Assert.True(game.Shows("MainMenu(Clone)"), game.Output);
            Assert.Contains("cancelled 1\n[Notification] cancelled 2\n[Notification] cancelled 3\n", game.Output.Replace("\r", ""));
        }

        [Fact]
        public void ReturningPlayerKeepsCreditsAndQuestsAcrossARestart()
        {
            // Today's daily reward is 200 credits; a quest gathers credits.
            Game game = Game.Returning()
                .Set("DailyRewards.data1", 1)
                .Set("Quests.data1", "2 0 0 300 75");
            game.Run("tap takeRewardButton");

            game.Run("tap questsButton", "wait 0.5", "show");
            Assert.Contains("progress \"200/300\"", game.Output);
            Assert.Equal("200", game.Text("counter"));
        }
    }
}
