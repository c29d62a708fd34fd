/*
 * Builds QueueResponse from a request line, as RDP mode does, and checks the parsed command and
 * the Option that GetResponse gives for SIGN and for unknown commands.
 */
using System;
using System.Text;
using Ninject;
using Ninject.Parameters;
using telverio.helper.Infrastructure;
using telverio.helper.UI.Persitent;
using telverio.helper.UI.Persitent.RdpCommands;
using Xunit;

namespace telverio.helper.Tests
{
    public class QueueResponseTests
    {
        private static QueueResponse Request(string body)
        {
            var kernel = new StandardKernel(new StandardModule(), new RdpCommandModule());
            // The line goes in as UTF-8 bytes through the body constructor argument, the same way
            // RdpMode.Answer passes it.
            return kernel.Get<QueueResponse>(new ConstructorArgument("body", Encoding.UTF8.GetBytes(body)));
        }

        [Fact]
        public void SignGivesTheSignedDocument()
        {
            var request = Request("SIGN:" + Signed.Base64Document);
            Assert.Equal("SIGN", request.Command);
            Signed.AssertHoldsDocument(request.GetResponse().Match(signed => signed, e => throw e));
        }

        [Fact]
        public void SignOfADocumentThatIsNotBase64GivesTheException()
        {
            // FromBase64String in DocumentSigner throws FormatException, which SignRdpCommand
            // returns as None instead of throwing.
            var error = Request("SIGN:to nie base64!").GetResponse().Match(signed => null, e => e);
            Assert.IsType<FormatException>(error);
        }

        [Theory]
        [InlineData("NOPE:abc")]
        [InlineData("NOPE")]
        public void AnUnknownCommandGivesAnError(string body)
        {
            // With or without a colon and arguments, the command is NOPE; the text comes from the
            // value or from the exception's message, whichever GetResponse gives.
            var request = Request(body);
            Assert.Equal("NOPE", request.Command);
            Assert.Equal("Błędna komenda: NOPE", request.GetResponse().Match(value => value, e => e.Message));
        }
    }
}
