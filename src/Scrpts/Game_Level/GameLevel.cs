/*
 * Holds the saved data of game levels in memory, rebuilds the grid, inventory and shop views of
 * the current level from it, and keeps that data in step as pieces are placed, moved, rotated,
 * repriced and lit by the beam. Loading goes through UpdateLevel: OnUpdateIndex saves the level it
 * leaves, reads the new one, zeroes its balance and re-instantiates prefabs into the three
 * containers, and InitGridProperties then sets up each spawned piece over several frames. Star,
 * laser and mirror systems report changes through their SaveData and RemoveData events, which
 * rewrite the matching cell, while static delegates let other code read or change balances, trophy
 * thresholds, per-piece rewards, prices and rotation histories. Hit events add or remove a piece's
 * reward and recompute unlocked and completed levels. The data handlers work relative to
 * GameLevelIndex, which stays -1 until UpdateLevel first runs, and the data is saved again in
 * OnDestroy.
 */
using Newtonsoft.Json;
using Scrpts.UI;
using Scrpts.UI.Drag___Drop_System;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using Type = Scrpts.UI.Drag___Drop_System.Type;

namespace Scrpts.Game_Level
{
	
    /// <summary>
    /// Scene component that owns the level data array and wires every static delegate and event
    /// below to its own handlers for as long as it lives.
    /// </summary>
    public class GameLevel : MonoBehaviour
    {
        /// <summary>
        /// Invoking this with a level index makes each subscribed GameLevel save its current level
        /// and load that one.
        /// </summary>
        public static Action<int> UpdateLevel;
        /// <summary>
        /// Carries the grid cell of a piece the beam has started to hit; the handler adds that
        /// piece's reward to the balance.
        /// </summary>
        public static Action<Vector2Int> OnStartHitObject;
        /// <summary>
        /// Carries the grid cell of a piece the beam no longer hits; the handler takes that piece's
        /// reward back off the balance.
        /// </summary>
        public static Action<Vector2Int> OnStopHitObject;
        /// <summary>
        /// Raised on every star hit; it refreshes the level buttons.
        /// </summary>
        public static Action UpdateHit;
        /// <summary>
        /// The beam colour that scores on stars: the level's laser colour.
        /// </summary>
        public static Color ColorState;

        /// <summary>
        /// Selects which container UpdateGrid fills and which saved rows it reads; each value maps
        /// onto a drag-and-drop Type there.
        /// </summary>
        public enum ObjectRootType
        {
            Inventory,
            Shop,
            Grid
        }

        /// <summary>
        /// Each container's GridContainer transform holds rows, each row holds cells, and spawned
        /// pieces become children of a cell.
        /// </summary>
        [Header("UI Properties")]
        [SerializeField] private GameGridControler GridContainer;
        [SerializeField] private GameGridControler InventoryContainer;
        [SerializeField] private GameGridControler ShopContainer;

        [Header("Properties")]
        public int GameLevelIndex;

        [Header("Prefabs To Load")]
        [SerializeField] private ObjectsPrefabs Prefabs;
        [Header("Debug (Readonly)")]
        public GameLevelData[] GameLevelDatas;

        #region DelegatesType
        /// <summary>
        /// Sets up the array and subscribes every handler; the static delegates stay null until
        /// this has run.
        /// </summary>
        private void Awake()
        {
            // -1 marks that no level is loaded yet, so the first OnUpdateIndex has nothing to
            // save.
            GameLevelIndex = -1;
            // Fixed capacity: every level index, and every index plus offset used below, must lie
            // in 0..999.
            GameLevelDatas = new GameLevelData[1000];
            // Preloads the level the player last opened; LastLevel must therefore be a valid index
            // before Awake.
            GameLevelDatas[Player.Instance.Data.LastLevel] = GameLevelHandler.ReadData(Player.Instance.Data.LastLevel);

            // Static delegates combine with +=, so a second live GameLevel would also receive each
            // call; for delegates that return a value, only the last subscriber's result reaches
            // the caller.
            UpdateLevel += OnUpdateIndex;

            OnStartHitObject += OnStartHitObjectHandler;
            OnStopHitObject += OnStopHitObjectHandler;
            UpdateHit += LevelButtonRenderer.OnSelectButton_Invoke;
            // The first laser prefab's colour, not the saved laser of the level, sets the colour
            // stars respond to.
            ColorState = Prefabs.LaserPrefabs[0].LaserColor;

            // Request-style delegates: other code calls them to read or change values held in
            // GameLevelDatas.
            GetPointsBalance += OnGetPointsBalance;
            ChangePointsBalance += OnChangePointsBalance;
            GetObjectPointsReward += OnGetObjectPointsReward;
            ChangeObjectPointsReward += OnChangeObjectPointsReward;
            GetObjectPointsPrice += OnGetObjectPointsPrice;
            ChangeObjectPointsPrice += OnChangeObjectPointsPrice;
            GetPointsRequiredForTrophy += OnGetPointsRequiredForTrophy;
            ChangePointsRequiredForTrophy += OnChangePointsRequiredForTrophy;
            GetObjectLastRotations += OnGetObjectLastRotations;
            AddObjectLastRotations += OnAddObjectLastRotations;

            // Each system raises SaveData with a piece's full state; the handler rebuilds that
            // cell's data from it.
            StarSystem.SaveData += UpdateStarData;
            LaserSystem.SaveData += UpdateLaserData;
            MirrorSystem.SaveData += UpdateMirrorData;

            // A single ClearAt handler serves all three object kinds, as it only empties the cell.
            StarSystem.RemoveData += ClearAt;
            LaserSystem.RemoveData += ClearAt;
            MirrorSystem.RemoveData += ClearAt;
        }

        /// <summary>
        /// Removes every subscription added in Awake, so the static delegates do not keep calling a
        /// destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            // Writes out the array together with the current level index before the handlers are
            // removed.
            GameLevelHandler.SaveData(GameLevelDatas, GameLevelIndex);

            StarSystem.RemoveData -= ClearAt;
            LaserSystem.RemoveData -= ClearAt;
            MirrorSystem.RemoveData -= ClearAt;

            StarSystem.SaveData -= UpdateStarData;
            LaserSystem.SaveData -= UpdateLaserData;
            MirrorSystem.SaveData -= UpdateMirrorData;

            AddObjectLastRotations -= OnAddObjectLastRotations;
            GetObjectLastRotations -= OnGetObjectLastRotations;
            ChangePointsRequiredForTrophy -= OnChangePointsRequiredForTrophy;
            GetPointsRequiredForTrophy -= OnGetPointsRequiredForTrophy;
            ChangeObjectPointsPrice -= OnChangeObjectPointsPrice;
            GetObjectPointsPrice -= OnGetObjectPointsPrice;
            ChangeObjectPointsReward -= OnChangeObjectPointsReward;
            GetObjectPointsReward -= OnGetObjectPointsReward;
            ChangePointsBalance -= OnChangePointsBalance;
            GetPointsBalance -= OnGetPointsBalance;

            UpdateHit -= LevelButtonRenderer.OnSelectButton_Invoke;
            OnStopHitObject -= OnStopHitObjectHandler;
            OnStartHitObject -= OnStartHitObjectHandler;

            UpdateLevel -= OnUpdateIndex;
        }

        #endregion

        #region Start/ Update level

        /// <summary>
        /// Unity runs this as a coroutine; after two end-of-frame waits it selects the last played
        /// level's button, which happens after at least one full frame has completed.
        /// </summary>
        private IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            LevelButtonRenderer.SelectButton.Invoke(Player.Instance.Data.LastLevel);
        }

        /// <summary>
        /// Loads level index into the three views; every piece is destroyed and spawned again from
        /// the saved data.
        /// </summary>
        private void OnUpdateIndex(int index)
        {
            Debug.Log("OnUpdateIndex");
            // Saves the level being left so its changes survive the switch; skipped on the first
            // load, while the index is still -1.
            if (GameLevelIndex >= 0)
                GameLevelHandler.SaveData(GameLevelDatas, GameLevelIndex);

            GameLevelIndex = index;
            // Always reads fresh from storage, replacing any cached entry for that index.
            GameLevelDatas[GameLevelIndex] = GameLevelHandler.ReadData(GameLevelIndex);
            // The balance starts from 0: the level's lit pieces score again as they are placed.
            ChangePointsBalance(-GetPointsBalance());
            
            // Remembers the level as last played only in the scene with build index 1.
            if(SceneManager.GetActiveScene().buildIndex == 1) 
                Player.Instance.Data.LastLevel = GameLevelIndex;

            // Each clear precedes the matching rebuild, so the old pieces are queued for
            // destruction before the new ones are spawned into the same cells.
            ClearGrid(GridContainer);
            UpdateGrid(GridContainer, ObjectRootType.Grid);

            ClearGrid(InventoryContainer);
            UpdateGrid(InventoryContainer, ObjectRootType.Inventory);

            ClearGrid(ShopContainer);
            UpdateGrid(ShopContainer, ObjectRootType.Shop);
        }

        #endregion

        #region Update Grid UI

        /// <summary>
        /// Walks rows, then cells, then the objects in each cell, and destroys each of those
        /// objects.
        /// </summary>
        private void ClearGrid(GameGridControler root)
        {
            for (int a = 0; a < root.GridContainer.childCount; a++)
            {
                Transform row = root.GridContainer.GetChild(a);

                for (int b = 0; b < row.childCount; b++)
                {
                    Transform cell = row.GetChild(b);

                    for (int c = 0; c < cell.childCount; c++)
                    {
                        // Destroy takes effect at the end of the frame, so childCount stays the
                        // same during the loop and the index c reaches each child.
                        Destroy(cell.GetChild(c).gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Spawns one prefab per occupied cell of the chosen saved rows into the same row and
        /// column of gridControler.
        /// </summary>
        private void UpdateGrid(GameGridControler gridControler, ObjectRootType rootType)
        {
            GameLevelData gameLevelData = GameLevelDatas[GameLevelIndex];
            GameInventoryData inventoryData = gameLevelData.inventoryData;
            GameGridData gridData = gameLevelData.gridData;
            GameShopData ShopData = gameLevelData.shopData;

            // Stays null for a root type outside the three handled, and the early return below
            // then leaves the container empty.
            RowData[] SelectedRows = null;
            Type SelectedRowsType = Type.None;
            if (rootType == ObjectRootType.Grid)
            {
                SelectedRows = gridData.Rows;
                SelectedRowsType = Type.GameGrid;
            }
            else if (rootType == ObjectRootType.Inventory)
            {
                SelectedRows = inventoryData.Rows;
                SelectedRowsType = Type.Backpack;
            }
            else if (rootType == ObjectRootType.Shop)
            {
                SelectedRows = ShopData.Rows;
                SelectedRowsType = Type.Shop;

            }

            if (SelectedRows == null || SelectedRows.Length == 0) return;
            for (int a = 0; a < SelectedRows.Length; a++)
            {
                RowData rowData = SelectedRows[a];
                for (int b = 0; b < rowData.Cells.Length; b++)
                {
                    CellData cellData = rowData.Cells[b];
                    // Cells with no object are skipped; others are built according to their
                    // ObjectType.
                    if (cellData.ObjectType == ObjectType.None) continue;

                    switch (cellData.ObjectType)
                    {
                        case ObjectType.Laser:
                            LaserData laserData = cellData.LaserObject;
                            // A laser prefab is chosen by matching colour; if none matches, the
                            // first laser prefab is used.
                            LaserPrefab responderLaser = Prefabs.LaserPrefabs.FirstOrDefault(laser => laser.LaserColor == laserData.LaserColor);
                            if (responderLaser == null) responderLaser = Prefabs.LaserPrefabs[0];
                            // Position.y picks the row and Position.x the cell, so a laser saved
                            // at (2, 1) becomes a child of cell 2 in row 1, placed at the saved
                            // world position and Euler rotation.
                            ObjectUIExtension extensionLaser = Instantiate(responderLaser.Prefab,
                             laserData.WorldPosition,
                             Quaternion.Euler(laserData.Rotation), gridControler.GridContainer.GetChild(laserData.Position.y).GetChild(laserData.Position.x)).GetComponent<ObjectUIExtension>();
                            // Setup runs as a coroutine, so the rest of this loop continues before
                            // any piece has its properties applied.
                            StartCoroutine(InitGridProperties(extensionLaser, cellData.Editable, SelectedRowsType, laserData.LastRotations, laserData.PointsReward, laserData.PointsPriceValue));
                            break;
                        case ObjectType.Mirror:
                            MirrorData mirrorData = cellData.MirrorObject;
                            // A mirror prefab is chosen by MirrorType, again falling back to the
                            // first entry.
                            MirrorPrefab responderMirror = Prefabs.MirrorPrefabs.FirstOrDefault(mirror => mirror.MirrorType == mirrorData.MirrorType);
                            if(responderMirror == null) responderMirror = Prefabs.MirrorPrefabs[0];
                            ObjectUIExtension extensionMirror = Instantiate(responderMirror.Prefab,
                                mirrorData.WorldPosition,
                                Quaternion.Euler(mirrorData.Rotation), gridControler.GridContainer.GetChild(mirrorData.Position.y).GetChild(mirrorData.Position.x)).GetComponent<ObjectUIExtension>();
                            StartCoroutine(InitGridProperties(extensionMirror, cellData.Editable, SelectedRowsType, mirrorData.LastRotations, mirrorData.PointsReward, mirrorData.PointsPriceValue));
                            break;
                        case ObjectType.Star:
                            StarData starData = cellData.StarObject;
                            // A star prefab is chosen by star type, falling back to the first
                            // entry.
                            StarPrefab responderStar = Prefabs.StarPrefab.FirstOrDefault(star => star.Type == starData.Type);
                            if (responderStar == null) responderStar = Prefabs.StarPrefab[0];

                            ObjectUIExtension extensionStar = Instantiate(responderStar.Prefab,
                             starData.WorldPosition,
                             Quaternion.Euler(starData.Rotation), gridControler.GridContainer.GetChild(starData.Position.y).GetChild(starData.Position.x)).GetComponent<ObjectUIExtension>();
                            StartCoroutine(InitGridProperties(extensionStar, cellData.Editable, SelectedRowsType, starData.LastRotations, starData.PointsReward, starData.PointsPriceValue));
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Sets up a freshly spawned piece across successive end-of-frame waits: its drag type, a
        /// simulated drag, its Editable flag, then, outside the shop, the saved rotations, reward
        /// and price on its system.
        /// </summary>
        private IEnumerator InitGridProperties(ObjectUIExtension objectUIExtension, bool editableObject, Type type, List<double> LastRotations, int RewardPoints, int PointsPrice)
        {
            // The drag type must be set before the pointer calls below.
            objectUIExtension.type = type;

            yield return new WaitForEndOfFrame();

            // Runs the drag handlers once with null event data, so the piece goes through a
            // pointer down, drag and up sequence; those handlers must accept null.
            objectUIExtension.OnPointerDown(null);
            objectUIExtension.OnDrag(null);
            objectUIExtension.OnPointerUp(null);

            yield return new WaitForEndOfFrame();

            // The saved Editable flag is applied, so a level's fixed pieces stay fixed.
            objectUIExtension.EditableObject = editableObject;

            yield return new WaitForEndOfFrame();

            // Shop pieces only get their row type recorded; their systems receive no saved
            // rotations, reward or price.
            if(type == Type.Shop)
            {
                objectUIExtension.ActuallyRowType = Type.Shop;
                yield break;
            }

            // The checks below are independent ifs, so a piece carrying more than one renderer
            // would be set up by each.
            if (objectUIExtension.TryGetComponent<LaserRenderer>(out LaserRenderer laser))
            {
                // OnDropDown runs both before and after the saved values are written into the
                // system on child 0.
                laser.OnDropDown();

                var laserSystem = laser.transform.GetChild(0).GetComponent<LaserSystem>();
                // Assigns the saved list object itself, so rotations later added by the system
                // also land in the level data.
                laserSystem.LastRotations = LastRotations;
                laserSystem.PointsReward = RewardPoints;
                laserSystem.PointsPriceValue = PointsPrice;

                laser.OnDropDown();
            }
            if (objectUIExtension.TryGetComponent<MirrorRenderer>(out MirrorRenderer mirror))
            {
                mirror.OnDropDown();

                var MirrorSystem = mirror.transform.GetChild(0).GetComponent<MirrorSystem>();
                MirrorSystem.LastRotations = LastRotations;
                MirrorSystem.PointsReward = RewardPoints;
                MirrorSystem.PointsPriceValue = PointsPrice;

                mirror.OnDropDown();
            }
            if (objectUIExtension.TryGetComponent<StarRenderer>(out StarRenderer star))
            {
                star.OnDropDown();

                var starSystem = star.transform.GetChild(0).GetComponent<StarSystem>();
                starSystem.LastRotations = LastRotations;
                starSystem.PointsReward = RewardPoints;
                starSystem.PointsPriceValue = PointsPrice;

                star.OnDropDown();
            }
        }

        #endregion

        #region Last Rotation 

        /// <summary>
        /// Picks the cell by the first true flag, in the order grid, inventory, shop, and returns
        /// the rotation history of its first present piece, laser first, then mirror, then star.
        /// </summary>
        private List<double> OnGetObjectLastRotations(Vector2Int Position, bool IsOnGrid, bool IsOnInventory, bool IsOnShop)
        {
            GameLevelData gameLevelData = GameLevelDatas[GameLevelIndex];
            GameInventoryData inventoryData = gameLevelData.inventoryData;
            GameGridData gridData = gameLevelData.gridData;
            GameShopData ShopData = gameLevelData.shopData;

            CellData object_info = null;
            if (IsOnGrid)
                object_info = gridData.Rows[Position.y].Cells[Position.x];
            else if (IsOnInventory)
                object_info = inventoryData.Rows[Position.y].Cells[Position.x];
            else if (IsOnShop)
                object_info = ShopData.Rows[Position.y].Cells[Position.x];

            // With all three flags false no cell is chosen, and an empty list is returned.
            if (object_info == null) return new List<double>();

            // The stored list itself is returned, so changes the caller makes go into the level
            // data.
            if (!DataIsNull(object_info.LaserObject)) return object_info.LaserObject.LastRotations;
            if (!DataIsNull(object_info.MirrorObject)) return object_info.MirrorObject.LastRotations;
            if (!DataIsNull(object_info.StarObject)) return object_info.StarObject.LastRotations;
            return new List<double>();
        }

        /// <summary>
        /// Appends degrees to the rotation history of the piece in the chosen cell; nothing happens
        /// when no flag is set or the cell is empty.
        /// </summary>
        private void OnAddObjectLastRotations(double degrees, Vector2Int Position, bool IsOnGrid, bool IsOnInventory, bool IsOnShop)
        {
            GameLevelData gameLevelData = GameLevelDatas[GameLevelIndex];
            GameInventoryData inventoryData = gameLevelData.inventoryData;
            GameGridData gridData = gameLevelData.gridData;
            GameShopData ShopData = gameLevelData.shopData;

            CellData object_info = null;
            if (IsOnGrid)
                object_info = gridData.Rows[Position.y].Cells[Position.x];
            else if (IsOnInventory)
                object_info = inventoryData.Rows[Position.y].Cells[Position.x];
            else if (IsOnShop)
                object_info = ShopData.Rows[Position.y].Cells[Position.x];

            if (object_info == null) return;

            // Only the first present kind, in the order laser, mirror, star, gets the entry.
            if (!DataIsNull(object_info.LaserObject)) object_info.LaserObject.LastRotations.Add(degrees);
            else if (!DataIsNull(object_info.MirrorObject)) object_info.MirrorObject.LastRotations.Add(degrees);
            else if (!DataIsNull(object_info.StarObject)) object_info.StarObject.LastRotations.Add(degrees);
        }

        #endregion

        #region Player Balance

        /// <summary>
        /// Reads the points balance of the level at GameLevelIndex plus indexOffset; with index 4
        /// and offset 1 it reads level 5, loading it first if that entry is empty.
        /// </summary>
        private int OnGetPointsBalance(int indexOffset = 0)
        {
            int index = GameLevelIndex + indexOffset;
            if (DataIsNull(GameLevelDatas[index])) GameLevelDatas[index] = GameLevelHandler.ReadData(index);

            return GameLevelDatas[index].properties.pointsBalance;
        }

        /// <summary>
        /// Adds value to the balance, so negative values subtract; the level is loaded first when
        /// its entry is empty.
        /// </summary>
        private void OnChangePointsBalance(int value, int indexOffset = 0)
        {
            int index = GameLevelIndex + indexOffset;
            if (DataIsNull(GameLevelDatas[index])) GameLevelDatas[index] = GameLevelHandler.ReadData(index);

            // Properties are copied into a local, changed and assigned back, so the change is kept
            // whether properties is a struct or a class.
            GameLevelProperties GameLevelProperties = GameLevelDatas[index].properties;
            GameLevelProperties.pointsBalance += value;

            GameLevelDatas[index].properties = GameLevelProperties;
        }

        #endregion

        #region Points For Trophy

        /// <summary>
        /// Returns the points threshold for the requested trophy; any type other than Gold or
        /// Silver reads the bronze threshold.
        /// </summary>
        private int OnGetPointsRequiredForTrophy(TrophyType TrophyType, int indexOffset = 0)
        {
            int index = GameLevelIndex + indexOffset;
            if (DataIsNull(GameLevelDatas[index])) GameLevelDatas[index] = GameLevelHandler.ReadData(index);
            GameLevelProperties GameLevelProperties = GameLevelDatas[index].properties;

            if (TrophyType == TrophyType.Gold) return GameLevelProperties.pointsRequiredToGoldenTrophy;
            else if (TrophyType == TrophyType.Silver) return GameLevelProperties.pointsRequiredToSilverTrophy;
            else return GameLevelProperties.pointsRequiredToBronzeTrophy;
        }

        /// <summary>
        /// Adds value to a threshold rather than setting it; with the same Gold, Silver,
        /// otherwise-bronze choice as the getter.
        /// </summary>
        private void OnChangePointsRequiredForTrophy(int value, TrophyType TrophyType, int indexOffset = 0)
        {
            int index = GameLevelIndex + indexOffset;
            if (DataIsNull(GameLevelDatas[index])) GameLevelDatas[index] = GameLevelHandler.ReadData(index);
            GameLevelProperties GameLevelProperties = GameLevelDatas[index].properties;

            if (TrophyType == TrophyType.Gold) GameLevelProperties.pointsRequiredToGoldenTrophy += value;
            else if (TrophyType == TrophyType.Silver) GameLevelProperties.pointsRequiredToSilverTrophy += value;
            else GameLevelProperties.pointsRequiredToBronzeTrophy += value;

            GameLevelDatas[index].properties = GameLevelProperties;
        }

        #endregion

        #region Reward/ Price

        /// <summary>
        /// Returns the reward of the first present piece, laser, mirror, then star, in the chosen
        /// cell, or 0 when the cell holds none.
        /// </summary>
        private int OnGetObjectPointsReward(Vector2Int Position, bool IsOnGrid, bool IsOnInventory, bool IsOnShop)
        {
            if (DataIsNull(GameLevelDatas[GameLevelIndex])) GameLevelDatas[GameLevelIndex] = GameLevelHandler.ReadData(GameLevelIndex);

            GameLevelData gameLevelData = GameLevelDatas[GameLevelIndex];
            GameInventoryData inventoryData = gameLevelData.inventoryData;
            GameGridData gridData = gameLevelData.gridData;
            GameShopData ShopData = gameLevelData.shopData;

            CellData object_info = null;
            if (IsOnGrid)
                object_info = gridData.Rows[Position.y].Cells[Position.x];
            else if (IsOnInventory)
                object_info = inventoryData.Rows[Position.y].Cells[Position.x];
            else if (IsOnShop)
                object_info = ShopData.Rows[Position.y].Cells[Position.x];

            if (!DataIsNull(object_info.LaserObject)) return object_info.LaserObject.PointsReward;
            if (!DataIsNull(object_info.MirrorObject)) return object_info.MirrorObject.PointsReward;
            if (!DataIsNull(object_info.StarObject)) return object_info.StarObject.PointsReward;

            return 0;
        }

        /// <summary>
        /// Adds value to the reward of the first present piece in the chosen cell, clamping at
        /// zero: a reward of 3 with value -5 gives 0, while value +2 gives 5.
        /// </summary>
        private void OnChangeObjectPointsReward(Vector2Int Position, int value, bool IsOnGrid, bool IsOnInventory, bool IsOnShop)
        {
            if (DataIsNull(GameLevelDatas[GameLevelIndex])) GameLevelDatas[GameLevelIndex] = GameLevelHandler.ReadData(GameLevelIndex);

            GameLevelData gameLevelData = GameLevelDatas[GameLevelIndex];
            GameInventoryData inventoryData = gameLevelData.inventoryData;
            GameGridData gridData = gameLevelData.gridData;
            GameShopData ShopData = gameLevelData.shopData;

            CellData object_info = null;
            if (IsOnGrid)
                object_info = gridData.Rows[Position.y].Cells[Position.x];
            else if (IsOnInventory)
                object_info = inventoryData.Rows[Position.y].Cells[Position.x];
            else if (IsOnShop)
                object_info = ShopData.Rows[Position.y].Cells[Position.x];

            if (!DataIsNull(object_info.LaserObject))
            {
                if (object_info.LaserObject.PointsReward + value < 0) object_info.LaserObject.PointsReward = 0;
                else object_info.LaserObject.PointsReward += value;
                Debug.Log($"points reward {object_info.LaserObject.PointsReward}");
            }
            else if (!DataIsNull(object_info.MirrorObject))
            {
                if (object_info.MirrorObject.PointsReward + value < 0) object_info.MirrorObject.PointsReward = 0;
                else object_info.MirrorObject.PointsReward += value;
                Debug.Log($"points reward {object_info.MirrorObject.PointsReward}");
            }
            else if (!DataIsNull(object_info.StarObject))
            {
                if (object_info.StarObject.PointsReward + value < 0) object_info.StarObject.PointsReward = 0;
                else object_info.StarObject.PointsReward += value;
                Debug.Log($"points reward {object_info.StarObject.PointsReward}");
            }
        }

        /// <summary>
        /// Returns the price of the first present piece in the chosen cell, or 0 when it holds
        /// none.
        /// </summary>
        private int OnGetObjectPointsPrice(Vector2Int Position, bool IsOnGrid, bool IsOnInventory, bool IsOnShop)
        {
            if (DataIsNull(GameLevelDatas[GameLevelIndex])) GameLevelDatas[GameLevelIndex] = GameLevelHandler.ReadData(GameLevelIndex);

            GameLevelData gameLevelData = GameLevelDatas[GameLevelIndex];
            GameInventoryData inventoryData = gameLevelData.inventoryData;
            GameGridData gridData = gameLevelData.gridData;
            GameShopData ShopData = gameLevelData.shopData;

            CellData object_info = null;
            if (IsOnGrid)
                object_info = gridData.Rows[Position.y].Cells[Position.x];
            else if (IsOnInventory)
                object_info = inventoryData.Rows[Position.y].Cells[Position.x];
            else if (IsOnShop)
                object_info = ShopData.Rows[Position.y].Cells[Position.x];

            // When no flag selects a cell, an exception is logged without being thrown, and the
            // price is reported as 0.
            if (object_info == null)
            {
                Debug.LogException(new Exception("cell is null"));
                return 0;
            }
            if (!DataIsNull(object_info.LaserObject)) return object_info.LaserObject.PointsPriceValue;
            if (!DataIsNull(object_info.MirrorObject)) return object_info.MirrorObject.PointsPriceValue;
            if (!DataIsNull(object_info.StarObject)) return object_info.StarObject.PointsPriceValue;

            return 0;
        }

        /// <summary>
        /// Adds value to the price of the first present piece in the chosen cell, clamping at zero
        /// the same way as the reward.
        /// </summary>
        private void OnChangeObjectPointsPrice(Vector2Int Position, int value, bool IsOnGrid, bool IsOnInventory, bool IsOnShop)
        {
            if (DataIsNull(GameLevelDatas[GameLevelIndex])) GameLevelDatas[GameLevelIndex] = GameLevelHandler.ReadData(GameLevelIndex);

            GameLevelData gameLevelData = GameLevelDatas[GameLevelIndex];
            GameInventoryData inventoryData = gameLevelData.inventoryData;
            GameGridData gridData = gameLevelData.gridData;
            GameShopData ShopData = gameLevelData.shopData;

            CellData object_info = null;
            if (IsOnGrid)
                object_info = gridData.Rows[Position.y].Cells[Position.x];
            else if (IsOnInventory)
                object_info = inventoryData.Rows[Position.y].Cells[Position.x];
            else if (IsOnShop)
                object_info = ShopData.Rows[Position.y].Cells[Position.x];

            if (!DataIsNull(object_info.LaserObject))
            {
                if (object_info.LaserObject.PointsPriceValue + value < 0) object_info.LaserObject.PointsPriceValue = 0;
                else object_info.LaserObject.PointsPriceValue += value;
                Debug.Log($"points price {object_info.LaserObject.PointsPriceValue}");
            }
            else if (!DataIsNull(object_info.MirrorObject))
            {
                if (object_info.MirrorObject.PointsPriceValue + value < 0) object_info.MirrorObject.PointsPriceValue = 0;
                else object_info.MirrorObject.PointsPriceValue += value;
                Debug.Log($"points price {object_info.MirrorObject.PointsPriceValue}");
            }
            else if (!DataIsNull(object_info.StarObject))
            {
                if (object_info.StarObject.PointsPriceValue + value < 0) object_info.StarObject.PointsPriceValue = 0;
                else object_info.StarObject.PointsPriceValue += value;
                Debug.Log($"points price {object_info.StarObject.PointsPriceValue}");
            }

        }

        #endregion

        #region Hit/ StopHit

        /// <summary>
        /// Adds the reward of the piece at Position on the current level's grid to the balance,
        /// then recomputes unlock and completion state.
        /// </summary>
        private void OnStartHitObjectHandler(Vector2Int Position)
        {
            // Loads the next level's data into the array if its entry is empty.
            if (DataIsNull(GameLevelDatas[GameLevelIndex + 1])) GameLevelDatas[GameLevelIndex + 1] = GameLevelHandler.ReadData(GameLevelIndex + 1);
            int PointsReward = 0;

            // Always reads from the grid rows, since only pieces on the grid are hit by the beam.
            CellData object_info = GameLevelDatas[GameLevelIndex].gridData.Rows[Position.y].Cells[Position.x];

            if (!DataIsNull(object_info.LaserObject))
            {
                PointsReward = object_info.LaserObject.PointsReward;
                Debug.Log($"laser reference: {PointsReward.Equals(object_info.LaserObject.PointsReward)}");
            }
            else if (!DataIsNull(object_info.MirrorObject))
            {
                PointsReward = object_info.MirrorObject.PointsReward;
                Debug.Log($"mirror reference: {PointsReward.Equals(object_info.MirrorObject.PointsReward)}");
            }
            else if (!DataIsNull(object_info.StarObject))
            {
                PointsReward = object_info.StarObject.PointsReward;
                Debug.Log($"star reference: {PointsReward.Equals(object_info.StarObject.PointsReward)}");
            }

            // With a balance of 10 and a reward of 5, the balance becomes 15; the matching stop
            // event brings it back to 10.
            ChangePointsBalance.Invoke(PointsReward, 0);
            int balance = GetPointsBalance.Invoke(0);
            Debug.Log($"On Start Hit [ balance: {balance},    reward: {PointsReward} ]");
            UpdateUnlockedLevels(balance);
        }

        /// <summary>
        /// Mirror of the start handler: the same reward is found and subtracted, so a start and
        /// stop pair for one piece leaves the balance unchanged.
        /// </summary>
        private void OnStopHitObjectHandler(Vector2Int Position)
        {
            if (DataIsNull(GameLevelDatas[GameLevelIndex+1])) GameLevelDatas[GameLevelIndex + 1] = GameLevelHandler.ReadData(GameLevelIndex + 1);
            int PointsReward = 0;

            CellData object_info = GameLevelDatas[GameLevelIndex].gridData.Rows[Position.y].Cells[Position.x];

            if (!DataIsNull(object_info.LaserObject))
            {
                PointsReward = object_info.LaserObject.PointsReward;
                Debug.Log($"laser reference: {PointsReward.Equals(object_info.LaserObject.PointsReward)}");
            }
            else if (!DataIsNull(object_info.MirrorObject))
            {
                PointsReward = object_info.MirrorObject.PointsReward;
                Debug.Log($"mirror reference: {PointsReward.Equals(object_info.MirrorObject.PointsReward)}");
            }
            else if (!DataIsNull(object_info.StarObject))
            {
                PointsReward = object_info.StarObject.PointsReward;
                Debug.Log($"star reference: {PointsReward.Equals(object_info.StarObject.PointsReward)}");
            }

            ChangePointsBalance.Invoke(-PointsReward, 0);
            int balance = GetPointsBalance.Invoke(0);
            Debug.Log($"On Stop Hit [ balance: {balance},    reward: {PointsReward} ]");
            UpdateUnlockedLevels(balance);
        }

        /// <summary>
        /// Compares the current balance with the current level's thresholds: reaching bronze
        /// unlocks the next level, reaching gold marks this level completed, and falling below
        /// either takes that status back.
        /// </summary>
        private void UpdateUnlockedLevels(int balance)
        {
            int GoldLowerLimit = GetPointsRequiredForTrophy.Invoke(TrophyType.Gold, 0);
            int SilverLowerLimit = GetPointsRequiredForTrophy.Invoke(TrophyType.Silver, 0);
            int BronzeLowerLimit = GetPointsRequiredForTrophy.Invoke(TrophyType.Bronze, 0);

            // With a bronze threshold of 10 and a gold threshold of 30, a balance of 12 unlocks
            // the next level but does not complete this one; a drop to 8 locks the next level
            // again.
            if (BronzeLowerLimit > balance)
            {
                if (Player.Instance.Data.UnlockedLevels.Contains(GameLevelIndex+1))
                    Player.Instance.Data.UnlockedLevels.Remove(GameLevelIndex + 1);
            }
            else
            {
                // The Contains checks keep each level index in the lists at most once.
                if (!Player.Instance.Data.UnlockedLevels.Contains(GameLevelIndex+1))
                    Player.Instance.Data.UnlockedLevels.Add(GameLevelIndex + 1);
            }

            // Completion is decided by the gold threshold alone.
            if (GoldLowerLimit > balance)
            {
                if (Player.Instance.Data.CompletedLevels.Contains(GameLevelIndex))
                    Player.Instance.Data.CompletedLevels.Remove(GameLevelIndex);
            }
            else
            {
                if (!Player.Instance.Data.CompletedLevels.Contains(GameLevelIndex))
                    Player.Instance.Data.CompletedLevels.Add(GameLevelIndex);
            }
        }
        #endregion

        #region Sync Data
        /// <summary>
        /// Empties the chosen cell of the current level when a piece leaves it; nothing happens
        /// when no flag is set.
        /// </summary>
        private void ClearAt(Vector2Int Position, bool IsOnGrid, bool IsOnInventory, bool IsOnShop)
        {
            Debug.Log($"{Position.ToString()} Sync Object Position (Remove Data)");
            GameLevelData gameLevelData = GameLevelDatas[GameLevelIndex];
            GameInventoryData inventoryData = gameLevelData.inventoryData;
            GameGridData gridData = gameLevelData.gridData;
            GameShopData ShopData = gameLevelData.shopData;

            CellData object_info = null;
            if (IsOnGrid)
                object_info = gridData.Rows[Position.y].Cells[Position.x];
            else if (IsOnInventory)
                object_info = inventoryData.Rows[Position.y].Cells[Position.x];
            else if (IsOnShop)
                object_info = ShopData.Rows[Position.y].Cells[Position.x];

            if (object_info is null) return;

            // All three object fields are cleared and Editable is reset, so the cell reads as
            // empty to the getters above.
            object_info.ObjectType = ObjectType.None;
            object_info.MirrorObject = null;
            object_info.LaserObject = null;
            object_info.StarObject = null;
            object_info.Editable = false;
        }

        /// <summary>
        /// Replaces the chosen cell's content with a new StarData built from the reported state;
        /// the laser and mirror fields of that cell are left as they are.
        /// </summary>
        private void UpdateStarData(Vector2Int Position, Vector3 WorldPosition, Vector3 Rotation, Scrpts.UI.StarType StarType, int PointsReward, List<double> LastRotations, int PointsPriceValue, bool Editable, bool IsOnGrid, bool IsOnInventory, bool IsOnShop)
        {
            Debug.Log($"{Position.ToString()} Sync Star Position");
            GameLevelData gameLevelData = GameLevelDatas[GameLevelIndex];
            GameInventoryData inventoryData = gameLevelData.inventoryData;
            GameGridData gridData = gameLevelData.gridData;
            GameShopData ShopData = gameLevelData.shopData;

            CellData object_info = null;
            if (IsOnGrid)
                object_info = gridData.Rows[Position.y].Cells[Position.x];
            else if (IsOnInventory)
                object_info = inventoryData.Rows[Position.y].Cells[Position.x];
            else if (IsOnShop)
                object_info = ShopData.Rows[Position.y].Cells[Position.x];

            if (object_info is null) return;

            object_info.ObjectType = ObjectType.Star;
            // Pieces in the inventory or shop are always stored as editable; on the grid the
            // reported flag is kept, so a fixed grid piece (false) stays fixed, while the same
            // piece in the inventory is stored as true.
            object_info.Editable = (!IsOnGrid) || Editable;
            // The LastRotations list passed in is stored as the same object, not copied.
            object_info.StarObject =
                new StarData()
                {
                    Position = Position,
                    WorldPosition = WorldPosition,
                    Rotation = Rotation,
                    Type = StarType,
                    PointsReward = PointsReward,
                    LastRotations = LastRotations,
                    PointsPriceValue = PointsPriceValue
                };
            
        }

        /// <summary>
        /// Same as UpdateStarData for a laser, keeping its colour; only the LaserObject field is
        /// replaced.
        /// </summary>
        private void UpdateLaserData(Vector2Int Position, Vector3 WorldPosition, Vector3 Rotation, Color LaserColor, int PointsReward, List<double> LastRotations, int PointsPriceValue, bool Editable, bool IsOnGrid, bool IsOnInventory, bool IsOnShop)
        {
            Debug.Log($"{Position.ToString()} Sync Laser Position");
            GameLevelData gameLevelData = GameLevelDatas[GameLevelIndex];
            GameInventoryData inventoryData = gameLevelData.inventoryData;
            GameGridData gridData = gameLevelData.gridData;
            GameShopData ShopData = gameLevelData.shopData;

            CellData object_info = null;
            if (IsOnGrid)
                object_info = gridData.Rows[Position.y].Cells[Position.x];
            else if (IsOnInventory)
                object_info = inventoryData.Rows[Position.y].Cells[Position.x];
            else if (IsOnShop)
                object_info = ShopData.Rows[Position.y].Cells[Position.x];

            if (object_info is null) return;

            object_info.ObjectType = ObjectType.Laser;
            object_info.Editable = (!IsOnGrid) || Editable;
            object_info.LaserObject =
                new LaserData()
                {
                    Position = Position,
                    WorldPosition = WorldPosition,
                    Rotation = Rotation,
                    LaserColor = LaserColor,
                    PointsReward = PointsReward,
                    LastRotations = LastRotations,
                    PointsPriceValue = PointsPriceValue
                };
            
        }

        /// <summary>
        /// Same as UpdateStarData for a mirror, keeping its mirror type; only the MirrorObject
        /// field is replaced.
        /// </summary>
        private void UpdateMirrorData(Vector2Int Position, Vector3 WorldPosition, Vector3 Rotation, MirrorType MirrorType, int PointsReward, List<double> LastRotations, int PointsPriceValue, bool Editable, bool IsOnGrid, bool IsOnInventory, bool IsOnShop)
        {
            Debug.Log($"{Position.ToString()} Sync Mirror Position");
            GameLevelData gameLevelData = GameLevelDatas[GameLevelIndex];
            GameInventoryData inventoryData = gameLevelData.inventoryData;
            GameGridData gridData = gameLevelData.gridData;
            GameShopData ShopData = gameLevelData.shopData;

            CellData object_info = null;
            if (IsOnGrid)
                object_info = gridData.Rows[Position.y].Cells[Position.x];
            else if (IsOnInventory)
                object_info = inventoryData.Rows[Position.y].Cells[Position.x];
            else if (IsOnShop)
                object_info = ShopData.Rows[Position.y].Cells[Position.x];

            if (object_info is null) return;

            object_info.ObjectType = ObjectType.Mirror;
            object_info.Editable = (!IsOnGrid) || Editable;
            object_info.MirrorObject =
                new MirrorData()
                {
                    Position = Position,
                    WorldPosition = WorldPosition,
                    Rotation = Rotation,
                    MirrorType = MirrorType,
                    PointsReward = PointsReward,
                    LastRotations = LastRotations,
                    PointsPriceValue = PointsPriceValue
                };
        }

        #endregion

        #region DataIsNull check
        /// <summary>
        /// Reports true when reading the level's members throws, as for a null entry, since the
        /// catch turns any exception into true; otherwise false.
        /// </summary>
        private static bool DataIsNull(GameLevelData data)
        {
            try
            {
                GameGridData gameGridData = data.gridData;
                GameShopData gameShopData = data.shopData;
                GameInventoryData gameInventoryData = data.inventoryData;
                GameLevelProperties gameLevelData = data.properties;
            }
            catch
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Treats a piece's data as absent when the reference is null or its world position is
        /// exactly the zero vector; both cases end in the catch and return true.
        /// </summary>
        private static bool DataIsNull(ObjectData data)
        {
            try
            {
                // The throw expression sends the empty cases to the same catch path that a null
                // reference takes.
                return data.Position == null || data.WorldPosition == Vector3.zero || data.Rotation == null ? throw new Exception() : false;
            }
            catch
            {
                return true;
            }
        }
        #endregion

        #region GetData
        /// <summary>
        /// Signatures of the request delegates; indexOffset picks a level relative to
        /// GameLevelIndex, and the flags pick the grid, inventory or shop rows.
        /// </summary>
        public delegate int GetPointsBalanecDelegate(int indexOffset = 0);
        public delegate void ChangePointsBalanceDelegate(int value, int indexOffset = 0);
        public delegate int GetPointsRequiredForTrophyDelegate(TrophyType TrophyType, int indexOffset = 0);
        public delegate void ChangePointsRequiredForTrophyDelegate(int value, TrophyType TrophyType, int indexOffset = 0);
        public delegate int GetObjectPointsRewardDelegate(Vector2Int Position, bool IsOnGrid, bool IsOnInventory, bool IsOnShop);
        public delegate void ChangeObjectPointsRewardDelegate(Vector2Int Position, int value, bool IsOnGrid, bool IsOnInventory, bool IsOnShop);
        public delegate int GetObjectPointsPriceDelegate(Vector2Int Position, bool IsOnGrid, bool IsOnInventory, bool IsOnShop);
        public delegate void ChangeObjectPointsPriceDelegate(Vector2Int Position, int value, bool IsOnGrid, bool IsOnInventory, bool IsOnShop);
        public delegate List<double> GetObjectLastRotationsDelegate(Vector2Int Position, bool IsOnGrid, bool IsOnInventory, bool IsOnShop);
        public delegate void AddObjectLastRotationsDelegate(double degrees, Vector2Int Position, bool IsOnGrid, bool IsOnInventory, bool IsOnShop);

        /// <summary>
        /// Static entry points filled by Awake; invoking them before that, or after OnDestroy with
        /// no other GameLevel alive, throws because they are null.
        /// </summary>
        public static GetPointsBalanecDelegate GetPointsBalance;
        public static ChangePointsBalanceDelegate ChangePointsBalance;
        public static GetPointsRequiredForTrophyDelegate GetPointsRequiredForTrophy;
        public static ChangePointsRequiredForTrophyDelegate ChangePointsRequiredForTrophy;
        public static GetObjectPointsRewardDelegate GetObjectPointsReward;
        public static ChangeObjectPointsRewardDelegate ChangeObjectPointsReward;
        public static GetObjectPointsPriceDelegate GetObjectPointsPrice;
        public static ChangeObjectPointsPriceDelegate ChangeObjectPointsPrice;
        public static GetObjectLastRotationsDelegate GetObjectLastRotations;
        public static AddObjectLastRotationsDelegate AddObjectLastRotations;
        #endregion
    }
}
