using UnityEngine;

public class MaterialTools : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Accessing material makes a per-renderer copy, so other objects sharing the material are
    /// unchanged.
    /// </summary>
    public void PlaceTextureIntoMaterial(Texture2D tex)
    {
        GetComponent<MeshRenderer>().material.mainTexture = tex;
    }
}
