using UnityEngine;

namespace HighlightingSystem.Demo
{
	/// <summary>
	/// This component rotates the object on each Update call with the given speed.
	/// Does not use rigidbody physics.
	/// </summary>
	public class RotationController : MonoBehaviour
	{
		public float speedX = 20;
		public float speedY = 40;
		public float speedZ = 80;
		
		Transform tr;


		private void Awake()
		{
			tr = GetComponent<Transform>();
		}

		private void Update()
		{
			// Speeds are degrees per second on each axis; multiplying by deltaTime keeps the spin
			// rate independent of frame rate.
			tr.Rotate(speedX * Time.deltaTime, speedY * Time.deltaTime, speedZ * Time.deltaTime);
		}
	}
}
