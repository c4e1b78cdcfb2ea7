/*
 * Tracks where a mirror piece sits and reports it to the rest of the game. Pick-up runs through
 * the OnPickUp delegate, raising the static pick-up event and then RemoveData. Drop runs through
 * OnDropDown, raising SaveData at once and the static drop event a frame and a physics step later,
 * which makes lasers retrace. LaserSystem calls OnStartHit and OnStopHit in pairs; in scene build
 * index 1 each reports the mirror's grid cell to GameLevel and recolours the level buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Scrpts.Game_Level;
using Scrpts.Managers;
using Scrpts.UI.Drag___Drop_System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Type = Scrpts.UI.Drag___Drop_System.Type;

namespace Scrpts.UI
{
    public class MirrorSystem : MonoBehaviour
    {
        /// <summary>
        /// Same shape as the laser's SaveData, with the mirror type in place of a colour.
        /// </summary>
        public static event Action<Vector2Int, Vector3, Vector3, MirrorType, int, List<double>, int, bool, bool, bool, bool> SaveData;
        public static event Action<Vector2Int, bool, bool, bool> RemoveData;
        public static event Action<ObjectUIExtension> OnPickUpMirror;
        public static event Action OnDropDownMirror;

        public static void OnDropDownMirror_Invoke() => OnDropDownMirror?.Invoke();

        /// <summary>
        /// Filled in Awake; invoking one runs its handlers in the order added.
        /// </summary>
        public Action OnPickUp;
        public Action OnDropDown;
        public Action OnStartHit;
        public Action OnStopHit;
        public Action<Vector2> UpdatePosition;

        public bool IsOnGrid;
        public bool IsOnInventory;
        public bool IsOnShop;

        public int PointsReward;

        public List<double> LastRotations;

        public int PointsPriceValue;
        
        public MirrorType MirrorType;

        [SerializeField]
        private Vector2Int LastPosition;

        private void Awake()
        {
            OnDropDown             += DropDownHandler;
            OnDropDown             += SaveMirrorData;
            OnPickUp               += PickUpHandler;
            OnPickUp               += RemoveMirrorData;
            UpdatePosition         += OnUpdatePosition;
            OnStopHit              += OnStopHitMirrorHandler;
            OnStartHit             += OnStartHitMirrorHandler;
        }

        private void OnDestroy()
        {
            OnStartHit             -= OnStartHitMirrorHandler;
            OnStopHit              -= OnStopHitMirrorHandler;
            UpdatePosition         -= OnUpdatePosition;
            OnPickUp               -= RemoveMirrorData;
            OnPickUp               -= PickUpHandler;
            OnDropDown             -= SaveMirrorData;
            OnDropDown             -= DropDownHandler;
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
            // The delay lets a physics step take the dropped mirror before lasers retrace against
            // it.
            StartCoroutine(OnDropDownMirrorDelayed());
        }

        private System.Collections.IEnumerator OnDropDownMirrorDelayed()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForFixedUpdate();

            OnDropDownMirror?.Invoke();
        }

        private void PickUpHandler()
        {
            // Hands over the piece the mirror was lifted from; LaserSystem clears its beam when
            // that piece is on the grid.
            OnPickUpMirror?.Invoke(transform.parent.GetComponent<ObjectUIExtension>());
        }

        private void OnUpdatePosition(Vector2 position)
        {
            transform.position = position;
        }

        /// <summary>
        /// The cell is (grid sector's sibling index, its parent's sibling index); LastPosition
        /// keeps it for the next RemoveData.
        /// </summary>
        private void SaveMirrorData()
        {
            if (!IsOnGrid && !IsOnInventory && !IsOnShop)
                return;
            
            var parent     = transform.parent;
            var gridSector = parent.parent;

            var vecPos = new Vector2Int(gridSector.GetSiblingIndex(), gridSector.parent.GetSiblingIndex());
            var position = parent.position;
            var rotation = parent.rotation.eulerAngles;
            var mirrorType = MirrorType;
            var editableObject = parent.GetComponent<ObjectUIExtension>().EditableObject;
            
            SaveData?.Invoke(vecPos, position, rotation, mirrorType,PointsReward, LastRotations, PointsPriceValue, editableObject, IsOnGrid, IsOnInventory, IsOnShop);

            LastPosition = vecPos;
        }

        /// <summary>
        /// Reports the last saved cell; nothing is raised outside grid, backpack and shop.
        /// </summary>
        private void RemoveMirrorData()
        {
            if (!IsOnGrid && !IsOnInventory && !IsOnShop)
                return;
            
            var vecPos = LastPosition;
            
            RemoveData?.Invoke(vecPos, IsOnGrid, IsOnInventory, IsOnShop);
        }
        
        /// <summary>
        /// Does nothing unless the active scene is build index 1; the cell is read from the current
        /// parent at call time.
        /// </summary>
        private void OnStartHitMirrorHandler()
        {
            var isMenuMap = SceneManager.GetActiveScene().buildIndex != 1;
            
            if(isMenuMap)
                return;
            
            Debug.Log("On Hit Mirror");
            
            var gridSector = transform.parent.parent;
            
            var vecPos = new Vector2Int(gridSector.GetSiblingIndex(), gridSector.parent.GetSiblingIndex());
            
            GameLevel.OnStartHitObject.Invoke(vecPos);
            
            // Refreshes button colours with the player's last level as the current one.
            LevelButtonRenderer.OnSelectButton_Invoke();
        }
        
        private void OnStopHitMirrorHandler()
        {
            var isMenuMap = SceneManager.GetActiveScene().buildIndex != 1;
            
            if(isMenuMap)
                return;

            Debug.Log("On Stop Hit Mirror");
            
            var gridSector = transform.parent.parent;
            
            var vecPos = new Vector2Int(gridSector.GetSiblingIndex(), gridSector.parent.GetSiblingIndex());
            
            GameLevel.OnStopHitObject.Invoke(vecPos);
            
            LevelButtonRenderer.OnSelectButton_Invoke();
        }
    }
}
