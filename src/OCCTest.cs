/*
 * Editor context-menu helper that registers every MeshRenderer under this object with culling
 * controller 0, using full disable.
 */
using ELVIVEX.AdvancedCullingSystem.Dynamic;
using UnityEngine;

public class OCCTest : MonoBehaviour
{
	[ContextMenu("ADD   ")]
	void AddObects()
	{
		MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();

		foreach (var r in renderers)
		{
			DC_Controller.GetById(0).AddObjectForCulling(r,CullingMethod.FullDisable);
		}
	}

	// Update is called once per frame
	void Update()
	{
	}
}
