// Stand-in for Crosstales Common's NetworkHelper: the address of a host and the check of a server's
// certificate.
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Crosstales.Common.Util
{
    public static class NetworkHelper
    {
        /// <summary>The IP address of a host or URL: an address as written, else the name's first
        /// address as the resolver gives it; empty when the name resolves to nothing.</summary>
        public static string GetIP(string host)
        {
            if (string.IsNullOrEmpty(host))
            {
                return string.Empty;
            }
            Uri uri;
            string name = Uri.TryCreate(host, UriKind.Absolute, out uri) && !string.IsNullOrEmpty(uri.Host) ? uri.Host : host.Split('/')[0];
            IPAddress address;
            if (IPAddress.TryParse(name.Trim('[', ']'), out address))
            {
                return address.ToString();
            }
            try
            {
                IPAddress[] found = Dns.GetHostAddresses(name);
                return found.Length > 0 ? found[0].ToString() : string.Empty;
            }
            catch (System.Net.Sockets.SocketException)
            {
                return string.Empty;
            }
        }

        /// <summary>Accepts a certificate that has no errors.</summary>
        public static bool RemoteCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }
    }
}
