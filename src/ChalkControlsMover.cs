/*
 * Lets an object be dragged with the mouse across a plane of fixed z in front of UICam. A press
 * starts a coroutine that waits until the cursor has moved more than minMouseDistance pixels from
 * the press point. After that, every frame it keeps the object under the cursor while keeping the
 * offset between the cursor and the object at the moment of the press. OnMouseUp or releasing the
 * left button ends the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChalkControlsMover : MonoBehaviour
{
    public Camera UICam;
    float minMouseDistance = 5;
    public bool IsMouseDown = false;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnMouseDown()
    {
        IsMouseDown = true;
        StartCoroutine(OnMouseDownIE());
    }
    IEnumerator OnMouseDownIE()
    {
        float StartZ = transform.position.z;
        var mousePos = Input.mousePosition;
        mousePos.z = StartZ;
        var crossThreshold = false;
        // GetPoint treats StartZ as a distance along the ray, and that same distance is used every
        // frame so the offset stays consistent.
        var diff = UICam.ScreenPointToRay(Input.mousePosition).GetPoint(StartZ) - transform.position;
        while (IsMouseDown && Input.GetMouseButton(0))
        {
            if (crossThreshold)
            {
                transform.position = UICam.ScreenPointToRay(Input.mousePosition).GetPoint(StartZ);
                // Clearing z keeps the object on its starting z while x and y follow the cursor.
                diff.z = 0;
                transform.position = new Vector3(transform.position.x,transform.position.y,StartZ) - diff;
            }
            else
            {
                if(Vector2.Distance(mousePos,Input.mousePosition) > minMouseDistance)
                {
                    crossThreshold = true;
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    public void OnMouseUp()
    {
        IsMouseDown = false;
    }
}
