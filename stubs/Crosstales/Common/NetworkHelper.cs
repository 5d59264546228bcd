// Stand-in for Crosstales Common's NetworkHelper: the address of a host and the check of a server's
// certificate. No name is looked up on a network: a host named in the code stands for this machine.
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Crosstales.Common.Util
{
    public static class NetworkHelper
    {
        /// <summary>The IP address of a host or URL: an address as written, else 127.0.0.1.</summary>
        public static string GetIP(string host)
        {
            if (string.IsNullOrEmpty(host))
            {
                return string.Empty;
            }
            Uri uri;
            string name = Uri.TryCreate(host, UriKind.Absolute, out uri) && !string.IsNullOrEmpty(uri.Host) ? uri.Host : host.Split('/')[0];
            IPAddress address;
            return IPAddress.TryParse(name.Trim('[', ']'), out address) ? address.ToString() : IPAddress.Loopback.ToString();
        }

        /// <summary>Accepts a certificate that has no errors.</summary>
        public static bool RemoteCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }
    }
}
