/*
 * Builds one button or toggle per entry in the active device's interaction module operation list
 * and routes presses back to that entry's events. CreateOperationUI must run before the press
 * handlers, because they look up both the UI object and the operation entry by the same index.
 * Toggle presses fire an on or off event, and when toggle groups are enabled they also switch off
 * every other toggle in the same group.
 */
using MaterialUI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InteractionsManager : MonoBehaviour
{
    public Transform OperationParent;
    public GameObject ButtonPrefab;
    public GameObject TogglePrefab;

    /// <summary>
    /// Each object's position in this list matches its operation index i, which the press handlers
    /// rely on.
    /// </summary>
    public List<GameObject> OperationButtons = new List<GameObject>();
    public DeviceManager DeviceManager;


    public void CreateOperationUI() {
        // Falls back to the singleton when no DeviceManager was assigned.
        if (!DeviceManager)
        {
            DeviceManager = DeviceManager.Instance;
        }
        // Old UI objects are destroyed first, so rebuilding for another device does not stack new
        // buttons on old ones.
        ResetList();
        for (int i = 0; i < DeviceManager.ActiveDevice.InteractionModule.OperationButtons.Length; i++)
        {
            GameObject btn;
            
            if (DeviceManager.ActiveDevice.InteractionModule.OperationButtons[i].IsToggle)
                btn = Instantiate(TogglePrefab);
            else
                btn = Instantiate(ButtonPrefab);
            
            // Setting the parent this way keeps the world transform, so local scale and position
            // are reset afterwards to sit the object at the parent's origin and scale.
            btn.transform.parent = OperationParent;
            btn.transform.localScale = Vector3.one;
            btn.transform.localPosition = Vector3.zero;

            btn.gameObject.SetActive(true);

            UIButton uIButton = btn.GetComponent<UIButton>();
            // The Id is the index that identifies this operation when the UI reports a press.
            uIButton.Id = i;
            uIButton.ButtonHeader.text = DeviceManager.ActiveDevice.InteractionModule.OperationButtons[i].Name;

            if (DeviceManager.ActiveDevice.InteractionModule.OperationButtons[i].IsToggle)
            {
                if(DeviceManager.ActiveDevice.InteractionModule.OperationButtons[i].DefaultOn)
                    btn.GetComponent<Toggle>().isOn = true;
                
                // Sync settings are copied only when enabled; otherwise the component keeps the
                // prefab's values.
                if(DeviceManager.ActiveDevice.InteractionModule.OperationButtons[i].ToggleEvents.SyncToScript)
                {
                    btn.GetComponent<UIToggle>().SyncToScript = DeviceManager.ActiveDevice.InteractionModule.OperationButtons[i].ToggleEvents.SyncToScript;
                    btn.GetComponent<UIToggle>().VarName = DeviceManager.ActiveDevice.InteractionModule.OperationButtons[i].ToggleEvents.VarName;
                }
            }

            OperationButtons.Add(btn);
        }
    }

    public void OnTogglePressed(int id)
    {
        Debug.Log(id);
        // Reads the toggle's state as it is now, so turning a toggle on fires OnToggleOn.
        if (OperationButtons[id].GetComponent<Toggle>().isOn) {
            // send true

            DeviceManager.ActiveDevice.InteractionModule.OperationButtons[id].ToggleEvents.OnToggleOn.Invoke();
        }
        else {
            // send false

            DeviceManager.ActiveDevice.InteractionModule.OperationButtons[id].ToggleEvents.OnToggleOff.Invoke();
        }

        // update all in group
        if (DeviceManager.ActiveDevice.InteractionModule.UseToggleGroups) {
            // Every other toggle with the same group id is forced off, and its OnToggleOff fires
            // even if it was already off; plain buttons lack UIToggle and are skipped.
            foreach (GameObject toggle in OperationButtons) {
                // check if in same group 
                if (toggle.GetComponent<UIToggle>() && toggle.GetComponent<UIToggle>().ToggleGroupId == OperationButtons[id].GetComponent<UIToggle>().ToggleGroupId && toggle != OperationButtons[id]) {

                    // toggle the toggle off
                    toggle.GetComponent<UIToggle>().ToggleRef.isOn = false;

                    // get the toggle id
                    int _id = toggle.GetComponent<UIToggle>().Id;
                    DeviceManager.ActiveDevice.InteractionModule.OperationButtons[_id].ToggleEvents.OnToggleOff.Invoke();

                }
            }
        }
    }

    public void OnButtonPressed(int id)
    {
        DeviceManager.ActiveDevice.InteractionModule.OperationButtons[id].ButtonEvent.OnPressed.Invoke();
    }

    public void ResetList() {
        foreach (var item in OperationButtons) {
            // Destroy removes the objects only at the end of the frame, but the list is emptied at
            // once.
            Destroy(item);
        }
        OperationButtons.Clear();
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
