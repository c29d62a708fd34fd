/*
 * Decodes a base64 document, picks a certificate thumbprint through CertificateManager and returns
 * the SignXades256 result, base64 encoded.
 */
using System;
using Soneta.ClientOperation.Signing;

namespace telverio.helper
{
    internal static class DocumentSigner
    {
        public static string Sign(string base64Document)
        {
            var data = Convert.FromBase64String(base64Document);
            var cManager = new CertificateManager(new ChoosCertificateParams());
            var thumbprint = cManager.ChooseThumbprint();
            // Stops before signing when no certificate is chosen; SignCommand and SignRdpCommand
            // catch this and report its message as an error.
            if (string.IsNullOrWhiteSpace(thumbprint))
                throw new InvalidOperationException("Nie znaleziono certyfikatu do podpisu.");
            return Convert.ToBase64String(new SignManager(cManager).SignXades256(data, thumbprint));
        }
    }
}
