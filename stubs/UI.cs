// Stand-in for the game engine: the UI, text, pointer and input types that the scripts use. It draws
// nothing; InputAction.Fire is the host's call that delivers an input.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_Dropdown : MonoBehaviour
    {
        public int value;
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public readonly string name;

        public InputAction(string name) => this.name = name;

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;

        /// <summary>
        /// The host delivers an input: the action starts and performs with the given value.
        /// </summary>
        public void Fire(object value)
        {
            var context = new CallbackContext { value = value };
            started?.Invoke(context);
            performed?.Invoke(context);
        }

        public struct CallbackContext
        {
            internal object value;

            public T ReadValue<T>() where T : struct => value is T typed ? typed : default;
        }
    }

    public class InputActionMap
    {
        public readonly List<InputAction> actions = new();

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false) =>
            actions.Find(action => action.name == actionNameOrId) ?? (throwIfNotFound ? throw new ArgumentException(actionNameOrId) : null);
    }

    public class PlayerInput : MonoBehaviour
    {
        public InputActionMap currentActionMap;
    }
}
