/// <summary>
/// A utility class with static memory reporting functions.
/// </summary>
public class iosMemCheck
{
    /// <summary>
    /// Function that is called from Unity as is (from c#) and returns memory used as an int number.
    /// </summary>
    public static int Report_memory()
    {
		// Always returns 0, so callers get no real usage figure from this method.
		return 0;
   }

	/// <summary>
	/// Returns 0 on every call, never an actual amount of free memory.
	/// </summary>
	public static int GetAvailableMemory() {
		return 0;
	}
}
