/*
 * While IsLookAt is set and a target exists, each frame rebuilds the object's world Euler angles
 * from the direction to LookAtTarget, computing only the axes whose Rotate flag is on.
 */
using UnityEngine;


public class LookAtAdvance : MonoBehaviour
{
    public Transform LookAtTarget;
    public bool RotateX;
    public bool RotateY;
    public bool RotateZ;
    public bool IsLookAt;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (IsLookAt)
        {
            if (LookAtTarget)
            {
                var Dir = LookAtTarget.position - transform.position;
                // Starting from zero resets any axis whose flag is off to 0. For example, with
                // only RotateZ set and the target offset by (1,1,0), the angles become (0,0,45).
                var rotation = Vector3.zero;
                if (RotateZ)
                {
                    rotation.z = Mathf.Atan2(Dir.y, Dir.x) * Mathf.Rad2Deg;
                }
                if (RotateX)
                {
                    rotation.x = Mathf.Atan2(-Dir.y, Dir.z) * Mathf.Rad2Deg;
                }
                if (RotateY)
                {
                    rotation.y = Mathf.Atan2(Dir.x, Dir.z) * Mathf.Rad2Deg;
                }


                transform.eulerAngles = rotation;
            }

        }
    }

    public void SetLookAtState(bool state)
    {
        IsLookAt = state;
    }
}
