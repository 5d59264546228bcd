/*
 * Command message with MessageId 4, a command name and arguments.
 */
using UnityEngine;

public class CommandMessage
{
    public int MessageId = 4;
    public string Command="";
    public string[] Args= new string[0];
}
