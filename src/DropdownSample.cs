/*
 * Shows both dropdowns' selected indices in the label when the button handler runs, or an error if
 * the placeholder dropdown still has no selection.
 */
using UnityEngine;
using TMPro;

public class DropdownSample : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text = null;

    [SerializeField]
    private TMP_Dropdown dropdownWithoutPlaceholder = null;

    [SerializeField]
    private TMP_Dropdown dropdownWithPlaceholder = null;

    public void OnButtonClick()
    {
        // A value of -1 means the placeholder dropdown has nothing chosen yet.
        text.text = dropdownWithPlaceholder.value > -1
            ? "Selected values:"
                + "\n" + dropdownWithoutPlaceholder.value.ToString()
                + " - " + dropdownWithPlaceholder.value.ToString()
            : "Error: Please make a selection";
    }
}
