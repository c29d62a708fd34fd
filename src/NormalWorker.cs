/*
 * Runs one request given on the command line and chains commands until none is left. The first
 * argument is split on '#': the last piece becomes the server base address, and the first piece,
 * after its scheme prefix is checked and stripped, gives a handle and a pipe-separated command
 * stream. Each command is resolved by name from the Ninject kernel, and the string it returns
 * names the next command. A blank result ends the process with exit code 0. An unknown command or
 * a bad prefix ends it with exit code 1.
 */
using System;
using System.Linq;
using Ninject;
using telverio.helper.Infrastructure;

namespace telverio.helper
{
    internal class NormalWorker
    {
        private readonly IKernel _kernel;
        private readonly ILogger _logger;
        private readonly IServerRequester _requester;
        private string _address;
        private string _handle;

        public NormalWorker(IKernel kernel, ILogger logger, IServerRequester requester)
        {
            _kernel = kernel;
            _logger = logger;
            _requester = requester;
        }

        public void DoAction(string[] commands)
        {
            _logger.Info("--- START ---");
            _logger.Info($"Initial data: {commands[0]}");

            // Example: "<prefix>h:print%7Ca/#B" splits into "<prefix>h:print%7Ca/" and "B".
            var splitted = GetIndividualValuesFromRequest(commands);
            // The address is taken before the first piece is reparsed.
            _address = GetAddress(splitted);
            // After the 11-character prefix is removed, the text needs at least one colon. Index 0
            // then holds the handle and index 1 holds the command stream.
            splitted = GetCorrectAddress(splitted);

            _handle = splitted[0];
            var stream = splitted[1].TrimEnd('/');

            // Pipes may arrive URL-encoded, so they are restored before splitting. "print%7Ca/"
            // trims to "print%7Ca" and splits into ["print","a"], so "print" runs with ["a"].
            stream = stream.Replace("%7C", "|");
            var commandsFromWeb = stream.Split('|');

            var result = GetCommand(commandsFromWeb[0]).DoAction(_address, _handle, commandsFromWeb.Skip(1).ToArray());
            while (!string.IsNullOrWhiteSpace(result))
            {
                // A result that contains "RESULT" is split on colons; any other result is split on
                // pipes. The first piece names the next command.
                var separator = result.IndexOf("RESULT", StringComparison.Ordinal) >= 0 ? ':' : '|';
                splitted = result.Split(separator);
                stream = splitted.First();
                result = GetCommand(stream).DoAction(_address, _handle, splitted.Skip(1).ToArray());
            }
            _logger.Info("--- END ---");
            Environment.Exit(0);
        }

        private HelperCommand GetCommand(string commandName)
        {
            var command = _kernel.TryGet<HelperCommand>(commandName);
            if (command != null) 
                return command;

            var msg = $"Błędna komenda: {commandName}";
            _logger.Fatal(msg);
            // Before the process exits, the failure is reported to the server using the bad name,
            // the base address and the handle.
            _requester.SendDataRequest(commandName, _address, _handle, "1|error", msg);
            Environment.Exit(1);
            return command;
        }

        private string[] GetCorrectAddress(string[] splitted)
        {
            if (!splitted[0].StartsWith("telverio://", StringComparison.OrdinalIgnoreCase))
            {
                _logger.Fatal("Niepoprawny strumień danych.");
                Environment.Exit(1);
            }
            splitted = splitted[0].Substring(11).Split(':');
            return splitted;
        }

        private static string GetAddress(string[] splitted)
        {
            // With no '#' in the input, the single piece also serves as the address. "B" becomes
            // "B/", and "B/" stays as it is.
            var address = splitted.Last();
            if (!address.EndsWith("/"))
                address += "/";
            return address;
        }

        private static string[] GetIndividualValuesFromRequest(string[] commands)
        {
            return commands[0].Split('#');
        }
    }
}
