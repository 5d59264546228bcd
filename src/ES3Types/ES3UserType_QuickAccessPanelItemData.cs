/*
 * Saves QuickAccessPanelItemData objects as five named properties and provides the serializer for
 * QuickAccessPanelItemData[]. Four properties are strings written with the string serializer.
 * ProcedureType is a ProcedureTypeEnum written without an explicit serializer. The async and sync
 * fill-in read methods walk the keys found in the stored data, assign the matching member and skip
 * any key they do not know. The overloads that take only a reader build a new item with its
 * parameterless constructor and pass it to the matching fill-in method, so an async read stays
 * async throughout.
 */
using System;
using ES3Internal;
using InnovationJam.UI.ScriptableData;
using UnityEngine;

namespace ES3Types
{
    /// <summary>
    /// Preserve is the short form of the PreserveAttribute used in the other serializers and keeps
    /// code stripping from removing this class; the list must name the same five keys the writer
    /// emits.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    [ES3PropertiesAttribute(new string[]
    {
        "ProjectRef",
        "ProjectName",
        "ProcedureIdentifier",
        "ProcedureName",
        "ProcedureType"
    })]
    public class ES3UserType_QuickAccessPanelItemData : ES3ObjectType
    {
        // Left null until the constructor runs; the array serializer reads it.
        public static ES3Type Instance;

        public ES3UserType_QuickAccessPanelItemData() : base(typeof(QuickAccessPanelItemData))
        {
            Instance = this;
            // Sets the serializer's own inherited priority field.
            priority = 1;
        }

        protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (QuickAccessPanelItemData)obj;
            writer.WriteProperty("ProjectRef", instance.ProjectRef, ES3Type_string.Instance);
            writer.WriteProperty("ProjectName", instance.ProjectName, ES3Type_string.Instance);
            writer.WriteProperty("ProcedureIdentifier", instance.ProcedureIdentifier, ES3Type_string.Instance);
            writer.WriteProperty("ProcedureName", instance.ProcedureName, ES3Type_string.Instance);
            // With no serializer argument, the writer chooses one from the value's type, here the
            // enum.
            writer.WriteProperty("ProcedureType", instance.ProcedureType);
        }

        protected override async Cysharp.Threading.Tasks.UniTask ReadObjectAsync<T>(ES3Reader reader, object obj)
        {
            var instance = (QuickAccessPanelItemData)obj;
            // Keys come from the stored data in stored order, so properties absent from it keep
            // whatever the instance held before.
            foreach (var propertyName in reader.Properties)
            {
                switch (propertyName)
                {
                    case "ProjectRef":
                        instance.ProjectRef = await reader.ReadAsync<string>(ES3Type_string.Instance);
                        break;
                    case "ProjectName":
                        instance.ProjectName = await reader.ReadAsync<string>(ES3Type_string.Instance);
                        break;
                    case "ProcedureIdentifier":
                        instance.ProcedureIdentifier = await reader.ReadAsync<string>(ES3Type_string.Instance);
                        break;
                    case "ProcedureName":
                        instance.ProcedureName = await reader.ReadAsync<string>(ES3Type_string.Instance);
                        break;
                    case "ProcedureType":
                        // Read by generic type argument only, matching the write that passed no
                        // serializer.
                        instance.ProcedureType = await reader.ReadAsync<ProcedureTypeEnum>();
                        break;
                    // Skip consumes the value of an unknown key so the next key is read correctly;
                    // data with extra properties still loads.
                    default:
                        reader.Skip();
                        break;
                }
            }
        }

        protected override async Cysharp.Threading.Tasks.UniTask<object> ReadObjectAsync<T>(ES3Reader reader)
        {
            // Keys missing from the data leave this new item's constructor defaults.
            var instance = new QuickAccessPanelItemData();
            await ReadObjectAsync<T>(reader, instance);
            return instance;
        }

        // Synchronous counterpart of ReadObjectAsync; keep both switches and the writer in step
        // when a property is added or renamed.
        protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (QuickAccessPanelItemData)obj;
            foreach (var propertyName in reader.Properties)
            {
                switch (propertyName)
                {
                    case "ProjectRef":
                        instance.ProjectRef = reader.Read<string>(ES3Type_string.Instance);
                        break;
                    case "ProjectName":
                        instance.ProjectName = reader.Read<string>(ES3Type_string.Instance);
                        break;
                    case "ProcedureIdentifier":
                        instance.ProcedureIdentifier = reader.Read<string>(ES3Type_string.Instance);
                        break;
                    case "ProcedureName":
                        instance.ProcedureName = reader.Read<string>(ES3Type_string.Instance);
                        break;
                    case "ProcedureType":
                        instance.ProcedureType = reader.Read<ProcedureTypeEnum>();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
        }

        protected override object ReadObject<T>(ES3Reader reader)
        {
            var instance = new QuickAccessPanelItemData();
            ReadObject<T>(reader, instance);
            return instance;
        }
    }

    public class ES3UserType_QuickAccessPanelItemDataArray : ES3ArrayType
    {
        public static ES3Type Instance;

        /// <summary>
        /// The element serializer's Instance is read here, so ES3UserType_QuickAccessPanelItemData
        /// must be constructed before this class or the element serializer passed is null.
        /// </summary>
        public ES3UserType_QuickAccessPanelItemDataArray() : base(typeof(QuickAccessPanelItemData[]),
            ES3UserType_QuickAccessPanelItemData.Instance)
        {
            Instance = this;
        }
    }
}
