/*
 * Key kinds; KeyboardKey.OnPress handles only the first four and throws otherwise.
 */
using UnityEngine;

namespace HeathenEngineering.UIX
{
    public enum KeyboardKeyType
    {
        Character,
        Shift,
        Return,
        Backspace,
        Function,        
        Modifier,        
        WhiteSpace,      
    }
}
