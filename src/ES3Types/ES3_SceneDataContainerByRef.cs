/*
 * Saves and loads a container holding five scene references: a main model, a main device, an
 * environment, a camera dummy and a procedure object. The writer stores all five by reference
 * only. The readers restore four of them through the game object serializer, while the device has
 * its serializer resolved from its type. When no target is given, a new container is created and
 * then filled by the matching reader.
 */
using System;
using UnityEngine;
using ES3Internal;

namespace ES3Types
{
[UnityEngine.Scripting.Preserve]
[ES3PropertiesAttribute("MainModel", "MainDevice", "Environment", "CameraDummy", "ProcedureObjects")]
public class ES3UserType_SceneDataContainer : ES3ObjectType
{
	public static ES3Type Instance = null;

    /// <summary>
    /// Ties this serializer to the container type; Instance is captured later by the array type's
    /// constructor.
    /// </summary>
    public ES3UserType_SceneDataContainer() : base(typeof(SELVEVIK.UIData.SceneDataContainer))
    {
        Instance = this;
        priority = 1;
    }


    /// <summary>
    /// All five fields are stored by reference, so the scene objects themselves are not copied into
    /// the stream.
    /// </summary>
    protected override void WriteObject(object obj, ES3Writer writer)
    {
        var instance = (SELVEVIK.UIData.SceneDataContainer)obj;
        

		writer.WritePropertyByRef("MainModel", instance.MainModel);
        
		writer.WritePropertyByRef("MainDevice", instance.MainDevice);
        
		writer.WritePropertyByRef("Environment", instance.Environment);
        
		writer.WritePropertyByRef("CameraDummy", instance.CameraDummy);
        
		writer.WritePropertyByRef("ProcedureObjects", instance.ProcedureObjects);
        
    }

    /// <summary>
    /// Awaits and assigns one field per stored name. Fields absent from the stream keep the values
    /// they already had on the container.
    /// </summary>
    protected override async Cysharp.Threading.Tasks.UniTask ReadObjectAsync<T>(ES3Reader reader, object obj)
    {
        var instance = (SELVEVIK.UIData.SceneDataContainer)obj;
        foreach(string propertyName in reader.Properties)
        {
            switch(propertyName)
            {
                
                case "MainModel":
                    {
                        var output = instance;
                        var value = await reader.ReadAsync< UnityEngine.GameObject>(ES3Type_GameObject.Instance);
                        output.MainModel = value;
                        break;
                    }
                    
                case "MainDevice":
                    {
                        var output = instance;
                        // No serializer is passed for the device, so the reader resolves one from
                        // the type argument.
                        var value = await reader.ReadAsync< SELVEVIK.RuntimeManagment.Device>();
                        output.MainDevice = value;
                        break;
                    }
                    
                case "Environment":
                    {
                        var output = instance;
                        var value = await reader.ReadAsync< UnityEngine.GameObject>(ES3Type_GameObject.Instance);
                        output.Environment = value;
                        break;
                    }
                    
                case "CameraDummy":
                    {
                        var output = instance;
                        var value = await reader.ReadAsync< UnityEngine.GameObject>(ES3Type_GameObject.Instance);
                        output.CameraDummy = value;
                        break;
                    }
                    
                case "ProcedureObjects":
                    {
                        var output = instance;
                        var value = await reader.ReadAsync< UnityEngine.GameObject>(ES3Type_GameObject.Instance);
                        output.ProcedureObjects = value;
                        break;
                    }
                    
                // Unknown names are skipped to keep the stream aligned.
                default:
                    reader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// Builds an empty container and fills it from the stream, so fields that were not stored keep
    /// the container's defaults.
    /// </summary>
    protected override async Cysharp.Threading.Tasks.UniTask<object> ReadObjectAsync<T>(ES3Reader reader)
    {
        var instance = new SELVEVIK.UIData.SceneDataContainer();
        await ReadObjectAsync<T>(reader, instance);
        return instance;
    }

    /// <summary>
    /// Synchronous counterpart with the same five cases.
    /// </summary>
    protected override void ReadObject<T>(ES3Reader reader, object obj)
    {
        var instance = (SELVEVIK.UIData.SceneDataContainer)obj;
        foreach(string propertyName in reader.Properties)
        {
            switch(propertyName)
            {
                
                case "MainModel":
                    instance.MainModel = reader.Read<UnityEngine.GameObject>(ES3Type_GameObject.Instance);
                    break;
                    
                case "MainDevice":
                    instance.MainDevice = reader.Read<SELVEVIK.RuntimeManagment.Device>();
                    break;
                    
                case "Environment":
                    instance.Environment = reader.Read<UnityEngine.GameObject>(ES3Type_GameObject.Instance);
                    break;
                    
                case "CameraDummy":
                    instance.CameraDummy = reader.Read<UnityEngine.GameObject>(ES3Type_GameObject.Instance);
                    break;
                    
                case "ProcedureObjects":
                    instance.ProcedureObjects = reader.Read<UnityEngine.GameObject>(ES3Type_GameObject.Instance);
                    break;
                    
                default:
                    reader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// Same creation and fill steps as the async overload, but without awaiting.
    /// </summary>
    protected override object ReadObject<T>(ES3Reader reader)
    {
        var instance = new SELVEVIK.UIData.SceneDataContainer();
        ReadObject<T>(reader, instance);
        return instance;
    }
}



public class ES3UserType_SceneDataContainerArray : ES3ArrayType
{
    public static ES3Type Instance;

    /// <summary>
    /// The element serializer is captured once; it is null if the single-container serializer has
    /// not been constructed yet.
    /// </summary>
    public ES3UserType_SceneDataContainerArray() : base(typeof(SELVEVIK.UIData.SceneDataContainer[]), ES3UserType_SceneDataContainer.Instance)
    {
        Instance = this;
    }
}
}
