/*
 * Shop screen that sells case bundles in four fixed slots. The product set is picked at start from
 * the SDK property "POKUP_VAR". Start fills each slot's price, title, discount label and image for
 * that set. The four click handlers branch on the same productSet value to buy the matching
 * product. Any value other than 2 or 3 falls back to the default set of 1, 3, 5 and 10 cases. The
 * tutorial overlay shows on every enable while ads are not locked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class ShopMenu : CommonMenu
    {
        [SerializeField]
        private Button backButton;
        [SerializeField]
        private Button altBackButton;
        [SerializeField]
        private Button cases1Button;
        [SerializeField]
        private Button cases3Button;
        [SerializeField]
        private Button cases5Button;
        [SerializeField]
        private Button cases10Button;
        [SerializeField]
        private Text cases1Cost;
        [SerializeField]
        private Text cases3Cost;
        [SerializeField]
        private Text cases5Cost;
        [SerializeField]
        private Text cases10Cost;
        [SerializeField]
        private Text cases1Title;
        [SerializeField]
        private Text cases3Title;
        [SerializeField]
        private Text cases5Title;
        [SerializeField]
        private Text cases10Title;
        [SerializeField]
        private Text label3Proc;
        [SerializeField]
        private Text label5Proc;
        [SerializeField]
        private Text label10Proc;
        [SerializeField]
        private SpriteHolder shopCasesSpriteHolder;
        [SerializeField]
        private Image shopCases1Image;
        [SerializeField]
        private Image shopCases3Image;
        [SerializeField]
        private Image shopCases5Image;
        [SerializeField]
        private Image shopCases10Image;
        [SerializeField]
        private GameObject tutorialShop;
        /// <summary>
        /// Chosen once in Start. Both the displayed slots and the purchase handlers read it, so
        /// each slot buys what it displays.
        /// </summary>
        int productSet = 1;


        private void Start()
        {
            backButton.onClick.AddListener(OnBackButtonClicked);
            altBackButton.onClick.AddListener(OnBackButtonClicked);
            cases1Button.onClick.AddListener(OnCases1Clicked);
            cases3Button.onClick.AddListener(OnCases3Clicked);
            cases5Button.onClick.AddListener(OnCases5Clicked);
            cases10Button.onClick.AddListener(OnCases10Clicked);

            // The default of 1 applies when the property is absent. Values other than 2 and 3 also
            // land in the default branch, e.g. 0 or 7.
            productSet = HeroCraftSDK.API.Properties.GetInt("POKUP_VAR", 1);
            Debug.Log("!!! productSet = <" + productSet + ">");

            // Set 2 fills the slots with the 5, 10, 15 and 25 case products.
            if (productSet == 2)
            {
                // Prices come from ShopHandler per product id. The ids here must match those in
                // OnCases1Clicked through OnCases10Clicked, or a slot would show one price and buy
                // a different product.
                cases1Cost.text = Singleton<ShopHandler>.Instance.GetProductCost("com.herocraft.deadshell.5cases.b");
                cases3Cost.text = Singleton<ShopHandler>.Instance.GetProductCost("com.herocraft.deadshell.10cases.b");
                cases5Cost.text = Singleton<ShopHandler>.Instance.GetProductCost("com.herocraft.deadshell.15cases.b");
                cases10Cost.text = Singleton<ShopHandler>.Instance.GetProductCost("com.herocraft.deadshell.25cases.b");


                cases1Title.text = Singleton<LocalizationManager>.Instance.Get("ui.shop.fivecases");
                cases3Title.text = Singleton<LocalizationManager>.Instance.Get("ui.shop.tencases");
                cases5Title.text = Singleton<LocalizationManager>.Instance.Get("ui.shop.15cases");
                cases10Title.text = Singleton<LocalizationManager>.Instance.Get("ui.shop.25cases");

                // The discount labels are fixed strings here; nothing computes them from the
                // prices.
                label3Proc.text = "15%";
                label5Proc.text = "30%";
                label10Proc.text = "40%";

                // The last slot uses the "shop_case_30" art while selling 25 cases.
                shopCases1Image.sprite = shopCasesSpriteHolder.GetSprite("shop_case_5");
                shopCases3Image.sprite = shopCasesSpriteHolder.GetSprite("shop_case_10");
                shopCases5Image.sprite = shopCasesSpriteHolder.GetSprite("shop_case_15");
                shopCases10Image.sprite = shopCasesSpriteHolder.GetSprite("shop_case_30");
            }
            else if (productSet == 3)
            {
                cases1Cost.text = Singleton<ShopHandler>.Instance.GetProductCost("com.herocraft.deadshell.10cases.c");
                cases3Cost.text = Singleton<ShopHandler>.Instance.GetProductCost("com.herocraft.deadshell.20cases.c");
                cases5Cost.text = Singleton<ShopHandler>.Instance.GetProductCost("com.herocraft.deadshell.30cases.c");
                cases10Cost.text = Singleton<ShopHandler>.Instance.GetProductCost("com.herocraft.deadshell.50cases.c");


                cases1Title.text = Singleton<LocalizationManager>.Instance.Get("ui.shop.tencases");
                cases3Title.text = Singleton<LocalizationManager>.Instance.Get("ui.shop.20cases");
                cases5Title.text = Singleton<LocalizationManager>.Instance.Get("ui.shop.30cases");
                cases10Title.text = Singleton<LocalizationManager>.Instance.Get("ui.shop.50cases");

                label3Proc.text = "15%";
                label5Proc.text = "30%";
                label10Proc.text = "40%";

                shopCases1Image.sprite = shopCasesSpriteHolder.GetSprite("shop_case_5");
                shopCases3Image.sprite = shopCasesSpriteHolder.GetSprite("shop_case_10");
                shopCases5Image.sprite = shopCasesSpriteHolder.GetSprite("shop_case_15");
                shopCases10Image.sprite = shopCasesSpriteHolder.GetSprite("shop_case_30");
            }
            else
            {
                cases1Cost.text = Singleton<ShopHandler>.Instance.GetProductCost("com.herocraft.deadshell.1cases");
                cases3Cost.text = Singleton<ShopHandler>.Instance.GetProductCost("com.herocraft.deadshell.3cases");
                cases5Cost.text = Singleton<ShopHandler>.Instance.GetProductCost("com.herocraft.deadshell.5cases");
                cases10Cost.text = Singleton<ShopHandler>.Instance.GetProductCost("com.herocraft.deadshell.10cases");

                cases1Title.text = Singleton<LocalizationManager>.Instance.Get("ui.shop.onecase");
                cases3Title.text = Singleton<LocalizationManager>.Instance.Get("ui.shop.threecases");
                cases5Title.text = Singleton<LocalizationManager>.Instance.Get("ui.shop.fivecases");
                cases10Title.text = Singleton<LocalizationManager>.Instance.Get("ui.shop.tencases");

                label3Proc.text = "20%";
                label5Proc.text = "33%";
                label10Proc.text = "50%";

                // The single-case slot uses the generic "icon_case" sprite rather than a
                // "shop_case_" one.
                shopCases1Image.sprite = shopCasesSpriteHolder.GetSprite("icon_case");
                shopCases3Image.sprite = shopCasesSpriteHolder.GetSprite("shop_case_3");
                shopCases5Image.sprite = shopCasesSpriteHolder.GetSprite("shop_case_5");
                shopCases10Image.sprite = shopCasesSpriteHolder.GetSprite("shop_case_10");
            }

            // Reports the shop view to analytics once per Start, after all slots are filled.
            SingletonMonoBehaviour<Analytics.AnalyticsManager>.Instance.ContentViewEvent("shop_cases");
        }
        /// <summary>
        /// Runs on each enable, not just the first. The tutorial overlay is shown whenever ads are
        /// not locked, so it comes back every time the shop reopens.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            if (!PlayerProfile.AdsLocked)
            {
                tutorialShop.SetActive(true);
            }
            else
            {
                tutorialShop.SetActive(false);
            }
        }
        
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackButtonClicked();
            }
        }

        private void OnBackButtonClicked()
        {
            menuManager.CloseMenu<ShopMenu>();
        }

        /// <summary>
        /// The first slot buys 5, 10 or 1 cases, depending on the set chosen in Start.
        /// </summary>
        private void OnCases1Clicked()
        {
            if (productSet == 2)
                Singleton<ShopHandler>.Instance.PurchaseProduct("com.herocraft.deadshell.5cases.b");
            else if (productSet == 3)
                Singleton<ShopHandler>.Instance.PurchaseProduct("com.herocraft.deadshell.10cases.c");
            else
                Singleton<ShopHandler>.Instance.PurchaseProduct("com.herocraft.deadshell.1cases");
        }

        /// <summary>
        /// The second slot buys 10, 20 or 3 cases, depending on the set.
        /// </summary>
        private void OnCases3Clicked()
        {
            if (productSet == 2)
                Singleton<ShopHandler>.Instance.PurchaseProduct("com.herocraft.deadshell.10cases.b");
            else if (productSet == 3)
                Singleton<ShopHandler>.Instance.PurchaseProduct("com.herocraft.deadshell.20cases.c");
            else
                Singleton<ShopHandler>.Instance.PurchaseProduct("com.herocraft.deadshell.3cases");
        }

        /// <summary>
        /// The third slot buys 15, 30 or 5 cases, depending on the set.
        /// </summary>
        private void OnCases5Clicked()
        {
            if (productSet == 2)
                Singleton<ShopHandler>.Instance.PurchaseProduct("com.herocraft.deadshell.15cases.b");
            else if (productSet == 3)
                Singleton<ShopHandler>.Instance.PurchaseProduct("com.herocraft.deadshell.30cases.c");
            else
                Singleton<ShopHandler>.Instance.PurchaseProduct("com.herocraft.deadshell.5cases");
        }

        /// <summary>
        /// The fourth slot buys 25, 50 or 10 cases, depending on the set.
        /// </summary>
        private void OnCases10Clicked()
        {

            if (productSet == 2)
                Singleton<ShopHandler>.Instance.PurchaseProduct("com.herocraft.deadshell.25cases.b");
            else if (productSet == 3)
                Singleton<ShopHandler>.Instance.PurchaseProduct("com.herocraft.deadshell.50cases.c");
            else
                Singleton<ShopHandler>.Instance.PurchaseProduct("com.herocraft.deadshell.10cases");
        }
    }
}
