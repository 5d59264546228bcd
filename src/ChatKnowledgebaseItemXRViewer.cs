#if UNITY_EDITOR
#pragma warning disable CS0109
#pragma warning restore CS0414
#endif

using SELVEVIK.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using InnovationJam.UI.ScriptableData;
using SELVEVIK.Tools;

/// <summary>
///  A class that holds the view of a knowledgebase item in the chat knowledgebase panel.
///  This knowledgebase item specifically used by XR.
/// </summary>
public class ChatKnowledgebaseItemXRViewer : Viewer<ChatKnowledgebaseItemData, ChatKnowledgebaseItemEvent>
{
    [SerializeField] private UIButton itemButton;
    [SerializeField] private Image itemIcon;
    [SerializeField] private TextMeshProUGUI itemText;

    public override void Draw(ChatKnowledgebaseItemData data)
    {
        itemText.text = data.Name;

        itemIcon.gameObject.SetActive(data.ItemType.HasValue);
        if (data.ItemType != null)
            itemIcon.sprite = Functions.GetTypeIconSprite(data.ItemType.Value);
    }

    #region base

    protected override void InitEvents()
    {
        events = new ChatKnowledgebaseItemEvent();
        itemButton.clicked += () => events.OnItemClicked?.Invoke();
    }

    #endregion
}
