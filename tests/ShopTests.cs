using System;
using System.IO;
using DeadShell;
using EngineStandIn;
using Example;
using HeroCraftSDK.API;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The shop is reached from the gold-box menu only in a non-premium build, and a paid answer can only
    /// come from a test's own call: so this one test runs the start in the test's own process and opens the
    /// shop as the gold-box menu does. No other test may run the engine in-process.
    /// </summary>
    public class ShopTests
    {
        [Fact]
        public void PricesComeFromTheSdkAndOnlyAPaidAnswerGrantsBoxes()
        {
            string prefs = Path.Combine(Path.GetTempPath(), "deadshell-" + Guid.NewGuid() + ".json");
            File.WriteAllText(prefs, "{\"Ints\":{\"Tutorial1.passed\":1},\"Floats\":{},\"Strings\":{}}");
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
            Scenes.Register();
            Host.LoadScene(Scenes.Boot);
            Host.Wait(5);
            Host.Find("MenuManager").GetComponent<MenuManager>().OpenMenu<ShopMenu>();
            Host.Wait(0.5f);
            Assert.Contains("cases1Cost \"0.99 USD\"", Host.Show());

            Host.Tap(Host.Find("cases1Button"));
            Assert.Equal(0, Singleton<GlobalInventory>.Instance.GoldBoxes);

            Products.TestAnswerPaid = true;
            Host.Tap(Host.Find("cases1Button"));
            Assert.Equal(1, Singleton<GlobalInventory>.Instance.GoldBoxes);
        }
    }
}
