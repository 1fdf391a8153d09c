/*
 * Runs whole raids in separate processes under the fixed seed that Game passes, so the summary's
 * room layouts hold and a script can tap rooms by number along a known path. Most raids start from
 * Game.RaidRolled and Game.RaidMenu; a bare Game boots straight into the first raid. Assertions
 * read labels from the whole output or the last show, then check the save left behind.
 */
using System.Text.RegularExpressions;
using DeadShell;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The raid's jobs, on maps that seed 1 makes the same at each run (room: content, neighbours).
    /// Sector 1 (the first raid's): 5 start (2, 3, 4); 4 ambush of two monsters (3, 5); 3 heal terminal (2, 4, 5);
    /// 2 corpse (1, 3, 5); 1 ammo terminal selling 60 chaingun rounds for 50 (0, 2); 0 finish (1).
    /// Sector 4: 6 start (3, 4, 10); 10 ambush of two monsters (6, 9, 11); 3 empty (0, 4, 5, 6, 8, 9);
    /// 0 box holding 50 credits (1, 2, 3); 1 finish (0, 2); 9 empty (3, 8, 10); 8 empty (3, 7, 9);
    /// 7 heal terminal (5, 8); 11 ambush of one monster; 12 rooms in all.
    /// </summary>
    public class RaidTests
    {
        /// <summary>
        /// Returns the value label printed after the named panel at its first match in the whole
        /// output, or an empty string when there is none, since a failed match's group value is
        /// empty.
        /// </summary>
        private static string Stat(Game game, string panel)
        {
            return Regex.Match(game.Output, panel + "\\s+value \"([^\"]*)\"").Groups[1].Value;
        }

        [Fact]
        public void AWonRaidCountsKillsRoomsAndCreditsAndGrantsThePickedReward()
        {
            Game game = Game.RaidRolled(4, "Ghoul Ghoul Ghoul");
            // The path follows the summary's sector 4 map: room 10 is the ambush, then 6, 3 and 0,
            // the box room, and 1, the finish.
            game.Run(Game.RaidMenu("tap startRaidButton", "wait 5", "tap room10", "wait 1.5", "show", "tap room6", "tap room3", "tap room0", "tap room0", "tap room1", "wait 3", "show",
                "tap continueButton", "wait 6", "tap rewardSlots1/button", "wait 1.2", "tap continueButton", "wait 0.5"));
            Assert.DoesNotContain("Exception", game.Output);
            // 2/3 puts the two monsters of room 10 against the three the summary lists for this
            // map, two in room 10 and one in room 11.
            Assert.Equal("2/3", Stat(game, "panels0"));
            Assert.Equal("11/12", Stat(game, "panels1"));
            Assert.Equal("50", Stat(game, "panels2"));
            Assert.Equal("50", game.GetDecrypted<Credits>("Credits.data"));
            // Accepts 0 to 59 rounds, below the 60 that a save with no seeded inventory holds in
            // the ammo-terminal test, so the fight spent some.
            Assert.Matches("ChaingunAmmo\\*[1-5]?\\d\\b", game.GetDecrypted<GlobalInventory>("GlobalInventory.data2"));
            // The map's counter shows, after the fight, the rounds left.
            Assert.Equal(Regex.Match(game.GetDecrypted<GlobalInventory>("GlobalInventory.data2"), "ChaingunAmmo\\*(\\d+)").Groups[1].Value,
                game.Text("ammoCount", game.Shown(0)));
            Assert.Equal("1", game.GetDecrypted<GlobalInventory>("GlobalInventory.data1"));
            Assert.Equal("2", game.GetDecrypted<PlayerProgressManager>("PlayerProgressManager.data1"));
        }

        [Fact]
        public void AHeroKilledInAFightIsOfferedASecondLifeAndNoEndsTheRaid()
        {
            Game game = Game.RaidRolled(1, "Golem Golem Golem");
            // Room 4 is the ambush next to the sector 1 start; against three Golems the hero falls
            // there, and noButton turns down the second life.
            game.Run(Game.RaidMenu("tap startRaidButton", "wait 5", "tap room4", "wait 2", "show", "tap noButton", "wait 3", "show",
                "tap continueButton", "wait 1", "show"));
            Assert.DoesNotContain("Exception", game.Output);
            // [^>]* stops at the next echoed command, so the digit sprite must be in the same show
            // block as SecondLifeMenu.
            Assert.Matches("SecondLifeMenu\\(Clone\\)[^>]*digitImg \\[sprite:digit_[5-8]\\]", game.Output);
            Assert.Matches("> show\\s[^>]*GameOverMenu\\(Clone\\)[^>]*> tap continueButton", game.Output);
            Assert.True(game.Shows("MainMenu(Clone)"), game.Output);
            Assert.False(game.Shows("MapViewer(Clone)"), game.Output);
        }

        [Fact]
        public void AnAmmoTerminalSellsOnlyToAPlayerWhoCanPay()
        {
            Game poor = new Game().SetEncrypted<Credits>("Credits.data", "30");
            // Rooms 2 then 1 reach the ammo terminal from the start; 30 credits are short of its
            // 50 price, so the menu stays, the credits stay at 30 and the ammo stays at 60.
            poor.Run("wait 2", "tap room2", "tap room1", "tap buyButton", "wait 0.5", "show");
            Assert.DoesNotContain("Exception", poor.Output);
            Assert.True(poor.Shows("TerminalMenu(Clone)"), poor.Output);
            Assert.Equal("30", poor.GetDecrypted<Credits>("Credits.data"));
            Assert.Contains("ChaingunAmmo*60", poor.GetDecrypted<GlobalInventory>("GlobalInventory.data2"));

            Game rich = new Game().SetEncrypted<Credits>("Credits.data", "100");
            // 100 credits pay the 50 price: 50 remain, and the 60 rounds bought double the ammo to
            // 120.
            rich.Run("wait 2", "tap room2", "tap room1", "tap buyButton", "wait 0.5", "show");
            Assert.DoesNotContain("Exception", rich.Output);
            Assert.False(rich.Shows("TerminalMenu(Clone)"), rich.Output);
            Assert.Equal("50", rich.GetDecrypted<Credits>("Credits.data"));
            Assert.Contains("ChaingunAmmo*120", rich.GetDecrypted<GlobalInventory>("GlobalInventory.data2"));
        }

        [Fact]
        public void AHealTerminalChargesItsPriceAndRestoresFullHealth()
        {
            Game game = Game.RaidRolled(4, "Ghoul Ghoul Ghoul").SetEncrypted<Credits>("Credits.data", "80");
            // Path 10, 9, 8, 7 reaches the heal terminal through the ambush; the first show
            // catches the terminal menu before the buy.
            game.Run(Game.RaidMenu("tap startRaidButton", "wait 5", "tap room10", "wait 1.5", "tap room9", "tap room8", "tap room7", "show",
                "tap buyButton", "wait 0.3", "show"));
            Assert.DoesNotContain("Exception", game.Output);
            Assert.Matches("TerminalMenu\\(Clone\\)[^>]*desc \"Restore health\"", game.Output);
            // Searching the whole output finds a health of 1 to 99 shown before the purchase, so
            // the fight must have hurt the hero.
            Assert.Matches("nymericHeroHealth \"[1-9]\\d?\"", game.Output);
            Assert.False(game.Shows("TerminalMenu(Clone)"), game.Output);
            Assert.Equal("100", game.Text("nymericHeroHealth"));
            // 80 credits less the terminal's price leave 30, so that price is 50.
            Assert.Equal("30", game.GetDecrypted<Credits>("Credits.data"));
        }

        [Fact]
        public void UnderSuperArmorTheHeroFightsWithTheCyborgWeaponWithoutSpendingAmmo()
        {
            // Two monster slots drawn at the start move the event roll onto SuperArmor. Sector 2's map then:
            // 1 start (0, 2, 3, 5, 6); 6 corpse (1, 5, 7, 8); 8 empty (6, 9, 10); 10 ambush of two monsters (8, 11).
            Game game = Game.RaidRolled(2, "None None Ghoul");
            game.Run(Game.RaidMenu("tap startRaidButton", "wait 5", "show", "tap buttonOk", "tap room6", "tap room8", "tap room10", "wait 1.5", "show"));
            Assert.DoesNotContain("Exception", game.Output);
            Assert.Contains("eventImg [sprite:superArmorSprite]", game.Output);
            Assert.Matches("\n *content10\n", game.Screen);
            Assert.Matches("nymericHeroHealth \"[1-9]\\d?\"", game.Screen);
            // The chaingun rounds are still the 60 a fresh save holds, so none were spent.
            Assert.Contains("ChaingunAmmo*60", game.GetDecrypted<GlobalInventory>("GlobalInventory.data2"));
        }

        [Fact]
        public void EscapeOnTheMapAndExitLeaveTheRaidForTheMainMenu()
        {
            Game game = new Game();
            game.Run("wait 2", "key Escape", "show", "tap exitButton", "wait 0.5", "show");
            Assert.DoesNotContain("Exception", game.Output);
            Assert.Matches("ExitMenu\\(Clone\\)[^>]*> tap exitButton", game.Output);
            Assert.True(game.Shows("MainMenu(Clone)"), game.Output);
            Assert.False(game.Shows("MapViewer(Clone)"), game.Output);
        }

        [Fact]
        public void ANewPlayersFirstStartRunsTheFirstRaid()
        {
            Game game = new Game();
            game.Run("wait 2", "tap room2", "show");
            Assert.DoesNotContain("Exception", game.Output);
            Assert.True(game.Shows("content5 [sprite:start]"), game.Output);
            Assert.True(game.Shows("content2 [sprite:item_medkit]"), game.Output);
            Assert.True(game.Shows("room1"), game.Output);
            Assert.True(game.Shows("mercIcon [sprite:unit_trooper1]"), game.Output);
            // GetInt reads the prefs saved at the end of the run, so this shows that the first
            // start wrote Tutorial1.passed itself.
            Assert.Equal(1, game.GetInt("Tutorial1.passed"));
        }

        [Fact]
        public void TheRatePromptAtALaterStartClosesOnNotNowAndMarksTheGameRatedOnRate()
        {
            // Both runs share one Game, so the second boots from the prefs the first saved, with
            // gameWasRated still 0.
            Game game = Game.Returning().Set("PlayerProfile.launchCount", 1);
            game.Run("show", "tap notNowButton", "show");
            Assert.Matches("RateGameMenu\\(Clone\\)[^>]*> tap notNowButton", game.Output);
            Assert.False(game.Shows("RateGameMenu(Clone)"), game.Output);
            Assert.Equal(0, game.GetInt("PlayerProfile.gameWasRated"));

            game.Run("tap rateNowButton", "show");
            // The second script taps rateNowButton right after boot; no "command failed" in the
            // output means the prompt came up again to be tapped.
            Assert.DoesNotContain("command failed", game.Output);
            Assert.False(game.Shows("RateGameMenu(Clone)"), game.Output);
            Assert.Equal(1, game.GetInt("PlayerProfile.gameWasRated"));
        }
    }
}
