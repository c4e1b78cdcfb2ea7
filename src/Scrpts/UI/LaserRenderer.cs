using Scrpts.UI.Drag___Drop_System;
using UnityEngine;

namespace Scrpts.UI
{
    /// <summary>
    /// Forwards drag events to the LaserSystem; the system hears a pick-up before the base and a
    /// drop after it.
    /// </summary>
    public class LaserRenderer : SystemRendererHandler
    {
        [SerializeField]
        private LaserSystem system;

        public override void OnPickUp()
        {
            system.OnPickUp();
            base.OnPickUp();
        }

        public override void OnDrag()
        {
            base.OnDrag();
        }

        public override void OnDropDown()
        {
            base.OnDropDown();
            system.OnDropDown();
        }

        protected override void UpdatePosition()
        {
            base.UpdatePosition();
            system.UpdatePosition(GetActuallyPosition());
        }
    }
}
