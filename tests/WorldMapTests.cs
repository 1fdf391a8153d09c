using DeadShell;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The world map's jobs: the walk to a raid and back, the skull's cards, farm raids, the cards' catch-up at boot.
    /// Maps under seed 1 (room: content, neighbours): sector 4 at a story raid: 6 start (3, 4, 10); 3 empty (0, ...);
    /// 0 box (1, 2, 3); 1 finish. Sector 1 at a farm raid: 8 start (5, 6, 12, ...); 6 empty (4, 5, 7, 8);
    /// 4 ambush of two monsters (1, 3, 6); 1 finish; 12 ambush of two monsters (8, 13).
    /// </summary>
    public class WorldMapTests
    {
        /// <summary>A returning player at the given story raid who took today's daily reward, with a raid rolled to the sector.</summary>
        private static Game RaidRolled(int raid, int sector, string monsters)
        {
            return Game.RaidRolled(sector, monsters)
                .SetEncrypted<PlayerProgressManager>("PlayerProgressManager.data1", raid.ToString())
                .SetEncrypted<PlayerProgressManager>("PlayerProgressManager.data2", ((raid - 1) / 3 * 3 + 1).ToString());
        }

        [Fact]
        public void StartingARaidWalksTheMapToTheSectorsLoadingAndAnnouncesItsMapEvent()
        {
            // Three unknown monsters are drawn at the start; seed 1 then draws Carnage for the sector.
            Game game = RaidRolled(1, 2, "None None None");
            game.Run(Game.RaidMenu("tap startRaidButton", "wait 0.5", "show",
                "wait 2", "show", "wait 3", "show"));
            Assert.DoesNotContain("MainMenu(Clone)", game.Shown(0));
            Assert.Matches("WorldMapScreen\\(Clone\\)[\\s\\S]*buttons0\\s+background \\[sprite:actualRaidSprite\\]", game.Shown(0));
            Assert.Matches("LoadingMapMenu\\(Clone\\)\\s+levelBackground \\[sprite:sector2\\]", game.Shown(1));
            Assert.True(game.Shows("MapViewer(Clone)"), game.Output);
            Assert.True(game.Shows("eventImg [sprite:carnageSprite]"), game.Output);
            Assert.Equal(5, game.GetInt("EnergyManager.data1"));
        }

        [Fact]
        public void WinningTheThirdRaidOfAGroupScrollsTheMapAndTheSkullsCardsAreCollected()
        {
            Game game = RaidRolled(9, 4, "Ghoul Ghoul Ghoul");
            game.Run(Game.RaidMenu("tap startRaidButton", "wait 5",
                "tap room3", "tap room0", "tap room1", "wait 3",
                "tap continueButton", "wait 5", "tap rewardSlots1/button", "wait 2", "tap continueButton", "wait 1.2", "show",
                "wait 4.5", "tap reversedCards0/button", "tap reversedCards1/button", "tap reversedCards2/button", "wait 0.5", "show",
                "tap Card(Clone)/button", "wait 2", "tap Card(Clone)/button", "wait 0.5", "tap Card(Clone)/button", "wait 2.5", "show"));
            Assert.Matches("buttons2\\s+background \\[sprite:passedRaidSprite\\]\\s+text \"9\"", game.Shown(0));
            // Scrolled by a group: raid 10 is the actual one; skull 10 holds Mines (sector 4), a Shotgun Mk1 and Shrapnel.
            string cards = game.Shown(1);
            Assert.Matches("buttons0\\s+background \\[sprite:actualRaidSprite\\][\\s\\S]*buttons1\\s+background \\[sprite:lockedRaidSprite\\]\\s+text \"11\"", cards);
            Assert.Contains("caption \"Mines\"", cards);
            Assert.Contains("caption \"Shotgun Mk1\"", cards);
            Assert.Contains("caption \"Shrapnel\"", cards);
            Assert.True(game.Shows("MainMenu(Clone)"), game.Output);
            Assert.Equal("1 2 4", game.GetDecrypted<Locations>("Locations.data"));
            Assert.Contains("Shotgun1*1", game.GetDecrypted<GlobalInventory>("GlobalInventory.data3"));
            // 8 rounds come with the shotgun, 16 with the Shrapnel card.
            Assert.Contains("Shrapnel*24", game.GetDecrypted<GlobalInventory>("GlobalInventory.data2"));
            Assert.Equal("10", game.GetDecrypted<PlayerProgressManager>("PlayerProgressManager.data1"));
            Assert.Equal("10", game.GetDecrypted<PlayerProgressManager>("PlayerProgressManager.data2"));
        }

        [Fact]
        public void AFarmRaidWalksToAFarmButtonAndBackAndAWinRaisesTheFarmLevelAndALossLowersIt()
        {
            Game won = RaidRolled(4, 1, "Ghoul Ghoul Ghoul");
            won.Run(Game.RaidMenu("tap startFarmRaidButton", "wait 1", "show", "wait 6.5",
                "tap room6", "tap room4", "wait 2", "tap room1", "wait 3",
                "tap continueButton", "wait 5", "tap rewardSlots1/button", "wait 2", "tap continueButton", "wait 3", "show", "wait 4", "show"));
            Assert.Matches("WorldMapScreen\\(Clone\\)\\s+farmButtonsParent\\s+farmButton0", won.Shown(0));
            Assert.Matches("WorldMapScreen\\(Clone\\)\\s+farmButtonsParent\\s+farmButton0", won.Shown(1));
            Assert.True(won.Shows("MainMenu(Clone)"), won.Output);
            Assert.Equal("5", won.GetDecrypted<PlayerProgressManager>("PlayerProgressManager.data3"));
            Assert.Equal("4", won.GetDecrypted<PlayerProgressManager>("PlayerProgressManager.data1"));

            Game lost = RaidRolled(4, 1, "Golem Golem Golem").SetEncrypted<PlayerProgressManager>("PlayerProgressManager.data3", "10");
            lost.Run(Game.RaidMenu("tap startFarmRaidButton", "wait 7.5",
                "tap room12", "wait 2", "tap noButton", "wait 1", "show"));
            Assert.True(lost.Shows("GameOverMenu(Clone)"), lost.Output);
            Assert.Equal("5", lost.GetDecrypted<PlayerProgressManager>("PlayerProgressManager.data3"));
        }

        [Fact]
        public void APlayerPastSkullsNotYetGrantedGetsTheirCardsAtBootOnce()
        {
            Game game = Game.Returning()
                .SetEncrypted<PlayerProgressManager>("PlayerProgressManager.data1", "7")
                .SetEncrypted<PlayerProgressManager>("PlayerProgressManager.data2", "1");
            game.Run();
            // Skulls 4 (room_3, Golem, Credits 200) and 7 (Pistol1, PistolAmmo, Credits 200).
            Assert.Equal("400", game.GetDecrypted<Credits>("Credits.data"));
            Assert.Equal("1 2 3", game.GetDecrypted<Locations>("Locations.data"));
            Assert.Contains("Pistol1", game.GetDecrypted<GlobalInventory>("GlobalInventory.data3"));
            Assert.Equal("7", game.GetDecrypted<PlayerProgressManager>("PlayerProgressManager.data2"));

            game.Run();
            Assert.Equal("400", game.GetDecrypted<Credits>("Credits.data"));
        }
    }
}
