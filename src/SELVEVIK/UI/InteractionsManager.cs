/*
 * Builds a button for each operation of an InteractionModule under the operations panel taken from
 * DeviceUI, and routes presses back to that module's UnityEvents. Plain operations get a UIButton
 * whose Id drives OnButtonPressed. Toggle operations get a UIToggle wired to OnTogglePressed,
 * which inverts the FrontlineButton's isOn and hands the result to SetToggleState. SetToggleState
 * raises the static OnOperationToggle event and invokes OnToggleOn or OnToggleOff. It can also
 * update the toggle UI and, with toggle groups, switch off the other toggles in the same group.
 * Button Id, OperationButtons index and the module's operation index line up because all are
 * assigned in the same loop order.
 */
using System;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Managers;
using MaterialUI;
using UnityEngine;

namespace SELVEVIK.UI
{
  public class InteractionsManager : MonoBehaviour
  {
    public GameObject OperationParent;
    public FrontlineButton ButtonPrefab;
    public System.Collections.Generic.List<GameObject> OperationButtons;

    private FrontlineButton frontlineButton;
    private InteractionModule interactionModule;

    /// <summary>
    /// Subscribers receive the operation index, the new state and the name of the module's
    /// GameObject.
    /// </summary>
    public static event Action<int, bool, string> OnOperationToggle;

    private void Start()
    {
      // Replaces any inspector-assigned parent with the panel from DeviceUI.
      OperationParent = DeviceUI.instance.GetOperationsPanel();
    }

    public void CreateOperationUI(InteractionModule interactionModuleParam)
    {
      interactionModule = interactionModuleParam;

      // Old buttons are destroyed first, so indexes for the new module start again at 0.
      ResetList();

      // With a null module the comparison is against a null int?, which is false, so no buttons
      // are made.
      for (int i = 0; i < interactionModule?.OperationButtons.Length; i++)
      {
        // Instantiated with worldPositionStays true; the local rotation, scale and position are
        // reset just below.
        GameObject go = Instantiate(ButtonPrefab, OperationParent.transform, true).gameObject;
        frontlineButton = go.GetComponent<FrontlineButton>();
        bool isToggle = interactionModule.OperationButtons[i].IsToggle;
        frontlineButton.isToggle = interactionModule.OperationButtons[i].IsToggle;
        go.transform.localEulerAngles = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(true);
        UIButton t;
        UIToggle tog;

        if (!isToggle)
        {
          t = go.GetOrAddComponent<UIButton>();
          t.Id = i;

          frontlineButton.textRef.text = interactionModule.OperationButtons[i].Name;
        }
        else
        {
          tog = go.GetOrAddComponent<UIToggle>();
          // The runtime listener is added only when the prefab has no listeners assigned in the
          // inspector.
          if (tog.OnPressed.GetPersistentEventCount() == 0)
          {
            tog.OnPressed.AddListener(OnTogglePressed);
          }
          if (interactionModule.OperationButtons[i].DefaultOn)
          {
            if (frontlineButton)
              frontlineButton.isOn = true;
            else
              Debug.LogError("No toggle found on " + go.gameObject.name);
          }

          // The sync settings are copied only when SyncToScript is set on the operation.
          if (interactionModule.OperationButtons[i].ToggleEvents.SyncToScript)
          {
            tog.SyncToScript = interactionModule.OperationButtons[i].ToggleEvents.SyncToScript;
            tog.VarName = interactionModule.OperationButtons[i].ToggleEvents.VarName;
          }
        }

        OperationButtons.Add(go.gameObject);
      }
    }
    public void SetToggleState(int id, bool state, bool setUI = false)
    {
      if (state)
      {
        OnOperationToggle?.Invoke(id, true, interactionModule.gameObject.name);
        interactionModule.OperationButtons[id].ToggleEvents.OnToggleOn.Invoke();
        // Turning on resets the button label to the operation's name.
        OperationButtons[id].GetComponent<FrontlineButton>().textRef.text = interactionModule.OperationButtons[id].Name;
      }
      else
      {
        OnOperationToggle?.Invoke(id, false, interactionModule.gameObject.name);
        interactionModule.OperationButtons[id].ToggleEvents.OnToggleOff.Invoke();
      }
      
      if (setUI)
      {
        // setUI is true only from StopAllOperations in this class; buttons without a UIToggle are
        // skipped.
        UIToggle toggle = OperationButtons[id].GetComponent<UIToggle>();
        if (toggle)
        {
          toggle.SetUIState(state);
        }
      }


      if (interactionModule.UseToggleGroups)
      {
        foreach (GameObject operationButton in OperationButtons)
        {
          UIToggle toggle = operationButton.GetComponent<UIToggle>();
          // Any other toggle in this button's group is switched off and its OnToggleOff invoked,
          // even when this one is being turned off.
          if (toggle != null && toggle.ToggleGroupId == OperationButtons[id].GetComponent<UIToggle>().ToggleGroupId &&
              operationButton != OperationButtons[id])
          {
            toggle.ToggleRef.isOn = false;
            // The toggle's Id is the operation index, so it selects which module operation gets
            // OnToggleOff.
            int toggleId = toggle.Id;
            interactionModule.OperationButtons[toggleId].ToggleEvents.OnToggleOff.Invoke();
          }
        }
      }
    }

    public void OnTogglePressed(int id)
    {
      // The new state is the inverse of the FrontlineButton's current isOn.
      SetToggleState(id, !OperationButtons[id].GetComponent<FrontlineButton>().isOn);
    }

    public void StopAllOperations()
    {
      // i holds the count once; every index, toggle or plain, goes through SetToggleState with
      // false and setUI true.
      for (int i = OperationButtons.Count, l = 0; l < i; l++)
      {
        SetToggleState(l, false, true);
      }
    }

    public void SetToggle(int id, bool state)
    {
      if (OperationButtons == null)
      {
        return;
      }
      // Ids at or past the end of the list are ignored.
      if (id >= OperationButtons.Count)
      {
        return;
      }

      OperationButtons[id].GetComponent<FrontlineButton>().isOn = state;
      OnTogglePressed(id);
    }

    public void OnButtonPressed(int id)
    {
      // id is the UIButton.Id assigned when the buttons were built.
      interactionModule.OperationButtons[id].ButtonEvent.OnPressed.Invoke();
    }

    public void ResetList()
    {
      foreach (GameObject b in OperationButtons)
      {
        Destroy(b);
      }
      OperationButtons.Clear();
    }
  }
}
