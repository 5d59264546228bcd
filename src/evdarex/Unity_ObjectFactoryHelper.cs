/*
 * Converts model data into Unity terms. Transforms, points and vectors are scaled by the caller's
 * factor times GlobalScaleFactor and, with Z-up adaptation on, get Y and Z swapped. Mesh quality
 * maps to a representation mask. BuildPart creates a part's GameObject with its chosen material
 * and, through BuildMesh, one child per mesh node, optionally grouped under a LODGroup.
 */
using System;
using UnityEngine;

namespace evdarex
{
  internal static class Unity_ObjectFactoryHelper
  {
    /// <summary>
    /// Copies the 3x4 affine data into the top three rows of an identity matrix; index i+j*4 is row
    /// i, column j in Unity's column-major storage, so the bottom row stays 0,0,0,1. A null
    /// transformation leaves the object untouched.
    /// </summary>
    public static void ApplyTransform(GameObject theGO,ModelData_Transformation theTrsf,float theScaleFactor,bool theZAxisUp){if(null==theTrsf)return;Matrix4x4 aMx=Matrix4x4.identity;for(int i=0;i<3;++i){for(int j=0;j<4;++j)aMx[i+j*4]=System.Convert.ToSingle(theTrsf.Data(i,j));}
// With a scale factor of 1 this is 0.001, so a translation of 250 becomes 0.25.
float aGlobalSF=theScaleFactor*GlobalScaleFactor;
// Rotation and lossy scale are read from the unscaled matrix; only the translation gets the global
// factor.
var aRot=aMx.rotation;
var aTrans=new Vector3(aMx.m03*aGlobalSF,aMx.m13*aGlobalSF,aMx.m23*aGlobalSF);
var aScale=aMx.lossyScale;
// Swapping Y and Z mirrors the frame, so the rotation's axis is swapped the same way and its
// vector part is negated to keep the turning sense right in the mirrored frame.
if(theZAxisUp){aRot=new Quaternion(-aRot.x,-aRot.z,-aRot.y,aRot.w);
{aTrans=new Vector3(aTrans.x,aTrans.z,aTrans.y);
aScale=new Vector3(aScale.x,aScale.z,aScale.y);
}
}
// These are local values, relative to the parent set before this call.
theGO.transform.localPosition=aTrans;
theGO.transform.localRotation=aRot;
theGO.transform.localScale=aScale;
}
/// <summary>
/// Point and float-vector overloads share one rule: scale by theScaleFactor*GlobalScaleFactor, then
/// optionally swap Y and Z. For example, (1,2,3) with factor 1 and Z-up gives (0.001,0.003,0.002).
/// </summary>
public static UnityEngine.Vector3 ConvertToScaledVector(ModelData_Point theSource,float theScaleFactor,bool theZAxisUp){
float aGlobalSF=theScaleFactor*GlobalScaleFactor;
if(theZAxisUp){
return new UnityEngine.Vector3((float)(theSource.X()*aGlobalSF),(float)(theSource.Z()*aGlobalSF),(float)(theSource.Y()*aGlobalSF));
}else{
return new UnityEngine.Vector3((float)(theSource.X()*aGlobalSF),(float)(theSource.Y()*aGlobalSF),(float)(theSource.Z()*aGlobalSF));
}
}
/// <summary>
/// The unscaled variants only apply the optional Y/Z swap.
/// </summary>
public static UnityEngine.Vector3 ConvertToVector(ModelData_Point theSource,bool theZAxisUp){
if(theZAxisUp){
return new UnityEngine.Vector3((float)theSource.X(),(float)theSource.Z(),(float)theSource.Y());
}else{
return new UnityEngine.Vector3((float)theSource.X(),(float)theSource.Y(),(float)theSource.Z());
}
}
public static UnityEngine.Vector3 ConvertToScaledVector(ModelData_Vectorf theSource,float theScaleFactor,bool theZAxisUp){
float aGlobalSF=theScaleFactor*GlobalScaleFactor;
if(theZAxisUp){
return new UnityEngine.Vector3((float)(theSource.X()*aGlobalSF),(float)(theSource.Z()*aGlobalSF),(float)(theSource.Y()*aGlobalSF));
}else{
return new UnityEngine.Vector3((float)(theSource.X()*aGlobalSF),(float)(theSource.Y()*aGlobalSF),(float)(theSource.Z()*aGlobalSF));
}
}
public static UnityEngine.Vector3 ConvertToVector(ModelData_Vectorf theSource,bool theZAxisUp){
if(theZAxisUp){
return new UnityEngine.Vector3((float)theSource.X(),(float)theSource.Z(),(float)theSource.Y());
}else{
return new UnityEngine.Vector3((float)theSource.X(),(float)theSource.Y(),(float)theSource.Z());
}
}
/// <summary>
/// 2D points land in the XY plane with z set to 0, and no axis swap applies.
/// </summary>
public static UnityEngine.Vector3 ConvertToScaledVector(ModelData_Point2d theSource,float theScaleFactor){
float aGlobalSF=theScaleFactor*GlobalScaleFactor;
return new UnityEngine.Vector3((float)(theSource.X()*aGlobalSF),(float)(theSource.Y()*aGlobalSF),0.0f);
}
public static UnityEngine.Vector3 ConvertToVector(ModelData_Point2d theSource){
return new UnityEngine.Vector3((float)theSource.X(),(float)theSource.Y(),0.0f);
}
/// <summary>
/// The Vector2 built here is returned through the implicit conversion to Vector3, so z is 0.
/// </summary>
public static UnityEngine.Vector3 ConvertToScaledVector2d(ModelData_Point2d theSource,float theScaleFactor){
float aGlobalSF=theScaleFactor*GlobalScaleFactor;
return new UnityEngine.Vector2((float)(theSource.X()*aGlobalSF),(float)(theSource.Y()*aGlobalSF));
}
public static UnityEngine.Vector2 ConvertToVector2d(ModelData_Point2d theSource){
return new UnityEngine.Vector2((float)theSource.X(),(float)theSource.Y());
}
/// <summary>
/// Any value outside the three listed qualities yields all three LOD bits combined.
/// </summary>
public static ModelData_RepresentationMask ConvertToRepresentationMask(MeshQuality theMeshQuality){switch(theMeshQuality)
{case MeshQuality.Coarse:
return ModelData_RepresentationMask.ModelData_RM_CoarseLOD;
case MeshQuality.Medium:
return ModelData_RepresentationMask.ModelData_RM_MediumLOD;
case MeshQuality.Fine:
return ModelData_RepresentationMask.ModelData_RM_FineLOD;
}
return ModelData_RepresentationMask.ModelData_RM_CoarseLOD|ModelData_RepresentationMask.ModelData_RM_MediumLOD|ModelData_RepresentationMask.ModelData_RM_FineLOD;
}
/// <summary>
/// The association is registered before children are built. The material comes from the part's own
/// appearance, else the inherited one, else the default model material.
/// </summary>
public static GameObject BuildPart(Unity_ObjectFactoryContext theContext,ModelData_Part thePart,ModelData_Appearance theInheritedAppearance=null){GameObject aGO=new GameObject();
theContext.AddAssociation(aGO,thePart);
Material aMat=null;
ModelData_Appearance anApp=thePart.Appearance();
Unity_Part aPart=theContext.GetUnityPart(thePart);
if(null!=anApp){aMat=theContext.AddMaterial(anApp);
}else if(null!=theInheritedAppearance){aMat=theContext.AddMaterial(theInheritedAppearance);
}else{aMat=theContext.DefaultMaterials().DefaultModelMaterial;
}
// A part with no LODs returns an empty GameObject.
if(aPart.LODs.Count>0){if(theContext.Parameters().ImportLODs()){LODGroup aLODGroup=aGO.AddComponent<LODGroup>();
LOD[] aLODs=new LOD[aPart.LODs.Count];
// With a culled value of 0.05 and 3 LODs the step is 0.95/3, about 0.317, giving heights of about
// 0.683, 0.367 and 0.05. The last LOD thus ends at the culled value.
float aTransitionValue=(1.0f-theContext.Parameters().LODsCulledTransitionValue())/aLODs.Length;
for(int i=0;i<aLODs.Length;++i){GameObject aLODRoot=new GameObject("LOD"+System.Convert.ToString(i));
aLODRoot.transform.SetParent(aGO.transform,false);
aLODs[i].screenRelativeTransitionHeight=1.0f-aTransitionValue*(float)(i+1);
// Each built mesh supplies its MeshRenderer, filling the slots in mesh-node order.
aLODs[i].renderers=new Renderer[aPart.LODs[i].MeshNodes.Count];
int n=0;
foreach(Unity_MeshNode aMeshNode in aPart.LODs[i].MeshNodes){GameObject aGOMesh=BuildMesh(aMeshNode,aLODRoot,aMat);
aLODs[i].renderers[n++]=aGOMesh.GetComponent<MeshRenderer>();
}
}
aLODGroup.SetLODs(aLODs);
aLODGroup.RecalculateBounds();
}else{foreach(Unity_MeshNode aMeshNode in aPart.LODs[0].MeshNodes){BuildMesh(aMeshNode,aGO,aMat);
}
}
}
return aGO;
}
/// <summary>
/// One material slot is filled per entry in the node's material list, in order. Null entries, and
/// vertex-colour-shader entries when the part material has a main texture, take the part material.
/// The list is expected to have at most subMeshCount entries.
/// </summary>
static GameObject BuildMesh(Unity_MeshNode theSource,GameObject theParent,Material thePartMaterial){GameObject aMeshGO=new GameObject(theSource.Mesh.name);
aMeshGO.AddComponent<MeshFilter>().sharedMesh=theSource.Mesh;
MeshRenderer aMeshRenderer=aMeshGO.AddComponent<MeshRenderer>();
Material[] aMatArray=new Material[theSource.Mesh.subMeshCount];
int iMat=0;
foreach(Unity_Material aMat in theSource.Materials){if(null==aMat||(aMat.Material.shader.name==VertexShaderName&&(null!=thePartMaterial.mainTexture))){aMatArray[iMat++]=thePartMaterial;
}else{aMatArray[iMat++]=aMat.Material;
}
}
// Passing false keeps the mesh's default local transform under the parent.
aMeshGO.transform.SetParent(theParent.transform,false);
aMeshRenderer.sharedMaterials=aMatArray;
return aMeshGO;
}
/// <summary>
/// Shared by every scaled conversion and ApplyTransform.
/// </summary>
public static float GlobalScaleFactor{get;}=0.001f;
public static string VertexShaderName{get;}= "EvdaRex/VertexColor";

public static string PMIShaderName{get;}= "EvdaRex/PMIShader";
}
}
