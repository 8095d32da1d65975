/*
 * Sends text messages to a named-pipe server on the local machine, opening a new connection for
 * each message. The typed senders build their text (the settings as JSON, or an action code and
 * browser type joined by underscores) and then pass it to SendMessage. SendMessage reads a string
 * from the server first and writes the message only if that string equals the shared secret;
 * otherwise it logs at debug level and drops the message.
 */
using System.IO.Pipes;
using System.Text.Json;
using System.Threading.Tasks;
using TorroVia.Core.Enums;
using AbLog.Commons.Interfaces;

namespace AntiBrowserSpy.Commons.Model.Pipe
{
    public class NamedPipeClient
    {
        private readonly IAbLog _log;
        private readonly string _pipeName;
        private readonly string _secret;

        public NamedPipeClient(IAbLog log, string pipeName, string secret)
        {
            _log = log;
            _pipeName = pipeName;
            _secret = secret;
        }
        public async Task SendAppSettings(AppSettings settings)
        {
            var message = JsonSerializer.Serialize(settings);
            await SendMessage(message);
        }

        public async Task SendBrowserAction(BrowserType browserType, BrowserAction browserAction)
        {
            // Any action other than Anonymize maps to DEANON, so Anonymize for a browser type X
            // yields the message ANON_X.
            var action = browserAction == BrowserAction.Anonymize ? "ANON" : "DEANON";
            var message = $"{action}_{browserType}";
            await SendMessage(message);
        }

        public async Task SendBrowserActionResult(BrowserType browserType, BrowserAction browserAction, bool result)
        {
            string action;
            if (browserAction == BrowserAction.Anonymize)
            {
                action = "ANONRESULT";
            }
            else
            {
                action = "DEANONRESULT";
            }

            // The bool is formatted as True or False, so a successful Deanonymize of browser type
            // X sends DEANONRESULT_X_True.
            var message = $"{action}_{browserType}_{result}";
            await SendMessage(message);
        }

        public async Task SendMessage(string message)
        {
            _log?.Debug($"Starting client '({_pipeName})'");
            using var pipeClient = new NamedPipeClientStream(
                ".",               // local machine
                _pipeName,         // pipe name
                PipeDirection.InOut,
                PipeOptions.Asynchronous);

            _log?.Debug("Connecting to server...");
            // ConnectAsync with no timeout argument waits until a server is listening on this pipe
            // name.
            await pipeClient.ConnectAsync();

            var ss = new StreamString(pipeClient);
            // The server must speak first, and its string must match the secret before anything is
            // written. On a mismatch nothing is sent and no exception is raised, so the returned
            // task completes normally either way.
            if (ss.ReadString() == _secret)
            {
                _log?.Debug($"Sending message: '{message}'");
                ss.WriteString(message);
            }
            else
            {
                _log?.Debug("Server could not be verified.");
            }
            pipeClient.Close();
        }
    }
}
