using SELVEVIK;
using UnityEngine;
using SELVEVIK.Managers.Panelmanager;

/// <summary>
/// Shows the 3D keyboard attached to a target object and hides it again.
/// </summary>
public class Keyboard3DManager : Panel
{
    /// <summary>
    /// Keeps the keyboard following the target while IsAttach is true.
    /// </summary>
    public AttachToObject AttachToObjectObj;

    private void Awake()
    {
        // Starts hidden and detached until ShowKeyobard is called.
        HideKeyboard();
    }

    public void ShowKeyobard(GameObject AttachTo)
    {
        //Shows keyboard in Place
        OpenPanel();
        // Target is set before attaching, so following starts with the new object.
        AttachToObjectObj.AttachedToObject = AttachTo.transform;
        AttachToObjectObj.IsAttach = true;
    }

    public void HideKeyboard()
    {
        //Hides keyboard from scene
        ClosePanel();
        AttachToObjectObj.IsAttach = false;
    }
}
