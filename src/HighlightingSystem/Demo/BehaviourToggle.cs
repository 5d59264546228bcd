/*
 * A coroutine started in Start loops with no end condition. Each pass waits a random delay from
 * the range and then flips target.enabled, skipping a null target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace HighlightingSystem.Demo
{
	/// <summary>
	/// This component makes the attached behaviour toggle periodically.
	/// </summary>
	public class BehaviourToggle : MonoBehaviour
	{
		public Behaviour target;
		public float delayMin = 1f;
		public float delayMax = 1f;


		private void Start()
		{
			StartCoroutine(ToggleRoutine());
		}

		/// <summary>
		/// Keeps both delays at zero or more and keeps delayMin at most delayMax, so min 3 and max
		/// 2 become 2 and 2.
		/// </summary>
		private void OnValidate()
		{
			if (delayMin < 0f) delayMin = 0f;
			if (delayMax < 0f) delayMax = 0f;
			if (delayMin > delayMax) delayMin = delayMax;
		}

		private IEnumerator ToggleRoutine()
		{
			while (true)
			{
				yield return new WaitForSeconds(Random.Range(delayMin, delayMax));
				Toggle();
			}
		}

		private void Toggle()
		{
			if (target != null)
			{
				target.enabled = !target.enabled;
			}
		}
	}
}
