// Stand-in for the Unity engine (UnityEngine.Networking): the upload and download handlers of a
// UnityWebRequest and the certificate handler's base. DownloadHandlerBuffer keeps the body in memory,
// DownloadHandlerFile writes it to a file.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public abstract class DownloadHandler : IDisposable
    {
        /// <summary>The body received so far; null where the handler keeps no copy.</summary>
        public virtual byte[] data => null;

        public string text => data == null ? null : Encoding.UTF8.GetString(data);

        /// <summary>Called off the main thread as the body arrives.</summary>
        internal abstract void Receive(byte[] buffer, int count);

        /// <summary>Called off the main thread when the body has all arrived (aborted: false).</summary>
        internal virtual void Complete(bool aborted) { }

        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        private readonly MemoryStream body = new MemoryStream();

        public override byte[] data
        {
            get { lock (body) { return body.ToArray(); } }
        }

        internal override void Receive(byte[] buffer, int count)
        {
            lock (body) { body.Write(buffer, 0, count); }
        }
    }

    public sealed class DownloadHandlerFile : DownloadHandler
    {
        private readonly string path;
        private FileStream file;

        public DownloadHandlerFile(string path)
        {
            this.path = path;
        }

        public bool removeFileOnAbort { get; set; }

        internal override void Receive(byte[] buffer, int count)
        {
            if (file == null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                file = new FileStream(path, FileMode.Create, FileAccess.Write);
            }
            file.Write(buffer, 0, count);
        }

        internal override void Complete(bool aborted)
        {
            if (file == null && !aborted)
            {
                // An empty body still makes an (empty) file.
                Receive(Array.Empty<byte>(), 0);
            }
            file?.Dispose();
            file = null;
            if (aborted && removeFileOnAbort && File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public override void Dispose() => file?.Dispose();
    }

    public abstract class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }

        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    /// <summary>Judges a server's certificate (no request here is given one).</summary>
    public class CertificateHandler : IDisposable
    {
        protected virtual bool ValidateCertificate(byte[] certificateData) => false;

        public void Dispose() { }
    }
}
