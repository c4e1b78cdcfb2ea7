/*
 * Tracks where a star piece sits and lets a laser light it. Pick-up and drop raise the same
 * remove, save and delayed static drop events as a mirror, carrying the star type. LaserSystem
 * passes its beam colour to OnStartHit and OnStopHit. In scene build index 1, a colour equal to
 * GameLevel.ColorState reports the star's cell as hit or released, and any colour raises
 * GameLevel.UpdateHit.
 */
using System;
using System.Collections.Generic;
using Scrpts.Game_Level;
using Scrpts.Managers;
using Scrpts.UI.Drag___Drop_System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Type = Scrpts.UI.Drag___Drop_System.Type;

namespace Scrpts.UI
{
    public class StarSystem : MonoBehaviour
    {
        /// <summary>
        /// Same shape as the laser's SaveData, with the star type in place of a colour.
        /// </summary>
        public static event Action<Vector2Int, Vector3, Vector3, StarType, int , List<double>, int, bool, bool, bool, bool> SaveData;
        public static event Action<Vector2Int, bool, bool, bool> RemoveData;
        public static event Action<ObjectUIExtension> OnPickUpStar;
        public static event Action OnDropDownStar;
        
        public static void OnDropDownStar_Invoke() => OnDropDownStar?.Invoke();

        public Action OnPickUp;
        public Action OnDropDown;
        /// <summary>
        /// Both take the beam colour, which LaserSystem reads from its material at each call.
        /// </summary>
        public Action<Color> OnStopHit;
        public Action<Color> OnStartHit;
        public Action<Vector2> UpdatePosition;
        
        public bool IsOnGrid;
        public bool IsOnInventory;
        public bool IsOnShop;

        public int PointsReward;

        public List<double> LastRotations;
        
        public int PointsPriceValue;

        public StarType StarType;

        [SerializeField]
        private Vector2Int LastPosition;

        private void Awake()
        {
            OnDropDown    += DropDownHandler;
            OnDropDown    += SaveStarData;
            OnPickUp      += PickUpHandler;
            OnPickUp      += RemoveStarData;
            UpdatePosition+= OnUpdatePosition;
            OnStopHit     += OnHitTargetEnd;
            OnStartHit    += OnHitTargetStart;
        }

        /// <summary>
        /// Removed at destroy, as Awake adds them once; hit handlers and DropDownHandler are not
        /// removed here.
        /// </summary>
        private void OnDestroy()
        {
            OnDropDown    -= SaveStarData;
            OnPickUp      -= RemoveStarData;
            UpdatePosition-= OnUpdatePosition;
        }

        private void Update()
        {
            // At most one flag is true, each needing a parent ObjectUIExtension in that row.
            IsOnGrid = transform.parent.TryGetComponent<ObjectUIExtension>(out var gridPiece) && gridPiece.ActuallyRowType == Type.GameGrid;
            IsOnInventory = transform.parent.TryGetComponent<ObjectUIExtension>(out var inventoryPiece) && inventoryPiece.ActuallyRowType == Type.Backpack;
            IsOnShop = transform.parent.TryGetComponent<ObjectUIExtension>(out var shopPiece) && shopPiece.ActuallyRowType == Type.Shop;
        }
        
        private void DropDownHandler()
        {
            // The delay lets a physics step take the dropped star before lasers retrace against
            // it.
            StartCoroutine(OnDropDownStarDelayed());
        }

        private System.Collections.IEnumerator OnDropDownStarDelayed()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForFixedUpdate();

            OnDropDownStar?.Invoke();
        }

        private void PickUpHandler()
        {
            // Hands over the piece the star was lifted from; LaserSystem clears its beam when that
            // piece is on the grid.
            OnPickUpStar?.Invoke(transform.parent.GetComponent<ObjectUIExtension>());
        }

        private void OnUpdatePosition(Vector2 position)
        {
            transform.position = position;
        }

        /// <summary>
        /// The cell is (grid sector's sibling index, its parent's sibling index); LastPosition
        /// keeps it for the next RemoveData.
        /// </summary>
        private void SaveStarData()
        {
            if (!IsOnGrid && !IsOnInventory && !IsOnShop)
                return;

            var parent     = transform.parent;
            var gridSector = parent.parent;

            var vecPos = new Vector2Int(gridSector.GetSiblingIndex(), gridSector.parent.GetSiblingIndex());
            var position = parent.position;
            var rotation = parent.rotation.eulerAngles;
            var starType = StarType;
            
            var editableObject = parent.GetComponent<ObjectUIExtension>().EditableObject;
            
            SaveData?.Invoke(vecPos, position, rotation, starType,PointsReward, LastRotations, PointsPriceValue, editableObject, IsOnGrid, IsOnInventory, IsOnShop);

            LastPosition = vecPos;
        }

        /// <summary>
        /// Reports the last saved cell; nothing is raised outside grid, backpack and shop.
        /// </summary>
        private void RemoveStarData()
        {
            if (!IsOnGrid && !IsOnInventory && !IsOnShop)
                return;

            var vecPos = LastPosition;

            RemoveData?.Invoke(vecPos, IsOnGrid, IsOnInventory, IsOnShop);
        }

        /// <summary>
        /// Only a beam of the level's colour counts toward the star's cell; UpdateHit is raised for
        /// any colour.
        /// </summary>
        private void OnHitTargetStart(Color color)
        {
            if(SceneManager.GetActiveScene().buildIndex != 1)
                return;
            
            var gridSector = transform.parent.parent;
            
            var vecPos = new Vector2Int(gridSector.GetSiblingIndex(), gridSector.parent.GetSiblingIndex());
            
            if (GameLevel.ColorState == color)
            {
                GameLevel.OnStartHitObject.Invoke(vecPos);
            }
            
            
            GameLevel.UpdateHit.Invoke();
        }
        
        /// <summary>
        /// Matches OnHitTargetStart, so a start and a stop with the same matching colour cancel out
        /// for the cell.
        /// </summary>
        private void OnHitTargetEnd(Color color)
        {
            if(SceneManager.GetActiveScene().buildIndex != 1)
                return;
                
            var gridSector = transform.parent.parent;
            
            var vecPos = new Vector2Int(gridSector.GetSiblingIndex(), gridSector.parent.GetSiblingIndex());
            
            if (GameLevel.ColorState == color)
            {
                GameLevel.OnStopHitObject.Invoke(vecPos);
            }
            
            
            GameLevel.UpdateHit.Invoke();
        }
    }
}
