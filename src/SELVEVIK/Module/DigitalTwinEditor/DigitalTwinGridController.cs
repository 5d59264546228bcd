/*
 * Shows or hides the editor grid object by following a shared enabled flag. That flag is driven by
 * whether the digital twin editor is open, so opening the editor turns the grid on and closing it
 * turns the grid off.
 */
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using UnityEngine;

namespace SELVEVIK.Module.DigitalTwinEditor
{
    public class DigitalTwinGridController : MonoBehaviour
    {
        [SerializeField] private Transform grid;
        
        [SerializeField] private ScriptableVariable<bool> isDigitalTwinGridEnabled;
        [SerializeField] private ScriptableVariable<bool> isDigitalTwinEditorOpen;

        private void Awake()
        {
            InitEvents();
            // This runs after the listeners are connected, so the grid starts out disabled
            // whatever value the asset held before.
            isDigitalTwinGridEnabled.Value = false;
        }

        private void InitEvents()
        {
            isDigitalTwinGridEnabled.Connect(this, OnGridEnabledChanged);
            isDigitalTwinEditorOpen.Connect(this, OnEditorOpenChanged);
        }
        
        private void OnEditorOpenChanged(bool state)
        {
            isDigitalTwinGridEnabled.Value = state;
        }
        
        private void OnGridEnabledChanged(bool state)
        {
            grid.gameObject.SetActive(state);
        }
    }
}
