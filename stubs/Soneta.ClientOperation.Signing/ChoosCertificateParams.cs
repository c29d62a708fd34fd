// Stand-in for the signing library, which no package registry serves.
namespace Soneta.ClientOperation.Signing
{
    public class ChoosCertificateParams
    {
    }
}
