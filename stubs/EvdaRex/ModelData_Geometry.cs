// Stand-in for the CAD kernel: the evdarex wrapper classes of geometry (points, vectors,
// transformations, boxes, placements, curves, surfaces, shapes and their lists) that the wrappers
// and their callers use and no file of the project holds. Each forwards to the kernel stand-in
// (EvdaRexKernel); only the members the callers call are here.
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace evdarex
{
    public class ModelData_Point : EvdaRexProxy
    {
        public ModelData_Point(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ModelData_Point(double theX, double theY, double theZ) : this(EvdaRexKernel.New("ModelData_Point", "X", theX, "Y", theY, "Z", theZ), true)
        {
        }

        public double X()
        {
            return EvdaRexKernel.Get<double>(H, "X");
        }

        public double Y()
        {
            return EvdaRexKernel.Get<double>(H, "Y");
        }

        public double Z()
        {
            return EvdaRexKernel.Get<double>(H, "Z");
        }
    }

    public class ModelData_Point2d : EvdaRexProxy
    {
        public ModelData_Point2d(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ModelData_Point2d(double theX, double theY) : this(EvdaRexKernel.New("ModelData_Point2d", "X", theX, "Y", theY), true)
        {
        }

        public double X()
        {
            return EvdaRexKernel.Get<double>(H, "X");
        }

        public double Y()
        {
            return EvdaRexKernel.Get<double>(H, "Y");
        }
    }

    public class ModelData_Vector : EvdaRexProxy
    {
        public ModelData_Vector(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_Vector2d : EvdaRexProxy
    {
        public ModelData_Vector2d(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_Vectorf : EvdaRexProxy
    {
        public ModelData_Vectorf(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ModelData_Vectorf(float theX, float theY, float theZ) : this(EvdaRexKernel.New("ModelData_Vectorf", "X", theX, "Y", theY, "Z", theZ), true)
        {
        }

        public float X()
        {
            return EvdaRexKernel.Get<float>(H, "X");
        }

        public float Y()
        {
            return EvdaRexKernel.Get<float>(H, "Y");
        }

        public float Z()
        {
            return EvdaRexKernel.Get<float>(H, "Z");
        }
    }

    public class ModelData_Direction : EvdaRexProxy
    {
        public ModelData_Direction(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    /// <summary>
    /// A placement in space: a rotation part scaled by a scale factor, and a translation part.
    /// </summary>
    public class ModelData_Transformation : EvdaRexProxy
    {
        public ModelData_Transformation(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ModelData_Transformation() : this(EvdaRexKernel.New("ModelData_Transformation"), true)
        {
        }

        /// <summary>
        /// The transformation that takes the first frame onto the second.
        /// </summary>
        public ModelData_Transformation(ModelData_Axis3Placement theFrom, ModelData_Axis3Placement theTo) : this()
        {
            EvdaRexKernel.SetFrames(H, getCPtr(theFrom), getCPtr(theTo));
        }

        /// <summary>
        /// The element of row theRow (0..2) and column theColumn (0..3, 3 being the translation).
        /// </summary>
        public double Data(int theRow, int theColumn)
        {
            return EvdaRexKernel.Matrix(H)[theRow * 4 + theColumn];
        }

        public void SetRotationPart(double the00, double the01, double the02, double the10, double the11, double the12, double the20, double the21, double the22)
        {
            EvdaRexKernel.SetPlacement(H, "R", new[] { the00, the01, the02, the10, the11, the12, the20, the21, the22 });
        }

        public void SetTranslationPart(double theX, double theY, double theZ)
        {
            EvdaRexKernel.SetPlacement(H, "T", new[] { theX, theY, theZ });
        }

        public void SetScaleFactor(double theScale)
        {
            EvdaRexKernel.SetPlacement(H, "S", new[] { theScale });
        }
    }

    public class ModelData_Transformation2d : EvdaRexProxy
    {
        public ModelData_Transformation2d(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    /// <summary>
    /// An axis-aligned box, filled by ModelAlgo_BoundingBox.
    /// </summary>
    public class ModelData_Box : EvdaRexProxy
    {
        public ModelData_Box(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ModelData_Box() : this(EvdaRexKernel.New("ModelData_Box"), true)
        {
        }

        public ModelData_Point MinCorner()
        {
            return new ModelData_Point(EvdaRexKernel.Get<double>(H, "MinX"), EvdaRexKernel.Get<double>(H, "MinY"), EvdaRexKernel.Get<double>(H, "MinZ"));
        }

        public ModelData_Point MaxCorner()
        {
            return new ModelData_Point(EvdaRexKernel.Get<double>(H, "MaxX"), EvdaRexKernel.Get<double>(H, "MaxY"), EvdaRexKernel.Get<double>(H, "MaxZ"));
        }
    }

    public class ModelData_Axis1Placement : EvdaRexProxy
    {
        public ModelData_Axis1Placement(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_Axis2Placement : EvdaRexProxy
    {
        public ModelData_Axis2Placement(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_Axis2Placement2d : EvdaRexProxy
    {
        public ModelData_Axis2Placement2d(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    /// <summary>
    /// A frame in space: a location, a main direction (Z) and an X direction. The default is the
    /// global frame.
    /// </summary>
    public class ModelData_Axis3Placement : EvdaRexProxy
    {
        public ModelData_Axis3Placement(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ModelData_Axis3Placement() : this(EvdaRexKernel.New("ModelData_Axis3Placement"), true)
        {
        }
    }

    public class ModelData_Curve : EvdaRexProxy
    {
        public ModelData_Curve(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_Conic : ModelData_Curve
    {
        public ModelData_Conic(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_Curve2d : EvdaRexProxy
    {
        public ModelData_Curve2d(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_Conic2d : ModelData_Curve2d
    {
        public ModelData_Conic2d(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_BSplineCurve2d : ModelData_Curve2d
    {
        public ModelData_BSplineCurve2d(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_TrimmedCurve2d : ModelData_Curve2d
    {
        public ModelData_TrimmedCurve2d(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_Surface : EvdaRexProxy
    {
        public ModelData_Surface(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_ElementarySurface : ModelData_Surface
    {
        public ModelData_ElementarySurface(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    /// <summary>
    /// A plane, placed by a frame whose main direction is the plane's normal.
    /// </summary>
    public class ModelData_Plane : ModelData_ElementarySurface
    {
        public ModelData_Plane(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ModelData_Axis3Placement Position()
        {
            return new ModelData_Axis3Placement(EvdaRexKernel.GetObj(H, "Position", "ModelData_Axis3Placement", true, false), true);
        }
    }

    public class ModelData_Shape : EvdaRexProxy
    {
        public ModelData_Shape(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_Vertex : ModelData_Shape
    {
        public ModelData_Vertex(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_Wire : ModelData_Shape
    {
        public ModelData_Wire(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_Body : ModelData_Shape
    {
        public ModelData_Body(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_BodyList : EvdaRexProxy
    {
        public ModelData_BodyList(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_PolyLine2dSet : EvdaRexProxy
    {
        public ModelData_PolyLine2dSet(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_IntList : EvdaRexProxy
    {
        public ModelData_IntList(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ModelData_IntList(int[] theItems) : this(EvdaRexKernel.New("ModelData_IntList"), true)
        {
            EvdaRexKernel.Add(H, "Item", theItems.Cast<object>().ToArray());
        }
    }

    public class ModelData_PointList : EvdaRexProxy
    {
        public ModelData_PointList(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ModelData_PointList(ModelData_Point[] theItems) : this(EvdaRexKernel.New("ModelData_PointList"), true)
        {
            EvdaRexKernel.Add(H, "Item", theItems.Select(x => (object)getCPtr(x)).ToArray());
        }
    }

    public class ModelData_Point2dList : EvdaRexProxy
    {
        public ModelData_Point2dList(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        /// <summary>
        /// An empty list with room for theCapacity points.
        /// </summary>
        public ModelData_Point2dList(int theCapacity) : this(EvdaRexKernel.New("ModelData_Point2dList"), true)
        {
        }

        public ModelData_Point2dList(ModelData_Point2d[] theItems) : this(theItems.Length)
        {
            EvdaRexKernel.Add(H, "Item", theItems.Select(x => (object)getCPtr(x)).ToArray());
        }

        public void Add(ModelData_Point2d theItem)
        {
            EvdaRexKernel.Add(H, "Item", getCPtr(theItem));
        }
    }

    public class ModelData_VectorfList : EvdaRexProxy
    {
        public ModelData_VectorfList(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        /// <summary>
        /// An empty list with room for theCapacity vectors.
        /// </summary>
        public ModelData_VectorfList(int theCapacity) : this(EvdaRexKernel.New("ModelData_VectorfList"), true)
        {
        }

        public ModelData_VectorfList(ModelData_Vectorf[] theItems) : this(theItems.Length)
        {
            EvdaRexKernel.Add(H, "Item", theItems.Select(x => (object)getCPtr(x)).ToArray());
        }

        public void Add(ModelData_Vectorf theItem)
        {
            EvdaRexKernel.Add(H, "Item", getCPtr(theItem));
        }
    }

    public class ModelData_ColorList : EvdaRexProxy
    {
        public ModelData_ColorList(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ModelData_ColorList() : this(EvdaRexKernel.New("ModelData_ColorList"), true)
        {
        }

        public ModelData_ColorList(ModelData_Color[] theItems) : this()
        {
            EvdaRexKernel.Add(H, "Item", theItems.Select(x => (object)getCPtr(x)).ToArray());
        }

        public void Add(ModelData_Color theItem)
        {
            EvdaRexKernel.Add(H, "Item", getCPtr(theItem));
        }
    }

    public class ModelData_ByteList : EvdaRexProxy
    {
        public ModelData_ByteList(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        /// <summary>
        /// A list of theSize zero bytes, to be filled through the indexer.
        /// </summary>
        public ModelData_ByteList(int theSize) : this(EvdaRexKernel.New("ModelData_ByteList"), true)
        {
            EvdaRexKernel.Add(H, "Item", Enumerable.Repeat((object)(byte)0, theSize).ToArray());
        }

        public byte this[int theIndex]
        {
            get { return EvdaRexKernel.Item<byte>(H, "Item", theIndex); }
            set { EvdaRexKernel.SetItem(H, "Item", theIndex, value); }
        }
    }
}
