/*
 * Declares an empty component that adds no fields or behaviour.
 */
using SELVEVIK.Static;
using UnityEngine;

public class ValveController : MonoBehaviour
{
}
