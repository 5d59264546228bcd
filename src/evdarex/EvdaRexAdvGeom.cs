namespace evdarex
{ 
	/// <summary>
	/// Holds no fields, so every instance is interchangeable with any other.
	/// </summary>
	public class EvdaRexAdvGeom
	{
		/// <summary>
		///  Constructor.
		/// </summary>
	    public EvdaRexAdvGeom()
	    {
	    }
	}
}
