/*
 * Runs remote procedure calls over a GenericSocket room. RegisterFunctions finds public methods
 * marked RPCFunc on a component and stores a wrapper for each one under the method name. CallFunc
 * sends a name and an argument array to the room. On each receiver, onEvent looks up the name and
 * invokes the wrapper, which converts the JSON arguments to the method's parameter types.
 * Functions must be registered before calls arrive, since unknown names are only logged.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class RPCFuncAttribute : Attribute
{
    public RPCFuncAttribute()
    {
    }
}

/// <summary>
/// Generic RPC call using sockets
/// </summary>
public class GenericSocketRPC
{
    //netFuncs holds all available functions that can be called 
    GenericSocket socket = null;
    Dictionary<string, GeneralFunc> netFuncs = new Dictionary<string, GeneralFunc>();

    public GenericSocketRPC(string roomId, bool sendToSelf = false)
    {
        socket = new GenericSocket(roomId, onEvent, sendToSelf);
    }


    //generic socket on event
    void onEvent(object rawdata)
    {
        // Payloads that are not a JSON object with a string funcName are dropped without a log.
        var data = rawdata as JObject;
        if (data == null)
            return;

        var funcNameToken = data["funcName"];
        if (funcNameToken == null || funcNameToken.Type != JTokenType.String)
            return;

        string funcName = (string)funcNameToken;
        var args = data["args"];

        GeneralFunc func;
        if (!netFuncs.TryGetValue(funcName, out func))
        {
            Debug.LogWarning("Unknown RPC function: " + funcName);
            return;
        }

        func(args);
    }

    public void CallFunc(string name, params object[] args)
    {
        GenericSocketRPC.GenericSocketFuncData funcData = new GenericSocketFuncData();
        funcData.funcName = name;
        funcData.args = args;
        socket.SendEvent( funcData);

    }

    public void RegisterFunctions(MonoBehaviour mono)
    {
        var methods = mono.GetType().GetMethods();
        foreach (var meth in methods)
        {
            if (meth.GetCustomAttributes(typeof(RPCFuncAttribute), true).Length>0)
            {
                // Each wrapper keeps the component it was registered with, so an incoming call
                // invokes that instance.
                GeneralFunc func = new GeneralFunc((args) => {
                    var paramsInfo = meth.GetParameters();
                    var argsArray = args as JArray;
                    // Too few arguments abort the call, while extra ones beyond the parameter
                    // count are ignored.
                    if (argsArray == null || argsArray.Count < paramsInfo.Length)
                    {
                        Debug.LogWarning("Invalid arguments for RPC function: " + meth.Name);
                        return;
                    }
                    var fargs = new object[paramsInfo.Length];
                    try
                    {
                        for (int i = 0; i < fargs.Length; i++)
                        {
                            if(paramsInfo[i].ParameterType== typeof(string))
                            {
                                fargs[i] = argsArray[i].ToString();
                            }
                            else
                            {
                                // Other types are rebuilt from each token's JSON text; for
                                // TestFunc, 1 becomes an int and [2,4,5] becomes a float array,
                                // while strings skip this parsing.
                                fargs[i] = Convert.ChangeType(JsonConvert.DeserializeObject(argsArray[i].ToString(), paramsInfo[i].ParameterType), paramsInfo[i].ParameterType);

                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("Invalid arguments for RPC function: " + meth.Name + " - " + e.Message);
                        return;
                    }
                    meth.Invoke(mono,fargs);
                });

                // Dictionary.Add throws if two registered methods share a name, which covers
                // overloads and the same methods registered twice.
                netFuncs.Add(meth.Name, func);
            }
        }
    }

    public delegate void GeneralFunc(JToken jargs);


    #region Data
    private class GenericSocketFuncData
    {
        public string funcName;
        public object[] args;
    }
    #endregion
}

public class GenerticSocketUseTest
{
    void onEvent(object data)
    {

    }

    public void test()
    {
    }
}
