// Stand-in for the CAD kernel: the evdarex wrapper classes of PMI, drawings, BIM and model checks
// that the wrappers and their callers use and no file of the project holds. Each forwards to the
// kernel stand-in (EvdaRexKernel); only the members the callers call are here.
using System;
using System.Runtime.InteropServices;

namespace evdarex
{
    public class ModelData_PMISemanticAttribute : ModelData_BaseObject
    {
        public ModelData_PMISemanticAttribute(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_PMIAngleUnitAttribute : ModelData_PMISemanticAttribute
    {
        public ModelData_PMIAngleUnitAttribute(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_PMIOutline : ModelData_BaseObject
    {
        public ModelData_PMIOutline(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_PMICompositeOutline : ModelData_PMIOutline
    {
        public ModelData_PMICompositeOutline(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_PMICurve2dOutline : ModelData_PMIOutline
    {
        public ModelData_PMICurve2dOutline(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    /// <summary>
    /// The camera of a PMI saved view: where it stands and what it looks at.
    /// </summary>
    public class ModelData_PMICamera : EvdaRexProxy
    {
        public ModelData_PMICamera(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ModelData_Point Location()
        {
            return new ModelData_Point(EvdaRexKernel.GetObj(H, "Location", "ModelData_Point", true, false), true);
        }

        public ModelData_Point TargetPoint()
        {
            return new ModelData_Point(EvdaRexKernel.GetObj(H, "TargetPoint", "ModelData_Point", true, false), true);
        }
    }

    /// <summary>
    /// A PMI text: the string, where it starts on the PMI plane, its size and its outline.
    /// </summary>
    public class ModelData_PMITextComponent : ModelData_PMIGraphicalElementComponent
    {
        public ModelData_PMITextComponent(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public Base_UTF16String Text()
        {
            return new Base_UTF16String(EvdaRexKernel.GetObj(getCPtr(this), "Text", "Base_UTF16String", true, false), true);
        }

        public ModelData_Point2d TextOrigin()
        {
            return new ModelData_Point2d(EvdaRexKernel.GetObj(getCPtr(this), "TextOrigin", "ModelData_Point2d", true, false), true);
        }

        public double FontSize()
        {
            return EvdaRexKernel.Get<double>(getCPtr(this), "FontSize");
        }

        public ModelData_PMIOutline Outline()
        {
            IntPtr cPtr = EvdaRexKernel.GetObj(getCPtr(this), "Outline", "ModelData_PMIOutline", true, true);
            return (cPtr == IntPtr.Zero) ? null : new ModelData_PMIOutline(cPtr, true);
        }
    }

    public class ModelData_PMITriangulatedComponent : ModelData_PMIGraphicalElementComponent
    {
        public ModelData_PMITriangulatedComponent(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ModelData_IndexedTriangleSet TriangleSet()
        {
            return new ModelData_IndexedTriangleSet(EvdaRexKernel.GetObj(getCPtr(this), "TriangleSet", "ModelData_IndexedTriangleSet", true, false), true);
        }
    }

    /// <summary>
    /// The PMI of a model: its PMI data and its saved views.
    /// </summary>
    public class ModelData_PMITable : EvdaRexProxy
    {
        public ModelData_PMITable(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public Base_UTF16String Name()
        {
            return new Base_UTF16String(EvdaRexKernel.GetObj(H, "Name", "Base_UTF16String", true, false), true);
        }

        public class PMIDataIterator : EvdaRexProxy
        {
            public PMIDataIterator(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
            {
            }

            public PMIDataIterator(ModelData_PMITable theTable) : this(EvdaRexKernel.Iter("ModelData_PMITable.PMIDataIterator", "PMIData", getCPtr(theTable)), true)
            {
            }

            public bool HasNext()
            {
                return EvdaRexKernel.HasNext(H);
            }

            public ModelData_PMIData Next()
            {
                return new ModelData_PMIData(EvdaRexKernel.Next(H, true), true);
            }
        }

        public class SavedViewIterator : EvdaRexProxy
        {
            public SavedViewIterator(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
            {
            }

            public SavedViewIterator(ModelData_PMITable theTable) : this(EvdaRexKernel.Iter("ModelData_PMITable.SavedViewIterator", "SavedView", getCPtr(theTable)), true)
            {
            }

            public bool HasNext()
            {
                return EvdaRexKernel.HasNext(H);
            }

            public ModelData_PMISavedView Next()
            {
                return new ModelData_PMISavedView(EvdaRexKernel.Next(H, true), true);
            }
        }
    }

    /// <summary>
    /// Turns a PMI outline into polylines in space, on the PMI plane.
    /// </summary>
    public class ModelData_PMIConverter : EvdaRexProxy
    {
        public ModelData_PMIConverter(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ModelData_PMIConverter() : this(EvdaRexKernel.New("ModelData_PMIConverter"), true)
        {
        }

        public ModelData_PolyLineSet Convert(ModelData_PMIOutline theOutline, ModelData_Plane thePlane)
        {
            return new ModelData_PolyLineSet(EvdaRexKernel.OutlineToLines(Base_PublicObject.getCPtr(theOutline), getCPtr(thePlane)), true);
        }
    }

    public enum ModelData_PMIType
    {
    }

    public class ModelData_DrawingElement : ModelData_BaseObject
    {
        public ModelData_DrawingElement(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_DrawingGeometry : ModelData_DrawingElement
    {
        public ModelData_DrawingGeometry(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_DrawingDimension : ModelData_DrawingElement
    {
        public ModelData_DrawingDimension(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_DrawingAngularDimension : ModelData_DrawingDimension
    {
        public ModelData_DrawingAngularDimension(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_DrawingDiametricDimension : ModelData_DrawingDimension
    {
        public ModelData_DrawingDiametricDimension(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_DrawingCurveSet : ModelData_DrawingGeometry
    {
        public ModelData_DrawingCurveSet(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_BIMBaseObject : ModelData_BaseObject
    {
        public ModelData_BIMBaseObject(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_BIMElement : ModelData_BIMBaseObject
    {
        public ModelData_BIMElement(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_BIMGeometryElement : ModelData_BIMElement
    {
        public ModelData_BIMGeometryElement(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_BIMWall : ModelData_BIMConstructionElement
    {
        public ModelData_BIMWall(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_BIMWindow : ModelData_BIMConstructionElement
    {
        public ModelData_BIMWindow(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelCheck_CurveContinuityProblem : EvdaRexProxy
    {
        public ModelCheck_CurveContinuityProblem(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelCheck_EdgeToleranceProblem : EvdaRexProxy
    {
        public ModelCheck_EdgeToleranceProblem(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelCheck_IntersectionProblem : EvdaRexProxy
    {
        public ModelCheck_IntersectionProblem(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelCheck_OverlapProblem : EvdaRexProxy
    {
        public ModelCheck_OverlapProblem(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelCheck_PCurveContinuityProblem : EvdaRexProxy
    {
        public ModelCheck_PCurveContinuityProblem(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelCheck_SizeProblem : EvdaRexProxy
    {
        public ModelCheck_SizeProblem(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelCheck_SurfaceContinuityProblem : EvdaRexProxy
    {
        public ModelCheck_SurfaceContinuityProblem(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelCheck_TopologyProblem : EvdaRexProxy
    {
        public ModelCheck_TopologyProblem(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelCheck_VertexToleranceProblem : EvdaRexProxy
    {
        public ModelCheck_VertexToleranceProblem(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }
}
