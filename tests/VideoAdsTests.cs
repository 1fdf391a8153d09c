/*
 * Checks the rewarded-video paths in separate processes of the start, through the order of the
 * printed LoadingAdMenu and "video watched" lines and through the energy and daily-count keys
 * saved afterwards.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rewarded videos' jobs: a second life in a raid, free energy. Under seed 1 sector 1's start (room 5) is next to
    /// room 4, an ambush of two monsters.
    /// </summary>
    public class VideoAdsTests
    {
        [Fact]
        public void TheVideoGivesTheDeadHeroASecondLifeAndTheNextDeathEndsTheRaid()
        {
            Game game = Game.RaidRolled(1, "Golem Golem Golem");
            game.Run(Game.RaidMenu("tap startRaidButton", "wait 5",
                "tap room4", "wait 2", "tap videoAdsButton", "wait 0.5", "show", "wait 2.5", "show",
                "tap room4", "wait 2", "show"));
            // The order checked is the tap, its 0.5 s wait, then a show holding SecondLifeMenu
            // followed by LoadingAdMenu.
            Assert.Matches("> tap videoAdsButton[^>]*> wait 0.5\\s+> show\\s[^>]*SecondLifeMenu\\(Clone\\)[^>]*LoadingAdMenu\\(Clone\\)", game.Output);
            // Captures the screen printed by the show right after "video watched", up to the next
            // tap on room 4, to check the restored hero.
            string restored = Regex.Match(game.Output, "video watched\\s+> show\\s([^>]*)> tap room4").Groups[1].Value;
            Assert.Contains("nymericHeroHealth \"100\"", restored);
            Assert.DoesNotContain("SecondLifeMenu", restored);
            Assert.True(game.Shows("GameOverMenu(Clone)"), game.Output);
            Assert.False(game.Shows("SecondLifeMenu(Clone)"), game.Output);
        }

        [Fact]
        public void WithNoEnergyAFreeVideoGivesEnergyToStartAndAfterTheDailyCapIsNoLongerOffered()
        {
            // Energy is 0, stamped now, and the daily count is 2 with its time now; one video
            // raises the count to 3.
            Game game = Game.RaidRolled(1, "Ghoul Ghoul Ghoul")
                .Set("EnergyManager.data1", 0)
                .Set("EnergyManager.data2", DateTime.Now.ToBinary().ToString())
                .Set("NoEnergyMenu.data1", DateTime.Now.ToBinary().ToString())
                .Set("NoEnergyMenu.data2", 2);
            game.Run(Game.RaidMenu("tap startRaidButton", "wait 0.2",
                "tap freeEnergyButton", "wait 0.5", "show", "wait 2.5", "tap startRaidButton", "wait 0.5", "show"));
            Assert.Matches("NoEnergyMenu\\(Clone\\)[^>]*LoadingAdMenu\\(Clone\\)[^>]*> wait 2.5", game.Output);
            Assert.True(game.Shows("WorldMapScreen(Clone)"), game.Output);
            // The raid started, yet the saved energy is 0, so the energy the video gave went to
            // that start.
            Assert.Equal(0, game.GetInt("EnergyManager.data1"));
            Assert.Equal(3, game.GetInt("NoEnergyMenu.data2"));

            // Rerolls the raid over what the first run saved before trying to start again.
            game.Set("RaidMenu.data1", 1).Set("RaidMenu.data2", "Ghoul Ghoul Ghoul");
            game.Run(Game.RaidMenu("tap startRaidButton", "wait 0.2", "show"));
            Assert.True(game.Shows("NoEnergyMenu(Clone)"), game.Output);
            Assert.False(game.Shows("freeEnergyButton"), game.Output);
        }

        [Fact]
        public void TheDailyCapIsLiftedADayAfterTheLastVideo()
        {
            // With the last video 25 hours ago, the saved count goes from 3 back to 0 and the free
            // button is offered again.
            Game game = Game.RaidRolled(1, "Ghoul Ghoul Ghoul")
                .Set("EnergyManager.data1", 0)
                .Set("EnergyManager.data2", DateTime.Now.ToBinary().ToString())
                .Set("NoEnergyMenu.data1", DateTime.Now.AddHours(-25).ToBinary().ToString())
                .Set("NoEnergyMenu.data2", 3);
            game.Run(Game.RaidMenu("tap startRaidButton", "wait 0.2", "show"));
            Assert.True(game.Shows("freeEnergyButton"), game.Output);
            Assert.Equal(0, game.GetInt("NoEnergyMenu.data2"));
        }
    }
}
