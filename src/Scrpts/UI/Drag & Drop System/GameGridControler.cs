using UnityEngine;

namespace Scrpts.UI.Drag___Drop_System
{
    /// <summary>
    /// Builds a container's cells: GridSize.y rows of GridSize.x cells under GridContainer, going
    /// right and down from it.
    /// </summary>
    public class GameGridControler : MonoBehaviour
    {
        /// <summary>
        /// The distance between two neighbouring cells, one arrow step of a piece.
        /// </summary>
        public const float CellSize = 36;

        public Transform GridContainer;
        public Vector2Int GridSize;

        [SerializeField] private Type type;

        private void Start()
        {
            for (int y = 0; y < GridSize.y; y++)
            {
                var row = new GameObject($"Row {y}");
                row.transform.SetParent(GridContainer, false);
                row.transform.localPosition = new Vector3(0, -y * CellSize, 0);

                for (int x = 0; x < GridSize.x; x++)
                {
                    var cell = new GameObject($"Cell {x}");
                    cell.transform.SetParent(row.transform, false);
                    cell.transform.localPosition = new Vector3(x * CellSize, 0, 0);
                    cell.AddComponent<PanelUIExtension>().type = type;
                }
            }
        }
    }
}
