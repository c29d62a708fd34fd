// Stand-in for the signing library, which no package registry serves:
// an enveloping XML signature (RSA-SHA256, SHA-256 digest) of the data, the certificate in KeyInfo.
using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

namespace Soneta.ClientOperation.Signing
{
    public class SignManager
    {
        private readonly CertificateManager _certificateManager;

        public SignManager(CertificateManager certificateManager)
        {
            _certificateManager = certificateManager;
        }

        public byte[] SignXades256(byte[] data, string thumbprint)
        {
            var certificate = _certificateManager.Find(thumbprint);
            var content = new XmlDocument().CreateElement("Content");
            content.InnerText = Convert.ToBase64String(data);

            var signedXml = new SignedXml { SigningKey = certificate.GetRSAPrivateKey() };
            signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA256Url;
            signedXml.AddObject(new DataObject("Document", null, SignedXml.XmlDsigNamespaceUrl + "base64", content));
            signedXml.AddReference(new Reference("#Document") { DigestMethod = SignedXml.XmlDsigSHA256Url });
            signedXml.KeyInfo.AddClause(new KeyInfoX509Data(certificate));
            signedXml.ComputeSignature();
            return Encoding.UTF8.GetBytes(signedXml.GetXml().OuterXml);
        }
    }
}
