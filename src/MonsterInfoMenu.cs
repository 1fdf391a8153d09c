/*
 * Info card for one monster. The caller sets monster and LevelNumber before Start. Start fills the
 * icon and name from the monster type and scales health and damage for that level through
 * DifficultyManager. It then fills one icon and description slot per ability, or shows a
 * no-abilities label instead.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class MonsterInfoMenu : CommonMenu
    {
        [SerializeField]
        private Text monsterName;
        [SerializeField]
        private Text monsterHealth;
        [SerializeField]
        private Text monsterDamage;
        [SerializeField]
        private Image monsterIcon;
        [SerializeField]
        private Button backButton;
        [SerializeField]
        private SpriteHolder monsterSpHolder;
        [SerializeField]
        private SpriteHolder abilitySpHolder;
        [SerializeField]
        private Text[] abilityDescs;
        [SerializeField]
        private Image[] abilityIcons;
        [SerializeField]
        private Text monsterNoAbilities;
        [SerializeField]
        private GameObject abilitiesGroup;

        /// <summary>
        /// Level passed to the difficulty scaling; it is read only once, in Start.
        /// </summary>
        public int LevelNumber { get; set; }
        public Monster monster;

        private void Start()
        {
            backButton.onClick.AddListener(OnBackButtonClicked);

            // Sprite and localization keys use the lower-cased type name after a fixed prefix,
            // "unit_" for the icon and "monster." for the name.
            monsterIcon.sprite = monsterSpHolder.GetSprite("unit_" + monster.Type.ToString().ToLower());
            monsterIcon.SetNativeSize();
            monsterName.text = LocalizationManager.Instance.Get("monster." + monster.Type.ToString().ToLower());

            monsterHealth.text = DifficultyManager.Instance.ModifiedHealth(monster.Health, LevelNumber).ToString();
            monsterDamage.text = DifficultyManager.Instance.ModifiedDamage(monster.Damage, LevelNumber).ToString();

            // All slots are hidden first, so slots beyond the monster's ability count stay hidden.
            foreach (var ai in abilityIcons)
            {
                ai.gameObject.SetActive(false);
            }

            // The i-th ability fills the i-th icon and description slot, so both arrays need at
            // least as many entries as the monster has abilities.
            int iter = 0;
            foreach (var ab in monster.Abilities)
            {
                abilityIcons[iter].gameObject.SetActive(true);
                abilityDescs[iter].text = LocalizationManager.Instance.Get("ability." + ab.ToString().ToLower());
                abilityIcons[iter].sprite = abilitySpHolder.GetSprite("icon_ability_" + ab.ToString().ToLower());
                iter++;
            }

            // With zero abilities, the whole ability group is hidden and the label is shown in its
            // place.
            if (monster.Abilities.Count == 0)
            {
                monsterNoAbilities.gameObject.SetActive(true);
                abilitiesGroup.gameObject.SetActive(false);
            }
            else
            {
                monsterNoAbilities.gameObject.SetActive(false);
                abilitiesGroup.gameObject.SetActive(true);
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
            menuManager.CloseMenu<MonsterInfoMenu>();
        }
    }
}
