/*
 * Shows on a button click the two dropdowns' selected indices, or an error when the placeholder
 * dropdown has no selection.
 */
using UnityEngine;
using TMPro;

public class DropdownSample : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI text = null;
	[SerializeField] private TMP_Dropdown dropdownWithoutPlaceholder = null;
	[SerializeField] private TMP_Dropdown dropdownWithPlaceholder = null;

	public void OnButtonClick()
	{
		// A value of -1 means nothing is chosen yet, so only the placeholder dropdown is checked.
		text.text = dropdownWithPlaceholder.value > -1 ? "Selected values:\n" + 
			dropdownWithoutPlaceholder.value + " - " + dropdownWithPlaceholder.value : "Error: Please make a selection";
	}
}
