/*
 * Passes drag-and-drop steps on to a StarSystem after the base handling of each, pick-up included,
 * and hands over the base's computed position on every update.
 */
using Scrpts.UI.Drag___Drop_System;
using UnityEngine;

namespace Scrpts.UI
{
    public class StarRenderer : SystemRendererHandler
    {
        public StarSystem system;
        
        public override void OnPickUp()
        {
            base.OnPickUp();
            
            system.OnPickUp();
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
