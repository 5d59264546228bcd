/*
 * A coroutine started in Start loops with no end condition. Each pass waits a random delay from
 * the range and then flips the target's own active flag, skipping a null target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HighlightingSystem.Demo
{
	/// <summary>
	/// This component makes the attached game object toggle periodically.
	/// </summary>
	public class GameObjectToggle : MonoBehaviour
	{
		public GameObject target;
		public float delayMin = 1f;
		public float delayMax = 1f;
		

		private void Start()
		{
			StartCoroutine(ToggleRoutine());
		}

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
				// Random.Range on floats can return either bound, so equal delays give a fixed
				// period; for example, 1 and 1 give exactly 1 second.
				yield return new WaitForSeconds(Random.Range(delayMin, delayMax));
				Toggle();
			}
		}

		private void Toggle()
		{
			if (target != null)
			{
				target.SetActive(!target.activeSelf);
			}
		}
	}
}
