/*
 * Connects the game's shop to the SDK's Products API. The constructor registers the purchase and
 * product-info callbacks and requests the product list, which arrives asynchronously in
 * ProductsInfoCallback and fills products. PurchaseProduct looks a product up by its store name
 * and asks the SDK to buy it, falling back to fixed ids from GetProductIdByName when the list
 * lacks that name. The SDK answers in PurchaseCallback, which grants energy or gold boxes, locks
 * ads, records analytics and raises OnProductPurchased. GetProductCost reads display prices from
 * the same list.
 */
using System;
using System.Collections.Generic;
using DeadShell.Analytics;
using HeroCraftSDK.API;
using HeroCraftSDK.Extern.DataTypes;
using UnityEngine;

namespace DeadShell
{
    // Обработчик покупок. Работает с HCSDK.
    public class ShopHandler : Singleton<ShopHandler>
    {
        #region Constants

        // Предопределенные товары.
        public const string ProductCases1 = "com.herocraft.deadshell.1cases"; // 1 случайное оружие
        /// <summary>
        /// Each product name maps to a fixed SDK id in GetProductIdByName and to a grant in
        /// PurchaseCallback, so a new product needs entries in both.
        /// </summary>
        public const string ProductCases3 = "com.herocraft.deadshell.3cases"; // 3 случайных оружия
        public const string ProductCases5 = "com.herocraft.deadshell.5cases"; // 5 случайных оружий
        public const string ProductCases10 = "com.herocraft.deadshell.10cases"; // 10 случайных оружий
        public const string ProductEnergy = "com.herocraft.deadshell.energy"; // бесконечная энергия

        /// <summary>
        /// The b and c variants grant the counts written in their store names, not the numbers in
        /// the constant names: ProductCases1b adds 5 boxes and ProductCases10c adds 50.
        /// </summary>
        public const string ProductCases1b = "com.herocraft.deadshell.5cases.b";     // 5 случайных оружий
        public const string ProductCases3b = "com.herocraft.deadshell.10cases.b";     // 10 случайных оружий
        public const string ProductCases5b = "com.herocraft.deadshell.15cases.b";     // 15 случайных оружий
        public const string ProductCases10b = "com.herocraft.deadshell.25cases.b";     // 25 случайных оружий

        public const string ProductCases1c = "com.herocraft.deadshell.10cases.c";     // 10 случайных оружий
        public const string ProductCases3c = "com.herocraft.deadshell.20cases.c";     // 20 случайных оружий
        public const string ProductCases5c = "com.herocraft.deadshell.30cases.c";     // 30 случайных оружий
        public const string ProductCases10c = "com.herocraft.deadshell.50cases.c";     // 50 случайных оружий
        #endregion

        // Список покупаемых продуктов.
        private List<ProductInfo> products;

        // Запрос на покупку конкретного предмета по имени.
        public void PurchaseProduct(string productName)
        {
            // products stays empty until ProductsInfoCallback has run, so purchases made before
            // that take the fallback branch.
            ProductInfo product = products.Find(p => p.Name == productName);

            // Проверка наличия продукта.
            if (product == null)
            {
                Debug.LogErrorFormat("ShopHandler: product with id '{0}' not exist.", productName);

                // костыль для случаев неполного администрирования HCSDK
                int productId = GetProductIdByName(productName);
                // An unknown name gives -1 and skips the purchase. A known name is still bought by
                // its fixed id without product info, but this path records no purchase-start
                // analytics.
                if (productId >= 0 && !Products.Purchase(productId, null))
                {
                    Debug.LogErrorFormat("ShopHandler: unknown error occuried on purchase product '{0}'", productName);
                }

                return;
            }

            // Анализ.
            AnalyticsManager.Instance.InitPurchaseEvent(product.Name, product.Price, product.Currency);

            // Запрос на получение предмета.
            if (!Products.Purchase(product.Id, null))
            {
                Debug.LogErrorFormat("ShopHandler: unknown error occuried on purchase product '{0}'", productName);
            }
        }

        /// <summary>
        /// The SDK calls this with the result of a purchase. Only STATE_SUCCESS with an id present
        /// in products grants anything; in every other case productName stays empty.
        /// </summary>
        public void PurchaseCallback(int productId, PurchaseStates state, Dictionary<string, string> dict)
        {
            bool hasErrors = state != PurchaseStates.STATE_SUCCESS;
            string productName = string.Empty;

            if (hasErrors)
            {
                Debug.LogErrorFormat("Purchase callback eror. State = {0}. ProductId = {1}", state, productId);
            }
            else
            {
                ProductInfo product = products.Find(p => p.Id == productId);
                if (product == null)
                {
                    Debug.LogErrorFormat("Can't find product with Id = {0}", productId);
                }
                else
                {
                    // Ads are locked after any successful purchase of a listed product, whether it
                    // is energy or boxes.
                    PlayerProfile.AdsLocked = true;

                    productName = product.Name;
                    // A listed name missing from this switch still locks ads and is reported to
                    // analytics, but grants nothing.
                    switch (productName)
                    {
                        case ProductEnergy:
                            Singleton<EnergyManager>.Instance.Disable();
                            break;

                        case ProductCases1:
                            Singleton<GlobalInventory>.Instance.GoldBoxes += 1;
                            break;

                        case ProductCases3:
                            Singleton<GlobalInventory>.Instance.GoldBoxes += 3;
                            break;

                        case ProductCases5:
                            Singleton<GlobalInventory>.Instance.GoldBoxes += 5;
                            break;

                        case ProductCases10:
                            Singleton<GlobalInventory>.Instance.GoldBoxes += 10;
                            break;
                        
                        case ProductCases1b:
                            Singleton<GlobalInventory>.Instance.GoldBoxes += 5;
                            break;

                        case ProductCases3b:
                            Singleton<GlobalInventory>.Instance.GoldBoxes += 10;
                            break;

                        case ProductCases5b:
                            Singleton<GlobalInventory>.Instance.GoldBoxes += 15;
                            break;

                        case ProductCases10b:
                            Singleton<GlobalInventory>.Instance.GoldBoxes += 25;
                            break;

                        case ProductCases1c:
                            Singleton<GlobalInventory>.Instance.GoldBoxes += 10;
                            break;

                        case ProductCases3c:
                            Singleton<GlobalInventory>.Instance.GoldBoxes += 20;
                            break;

                        case ProductCases5c:
                            Singleton<GlobalInventory>.Instance.GoldBoxes += 30;
                            break;

                        case ProductCases10c:
                            Singleton<GlobalInventory>.Instance.GoldBoxes += 50;
                            break;
                    }
                    
                    AnalyticsManager.Instance.PurchaseEvent(product.Name, product.Price, product.Currency);
                }
            }

            // Raised on every callback. On failure the name is empty and hasErrors is true; for an
            // id missing from products the name is empty and hasErrors is false.
            OnProductPurchased(productName, hasErrors);
        }

        /// <summary>
        /// Returns the SDK id fixed for each known product name: 6 for energy and 7 to 18 for the
        /// box packs. Any other name gives -1. productName must not be null, since Equals is called
        /// on it.
        /// </summary>
        public int GetProductIdByName(string productName)
        {
            if (productName.Equals(ProductCases1))
                return 7;

            if (productName.Equals(ProductCases3))
                return 8;

            if (productName.Equals(ProductCases5))
                return 9;

            if (productName.Equals(ProductCases10))
                return 10;

            if (productName.Equals(ProductEnergy))
                return 6;

            if (productName.Equals(ProductCases1b))
                return 11;

            if (productName.Equals(ProductCases3b))
                return 12;

            if (productName.Equals(ProductCases5b))
                return 13;

            if (productName.Equals(ProductCases10b))
                return 14;

            if (productName.Equals(ProductCases1c))
                return 15;

            if (productName.Equals(ProductCases3c))
                return 16;

            if (productName.Equals(ProductCases5c))
                return 17;

            if (productName.Equals(ProductCases10c))
                return 18;

            return -1;
        }

        // Получение строковой цены продукта по его имени.
        public string GetProductCost(string productName)
        {
            ProductInfo product = products.Find(p => p.Name == productName);
            // Returns an empty string for a name not in the list, including every name before
            // product info has arrived.
            return product == null ? string.Empty : product.FullPrice;
        }

        // Обработка события успешной/неуспешной покупки.
        public event Action<string, bool> OnProductPurchased = delegate { };

        #region INIT

        /// <summary>
        /// Has no body; all setup happens in the constructor.
        /// </summary>
        public void Init()
		{
		}

		public ShopHandler()
		{
			products = new List<ProductInfo>();

            // The callbacks are registered before RequestProductsInfo so that the reply can reach
            // ProductsInfoCallback.
            Products.SetPurchaseCB(PurchaseCallback);
            Products.SetProductInfoCB(ProductsInfoCallback);
            Products.RequestProductsInfo();
        }
        #endregion

        /// <summary>
        /// One store product as reported by the SDK. Price is the parsed number sent to analytics,
        /// and FullPrice is the display string returned by GetProductCost.
        /// </summary>
        private class ProductInfo
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public double Price { get; set; }
            public string Currency { get; set; }
            public string FullPrice { get; set; }
        }
        
        // событие точного получения по HCSDK данных о продуктах асинхронно и при обновлении
        public void ProductsInfoCallback(Products.Product[] productsInfo)
        {
            // ошибки - значит рано или поздно прилетит GOOD, ничего не делаем, будем повторять при смене статуса Good
            if (productsInfo == null ) 
            {
                // A null array keeps the previous list; the next callback that carries data
                // replaces it.
                return;
            }

            // очищаем старые данные и переломаем новые
            // ошибки портят данные, но их также исправят
            products = new List<ProductInfo>();
            // The list is rebuilt from scratch on each non-null callback, so a product absent from
            // the new reply disappears from all lookups.
            foreach (var info in productsInfo)
            {
                ProductInfo product = new ProductInfo();
                product.Id = info.Id;
                product.Name = info.Name;
                product.Currency = info.Currency;

                // убираем знак рубля (не печатается нормально на некоторых экранах)
                char rubble = '₽';
                // The ruble sign is replaced with the Cyrillic abbreviation руб. in the display
                // string only; Currency and Price keep the reported values.
                product.FullPrice = info.FullPrice.Replace(string.Empty + rubble, string.Empty + 'р' + 'у' + 'б' + '.');

                double numPrice;
                // Parsing uses the current culture. A price string that fails to parse leaves
                // numPrice at 0, and that 0 is sent to analytics as the price.
                double.TryParse(info.Price, out numPrice);
                product.Price = numPrice;
                

                products.Add(product);
            }
        }
    }
}
