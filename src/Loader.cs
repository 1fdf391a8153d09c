using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Perks = GameplaySimulation.SimpleMercs.Perks;

namespace DeadShell
{
    // Игровой инициализатор.
    // Выполняет инициализацию и загрузку пользовательских данных игры.
    public class Loader : MonoBehaviour
    {
        [SerializeField]
        private Image loadingBar; // Текущая позиция курсора прогрессбара загрузки.

        [SerializeField]
        private GameObject logoHCObject;    // Лого издателя.

		// Use this for initialization
		private IEnumerator Start()
        {
            // The publisher logo stays on screen for two seconds before any initialization begins.
            yield return new WaitForSeconds(2f);
            logoHCObject.SetActive(false);

            // The same executor runs both update passes, before the config load and again before
            // the game scene loads.
            DataUpdateScriptsExecutor dataUpdateExecutor = new DataUpdateScriptsExecutor();

            // Выполняем скрипты обновления данных до загрузки первой сцены
            dataUpdateExecutor.Run(0);

            // Set here so the loading screen and the game scene both run at the same frame cap.
            Application.targetFrameRate = 60;

            // игра запускается с нормальной скоростью времени
            Time.timeScale = 1.0f;

            // Инициализация наиболее важных менеджеров.
            Singleton<ShellFormer>.Instance.Init();
            // These Init calls run before the config parsers are registered, so they cannot rely
            // on parsed config data.
            Singleton<Credits>.Instance.Init();
            Singleton<Locations>.Instance.Init();
            Singleton<Monsters>.Instance.Init();
            Singleton<GlobalInventory>.Instance.Init();
            Singleton<DifficultyManager>.Instance.Init();

            // Подготовим конфигурационные данные
            Singleton<ConfigLoader>.Instance.AddParser(Singleton<Locations>.Instance);
            // Locations is registered first; the registration order is the order the parsers are
            // handed to the config loader.
            Singleton<ConfigLoader>.Instance.AddParser(Singleton<Perks>.Instance);
            Singleton<ConfigLoader>.Instance.AddParser(Singleton<Spaceship>.Instance);
            Singleton<ConfigLoader>.Instance.AddParser(Singleton<Weapons>.Instance);
            Singleton<ConfigLoader>.Instance.AddParser(Singleton<Mercenaries>.Instance);
            Singleton<ConfigLoader>.Instance.AddParser(Singleton<Monsters>.Instance);
            Singleton<ConfigLoader>.Instance.AddParser(Singleton<Quests>.Instance);
            Singleton<ConfigLoader>.Instance.AddParser(Singleton<Cards>.Instance);
            Singleton<ConfigLoader>.Instance.AddParser(Singleton<Items>.Instance);
            Singleton<ConfigLoader>.Instance.AddParser(Singleton<AmmoTerminalData>.Instance);
            Singleton<ConfigLoader>.Instance.AddParser(Singleton<GlobalParamsManager>.Instance);
            Singleton<ConfigLoader>.Instance.AddParser(Singleton<DifficultyManager>.Instance);
            Singleton<ConfigLoader>.Instance.AddParser(Singleton<MapCards>.Instance);
            // Every parser has to be added before this call; a parser added afterwards gets no
            // data from this load.
            Singleton<ConfigLoader>.Instance.Load();

            // Mercenaries, Quests and Spaceship load player data only after the config has been
            // parsed.
            Singleton<Mercenaries>.Instance.Load();
            Singleton<Quests>.Instance.Load();
            Singleton<EnergyManager>.Instance.Init();

            Singleton<Spaceship>.Instance.Load();

            // Подгружаются неоткрытые карточки локаций, если была уже открыта.
            if (Singleton<PlayerProgressManager>.Instance.CurrentRaidId == 1)
            {
                // Новый игрок. Ничего не доступно
                Singleton<PlayerProgressManager>.Instance.CurrentScullId = 1;
            }
            else if (Singleton<PlayerProgressManager>.Instance.CurrentRaidId > 1)
            {
                // Игрок начал игру. Продвигаем систему открытий в соответствии с доступными рейдами. Выравниваем по триаде.
                int newCardId = (Singleton<PlayerProgressManager>.Instance.CurrentRaidId - 1) / 3 * 3 + 4;
                // Cards are granted only when the new value is more than one triad ahead. Example:
                // raid 7 and skull 1 give card 10, and 10 > 4, so cards 4 to 9 are loaded.
                if (newCardId > Singleton<PlayerProgressManager>.Instance.CurrentScullId + 3)
                {
                    // A value of -1 restarts from card 1 but leaves out the one-time item, weapon
                    // and credit rewards.
                    if (Singleton<PlayerProgressManager>.Instance.CurrentScullId == -1)
                    {
                        // старая версия игры
                        LoadMapCards(1, newCardId, false);
                    }
                    else
                    {
                        // Starts at the first card the player has not opened yet and grants
                        // one-time rewards as well.
                        LoadMapCards(Singleton<PlayerProgressManager>.Instance.CurrentScullId + 3, newCardId, true);
                    }

                    // The stored value trails the newest card by 3. Example: card 10 stores 7, and
                    // the next pass starts at 10.
                    Singleton<PlayerProgressManager>.Instance.CurrentScullId = newCardId - 3;
                }
            }

            // Сохранение
            PlayerPrefs.Save();

            // Выполняем скрипты обновления данных до загрузки второй сцены
            dataUpdateExecutor.Run(1);

            // Инициализация закончена. Загружаем игровую сцену.
            sceneLoading = SceneManager.LoadSceneAsync("deadshell");
            // The loading timer starts only now, but Update already runs during the two-second
            // wait and adds to the bonus.
            startLoadingTime = System.DateTime.Now;
        }

        /// <summary>
        /// Stays null until Start reaches the scene load, so Update leaves the bar alone until
        /// then.
        /// </summary>
        private AsyncOperation sceneLoading;

        // Scene loading timer. Check for slow progress.
        private System.DateTime startLoadingTime;

        // Diplays the loading progress. Sets time between movements.
        private float additLoadingBonus;

        // Update is called once per frame
        private void Update()
        {
            // Check for slow progress.
            if (System.DateTime.Now.Subtract(startLoadingTime).TotalSeconds >= 1)
            {
                // Each second the timer restarts and the bar gains 0.05, so a stalled load still
                // shows the bar moving.
                startLoadingTime = System.DateTime.Now;
                additLoadingBonus += 0.05f;
            }

            // Show loading progress.
            if (sceneLoading != null)
                loadingBar.fillAmount = Mathf.Min(1, sceneLoading.progress + additLoadingBonus);
        }

        /// <summary>
        /// Loads cards from fromId (inclusive) to toId (exclusive), one triad (step 3) at a time.
        /// If fromId is not below toId, nothing is loaded.
        /// </summary>
        private void LoadMapCards(int fromId, int toId, bool allCards)
        {
            // начиная с 4 локации открывается
            if (toId > 127)
            {
                // Upper limit on the card ids this loader will walk.
                toId = 127;
            }
            if (fromId >= toId)
            {
                return;
            }

            for (int i = fromId; i < toId; i += 3)
            {
                // Card indices are walked from last to first within each triad.
                int n = MapCards.GetCardsCnt(i);
                for (int j = n - 1; j >= 0; --j)
                {
                    LoadMapCard(i, j, allCards);
                }

            }
        }

        /// <summary>
        /// One card can unlock a location or a monster, or, only when allCards is set, give an
        /// item, a weapon or credits.
        /// </summary>
        private void LoadMapCard(int level, int index, bool allCards)
        {
            MapCardInfo cardInfo = Singleton<MapCards>.Instance.GetMapCard(level, index);

            // Если 1-я карта (Локация), то открываем эту карту.
            if (cardInfo.CardType == MapCardType.location)
            {
                // For location cards the Value field holds the numeric location id. A non-numeric
                // value throws here.
                int locId = System.Convert.ToInt32(cardInfo.Value);
                // First throws if no location has this id, which stops the whole startup
                // coroutine.
                Location loc = Singleton<Locations>.Instance.GetAll().First(l => l.Id == locId);
                Singleton<Locations>.Instance.Unlock(loc.Id);
            }

            // если карта об открытии монстра, то соответствующего монстра открываем.
            if (cardInfo.CardType == MapCardType.monster)
            {
                // Enum.Parse throws if the text does not name a value, and First throws if no
                // monster matches.
                Monster.MnType monsType = (Monster.MnType)System.Enum.Parse(typeof(Monster.MnType), cardInfo.Value);
                Monster mons = Singleton<Monsters>.Instance.GetAll().First(m => m.Type == monsType);
                Singleton<Monsters>.Instance.Unlock(mons.Type);
            }

            // Разовая выдача полезных предметов
            if (allCards && cardInfo.CardType == MapCardType.item)
            {
                IngameItem.ItType itemType = (IngameItem.ItType)System.Enum.Parse(typeof(IngameItem.ItType), cardInfo.Value);
                IngameItem item = Singleton<Items>.Instance.GetAll().First(m => m.Type == itemType);
                // Only ammo-kind item cards give anything; other item kinds are ignored.
                if (IngameItem.GetItemKind(item.Type) == IngameItem.ItKind.Ammo)
                {
                    Singleton<GlobalInventory>.Instance.AddAmmo(item.GetAmmoType(), Singleton<Items>.Instance.GetAmmoValue(item.Type));
                }
            }

            // Разовая выдача оружия
            if (allCards && cardInfo.CardType == MapCardType.weapon)
            {
                Weapon.WpType weaponType = (Weapon.WpType)System.Enum.Parse(typeof(Weapon.WpType), cardInfo.Value);
                Weapon weapon = Singleton<Weapons>.Instance.GetAll().First(w => w.Type == weaponType);
                Singleton<GlobalInventory>.Instance.AddWeapon(weapon.Type);
                // Есть карты с оружием, в которых боезапас. Или патроны, которые будут в коробочках.
                if (!weapon.EndlessAmmo)
                {
                    // Weapons with endless ammo get no extra ammo; all others come with one full
                    // AmmoCapacity.
                    Singleton<GlobalInventory>.Instance.AddAmmo(weapon.AmmoType, weapon.AmmoCapacity);
                }
            }

            // Разовая выдача кредитов
            if (allCards && cardInfo.CardType == MapCardType.credits)
            {
                int creditsValue = System.Convert.ToInt32(cardInfo.Value);
                // For credit cards the Value field holds the amount as an integer.
                Singleton<Credits>.Instance.Value += creditsValue;
            }
        }
    }
}
