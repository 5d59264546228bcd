using UnityEngine;
using UnityEngine.UI;

public class LineRender2D : MonoBehaviour
{
    public GameObject StartPoint;
    public GameObject EndPoint;
    /// <summary>
    /// Distance values at the start and end points, in whole units.
    /// </summary>
    public int StartClearDistance = 0;
    public int EndClearDistance = 0;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
