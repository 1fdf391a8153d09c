using DeadShell;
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

        [Fact]
        public void ReturningPlayerKeepsCreditsBoxesQuestsAndUnlocksAcrossARestart()
        {
            // Raid 4 reached: the first boot grants map-card row 4 (sector 3, the Golem, 200 credits);
            // today's daily reward is a gold box; a quest gathers credits.
            Game game = Game.Returning()
                .SetEncrypted<PlayerProgressManager>("PlayerProgressManager.data1", "4")
                .SetEncrypted<PlayerProgressManager>("PlayerProgressManager.data2", "1")
                .Set("DailyRewards.data1", 3)
                .Set("Quests.data1", "2 0 0 300 75");
            game.Run("tap takeRewardButton");

            game.Run("tap questsButton", "wait 0.5", "show", "tap buttonOk", "tap settingsButton", "tap buttonStats", "wait 0.5", "show");
            Assert.Contains("progress \"200/300\"", game.Output);
            Assert.Equal("200", game.Text("counter"));
            Assert.Matches("shopButtonNotifLabel\\s+notificationValue \"1\"", game.Screen);
            Assert.Matches("\"Sectors\"\\s+value \"3/10\"", game.Screen);
            Assert.Contains("Golem", game.GetDecrypted<Monsters>("Monsters.data1"));
        }
    }
}
