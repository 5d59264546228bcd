using System.Collections.Generic;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.UI;
using UnityEngine;

/// <summary>
/// Select prodceure mode mod before starting.
/// This script iterates over each module modes and instantiate a button for each modes.
/// </summary>
public class ProcedureModeSelector : MonoBehaviour
{
    public GameObject ProcedureModePrefab;
    public List<UIButton> ModButtons;
    
    void Start()
    {
        
    }
    
    void Update()
    {
        
    }

    public void ResetTransform()
    {
        transform.localEulerAngles = Vector3.zero;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;    
    }
    
    /// <summary>/// 
    /// For each procedure mod, spawn a button with proper names.
    /// The UIButton will hold the id for each mod.
    /// UIButton: 
    ///     Name
    ///     Id
    /// </summary>
    public void CreateOptions()
    {
        //first destroy old instaces 

        foreach(var button in ModButtons)
        {
            Destroy(button.gameObject);
        }
        ModButtons.Clear();

        for (int i = 0; i < ProcedureModsManager.AvailableProceduresMods.Length; i++)
        {
            var desc = ProcedureModsManager.AvailableProceduresMods[i];

            // Unselectable modes get no button, but the index i stays that of the full list.
            if(desc.Features.IS_UNSELECTABLE == true)
            {
                //DONT take in account this mod because it s not a selectable mod
                continue;
            }

            // Clones are placed beside the prefab under the same parent; the prefab itself stays
            // as the template.
            var newObj = Instantiate(ProcedureModePrefab, ProcedureModePrefab.transform.parent);
            newObj.SetActive(true); 
            newObj.transform.localEulerAngles = Vector3.zero; 
            newObj.transform.localPosition = Vector3.zero; 
            newObj.transform.localScale = Vector3.one;
  
            UIButton button = newObj.GetComponent<UIButton>();
            // Id is the index into AvailableProceduresMods, not the button's position.
            button.Id = i;
            if (button.ButtonHeaderTMP)
            {
                button.ButtonHeaderTMP.text = desc.Name;
            }

            ModButtons.Add(button);
        }
    }
}
