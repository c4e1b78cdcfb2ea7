/*
 * Keeps a single persistent instance that turns three PlayerInput actions into static C# events.
 * Escape, arrow and mouse-wheel actions are looked up by name in the current action map on enable
 * and unsubscribed on disable. Listeners subscribe to the static events, not to the instance.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class InputManager : MonoBehaviour
{
	public static InputManager Instance = null;

	public delegate void EscapeDelegate();
	public static event EscapeDelegate OnEscape = null;

	public delegate void ArrowsDelegate(Vector2 value);
	public static event ArrowsDelegate OnArrows = null;

	public delegate void MouseWheelDelegate(int value);
	public static event MouseWheelDelegate OnMouseWheel = null;

	private InputAction escape = null;
	private InputAction arrows = null;
	private InputAction mouseWheel = null;

	private PlayerInput PlayerInput = null;

	private void OnEnable()
	{
		// A second copy destroys itself, so only the first enabled instance survives scene loads.
		if (Instance != null)
		{
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);

		if (PlayerInput == null)
		{
			PlayerInput = GetComponent<PlayerInput>();
		}

		RegisterEvents();
	}

	private void OnDisable()
	{
		// A destroyed duplicate never became Instance, so its disable must not unsubscribe the
		// live instance's actions.
		if (Instance != this)
			return;

		// Cleared so that enabling again fetches the PlayerInput component afresh.
		PlayerInput = null;
		UnregisterEvents();
		Instance = null;
	}

	private void RegisterEvents()
	{
		// These names must exist in the current action map, because FindAction with false returns
		// null instead of throwing.
		escape = PlayerInput.currentActionMap.FindAction("Escape", false);
		// Escape uses started, so it fires once when the press begins.
		escape.started += Escape;

		arrows = PlayerInput.currentActionMap.FindAction("Arrows", false);
		arrows.performed += Arrows;

		mouseWheel = PlayerInput.currentActionMap.FindAction("Mouse Wheel", false);
		mouseWheel.performed += MouseWheel;
	}

	private void UnregisterEvents()
	{
		if (escape != null)
		{
			escape.started -= Escape;
		}

		if (arrows != null)
		{
			arrows.performed -= Arrows;
		}

		if (mouseWheel != null)
		{
			mouseWheel.performed -= MouseWheel;
		}
	}

	private void Escape(InputAction.CallbackContext ctx)
	{
		OnEscape?.Invoke();
	}

	private void Arrows(InputAction.CallbackContext ctx)
	{
		Vector2 value = ctx.ReadValue<Vector2>();
		OnArrows?.Invoke(value);
	}

	private void MouseWheel(InputAction.CallbackContext ctx)
	{
		// Only the sign of the scroll's y value is passed on; for example y = -120 gives -1 and y
		// = 0 gives 0.
		int value = 0;

		if (ctx.ReadValue<Vector2>().y < 0)
			value = -1;
		else if (ctx.ReadValue<Vector2>().y > 0)
			value = 1;

		OnMouseWheel?.Invoke(value);
	}
}
