/*
 * Lets worker threads run actions on Unity's main thread. Init records the calling thread as main
 * and adds this component to a hidden, persistent object. ExecuteInMainThread queues a Task and
 * blocks the worker until Update drains the queue on a later frame. Calls made on the main thread,
 * or before Init has run in play mode, execute inline.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace evdarex
{
  internal class Unity_Thread:UnityEngine.MonoBehaviour{public void Awake () {UnityEngine.Object.DontDestroyOnLoad (this.gameObject);
}

 static Unity_Thread theInstance = null ;
static System.Collections.Generic.List<System.Threading.Tasks.Task> theActionQueueUpdateFunc =new System.Collections.Generic.List<System.Threading.Tasks.Task>();
static System.Threading.Thread theMainThread=null;
static volatile bool theNoActionQueueToExecuteUpdateFunc=true;
System.Collections.Generic.List<System.Threading.Tasks.Task> myActionCopiedQueueUpdateFunc=new System.Collections.Generic.List<System.Threading.Tasks.Task>();
/// <summary>
/// The volatile flag lets empty frames return without locking. Tasks are copied under the lock and
/// run outside it, so workers can keep enqueuing while actions run.
/// </summary>
public void Update () {if (theNoActionQueueToExecuteUpdateFunc)return ;
myActionCopiedQueueUpdateFunc.Clear ();
lock(theActionQueueUpdateFunc){myActionCopiedQueueUpdateFunc.AddRange(theActionQueueUpdateFunc);
theActionQueueUpdateFunc.Clear();
theNoActionQueueToExecuteUpdateFunc=true;
}for(int i=0;i<myActionCopiedQueueUpdateFunc.Count;++i){myActionCopiedQueueUpdateFunc[i].RunSynchronously();
}}

 public static void Init(){
if(theInstance!=null){return;
}
// Outside play mode nothing is recorded, so ExecuteInMainThread runs every action directly.
if(UnityEngine.Application.isPlaying){theMainThread=System.Threading.Thread.CurrentThread;
GameObject aGO=new GameObject("MainThreadExecuter");
aGO.hideFlags=HideFlags.HideInHierarchy|HideFlags.DontSave|HideFlags.NotEditable;
UnityEngine.Object.DontDestroyOnLoad(aGO);
theInstance=aGO.AddComponent<Unity_Thread>();
}}
/// <summary>
/// Wait blocks until the main thread runs the task. An exception thrown by the action is captured
/// by the task and rethrown here as an AggregateException on the worker.
/// </summary>
public static void ExecuteInMainThread(System.Action theAction){if(theMainThread!=null&&System.Threading.Thread.CurrentThread!=theMainThread){System.Threading.Tasks.Task aFA=new System.Threading.Tasks.Task(theAction);
lock(theActionQueueUpdateFunc){theActionQueueUpdateFunc.Add(aFA);
theNoActionQueueToExecuteUpdateFunc=false;
}aFA.Wait();
}else{theAction();
}}
}
}
