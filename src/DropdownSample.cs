/*
 * Shows the two dropdowns' selected indices in a text label when a button is clicked, or an error
 * message if nothing is selected.
 */
using UnityEngine;
using TMPro;

public class DropdownSample : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private TMP_Dropdown dropdownWithoutPlaceholder, dropdownWithPlaceholder;

    public void OnButtonClick()
    {
        // Only the placeholder dropdown is checked: its value -1 means no selection.
        text.text =
                (dropdownWithPlaceholder.value > -1)
                    ? "Selected values:\n" + dropdownWithoutPlaceholder.value + " - " + dropdownWithPlaceholder.value
                    : "Error: Please make a selection";
    }
}
