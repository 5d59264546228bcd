/*
 * Serializes SkinnedMeshRenderer arrays through ES3UserType_SkinnedMeshRenderer, whose Instance
 * must already be set.
 */
using UnityEngine;
using UnityEngine.Scripting;

namespace ES3Types
{
	public class ES3UserType_SkinnedMeshRendererArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_SkinnedMeshRendererArray() : base(typeof(UnityEngine.SkinnedMeshRenderer[]), ES3UserType_SkinnedMeshRenderer.Instance)
		{
			Instance = this;
		}
	}
}
