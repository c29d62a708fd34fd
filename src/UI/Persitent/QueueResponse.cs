/*
 * Parses a UTF-8 queue message into a command name and an argument string, then runs the matching
 * RdpCommand bound by name in the Ninject kernel.
 */
using System;
using System.Text;
using Ninject;
using Optional;
using telverio.helper.UI.Persitent.RdpCommands;

namespace telverio.helper.UI.Persitent
{
    internal class QueueResponse
    {
        private readonly IKernel _kernel;
        private readonly string _command;
        private readonly string _args;

        public QueueResponse(byte[] body, IKernel kernel)
        {
            _kernel = kernel;
            var request = Encoding.UTF8.GetString(body);
            // The message is split at the first colon only. "print:a:b" gives the command "print"
            // and the arguments "a:b"; with no colon the arguments are empty.
            var splittedRequest = request.Split(new[] { ':' }, 2);
            _command = splittedRequest[0];
            _args = splittedRequest.Length > 1 ? splittedRequest[1] : string.Empty;
        }

        public string Command => _command;
        public Option<string, Exception> GetResponse() {
            var command = _kernel.TryGet<RdpCommand>(Command);
            if (command == null)
                return Option.None<string, Exception>(new InvalidOperationException($"Błędna komenda: {Command}"));
            return command.DoAction(_args);
        }        
    }
}
