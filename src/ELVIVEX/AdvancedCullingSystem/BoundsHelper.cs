/*
 * Adds a Bounds containment test that passes when both corners of the target lie inside.
 */
using UnityEngine;

namespace ELVIVEX.AdvancedCullingSystem
{
	public static class BoundsHelper
	{
		public static bool Contains(this Bounds bounds, Bounds target)
		{
			return bounds.Contains(target.min) && bounds.Contains(target.max);
		}
	}
}
