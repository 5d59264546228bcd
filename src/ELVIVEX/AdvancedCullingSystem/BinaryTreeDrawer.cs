/*
 * Draws each tree node's bounds as a wire-cube gizmo in Color, visiting a node before its left
 * subtree and then its right subtree.
 */
using UnityEngine;

namespace ELVIVEX.AdvancedCullingSystem
{
	public class BinaryTreeDrawer
	{
		public Color Color { get; set; }

		public void DrawTreeGizmos(BinaryTreeNode root)
		{
			if(root == null)
				return;

			Bounds bounds = root.Bounds;
			Gizmos.color = Color;
			Gizmos.DrawWireCube(bounds.center, bounds.size);

			DrawTreeGizmos(root.GetLeft());
			DrawTreeGizmos(root.GetRight());
		}
	}
}
