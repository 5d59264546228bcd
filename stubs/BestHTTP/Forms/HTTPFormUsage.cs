// Stand-in for BestHTTP's HTTPFormUsage: how a request's fields (AddField, AddBinaryData) are encoded.
namespace BestHTTP.Forms
{
    public enum HTTPFormUsage
    {
        /// <summary>Multipart when binary data was added, URL-encoded otherwise.</summary>
        Automatic,

        /// <summary>application/x-www-form-urlencoded.</summary>
        UrlEncoded,

        /// <summary>multipart/form-data.</summary>
        Multipart
    }
}
