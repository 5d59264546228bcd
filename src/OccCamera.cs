using ELVIVEX.AdvancedCullingSystem.Dynamic;
using UnityEngine;

public class OccCamera : MonoBehaviour
{
	public Camera Cam;

	[ContextMenu("Add Camera")]
	public void AddCameras()
	{
		DC_Controller.GetById(0).AddCamera(Cam,1000);
	}
	
	// Start is called before the first frame update
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{
	}
}
