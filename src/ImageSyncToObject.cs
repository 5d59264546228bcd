/*
 * Each frame, the Image on this object is enabled only while target is active in the hierarchy.
 * Nothing happens while target is unset.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Image))]
public class ImageSyncToObject : MonoBehaviour
{
    public GameObject target;

    Image m_Image;

    void Awake()
    {
        m_Image = GetComponent<Image>();
    }

    void Update()
    {
        if (target && m_Image)
        {
            m_Image.enabled = target.activeInHierarchy;
        }
    }
}
