using System.Collections.Generic;
using UnityEngine;

namespace HighlightingSystem.Demo
{
	/// <summary>
	/// This component limits highlighting to the listed renderers while it is enabled.
	/// </summary>
	public class HighlighterFilterBasic : MonoBehaviour
	{
		public Highlighter highlighter;
		public List<Renderer> highlightableRenderers;


		private void OnEnable()
		{
			if (highlighter != null)
			{
				// Installed on enable and removed on disable, so the renderer limit applies only
				// while this component is enabled.
				highlighter.rendererFilter = Filter;
			}
		}

		private void OnDisable()
		{
			if (highlighter != null)
			{
				highlighter.rendererFilter = null;
			}
		}

		private bool Filter(Renderer renderer, List<int> submeshIndices)
		{
			if (!highlightableRenderers.Contains(renderer))
			{
				return false;
			}
			// Listed renderers append -1; any other renderer returns false.
			submeshIndices.Add(-1);
			return true;
		}
	}
}
