/*
 * Posts the identifier, handle, status and info as form fields to the server. SendInfoRequest
 * returns the reply, which SignCommand signs as the base64 document, and SendDataRequest delivers
 * results.
 */
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace telverio.helper
{
    public class ServerRequester : IServerRequester
    {
        public string SendInfoRequest(string identifier, string address, string handle, string status, string info)
            => Send(address + "info", identifier, handle, status, info);

        public string SendDataRequest(string identifier, string address, string handle, string status, string info)
            => Send(address + "data", identifier, handle, status, info);

        private static string Send(string url, string identifier, string handle, string status, string info)
        {
            using (var client = new WebClient())
            {
                var fields = new NameValueCollection
                {
                    { "identifier", identifier },
                    { "handle", handle },
                    { "status", status },
                    { "info", info }
                };
                // UploadValues posts a URL-encoded form and throws WebException on an error
                // status; the reply is decoded as UTF-8.
                return Encoding.UTF8.GetString(client.UploadValues(url, fields));
            }
        }
    }
}
