/*
 * Holds an inspector-assigned command category and parent transform that other code reads but
 * cannot reassign.
 */
using UnityEngine;

public class VoiceCommandCategory : MonoBehaviour
{
    [field: SerializeField]
    public CommandCategory CommandCategory { get; private set; }

    [field: SerializeField]
    public Transform Parent { get; private set; }
}
