// Stand-in for the CAD kernel: the evdarex wrapper classes of the model structure (base objects,
// scene graph elements, layers, drawings, writer parameters, the logger) that the wrappers and their
// callers use and no file of the project holds. Each forwards to the kernel stand-in
// (EvdaRexKernel); only the members the callers call are here.
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace evdarex
{
    /// <summary>
    /// A named model object of the kernel (parts, instances, representations, appearances, PMI...).
    /// </summary>
    public class ModelData_BaseObject : Base_PublicObject
    {
        public ModelData_BaseObject(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        internal HandleRef H
        {
            get { return getCPtr(this); }
        }

        public Base_UTF16String Name()
        {
            return new Base_UTF16String(EvdaRexKernel.GetObj(H, "Name", "Base_UTF16String", true, false), true);
        }

        public void SetName(Base_UTF16String theName)
        {
            EvdaRexKernel.Set(H, "Name", Base_UTF16String.getCPtr(theName));
        }

        /// <summary>
        /// The type id of the object's own class, to compare with a class's GetTypeId().
        /// </summary>
        public int TypeId()
        {
            return EvdaRexKernel.TypeIdOf(H);
        }
    }

    /// <summary>
    /// An element of the scene graph: a part, an assembly or an instance.
    /// </summary>
    public class ModelData_SceneGraphElement : ModelData_BaseObject
    {
        public ModelData_SceneGraphElement(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        /// <summary>
        /// The kernel hands the element to the visitor as what it is: a part to Apply, an assembly or
        /// an instance between VisitEnter and VisitLeave, with what it holds in between.
        /// </summary>
        public virtual void Accept(ModelData_Model.ElementVisitor theVisitor)
        {
            EvdaRexKernel.Accept(H, ModelData_Model.ElementVisitor.getCPtr(theVisitor), null);
            if (EvdaRexKernel.Pending)
            {
                throw EvdaRexKernel.Retrieve();
            }
        }

        public ModelData_Appearance Appearance()
        {
            IntPtr cPtr = EvdaRexKernel.GetObj(H, "Appearance", "ModelData_Appearance", true, true);
            return (cPtr == IntPtr.Zero) ? null : new ModelData_Appearance(cPtr, true);
        }

        /// <summary>
        /// The element's PMI, where a reader put some; null otherwise.
        /// </summary>
        public ModelData_PMITable PMI()
        {
            IntPtr cPtr = EvdaRexKernel.GetObj(H, "PMI", "ModelData_PMITable", true, true);
            return (cPtr == IntPtr.Zero) ? null : new ModelData_PMITable(cPtr, true);
        }
    }

    /// <summary>
    /// A scene graph element holding instances of other elements.
    /// </summary>
    public class ModelData_Assembly : ModelData_SceneGraphElement
    {
        public ModelData_Assembly(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ModelData_Assembly(Base_UTF16String theName) : this(EvdaRexKernel.New("ModelData_Assembly", "Name", Base_UTF16String.getCPtr(theName)), true)
        {
        }

        public void AddInstance(ModelData_SceneGraphElement theElement)
        {
            EvdaRexKernel.AddInstance(H, getCPtr(theElement), default(HandleRef), default(HandleRef));
        }

        public void AddInstance(ModelData_SceneGraphElement theElement, ModelData_Transformation theTransformation)
        {
            EvdaRexKernel.AddInstance(H, getCPtr(theElement), EvdaRexProxy.getCPtr(theTransformation), default(HandleRef));
        }

        public void AddInstance(ModelData_SceneGraphElement theElement, Base_UTF16String theName)
        {
            EvdaRexKernel.AddInstance(H, getCPtr(theElement), default(HandleRef), Base_UTF16String.getCPtr(theName));
        }
    }

    /// <summary>
    /// Equality and hash of model objects by identity, for dictionaries keyed by parts or textures.
    /// </summary>
    public class ModelData_BaseObjectHash : Base_PublicObjectHash
    {
        public ModelData_BaseObjectHash() : base()
        {
        }
    }

    public class ModelData_Layer : ModelData_BaseObject
    {
        public ModelData_Layer(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_Drawing : ModelData_BaseObject
    {
        public ModelData_Drawing(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    /// <summary>
    /// The options of a model's Save; the format's own parameters derive from it.
    /// </summary>
    public class ModelData_WriterParameters : EvdaRexProxy
    {
        public ModelData_WriterParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ModelData_WriterParameters() : this(EvdaRexKernel.New("ModelData_WriterParameters"), true)
        {
        }
    }

    public class Base_WriterParameters : ModelData_WriterParameters
    {
        public Base_WriterParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_BIMWriterParameters : EvdaRexProxy
    {
        public ModelData_BIMWriterParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ModelData_BRepToPolyAssociations : EvdaRexProxy
    {
        public ModelData_BRepToPolyAssociations(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    /// <summary>
    /// The kernel's logger: appenders attached to it through a Base_LoggerAppender.Sentry receive
    /// the kernel's messages.
    /// </summary>
    public class Base_Logger : EvdaRexProxy
    {
        public Base_Logger(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public static Base_Logger Instance()
        {
            return new Base_Logger(EvdaRexKernel.Ref(EvdaRexKernel.TheLogger), true);
        }
    }

    public class Base_ImportError : EvdaRexProxy
    {
        public Base_ImportError(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class Base_UuidData : EvdaRexProxy
    {
        public Base_UuidData(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public Base_UuidData(byte[] theBytes) : this(EvdaRexKernel.New("Base_UuidData"), true)
        {
            EvdaRexKernel.Add(H, "Value", theBytes.Cast<object>().ToArray());
        }
    }

    /// <summary>
    /// Which polygonal levels of detail a part's representations are taken from.
    /// </summary>
    public enum ModelData_RepresentationMask
    {
        ModelData_RM_FineLOD = 0x1,
        ModelData_RM_MediumLOD = 0x2,
        ModelData_RM_CoarseLOD = 0x4
    }

    public enum Base_LengthUnit
    {
    }
}
