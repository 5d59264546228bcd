/*
 * Shows a GUI box with tip text beside the cursor while the mouse is over this object's collider;
 * when the tip is empty at Start, the object's name is used.
 */
using UnityEngine;

public class tool_tip : MonoBehaviour
{
    public bool show = false;
    public string tip = "";
    private float singleCharSize = 10;

    void Start()
    {
        if (tip == "")
        {
            tip = this.gameObject.name;
        }
    }

    void OnMouseEnter()
    {
        show = true;
    }

    void OnMouseExit()
    {
        show = false;
    }

    void OnGUI()
    {
        if (show)
        {
            var newWidth = tip.Length * singleCharSize;
            // Allows 10 px per character, clamped to 50..500. Input.mousePosition counts y from
            // the bottom while GUI counts from the top, so y is flipped and placed 20 px below the
            // cursor.
            GUI.Box(new Rect(Input.mousePosition.x, Screen.height - Input.mousePosition.y + 20, Mathf.Clamp(newWidth, 50, 500), 30), tip);
        }
    }
}
