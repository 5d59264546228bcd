/*
 * Saves and restores Unity's global render settings: fog, ambient lighting, skybox, sun,
 * reflections, halo and flare. Every value is read from or assigned to a static RenderSettings
 * property, so the object handed to these methods does not supply the data. The writer stores most
 * values by value, but the skybox, the sun and the custom reflection texture are stored by
 * reference. The two readers, one synchronous and one awaiting each value, assign each value to
 * the live setting as soon as it is read. Their target-less overloads create nothing and return
 * null, because loading works only through these side effects on global state.
 */
using System;
using UnityEngine;
using ES3Internal;

namespace ES3Types
{
/// <summary>
/// The property list names the members this serializer recognises when reading by name.
/// </summary>
[UnityEngine.Scripting.Preserve]
[ES3PropertiesAttribute("fog", "fogStartDistance", "fogEndDistance", "fogMode", "fogColor", "fogDensity", "ambientMode", "ambientSkyColor", "ambientEquatorColor", "ambientGroundColor", "ambientIntensity", "ambientLight", "subtractiveShadowColor", "skybox", "sun", "ambientProbe", "customReflectionTexture", "reflectionIntensity", "reflectionBounces", "defaultReflectionMode", "defaultReflectionResolution", "haloStrength", "flareStrength", "flareFadeSpeed", "name")]
public class ES3UserType_RenderSettings : ES3ObjectType
{
	/// <summary>
	/// Set by the constructor and read once by the array type's constructor, so this serializer
	/// must be constructed first.
	/// </summary>
	public static ES3Type Instance = null;

    /// <summary>
    /// Registered against the RenderSettings type even though all of its data lives in static
    /// properties.
    /// </summary>
    public ES3UserType_RenderSettings() : base(typeof(UnityEngine.RenderSettings))
    {
        Instance = this;
        priority = 1;
    }


    /// <summary>
    /// The object argument is never read: whatever is passed, the stream receives the render
    /// settings currently in effect.
    /// </summary>
    protected override void WriteObject(object obj, ES3Writer writer)
    {
        writer.WriteProperty("fog", UnityEngine.RenderSettings.fog, ES3Type_bool.Instance);
        writer.WriteProperty("fogStartDistance", UnityEngine.RenderSettings.fogStartDistance, ES3Type_float.Instance);
        writer.WriteProperty("fogEndDistance", UnityEngine.RenderSettings.fogEndDistance, ES3Type_float.Instance);
        // Enum and spherical harmonics values get their serializers from the type manager, which
        // looks one up or creates it for the given type.
        writer.WriteProperty("fogMode", UnityEngine.RenderSettings.fogMode, ES3TypeMgr.GetOrCreateES3Type(typeof(UnityEngine.FogMode), true));
        writer.WriteProperty("fogColor", UnityEngine.RenderSettings.fogColor, ES3Type_Color.Instance);
        writer.WriteProperty("fogDensity", UnityEngine.RenderSettings.fogDensity, ES3Type_float.Instance);
        writer.WriteProperty("ambientMode", UnityEngine.RenderSettings.ambientMode, ES3TypeMgr.GetOrCreateES3Type(typeof(UnityEngine.Rendering.AmbientMode), true));
        writer.WriteProperty("ambientSkyColor", UnityEngine.RenderSettings.ambientSkyColor, ES3Type_Color.Instance);
        writer.WriteProperty("ambientEquatorColor", UnityEngine.RenderSettings.ambientEquatorColor, ES3Type_Color.Instance);
        writer.WriteProperty("ambientGroundColor", UnityEngine.RenderSettings.ambientGroundColor, ES3Type_Color.Instance);
        writer.WriteProperty("ambientIntensity", UnityEngine.RenderSettings.ambientIntensity, ES3Type_float.Instance);
        writer.WriteProperty("ambientLight", UnityEngine.RenderSettings.ambientLight, ES3Type_Color.Instance);
        writer.WriteProperty("subtractiveShadowColor", UnityEngine.RenderSettings.subtractiveShadowColor, ES3Type_Color.Instance);
        // The skybox material and the sun light are written by reference, not by content. On read
        // they come back through the material and light serializers.
        writer.WritePropertyByRef("skybox", UnityEngine.RenderSettings.skybox);
        writer.WritePropertyByRef("sun", UnityEngine.RenderSettings.sun);
        writer.WriteProperty("ambientProbe", UnityEngine.RenderSettings.ambientProbe, ES3TypeMgr.GetOrCreateES3Type(typeof(UnityEngine.Rendering.SphericalHarmonicsL2), true));
        // Like the skybox and the sun, the custom reflection texture is written by reference.
        writer.WritePropertyByRef("customReflectionTexture", UnityEngine.RenderSettings.customReflectionTexture);
        writer.WriteProperty("reflectionIntensity", UnityEngine.RenderSettings.reflectionIntensity, ES3Type_float.Instance);
        writer.WriteProperty("reflectionBounces", UnityEngine.RenderSettings.reflectionBounces, ES3Type_int.Instance);
        writer.WriteProperty("defaultReflectionMode", UnityEngine.RenderSettings.defaultReflectionMode, ES3TypeMgr.GetOrCreateES3Type(typeof(UnityEngine.Rendering.DefaultReflectionMode), true));
        writer.WriteProperty("defaultReflectionResolution", UnityEngine.RenderSettings.defaultReflectionResolution, ES3Type_int.Instance);
        writer.WriteProperty("haloStrength", UnityEngine.RenderSettings.haloStrength, ES3Type_float.Instance);
        writer.WriteProperty("flareStrength", UnityEngine.RenderSettings.flareStrength, ES3Type_float.Instance);
        writer.WriteProperty("flareFadeSpeed", UnityEngine.RenderSettings.flareFadeSpeed, ES3Type_float.Instance);
    }

    /// <summary>
    /// Each setting is applied the moment its value has been awaited. For example, a stream holding
    /// fog, then fogColor, then a failing value leaves fog and its colour already changed on the
    /// live scene.
    /// </summary>
    protected override async Cysharp.Threading.Tasks.UniTask ReadObjectAsync<T>(ES3Reader reader, object obj)
    {
        var instance = (UnityEngine.RenderSettings)obj;
        // Names arrive in stream order, so settings change in the order they were written, not in
        // case order.
        foreach(string propertyName in reader.Properties)
        {
            switch(propertyName)
            {
                
                case "fog":
                    UnityEngine.RenderSettings.fog = await reader.ReadAsync< System.Boolean>(ES3Type_bool.Instance);
                    break;
                    
                case "fogStartDistance":
                    // The fog start and end distances are assigned independently, with no check
                    // that start is below end; whatever values were stored are applied.
                    UnityEngine.RenderSettings.fogStartDistance = await reader.ReadAsync< System.Single>(ES3Type_float.Instance);
                    break;
                    
                case "fogEndDistance":
                    UnityEngine.RenderSettings.fogEndDistance = await reader.ReadAsync< System.Single>(ES3Type_float.Instance);
                    break;
                    
                case "fogMode":
                    // No serializer is passed for enum types, so the reader resolves one from the
                    // type argument.
                    UnityEngine.RenderSettings.fogMode = await reader.ReadAsync< UnityEngine.FogMode>();
                    break;
                    
                case "fogColor":
                    UnityEngine.RenderSettings.fogColor = await reader.ReadAsync< UnityEngine.Color>(ES3Type_Color.Instance);
                    break;
                    
                case "fogDensity":
                    UnityEngine.RenderSettings.fogDensity = await reader.ReadAsync< System.Single>(ES3Type_float.Instance);
                    break;
                    
                case "ambientMode":
                    UnityEngine.RenderSettings.ambientMode = await reader.ReadAsync< UnityEngine.Rendering.AmbientMode>();
                    break;
                    
                case "ambientSkyColor":
                    UnityEngine.RenderSettings.ambientSkyColor = await reader.ReadAsync< UnityEngine.Color>(ES3Type_Color.Instance);
                    break;
                    
                case "ambientEquatorColor":
                    UnityEngine.RenderSettings.ambientEquatorColor = await reader.ReadAsync< UnityEngine.Color>(ES3Type_Color.Instance);
                    break;
                    
                case "ambientGroundColor":
                    UnityEngine.RenderSettings.ambientGroundColor = await reader.ReadAsync< UnityEngine.Color>(ES3Type_Color.Instance);
                    break;
                    
                case "ambientIntensity":
                    UnityEngine.RenderSettings.ambientIntensity = await reader.ReadAsync< System.Single>(ES3Type_float.Instance);
                    break;
                    
                case "ambientLight":
                    UnityEngine.RenderSettings.ambientLight = await reader.ReadAsync< UnityEngine.Color>(ES3Type_Color.Instance);
                    break;
                    
                case "subtractiveShadowColor":
                    UnityEngine.RenderSettings.subtractiveShadowColor = await reader.ReadAsync< UnityEngine.Color>(ES3Type_Color.Instance);
                    break;
                    
                case "skybox":
                    // Reads back the by-reference skybox through the material serializer and
                    // replaces the current skybox.
                    UnityEngine.RenderSettings.skybox = await reader.ReadAsync< UnityEngine.Material>(ES3Type_Material.Instance);
                    break;
                    
                case "sun":
                    // The sun is restored as a light reference through the light serializer.
                    UnityEngine.RenderSettings.sun = await reader.ReadAsync< UnityEngine.Light>(ES3Type_Light.Instance);
                    break;
                    
                case "ambientProbe":
                    // The ambient probe is read without an explicit serializer, matching the
                    // type-manager lookup used when it was written.
                    UnityEngine.RenderSettings.ambientProbe = await reader.ReadAsync< UnityEngine.Rendering.SphericalHarmonicsL2>();
                    break;
                    
                case "customReflectionTexture":
                    UnityEngine.RenderSettings.customReflectionTexture = await reader.ReadAsync< UnityEngine.Texture>(ES3Type_Texture.Instance);
                    break;
                    
                case "reflectionIntensity":
                    UnityEngine.RenderSettings.reflectionIntensity = await reader.ReadAsync< System.Single>(ES3Type_float.Instance);
                    break;
                    
                case "reflectionBounces":
                    UnityEngine.RenderSettings.reflectionBounces = await reader.ReadAsync< System.Int32>(ES3Type_int.Instance);
                    break;
                    
                case "defaultReflectionMode":
                    UnityEngine.RenderSettings.defaultReflectionMode = await reader.ReadAsync< UnityEngine.Rendering.DefaultReflectionMode>();
                    break;
                    
                case "defaultReflectionResolution":
                    UnityEngine.RenderSettings.defaultReflectionResolution = await reader.ReadAsync< System.Int32>(ES3Type_int.Instance);
                    break;
                    
                case "haloStrength":
                    UnityEngine.RenderSettings.haloStrength = await reader.ReadAsync< System.Single>(ES3Type_float.Instance);
                    break;
                    
                case "flareStrength":
                    UnityEngine.RenderSettings.flareStrength = await reader.ReadAsync< System.Single>(ES3Type_float.Instance);
                    break;
                    
                case "flareFadeSpeed":
                    UnityEngine.RenderSettings.flareFadeSpeed = await reader.ReadAsync< System.Single>(ES3Type_float.Instance);
                    break;
                    
            // Unlike every other case, this one assigns to the passed object instead of to a
            // static property.
            case "name":
                var name = await reader.ReadAsync<System.String>(ES3Type_string.Instance);
                ((UnityEngine.RenderSettings)obj).name = name;
                break;
                // Unmatched names have their value skipped so reading can continue with the next
                // property.
                default:
                    reader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// Passes null as the target because the other cases write to static properties and need no
    /// instance. It returns null, so the caller receives no object from this load.
    /// </summary>
    protected override async Cysharp.Threading.Tasks.UniTask<object> ReadObjectAsync<T>(ES3Reader reader)
    {
        await ReadObjectAsync<T>(reader, null);
        return null;
    }

    /// <summary>
    /// Synchronous counterpart of the async reader, with the same cases and the same immediate
    /// effect on global settings.
    /// </summary>
    protected override void ReadObject<T>(ES3Reader reader, object obj)
    {
        var instance = (UnityEngine.RenderSettings)obj;
        foreach(string propertyName in reader.Properties)
        {
            switch(propertyName)
            {
                
                case "fog":
                    UnityEngine.RenderSettings.fog = reader.Read<System.Boolean>(ES3Type_bool.Instance);
                    break;
                    
                case "fogStartDistance":
                    UnityEngine.RenderSettings.fogStartDistance = reader.Read<System.Single>(ES3Type_float.Instance);
                    break;
                    
                case "fogEndDistance":
                    UnityEngine.RenderSettings.fogEndDistance = reader.Read<System.Single>(ES3Type_float.Instance);
                    break;
                    
                case "fogMode":
                    // Enum values are read without a serializer argument, as on the async path.
                    UnityEngine.RenderSettings.fogMode = reader.Read<UnityEngine.FogMode>();
                    break;
                    
                case "fogColor":
                    UnityEngine.RenderSettings.fogColor = reader.Read<UnityEngine.Color>(ES3Type_Color.Instance);
                    break;
                    
                case "fogDensity":
                    UnityEngine.RenderSettings.fogDensity = reader.Read<System.Single>(ES3Type_float.Instance);
                    break;
                    
                case "ambientMode":
                    UnityEngine.RenderSettings.ambientMode = reader.Read<UnityEngine.Rendering.AmbientMode>();
                    break;
                    
                case "ambientSkyColor":
                    UnityEngine.RenderSettings.ambientSkyColor = reader.Read<UnityEngine.Color>(ES3Type_Color.Instance);
                    break;
                    
                case "ambientEquatorColor":
                    UnityEngine.RenderSettings.ambientEquatorColor = reader.Read<UnityEngine.Color>(ES3Type_Color.Instance);
                    break;
                    
                case "ambientGroundColor":
                    UnityEngine.RenderSettings.ambientGroundColor = reader.Read<UnityEngine.Color>(ES3Type_Color.Instance);
                    break;
                    
                case "ambientIntensity":
                    UnityEngine.RenderSettings.ambientIntensity = reader.Read<System.Single>(ES3Type_float.Instance);
                    break;
                    
                case "ambientLight":
                    UnityEngine.RenderSettings.ambientLight = reader.Read<UnityEngine.Color>(ES3Type_Color.Instance);
                    break;
                    
                case "subtractiveShadowColor":
                    UnityEngine.RenderSettings.subtractiveShadowColor = reader.Read<UnityEngine.Color>(ES3Type_Color.Instance);
                    break;
                    
                case "skybox":
                    // The skybox is restored through the material serializer and the sun through
                    // the light serializer, both having been written by reference.
                    UnityEngine.RenderSettings.skybox = reader.Read<UnityEngine.Material>(ES3Type_Material.Instance);
                    break;
                    
                case "sun":
                    UnityEngine.RenderSettings.sun = reader.Read<UnityEngine.Light>(ES3Type_Light.Instance);
                    break;
                    
                case "ambientProbe":
                    UnityEngine.RenderSettings.ambientProbe = reader.Read<UnityEngine.Rendering.SphericalHarmonicsL2>();
                    break;
                    
                case "customReflectionTexture":
                    UnityEngine.RenderSettings.customReflectionTexture = reader.Read<UnityEngine.Texture>(ES3Type_Texture.Instance);
                    break;
                    
                case "reflectionIntensity":
                    UnityEngine.RenderSettings.reflectionIntensity = reader.Read<System.Single>(ES3Type_float.Instance);
                    break;
                    
                case "reflectionBounces":
                    UnityEngine.RenderSettings.reflectionBounces = reader.Read<System.Int32>(ES3Type_int.Instance);
                    break;
                    
                case "defaultReflectionMode":
                    UnityEngine.RenderSettings.defaultReflectionMode = reader.Read<UnityEngine.Rendering.DefaultReflectionMode>();
                    break;
                    
                case "defaultReflectionResolution":
                    UnityEngine.RenderSettings.defaultReflectionResolution = reader.Read<System.Int32>(ES3Type_int.Instance);
                    break;
                    
                case "haloStrength":
                    UnityEngine.RenderSettings.haloStrength = reader.Read<System.Single>(ES3Type_float.Instance);
                    break;
                    
                case "flareStrength":
                    UnityEngine.RenderSettings.flareStrength = reader.Read<System.Single>(ES3Type_float.Instance);
                    break;
                    
                case "flareFadeSpeed":
                    UnityEngine.RenderSettings.flareFadeSpeed = reader.Read<System.Single>(ES3Type_float.Instance);
                    break;
                    
            // As in the async reader, the name case uses the passed object rather than global
            // state.
            case "name":
				((UnityEngine.RenderSettings)obj).name = reader.Read<System.String>(ES3Type_string.Instance);
				break;
                // Skipped values keep the stream position aligned with the next property name.
                default:
                    reader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// Calls the reader with a null target and returns null, mirroring the async overload.
    /// </summary>
    protected override object ReadObject<T>(ES3Reader reader)
    {
        ReadObject<T>(reader, null);
        return null;
    }
}



/// <summary>
/// Serializes arrays of this type by using the single-object serializer for each element.
/// </summary>
public class ES3UserType_RenderSettingsArray : ES3ArrayType
{
    public static ES3Type Instance;

    /// <summary>
    /// The element serializer is captured at construction, so it is null here unless the single
    /// serializer was constructed first.
    /// </summary>
    public ES3UserType_RenderSettingsArray() : base(typeof(UnityEngine.RenderSettings[]), ES3UserType_RenderSettings.Instance)
    {
        Instance = this;
    }
}
}
