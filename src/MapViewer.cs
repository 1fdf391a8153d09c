/*
 * Builds and drives the raid map screen from gameplay events. Init subscribes to the splitter, its
 * state keeper and the content manager. Each created map object becomes a hidden Room whose icon
 * bounds widen a bounding box, and OnAllMapObjectsCreated uses that box to size the scroll area
 * and place the offset. Exploration events reveal rooms, and content events restyle them. Taps on
 * the scroll view are matched to a room and raised as OnRoomPressed. Player, item and terminal
 * callbacks update the bars, particles, flying items and terminal menus.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class MapViewer : CommonScreen
    {
        /// <summary>
        /// Both events start with an empty delegate, so they can be raised with no subscriber and
        /// no null check.
        /// </summary>
        public event Action<bool> OnTerminalClosed = delegate { };
        /// <summary>
        /// Carries the RoomId of the room the player tapped.
        /// </summary>
        public event Action<int> OnRoomPressed = delegate { };

        [SerializeField]
        private Image mapBackground;
        [SerializeField]
        private IngameMercIcon ingameMercIcon;
        [SerializeField]
        private GameObject arsenalButtonGO;
        [SerializeField]
        private Image heroHealthBar;
        [SerializeField]
        private Image heroPoisonBar;
        [SerializeField]
        private Text nymericHeroHealth;
        [SerializeField]
        private Room roomPrefab;
        [SerializeField]
        private RectTransform roomParent;
        [SerializeField]
        private RectTransform offset;
        [SerializeField]
        private Transform bgIconParent;
        [SerializeField]
        private Transform blickParent;
        [SerializeField]
        private Transform contentIconParent;
        [SerializeField]
        private Transform labelParent;
        [SerializeField]
        private ScrollMap scrollMap;
        [SerializeField]
        private ParticleSystem bloodParticleSystem;
        [SerializeField]
        private ParticleSystem boxParticleSystem;
        [SerializeField]
        private FlyingObjsManager flyingObjsManager;
        /// <summary>
        /// Both color arrays are indexed by CurrentLocation.Id - 1, so location ids start at 1 and
        /// each array needs an entry for the highest id.
        /// </summary>
        [SerializeField]
        private Color[] lightColors;
        [SerializeField]
        private Color[] roomColors;
        [SerializeField]
        private ArsenalButton arsenalButton;

        private ContentManager contentManager;
        private DetailSplitter Splitter;
        /// <summary>
        /// Holds every spawned Room; all room lookups in this class search it by RoomId.
        /// </summary>
        private List<Room> DisplayedObjects;
        private RaidData raidData;
        /// <summary>
        /// Bounding box of map icons in local units. Left and bottom start at 10000 so the first
        /// Min replaces them; right and top start at 0 and only grow.
        /// </summary>
        private int leftCorner = 10000;
        private int rightCorner;
        private int topCorner;
        private int bottomCorner = 10000;


        /// <summary>
        /// Escape opens the exit menu only when no other menu is open.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && menuManager.GetOpenedMenusCount() == 0)
            {
                menuManager.OpenMenu<ExitMenu>();
                ExitMenu exitMenu = menuManager.GetOpenedMenu<ExitMenu>() as ExitMenu;
                exitMenu.Init(1);
            }

        }
        public void StopFlying()
        {
            flyingObjsManager.StopAllFlying();
        }
        
        /// <summary>
        /// Must run before the splitter raises creation events, because DisplayedObjects is created
        /// and the handlers are attached here. It must also run before Start, which reads raidData.
        /// </summary>
        public void Init(DetailSplitter splitter, ContentManager nContentManager, RaidData data)
        {
            Splitter = splitter;
            contentManager = nContentManager;
            raidData = data;
            DisplayedObjects = new List<Room>();

            scrollMap.Tapped += OnScrollTapped;

            Splitter.OnMapObjectCreated += OnMapObjectCreated;
            Splitter.stateKeeper.OnMapObjectExplored += OnMapObjectExplored;
            Splitter.OnAllMapObjectsCreated += OnAllMapObjectsCreated;

            contentManager.OnContentAdded += OnContentAdded;
            contentManager.OnContentChanged += OnContentChanged;
            contentManager.OnRoomMonsterCountChanged += OnRoomMonsterCountChanged;
            // The icon key joins the lowercased merc type and its level; a type named Scout at
            // level 3 gives "unit_scout3".
            ingameMercIcon.Init(
                "unit_" + data.CurrentMerc.Type.ToString().ToLower() + data.CurrentMerc.Level,
                 raidData.CurrentMapEvent == MapEvent.SuperArmor);
            // The arsenal button is hidden while the SuperArmor map event is active.
            arsenalButtonGO.SetActive(!(raidData.CurrentMapEvent == MapEvent.SuperArmor));
        }

        public void OnItemGained(int roomId, IngameItem.ItType itType)
        {
            // SingleOrDefault throws if two rooms share the id.
            Room room = DisplayedObjects.SingleOrDefault(r => r.RoomId == roomId);
            IngameItem ingameItem = Singleton<Items>.Instance.GetAll().First(i => i.Type == itType);
            IngameItem.ItKind itemKind = IngameItem.GetItemKind(itType);
            // The spawn point adds the room layer, offset and content icon local positions, giving
            // the icon's spot relative to the scroll content's parent.
            float itemPositionX = roomParent.transform.localPosition.x + offset.localPosition.x + room.contentIcon.transform.localPosition.x;
            float itemPositionY = roomParent.transform.localPosition.y + offset.localPosition.y + room.contentIcon.transform.localPosition.y;

            // Ammo pickups refresh the arsenal button's ammo display.
            if (itemKind == IngameItem.ItKind.Ammo)
            {
                arsenalButton.UpdateInfo();
            }

            flyingObjsManager.Spawn(itemKind, ingameItem.Type, itemPositionX, itemPositionY);

            // Extra ammo visuals fly only when the picked ammo matches the current weapon's ammo
            // type.
            if (itemKind == IngameItem.ItKind.Ammo && Singleton<GlobalInventory>.Instance.GetActualWeapon(raidData.CurrentMerc.Type).AmmoType 
                == ingameItem.GetAmmoType())
            {
                flyingObjsManager.SpawnAmmos(Singleton<Items>.Instance.GetAmmoValue(ingameItem.Type), itemPositionX,
                    itemPositionY, ingameItem.GetAmmoType());
            }
        }

        public void OnCorpseSearched(int roomId)
        {
            Room room = DisplayedObjects.SingleOrDefault(r => r.RoomId == roomId);
            // Clear before Play restarts the effect at the new room even if it is still playing.
            bloodParticleSystem.transform.localPosition = room.contentIcon.transform.localPosition;
            bloodParticleSystem.Clear();
            bloodParticleSystem.Play();
        }
        
        public void OnBoxAttacked(int roomId, string boxId)
        {
            Room room = DisplayedObjects.SingleOrDefault(r => r.RoomId == roomId);
            // The box is restyled with the given box id before the hit effect plays over its
            // content icon.
            room.InitBox(boxId);
            boxParticleSystem.transform.localPosition = room.contentIcon.transform.localPosition;
            boxParticleSystem.Clear();
            boxParticleSystem.Play();
        }

        public void OnPlayerHealthUpdated(int currentHealth, int maxHealth)
        {
            nymericHeroHealth.text = currentHealth.ToString();
            // The bar is 46 units at full health; 30 of 60 health gives width 23. The cast to
            // float keeps the ratio from truncating to 0.
            heroHealthBar.rectTransform.sizeDelta = new Vector2(46 * ((float)currentHealth / maxHealth), heroHealthBar.rectTransform.sizeDelta.y);
        }

        public void OnPlayerPoisonLevelChanged(int poisonLevel, int maxHealth)
        {
            // Poison is scaled against max health, not a poison maximum, so 15 poison with 60 max
            // health gives width 11.5.
            heroPoisonBar.rectTransform.sizeDelta = new Vector2(46 * ((float)poisonLevel / maxHealth), heroPoisonBar.rectTransform.sizeDelta.y);
        }

        public void OpenAmmoTerminal(IngameItem.ItType ammoType)
        {
            // Each open attaches TerminalClosed, which detaches itself when the terminal closes.
            TerminalMenu terminal = menuManager.OpenMenu<TerminalMenu>() as TerminalMenu;
            terminal.InitAmmo(ammoType);
            terminal.OnTerminalClosed += TerminalClosed;
        }
        public void OpenHealTerminal()
        {
            TerminalMenu terminal = menuManager.OpenMenu<TerminalMenu>() as TerminalMenu;
            terminal.InitHeal();
            terminal.OnTerminalClosed += TerminalClosed;
        }


        /// <summary>
        /// Reads raidData, so Init must already have run.
        /// </summary>
        private void Start()
        {
            arsenalButton.Init(Singleton<GlobalInventory>.Instance.GetActualWeapon(raidData.CurrentMerc.Type), 
                raidData.CurrentMerc, menuManager, null);
        }

        private void OnEnable()
        {
            arsenalButton.UpdateInfo();
        }

        /// <summary>
        /// The result is forwarded first. The terminal is then looked up while still open, so the
        /// handler can be detached before the menu is closed.
        /// </summary>
        private void TerminalClosed(bool isTerminalUsed)
        {
            OnTerminalClosed(isTerminalUsed);
            TerminalMenu terminal = menuManager.GetOpenedMenu<TerminalMenu>() as TerminalMenu;
            terminal.OnTerminalClosed -= TerminalClosed;
            menuManager.CloseMenu<TerminalMenu>();
        }

        /// <summary>
        /// Only active rooms that are neither wide corridors nor junctions react, matched by their
        /// icon GameObject; the first match wins.
        /// </summary>
        private void OnScrollTapped(GameObject tappedRoom)
        {
            foreach (Room room in DisplayedObjects)
            {
                if (room.gameObject.activeSelf && !room.IsWideCorridor && !room.IsJunction && room.icon.gameObject == tappedRoom)
                {
                    room.PressFeedback();
                    room.SoundPressFeedback();
                    OnRoomPressed.Invoke(room.RoomId);
                    return;
                }
            }
        }

        private void OnMapObjectCreated(int id, ExplorableType type, Pair<int, int> position, Pair<int, int> size)
        {
            Room spawnedRoom = Instantiate(roomPrefab);
            Pair<float, float> roomOffset = GetRoomOffset(type);
            spawnedRoom.RoomId = id;
            spawnedRoom.Type = type;
            spawnedRoom.icon.color = roomColors[raidData.CurrentLocation.Id - 1];
            spawnedRoom.transform.SetParent(roomParent, false);
            spawnedRoom.InitVisual(type, lightColors[raidData.CurrentLocation.Id - 1]);
            // Grid cells are scaled by ROOM_SIZE_UNITY, and Y is flipped around row 100. With size
            // S, grid (3, 10) gives (3S + offset X, 90S + offset Y).
            spawnedRoom.transform.localPosition = new Vector3(
                position.X * GameplayConsts.ROOM_SIZE_UNITY + roomOffset.X, 
                (100 - position.Y) * GameplayConsts.ROOM_SIZE_UNITY + roomOffset.Y, 
                0);

            // SetParent with false keeps local values, so the world position is saved and restored
            // to keep the icon in place. The other parts use the default, which keeps world
            // position.
            Vector3 iconPosition = spawnedRoom.icon.transform.position;
            spawnedRoom.icon.transform.SetParent(bgIconParent, false);
            spawnedRoom.icon.transform.position = iconPosition;
            spawnedRoom.contentIcon.transform.SetParent(contentIconParent);
            spawnedRoom.labelsParent.transform.SetParent(labelParent);
            spawnedRoom.blick.transform.SetParent(blickParent);

            // InnerRoom icons do not widen the bounds. Each edge is the icon center plus or minus
            // half its size.
            if (type != ExplorableType.InnerRoom)
            {
                RectTransform iconRectTransform = (RectTransform)spawnedRoom.icon.transform;
                leftCorner = Mathf.Min(leftCorner, (int)(iconRectTransform.localPosition.x - iconRectTransform.sizeDelta.x / 2));
                rightCorner = Mathf.Max(rightCorner, (int)(iconRectTransform.localPosition.x + iconRectTransform.sizeDelta.x / 2));
                topCorner = Mathf.Max(topCorner, (int)(iconRectTransform.localPosition.y + iconRectTransform.sizeDelta.y / 2));
                bottomCorner = Mathf.Min(bottomCorner, (int)(iconRectTransform.localPosition.y - iconRectTransform.sizeDelta.y / 2));
            }
            // Rooms stay hidden until OnMapObjectExplored reveals them.
            spawnedRoom.HideRoom();
            DisplayedObjects.Add(spawnedRoom);
        }

        private void OnContentAdded(int roomId, Content.CnType type, string contentId)
        {
            Room room = DisplayedObjects.SingleOrDefault(r => r.RoomId == roomId);
            switch (type)
            {
                case Content.CnType.Start:
                    // Centring reads offset, which OnAllMapObjectsCreated sets. The result is only
                    // correct if start content arrives after that call.
                    CentrateScrollOnRoom(room.icon.transform);
                    room.InitStartRoom();
                    break;
                case Content.CnType.Box:
                    room.InitBox(contentId);
                    break;
                case Content.CnType.Finish:
                    room.InitFinish();
                    break;
                case Content.CnType.Ambush:
                    room.InitAmbush(contentId);
                    break;
                case Content.CnType.Item:
                    room.InitItem(contentId);
                    break;
                case Content.CnType.Corpse:
                    room.InitCorpse(contentId);
                    break;
                // Both terminal kinds share one initializer that receives the kind.
                case Content.CnType.AmmoTerminal: case Content.CnType.HealTerminal:
                    room.InitTerminal(type);
                    break;
            }
        }

        private void OnContentChanged(int roomId, Content.CnType type, string contentId)
        {
            Room room = DisplayedObjects.SingleOrDefault(r => r.RoomId == roomId);
            // Ambush, corpse, box and empty changes all leave the room shown as empty. Item
            // changes restyle the item, and other types are ignored.
            switch (type)
            {
                case Content.CnType.Empty: case Content.CnType.Ambush: case Content.CnType.Corpse: case Content.CnType.Box:
                    room.InitEmpty();
                    break;
                case Content.CnType.Item:
                    room.InitItem(contentId);
                    break;
            }
        }

        private void OnRoomMonsterCountChanged(int roomId, int monstersCount, bool hasQuestMonsters)
        {
            Room room = DisplayedObjects.SingleOrDefault(r => r.RoomId == roomId);
            room.SetAmbushMonstersCount(monstersCount, hasQuestMonsters);
        }

        private void OnAllMapObjectsCreated()
        {
            foreach (var room in DisplayedObjects)
            {
                if (room.Type == ExplorableType.JunctionHoriz || room.Type == ExplorableType.JunctionVert)
                {
                    // Moving junction icons to the end of their parent draws them over the other
                    // room icons.
                    room.icon.transform.SetAsLastSibling();
                }
            }
            // The map size is the bounding box plus three room sizes of margin on each side. With
            // S = 50, left 0 and right 500, the width is 800.
            int xLenght = rightCorner - leftCorner + GameplayConsts.ROOM_SIZE_UNITY * 6;
            int yLenght = topCorner - bottomCorner + GameplayConsts.ROOM_SIZE_UNITY * 6;
            roomParent.sizeDelta = new Vector2(xLenght, yLenght);
            // The offset shifts content so the left edge sits three rooms in and the top edge
            // three rooms down. With left 0, top 700 and S = 50, it is (150, -850).
            offset.transform.localPosition = new Vector3(-leftCorner + GameplayConsts.ROOM_SIZE_UNITY  * 3, -topCorner - GameplayConsts.ROOM_SIZE_UNITY  * 3, 0);
            mapBackground.color = roomColors[raidData.CurrentLocation.Id - 1];
            // The tint reuses the room color of the location at 75% opacity.
            mapBackground.color = new Color(mapBackground.color.r, mapBackground.color.g, mapBackground.color.b, 0.75f);
        }

        private void OnMapObjectExplored(int roomId)
        {
            // Unlike the other lookups, Single throws when no room has the id.
            Room room = DisplayedObjects.Single(r => r.RoomId == roomId);
            room.ShowRoom();
            room.ExploreFeedback();
        }

        /// <summary>
        /// The room layer moves so the given icon lines up with the offset's magnitude. With offset
        /// (150, -850) and icon (400, 600), roomParent goes to (-250, 250).
        /// </summary>
        private void CentrateScrollOnRoom(Transform room)
        {
            float yOffset = Mathf.Abs(offset.transform.localPosition.y) - room.localPosition.y;
            float xOffset = Mathf.Abs(offset.transform.localPosition.x) - room.localPosition.x;
            roomParent.transform.localPosition = new Vector3(xOffset, yOffset, 0);
        }

        /// <summary>
        /// Shifts multi-cell types by multiples of ROOM_SIZE_UNITY. The halves use integer
        /// division, so an odd size truncates, and unlisted types, InnerRoom included, get no
        /// shift.
        /// </summary>
        private Pair<float, float> GetRoomOffset(ExplorableType roomType)
        {
            switch (roomType)
            {
                case ExplorableType.SemiHall:
                    return new Pair<float, float>(GameplayConsts.ROOM_SIZE_UNITY / 2, GameplayConsts.ROOM_SIZE_UNITY / 2);
                case ExplorableType.Hall:  case ExplorableType.RombHall: case ExplorableType.CenterHall:
                    return new Pair<float, float>(GameplayConsts.ROOM_SIZE_UNITY, GameplayConsts.ROOM_SIZE_UNITY);
                case ExplorableType.JunctionHoriz:
                    return new Pair<float, float>(- GameplayConsts.ROOM_SIZE_UNITY / 2, 0);
                case ExplorableType.JunctionVert:
                    return new Pair<float, float>(0, -GameplayConsts.ROOM_SIZE_UNITY / 2);
                case ExplorableType.WideLittleCorridorHoriz:
                    return new Pair<float, float>(GameplayConsts.ROOM_SIZE_UNITY, 0);
                case ExplorableType.WideLittleCorridorVert:
                    return new Pair<float, float>(0, GameplayConsts.ROOM_SIZE_UNITY);
                case ExplorableType.WideSmallCorridorHoriz:
                    return new Pair<float, float>(GameplayConsts.ROOM_SIZE_UNITY * 2, 0);
                case ExplorableType.WideSmallCorridorVert:
                    return new Pair<float, float>(0, GameplayConsts.ROOM_SIZE_UNITY * 2);
                case ExplorableType.WideLargeCorridorHoriz:
                    return new Pair<float, float>(GameplayConsts.ROOM_SIZE_UNITY * 3, 0);
                case ExplorableType.WideLargeCorridorVert:
                    return new Pair<float, float>(0, GameplayConsts.ROOM_SIZE_UNITY * 3);
            }
            return new Pair<float, float>(0, 0);
        }
    }
}
