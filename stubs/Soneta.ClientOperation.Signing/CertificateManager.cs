// Stand-in for the signing library, which no package registry serves:
// it takes the first valid certificate with a private key instead of letting the user pick one.
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Soneta.ClientOperation.Signing
{
    public class CertificateManager
    {
        public CertificateManager(ChoosCertificateParams options)
        {
        }

        public string ChooseThumbprint()
        {
            return Certificates().Find(X509FindType.FindByTimeValid, DateTime.Now, false)
                .Cast<X509Certificate2>().FirstOrDefault(c => c.HasPrivateKey)?.Thumbprint;
        }

        internal X509Certificate2 Find(string thumbprint)
        {
            return Certificates().Find(X509FindType.FindByThumbprint, thumbprint, false)
                .Cast<X509Certificate2>().First(c => c.HasPrivateKey);
        }

        private static X509Certificate2Collection Certificates()
        {
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            var certificates = new X509Certificate2Collection(store.Certificates);
            store.Close();
            return certificates;
        }
    }
}
