/*
 * Drives the main menu end to end through Game: each test seeds a save, feeds one command script
 * to a fresh process of the start, then checks the printed screens and the save that Game reads
 * back once the process exits. Shown(n) takes the block printed by the n-th show and Text reads
 * the last show unless a screen is passed, so where the show commands sit in a script fixes which
 * index each assertion uses. Encrypted values are seeded and read through the owner class's
 * password, so the tests compare plain text only.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using DeadShell;
using Xunit;

namespace Tests
{
    /// <summary>The main menu's mercenaries, perks, arsenal, spaceship, raid menu and energy.</summary>
    public class MercenariesTests
    {
        [Fact]
        public void LockedMercenaryOpensNothingAndAPerkUpgradeCostsItsPriceUnlessCreditsAreShort()
        {
            // Of these 150 credits the run spends 100: the save ends at 50, while the screen still
            // shows an upgrade cost of 150, more than what is left.
            Game game = Game.RewardTakenToday().SetEncrypted<Credits>("Credits.data", "150");
            // The first show comes straight after the tap on the locked icon, so Shown(0) holds
            // that tap's effect alone.
            game.Run("tap mercIcons0/button", "wait 0.1", "show",
                "tap mercIcons1/button", "tap upgradeButton", "wait 0.3", "tap upgradeButtonGroup/upgradeButton",
                "tap armorPerk/button", "tap upgradeButtonGroup/upgradeButton", "wait 0.1", "show");
            Assert.DoesNotContain("mercActionsPanel", game.Shown(0));
            Assert.Equal("110", game.Text("mercHealth"));
            Assert.Equal("1", game.Text("labelText"));
            Assert.Equal("150", game.Text("upgradeCost"));
            Assert.Equal("50", game.GetDecrypted<Credits>("Credits.data"));
            // The surrounding spaces make the pattern match only a whole space-separated field of
            // the decrypted value, not the head or tail of a longer one.
            Assert.Contains(" 1&1&1&0&0&0&1 ", game.GetDecrypted<Mercenaries>("Mercenaries.data"));
        }

        [Fact]
        public void ArsenalPagesSwapsUnequipsEquipsAndSellsUntilOnlyTheEmptySoundIsLeft()
        {
            Game game = Game.RewardTakenToday().SetEncrypted<GlobalInventory>("GlobalInventory.data3", "Pistol1*1");
            game.Run("tap mercIcons1/button", "tap upgradeButton", "wait 0.3", "tap MercenarieMenu(Clone)/arsenalButton/button",
                "wait 0.3", "drag swipeHandler -60 0", "wait 0.5", "show",
                "tap equipButton", "tap equipButton", "tap equipButton", "tap showSellButton", "tap sellButton",
                "tap showSellButton", "tap sellButton", "wait 0.3",
                "tap MercenarieMenu(Clone)/arsenalButton/button", "tap mercActionsPanel/arsenalButton/button", "wait 0.3", "show");
            Assert.Equal("2/2", game.Text("currentPage", game.Shown(0)));
            Assert.Matches("middleCard\\s+cover \\[sprite:card_weapon\\]\\s+mainImage \\[sprite:pistol1\\]", game.Shown(0));
            // Passing game.Output as the message prints the whole run's output when the assertion
            // fails.
            Assert.False(game.Shows("ArsenalMenu(Clone)"), game.Output);
            Assert.Equal("999", game.Text("ammoCount"));
            Assert.Equal("100", game.GetDecrypted<Credits>("Credits.data"));
            Assert.Equal("TrooperAxe", game.GetDecrypted<GlobalInventory>("GlobalInventory.trooper"));
            // An empty string, not null, is expected: GetDecrypted returns null only when the key
            // is missing, so the key must still be saved after the last sale.
            Assert.Equal("", game.GetDecrypted<GlobalInventory>("GlobalInventory.data3"));
        }

        [Fact]
        public void ArsenalMovesAMercenarysSecondWeaponToTheSharedInventoryOnce()
        {
            Game game = Game.RewardTakenToday().SetEncrypted<GlobalInventory>("GlobalInventory.data4", "Trooper")
                .SetEncrypted<GlobalInventory>("GlobalInventory.trooper", "Rifle1 Pistol1 TrooperAxe")
                .SetEncrypted<Mercenaries>("Mercenaries.data", "1&1&0&0&0&0&1");
            // The arsenal is opened twice with a back in between; data3 ending at Pistol1*1 and
            // not at a count of 2 shows the move happened once.
            game.Run("tap mercIcons1/button", "tap arsenalButton/button", "wait 0.3", "tap ArsenalMenu(Clone)/backButton",
                "wait 0.3", "tap arsenalButton/button", "wait 0.3", "show");
            Assert.Equal("1/2", game.Text("currentPage"));
            Assert.Equal("Rifle1 TrooperAxe", game.GetDecrypted<GlobalInventory>("GlobalInventory.trooper"));
            Assert.Equal("Pistol1*1", game.GetDecrypted<GlobalInventory>("GlobalInventory.data3"));
        }

        [Fact]
        public void ArsenalOpensFromTheRaidMap()
        {
            // Without Tutorial1.passed the start boots into the first raid's map rather than the
            // main menu, and that map is where this arsenal button is tapped.
            Game game = new Game();
            game.Run("tap MapViewer(Clone)/arsenalButtonGO/arsenalButton/button", "wait 0.3", "show");
            Assert.Equal("1/1", game.Text("currentPage"));
        }

        [Fact]
        public void SpaceshipTakesCreditsUpToALevelExploresAndPaysOneItemPerLevel()
        {
            Game game = Game.RewardTakenToday().SetEncrypted<Credits>("Credits.data", "300");
            game.Run("tap spaceshipNormalButton", "wait 0.3", "hold upgrade/upgradeButton 1", "hold upgrade/upgradeButton 1.5", "show",
                "tap exploreButton", "wait 1.2", "show");
            Assert.Equal("Level 2", game.Text("level", game.Shown(0)));
            Assert.Equal("250/500", game.Text("upgradeProgress", game.Shown(0)));
            Assert.Equal("50", game.Text("counter", game.Shown(0)));
            Assert.Matches("spaceshipNormalButton \\(button\\)\\s+timer \"01:5\\d\"", game.Screen);
            Assert.False(game.Shows("SpaceshipMenu(Clone)"), game.Output);

            // Between runs the prefs hold what the first run saved; only Spaceship.data4 is
            // replaced, with a time one second ago in DateTime.ToBinary form, before the second
            // run boots.
            game.Set("Spaceship.data4", DateTime.Now.AddSeconds(-1).ToBinary().ToString(CultureInfo.InvariantCulture));
            game.Run("tap spaceshipTakeRewardButton", "wait 0.3", "show");
            // The lookahead after the second icon's line rejects a third rewardIcons line, so
            // exactly two items are required at level 2.
            Assert.Matches("rewardIcons0 \\[sprite:item_\\w+\\]\\s+rewardIcons1 \\[sprite:item_\\w+\\]\n(?! *rewardIcons)", game.Screen);
            Assert.False(game.Shows("spaceshipTakeRewardButton"), game.Output);
            Assert.Equal(0, game.GetInt("Spaceship.data3"));
        }

        [Fact]
        public void RaidMenuRollsFreeKeepsTheRollChargesReSpinsShowsScaledMonstersAndStarts()
        {
            Game game = Game.RewardTakenToday().SetEncrypted<Credits>("Credits.data", "150")
                .SetEncrypted<PlayerProgressManager>("PlayerProgressManager.data1", "10")
                .SetEncrypted<PlayerProgressManager>("PlayerProgressManager.data2", "10");
            game.Run("tap mercIcons1/button", "tap raidButton", "wait 3.2", "show");
            string caption = game.Text("levelCaption");
            string[] roll = game.GetString("RaidMenu.data2").Split(' ');
            Assert.Equal("150", game.Text("counter"));
            Assert.Matches("spin\\s+spinButton \\(button\\)\\s+spinCost \"50\"", game.Screen);
            Assert.True(game.Shows("startFarmRaidButton"), game.Output);

            // Reopening the menu in a second process and finding the same caption and slot icons
            // shows that the roll was kept in the save.
            game.Run("tap mercIcons1/button", "tap raidButton", "wait 0.3", "show", "tap slots0/button", "wait 0.3", "show",
                "tap MonsterInfoMenu(Clone)/backButton", "tap spinButton", "wait 3.2", "show", "tap startRaidButton", "wait 0.5", "show");
            Assert.Equal(caption, game.Text("levelCaption", game.Shown(0)));
            for (int i = 0; i < 3; i++)
                Assert.Matches("slots" + i + "\\s+button \\(button\\)\\s+buttonIcon .*\\s+icon1 \\[sprite:unit_" + roll[i].ToLower() + "\\]",
                    game.Shown(0));
            // monsters.txt is read from the test's output folder as tab-separated lines whose
            // second field is the base health of the monster named in the first.
            string health = File.ReadLines(Path.Combine(AppContext.BaseDirectory, "Resources", "monsters.txt"))
                .First(l => l.StartsWith(roll[0] + "\t")).Split('\t')[1];
            // Integer arithmetic rounds down: a base health of 57 gives 57 * 120 = 6840, then 6840
            // / 100 = 68.
            Assert.Equal((int.Parse(health) * 120 / 100).ToString(), game.Text("monsterHealth", game.Shown(1)));
            Assert.Matches("spin\\s+spinButton \\(button\\)\\s+spinCost \"100\"", game.Shown(2));
            Assert.True(game.Shows("WorldMapScreen(Clone)"), game.Output);
            Assert.Equal(EnergyManager.MaxEnergy - 1, game.GetInt("EnergyManager.data1"));
            Assert.Equal("100", game.GetDecrypted<Credits>("Credits.data"));
        }

        [Fact]
        public void EnergyComesBackEvery25MinutesAndWithNoneLeftStartOpensTheNoEnergyMenu()
        {
            // Worked through: 2100 s is 35 minutes, one 25-minute step returns one energy, and the
            // 10 minutes past it leave 15 to the next, which the 5 s boot wait shows as 14:5x,
            // inside the 14:[0-5]\d pattern.
            Game game = Game.RewardTakenToday().Set("EnergyManager.data1", 0)
                .Set("EnergyManager.data2", DateTime.Now.AddSeconds(-2100).ToBinary().ToString(CultureInfo.InvariantCulture));
            game.Run("show");
            Assert.Matches("dolls0 \\[sprite:activeDollSprite\\]\\s+dolls1 \\[sprite:inactiveDollSprite\\]", game.Screen);
            Assert.Matches("^14:[0-5]\\d$", game.Text("timer"));

            // 600 s is 10 minutes, short of one 25-minute step, so energy stays 0 and the timer
            // again shows 15 minutes less the run's waits, a 14:xx value.
            game = Game.RewardTakenToday().Set("EnergyManager.data1", 0)
                .Set("EnergyManager.data2", DateTime.Now.AddSeconds(-600).ToBinary().ToString(CultureInfo.InvariantCulture));
            game.Run("tap mercIcons1/button", "tap raidButton", "wait 3.2", "tap startRaidButton", "wait 0.3",
                "tap buyEnergyButton", "wait 0.3", "show");
            Assert.Contains("STATE_CANCELLED", game.Output);
            Assert.Matches("NoEnergyMenu\\(Clone\\)\\s+energy\\s+timer \"14:\\d\\d\"", game.Screen);
            Assert.False(game.Shows("WorldMapScreen(Clone)"), game.Output);
            Assert.False(game.Shows("startFarmRaidButton"), game.Output);
            Assert.False(game.Shows("spinButton"), game.Output);
            Assert.Equal(0, game.GetInt("EnergyManager.data1"));
        }
    }
}
