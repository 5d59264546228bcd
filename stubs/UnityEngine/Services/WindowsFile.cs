// Stand-in for the Unity engine (UnityEngine.Windows.File): the project only names it in using
// aliases, so it holds nothing.
namespace UnityEngine.Windows
{
    public static class File
    {
    }
}
