using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row in the inventory list; it forwards presses to the manager by index.
/// </summary>
public class InventoryListItem : MonoBehaviour
{
    public int Idx;
    public TextMeshProUGUI ObjectName;

    private InventoryItemData InventoryItemDataRef;

    public InventoryListManager InventoryListManagerRef;

    public Image ImageHolder;

    public void Init(InventoryItemData data)
    {
        ObjectName.text = data.ObjectName;
        ImageHolder.sprite = data.ObjectTextureRef;
        InventoryItemDataRef = data;

    }

    /// <summary>
    /// Idx is the position in the manager's AllInventoryListItems, not the position among visible
    /// rows.
    /// </summary>
    public void OnPressed()
    {
        InventoryListManagerRef.OnItemPressed(Idx);
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
