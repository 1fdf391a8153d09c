/*
 * Runs one raid. Start builds the map screen, generates a room layout sized to the location, fills
 * it with content and explores the start room with its neighbours; End removes the same event
 * handlers and hides the screen, so the two must be called in pairs. Between them, room presses
 * from MapViewer drive the raid: moving the hero, toxic gas damage, item pickups, terminals, and
 * ambushes that run a fight loop once the loading menu reaches its middle. Each change of the
 * avatar's health flows back to the map and, at zero, to the second-life or game-over menus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DeadShell
{
    /// <summary>
    /// One raid on the map: generates and fills the map, moves the hero from room to room, acts on
    /// what he finds there and opens the menus that end the raid.
    /// </summary>
    public class RaidSession
    {
        private readonly IScreenManager screenManager;
        private readonly IMenuManager menuManager;

        private MapViewer mapViewer;
        private DetailSplitter splitter;
        private ContentManager contentManager;
        /// <summary>
        /// The room the hero stands in; it only ever changes to a neighbour of the current room.
        /// </summary>
        private int heroRoomId;
        /// <summary>
        /// Kept when an ambush is pressed, because Fight runs later as a menu callback and has no
        /// room id of its own; Kill also reads it.
        /// </summary>
        private int fightRoomId;
        /// <summary>
        /// The terminal content last opened, read by OnTerminalClosed to decide which terminal to
        /// charge for.
        /// </summary>
        private Content openedTerminal;

        public RaidSession(RaidData data, IScreenManager nScreenManager, IMenuManager nMenuManager)
        {
            Data = data;
            screenManager = nScreenManager;
            menuManager = nMenuManager;
        }

        public RaidData Data { get; private set; }

        public void Start()
        {
            mapViewer = screenManager.ActivateScreen<MapViewer>() as MapViewer;
            splitter = new DetailSplitter();
            contentManager = new ContentManager(splitter, Data);
            mapViewer.Init(splitter, contentManager, Data);
            // Each handler added here is removed again in End.
            mapViewer.OnRoomPressed += OnRoomPressed;
            mapViewer.OnTerminalClosed += OnTerminalClosed;
            Data.CurrentAvatar.OnHealthChanged += OnHealthChanged;

            Location location = Data.CurrentLocation;
            Configuration configuration = CreateConfiguration(location);
            splitter.Generate(configuration, location.SizeX, location.SizeY);
            // Content is added only after all map objects exist, so MapViewer can centre the start room.
            contentManager.Fill(configuration);

            // The start room exists only after Generate has run.
            heroRoomId = splitter.StartRoomId;
            Explore(heroRoomId);
            // Exploring the start room's neighbours means that whichever room the hero moves to
            // has already been explored.
            foreach (int id in splitter.GetNeighbours(heroRoomId))
                Explore(id);

            // The bars are set once by hand, because OnHealthChanged is raised only on later
            // changes.
            mapViewer.OnPlayerHealthUpdated(Data.CurrentAvatar.CurrentHealth, Data.CurrentAvatar.MaxHealth);
            mapViewer.OnPlayerPoisonLevelChanged(ToxicGasDamage, Data.CurrentAvatar.MaxHealth);
        }

        public void End()
        {
            mapViewer.OnRoomPressed -= OnRoomPressed;
            mapViewer.OnTerminalClosed -= OnTerminalClosed;
            Data.CurrentAvatar.OnHealthChanged -= OnHealthChanged;
            screenManager.DeactivateScreen<MapViewer>();
        }

        /// <summary>
        /// Under the ToxicGas event each move takes a twentieth of the hero's health; the poison
        /// bar shows that share.
        /// </summary>
        private int ToxicGasDamage
        {
            // Integer division: MaxHealth 130 gives 6 per move, and any MaxHealth below 20 gives
            // 0, so the gas then does no harm.
            get { return Data.CurrentMapEvent == MapEvent.ToxicGas ? Data.CurrentAvatar.MaxHealth / 20 : 0; }
        }

        /// <summary>
        /// The grid's cells are split into single rooms, semi halls (2x2) and halls (3x3); a third
        /// to a half of the grid is used.
        /// </summary>
        private static Configuration CreateConfiguration(Location location)
        {
            int cells = location.SizeX * location.SizeY;
            // For a 6 by 5 location cells is 30: at most 30 rooms, 2 semi halls and 1 hall, usage
            // rates 70, 20 and 10, and a used volume between 10 and 15 cells.
            Configuration configuration = new Configuration()
                .SetUsageLimitation(Preset.Type.Room, cells)
                .SetUsageLimitation(Preset.Type.SemiHall, 2)
                .SetUsageLimitation(Preset.Type.Hall, 1)
                .SetUsageRate(Preset.Type.Room, 70)
                .SetUsageRate(Preset.Type.SemiHall, 20)
                .SetUsageRate(Preset.Type.Hall, 10)
                .SetVolumeLimit(cells / 3, cells / 2);
            // A terminal kind is enabled when the location's content holds an entry whose Y names
            // that content type and whose X is above 0.
            configuration.SetTerminals(
                location.Content.Any(c => c.X > 0 && c.Y == Content.CnType.AmmoTerminal.ToString()),
                location.Content.Any(c => c.X > 0 && c.Y == Content.CnType.HealTerminal.ToString()));
            return configuration;
        }

        private void Explore(int roomId)
        {
            // The raid's explored-room count rises only when the state keeper's Explore returns
            // true.
            if (splitter.stateKeeper.Explore(roomId))
                Data.IncreaseRoomsExplored();
        }

        /// <summary>
        /// The hero's own room acts on its content again (an item left by a corpse or a box);
        /// a neighbouring room is entered first. Presses under an open menu are ignored.
        /// </summary>
        private void OnRoomPressed(int roomId)
        {
            if (menuManager.GetOpenedMenusCount() > 0)
                return;
            if (roomId != heroRoomId)
            {
                // A press on a room that is not adjacent does nothing, so the hero moves one room
                // per press.
                if (!splitter.GetNeighbours(heroRoomId).Contains(roomId))
                    return;
                heroRoomId = roomId;
                // The new room itself needs no Explore call, because it was explored as a
                // neighbour of the room the hero came from.
                foreach (int id in splitter.GetNeighbours(roomId))
                    Explore(id);
                // The gas strikes after the move. If it kills the hero, the room's content is left
                // alone, because DecreaseHealth has already raised OnHealthChanged and opened the
                // death menus.
                if (ToxicGasDamage > 0)
                {
                    Data.CurrentAvatar.DecreaseHealth(ToxicGasDamage);
                    if (Data.CurrentAvatar.CurrentHealth == 0)
                        return;
                }
            }

            // Any content type without a case here does nothing.
            Content content = contentManager.GetContent(roomId);
            switch (content.Type)
            {
                case Content.CnType.Ambush:
                    // Fight runs later, from the loading menu's OnMiddleLoading event, so it needs
                    // the room kept here.
                    fightRoomId = roomId;
                    LoadingBattleMenu loadingBattleMenu = menuManager.OpenMenu<LoadingBattleMenu>() as LoadingBattleMenu;
                    loadingBattleMenu.OnMiddleLoading += Fight;
                    break;
                case Content.CnType.Item:
                    // For an Item room, ContentId holds an ItType name; Enum.Parse throws on any
                    // other string.
                    PickUpItem(roomId, (IngameItem.ItType)Enum.Parse(typeof(IngameItem.ItType), content.ContentId));
                    break;
                case Content.CnType.Corpse:
                    Singleton<AchievManager>.Instance.RegisterCorpseSearch();
                    SoundManager.Instance.SearchItem();
                    mapViewer.OnCorpseSearched(roomId);
                    // MakeItem replaces the room's content, so the next press on this room lands
                    // in the Item case.
                    contentManager.MakeItem(roomId);
                    break;
                case Content.CnType.Box:
                    Singleton<AchievManager>.Instance.RegisterBoxDestroy();
                    SoundManager.Instance.BoxAttack();
                    mapViewer.OnBoxAttacked(roomId, content.ContentId);
                    contentManager.MakeItem(roomId);
                    break;
                case Content.CnType.AmmoTerminal:
                    openedTerminal = content;
                    // For an ammo terminal, ContentId names the ammo item it sells.
                    mapViewer.OpenAmmoTerminal((IngameItem.ItType)Enum.Parse(typeof(IngameItem.ItType), content.ContentId));
                    break;
                case Content.CnType.HealTerminal:
                    openedTerminal = content;
                    mapViewer.OpenHealTerminal();
                    break;
                case Content.CnType.Finish:
                    LevelCompleteMenu levelCompleteMenu = menuManager.OpenMenu<LevelCompleteMenu>() as LevelCompleteMenu;
                    // The gold box chance is the percentage of the raid's monsters killed: 7 of 10
                    // gives 70. Max(1, …) stops a raid with no monsters from dividing by zero, and
                    // the chance is then 0.
                    levelCompleteMenu.SetGoldboxChance(Data.MonstersKilled * 100 / Mathf.Max(1, Data.MonstersCount));
                    break;
            }
        }

        private void PickUpItem(int roomId, IngameItem.ItType itType)
        {
            // First throws if the item table has no item of this type.
            IngameItem item = Singleton<Items>.Instance.GetAll().First(i => i.Type == itType);
            switch (IngameItem.GetItemKind(itType))
            {
                case IngameItem.ItKind.Ammo:
                    Singleton<GlobalInventory>.Instance.AddAmmo(item.GetAmmoType(), Singleton<Items>.Instance.GetAmmoValue(itType));
                    break;
                case IngameItem.ItKind.Credits:
                    int money = Singleton<Items>.Instance.GetMoneyValue(itType);
                    // The credits go to the player's balance and to the raid's gathered tally.
                    Singleton<Credits>.Instance.Value += money;
                    Data.IncreaseMoneyGathered(money);
                    SoundManager.Instance.MoneyGain();
                    break;
                case IngameItem.ItKind.Medkit:
                    Data.CurrentAvatar.IncreaseHealth(item.Value);
                    SoundManager.Instance.UseMedkit();
                    break;
            }
            // These two steps run for every item kind, including any kind with no case above.
            mapViewer.OnItemGained(roomId, itType);
            contentManager.MakeEmpty(roomId);
        }

        /// <summary>
        /// TerminalMenu only checks that the player can pay; the cost is charged here.
        /// </summary>
        private void OnTerminalClosed(bool isTerminalUsed)
        {
            // A terminal closed without being used costs nothing.
            if (!isTerminalUsed)
                return;
            if (openedTerminal.Type == Content.CnType.AmmoTerminal)
            {
                IngameItem.ItType itType = (IngameItem.ItType)Enum.Parse(typeof(IngameItem.ItType), openedTerminal.ContentId);
                IngameItem item = Singleton<Items>.Instance.GetAll().First(i => i.Type == itType);
                // The price comes from AmmoTerminalData; the player then gets the same ammo amount
                // as a floor pickup of that item.
                Singleton<Credits>.Instance.Value -= Singleton<AmmoTerminalData>.Instance.AmmoCosts[itType];
                Singleton<GlobalInventory>.Instance.AddAmmo(item.GetAmmoType(), Singleton<Items>.Instance.GetAmmoValue(itType));
                mapViewer.OnItemGained(openedTerminal.RoomId, itType);
            }
            else
            {
                Singleton<Credits>.Instance.Value -= Singleton<GlobalParamsManager>.Instance.HealTerminalCost;
                // Asking for MaxHealth gives a full heal, because IncreaseHealth caps at
                // MaxHealth.
                Data.CurrentAvatar.IncreaseHealth(Data.CurrentAvatar.MaxHealth);
            }
        }

        /// <summary>
        /// Runs while LoadingBattleMenu covers the screen. The hero shoots the first living
        /// monster, then every living monster hits back, until one side is down; the map's arsenal
        /// button then shows the rounds left.
        /// </summary>
        private void Fight()
        {
            // Weapons are refreshed before the first shot, so the weapon in hand matches the
            // current ammo.
            Data.UpdateWeapons();
            PlayerAvatar hero = Data.CurrentAvatar;
            int level = Data.LevelNumber;
            // The list is a copy, and health runs in parallel with it; index 0 is always the
            // target.
            List<Monster> monsters = new List<Monster>(contentManager.GetMonsters(fightRoomId));
            List<int> health = monsters.Select(m => Singleton<DifficultyManager>.Instance.ModifiedHealth(m.Health, level)).ToList();

            // Worked case: two monsters with 10 health each and 6 damage per shot. Round 1 leaves
            // the first at 4 and both hit back; round 2 kills it and only the second hits; round 3
            // leaves the second at 4 and it hits; round 4 kills it.
            while (monsters.Count > 0 && hero.CurrentHealth > 0)
            {
                // The weapon is read again each round, because Shoot can call UpdateWeapons in the
                // middle of the fight.
                Weapon weapon = hero.CurrentWeapon;
                health[0] -= Shoot(weapon);
                if (health[0] <= 0)
                {
                    Kill(monsters[0], weapon);
                    monsters.RemoveAt(0);
                    health.RemoveAt(0);
                }
                foreach (Monster monster in monsters)
                {
                    // After the hero reaches 0 the remaining monsters stop hitting, so the death
                    // handling in OnHealthChanged is reached only once per fight.
                    if (hero.CurrentHealth > 0)
                        hero.DecreaseHealth(Singleton<DifficultyManager>.Instance.ModifiedDamage(monster.Damage, level));
                }
            }
            // Passing true makes the search include inactive children; the first ArsenalButton
            // found is refreshed.
            mapViewer.gameObject.GetComponentsInChildren<ArsenalButton>(true)[0].UpdateInfo();
        }

        /// <summary>
        /// Spends one round unless the weapon is endless and returns the damage dealt (0 on a miss).
        /// </summary>
        private int Shoot(Weapon weapon)
        {
            Mercenarie merc = Data.CurrentMerc;
            SoundManager.Instance.WeaponAttack(weapon.Type);
            // Ammo is spent before the hit roll, so a miss still costs a round.
            if (!weapon.EndlessAmmo)
            {
                Singleton<GlobalInventory>.Instance.DecAmmo(weapon.AmmoType, 1);
                if (Singleton<GlobalInventory>.Instance.GetAmmo(weapon.AmmoType) <= 0)
                    Data.UpdateWeapons();
            }

            // Range(0, 100) returns 0 to 99, so MissChance is a percentage: at 25, rolls 0 to 24
            // miss.
            if (UnityEngine.Random.Range(0, 100) < weapon.MissChance)
            {
                SoundManager.Instance.MissAttack();
                FxLabelManager.Instance.ShowMiss(0f);
                return 0;
            }
            // Axes deal only the mercenary's axe damage; other weapons add the mercenary's bonus
            // only for a favourite weapon type.
            int damage = Weapon.IsAxe(weapon.Type) ? merc.AxeDamage
                : weapon.Damage + (merc.IsFavoriteWeapon(weapon.Type) ? merc.BonusDamage : 0);
            if (UnityEngine.Random.Range(0, 100) < weapon.CritChance)
            {
                // The cast truncates: damage 12 with modifier 1.5 gives 18, and damage 5 with
                // modifier 1.5 gives 7.
                damage = (int)(damage * weapon.CritModifier);
                SoundManager.Instance.CritAttack();
                FxLabelManager.Instance.ShowCrit(0f);
            }
            return damage;
        }

        private void Kill(Monster monster, Weapon weapon)
        {
            PlayerAvatar hero = Data.CurrentAvatar;
            Monster.MnFamily family = Monster.GetFamily(monster.Type);
            Data.IncreaseMonsterKills();
            Singleton<Quests>.Instance.RegisterMonsterKill(monster.Type);
            Singleton<AchievManager>.Instance.RegisterMonsterKill(family, Weapon.IsChaingun(weapon.Type));
            if (Weapon.IsShotgun(weapon.Type))
                Singleton<AchievManager>.Instance.RegisterShotgunKill();
            // A kill made with at most one percent of health left.
            if (hero.CurrentHealth * 100 <= hero.MaxHealth)
                Singleton<AchievManager>.Instance.RegisterOnePercentKill();
            Singleton<StatManager>.Instance.TotalKills++;
            SoundManager.Instance.MonsterDead(family);
            // This removes the monster from the room's content; Fight removes it from its own copy
            // separately.
            contentManager.RemoveMonster(fightRoomId, monster);
        }

        /// <summary>
        /// At 0 health the second-life offer opens unless its chance is used; otherwise the raid
        /// is lost.
        /// </summary>
        private void OnHealthChanged(int currentHealth, int maxHealth)
        {
            // This runs for every health change, whether from gas, a fight or healing, and the bar
            // is updated first.
            mapViewer.OnPlayerHealthUpdated(currentHealth, maxHealth);
            if (currentHealth > 0)
                return;
            // The flag stays set for this RaidData after one use, so a second death goes straight
            // to game over.
            if (Data.UsedVideoAdsSecondChance)
            {
                menuManager.OpenMenu<GameOverMenu>();
                return;
            }
            SecondLifeMenu secondLifeMenu = menuManager.OpenMenu<SecondLifeMenu>() as SecondLifeMenu;
            secondLifeMenu.OnRestoredLife += OnRestoredLife;
        }

        private void OnRestoredLife(bool isRestored)
        {
            if (isRestored)
            {
                // The chance is marked used before the heal, so the next death skips the offer.
                Data.UseVideoAdsSecondChance();
                Data.CurrentAvatar.IncreaseHealth(Data.CurrentAvatar.MaxHealth);
            }
            else
            {
                menuManager.OpenMenu<GameOverMenu>();
            }
        }
    }
}
