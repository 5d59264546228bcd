/*
 * Holds a normalized viewport rectangle, defaulting to the full view, and a depth value, both
 * serialized and exposed as properties.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class GameViewCamera : MonoBehaviour
{
    [SerializeField]
    private Rect m_rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
    [SerializeField]
    private int m_depth;

    public Rect Rect { get { return m_rect; } set { m_rect = value; } }
    public int Depth { get { return m_depth; } set { m_depth = value; } }
}
