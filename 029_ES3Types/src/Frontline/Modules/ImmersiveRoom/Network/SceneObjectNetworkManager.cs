using System;
using SELVEVIK.Data;
using Frontline.Newtonsoft.Json;
using uPromise;
using UnityEngine;


namespace Frontline.Modules.ImmersiveRoom.Network
{
    public class SceneObjectNetworkManager : MonoBehaviour
    {
    }

    public class SceneObjectsDateQueryData
    {
        public string procedureRef;
        public DateTime startDate;
    }
}
