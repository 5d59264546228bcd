/*
 * Selects between straight and spline drawing for lines.
 */
namespace SELVEVIK.Managers
{
    public enum LineDisplayMode
    {
        Linear,
        Spline
    }
}
