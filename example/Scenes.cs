// The start's scenes: what the game's two scene files and its prefabs would hold. Missing art is a blank
// placeholder sprite, named as the code asks; missing sounds are silent: clips in the code's lists last five
// minutes for music tracks and one second for other sounds, and a lone clip field stays empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DeadShell;
using DeadShell.Analytics;
using DeadShell.Analytics.AnalyticsProviders;
using EngineStandIn;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Scenes
    {
        public const string Boot = "boot";
        public const string Game = "deadshell";

        // Entries of a serialized array or list, where the code needs another count than DefaultCount.
        private const int DefaultCount = 3;
        private static readonly Dictionary<string, int> Counts = new Dictionary<string, int>
        {
            { "WorldMapScreen.buttons", 12 },
            { "WorldMapScreen.backgrounds", 6 },
            { "WorldMapScreen.points", 4 },
            { "EnergyStateUpdater.dolls", EnergyManager.MaxEnergy },
            { "MercenariesListViewer.mercIcons", 8 },
            { "SecondLifeMenu.sortedDigitSprites", 9 },
            { "SpaceshipMenu.rewardBgs", 6 },
            { "SpaceshipMenu.rewardIcons", 6 },
            { "TotalProgressMenu.statPanels", 6 },
            { "MenuManager.menuPrefabs", 0 },
            { "ScreenManager.screenPrefabs", 0 },
            { "Blackboard.objects", 0 },
        };
        private const int ColorCount = 16;
        private static readonly int[] RepeatSpinCost = { 50, 100, 200, 400 };

        private static readonly List<Sprite> placeholderArt = new List<Sprite>();

        public static void Register()
        {
            Host.RegisterScene(Boot, BuildBoot);
            Host.RegisterScene(Game, BuildGame);
        }

        private static void BuildBoot()
        {
            new GameObject("Main Camera").AddComponent<Camera>();
            GameObject canvas = new GameObject("GameCanvas");
            Child(canvas, "Loader").AddComponent<Loader>();
            canvas.SetActive(false);
            LogoLoader logo = new GameObject("LogoLoader").AddComponent<LogoLoader>();
            logo.gameCanavas = canvas;
        }

        private static void BuildGame()
        {
            new GameObject("Main Camera").AddComponent<Camera>();
            GameObject canvas = new GameObject("Canvas");
            Transform screenRoot = Child(canvas, "Screens").transform;
            Transform menuRoot = Child(canvas, "Menus").transform;
            GameObject fpsLabel = Child(canvas, "FpsLabel");
            fpsLabel.AddComponent<FpsLabel>();

            Blackboard blackboard = new GameObject("Blackboard").AddComponent<Blackboard>();
            MenuManager menuManager = new GameObject("MenuManager").AddComponent<MenuManager>();
            ScreenManager screenManager = new GameObject("ScreenManager").AddComponent<ScreenManager>();
            Set(blackboard, "objects", new[] { screenManager.gameObject });

            Set(menuManager, "blackboard", blackboard);
            Set(menuManager, "menuRoot", menuRoot);
            Set(menuManager, "menuPrefabs", GameTypes<CommonMenu>().Select(t => (CommonMenu)Prefab(t)).ToArray());

            Set(screenManager, "menuManager", menuManager);
            Set(screenManager, "blackboard", blackboard);
            Set(screenManager, "screenRoot", screenRoot);
            Set(screenManager, "screenPrefabs", new[] { typeof(IntroScreen), typeof(WorldMapScreen), typeof(MapViewer) }
                .Select(t => (CommonScreen)Prefab(t)).ToArray());

            GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();
            Set(gameManager, "menuManager", menuManager);
            Set(gameManager, "screenManager", screenManager);
            Set(gameManager, "fpsDebugLabel", fpsLabel);

            GameObject sound = new GameObject("SoundManager");
            sound.AddComponent<SoundManager>();
            GameObject analytics = new GameObject("AnalyticsManager");
            Set(analytics.AddComponent<AnalyticsManager>(), "commonProvider", analytics.AddComponent<CommonProvider>());
            Child(canvas, "FxLabelManager").AddComponent<FxLabelManager>();

            foreach (GameObject root in new[] { canvas, blackboard.gameObject, menuManager.gameObject, screenManager.gameObject,
                gameManager.gameObject, analytics, sound })
                Fill(root);
        }

        /// <summary>A prefab carrying the component, with its own prefabs and filled fields.</summary>
        private static Component Prefab(Type type)
        {
            GameObject prefab = Host.CreatePrefab(type.Name);
            Component component = prefab.AddComponent(type);
            if (component is MapViewer)
                Set(component, "roomPrefab", Prefab(typeof(Room)));
            if (component is DailyRewardMenu)
                Set(component, "dailyRewardPrefab", Prefab(typeof(DailyRewardPanel)));
            if (component is RaidMenu)
                Set(component, "repeatSpinCost", RepeatSpinCost);
            if (component is MainMenu)
                Child(prefab, "creditsBar").AddComponent<CreditsBar>();
            if (component is MainMenu || component is RaidMenu || component is NoEnergyMenu)
                Child(prefab, "energy").AddComponent<EnergyStateUpdater>();
            if (component is SettingsMenu)
            {
                // A label in the chosen language's own words, kept translated by AutoTranslate.
                GameObject language = Child(prefab, "language");
                language.AddComponent<Text>().text = "ui.settings.language";
                language.AddComponent<AutoTranslate>();
            }
            if (component is WorldMapScreen)
            {
                // The farm raids' buttons are the children of their parent.
                GameObject farmButtons = Child(prefab, "farmButtonsParent");
                Set(component, "farmButtonsParent", farmButtons.transform);
                for (int i = 0; i < DefaultCount; i++)
                    Child(farmButtons, "farmButton" + i).AddComponent<WorldMapLevelButton>();
            }
            Fill(prefab);
            // Card backs wait hidden until a box is opened or a skull is reached, holding no card until the code gives them one.
            foreach (ReversedCard card in prefab.GetComponentsInChildren<ReversedCard>(true))
            {
                UnityEngine.Object.Destroy(card.goToUnscale.gameObject);
                card.goToUnscale = null;
                card.gameObject.SetActive(false);
            }
            if (component is WorldMapScreen)
                // The skull's shine and flash too.
                foreach (string hidden in new[] { "shine", "whitefade" })
                    prefab.transform.Find(hidden).gameObject.SetActive(false);
            if (component is Card)
                // The parts that only some cards show wait hidden, as Card leaves them after each use.
                foreach (string part in new[] { "desc", "arsenalButton", "shields0", "shields1", "shields2", "bars0", "bars1", "bars2" })
                    prefab.transform.Find(part).gameObject.SetActive(false);
            if (component is NoEnergyMenu)
                // The free-energy button is part of the group shown while a free video is available.
                prefab.transform.Find("freeEnergyButton").SetParent(prefab.transform.Find("freeEnergyGroup"), false);
            if (component is OpenGoldboxMenu)
            {
                // Both texts hold their localization keys, which the menu translates.
                prefab.transform.Find("openGoldboxTip").GetComponent<Text>().text = "ui.goldbox.opentip";
                prefab.transform.Find("getGoldboxCaption").GetComponent<Text>().text = "ui.goldbox.getmore";
                // The caption is part of the button that premium builds hide.
                prefab.transform.Find("getGoldboxCaption").SetParent(prefab.transform.Find("getGoldboxesButton"), false);
                // The buttons sit off the box's area, where any press counts as a drag of the box.
                foreach (string button in new[] { "backButton", "altBackButton", "getGoldboxesButton" })
                    prefab.transform.Find(button).localPosition = new Vector3(0, 200, 0);
            }
            if (component is SettingsMenu)
            {
                // The notifications toggle belongs to the section that premium builds hide.
                prefab.transform.Find("notificationsToggle").SetParent(prefab.transform.Find("notifications"), false);
                foreach (Slider slider in prefab.GetComponentsInChildren<Slider>(true))
                {
                    slider.maxValue = 10;
                    // Each label starts matching its slider at 0, since the menu writes it only when the value changes.
                    prefab.transform.Find(slider.name.Replace("Slider", "PercentText")).GetComponent<Text>().text = "0%";
                }
            }
            if (component is TotalProgressMenu)
            {
                StatPanel[] panels = prefab.GetComponentsInChildren<StatPanel>(true);
                for (int i = 0; i < panels.Length; i++)
                    Set(panels[i], "statType", (StatPanel.StatType)i);
            }
            if (component is MapViewer)
            {
                // Room icons sit below the scroll area, so a tap on one reaches ScrollMap.
                Transform map = prefab.transform;
                map.Find("roomParent").SetParent(map.Find("scrollMap"), false);
                map.Find("offset").SetParent(map.Find("scrollMap/roomParent"), false);
                foreach (string layer in new[] { "bgIconParent", "blickParent", "contentIconParent", "labelParent" })
                    map.Find(layer).SetParent(map.Find("scrollMap/roomParent/offset"), false);
                // The arsenal button is part of the group hidden under Super Armor.
                map.Find("arsenalButton").SetParent(map.Find("arsenalButtonGO"), false);
            }
            if (component is Room)
                prefab.transform.Find("monstersCount").SetParent(prefab.transform.Find("labelsParent"), false);
            if (component is MainMenu)
            {
                // The selected mercenary's buttons sit on its panel; the panel, its fade and the ship's
                // countdown and reward button stay hidden until the code shows them.
                Transform list = prefab.transform.Find("mercenariesList");
                foreach (string button in new[] { "raidButton", "upgradeButton", "arsenalButton" })
                    list.Find(button).SetParent(list.Find("mercActionsPanel"), false);
                foreach (string hidden in new[] { "mercenariesList/mercActionsPanel", "mercenariesList/fade",
                    "spaceshipIcon/bar", "spaceshipIcon/spaceshipTakeRewardButton" })
                    prefab.transform.Find(hidden).gameObject.SetActive(false);
            }
            if (component is SpaceshipMenu)
            {
                // Each button and reward slot sits in the group the menu shows or hides for its state.
                Transform menu = prefab.transform;
                menu.Find("upgradeButton").SetParent(menu.Find("upgrade"), false);
                menu.Find("exploreButton").SetParent(menu.Find("explore"), false);
                foreach (string group in new[] { "upgrade", "explore" })
                    menu.Find(group).SetParent(menu.Find("normalState"), false);
                foreach (Transform slot in menu.Cast<Transform>().Where(t => t.name.StartsWith("reward") || t.name == "takeRewardButton").ToArray())
                    slot.SetParent(menu.Find("takeRewardState"), false);
            }
            if (component is MonsterInfoMenu)
            {
                // Each ability's description sits on its icon, the icons in the group hidden for a monster without
                // abilities; the label shown instead holds its localization key, kept translated by AutoTranslate.
                Transform menu = prefab.transform;
                for (int i = 0; i < DefaultCount; i++)
                {
                    menu.Find("abilityDescs" + i).SetParent(menu.Find("abilityIcons" + i), false);
                    menu.Find("abilityIcons" + i).SetParent(menu.Find("abilitiesGroup"), false);
                }
                Text noAbilities = menu.Find("monsterNoAbilities").GetComponent<Text>();
                noAbilities.text = "ui.monster.noabilities";
                Set(noAbilities.gameObject.AddComponent<AutoTranslate>(), "cashedText", noAbilities);
            }
            if (component is SecondLifeMenu)
                // The countdown shows its first digit before the menu's first step.
                prefab.transform.Find("digitImg").GetComponent<Image>().sprite = Placeholder("digit_9");
            if (component is MercenarieMenu)
                // The upgrade button, its background and its price are the group hidden at a maxed perk.
                foreach (string part in new[] { "upgradeButton", "buyButtonBg", "upgradeCost" })
                    prefab.transform.Find(part).SetParent(prefab.transform.Find("upgradeButtonGroup"), false);
            if (component is RaidMenu)
            {
                // The re-spin button and its price are offered as one group, as is the start button.
                Transform menu = prefab.transform;
                menu.Find("spinButton").SetParent(menu.Find("spin"), false);
                menu.Find("spinCost").SetParent(menu.Find("spin"), false);
                menu.Find("startRaidButton").SetParent(menu.Find("start"), false);
            }
            if (component is ArsenalMenu)
            {
                // The sell button and price show only after the player asks to sell.
                Transform menu = prefab.transform;
                menu.Find("showSellButton").SetParent(menu.Find("showSellContent"), false);
                menu.Find("sellButton").SetParent(menu.Find("sellContent"), false);
                menu.Find("sellText").SetParent(menu.Find("sellContent"), false);
            }
            return component;
        }

        /// <summary>
        /// Fills every component below the object as its scene file would: null fields get children, empty
        /// arrays and lists get entries, pools get their card prefab, tutorial overlays and texts their parts.
        /// </summary>
        private static void Fill(GameObject root)
        {
            var done = new HashSet<Component>();
            bool more = true;
            while (more)
            {
                more = false;
                foreach (Component component in Components(root).ToArray())
                {
                    if (!done.Add(component))
                        continue;
                    more = true;
                    if (component is ObjectPool)
                        Set(component, "prefab", Prefab(typeof(Card)).gameObject);
                    if (component is AutoTranslate)
                        Set(component, "cashedText", component.GetComponent<Text>());
                    FillButtons(component);
                    Host.AutoFill(component);
                    FillLists(component);
                    if (component is TutorialScreen)
                    {
                        // The overlay's words hold their localization key, kept translated by AutoTranslate.
                        Text description = (Text)Fields(typeof(TutorialScreen)).First(f => f.Name == "Description").GetValue(component);
                        description.text = "ui.tutorial." + component.name.Substring("tutorial".Length).ToLower();
                        description.gameObject.AddComponent<AutoTranslate>();
                    }
                    // Tutorial overlays wait hidden until the menu shows one.
                    foreach (FieldInfo field in Fields(component.GetType()).Where(f => f.Name.StartsWith("tutorial")))
                        if (field.GetValue(component) is GameObject overlay && overlay.GetComponent<TutorialScreen>() == null)
                            overlay.AddComponent<TutorialScreen>().gameObject.SetActive(false);
                }
            }
        }

        /// <summary>Buttons carry the game's press feedback, as its prefabs do.</summary>
        private static void FillButtons(Component component)
        {
            foreach (FieldInfo field in Fields(component.GetType()).Where(f => f.FieldType == typeof(Button)))
                if (field.GetValue(component) == null)
                    field.SetValue(component, Child(component.gameObject, field.Name).AddComponent<ButtonFeedback>());
        }

        private static void FillLists(Component component)
        {
            foreach (FieldInfo field in Fields(component.GetType()))
            {
                Type type = field.FieldType;
                Type element = type.IsArray ? type.GetElementType()
                    : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
                if (element == null || ((ICollection)field.GetValue(component))?.Count > 0)
                    continue;
                int count;
                if (!Counts.TryGetValue(component.GetType().Name + "." + field.Name, out count))
                    count = element == typeof(Color) ? ColorCount : DefaultCount;
                Array values = Array.CreateInstance(element, count);
                for (int i = 0; i < count; i++)
                    values.SetValue(Entry(component, field.Name, element, i), i);
                field.SetValue(component, type.IsArray ? values : Activator.CreateInstance(type, values));
            }
            if (component is SpriteHolder)
                Set(component, "sprites", PlaceholderArt().ToArray());
        }

        private static object Entry(Component owner, string field, Type element, int index)
        {
            if (element == typeof(Color))
                return Color.white;
            if (element == typeof(Sprite))
                return Placeholder(field == "sortedDigitSprites" ? "digit_" + index : field + index);
            if (element == typeof(AudioClip))
                // Music tracks last minutes, as the game's do; a short one would draw a new random track every few seconds.
                return AudioClip.Create(field + index, field == "battleOstClips" ? 44100 * 300 : 44100, 1, 44100, false);
            if (element == typeof(GameObject))
                return Child(owner.gameObject, field + index);
            if (typeof(Component).IsAssignableFrom(element))
                return Child(owner.gameObject, field + index).AddComponent(element);
            return element.IsValueType ? Activator.CreateInstance(element) : null;
        }

        /// <summary>
        /// Blank sprites under every name the code builds from the game's enums and numbers.
        /// </summary>
        private static List<Sprite> PlaceholderArt()
        {
            if (placeholderArt.Count > 0)
                return placeholderArt;
            var names = new List<string> { "icon_case", "credits3", "icon_health", "icon_credits", "icon_goldbox", "icon_damage",
                "card_gold" };
            var members = typeof(GameManager).Assembly.GetTypes().Where(t => t.IsEnum)
                .SelectMany(t => Enum.GetNames(t)).Select(n => n.ToLower()).Distinct().ToList();
            foreach (string m in members)
            {
                names.AddRange(new[] { m, "unit_" + m, "unit_" + m + "_locked", "item_" + m, "card_" + m, "icon_ammo_" + m,
                    "icon_ability_" + m, "perk_" + m + "1", "perk_" + m + "2", "lang_" + m + "_icon", "gameover_" + m,
                    "label_continue_" + m, "label_crit_" + m, "label_miss_" + m, "level_complete_" + m });
                for (int i = 0; i <= 10; i++)
                    names.Add("unit_" + m + i);
            }
            for (int i = 0; i <= 30; i++)
                names.AddRange(new[] { "sector" + i, "sector" + i + "_mini", "spaceship_level_" + i, "shop_case_" + i,
                    "ground_" + i, "building_" + i, "digit_" + i });
            placeholderArt.AddRange(names.Distinct().Select(Placeholder));
            return placeholderArt;
        }

        private static Sprite Placeholder(string name)
        {
            Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        private static IEnumerable<Component> Components(GameObject go)
        {
            foreach (Component component in go.GetComponents<Component>())
                yield return component;
            foreach (Transform child in go.transform)
                foreach (Component component in Components(child.gameObject))
                    yield return component;
        }

        private static IEnumerable<Type> GameTypes<T>()
        {
            return typeof(GameManager).Assembly.GetTypes().Where(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract
                && t != typeof(T) && t != typeof(CommonEndRaidMenu));
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        yield return f;
        }

        private static void Set(Component component, string field, object value)
        {
            Fields(component.GetType()).First(f => f.Name == field).SetValue(component, value);
        }

        private static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }
    }
}
