/*
 * Holds an inventory entry's name, sprite, selection event and enabled flag, and renames its game
 * object to that name.
 */
using UnityEngine;
using UnityEngine.Events;

public class InventoryItemData : MonoBehaviour
{
    public string ObjectName;
    public Sprite ObjectTextureRef;

    public UnityEvent OnSelected;

    public bool IsEnabled = true;

    private void Start()
    {
        gameObject.name = ObjectName;
    }
}
