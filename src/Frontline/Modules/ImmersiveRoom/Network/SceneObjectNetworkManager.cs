/*
 * Declares an empty MonoBehaviour component and a plain holder pairing a procedure reference with
 * a start date.
 */
using System;
using SELVEVIK.Data;
using Newtonsoft.Json;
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
