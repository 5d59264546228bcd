/// <summary>
/// Shows one popup dialog at a time. While IsPopupOpen is set, each request is copied into a
/// PopupDialogQeueItem and appended to QeueItems. Otherwise the request goes to the existing
/// PopupDialog.instance. If there is none, the "PopupDialogCanvas" resource is loaded and
/// instantiated, and the instance is read again afterwards. IsPopupOpen and QeueItems are static
/// state shared by every caller; this class reads the flag but never sets it and never removes
/// queued items.
/// </summary>
public static class PopupDialogManager
{
    public static UnityEngine.GameObject XRDialogPrefabFar;
    public static UnityEngine.GameObject XRDialogPrefabNear;
    /// <summary>
    /// Show only reads this flag to choose between queueing and displaying, so whatever opens and
    /// closes the dialog has to keep it current.
    /// </summary>
    public static bool IsPopupOpen = false;
    /// <summary>
    /// Requests made while a popup is open are appended here in call order.
    /// </summary>
    public static System.Collections.Generic.List<PopupDialogQeueItem> QeueItems = new System.Collections.Generic.List<PopupDialogQeueItem>();
    
    public static void Show(string text, string okBtnText, UnityEngine.Events.UnityAction<bool, string> onOkClickedCb, string cancelBtnText, UnityEngine.Events.UnityAction<bool> onCancelClickedCb, string checkboxText = null, string inputText = null, bool isBlocking = true, bool onlyAlphabet = false, bool dontShowInput = false, params System.ValueTuple<string, string>[] links)
    {
        if (IsPopupOpen)
        {
            var popupQeueItem = new PopupDialogQeueItem();
            popupQeueItem.text = text;
            popupQeueItem.okBtnText = okBtnText;
            popupQeueItem.onOkClickedCb = onOkClickedCb;
            popupQeueItem.cancelBtnText = cancelBtnText;
            popupQeueItem.onCancelClickedCb = onCancelClickedCb;
            popupQeueItem.checkboxText = checkboxText;
            popupQeueItem.inputText = inputText;
            popupQeueItem.isBlocking = isBlocking;
            popupQeueItem.onlyAlphabet = onlyAlphabet;
            QeueItems.Add(popupQeueItem);
        }
        else
        {
            PopupDialog popup = null;
            if (PopupDialog.instance)
            {
                popup = PopupDialog.instance;
            }
            else
            {
                UnityEngine.Debug.Log("Creating popup canvas");
                // Resources.Load returns null when no resource has that name, which leads to the
                // error log below, and the request is not shown.
                var popupCanvasPref = UnityEngine.Resources.Load("PopupDialogCanvas");
                if (popupCanvasPref)
                {
                    // The popup is taken from PopupDialog.instance, not from the returned clone;
                    // if that is still unset after instantiation, popup stays null.
                    if (UnityEngine.Object.Instantiate(popupCanvasPref))
                    {
                        popup = PopupDialog.instance;
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("Unable to instantiate popup gameobj");
                    }
                }
                else
                {
                    UnityEngine.Debug.LogError("Unable to load popup resource");
                }
            }

            // A null popup here means loading or instantiation failed or no instance was set; the
            // request is then neither shown nor queued.
            if (popup)
            {
                popup.Show(text, okBtnText, onOkClickedCb, cancelBtnText, onCancelClickedCb, checkboxText, inputText, isBlocking, false, dontShowInput, links);
                
            }
        }
    }
}
