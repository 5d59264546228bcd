/*
 * Builds a GameObject hierarchy from a stack of current parents. The constructor pushes a fresh
 * root on the main thread. Connect parents each child under the top of the stack, and an assembly
 * child is then pushed so later children nest under it until LeaveAssembly pops it. GetGameObject
 * returns the top.
 */
using System.Collections.Generic;
using UnityEngine;

namespace evdarex
{
  internal class Unity_GameObjectBuilder
  {
    private System.Collections.Generic.Stack<UnityEngine.GameObject> myParentObjectsStack;
    public Unity_GameObjectBuilder(Unity_ObjectFactoryContext theContext){
myParentObjectsStack=new System.Collections.Generic.Stack<UnityEngine.GameObject>();
Unity_Thread.ExecuteInMainThread(()=>myParentObjectsStack.Push(new UnityEngine.GameObject()));}
public void Connect(UnityEngine.GameObject theChild,ModelData_Transformation theLocaleTrsf,Unity_ObjectFactoryContext theContext,bool isAssembly=false){theChild.transform.SetParent(myParentObjectsStack.Peek().transform);
Unity_ObjectFactoryHelper.ApplyTransform(theChild,theLocaleTrsf,theContext.Parameters().ScaleFactor(),theContext.Parameters().AdaptToUnityCoordinateSystem());
// Only assemblies become parents, so parts stay leaves.
if(isAssembly)myParentObjectsStack.Push(theChild);
}
public void LeaveAssembly(){myParentObjectsStack.Pop();
}
public UnityEngine.GameObject GetGameObject(){return myParentObjectsStack.Peek();
}
private void InitParentObjectsStack(){myParentObjectsStack.Push(new UnityEngine.GameObject());
}
}
}
