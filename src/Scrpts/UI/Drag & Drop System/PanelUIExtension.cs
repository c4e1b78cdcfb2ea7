using System.Collections.Generic;
using UnityEngine;

namespace Scrpts.UI.Drag___Drop_System
{
    /// <summary>
    /// One cell of a container; a piece is dropped into it by becoming its child.
    /// </summary>
    public class PanelUIExtension : MonoBehaviour
    {
        /// <summary>
        /// The cells of the active containers, searched for the one under a dropped piece.
        /// </summary>
        public static readonly List<PanelUIExtension> Panels = new();

        public Type type;

        private void OnEnable()
        {
            Panels.Add(this);
        }

        private void OnDisable()
        {
            Panels.Remove(this);
        }
    }
}
