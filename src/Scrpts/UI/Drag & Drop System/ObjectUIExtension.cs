using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Scrpts.UI.Drag___Drop_System
{
    /// <summary>
    /// Makes a piece draggable between the free cells of the grid, backpack and shop, and tells its
    /// renderer of the pick-up, the drag and the drop.
    /// </summary>
    public class ObjectUIExtension : MonoBehaviour
    {
        public Type type;
        public bool EditableObject;
        public Type ActuallyRowType;

        private Transform startCell;

        private SystemRendererHandler Renderer => GetComponent<SystemRendererHandler>();

        /// <summary>
        /// In the play scene (build index 1) a piece that is not editable stays where it is.
        /// </summary>
        private bool IsFixed => !EditableObject && SceneManager.GetActiveScene().buildIndex == 1;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (IsFixed)
                return;

            // An editor spawner leaves a new spawner in its cell and is dragged out as a new piece.
            if (type == Type.EditorSpawner)
            {
                Instantiate(this, transform.parent);
                type = Type.None;
            }

            // The renderer hears of the pick-up while the piece still stands in its cell; then,
            // while dragged, the piece stands under the root, out of every cell.
            Renderer.OnPickUp();
            startCell = transform.parent;
            transform.SetParent(transform.root);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (IsFixed)
                return;

            if (eventData != null)
                transform.position = eventData.position;

            Renderer.OnDrag();
        }

        /// <summary>
        /// Drops the piece into the free cell under it, or back into the cell it came from. A piece dragged
        /// from the editor's palette that finds no free cell is removed.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            if (transform.parent.GetComponent<PanelUIExtension>() != null)
                startCell = transform.parent;

            // A piece that its level has just placed has no row type yet; the level hands it its
            // saved values and reports it itself.
            bool placedByLevel = ActuallyRowType == Type.None && type != Type.None;

            PanelUIExtension target = IsFixed ? null : PanelUIExtension.Panels
                .Where(panel => panel.type != Type.EditorSpawner && IsFree(panel)
                    && Mathf.Abs(panel.transform.position.x - transform.position.x) <= GameGridControler.CellSize / 2
                    && Mathf.Abs(panel.transform.position.y - transform.position.y) <= GameGridControler.CellSize / 2)
                .FirstOrDefault();

            if (target != null)
            {
                startCell = target.transform;
                type = ActuallyRowType = target.type;
            }
            else if (startCell.GetComponent<PanelUIExtension>().type == Type.EditorSpawner)
            {
                Destroy(gameObject);
                return;
            }

            transform.SetParent(startCell);
            transform.position = startCell.position;

            if (!IsFixed && !placedByLevel)
                StartCoroutine(DropDown());
        }

        private bool IsFree(PanelUIExtension panel)
        {
            for (int i = 0; i < panel.transform.childCount; i++)
            {
                Transform child = panel.transform.GetChild(i);
                if (child != transform && child.GetComponent<ObjectUIExtension>() != null)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The Systems read the new row type in their Update, so the drop reaches the renderer a
        /// frame later.
        /// </summary>
        private IEnumerator DropDown()
        {
            yield return null;

            Renderer.OnDropDown();
        }
    }
}
