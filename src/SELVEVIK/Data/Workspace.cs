/*
 * Identifies a workspace by Name, with a DisplayName for showing; equality, hashing, string
 * conversion and ToString all use Name alone, so values with different display names are equal.
 * Operators also compare directly with plain strings.
 */
using System;

namespace SELVEVIK.Data
{
    public struct Workspace : IEquatable<Workspace>
    {
        public string Name;
        public string DisplayName;

        public Workspace(string name, string displayName)
        {
            Name        = name;
            DisplayName = displayName;
        }

        public Workspace(string name)
        {
            // The display name defaults to the name itself.
            Name        = name;
            DisplayName = name;
        }

        public static implicit operator string(Workspace workspace)
        {
            return workspace.Name;
        }

        public bool Equals(Workspace other)
        {
            // Ordinal comparison of Name; a default Workspace has a null Name, so this and
            // GetHashCode throw NullReferenceException on it.
            return Name.Equals(other.Name);
        }

        public override bool Equals(object obj)
        {
            // Also true for a string equal to Name, e.g. new Workspace("lab", "Lab
            // Team").Equals("lab") is true.
            return obj is string s && Name.Equals(s) || obj is Workspace other && Equals(other);
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }

        public static bool operator ==(Workspace left, Workspace right)
        {
            return left.Equals(right);
        }

        public static bool operator ==(string left, Workspace right)
        {
            // Uses string equality, so a null Name compares without throwing.
            return left == right.Name;
        }

        public static bool operator ==(Workspace left, string right)
        {
            return left.Name == right;
        }

        public static bool operator !=(Workspace left, Workspace right)
        {
            return !left.Equals(right);
        }

        public static bool operator !=(string left, Workspace right)
        {
            return left != right.Name;
        }

        public static bool operator !=(Workspace left, string right)
        {
            return left.Name != right;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
