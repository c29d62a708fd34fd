/*
 * Serves commands over TCP on port 8733 on all interfaces. A background task waits for the
 * network, then accepts connections one at a time. For each connection it reads one UTF-8 line,
 * has QueueResponse parse and run it, and writes back the line from MakeResponse. An error on one
 * connection is logged and shown as a balloon while the loop goes on. An error outside the loop
 * ends the listener.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ninject;
using Ninject.Parameters;

namespace telverio.helper.UI.Persitent
{
    /// <summary>
    /// Each connection sends one line "command:args" and gets one response line back.
    /// </summary>
    public sealed class RdpMode : PersistentAppBase
    {
        private const int Port = 8733;
        private TcpListener _listener;

        public RdpMode(IKernel kernel, ILogger logger) : base(kernel, logger)
        {
            Task.Factory.StartNew(RunListener);
            Exit += (s, e) => Dispose();
        }

        protected override void RunListener()
        {
            try
            {
                while (!NetworkUtils.IsNetworkAvailable())
                    Thread.Sleep(1000);
                _listener = new TcpListener(IPAddress.Any, Port);
                _listener.Start();
                Logger.Info($"Listening on port {Port}");
                while (true)
                {
                    // Clients are served one after another on this task, so a long signing delays
                    // the next connection.
                    using (var client = _listener.AcceptTcpClient())
                    {
                        try
                        {
                            Answer(client.GetStream());
                        }
                        catch (Exception e)
                        {
                            Error(e);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        private void Answer(Stream stream)
        {
            var reader = new StreamReader(stream, Encoding.UTF8);
            // UTF8Encoding(false) writes no byte-order mark before the reply; AutoFlush sends the
            // line before the client is disposed.
            var writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true };
            // ReadLine gives null when the client closes before sending a line; GetBytes then
            // throws and the inner catch reports it.
            var request = Kernel.Get<QueueResponse>(new ConstructorArgument("body", Encoding.UTF8.GetBytes(reader.ReadLine())));
            var responseMessage = MakeResponse(request.Command, request.GetResponse());
            Logger.Info($"RDP {request.Command} request: {responseMessage}");
            writer.WriteLine(responseMessage);
        }

        protected override void Error(Exception e)
        {
            Logger.FatalException($"RDP error: {e.Message}", e);
            NotifyIcon.ShowBalloonTip(500, "Błąd", e.Message, ToolTipIcon.Error);
        }

        /// <summary>
        /// Stopping the listener makes the blocked AcceptTcpClient throw, which ends RunListener
        /// through its outer catch.
        /// </summary>
        public override void Dispose()
        {
            _listener?.Stop();
        }
    }
}
