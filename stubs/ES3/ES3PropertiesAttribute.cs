// Stand-in for Easy Save 3 (ES3PropertiesAttribute): names the members an ES3UserType_* class
// stores. Not the real library.
using System;

[AttributeUsage(AttributeTargets.Class)]
public class ES3PropertiesAttribute : Attribute
{
    public readonly string[] members;

    public ES3PropertiesAttribute(params string[] members)
    {
        this.members = members;
    }
}
