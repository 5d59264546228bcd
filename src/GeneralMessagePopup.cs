/*
 * Data and events for a general message popup: title, message, button labels, an optional input
 * field with its content type, character limit and validation, and a placement canvas or world
 * position. The confirm event carries a string.
 */
using SELVEVIK.UI;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GeneralMessagePopupData
{
    public string DeviceID;
    public string Title; 
    public string Message; 
    public string ConfirmationButtonText; 
    public string DeclineButtonText; 
    public string DefaultString = ""; 
    public string PlaceHolder;
    public bool HasInput = false;
    public TMP_InputField.ContentType InputFieldContentType;
    public int InputFieldCharactersLimit = 9;
    public Canvas Canvas;
    public Func<Vector3> GetWorldSpacePosition;
    public Func<string, bool> InputValidation;
}

public class GeneralMessagePopupEvents
{
    public Action<string> OnConfirmationButtonClicked;
    public Action OnCloseButtonClicked;
}
