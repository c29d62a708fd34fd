/*
 * Runs the URL worker as a separate mono process of this test assembly against a local
 * HttpListener acting as the server. Each test checks the exit code and the fields of the worker's
 * data request.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Web;
using Xunit;

namespace telverio.helper.Tests
{
    public class NormalWorkerTests
    {
        [Fact]
        public void UnknownCommandIsReportedToTheServerAndExitsWith1()
        {
            // {0} becomes the free port chosen in Run; the server address follows #, h1 is the
            // handle and NOPE the command.
            var (exitCode, data) = Run("telverio://h1:NOPE/#http://127.0.0.1:{0}/srv", "");
            Assert.Equal(1, exitCode);
            Assert.Equal("NOPE", data["identifier"]);
            Assert.Equal("h1", data["handle"]);
            Assert.Equal("1|error", data["status"]);
            Assert.Equal("Błędna komenda: NOPE", data["info"]);
        }

        [Fact]
        public void StreamWithoutTheProtocolExitsWith1()
        {
            var (exitCode, data) = Run("http://h1:SIGN/#http://127.0.0.1:{0}/srv", Signed.Base64Document);
            Assert.Equal(1, exitCode);
            Assert.Null(data);
        }

        [Fact]
        public void SignSendsTheSignedDocumentBackAsData()
        {
            // The info request returns the document. SignCommand's line
            // "RESULT:SIGN:0|ok:<signed>" then splits on ':' into SIGN, 0|ok and the signed
            // base64, which ResultCommand posts as identifier, status and info.
            var (exitCode, data) = Run("telverio://h1:SIGN/#http://127.0.0.1:{0}/srv", Signed.Base64Document);
            Assert.Equal(0, exitCode);
            Assert.Equal("SIGN", data["identifier"]);
            Assert.Equal("h1", data["handle"]);
            Assert.Equal("0|ok", data["status"]);
            Signed.AssertHoldsDocument(data["info"]);
        }

        [Fact]
        public void SignOfABodyThatIsNotBase64SendsTheError()
        {
            // DocumentSigner throws FormatException inside SignCommand, whose catch turns it into
            // a 1|error RESULT; the worker still exits with 0.
            var (exitCode, data) = Run("telverio://h1:SIGN/#http://127.0.0.1:{0}/srv", "to nie base64!");
            Assert.Equal(0, exitCode);
            Assert.Equal("SIGN", data["identifier"]);
            Assert.Equal("1|error", data["status"]);
            Assert.NotEmpty(data["info"]);
        }

        /// <summary>
        /// Starts the worker on the URL, a local server answering its info request with infoBody; gives the fields of its data request.
        /// </summary>
        private static (int, NameValueCollection) Run(string url, string infoBody)
        {
            // Binding to port 0 lets the system pick a free port, which is read and then released
            // for the HttpListener.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/srv/");
            listener.Start();
            NameValueCollection data = null;
            Task.Run(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    var fields = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
                    // Info requests get infoBody as the reply; any other request counts as the
                    // data request and its fields are kept, the last one winning.
                    var isInfo = context.Request.Url.AbsolutePath == "/srv/info";
                    if (!isInfo)
                        data = fields;
                    using (var writer = new StreamWriter(context.Response.OutputStream))
                        writer.Write(isInfo ? infoBody : "");
                }
            });
            var exe = new Uri(typeof(Child).Assembly.CodeBase).LocalPath;
            var process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" \"{string.Format(url, port)}\"") { UseShellExecute = false });
            // data is set before the reply is written, so once the worker has exited its data
            // request has been recorded.
            process.WaitForExit();
            listener.Stop();
            return (process.ExitCode, data);
        }
    }
}
