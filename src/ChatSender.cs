/*
 * Serializable chat sender. GetFullNameOrGuest returns "Name LastName", only Name when LastName is
 * empty, or "Guest" when both are empty.
 */
using SELVEVIK.Data;
using System;

[Serializable]
public class ChatSender
{
    public string id;
    public string Name;
    public string LastName;
    
    public string GetFullNameOrGuest()
    {
        if (string.IsNullOrEmpty(LastName))
        {
            if (string.IsNullOrEmpty(Name))
            {
                return "Guest";
            }
            
            return Name;

        }
        
        
        return $"{Name} {LastName}";
    }
}
