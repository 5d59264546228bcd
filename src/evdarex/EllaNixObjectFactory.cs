using System;
using System.Collections.Generic;
using UnityEngine;

namespace evdarex
{
  internal class Unity_ObjectFactoryImpl{public Unity_ObjectFactoryParameters myParameters;
public Base_ProgressStatus myStatus;
/// <summary>
/// Returns null for a null model, on cancellation, or when a step throws. Exceptions are logged and
/// turned into cancellation rather than rethrown.
/// </summary>
public UnityEngine.GameObject Perform (ModelData_Model theModel ,string theName = null , System.Collections.Generic.Dictionary<UnityEngine.GameObject,ModelData_SceneGraphElement> theObjectsDictionary = null ) {if (null == theModel )return null ;
if (null == myStatus)myStatus = new Base_ProgressStatus ();
UnityEngine.GameObject aRes=null;
// Mesh recalculation takes 30 units of progress on the root scope. The conversion scope is given
// -1.
using(myStatus){using (Base_ProgressScope aPSRoot = new Base_ProgressScope (myStatus )) {using (new Base_ProgressScope (aPSRoot ,30.0f )) {try {UnityModelWG_PolyRepresentationConverter.RecalculateMesh (theModel ,myParameters );
}catch (System.Exception anEx ){UnityEngine.Debug.LogWarning ("Exeption: " +anEx .GetType ()+ "\nMessage: \n" +anEx .Message + "\nStackTrace: \n" + anEx .StackTrace );
myStatus.Cancel ();
}}if (myStatus.WasCanceled ()){myStatus=null;return null ;}
using (Base_ProgressScope aPS = new Base_ProgressScope (aPSRoot ,-1.0f )) {UnityModelWG_ModelConverter anObjFactory = new UnityModelWG_ModelConverter (myParameters ,aPS ,theObjectsDictionary );
try {aRes=anObjFactory.Convert (theModel );
if(null != aRes) {string aName=theName;
// An empty or null name falls back to the model's own name.
if(null==aName||aName.Length==0)aName=System.Convert.ToString(theModel.Name());
// Naming and reparenting touch the scene, so they are queued to the main thread. SetParent with
// false keeps the local transform rather than the world pose.
System.Action aMethodOnMainThread=()=>{aRes.name=aName;
UnityEngine.GameObject aParent=myParameters.ParentGameObject();
if(null!=aParent)aRes.transform.SetParent(aParent.transform,false);
};
Unity_Thread.ExecuteInMainThread(aMethodOnMainThread);
}}
catch (System.Exception anEx ){UnityEngine.Debug.LogWarning ("Exeption: " +anEx .GetType ()+ "\nMessage: \n" +anEx .Message + "\nStackTrace: \n" + anEx .StackTrace );
myStatus.Cancel ();
}}}}myStatus=null;return aRes;
}

 public void PerformAsync (ModelData_Model theModel ,string theName = "Unnamed model" ,Unity_ObjectFactory.AsyncEndCallback theCallback = null ,System.Collections.Generic.Dictionary<UnityEngine.GameObject,ModelData_SceneGraphElement> theAssociativeDictionary = null ) {
// Init must run on the main thread before the worker starts, so that ExecuteInMainThread can tell
// the two threads apart. Without it, worker code would run scene calls directly.
Unity_Thread.Init();
var aThread=new System.Threading.Thread(()=>{
{UnityEngine.GameObject aGO=Perform(theModel, theName, theAssociativeDictionary);
// The callback is invoked on the main thread, and it also receives null when conversion fails.
Unity_Thread.ExecuteInMainThread(()=>{
if(theCallback!=null){theCallback(aGO);
}});
}});
aThread.Start();
}
/// <summary>
/// Creates a status if none exists, so observers can be registered before the first Perform.
/// </summary>
public void SetProgressStatusObserver(Base_ProgressStatus.Observer theObserver){
if(null==myStatus){myStatus=new Base_ProgressStatus();
}
myStatus.Register(theObserver);
}
public Unity_ObjectFactoryImpl(){
myParameters=new Unity_ObjectFactoryParameters();
myStatus=new Base_ProgressStatus();
}
}
/// <summary>
/// 
/// @brief The helper class for base model parameterizing. Allows to configure particular aspects of model import.
/// 
/// This class allows to configure the following aspects of a model importing:
/// - the material and color information
/// - the level of detail of a model
/// - merging options, etc
/// 
/// \n<b>MeshQuality</b>
/// 
/// This option allows you to select a desired level of detail.
/// Interpretation of actual values may
/// vary depending on the factory being used.
/// Increasing the detail level increases the memory consumption and time to import the model.
/// 
/// \n<b>ImportColors</b>
/// 
/// This option allows you to import a color and visual material information from a model, if they exist.
/// If the option is true, the imported parts have a defined color and visual material.
/// 
/// \n<b>MergeTriangleSets</b>
/// 
/// This option allows you to merge individual triangles, obtained by tessellation of B-Rep patches in the model,
/// into coherent triangular meshes. Note that compared to the alternative,
/// i.e. to reconstruct the same model from non-coherent triangles,
/// merging reduces the number of triangles required to store the model in memory.
/// The merging ratio depends on a specific model.
/// 
/// \n<b>SharedVertices</b>
/// 
/// This option allows you to use shared vertices in each triangular mesh. Note that compared to the alternative
/// (each triangle is fully defined independently, there is no neighborhood between them)
/// shared vertices reduce the number of required nodes by at least 2 times (the actual value depends on a specific model).
/// For some shading models and visualzation algorithms this option may meaningfully affect the performance as well.
/// 
/// \n<b>AdaptToUnityCoordinateSystem</b>
/// 
/// This option allows you to adapt coordinate system of all parts according to Unity coordinate system.
/// </summary>


public class Unity_ObjectFactoryParameters {private UnityEngine.Shader myShader;
private MeshQuality myMeshQuality;
private bool myImportColors;
private bool myImportPMI;
private bool myImportPMISavedView;
private bool myMergeITS;
private bool myMeshOptimization;
private bool mySharedVertices;
private bool myZAxisUp;
private float myScaleFactor;
private bool myImportLODs;
private float myLodsCulledTransitionValue;
private bool myAllowConcurrentMode;
private UnityEngine.GameObject myParentGameObject;
public Unity_ObjectFactoryParameters () {
myMeshQuality=evdarex.MeshQuality.Fine;
myImportColors=true;
myMergeITS=true;
mySharedVertices=true;
myZAxisUp=true;
myScaleFactor=1.0f;
myLodsCulledTransitionValue=0.05f;
myAllowConcurrentMode=true;
myShader = UnityEngine.Shader.Find ("Standard");
}
public void SetMeshQuality (MeshQuality theMQ ) {myMeshQuality=theMQ ;
}
internal void SetImportColors (bool theOption ) {myImportColors=theOption ;
}
public void SetMergeTriangleSets (bool theOption ) {myMergeITS=theOption ;
}
public void SetMeshOptimization (bool theOption ) {myMeshOptimization=theOption ;
}
internal void SetSharedVertices (bool theOption ) {mySharedVertices=theOption ;
}
public void SetImportPMI (bool theOption ) {myImportPMI=theOption ;
}
internal void SetImportPMISavedView (bool theOption ) {myImportPMISavedView=theOption ;
}
public void SetAdaptToUnityCoordinateSystem (bool theOption ) {myZAxisUp=theOption ;
}
public void SetShader (UnityEngine.Shader theShader ) {
if(theShader==null){
new System.ArgumentException("The Shader must have a not null value!");
}
myShader=theShader;
}
public void SetScaleFactor (float theScaleFactor ) {myScaleFactor=theScaleFactor ;
}
public void SetImportLODs (bool theOption ) {myImportLODs=theOption ;
}
public void SetLODsCulledTransitionValue (float theValue ) {
// Clamped to the range 0 to 1, which keeps the LOD transition heights between 0 and 1.
myLodsCulledTransitionValue=UnityEngine.Mathf.Clamp(theValue,0.0f,1.0f);
}
internal void SetAllowConcurrentMode (bool theValue) {myAllowConcurrentMode=theValue ;
}
public void SetParentGameObject (UnityEngine.GameObject theGameObject ) {myParentGameObject=theGameObject ;
}
public MeshQuality MeshQuality () {return myMeshQuality;
}
internal bool ImportColors () {return myImportColors;
}
public bool MergeTriangleSets () {return myMergeITS;
}
public bool MeshOptimization () {return myMeshOptimization;
}
internal bool SharedVertices () {return mySharedVertices;
}
public bool ImportPMI () {return myImportPMI;
}
internal bool ImportPMISavedView () {return myImportPMISavedView;
}
public bool AdaptToUnityCoordinateSystem () {return myZAxisUp;
}
public UnityEngine.Shader Shader () {return myShader;
}
public float ScaleFactor () {return myScaleFactor;
}
public bool ImportLODs () {return myImportLODs;
}
public float LODsCulledTransitionValue () {return myLodsCulledTransitionValue;
}
internal bool AllowConcurrentMode () {return myAllowConcurrentMode;
}
public UnityEngine.GameObject ParentGameObject () {return myParentGameObject;
}
}
}
