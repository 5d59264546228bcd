using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

using BestHTTP;
using BestHTTP.SocketIO;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.Data;

using SELVEVIK.Tools;
using JsonUtil = SELVEVIK.JsonUtils.Json;

using FrameSync;
using SELVEVIK.Utils.Serialization;
using Debug = UnityEngine.Debug;
using SELVEVIK.Utils.UnityComponentExtensions;
using System.Security.Cryptography.X509Certificates;
using HttpMethods = BestHTTP.HTTPMethods;
using SELVEVIK.Entities;


#if UNITY_WEBGL && !UNITY_EDITOR
using SELVEVIK.Modules.Environment.WebGL;
#endif

namespace SELVEVIK.VirtualRooms
{
    public class VirtualRoomNetworkManager : MonoBehaviour 
    {
               
    }
}
