/*
 * Saves and restores the settings of a reflection probe component by property name. The write
 * method puts each setting into the stream under a fixed name, with scalars, vectors and colours
 * stored by value and the three textures stored as references. The two read methods, one
 * synchronous and one awaiting each value through UniTask, walk the names in the order they appear
 * in the stream and assign each value straight onto the probe passed in. The companion array type
 * reuses the single-probe serializer for each element, so that serializer has to be constructed
 * before the array type.
 */
using System;
using UnityEngine;
using ES3Internal;

namespace ES3Types
{
/// <summary>
/// Unity's Preserve attribute keeps this type through managed code stripping. The property list
/// names the members this type handles.
/// </summary>
[UnityEngine.Scripting.Preserve]
[ES3PropertiesAttribute("size", "center", "nearClipPlane", "farClipPlane", "intensity", "hdr", "renderDynamicObjects", "shadowDistance", "resolution", "cullingMask", "clearFlags", "backgroundColor", "blendDistance", "boxProjection", "mode", "importance", "refreshMode", "timeSlicingMode", "bakedTexture", "customBakedTexture", "realtimeTexture", "enabled", "name")]
public class ES3UserType_ReflectionProbe : ES3ComponentType
{
	/// <summary>
	/// Holds the most recently constructed serializer and stays null until the constructor runs.
	/// The array type reads it once in its own constructor, so it must already be set by then.
	/// </summary>
	public static ES3Type Instance = null;
    /// <summary>
    /// The base class is given the reflection probe type, which ties this serializer to that
    /// component; priority is an inherited field the base class interprets.
    /// </summary>
    public ES3UserType_ReflectionProbe() : base(typeof(UnityEngine.ReflectionProbe))
    {
        Instance = this;
        priority = 1;
    }


    /// <summary>
    /// Writes the properties in a fixed order, each with an explicit serializer. The readers match
    /// on names, not positions, so this order does not have to match their case order. For example,
    /// "enabled" is written last but would still be applied if it appeared first.
    /// </summary>
    protected override void WriteComponent(object obj, ES3Writer writer)
    {
        var instance = (UnityEngine.ReflectionProbe)obj;
        
        writer.WriteProperty("size", instance.size, ES3Type_Vector3.Instance);
        writer.WriteProperty("center", instance.center, ES3Type_Vector3.Instance);
        writer.WriteProperty("nearClipPlane", instance.nearClipPlane, ES3Type_float.Instance);
        writer.WriteProperty("farClipPlane", instance.farClipPlane, ES3Type_float.Instance);
        writer.WriteProperty("intensity", instance.intensity, ES3Type_float.Instance);
        writer.WriteProperty("hdr", instance.hdr, ES3Type_bool.Instance);
        writer.WriteProperty("renderDynamicObjects", instance.renderDynamicObjects, ES3Type_bool.Instance);
        writer.WriteProperty("shadowDistance", instance.shadowDistance, ES3Type_float.Instance);
        writer.WriteProperty("resolution", instance.resolution, ES3Type_int.Instance);
        writer.WriteProperty("cullingMask", instance.cullingMask, ES3Type_int.Instance);
        // Enum properties have no ready-made serializer here, so one is fetched or created for the
        // enum type on every write.
        writer.WriteProperty("clearFlags", instance.clearFlags, ES3TypeMgr.GetOrCreateES3Type(typeof(UnityEngine.Rendering.ReflectionProbeClearFlags), true));
        writer.WriteProperty("backgroundColor", instance.backgroundColor, ES3Type_Color.Instance);
        writer.WriteProperty("blendDistance", instance.blendDistance, ES3Type_float.Instance);
        writer.WriteProperty("boxProjection", instance.boxProjection, ES3Type_bool.Instance);
        writer.WriteProperty("mode", instance.mode, ES3TypeMgr.GetOrCreateES3Type(typeof(UnityEngine.Rendering.ReflectionProbeMode), true));
        writer.WriteProperty("importance", instance.importance, ES3Type_int.Instance);
        writer.WriteProperty("refreshMode", instance.refreshMode, ES3TypeMgr.GetOrCreateES3Type(typeof(UnityEngine.Rendering.ReflectionProbeRefreshMode), true));
        writer.WriteProperty("timeSlicingMode", instance.timeSlicingMode, ES3TypeMgr.GetOrCreateES3Type(typeof(UnityEngine.Rendering.ReflectionProbeTimeSlicingMode), true));
        // The three textures are written by reference rather than by content; on read they come
        // back through the texture and render texture serializers.
        writer.WritePropertyByRef("bakedTexture", instance.bakedTexture);
        writer.WritePropertyByRef("customBakedTexture", instance.customBakedTexture);
        writer.WritePropertyByRef("realtimeTexture", instance.realtimeTexture);
        writer.WriteProperty("enabled", instance.enabled, ES3Type_bool.Instance);
    }

    /// <summary>
    /// Awaits each value before assigning it, so properties are applied one at a time in stream
    /// order. If a read throws, properties assigned earlier in the loop stay set on the probe.
    /// </summary>
    protected override async Cysharp.Threading.Tasks.UniTask ReadComponentAsync<T>(ES3Reader reader, object obj)
    {
        var instance = (UnityEngine.ReflectionProbe)obj;
        // Each case must consume exactly one value so the next name is read from the right
        // position in the stream.
        foreach(string propertyName in reader.Properties)
        {
            switch(propertyName)
            {
                
                case "size":
                    {
                        // The alias is the same reference as the probe, so assigning through it
                        // changes the component itself.
                        var output = instance;
                        var value = await reader.ReadAsync< UnityEngine.Vector3>(ES3Type_Vector3.Instance);
                        output.size = value;
                        break;
                    }
                    
                case "center":
                    {
                        var output = instance;
                        var value = await reader.ReadAsync< UnityEngine.Vector3>(ES3Type_Vector3.Instance);
                        output.center = value;
                        break;
                    }
                    
                case "nearClipPlane":
                    {
                        var output = instance;
                        var value = await reader.ReadAsync< float>(ES3Type_float.Instance);
                        output.nearClipPlane = value;
                        break;
                    }
                    
                case "farClipPlane":
                    {
                        var output = instance;
                        var value = await reader.ReadAsync< float>(ES3Type_float.Instance);
                        output.farClipPlane = value;
                        break;
                    }
                    
                case "intensity":
                    {
                        var output = instance;
                        var value = await reader.ReadAsync< float>(ES3Type_float.Instance);
                        output.intensity = value;
                        break;
                    }
                    
                case "hdr":
                    {
                        var output = instance;
                        var value = await reader.ReadAsync< bool>(ES3Type_bool.Instance);
                        output.hdr = value;
                        break;
                    }
                    
                case "renderDynamicObjects":
                    {
                        var output = instance;
                        var value = await reader.ReadAsync< bool>(ES3Type_bool.Instance);
                        output.renderDynamicObjects = value;
                        break;
                    }
                    
                case "shadowDistance":
                    {
                        var output = instance;
                        var value = await reader.ReadAsync< float>(ES3Type_float.Instance);
                        output.shadowDistance = value;
                        break;
                    }
                    
                case "resolution":
                    {
                        var output = instance;
                        var value = await reader.ReadAsync< int>(ES3Type_int.Instance);
                        output.resolution = value;
                        break;
                    }
                    
                case "cullingMask":
                    {
                        var output = instance;
                        var value = await reader.ReadAsync< int>(ES3Type_int.Instance);
                        output.cullingMask = value;
                        break;
                    }
                    
                case "clearFlags":
                    {
                        var output = instance;
                        // No serializer is passed here, so the reader resolves one from the enum
                        // type argument. The write side fetched it explicitly.
                        var value = await reader.ReadAsync< UnityEngine.Rendering.ReflectionProbeClearFlags>();
                        output.clearFlags = value;
                        break;
                    }
                    
                case "backgroundColor":
                    {
                        var output = instance;
                        var value = await reader.ReadAsync< UnityEngine.Color>(ES3Type_Color.Instance);
                        output.backgroundColor = value;
                        break;
                    }
                    
                case "blendDistance":
                    {
                        var output = instance;
                        var value = await reader.ReadAsync< float>(ES3Type_float.Instance);
                        output.blendDistance = value;
                        break;
                    }
                    
                case "boxProjection":
                    {
                        var output = instance;
                        var value = await reader.ReadAsync< bool>(ES3Type_bool.Instance);
                        output.boxProjection = value;
                        break;
                    }
                    
                case "mode":
                    {
                        var output = instance;
                        var value = await reader.ReadAsync< UnityEngine.Rendering.ReflectionProbeMode>();
                        output.mode = value;
                        break;
                    }
                    
                case "importance":
                    {
                        var output = instance;
                        var value = await reader.ReadAsync< int>(ES3Type_int.Instance);
                        output.importance = value;
                        break;
                    }
                    
                case "refreshMode":
                    {
                        var output = instance;
                        var value = await reader.ReadAsync< UnityEngine.Rendering.ReflectionProbeRefreshMode>();
                        output.refreshMode = value;
                        break;
                    }
                    
                case "timeSlicingMode":
                    {
                        var output = instance;
                        var value = await reader.ReadAsync< UnityEngine.Rendering.ReflectionProbeTimeSlicingMode>();
                        output.timeSlicingMode = value;
                        break;
                    }
                    
                case "bakedTexture":
                    {
                        var output = instance;
                        // Reads back a value that was written by reference, using the texture
                        // serializer.
                        var value = await reader.ReadAsync< UnityEngine.Texture>(ES3Type_Texture.Instance);
                        output.bakedTexture = value;
                        break;
                    }
                    
                case "customBakedTexture":
                    {
                        var output = instance;
                        var value = await reader.ReadAsync< UnityEngine.Texture>(ES3Type_Texture.Instance);
                        output.customBakedTexture = value;
                        break;
                    }
                    
                case "realtimeTexture":
                    {
                        var output = instance;
                        // The realtime texture is read as a render texture, which is narrower than
                        // the plain texture type used for the two baked textures.
                        var value = await reader.ReadAsync< UnityEngine.RenderTexture>(ES3Type_RenderTexture.Instance);
                        output.realtimeTexture = value;
                        break;
                    }
                    
                case "enabled":
                    {
                        var output = instance;
                        var value = await reader.ReadAsync< bool>(ES3Type_bool.Instance);
                        output.enabled = value;
                        break;
                    }
                    
                // A stored name with no case here, such as a property written under a different
                // list, has its value skipped so the loop stays aligned with the stream.
                default:
                    reader.Skip();
                    break;
            }
        }
    }
    
    /// <summary>
    /// Synchronous counterpart of the async reader with the same cases. Each value is read and
    /// assigned in a single step.
    /// </summary>
    protected override void ReadComponent<T>(ES3Reader reader, object obj)
    {
        var instance = (UnityEngine.ReflectionProbe)obj;
        foreach(string propertyName in reader.Properties)
        {
            switch(propertyName)
            {
                
                case "size":
                    instance.size = reader.Read<UnityEngine.Vector3>(ES3Type_Vector3.Instance);
                    break;
                    
                case "center":
                    instance.center = reader.Read<UnityEngine.Vector3>(ES3Type_Vector3.Instance);
                    break;
                    
                case "nearClipPlane":
                    instance.nearClipPlane = reader.Read<System.Single>(ES3Type_float.Instance);
                    break;
                    
                case "farClipPlane":
                    instance.farClipPlane = reader.Read<System.Single>(ES3Type_float.Instance);
                    break;
                    
                case "intensity":
                    instance.intensity = reader.Read<System.Single>(ES3Type_float.Instance);
                    break;
                    
                case "hdr":
                    instance.hdr = reader.Read<System.Boolean>(ES3Type_bool.Instance);
                    break;
                    
                case "renderDynamicObjects":
                    instance.renderDynamicObjects = reader.Read<System.Boolean>(ES3Type_bool.Instance);
                    break;
                    
                case "shadowDistance":
                    instance.shadowDistance = reader.Read<System.Single>(ES3Type_float.Instance);
                    break;
                    
                case "resolution":
                    instance.resolution = reader.Read<System.Int32>(ES3Type_int.Instance);
                    break;
                    
                case "cullingMask":
                    instance.cullingMask = reader.Read<System.Int32>(ES3Type_int.Instance);
                    break;
                    
                case "clearFlags":
                    // As in the async path, enum properties are read without an explicit
                    // serializer and resolved from the type argument.
                    instance.clearFlags = reader.Read<UnityEngine.Rendering.ReflectionProbeClearFlags>();
                    break;
                    
                case "backgroundColor":
                    instance.backgroundColor = reader.Read<UnityEngine.Color>(ES3Type_Color.Instance);
                    break;
                    
                case "blendDistance":
                    instance.blendDistance = reader.Read<System.Single>(ES3Type_float.Instance);
                    break;
                    
                case "boxProjection":
                    instance.boxProjection = reader.Read<System.Boolean>(ES3Type_bool.Instance);
                    break;
                    
                case "mode":
                    instance.mode = reader.Read<UnityEngine.Rendering.ReflectionProbeMode>();
                    break;
                    
                case "importance":
                    instance.importance = reader.Read<System.Int32>(ES3Type_int.Instance);
                    break;
                    
                case "refreshMode":
                    instance.refreshMode = reader.Read<UnityEngine.Rendering.ReflectionProbeRefreshMode>();
                    break;
                    
                case "timeSlicingMode":
                    instance.timeSlicingMode = reader.Read<UnityEngine.Rendering.ReflectionProbeTimeSlicingMode>();
                    break;
                    
                case "bakedTexture":
                    // Both baked texture slots use the same texture serializer; only the target
                    // property differs.
                    instance.bakedTexture = reader.Read<UnityEngine.Texture>(ES3Type_Texture.Instance);
                    break;
                    
                case "customBakedTexture":
                    instance.customBakedTexture = reader.Read<UnityEngine.Texture>(ES3Type_Texture.Instance);
                    break;
                    
                case "realtimeTexture":
                    instance.realtimeTexture = reader.Read<UnityEngine.RenderTexture>(ES3Type_RenderTexture.Instance);
                    break;
                    
                case "enabled":
                    instance.enabled = reader.Read<System.Boolean>(ES3Type_bool.Instance);
                    break;
                    
                default:
                    // Skipping keeps unrecognised properties from stopping the load of the
                    // remaining settings.
                    reader.Skip();
                    break;
            }
        }
    }    
}



/// <summary>
/// Serializes arrays of reflection probes by delegating each element to the single-probe
/// serializer.
/// </summary>
public class ES3UserType_ReflectionProbeArray : ES3ArrayType
{
    public static ES3Type Instance;

    /// <summary>
    /// The element serializer is captured once, here. If the single-probe serializer has not been
    /// constructed yet, null is passed as the element type.
    /// </summary>
    public ES3UserType_ReflectionProbeArray() : base(typeof(UnityEngine.ReflectionProbe[]), ES3UserType_ReflectionProbe.Instance)
    {
        Instance = this;
    }
}
}
