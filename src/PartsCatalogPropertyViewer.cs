using System;
using TMPro;
using UnityEngine;

/// <summary>
///     A base class for properties.
/// </summary>
public abstract class PartsCatalogPropertyViewer<T> : MonoBehaviour
{
    [SerializeField] private TMP_Text propertyName;

    [SerializeField] protected RectTransform propertyInputTransform;

    /// <summary>
    /// Fired at end of edit, while OnValueUpdate fires on every keystroke.
    /// </summary>
    public Action<T> OnValueChanged; //Send only when the value is changed
    public Action<T> OnValueUpdate; //Continuously Update Local Value
    
    /// <summary>
    ///     The stored value of the property.
    /// </summary>
    public T value { get; protected set; }

    /// <summary>
    ///     Draw the property updating the storage value.
    /// </summary>
    protected abstract void DrawProperty(bool isValueNull);

    /// <summary>
    ///     Set the property value based on the passed variables.
    /// </summary>
    /// <param name="name">The display name of the property.</param>
    /// <param name="placeHolder">The display placeholder of the property when a value is not passed.</param>
    public virtual void SetProperty(string name, string placeHolder = "")
    {
        //Update property name
        propertyName.text = (name ?? "");
        // Passes true so the stored value stays as it is and the field draws as empty.
        SetValue(value, true);
    }
    // Call this function first to init all the property UI from overriden class
    // You HAVE TO inherit from this class and make your own because value is T
    public virtual void SetProperty(string name, T value, string placeHolder = "")
    {
        //Update property name
        propertyName.text = (name ?? "");
        SetValue(value);
    }

    /// <summary>
    /// When isItNull is true the stored value is left untouched and only the view is redrawn empty.
    /// </summary>
    public void SetValue(T value, bool isItNull = false)
    {
        if (!isItNull)
        {
            this.value = value == null ? default(T) : value;
        }

        DrawProperty(isItNull);
    }
}
