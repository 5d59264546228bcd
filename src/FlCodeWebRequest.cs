/*
 * An extension that registers nothing, because it does not override Register.
 */
using UnityEngine;

public class FlCodeWebRequest : FLCodeExtension
{
    
}
