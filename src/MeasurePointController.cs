/*
 * Lets the mouse hover over, select, drag and delete a measurement point. Hovering enlarges the
 * child sphere. A click with the MoveRight hotkey held raises deletion; a plain click selects.
 * Selecting starts a coroutine that drags the point along the surface under the cursor while the
 * left button is held, and mouse-up unselects. Awake fetches two global scriptable variables: one
 * blocks the camera while a point is selected, the other gives the selection outline colour.
 * Deleting only raises OnPointDeleted and shows a toast; the object is not destroyed here.
 */
using DG.Tweening;
using SELVEVIK.Managers;
using System;
using System.Collections;
using UnityEngine;
using SELVEVIK.FunctionalPatterns;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;

public class MeasurePointController : MonoBehaviour
{
	/// <summary>
	/// Must be assigned before the first Update, which invokes it every frame with no null check.
	/// </summary>
	public Func<bool> CanEdit;

	private ScriptableVariable<bool> blockCameraMovement;
	private ScriptableVariable<Color> selectionColor;

	[HideInInspector]
	public Camera mainCamera;

	public event Action OnPointSelected;
	public event Action OnPointDeleted;

	public LayerMask rayCastLayerMask;
	public int originalLayer;

	private bool isHovered, isHighlighted;
	private bool isSelected;
	private Color deleteHighlightColor = Color.red;

	private GameObject pointSphere;
	private Vector3 originalScale = Vector3.one;
	private Vector3 enlargedScale = Vector3.one * 4;
	/// <summary>
	/// Offset along the hit surface normal keeps the point just above the surface instead of inside
	/// it.
	/// </summary>
	private readonly float normalOffset = 0.01f;

	private void Awake()
	{
		// The first child is taken as the visible sphere that is scaled and highlighted.
		pointSphere = transform.GetChild(0).gameObject;

		GlobalScriptableData.GetScriptableVariable<bool>("Block Camera Movement").Match(variable =>
		{
		  blockCameraMovement = variable;
		}, () =>
		{
		  Debug.LogError("Block Camera Movement variable not found in 'Global Scriptable Data'");
		});

	  GlobalScriptableData.GetScriptableVariable<Color>("Digital Twin Selection Color").Match(variable =>
		{
		  selectionColor = variable;
		}, () =>
		{
		  Debug.LogError("Digital Twin Selection Color variable not found in 'Global Scriptable Data'");
		});

		// Saved so that Unselect can restore the children's layers after Select moves them to
		// XR_Raycast.
		originalLayer = gameObject.layer;
	}

	private void Update()
	{
		if (!CanEdit.Invoke()) return;

		if (Input.GetKey(KeyCode.Backspace) && isSelected)
		{
			DeletePoint();
		}

		// Holding MoveRight while hovering previews deletion with a red outline; once hover ends,
		// the else branch clears it.
		if (isHovered && HotkeyManager.IsKey(HotKey.MoveRight))
		{
			HighlightObject(pointSphere, deleteHighlightColor);
		}
		else if (!isHovered && isHighlighted)
		{
			UnhighlightPoint(pointSphere);
		}
	}

	private void OnMouseEnter()
	{
		isHovered = true;
		ScaleObjectAndMaintainColliderSize(enlargedScale);
	}


	private void OnMouseExit()
	{
		// A selected point keeps its hover state and enlarged size while it is dragged off under
		// the cursor.
		if (isSelected) return;
		isHovered = false;

		ScaleObjectAndMaintainColliderSize(originalScale);
		UnhighlightPoint(gameObject);
	}


	private void OnMouseUp()
	{
		Unselect();
	}

	private void ScaleObjectAndMaintainColliderSize(Vector3 targetScale)
	{
		pointSphere.transform.DOScale(targetScale, 0.1f);
	}

	private void OnMouseDown()
	{
		if (HotkeyManager.IsKey(HotKey.MoveRight))
		{
			DeletePoint();
			return;
		}
		Select();
	}

	private IEnumerator MovementRoutine()
	{
		while (true)
		{
			yield return null;

			if (Input.GetMouseButton(0))
			{
				Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
				if (Physics.Raycast(ray, out RaycastHit hit, 1000, rayCastLayerMask))
				{
					// A factor of 0.5 halves the remaining distance each frame: from 2 units away,
					// the point is 1 away after one frame and 0.5 after two.
					transform.position = Vector3.Lerp(transform.position, hit.point + hit.normal * normalOffset, 0.5f);
				}
			}
		}
	}
	public void Select(bool isCreated = false)
	{
		// Returns when the point is already selected or when isCreated is true.
		if (isSelected | isCreated) return;

		isSelected = true;

		StaticFunctions.ChangeChildLayers(LayerMask.NameToLayer("XR_Raycast"), gameObject, false);
		Handle3DPlacement(gameObject);
		// The event and the camera block are delayed by one frame.
		this.In(1).Frames().Call(() =>
		{
			OnPointSelected?.Invoke();
			blockCameraMovement.Value = true;
		});
		StartCoroutine(MovementRoutine());
		HighlightObject(pointSphere, selectionColor.Value);
	}

	public void Unselect()
	{
		if (!isSelected) return;

		StaticFunctions.ChangeChildLayers(originalLayer, gameObject, false);

		isSelected = false;
		UnhighlightPoint(pointSphere);
		// This also ends MovementRoutine, which otherwise loops forever.
		StopAllCoroutines();
		blockCameraMovement.Value = false;
	}

	private void UnhighlightPoint(GameObject point)
	{
		isHighlighted = false;
		HighlightManager.Instance.UnHighlightObject(point);
	}

	private void DeletePoint()
	{
		OnPointDeleted?.Invoke();
		MaterialUI.ToastManager.ShowInstantly("Point deleted");
	}

	private void HighlightObject(GameObject point, Color color)
	{
		isHighlighted = true;

		HighlightManager.Instance.HighlightObject(point, color, new HighlightOptions
		{
			implementation = HighlightOptions.HIGHLIGHT_IMPLEMENTATION.OUTLINE_SHADER_V2,
			copyMaterialData = true,
			alpha = 1,
		});
	}

	private void Handle3DPlacement(GameObject point)
	{
	}
}
