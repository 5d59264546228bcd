/*
 * Adds each configured button to the left-hand menu on Start and removes each one by its
 * ButtonName when the component is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class XRLoginHandMenuButtons : MonoBehaviour {
    [SerializeField] private XRHandMenuService xrHandMenuService;
    [SerializeField] private List<HandMenuButtonInfo> buttonsToAdd;

    private void Start() {
        foreach(var button in buttonsToAdd) {
            xrHandMenuService.AddButtonRequestToLeftHand(button);
        }
    }

    private void OnDestroy() {
        foreach(var button in buttonsToAdd) {
            xrHandMenuService.RemoveButtonFromLeftHand(button.ButtonName);
        }
    }
}
