/*
 * Caches what one model-to-GameObject build produces and reuses: Unity parts by model part,
 * materials by appearance, and textures by file data and by texture object. It also holds optional
 * GameObject-to-element associations for the caller. The part list is guarded by a lock for
 * concurrent adders, and ConcurrentMode tells callers whether parallel work is allowed. The Add
 * methods differ on duplicates: AddPart and AddAssociation throw, AddMaterial returns the cached
 * value, and the texture Add methods return false and keep the first entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace evdarex
{
    ///<summary>Auxiliary class to store intermediate Unity3D data in the Unity3D display object construction flow.
    ///This class is intended for internal use in EvdaRex only.</summary>
    internal class Unity_ObjectFactoryContext
    {
        public Unity_ObjectFactoryContext (Unity_ObjectFactoryParameters theParam, Base_ProgressScope theProgressScope, Dictionary<GameObject, ModelData_SceneGraphElement> theObjectsDictionary )
        {
            // Parts, appearances and textures are keyed with the given comparers instead of the
            // key types' default equality.
            myPartToIndexMap = new Dictionary<ModelData_Part, Int32>(new ModelData_BaseObjectHash());
            myAppearanceMap = new Dictionary<ModelData_Appearance, Material>(new UnityWG_AppearanceHash());
            myFileTextureMap = new Dictionary<FileTextureData, Texture2D>();
            myTextureDataMap = new Dictionary<ModelData_Texture, TextureData>(new ModelData_BaseObjectHash());

            // Default materials are built once from the parameters' shader and shared through
            // DefaultMaterials.
            myDefaultMaterials = new Unity_DefaultMaterials(theParam.Shader());

            myParameters = theParam;
            myProgressScope = theProgressScope;
            myProgressStatus = theProgressScope.Owner();
            myObjectsDictionary = theObjectsDictionary;
            // Concurrent mode needs both the value read from the default settings and the
            // parameter's AllowConcurrentMode to be true. If either is false, the mode is off.
            ConcurrentMode = Base_Settings.Default().BoolValue(Base_Settings.Id.ConcurrentMode, true) && myParameters.AllowConcurrentMode();
        }

        /// <summary>
        /// The setter is private, so the mode is fixed for the life of the context.
        /// </summary>
        public Boolean ConcurrentMode { get; private set; }

        /// <summary>
        /// This must run before AddPart, which locks on this list and appends to it.
        /// </summary>
        public void InitUnityPartList (Int32 theCount)
        {
            myUnityParts = new List<Unity_Part>(theCount);
        }

        public Unity_Part GetUnityPart (ModelData_Part thePart)
        {
            return myUnityParts[myPartToIndexMap[thePart]];
        }

        /// <summary>
        /// The lock keeps the append and the Count-1 index as one step, so with concurrent adders
        /// each part maps to its own slot.
        /// </summary>
        public void AddPart (ModelData_Part thePart, Unity_Part theUnityPart)
        {
            lock (myUnityParts)
            {
                myUnityParts.Add(theUnityPart);
                myPartToIndexMap.Add(thePart, myUnityParts.Count - 1);
            }
        }

        public Material GetMaterial (ModelData_Appearance theAppearance)
        {
            return myAppearanceMap[theAppearance];
        }

        public Boolean HasMaterial (ModelData_Appearance theAppearance)
        {
            return myAppearanceMap.ContainsKey(theAppearance);
        }

        /// <summary>
        /// Converts each appearance once, as judged by the appearance comparer, and passes this
        /// context to the converter.
        /// </summary>
        public Material AddMaterial (ModelData_Appearance theAppearance)
        {
            if (HasMaterial(theAppearance))
            {
                return myAppearanceMap[theAppearance];
            }
            Material aMaterial = UnityWG_AppearanceHelper.Convert(theAppearance, this);
            myAppearanceMap.Add(theAppearance, aMaterial);
            return aMaterial;
        }

        public Texture2D GetFileTexture (FileTextureData theFileTextureData)
        {
            return myFileTextureMap[theFileTextureData];
        }

        public Boolean HasFileTexture (FileTextureData theFileTextureData)
        {
            return myFileTextureMap.ContainsKey(theFileTextureData);
        }

        /// <summary>
        /// Returns false and keeps the stored texture when the key exists, so the caller learns
        /// whether its texture was stored.
        /// </summary>
        public Boolean AddFileTexture (FileTextureData theFileTextureData, Texture2D theTexture2D)
        {
            if (HasFileTexture(theFileTextureData))
            {
                return false;
            }
            myFileTextureMap.Add(theFileTextureData, theTexture2D);
            return true;
        }

        public TextureData GetTextureData (ModelData_Texture theTexture)
        {
            return myTextureDataMap[theTexture];
        }

        public Boolean HasTextureData (ModelData_Texture theTexture)
        {
            return myTextureDataMap.ContainsKey(theTexture);
        }

        /// <summary>
        /// Follows the same first-wins rule as AddFileTexture, keyed by texture object.
        /// </summary>
        public Boolean AddTextureData (ModelData_Texture theTexture, TextureData theTextureData)
        {
            if (HasTextureData(theTexture))
            {
                return false;
            }
            myTextureDataMap.Add(theTexture, theTextureData);
            return true;
        }

        public Unity_ObjectFactoryParameters Parameters()
        {
            return myParameters;
        }

        public Unity_DefaultMaterials DefaultMaterials()
        {
            return myDefaultMaterials;
        }

        ///<returns> Provides access to the progress range.</returns>
        public Base_ProgressScope ProgressScope()
        {
            return myProgressScope;
        }

        ///<returns> Provides access to the global progress indicator.</returns>
        public Base_ProgressStatus ProgressStatus()
        {
            return myProgressStatus;
        }

        /// <summary>
        /// Associations are recorded only when the caller supplied a dictionary. With one, a
        /// GameObject added twice makes Dictionary.Add throw.
        /// </summary>
        public void AddAssociation (GameObject theGameObject, ModelData_SceneGraphElement theSGE)
        {
            if (myObjectsDictionary != null)
            {
                myObjectsDictionary.Add(theGameObject, theSGE);
            }
        }

        private Dictionary<ModelData_Part, Int32> myPartToIndexMap;
        private List<Unity_Part> myUnityParts;
        private Dictionary<ModelData_Appearance, Material> myAppearanceMap;
        private Dictionary<FileTextureData, Texture2D> myFileTextureMap;
        private Dictionary<ModelData_Texture, TextureData> myTextureDataMap;
        /// <summary>
        /// The caller owns this dictionary and it is filled in place. It is null when no
        /// association was requested.
        /// </summary>
        private Dictionary<GameObject, ModelData_SceneGraphElement> myObjectsDictionary;
        private Unity_ObjectFactoryParameters myParameters;
        private Unity_DefaultMaterials myDefaultMaterials;
        private Base_ProgressScope myProgressScope;
        private Base_ProgressStatus myProgressStatus;
    }
}
