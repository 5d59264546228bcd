/*
 * Acts as a shared asset through which any code can ask the hand menus to add, remove, clear or
 * update buttons without holding a reference to the menus. Each request method raises a private
 * delegate, and the request is dropped silently when nothing is connected. Menus connect by
 * passing a MonoBehaviour plus callbacks, and each callback is removed again when that behaviour's
 * destroy cancellation token fires. The right and left hands have separate add, remove and clear
 * delegates, while the update-by-name delegate is shared by both.
 */
#nullable enable
using System;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "XRHandMenuService", menuName = "SELVEVIK/XR/XRHandMenuService")]
public class XRHandMenuService : ScriptableObject
{
    #region Events

    /// <summary>
    /// Each delegate may hold several callbacks, and every connected listener receives every
    /// request.
    /// </summary>
    private Action<HandMenuButtonInfo>? AddButtonRightHandEvent;
    private Action<string>? RemoveButtonByNameRightHandEvent;

    private Action<HandMenuButtonInfo>? AddButtonLeftHandEvent;
    private Action<string>? RemoveButtonByNameLeftHandEvent;
    
    private Action<string, HandMenuButtonInfo>? UpdateButtonByNameEvent;

    private Action? RemoveAllButtonsFromRightHandEvent;
    private Action? RemoveAllButtonsFromLeftHandEvent;

    #endregion
    
    #region Request

    public void AddButtonRequestToRightHand(HandMenuButtonInfo info)
    {
        AddButtonRightHandEvent?.Invoke(info);
    }

    public void RemoveButtonFromRightHand(string buttonName)
    {
        RemoveButtonByNameRightHandEvent?.Invoke(buttonName);
    }

    public void AddButtonRequestToLeftHand(HandMenuButtonInfo info)
    {
        AddButtonLeftHandEvent?.Invoke(info);
    }

    public void RemoveButtonFromLeftHand(string buttonName)
    {
        RemoveButtonByNameLeftHandEvent?.Invoke(buttonName);
    }

    public void RemoveAllButtonsFromRightHand()
    {
        RemoveAllButtonsFromRightHandEvent?.Invoke();
    }

    public void RemoveAllButtonsFromLeftHand()
    {
        RemoveAllButtonsFromLeftHandEvent?.Invoke();
    }

    /// <summary>
    /// The first argument names the existing button to replace; the info passed in may carry a
    /// different name.
    /// </summary>
    public void UpdateButtonByName(string buttonName, HandMenuButtonInfo handMenuButtonInfo)
    {
        UpdateButtonByNameEvent?.Invoke(buttonName, handMenuButtonInfo);
    }

    #endregion

    #region Connect

    /// <summary>
    /// Connects only the update-by-name callback, which serves both hands.
    /// </summary>
    public void ConnectToGeneralEvents(MonoBehaviour monoBehaviour, Action<string, HandMenuButtonInfo> updateButtonByNameEvent)
    {
        ConnectUpdateButtonByNameEvent(monoBehaviour, updateButtonByNameEvent);
    }
    
    /// <summary>
    /// Connects all three right-hand callbacks against one behaviour's lifetime.
    /// </summary>
    public void ConnectToRightHandEvents(MonoBehaviour monoBehaviour, Action<HandMenuButtonInfo> addButtonRightHandEvent, Action<string> removeButtonByNameRightHandEvent, Action removeAllButtonsFromRightHandEvent)
    {
        ConnectAddButtonRightHandEvent(monoBehaviour, addButtonRightHandEvent);
        ConnectRemoveButtonByNameRightHandEvent(monoBehaviour, removeButtonByNameRightHandEvent);
        ConnectRemoveAllButtonsFromRightHandEvent(monoBehaviour, removeAllButtonsFromRightHandEvent);
    }

    public void ConnectToLeftHandEvents(MonoBehaviour monoBehaviour, Action<HandMenuButtonInfo> addButtonLeftHandEvent, Action<string> removeButtonByNameLeftHandEvent, Action removeAllButtonsFromLeftHandEvent)
    {
        ConnectAddButtonLeftHandEvent(monoBehaviour, addButtonLeftHandEvent);
        ConnectRemoveButtonByNameLeftHandEvent(monoBehaviour, removeButtonByNameLeftHandEvent);
        ConnectRemoveAllButtonsFromLeftHandEvent(monoBehaviour, removeAllButtonsFromLeftHandEvent);
    }

    /// <summary>
    /// Unity cancels destroyCancellationToken when the behaviour is destroyed, and the registered
    /// removal then runs. Because this asset can outlive the scene's behaviours, the removal keeps
    /// it from calling into destroyed objects. Connecting the same callback twice adds it twice,
    /// and each of the two registrations removes one copy.
    /// </summary>
    private void ConnectAddButtonRightHandEvent(MonoBehaviour monobehaviour, Action<HandMenuButtonInfo> callback)
    {
        AddButtonRightHandEvent += callback;
        monobehaviour.destroyCancellationToken.Register(() => AddButtonRightHandEvent -= callback);
    }

    private void ConnectRemoveButtonByNameRightHandEvent(MonoBehaviour monobehaviour, Action<string> callback)
    {
        RemoveButtonByNameRightHandEvent += callback;
        monobehaviour.destroyCancellationToken.Register(() => RemoveButtonByNameRightHandEvent -= callback);
    }

    private void ConnectRemoveAllButtonsFromRightHandEvent(MonoBehaviour monobehaviour, Action callback)
    {
        RemoveAllButtonsFromRightHandEvent += callback;
        monobehaviour.destroyCancellationToken.Register(() => RemoveAllButtonsFromRightHandEvent -= callback);
    }

    private void ConnectAddButtonLeftHandEvent(MonoBehaviour monobehaviour, Action<HandMenuButtonInfo> callback)
    {
        AddButtonLeftHandEvent += callback;
        monobehaviour.destroyCancellationToken.Register(() => AddButtonLeftHandEvent -= callback);
    }

    private void ConnectRemoveButtonByNameLeftHandEvent(MonoBehaviour monobehaviour, Action<string> callback)
    {
        RemoveButtonByNameLeftHandEvent += callback;
        monobehaviour.destroyCancellationToken.Register(() => RemoveButtonByNameLeftHandEvent -= callback);
    }
    
    private void ConnectRemoveAllButtonsFromLeftHandEvent(MonoBehaviour monobehaviour, Action callback)
    {
        RemoveAllButtonsFromLeftHandEvent += callback;
        monobehaviour.destroyCancellationToken.Register(() => RemoveAllButtonsFromLeftHandEvent -= callback);
    }

    private void ConnectUpdateButtonByNameEvent(MonoBehaviour monobehaviour, Action<string, HandMenuButtonInfo> callback)
    {
        UpdateButtonByNameEvent += callback;
        monobehaviour.destroyCancellationToken.Register(() => UpdateButtonByNameEvent -= callback);
    }

    #endregion
}

/// <summary>
/// Describes one hand menu button. ButtonName is the key that remove and update requests match on,
/// and the icon and click action may be null.
/// </summary>
[Serializable]
public class HandMenuButtonInfo
{
    public string ButtonName;
    public Texture? ButtonQuadIcon;
    public UnityEvent? ButtonOnClickAction;
}
