using UnityEngine;

namespace Scrpts.UI.Drag___Drop_System
{
    /// <summary>
    /// The base of the piece renderers, which ObjectUIExtension tells of its drag; dragging and
    /// dropping move the piece's System to the piece.
    /// </summary>
    public class SystemRendererHandler : MonoBehaviour
    {
        public virtual void OnPickUp()
        {
        }

        public virtual void OnDrag()
        {
            UpdatePosition();
        }

        public virtual void OnDropDown()
        {
            UpdatePosition();
        }

        protected virtual void UpdatePosition()
        {
        }

        public Vector2 GetActuallyPosition()
        {
            return transform.position;
        }
    }
}
