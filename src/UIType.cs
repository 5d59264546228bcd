// types of UI elements
public enum UIType
{
    /// <summary>
    /// Catch-all for elements that are none of the listed built-in types.
    /// </summary>
    costum,
    Button,
    Toggle,
    Image,
    InputField,
    Scrollbar,
    ScrollRect,
    Dropdown,
    Slider,
    
}
