/*
 * Opens a media procedure by making it the active procedure and then raising the open-media event
 * with it, so the variable is already set when listeners run.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Services/Media Opening Service")]
public class MediaOpeningService : ScriptableObject, IItemOpeningService
{
    [SerializeField] private ScriptableEventInvoker<Procedure> openMediaEvent;
    [SerializeField] private ScriptableVariable<Procedure> activeProcedure;

    public void OpenItem(Procedure media)
    {
        activeProcedure.Value = media;
        openMediaEvent.Invoke(media);
    }
}
