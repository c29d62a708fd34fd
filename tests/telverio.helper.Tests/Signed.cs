/*
 * Holds a UTF-8 test document with non-ASCII text and checks a base64 signed result. The XML must
 * verify against the certificate named telverio.helper test in the current user's store, and its
 * first Object must decode back to the document.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using Xunit;

namespace telverio.helper.Tests
{
    internal static class Signed
    {
        public const string Document = "<faktura numer=\"FV/1/2026\">Zażółć</faktura>";
        public static readonly string Base64Document = Convert.ToBase64String(Encoding.UTF8.GetBytes(Document));

        /// <summary>
        /// The signature checks with the test certificate that .ci/run puts in the store, and holds the document.
        /// </summary>
        public static void AssertHoldsDocument(string base64Signed)
        {
            // PreserveWhitespace keeps the XML as it was signed; altered whitespace inside the
            // signed Object would change its digest.
            var xml = new XmlDocument { PreserveWhitespace = true };
            xml.LoadXml(Encoding.UTF8.GetString(Convert.FromBase64String(base64Signed)));
            var signedXml = new SignedXml(xml);
            signedXml.LoadXml(xml.DocumentElement);
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            var certificate = store.Certificates.Find(X509FindType.FindBySubjectName, "telverio.helper test", false)[0];
            // With verifySignatureOnly true only the signature value is checked, not the
            // certificate's chain or validity, so a self-signed test certificate passes.
            Assert.True(signedXml.CheckSignature(certificate, true));
            var content = xml.GetElementsByTagName("Object", SignedXml.XmlDsigNamespaceUrl)[0].InnerText;
            Assert.Equal(Document, Encoding.UTF8.GetString(Convert.FromBase64String(content)));
        }
    }
}
