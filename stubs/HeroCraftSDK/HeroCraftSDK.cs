// Stand-in for the HeroCraft publisher SDK (HCSDK: init, properties, analytics, billing, social
// networks, server news). Nothing leaves the machine: init succeeds, properties come from
// sdk.properties beside the program, analytics go to the console, purchases are never paid
// (unless a test sets Products.TestAnswerPaid), sign-in is refused and news are unsupported.
using System;
using System.Collections.Generic;
using System.IO;
using HeroCraftSDK.Extern.DataTypes;

namespace HeroCraftSDK.Extern.DataTypes
{
    public enum ErrorCodes { NO_ERROR, NOT_SUPPORTED }

    public enum PurchaseStates { STATE_SUCCESS, STATE_CANCELLED }

    public enum SocialNetworks { GooglePlay, GameCenter, WindowsLive }

    public enum Channels { AS_PLATFORM }
}

namespace HeroCraftSDK.API
{
    public static class Core
    {
        private static Action<bool> initCallback;

        public static void RegisterInitCallback(Action<bool> callback)
        {
            initCallback = callback;
        }

        public static void Initialize(string appKey, bool debug, int p1, int p2, int p3, bool flag1, bool flag2)
        {
            if (initCallback != null)
                initCallback(true);
        }
    }

    // Lines key=value of sdk.properties in the program's folder.
    public static class Properties
    {
        private static Dictionary<string, string> values;

        public static string Get(string key, string defaultValue)
        {
            if (values == null)
            {
                values = new Dictionary<string, string>();
                string path = Path.Combine(AppContext.BaseDirectory, "sdk.properties");
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int i = line.IndexOf('=');
                        if (i > 0)
                            values[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
                    }
                }
            }
            string value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return int.TryParse(Get(key, null), out value) ? value : defaultValue;
        }
    }

    public static class Analytics
    {
        public static void Track(string eventName, string parameters)
        {
            Console.WriteLine("[HCSDK] analytics: " + eventName + " " + parameters);
        }
    }

    public static class Products
    {
        public class Product
        {
            public int Id;
            public string Name;
            public string Price;
            public string Currency;
            public string FullPrice;
        }

        // The store's catalogue: ids and names of the game's products.
        private static readonly string[] catalogue =
        {
            "com.herocraft.deadshell.energy", "com.herocraft.deadshell.1cases", "com.herocraft.deadshell.3cases",
            "com.herocraft.deadshell.5cases", "com.herocraft.deadshell.10cases", "com.herocraft.deadshell.5cases.b",
            "com.herocraft.deadshell.10cases.b", "com.herocraft.deadshell.15cases.b", "com.herocraft.deadshell.25cases.b",
            "com.herocraft.deadshell.10cases.c", "com.herocraft.deadshell.20cases.c", "com.herocraft.deadshell.30cases.c",
            "com.herocraft.deadshell.50cases.c"
        };
        private const int FirstId = 6;

        // Only a test sets this: purchases then answer paid instead of cancelled.
        public static bool TestAnswerPaid;

        private static Action<int, PurchaseStates, Dictionary<string, string>> purchaseCallback;
        private static Action<Product[]> productInfoCallback;

        public static void SetPurchaseCB(Action<int, PurchaseStates, Dictionary<string, string>> callback)
        {
            purchaseCallback = callback;
        }

        public static void SetProductInfoCB(Action<Product[]> callback)
        {
            productInfoCallback = callback;
        }

        // Prices (in USD) come from the keys price.<product name>; a product without one has no price.
        public static void RequestProductsInfo()
        {
            const string currency = "USD";
            var products = new Product[catalogue.Length];
            for (int i = 0; i < catalogue.Length; i++)
            {
                string price = Properties.Get("price." + catalogue[i], string.Empty);
                products[i] = new Product
                {
                    Id = FirstId + i,
                    Name = catalogue[i],
                    Price = price,
                    Currency = currency,
                    FullPrice = price.Length == 0 ? string.Empty : price + " " + currency
                };
            }
            if (productInfoCallback != null)
                productInfoCallback(products);
        }

        public static bool Purchase(int productId, byte[] tag)
        {
            PurchaseStates state = TestAnswerPaid ? PurchaseStates.STATE_SUCCESS : PurchaseStates.STATE_CANCELLED;
            Console.WriteLine("[HCSDK] purchase " + productId + ": " + state);
            if (purchaseCallback != null)
                purchaseCallback(productId, state, null);
            return true;
        }
    }

    public static class SocialNetwork
    {
        private static Action<ErrorCodes, byte[]> loginCallback;

        public static void SetLoginCB(Action<ErrorCodes, byte[]> callback)
        {
            loginCallback = callback;
        }

        public static void Login(SocialNetworks network, byte[] tag)
        {
            if (loginCallback != null)
                loginCallback(ErrorCodes.NOT_SUPPORTED, tag);
        }

        public static void SetSyncAchievementsCB(Action<ErrorCodes, Dictionary<int, int>, byte[]> callback)
        {
        }

        public static void SyncAchievements(SocialNetworks network, Dictionary<int, int> achievements, byte[] tag)
        {
        }

        public static void ShowAchievements(SocialNetworks network, byte[] tag)
        {
        }
    }

    public static class ServerArticles
    {
        public static bool IsSupported(Channels channel)
        {
            return false;
        }

        public static void Init(int channel, Action<int, int> callback)
        {
        }

        public static void Show(Channels channel)
        {
        }
    }
}
