/*
 * Easy Save array type for SlicerContainer arrays; it uses whatever
 * ES3UserType_SlicerContainer.Instance holds at construction as its element type.
 */
namespace ES3Types
{
	public class ES3UserType_SlicerContainerArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_SlicerContainerArray() : base(typeof(global::SELVEVIK.UIData.SlicerContainer[]), ES3UserType_SlicerContainer.Instance)
		{
			Instance = this;
		}
	}
}
