// Stand-in for the Mixed Reality Toolkit's extension methods on engine objects
// (Microsoft.MixedReality.Toolkit): the null check the scripts call.
namespace Microsoft.MixedReality.Toolkit
{
    public static class UnityObjectExtensions
    {
        /// <summary>True for null and for an engine object that was destroyed (its == operator is asked).</summary>
        public static bool IsNull<T>(this T obj) where T : class => obj == null || obj.Equals(null);
    }
}
