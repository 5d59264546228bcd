/*
 * A media library entry: Init shows a library item's name and thumbnail and stores its model id,
 * and a click asks the assigned VirtualRoomModelLibrary to create that model.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class VirtualRoomMediaLibraryUIItem : MonoBehaviour
{
    public int ModelId;
    public VirtualRoomLibItem VirtualRoomLibItemRef;
    public VirtualRoomModelLibrary VirtualRoomModelLibraryRef;
    public RawImage ImageHolder;
    public TextMeshProUGUI NameHolder;

    public void Init(VirtualRoomLibItem itemRef, int id)
    {
        VirtualRoomLibItemRef = itemRef;
        NameHolder.text = itemRef.ItemName;
        ImageHolder.texture = itemRef.ObjectImg.texture;
        ModelId = id;
    }

    public void OnClick()
    {
        VirtualRoomModelLibraryRef.CreateItem(ModelId);
    }
}
