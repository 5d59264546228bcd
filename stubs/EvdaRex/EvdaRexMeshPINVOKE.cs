// Stand-in for the CAD kernel's native entry points (mesher): the P/Invoke class of
// the evdarex wrappers, with no native library behind it. Each entry point is one line over the
// kernel stand-in's table of native objects (EvdaRexKernel); the surface follows from the
// wrappers' call sites.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using static evdarex.EvdaRexKernel;

namespace evdarex
{
    /// <summary>
    /// The native entry points of the mesher module (Netgen and Mefisto), answered by the kernel stand-in.
    /// </summary>
    internal static class EvdaRexMeshPINVOKE
    {
        /// <summary>
        /// A native error or an exception thrown in a callback, kept until the wrapper rethrows it.
        /// </summary>
        public static class SWIGPendingException
        {
            public static bool Pending
            {
                get { return EvdaRexKernel.Pending; }
            }

            public static Exception Retrieve()
            {
                return EvdaRexKernel.Retrieve();
            }
        }

        /// <summary>
        /// Marks the static methods native code calls back.
        /// </summary>
        [AttributeUsage(AttributeTargets.Method)]
        public sealed class MonoPInvokeCallbackAttribute : Attribute
        {
            public MonoPInvokeCallbackAttribute(Type theDelegateType)
            {
            }
        }

        public static double MeshAlgo_MefistoFactory_Parameters_GlobAbsMaxSize(HandleRef a1) => Get<double>(a1, "GlobAbsMaxSize");
        public static double MeshAlgo_MefistoFactory_Parameters_GlobRelMaxSize(HandleRef a1) => Get<double>(a1, "GlobRelMaxSize");
        public static double MeshAlgo_MefistoFactory_Parameters_LocRelMaxSize(HandleRef a1) => Get<double>(a1, "LocRelMaxSize");
        public static void MeshAlgo_MefistoFactory_Parameters_SetGlobAbsMaxSize(HandleRef a1, double a2) => Set(a1, "GlobAbsMaxSize", a2);
        public static void MeshAlgo_MefistoFactory_Parameters_SetGlobRelMaxSize(HandleRef a1, double a2) => Set(a1, "GlobRelMaxSize", a2);
        public static void MeshAlgo_MefistoFactory_Parameters_SetLocRelMaxSize(HandleRef a1, double a2) => Set(a1, "LocRelMaxSize", a2);
        public static IntPtr MeshAlgo_MefistoFactory_SWIGUpcast(IntPtr a1) => a1;
        public static void MeshAlgo_MefistoFactory_SetParameters(HandleRef a1, HandleRef a2) => Set(a1, "Parameters", a2);
        public static double MeshAlgo_NetgenFactory_Parameters_Crv(HandleRef a1) => Get<double>(a1, "Crv");
        public static double MeshAlgo_NetgenFactory_Parameters_GlobAbsMaxSize(HandleRef a1) => Get<double>(a1, "GlobAbsMaxSize");
        public static double MeshAlgo_NetgenFactory_Parameters_GlobAbsMinSize(HandleRef a1) => Get<double>(a1, "GlobAbsMinSize");
        public static double MeshAlgo_NetgenFactory_Parameters_GlobRelMaxSize(HandleRef a1) => Get<double>(a1, "GlobRelMaxSize");
        public static double MeshAlgo_NetgenFactory_Parameters_GlobRelMinSize(HandleRef a1) => Get<double>(a1, "GlobRelMinSize");
        public static double MeshAlgo_NetgenFactory_Parameters_Grading(HandleRef a1) => Get<double>(a1, "Grading");
        public static int MeshAlgo_NetgenFactory_Parameters_Granularity(HandleRef a1) => Get<int>(a1, "Granularity");
        public static bool MeshAlgo_NetgenFactory_Parameters_IsVolumeMesh(HandleRef a1) => Get<bool>(a1, "IsVolumeMesh");
        public static double MeshAlgo_NetgenFactory_Parameters_LocRelMaxSize(HandleRef a1) => Get<double>(a1, "LocRelMaxSize");
        public static uint MeshAlgo_NetgenFactory_Parameters_OptSteps(HandleRef a1) => Get<uint>(a1, "OptSteps");
        public static uint MeshAlgo_NetgenFactory_Parameters_SegPerEdge(HandleRef a1) => Get<uint>(a1, "SegPerEdge");
        public static void MeshAlgo_NetgenFactory_Parameters_SetCrv(HandleRef a1, double a2) => Set(a1, "Crv", a2);
        public static void MeshAlgo_NetgenFactory_Parameters_SetGlobAbsMaxSize(HandleRef a1, double a2) => Set(a1, "GlobAbsMaxSize", a2);
        public static void MeshAlgo_NetgenFactory_Parameters_SetGlobAbsMinSize(HandleRef a1, double a2) => Set(a1, "GlobAbsMinSize", a2);
        public static void MeshAlgo_NetgenFactory_Parameters_SetGlobRelMaxSize(HandleRef a1, double a2) => Set(a1, "GlobRelMaxSize", a2);
        public static void MeshAlgo_NetgenFactory_Parameters_SetGlobRelMinSize(HandleRef a1, double a2) => Set(a1, "GlobRelMinSize", a2);
        public static void MeshAlgo_NetgenFactory_Parameters_SetGrading(HandleRef a1, double a2) => Set(a1, "Grading", a2);
        public static void MeshAlgo_NetgenFactory_Parameters_SetGranularity(HandleRef a1, int a2) => Set(a1, "Granularity", a2);
        public static void MeshAlgo_NetgenFactory_Parameters_SetIsVolumeMesh(HandleRef a1, bool a2) => Set(a1, "IsVolumeMesh", a2);
        public static void MeshAlgo_NetgenFactory_Parameters_SetLocRelMaxSize(HandleRef a1, double a2) => Set(a1, "LocRelMaxSize", a2);
        public static void MeshAlgo_NetgenFactory_Parameters_SetOptSteps(HandleRef a1, uint a2) => Set(a1, "OptSteps", a2);
        public static void MeshAlgo_NetgenFactory_Parameters_SetSegPerEdge(HandleRef a1, uint a2) => Set(a1, "SegPerEdge", a2);
        public static void MeshAlgo_NetgenFactory_Parameters_SetVolumeOptSteps(HandleRef a1, uint a2) => Set(a1, "VolumeOptSteps", a2);
        public static uint MeshAlgo_NetgenFactory_Parameters_VolumeOptSteps(HandleRef a1) => Get<uint>(a1, "VolumeOptSteps");
        public static IntPtr MeshAlgo_NetgenFactory_SWIGUpcast(IntPtr a1) => a1;
        public static void MeshAlgo_NetgenFactory_SetParameters(HandleRef a1, HandleRef a2) => Set(a1, "Parameters", a2);
        public static IntPtr Mesh_NetgenAbaqusWriter_SWIGUpcast(IntPtr a1) => a1;
        public static bool Mesh_NetgenBaseWriter_WriteFile(HandleRef a1, HandleRef a2, HandleRef a3) => WriteMesh(a1, a2, a3);
        public static IntPtr Mesh_NetgenFluentWriter_SWIGUpcast(IntPtr a1) => a1;
        public static void Mesh_NetgenMeshDS_MakeSecondOrder(HandleRef a1) => Record(a1, "MakeSecondOrder");
        public static uint Mesh_NetgenMeshDS_NumberOfBoundaryFaces(HandleRef a1) => Get<uint>(a1, "NumberOfBoundaryFaces");
        public static uint Mesh_NetgenMeshDS_NumberOfPoints(HandleRef a1) => Get<uint>(a1, "NumberOfPoints");
        public static uint Mesh_NetgenMeshDS_NumberOfSurfaceElements(HandleRef a1) => Get<uint>(a1, "NumberOfSurfaceElements");
        public static uint Mesh_NetgenMeshDS_NumberOfVolumeElements(HandleRef a1) => Get<uint>(a1, "NumberOfVolumeElements");
        public static void Mesh_NetgenMeshDS_RefineUniform(HandleRef a1) => Record(a1, "RefineUniform");
        public static void Mesh_NetgenMeshDS_SetBCName(HandleRef a1, int a2, HandleRef a3) => SetBCName(a1, a2, a3);
        public static bool Mesh_NetgenMeshDS_SetFaceBCIndex(HandleRef a1, HandleRef a2, int a3) { SetFor(a1, "BCIndex", a2, a3); return a3 >= 0; }
        public static void Mesh_NetgenMeshDS_SetNumberOfBCs(HandleRef a1, uint a2) => Set(a1, "NumberOfBCs", a2);
        public static IntPtr Mesh_NetgenNeutralWriter_SWIGUpcast(IntPtr a1) => a1;
        public static void Mesh_NetgenOpenFOAMBCProvider_director_connect(HandleRef a1, Delegate a2, IntPtr a3) => Connect(a1, a2, a3);
        public static IntPtr Mesh_NetgenOpenFOAMWriter_SWIGUpcast(IntPtr a1) => a1;
        public static void Mesh_NetgenOpenFOAMWriter_SetBCProvider(HandleRef a1, HandleRef a2) => Set(a1, "BCProvider", a2);
        public static void Mesh_NetgenOpenFOAMWriter_SetCompression(HandleRef a1, bool a2) => Set(a1, "Compression", a2);
        public static bool Mesh_SMDS_HasNetgenMeshDS(HandleRef a1) => Get<object>(a1, "NetgenMeshDS") != null;
        public static bool Mesh_SMDS_IsNull(HandleRef a1) => IsNull(a1);
        public static IntPtr Mesh_SMDS_NetgenMeshDS__SWIG_0(HandleRef a1) => GetObj(a1, "NetgenMeshDS", "Mesh_NetgenMeshDS", false, true);
        public static void ModelData_StringPairList_Clear(HandleRef a1) => Clear(a1);
        public static void ModelData_StringPairList_RemoveFirst(HandleRef a1) => RemoveAt(a1, 0);
        public static void ModelData_StringPairList_RemoveLast(HandleRef a1) => RemoveAt(a1, -1);
        public static void ModelData_StringPairList_deleteIter(HandleRef a1, IntPtr a2) => Delete(new HandleRef(null, a2));
        public static bool ModelData_StringPairList_equals(HandleRef a1, IntPtr a2, IntPtr a3) => Position(a2) == Position(a3);
        public static void ModelData_StringPairList_eraseIter(HandleRef a1, IntPtr a2) => RemoveAt(a1, Position(a2));
        public static IntPtr ModelData_StringPairList_getFirstIter(HandleRef a1) => Position(a1, 0);
        public static IntPtr ModelData_StringPairList_getItem(HandleRef a1, IntPtr a2) => ItemObj(a1, "Item", Position(a2), false);
        public static IntPtr ModelData_StringPairList_getLastIter(HandleRef a1) => Position(a1, (int)Count(a1, "Item") - 1);
        public static IntPtr ModelData_StringPairList_getNextIter(HandleRef a1, IntPtr a2) => Position(a1, Position(a2) + 1);
        public static IntPtr ModelData_StringPairList_getPrevIter(HandleRef a1, IntPtr a2) => Position(a1, Position(a2) - 1);
        public static IntPtr ModelData_StringPairList_insertNode(HandleRef a1, IntPtr a2, HandleRef a3) { InsertAt(a1, Position(a2), a3); return Position(a1, Position(a2)); }
        public static void ModelData_StringPairList_push_back(HandleRef a1, HandleRef a2) => InsertAt(a1, -1, a2);
        public static void ModelData_StringPairList_push_front(HandleRef a1, HandleRef a2) => InsertAt(a1, 0, a2);
        public static void ModelData_StringPairList_setItem(HandleRef a1, IntPtr a2, HandleRef a3) => SetItem(a1, "Item", Position(a2), a3);
        public static uint ModelData_StringPairList_size(HandleRef a1) => Count(a1, "Item");
        public static string ModelData_StringPair_first_get(HandleRef a1) => Get<string>(a1, "First");
        public static void ModelData_StringPair_first_set(HandleRef a1, string a2) => Set(a1, "First", a2);
        public static string ModelData_StringPair_second_get(HandleRef a1) => Get<string>(a1, "Second");
        public static void ModelData_StringPair_second_set(HandleRef a1, string a2) => Set(a1, "Second", a2);
        public static void delete_MeshAlgo_MefistoFactory(HandleRef a1) => Delete(a1);
        public static void delete_MeshAlgo_MefistoFactory_Parameters(HandleRef a1) => Delete(a1);
        public static void delete_MeshAlgo_NetgenFactory(HandleRef a1) => Delete(a1);
        public static void delete_MeshAlgo_NetgenFactory_Parameters(HandleRef a1) => Delete(a1);
        public static void delete_Mesh_NetgenAbaqusWriter(HandleRef a1) => Delete(a1);
        public static void delete_Mesh_NetgenBaseWriter(HandleRef a1) => Delete(a1);
        public static void delete_Mesh_NetgenFluentWriter(HandleRef a1) => Delete(a1);
        public static void delete_Mesh_NetgenMeshDS(HandleRef a1) => Delete(a1);
        public static void delete_Mesh_NetgenNeutralWriter(HandleRef a1) => Delete(a1);
        public static void delete_Mesh_NetgenOpenFOAMBCProvider_csharp(HandleRef a1) => Delete(a1);
        public static void delete_Mesh_NetgenOpenFOAMWriter(HandleRef a1) => Delete(a1);
        public static void delete_Mesh_SMDS(HandleRef a1) => Delete(a1);
        public static void delete_ModelData_StringPair(HandleRef a1) => Delete(a1);
        public static void delete_ModelData_StringPairList(HandleRef a1) => Delete(a1);
        public static IntPtr new_MeshAlgo_MefistoFactory() => New("MeshAlgo_MefistoFactory");
        public static IntPtr new_MeshAlgo_MefistoFactory_Parameters__SWIG_0() => New("MeshAlgo_MefistoFactory.Parameters");
        public static IntPtr new_MeshAlgo_MefistoFactory_Parameters__SWIG_1(double a1, double a2, double a3) => New("MeshAlgo_MefistoFactory.Parameters", "AbsMaxSize", a1, "GlobRelMaxSize", a2, "LocRelMaxSize", a3);
        public static IntPtr new_MeshAlgo_NetgenFactory() => New("MeshAlgo_NetgenFactory");
        public static IntPtr new_MeshAlgo_NetgenFactory_Parameters() => New("MeshAlgo_NetgenFactory.Parameters");
        public static IntPtr new_Mesh_NetgenAbaqusWriter() => New("Mesh_NetgenAbaqusWriter");
        public static IntPtr new_Mesh_NetgenFluentWriter() => New("Mesh_NetgenFluentWriter");
        public static IntPtr new_Mesh_NetgenMeshDS() => New("Mesh_NetgenMeshDS");
        public static IntPtr new_Mesh_NetgenNeutralWriter() => New("Mesh_NetgenNeutralWriter");
        public static IntPtr new_Mesh_NetgenOpenFOAMBCProvider_csharp() => New("Mesh_NetgenOpenFOAMBCProvider");
        public static IntPtr new_Mesh_NetgenOpenFOAMWriter() => New("Mesh_NetgenOpenFOAMWriter");
        public static IntPtr new_Mesh_SMDS() => New("Mesh_SMDS");
        public static IntPtr new_ModelData_StringPairList() => New("ModelData_StringPairList");
        public static IntPtr new_ModelData_StringPair__SWIG_0() => New("ModelData_StringPair");
        public static IntPtr new_ModelData_StringPair__SWIG_1(string a1, string a2) => New("ModelData_StringPair", "First", a1, "Second", a2);
        public static IntPtr new_ModelData_StringPair__SWIG_2(HandleRef a1) => Copy(a1, "ModelData_StringPair");
    }
}
