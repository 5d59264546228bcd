/*
 * Checks server certificates for Unity web requests: empty data, unparsable bytes or a chain that
 * fails to build under the default policy all reject the certificate.
 */
using System.Security.Cryptography.X509Certificates;
using UnityEngine.Networking;

public class WebRequestCert : CertificateHandler
{
    protected override bool ValidateCertificate(byte[] certificateData)
    {
        if (certificateData == null || certificateData.Length == 0)
            return false;

        try
        {
            var certificate = new X509Certificate2(certificateData);
            var chain = new X509Chain();
            return chain.Build(certificate);
        }
        catch (System.Exception)
        {
            return false;
        }
    }
}
