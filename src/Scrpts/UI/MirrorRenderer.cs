/*
 * Passes drag-and-drop steps on to a MirrorSystem: pick-up reaches the system before the base
 * handling and drop after it, and each position update hands over the base's computed position.
 */
using Scrpts.UI.Drag___Drop_System;
using UnityEngine;

namespace Scrpts.UI
{
    public class MirrorRenderer : SystemRendererHandler
    {
        [SerializeField]
        private MirrorSystem system;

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
