/*
 * Declares an empty MonoBehaviour with no fields, state or behaviour of its own.
 */
using UnityEngine;

public class HideValveController : MonoBehaviour
{
}
