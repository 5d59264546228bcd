// Stand-in for the Unity engine (UnityEngine.Networking.UnityWebRequestTexture, DownloadHandlerTexture,
// Cursor.SetCursor): a request whose body is decoded into a Texture2D, and the cursor's image. Needs the
// graphics stand-in's Texture2D.
using System.IO;

namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private readonly MemoryStream body = new MemoryStream();
        private Texture2D decoded;

        public override byte[] data
        {
            get { lock (body) { return body.ToArray(); } }
        }

        /// <summary>The image of the body, decoded on the first call (on the main thread); null when it is none.</summary>
        public Texture2D texture
        {
            get
            {
                if (decoded == null)
                {
                    var image = new Texture2D(2, 2);
                    decoded = image.LoadImage(data) ? image : null;
                }
                return decoded;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;

        internal override void Receive(byte[] buffer, int count)
        {
            lock (body) { body.Write(buffer, 0, count); }
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET) { downloadHandler = new DownloadHandlerTexture() };
    }
}

namespace UnityEngine
{
    public static partial class Cursor
    {
        /// <summary>Stand-in only: the texture the last SetCursor chose (null: the system's cursor).</summary>
        public static Texture2D StandInTexture { get; private set; }

        /// <summary>Nothing is shown; the texture is kept.</summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            StandInTexture = texture;
        }
    }
}
