/*
 * Turns the object about local z by 360 degrees every spinTime seconds, reversing direction when
 * ccw is set.
 */
using UnityEngine;

public class Spinner : MonoBehaviour
{
    public float spinTime = 1.0f;
    public bool ccw;

    void Update()
    {
        var angle = transform.localEulerAngles.z + Time.deltaTime / spinTime * 360 * (ccw ? -1 : 1);

        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, angle);
    }
}
