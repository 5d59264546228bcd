/*
 * Records one list tag and the character index where it occurs.
 */
using System;
#pragma warning disable 1591
[Serializable]
public class BulletsAndLists
{
    public string Key;
    public int Location;
    
    public BulletsAndLists(string key, int location)
    {
        Key = key;
        Location = location;
    }
}
