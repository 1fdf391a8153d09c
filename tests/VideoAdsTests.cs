using System;
using System.Globalization;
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
        /// <summary>A returning player who took today's daily reward, with a rolled raid to sector 1.</summary>
        private static Game RaidRolled(string monster)
        {
            return Game.Returning()
                .Set("DailyRewards.data2", DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture))
                .Set("RaidMenu.data1", 1)
                .Set("RaidMenu.data2", monster + " " + monster + " " + monster);
        }

        [Fact]
        public void TheVideoGivesTheDeadHeroASecondLifeAndTheNextDeathEndsTheRaid()
        {
            Game game = RaidRolled("Golem");
            game.Run("tap mercIcons1/button", "tap raidButton", "wait 0.5", "tap startRaidButton", "wait 5",
                "tap room4", "wait 2", "tap videoAdsButton", "wait 0.5", "show", "wait 2.5", "show",
                "tap room4", "wait 2", "show");
            Assert.Matches("> tap videoAdsButton[^>]*> wait 0.5\\s+> show\\s[^>]*SecondLifeMenu\\(Clone\\)[^>]*LoadingAdMenu\\(Clone\\)", game.Output);
            string restored = Regex.Match(game.Output, "video watched\\s+> show\\s([^>]*)> tap room4").Groups[1].Value;
            Assert.Contains("nymericHeroHealth \"100\"", restored);
            Assert.DoesNotContain("SecondLifeMenu", restored);
            Assert.True(game.Shows("GameOverMenu(Clone)"), game.Output);
            Assert.False(game.Shows("SecondLifeMenu(Clone)"), game.Output);
            Assert.Equal(1, game.GetInt("VideoAds.SecondLife.count"));
        }

        [Fact]
        public void WithNoEnergyAFreeVideoGivesEnergyToStartAndAfterTheDailyCapIsNoLongerOffered()
        {
            Game game = RaidRolled("Ghoul")
                .Set("EnergyManager.data1", 0)
                .Set("EnergyManager.data2", DateTime.Now.ToBinary().ToString())
                .Set("VideoAds.FreeEnergy.last", DateTime.Now.ToBinary().ToString())
                .Set("VideoAds.FreeEnergy.count", 2);
            game.Run("tap mercIcons1/button", "tap raidButton", "wait 0.5", "tap startRaidButton", "wait 0.2",
                "tap freeEnergyButton", "wait 0.5", "show", "wait 2.5", "tap startRaidButton", "wait 0.5", "show");
            Assert.Matches("NoEnergyMenu\\(Clone\\)[^>]*LoadingAdMenu\\(Clone\\)[^>]*> wait 2.5", game.Output);
            Assert.True(game.Shows("WorldMapScreen(Clone)"), game.Output);
            Assert.Equal(0, game.GetInt("EnergyManager.data1"));
            Assert.Equal(3, game.GetInt("VideoAds.FreeEnergy.count"));

            game.Set("RaidMenu.data1", 1).Set("RaidMenu.data2", "Ghoul Ghoul Ghoul");
            game.Run("tap mercIcons1/button", "tap raidButton", "wait 0.5", "tap startRaidButton", "wait 0.2", "show");
            Assert.True(game.Shows("NoEnergyMenu(Clone)"), game.Output);
            Assert.False(game.Shows("freeEnergyButton"), game.Output);
        }

        [Fact]
        public void TheDailyCapIsLiftedADayAfterTheLastVideo()
        {
            Game game = RaidRolled("Ghoul")
                .Set("EnergyManager.data1", 0)
                .Set("EnergyManager.data2", DateTime.Now.ToBinary().ToString())
                .Set("VideoAds.FreeEnergy.last", DateTime.Now.AddHours(-25).ToBinary().ToString())
                .Set("VideoAds.FreeEnergy.count", 3);
            game.Run("tap mercIcons1/button", "tap raidButton", "wait 0.5", "tap startRaidButton", "wait 0.2", "show");
            Assert.True(game.Shows("freeEnergyButton"), game.Output);
            Assert.Equal(0, game.GetInt("VideoAds.FreeEnergy.count"));
        }
    }
}
