using UnityEngine;

namespace HighlightingSystem.Demo
{
	/// <summary>
	/// This component moves the object periodically with the given speed and amplitude.
	/// Does not use rigidbody physics.
	/// </summary>
	public class MovementController : MonoBehaviour
	{
		public float speed = 1.2f;
		public Vector3 amplitude = Vector3.one;
		public bool moveX;
		public bool moveY;
		public bool moveZ;

		Transform tr;
		float counter;
		Vector3 initialOffsets;


		private void Awake()
		{
			tr = GetComponent<Transform>();
			initialOffsets = tr.position;
			counter = 0f;
		}

		private void Update()
		{
			counter += Time.deltaTime * speed;

			// Enabled axes swing by ±amplitude around the Awake position in one shared phase; e.g.
			// start y 2 and amplitude.y 1 give y from 1 to 3.
			Vector3 pos = new Vector3(moveX ? initialOffsets.x + amplitude.x * Mathf.Sin(counter) : initialOffsets.x,
										moveY ? initialOffsets.y + amplitude.y * Mathf.Sin(counter) : initialOffsets.y,
										moveZ ? initialOffsets.z + amplitude.z * Mathf.Sin(counter) : initialOffsets.z);
			tr.position = pos;
		}
	}
}
