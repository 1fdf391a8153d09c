/*
 * Drives the game with text commands (tap, drag, key, wait, show, pause, resume) through the Game
 * helper. After each scenario it checks the printed output, on-screen texts and saved player
 * prefs. Each test starts from a returning player, most from one whose daily reward is already
 * taken, and seeds prefs with Set or SetEncrypted before running.
 */
using System;
using System.Text.RegularExpressions;
using DeadShell;
using Xunit;

namespace Tests
{
    /// <summary>The main menu's jobs on the player's data: daily reward, quests, gold boxes, settings, exit.</summary>
    public class DataAndMenusTests
    {
        [Fact]
        public void DailyRewardIsOfferedTakenAndNotOfferedAgainTheSameDay()
        {
            Game game = Game.Returning();
            // The first show must list the reward menu and the last must not, so the tap both pays
            // and closes it. The second Run checks that the menu stays closed.
            game.Run("show", "tap takeRewardButton", "wait 0.8", "show");
            Assert.Contains("DailyRewardMenu(Clone)", game.Output);
            Assert.False(game.Shows("DailyRewardMenu(Clone)"), game.Output);
            Assert.Equal("100", game.Text("counter"));
            Assert.Equal(1, game.GetInt("DailyRewards.data1"));

            game.Run("show");
            Assert.False(game.Shows("DailyRewardMenu(Clone)"), game.Output);
        }

        [Fact]
        public void ClaimingACompletedQuestPaysAndReplacesItAndAnIncompleteOnePaysNothing()
        {
            // Each quest string is five numbers whose third and fourth are progress and target.
            // Here 300/300 and 3/3 are complete and 0/3 is not, and the last number is the reward.
            Game game = Game.RewardTakenToday()
                .Set("Quests.data1", "2 0 300 300 75")
                .Set("Quests.data2", "3 0 3 3 -1")
                .Set("Quests.data3", "0 1 0 3 60");
            game.Run("tap questsButton", "wait 0.5", "tap questPanels0/claimButton", "tap questPanels1/claimButton",
                "tap questPanels2/claimButton", "wait 0.8", "show");
            // Only the first quest's 75 reaches the counter. The second quest's -1 adds no
            // credits, and the test expects the encrypted GlobalInventory.data1 to read 1
            // afterwards.
            Assert.Equal("75", game.Text("counter"));
            Assert.Equal("1", game.GetDecrypted<GlobalInventory>("GlobalInventory.data1"));
            // A claimed quest is replaced by one whose progress, the third number, is 0.
            Assert.Matches("^\\d+ \\d+ 0 ", game.GetString("Quests.data1"));
            Assert.Matches("^\\d+ \\d+ 0 ", game.GetString("Quests.data2"));
            Assert.Equal("0 1 0 3 60", game.GetString("Quests.data3"));
            Assert.Matches("questPanels2\\s+claimButton \\(button\\)\\s+description \"Kill Ghoul: 3\"\\s+progress \"0/3\"", game.Screen);
        }

        [Fact]
        public void OpeningTheLastGoldBoxFillsTheInventoryAndLocksTheBox()
        {
            Game game = Game.RewardTakenToday().SetEncrypted<GlobalInventory>("GlobalInventory.data1", "1");
            game.Run("tap shopButton", "wait 0.5", "drag activeGoldbox 0 100", "tap altBackButton", "wait 1",
                "tap reversedCards0/button", "tap reversedCards1/button", "tap reversedCards2/button", "wait 0.5",
                "tap Card(Clone)/button", "wait 1.9", "tap Card(Clone)/button", "wait 1.9", "tap Card(Clone)/button", "wait 2.4",
                "show");
            // One gold box was seeded, so after opening it the count reads 0 and activeGoldbox is
            // gone.
            Assert.Equal("0", game.Text("goldboxesCount"));
            Assert.False(game.Shows("activeGoldbox"), game.Output);
            // The counter groups thousands with a space, so 1000 credits read as "1 000".
            Assert.Equal("1 000", game.Text("counter"));
            Assert.Contains("Fuel*20", game.GetDecrypted<GlobalInventory>("GlobalInventory.data2"));
            Assert.Contains("SniperRifle1*1", game.GetDecrypted<GlobalInventory>("GlobalInventory.data3"));
        }

        [Fact]
        public void SettingsSaveVolumesCycleLanguagesAndShowVersionAndStats()
        {
            Game game = Game.RewardTakenToday().Set("StatManager.kills", 12);
            game.Run("tap settingsButton", "wait 0.3", "tap musicVolumeSlider", "drag soundVolumeSlider -30 0");
            game.Run("tap settingsButton", "wait 0.3", "tap buttonLang", "show",
                "tap buttonLang", "tap buttonLang", "tap buttonLang", "tap buttonLang", "tap buttonLang", "tap buttonLang",
                "tap buttonCredits", "tap buttonStats", "wait 0.5", "show");
            Assert.Matches("musicVolumePercentText \"50%\"[\\s\\S]*soundVolumePercentText \"20%\"", game.Output);
            // Seven taps in all: the first shows Russian and the next six bring English back, so
            // the language cycle has seven entries.
            Assert.Contains("language \"Русский\"", game.Output);
            Assert.Equal("English", game.Text("language"));
            Assert.Equal("Version 1.0.0", game.Text("version"));
            Assert.Matches("\"Monsters killed\"\\s+value \"12\"", game.Screen);
        }

        [Fact]
        public void EscapeAsksBeforeQuittingAndNotificationsWaitWhileTheAppIsAway()
        {
            Game game = Game.RewardTakenToday();
            game.Run("key Escape", "wait 0.3", "show", "pause", "resume", "tap exitButton", "show");
            Assert.Equal("Do you want to quit the game?", game.Text("exitTxt"));
            int paused = game.Output.IndexOf("> pause", StringComparison.Ordinal);
            int resumed = game.Output.IndexOf("> resume", StringComparison.Ordinal);
            // The notification must be sent between the echoed pause and resume, and all
            // notifications cancelled after resume. The test checks this by slicing the output at
            // those echoes.
            Assert.Contains("Send notification", game.Output.Substring(paused, resumed - paused));
            Assert.Contains("Cancel all notifications", game.Output.Substring(resumed));
            // The exit tap ends the run before the second show runs, so only one echo of it
            // appears.
            Assert.Single(Regex.Matches(game.Output, "> show"));
        }
    }
}
