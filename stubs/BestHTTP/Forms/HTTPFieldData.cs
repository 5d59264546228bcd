// Stand-in for BestHTTP's HTTPFieldData: one field of a request's form, text or binary.
using System.Text;

namespace BestHTTP.Forms
{
    internal sealed class HTTPFieldData
    {
        public string Name { get; set; }

        /// <summary>The file name sent with binary data; null for a text field.</summary>
        public string FileName { get; set; }

        public string MimeType { get; set; }

        public Encoding Encoding { get; set; }

        public string Text { get; set; }

        public byte[] Binary { get; set; }
    }
}
