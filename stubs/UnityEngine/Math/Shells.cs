// Stand-in for the Unity engine (UnityEngine): the math value types. Each is partial: its members
// stand in the file of its own name beside this one.
namespace UnityEngine
{
    public partial struct Vector2 { public float x, y; }
    public partial struct Vector3 { public float x, y, z; }
    public partial struct Vector4 { public float x, y, z, w; }
    public partial struct Vector2Int { private int m_X, m_Y; }
    public partial struct Vector3Int { private int m_X, m_Y, m_Z; }
    public partial struct Quaternion { public float x, y, z, w; }
    public partial struct Matrix4x4
    {
        public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;
    }
    public partial struct Color { public float r, g, b, a; }
    public partial struct Color32 { public byte r, g, b, a; }
    public partial struct Rect { private float m_XMin, m_YMin, m_Width, m_Height; }
    public partial struct Bounds { private Vector3 m_Center, m_Extents; }
    public partial struct LayerMask { private int m_Mask; }
    public static partial class Mathf { }
}
