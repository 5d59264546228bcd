// Stand-in for the Unity engine (UnityEngine.WWW, the old web request): a UnityWebRequest GET in a
// yield instruction; its assetBundle reads the downloaded data as the AssetBundle stand-in does. No
// download cache: LoadFromCacheOrDownload fetches each time.
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private readonly UnityWebRequest m_Request;
        private AssetBundle m_AssetBundle;

        public WWW(string url)
        {
            m_Request = UnityWebRequest.Get(url);
            m_Request.SendWebRequest();
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

        public override bool keepWaiting => !m_Request.isDone;

        public string error => m_Request.isDone ? m_Request.error : null;

        public AssetBundle assetBundle
        {
            get
            {
                if (m_AssetBundle == null && m_Request.isDone && m_Request.error == null)
                {
                    m_AssetBundle = AssetBundle.FromBytes(m_Request.downloadHandler.data, System.IO.Path.GetFileName(m_Request.url));
                }
                return m_AssetBundle;
            }
        }
    }
}
