/*
 * Declares many small event asset types, most of them with a string argument. Each fixes the
 * argument types of a ScriptableEvent base, so its Event can be created as an asset from the
 * Create menu and shared by reference. Menu paths containing a slash, such as those starting with
 * Event<String..., place entries inside a shared submenu. Where fileName is given, it sets the
 * default name of the new asset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Frontline.ScriptableData.Events
{
    /// <summary>
    /// Declared over four bool parameters, so handlers and invokers must supply four values.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptable Events/Event<bool, bool, bool>")]
    public class ScriptableTripleBoolEvent : ScriptableEvent<bool, bool, bool, bool> { }

    [CreateAssetMenu(menuName = "Scriptable Events/Event<Transform, bool>")]
    public class ScriptableTransformBoolEvent : ScriptableEvent<Transform, bool> { }
    
    /// <summary>
    /// Handlers take a Transform followed by an int.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptable Events/Event<Transform, int>")]
    public class ScriptableTransformIntEvent : ScriptableEvent<Transform, int> { }

    [CreateAssetMenu(menuName = "Scriptable Events/Event<Vector3.../Event<Vector3>")]
    public class ScriptableVector3Event : ScriptableEvent<Vector3> { }

    [CreateAssetMenu(menuName = "Scriptable Events/Event<String.../Event<String, Color, bool>")]
    public class ScriptableStringColorBoolEvent : ScriptableEvent<string, Color, bool> { }
    
    [CreateAssetMenu(menuName = "Scriptable Events/Event<String, Color>")]
    public class ScriptableStringColorEvent : ScriptableEvent<string, Color> { }
    
    [CreateAssetMenu(fileName = "New Scriptable String and Bool Event", menuName = "Scriptable Events/Event<string,bool>")]
    public class ScriptableStringBoolEvent : ScriptableEvent<string, bool> { }
    
    [CreateAssetMenu(menuName = "Scriptable Events/Event<string, float>")]
    public class ScriptableStringFloatEvent : ScriptableEvent<string, float> { }
    
    /// <summary>
    /// GameObject arguments arrive as references, and a destroyed one compares equal to null under
    /// Unity's == overload.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptable Events/Event<String.../Event<string,GameObject>")]
    public class ScriptableStringGameObjectEvent : ScriptableEvent<string, GameObject> { }
    
    [CreateAssetMenu(menuName = "Scriptable Events/Event<String.../Event<String,int>")]
    public class ScriptableStringIntEvent : ScriptableEvent<string, int> { }
    
    /// <summary>
    /// The List is passed by reference, so a handler that changes it also changes what later
    /// handlers see.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptable Events/Event<List<.../Event<List<string>>")]
    public class ScriptableStringListEvent : ScriptableEvent<List<string>> { }

    [CreateAssetMenu(fileName = "New Scriptable String List And List Event", menuName = "Scriptable Events/Event<List<string>, string>")]
    public class ScriptableStringListAndListEvent : ScriptableEvent<List<string>, string> { }

    [CreateAssetMenu(fileName = "New Scriptable String Event", menuName = "Scriptable Events/Event<string>")]
    public class ScriptableStringEvent : ScriptableEvent<string> { }
    
    [CreateAssetMenu(menuName = "Scriptable Events/Event<String.../Event<String, RectTransform Event>")]
    public class ScriptableStringRectTransformEvent : ScriptableEvent<string, RectTransform> { }
    
    /// <summary>
    /// Its second argument is a Texture2D, so handlers take a string and a Texture2D.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptable Events/Event<String.../Event<string,sprite>")]
    public class ScriptableStringSpriteEvent : ScriptableEvent<string, Texture2D> { }
    
    /// <summary>
    /// Handlers receive two strings followed by an int.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptable Events/Event<string, string, int>")]
    public class ScriptiableStringStringIntEvent : ScriptableEvent<string, string, int> { }
    
    [CreateAssetMenu(menuName = "Scriptable Events/Event<string, string>")]
    public class ScriptiableStringStringEvent : ScriptableEvent<string, string> { }
    
}
