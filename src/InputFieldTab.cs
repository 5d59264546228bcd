/*
 * Moves focus between chained input fields: while this field is focused, releasing Tab selects
 * NextInputField, and Shift plus Tab selects PreInputField.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(InputField))]
public class InputFieldTab : MonoBehaviour
{
    private InputField ThisInputField;
    public InputField PreInputField;
    public InputField NextInputField;

    private void Start()
    {
        ThisInputField = transform.GetComponent<InputField>();
    }

    private void Update()
    {
        if (ThisInputField.isFocused)
        {
            bool shiftDown = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
            // An unassigned neighbour fails its check, so Tab does nothing in that direction.
            if (Input.GetKeyUp(KeyCode.Tab) && shiftDown && PreInputField)
            {
                PreInputField.Select();
            }
            else if (Input.GetKeyUp(KeyCode.Tab) && !shiftDown && NextInputField)
            {
                NextInputField.Select();
            }
        }
    }
}
