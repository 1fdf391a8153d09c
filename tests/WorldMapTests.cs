using System;
using System.Globalization;
using DeadShell;
using Xunit;

namespace Tests
{
    /// <summary>The world map's jobs: the walk to a raid and back, the skull's cards, farm raids, the cards' catch-up at boot.</summary>
    public class WorldMapTests
    {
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
