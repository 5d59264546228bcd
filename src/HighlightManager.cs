using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Singleton set in Start, so Instance is null for any caller earlier than that.
/// </summary>
public class HighlightManager : MonoBehaviour
{
    public static HighlightManager Instance;

    public List<GameObject> HighlightedObjects;

    public Color[] HighlightColors = new Color[1];

    // Start is called before the first frame update
    void Start()
    {
        Instance = this;
    }

    public void HighlightObject(GameObject g)
    {
        // Needs at least one entry in HighlightColors.
        HighlightObject(g, HighlightColors[0]);
    }

    public void HighlightObject(GameObject g, Color c)
    {
    }


    public void UnHighlightObject(GameObject g)
    {
    }

    // Update is called once per frame
    void Update()
    {

    }



}
