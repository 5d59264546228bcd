/*
 * Empty class that declares the MessageBase type with no members.
 */
using UnityEngine;

public class MessageBase
{
}
