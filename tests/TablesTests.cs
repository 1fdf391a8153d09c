/*
 * Loads single tables through ConfigLoader in the test's own process and checks values at their
 * edges.
 */
using System.Globalization;
using DeadShell;
using Xunit;

namespace Tests
{
    /// <summary>The game's tables as the loader reads them from Resources.</summary>
    public class TablesTests
    {
        /// <summary>
        /// Registers only the given parser, loads, and hands back the same instance, so a test
        /// reads what that parser took in.
        /// </summary>
        private static T Loaded<T>(T parser) where T : IConfigParser
        {
            var loader = new ConfigLoader();
            loader.AddParser(parser);
            loader.Load();
            return parser;
        }

        [Fact]
        public void PastTheDifficultyTablesLastLevelItsLastRowHolds()
        {
            var difficulty = new DifficultyManager();
            difficulty.Init();
            Loaded(difficulty);
            // Level 140 lies past the table's last level, so its last row scales a base of 100 to
            // 360 health and 230 damage.
            Assert.Equal(360, difficulty.ModifiedHealth(100, 140));
            Assert.Equal(230, difficulty.ModifiedDamage(100, 140));
            Assert.Equal(110, difficulty.ModifiedDamage(100, 15));
        }

        [Fact]
        public void DecimalsReadTheSameUnderACommaLocale()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The previous culture is restored in finally so that later tests sharing the process
            // do not run under de-DE.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(1.5f, Loaded(new Weapons()).Get(Weapon.WpType.Chainsaw1).CritModifier);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
