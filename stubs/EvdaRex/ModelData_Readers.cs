// Stand-in for the CAD kernel: the licence manager, the model reader and the reader parameters of
// each file format that the CAD importer (019) uses and no file of the project holds. The licence
// stays in force: activation and acquisition always refuse. The reader reads nothing: the native
// kernel's format readers would; a read reports failure.
using System;
using System.Runtime.InteropServices;

namespace evdarex
{
    /// <summary>
    /// The kernel's licence: a runtime key to activate, products to acquire. The stand-in grants
    /// neither and says why through the logger and LicenseManager_LicenseError.
    /// </summary>
    public static class LicenseManager
    {
        public static bool Activate(string theKey)
        {
            return EvdaRexKernel.ActivateLicence(theKey);
        }

        public static bool Acquire(string theProduct)
        {
            return EvdaRexKernel.AcquireLicence(theProduct);
        }
    }

    /// <summary>
    /// Reads a CAD file of any format it has parameters for into a model, reporting progress to a
    /// status.
    /// </summary>
    public class ModelData_ModelReader : EvdaRexProxy
    {
        public ModelData_ModelReader(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ModelData_ModelReader() : this(EvdaRexKernel.New("ModelData_ModelReader"), true)
        {
        }

        public void SetReaderParameters(Base_ReaderParameters theParameters)
        {
            EvdaRexKernel.Add(H, "ReaderParameters", Base_ReaderParameters.getCPtr(theParameters));
        }

        public void SetProgressStatus(Base_ProgressStatus theProgressStatus)
        {
            EvdaRexKernel.Set(H, "ProgressStatus", Base_ProgressStatus.getCPtr(theProgressStatus));
        }

        public bool Read(Base_UTF16String theFileName, ModelData_Model theModel)
        {
            bool aRead = EvdaRexKernel.ReadNothing(Base_UTF16String.getCPtr(theFileName), default(HandleRef));
            if (EvdaRexKernel.Pending)
            {
                throw EvdaRexKernel.Retrieve();
            }
            return aRead;
        }
    }

    public class X3DPDF_ReaderParameters : Base_ReaderParameters
    {
        public X3DPDF_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public X3DPDF_ReaderParameters() : this(EvdaRexKernel.New("X3DPDF_ReaderParameters"), true)
        {
        }
    }

    public class A3DS_ReaderParameters : Base_ReaderParameters
    {
        public A3DS_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public A3DS_ReaderParameters() : this(EvdaRexKernel.New("A3DS_ReaderParameters"), true)
        {
        }
    }

    public class DS3DXML_ReaderParameters : Base_ReaderParameters
    {
        public DS3DXML_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public DS3DXML_ReaderParameters() : this(EvdaRexKernel.New("DS3DXML_ReaderParameters"), true)
        {
        }
    }

    public class ACIS_ReaderParameters : Base_ReaderParameters
    {
        public ACIS_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ACIS_ReaderParameters() : this(EvdaRexKernel.New("ACIS_ReaderParameters"), true)
        {
        }
    }

    public class INV_ReaderParameters : Base_ReaderParameters
    {
        public INV_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public INV_ReaderParameters() : this(EvdaRexKernel.New("INV_ReaderParameters"), true)
        {
        }
    }

    public class BRep_ReaderParameters : Base_ReaderParameters
    {
        public BRep_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public BRep_ReaderParameters() : this(EvdaRexKernel.New("BRep_ReaderParameters"), true)
        {
        }
    }

    public class CAT_ReaderParameters : Base_ReaderParameters
    {
        public CAT_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public CAT_ReaderParameters() : this(EvdaRexKernel.New("CAT_ReaderParameters"), true)
        {
        }
    }

    public class Collada_ReaderParameters : Base_ReaderParameters
    {
        public Collada_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public Collada_ReaderParameters() : this(EvdaRexKernel.New("Collada_ReaderParameters"), true)
        {
        }
    }

    public class Creo_ReaderParameters : Base_ReaderParameters
    {
        public Creo_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public Creo_ReaderParameters() : this(EvdaRexKernel.New("Creo_ReaderParameters"), true)
        {
        }
    }

    public class DWG_ReaderParameters : Base_ReaderParameters
    {
        public DWG_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public DWG_ReaderParameters() : this(EvdaRexKernel.New("DWG_ReaderParameters"), true)
        {
        }
    }

    public class DXF_ReaderParameters : Base_ReaderParameters
    {
        public DXF_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public DXF_ReaderParameters() : this(EvdaRexKernel.New("DXF_ReaderParameters"), true)
        {
        }
    }

    public class FBX_ReaderParameters : Base_ReaderParameters
    {
        public FBX_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public FBX_ReaderParameters() : this(EvdaRexKernel.New("FBX_ReaderParameters"), true)
        {
        }
    }

    public class GLTF_ReaderParameters : Base_ReaderParameters
    {
        public GLTF_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public GLTF_ReaderParameters() : this(EvdaRexKernel.New("GLTF_ReaderParameters"), true)
        {
        }
    }

    public class IFC_ReaderParameters : Base_ReaderParameters
    {
        public IFC_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public IFC_ReaderParameters() : this(EvdaRexKernel.New("IFC_ReaderParameters"), true)
        {
        }
    }

    public class IGES_ReaderParameters : Base_ReaderParameters
    {
        public IGES_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public IGES_ReaderParameters() : this(EvdaRexKernel.New("IGES_ReaderParameters"), true)
        {
        }
    }

    public class JT_ReaderParameters : Base_ReaderParameters
    {
        public JT_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public JT_ReaderParameters() : this(EvdaRexKernel.New("JT_ReaderParameters"), true)
        {
        }
    }

    public class NX_ReaderParameters : Base_ReaderParameters
    {
        public NX_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public NX_ReaderParameters() : this(EvdaRexKernel.New("NX_ReaderParameters"), true)
        {
        }
    }

    public class OBJ_ReaderParameters : Base_ReaderParameters
    {
        public OBJ_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public OBJ_ReaderParameters() : this(EvdaRexKernel.New("OBJ_ReaderParameters"), true)
        {
        }
    }

    public class PLY_ReaderParameters : Base_ReaderParameters
    {
        public PLY_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public PLY_ReaderParameters() : this(EvdaRexKernel.New("PLY_ReaderParameters"), true)
        {
        }
    }

    public class PRC_ReaderParameters : Base_ReaderParameters
    {
        public PRC_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public PRC_ReaderParameters() : this(EvdaRexKernel.New("PRC_ReaderParameters"), true)
        {
        }
    }

    public class Para_ReaderParameters : Base_ReaderParameters
    {
        public Para_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public Para_ReaderParameters() : this(EvdaRexKernel.New("Para_ReaderParameters"), true)
        {
        }
    }

    public class Rhino_ReaderParameters : Base_ReaderParameters
    {
        public Rhino_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public Rhino_ReaderParameters() : this(EvdaRexKernel.New("Rhino_ReaderParameters"), true)
        {
        }
    }

    public class SLDE_ReaderParameters : Base_ReaderParameters
    {
        public SLDE_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public SLDE_ReaderParameters() : this(EvdaRexKernel.New("SLDE_ReaderParameters"), true)
        {
        }
    }

    public class SLD_ReaderParameters : Base_ReaderParameters
    {
        public SLD_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public SLD_ReaderParameters() : this(EvdaRexKernel.New("SLD_ReaderParameters"), true)
        {
        }
    }

    public class STEP_ReaderParameters : Base_ReaderParameters
    {
        public STEP_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public STEP_ReaderParameters() : this(EvdaRexKernel.New("STEP_ReaderParameters"), true)
        {
        }
    }

    public class STL_ReaderParameters : Base_ReaderParameters
    {
        public STL_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public STL_ReaderParameters() : this(EvdaRexKernel.New("STL_ReaderParameters"), true)
        {
        }
    }

    public class U3D_ReaderParameters : Base_ReaderParameters
    {
        public U3D_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public U3D_ReaderParameters() : this(EvdaRexKernel.New("U3D_ReaderParameters"), true)
        {
        }
    }

    public class VRML_ReaderParameters : Base_ReaderParameters
    {
        public VRML_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public VRML_ReaderParameters() : this(EvdaRexKernel.New("VRML_ReaderParameters"), true)
        {
        }
    }

    public class X3D_ReaderParameters : Base_ReaderParameters
    {
        public X3D_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public X3D_ReaderParameters() : this(EvdaRexKernel.New("X3D_ReaderParameters"), true)
        {
        }
    }

    public class X3MF_ReaderParameters : Base_ReaderParameters
    {
        public X3MF_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public X3MF_ReaderParameters() : this(EvdaRexKernel.New("X3MF_ReaderParameters"), true)
        {
        }
    }
}
