/*
 * Keeps three left-hand menu buttons in step with app state: a menu-unlock button added at start,
 * a close-3D button for the digital twin, and a close-procedure button for an open procedure. Each
 * close button has a bool flag recording whether it is currently added, so adds and removes stay
 * paired and a button is not added twice. The AR-placement flag can hide both close buttons. The
 * close actions raise the same events and page navigation used elsewhere for leaving the twin or a
 * procedure.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using Microsoft.MixedReality.Toolkit.UI;
using UnityEngine;
using UnityEngine.Events;
using Frontline.PagesSystem;

public class XRMainMenuHandMenuController : XRHandMenuButtonsController {
    [Header("Scriptables")]
    [SerializeField] private ScriptableVariable<bool> isXrMainUiVisible;
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpenVariable;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpenVariable;
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomOpen;
    [SerializeField] private ScriptableVariable<bool> isXRMainUILocked;
    [SerializeField] private ScriptableVariable<bool> isPlacingAr;
    [SerializeField] private ScriptableEventInvoker exitDigitalTwinEvent;
    [SerializeField] private ScriptableEventInvoker closeProcedureEvent;

    [Header("Textures")]
    [SerializeField] private Texture mainMenuLockTexture;
    [SerializeField] private Texture close3DTexture;
    [SerializeField] private Texture closeProcedureTexture;

    private HandMenuButtonInfo mainMenuLock;
    private HandMenuButtonInfo close3D;
    private HandMenuButtonInfo closeProcedure;
    private bool isMainMenuLockActive;
    private bool isClose3DActive;
    private bool isCloseProcedureActive;

    private void Start() {
        // All flags start false because no button has been added yet; the handlers below rely on
        // them to choose between adding and removing.
        isMainMenuLockActive = isClose3DActive = isCloseProcedureActive = false;
        mainMenuLock = new HandMenuButtonInfo {
            ButtonName = "Menu Lock Off",
            ButtonQuadIcon = mainMenuLockTexture,
            ButtonOnClickAction = ActionToUnityEvent(OnMenuLockPressed)
        };
        close3D = new HandMenuButtonInfo {
            ButtonName = "Close 3D",
            ButtonQuadIcon = close3DTexture,
            ButtonOnClickAction = ActionToUnityEvent(OnExit3DPressed)
        };
        closeProcedure = new HandMenuButtonInfo {
            ButtonName = "Close Procedure",
            ButtonQuadIcon = closeProcedureTexture,
            ButtonOnClickAction = ActionToUnityEvent(OnExitProcedurePressed)
        };
        // Subscriptions are made first, and the handlers are then called with the current values,
        // so the initial state and later changes go through the same logic.
        isDigitalTwinOpenVariable.Connect(this, OnIsDigitalTwinOpenChanged);
        isProcedureOpenVariable.Connect(this, OnIsProcedureOpenChanged);
        isPlacingAr.Connect(this, OnPlacingARChanged);
        AddButtonToLeftHand(mainMenuLock);
        OnIsDigitalTwinOpenChanged(isDigitalTwinOpenVariable.Value);
        OnIsProcedureOpenChanged(isProcedureOpenVariable.Value);
    }

    private void OnXRMainMenuVisibilityChanged(bool visibilityState) {
        if(visibilityState && !isMainMenuLockActive) {
            AddButtonToLeftHand(mainMenuLock);
            isMainMenuLockActive = true;
        }
        else if(!visibilityState) {
            RemoveButtonFromLeftHand(mainMenuLock.ButtonName);
            isMainMenuLockActive = false;
        }
    }

    private void OnPlacingARChanged(bool isPlacingAR) {
        // The close-3D button is hidden while AR is being placed or while the immersive room is
        // open.
        bool shouldShowExit3D = isPlacingAR || isImmersiveRoomOpen.Value;
        UpdateButtonHiddenState(shouldShowExit3D, ref isClose3DActive, close3D);

        // The close-procedure button is hidden while AR is being placed or when no procedure is
        // open; otherwise it is shown.
        bool shouldShowExitProcedure = isPlacingAR || !isProcedureOpenVariable.Value;
        UpdateButtonHiddenState(shouldShowExitProcedure, ref isCloseProcedureActive, closeProcedure);
    }

    /// <summary>
    /// The first argument means hide. True removes the button if its flag says it is added; false
    /// adds it if it is not. The flag is passed by ref so the caller's field is updated.
    /// </summary>
    private void UpdateButtonHiddenState(bool hideButton, ref bool isButtonActive, HandMenuButtonInfo button) {
        if(hideButton) {
            if(isButtonActive) {
                RemoveButtonFromLeftHand(button.ButtonName);
                isButtonActive = false;
            }
        }
        else if(!hideButton && !isButtonActive) {
            AddButtonToLeftHand(button);
            isButtonActive = true;
        }
    }

    private void OnIsDigitalTwinOpenChanged(bool isDigitalTwinOpen) {
        // The close-3D button is not added while the immersive room is open, but closing the twin
        // removes it whatever the flag says.
        if(isDigitalTwinOpen && !isClose3DActive && !isImmersiveRoomOpen.Value) {
            AddButtonToLeftHand(close3D);
            isClose3DActive = true;
        }
        else if(!isDigitalTwinOpen) {
            RemoveButtonFromLeftHand(close3D.ButtonName);
            isClose3DActive = false;
        }
    }

    private void OnIsProcedureOpenChanged(bool isProcedureOpen) {
        if(isProcedureOpen && !isCloseProcedureActive) {
            AddButtonToLeftHand(closeProcedure);
            isCloseProcedureActive = true;
        }
        else if(!isProcedureOpen) {
            RemoveButtonFromLeftHand(closeProcedure.ButtonName);
            isCloseProcedureActive = false;
        }
    }

    private void OnMenuLockPressed() {
        MainMenuControl.UnlockAllActiveMenusStatic();
    }

    private void OnExit3DPressed() {
        exitDigitalTwinEvent.Invoke();
    }

    /// <summary>
    /// Pops two pages when the twin is closed and otherwise leaves the procedure page group. Unlike
    /// ProcedureClosingController, it neither clears uploaded images nor exits the twin.
    /// </summary>
    private void OnExitProcedurePressed() {
        closeProcedureEvent.Invoke();
        if(!isDigitalTwinOpenVariable.Value) {
            PagesService.GoBack();
            PagesService.GoBack();
        }
        else {
            PagesService.GoBack(PageGroup.Procedure);
        }
    }
}
