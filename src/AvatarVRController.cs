using UnityEngine;

/// <summary>
/// Finds the scene's ValveSystem once at start.
/// </summary>
public class AvatarVRController : MonoBehaviour
{
    ValveSystem valveSystem;
    void Awake()
    {

    }

    // Start is called before the first frame update
    void Start()
    {
        valveSystem = (ValveSystem)FindObjectOfType(typeof(ValveSystem));
    }

    // Update is called once per frame
    void Update()
    {

    }
}
