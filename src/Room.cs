/*
 * Shows one raid-map object from a room sprite, a content sprite, a monster count and a flash
 * overlay. InitVisual must run first: it names and sizes the icon, stores the flash color and
 * clears the content. After that, one of the Init methods sets the content sprite. The feedback
 * methods only tween alphas, and SetShown switches the room together with the pieces that live on
 * shared layers.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    /// <summary>
    /// One map object on the raid map. MapViewer moves icon, contentIcon, labelsParent and blick
    /// to shared layers, so showing and hiding switches them along with the room itself.
    /// </summary>
    public class Room : MonoBehaviour
    {
        public Image icon;
        public Image contentIcon;
        public GameObject labelsParent;
        public Image blick;

        [SerializeField]
        private SpriteHolder roomSpHolder;
        [SerializeField]
        private SpriteHolder contentSpHolder;
        [SerializeField]
        private Text monstersCount;

        /// <summary>
        /// Set by InitVisual and used by PressFeedback as the color the overlay flashes to.
        /// </summary>
        private Color lightColor;

        public int RoomId { get; set; }
        public ExplorableType Type { get; set; }

        public bool IsWideCorridor
        {
            get
            {
                // This reads the Type property, which InitVisual does not set, so the caller has
                // to assign Type for these checks to hold.
                return Type == ExplorableType.WideLittleCorridorHoriz || Type == ExplorableType.WideLittleCorridorVert
                    || Type == ExplorableType.WideSmallCorridorHoriz || Type == ExplorableType.WideSmallCorridorVert
                    || Type == ExplorableType.WideLargeCorridorHoriz || Type == ExplorableType.WideLargeCorridorVert;
            }
        }

        public bool IsJunction
        {
            get { return Type == ExplorableType.JunctionHoriz || Type == ExplorableType.JunctionVert; }
        }

        /// <summary>
        /// The icons are named after the room id ("room3", "content3"). Sprites are named after the
        /// lowercased enum members (room type, content type, monster type; items "item_" plus the
        /// item type). Halls cover three cells a side, semi halls two.
        /// </summary>
        public void InitVisual(ExplorableType type, Color nLightColor)
        {
            icon.name = "room" + RoomId;
            contentIcon.name = "content" + RoomId;
            icon.sprite = roomSpHolder.GetSprite(type.ToString().ToLower());
            // For example, a Hall is 3 cells, so its icon is 3 by 3 room sizes; every other type,
            // corridors included, is a single cell.
            int cells = type == ExplorableType.SemiHall ? 2
                : type == ExplorableType.Hall || type == ExplorableType.RombHall || type == ExplorableType.CenterHall ? 3 : 1;
            icon.rectTransform.sizeDelta = new Vector2(cells * GameplayConsts.ROOM_SIZE_UNITY, cells * GameplayConsts.ROOM_SIZE_UNITY);
            lightColor = nLightColor;
            // The overlay keeps the light color's RGB at zero alpha, so it stays invisible until a
            // press flashes it.
            blick.color = new Color(lightColor.r, lightColor.g, lightColor.b, 0f);
            // InitVisual clears the content, so any content set before this call is lost.
            InitEmpty();
        }

        public void HideRoom()
        {
            SetShown(false);
        }

        public void ShowRoom()
        {
            SetShown(true);
        }

        public void ExploreFeedback()
        {
            // Only the alpha changes: it drops to 0 and then fades back to 1 over 0.3 seconds, so
            // the room fades in.
            icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, 0f);
            icon.DOFade(1f, 0.3f);
        }

        public void PressFeedback()
        {
            // The overlay jumps to the full light color and fades back to zero alpha over 0.3
            // seconds.
            blick.color = lightColor;
            blick.DOFade(0f, 0.3f);
        }

        public void SoundPressFeedback()
        {
            SoundManager.Instance.ButtonClick();
        }

        public void InitStartRoom()
        {
            SetContent("start");
        }

        public void InitFinish()
        {
            SetContent("finish");
        }

        public void InitBox(string boxId)
        {
            SetContent("box");
        }

        public void InitCorpse(string corpseId)
        {
            SetContent("corpse");
        }

        public void InitAmbush(string monsterType)
        {
            SetContent(monsterType.ToLower());
        }

        public void InitItem(string itemType)
        {
            SetContent("item_" + itemType.ToLower());
        }

        public void InitTerminal(Content.CnType type)
        {
            SetContent(type.ToString().ToLower());
        }

        public void InitEmpty()
        {
            SetContent(null);
        }

        /// <summary>
        /// Quest monsters show their count in yellow; a count of 0 shows nothing.
        /// </summary>
        public void SetAmbushMonstersCount(int count, bool hasQuestMonsters)
        {
            monstersCount.text = count > 0 ? count.ToString() : string.Empty;
            monstersCount.color = hasQuestMonsters ? Color.yellow : Color.white;
        }

        private void SetContent(string spriteName)
        {
            // A null name empties the content icon and makes it fully clear; any other name shows
            // the named sprite untinted.
            contentIcon.sprite = spriteName == null ? null : contentSpHolder.GetSprite(spriteName);
            contentIcon.color = spriteName == null ? Color.clear : Color.white;
        }

        private void SetShown(bool shown)
        {
            // Each shared-layer object is switched by hand, because those objects do not follow
            // the room's own active state.
            gameObject.SetActive(shown);
            icon.gameObject.SetActive(shown);
            contentIcon.gameObject.SetActive(shown);
            labelsParent.SetActive(shown);
            blick.gameObject.SetActive(shown);
        }
    }
}
