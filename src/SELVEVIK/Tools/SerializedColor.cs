/*
 * Plain holder for a colour's red, green and blue; alpha is dropped, and getColor rebuilds the
 * colour with alpha 1.
 */
using UnityEngine;

namespace SELVEVIK.Tools {
    public class SerializedColor
    {
        public float r, g, b;

        public Color getColor()
        {
            return new Color(r, g, b);
        }

        public void setColor(Color color)
        {
            r = color.r;
            g = color.g;
            b = color.b;
        }

        public override string ToString()
        {
            return string.Format("r: {0}, g: {1}, b:{2}", r, g, b);
        }
    }
}
