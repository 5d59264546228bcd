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
using SELVEVIK.Static;
using uPromise;

using Debug = UnityEngine.Debug;
using System.Security.Cryptography.X509Certificates;
using HttpMethods = BestHTTP.HTTPMethods;


#if UNITY_WEBGL && !UNITY_EDITOR
using SELVEVIK.Modules.Environment.WebGL;
#endif

namespace SELVEVIK.VirtualRooms
{
    public class VirtualRoomNetworkManager : MonoBehaviour 
    {
        /// <summary>
        /// Registers the room this host runs (ApplicationConfig.virtualRoomId) on the server as a
        /// virtual room. The promise holds the room as the server stored it.
        /// </summary>
        public static Promise<SupportRoomData> sendRoomData()
        {
            return SupportRoomNetworkManager.CreateVirtualRoom(new SupportRoomData(ApplicationConfig.virtualRoomId, ApplicationConfig.virtualRoomId));
        }

        /// <summary>
        /// The virtual room with roomId in the active workspace, with the procedure it runs. Fails
        /// with the server's response (null when none came).
        /// </summary>
        public static Promise<VirtualRoomResponseData> getRoomData(string roomId)
        {
            Deferred<VirtualRoomResponseData> deferred = new Deferred<VirtualRoomResponseData>();
            GenericNetwork<VirtualRoomResponseData>.Get(deferred.Resolve, response => deferred.Reject(response),
                $"room-management/room/{ApplicationConfig.ActiveWorkspace}/{roomId}");
            return deferred.Promise;
        }
    }
}
