/*
 * Exposes position and rotation lerp speeds, a target object and a connection flag that Update
 * tests every frame.
 */
using UnityEngine;

public class CameraAttach : MonoBehaviour
{
    public float PositionLerpSpeed = 0.01f;
    public float RotationLerpSpeed = 0.01f;
    
    public GameObject AttachTo;
    public bool IsConnected;
    void Start()
    {
        
    }

    void Update()
    {
        if (IsConnected)
        {
            
        }
    }
}
