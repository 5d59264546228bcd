using System.Collections.Generic;
using System.IO;
using Frontline.ScriptableData.Variables;
using TMPro;
using UnityEngine;

namespace Teldazo.Modules.WELSANIA
{
    /// <summary>
    /// One row on the upload page showing a file name and a delete button that removes that path
    /// from the shared list.
    /// </summary>
    public class DigitalTwinUploadItemViewer : MonoBehaviour
    {
        [SerializeField] private TeldazoText fileNameText;
        [SerializeField] private TeldazoButton deleteItemButton;
        
        [SerializeField] private ScriptableVariable<List<string>> pathsOfModelsToUpload;
        
        private string registeredFilePath;
        
        private void Awake()
        {
            deleteItemButton.clicked += OnDeleteItemButtonClicked;
        }

        public void Draw(string filePath)
        {
            fileNameText.text = Path.GetFileName(filePath);
            registeredFilePath = filePath;
        }

        private void OnDeleteItemButtonClicked()
        {
            // Remove drops only the first matching entry, so a duplicate path leaves one copy per
            // remaining row.
            pathsOfModelsToUpload.Value.Remove(registeredFilePath);
            pathsOfModelsToUpload.Notify();
            Destroy(gameObject);
        }
    }
}
