// Stand-in for the Unity engine (UnityEngine.WWWForm, UnityEngine.Networking.IMultipartFormSection,
// MultipartFormFileSection): form sections made into a multipart/form-data body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
        string fileName { get; }
        string contentType { get; }
    }

    public class MultipartFormFileSection : IMultipartFormSection
    {
        public MultipartFormFileSection(string name, byte[] data, string fileName, string contentType)
        {
            sectionName = name;
            sectionData = data;
            this.fileName = fileName;
            this.contentType = contentType ?? "application/octet-stream";
        }

        public string sectionName { get; }
        public byte[] sectionData { get; }
        public string fileName { get; }
        public string contentType { get; }
    }

    internal static class Multipart
    {
        public static string NewBoundary() => "----Boundary" + Guid.NewGuid().ToString("N");

        public static byte[] Serialize(IEnumerable<IMultipartFormSection> sections, string boundary)
        {
            var body = new MemoryStream();
            void Write(string text)
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                body.Write(bytes, 0, bytes.Length);
            }

            foreach (var section in sections)
            {
                Write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + section.sectionName + "\"");
                if (section.fileName != null)
                {
                    Write("; filename=\"" + section.fileName + "\"");
                }
                Write("\r\nContent-Type: " + section.contentType + "\r\n\r\n");
                body.Write(section.sectionData, 0, section.sectionData.Length);
                Write("\r\n");
            }
            Write("--" + boundary + "--\r\n");
            return body.ToArray();
        }
    }
}

namespace UnityEngine
{
    /// <summary>A form for UnityWebRequest.Post (the project fills none: only what Post reads is here).</summary>
    public class WWWForm
    {
        private readonly string boundary = Multipart.NewBoundary();

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            { "Content-Type", "multipart/form-data; boundary=" + boundary }
        };

        public byte[] data => Multipart.Serialize(Array.Empty<IMultipartFormSection>(), boundary);
    }
}
