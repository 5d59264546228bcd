/*
 * Holds a measure scene object's data: an ordered list of 3D points, read and written by
 * Newtonsoft.Json through ListVector3Converter, starting empty rather than null.
 */
using System;
using System.Collections.Generic;
using Teldazo.Data.ImmersiveRoom;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Runtime.JsonUtils;
using Newtonsoft.Json;
using UnityEngine;

namespace Frontline.Modules.ImmersiveRoom.SceneObjects
{
    public class MeasureSceneObjectData : SceneObjectData<MeasureSceneObjectData>
    {
        protected override string AddressableName => "Measure Scene Object";
        
        [JsonConverter(typeof(ListVector3Converter))]
        public List<Vector3> Points = new List<Vector3>();
    }
}
