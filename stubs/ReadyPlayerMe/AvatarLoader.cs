// Stand-in for Ready Player Me's avatar SDK (Wolf3D.ReadyPlayerMe.AvatarSDK.AvatarLoader): loading an
// avatar model from its URL. No model is downloaded or imported here: the load hands back, on the
// next frame, an empty GameObject named after the avatar's file. Not the real library.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Wolf3D.ReadyPlayerMe.AvatarSDK
{
    public class AvatarLoader
    {
        /// <summary>Runs the load as a coroutine (on a runner object of its own) and gives the avatar to the callback.</summary>
        public Coroutine LoadAvatar(string url, Action<GameObject> onAvatarLoaded)
        {
            return AvatarLoaderRunner.Instance.StartCoroutine(Load(url, onAvatarLoaded));
        }

        private static IEnumerator Load(string url, Action<GameObject> onAvatarLoaded)
        {
            yield return null;
            string name = Path.GetFileNameWithoutExtension((url ?? "").Split('?')[0]);
            onAvatarLoaded?.Invoke(new GameObject(string.IsNullOrEmpty(name) ? "Avatar" : name));
        }
    }

    /// <summary>The object whose coroutines load the avatars.</summary>
    internal class AvatarLoaderRunner : MonoBehaviour
    {
        private static AvatarLoaderRunner s_Instance;

        public static AvatarLoaderRunner Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new GameObject("Avatar Loader").AddComponent<AvatarLoaderRunner>();
                }
                return s_Instance;
            }
        }
    }
}
