/*
 * Declares a MonoBehaviour exposing a public static Instance field for global lookup.
 */
using UnityEngine;

public class FrontlineWorldAnchorManager : MonoBehaviour
{
    public static FrontlineWorldAnchorManager Instance;
}
