/*
 * Runs a background named-pipe server. For each client it sends the shared secret, reads one
 * command string and raises the matching event, then starts a new pipe unless it has been stopped.
 * Start creates the cancellation source and launches the loop, and Stop cancels it. Restart checks
 * that token: it either builds the pipe again or clears _pipeServer so a later Start can run.
 * Commands are split on underscores. ANON and DEANON carry one value, the RESULT forms add a bool,
 * and any other text is read as AppSettings JSON.
 */
using System;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using AbLog.Commons.Interfaces;

namespace AntiBrowserSpy.Commons.Model.Pipe;

public class NamedPipeServer
{
    private readonly IAbLog? _log;

    private readonly string _pipeName;
    private readonly string _secret;
    /// <summary>
    /// While this is non-null, a server loop is running or winding down, so Start refuses to launch
    /// a second one.
    /// </summary>
    private NamedPipeServerStream? _pipeServer;
    private CancellationTokenSource? _cancellationTokenSource;

    #region Events declaration

    public event PipeDelegates.BrowserTypeDelegate? AnonymizeReceived;
    public event PipeDelegates.BrowserTypeDelegate? DeanonymizeReceived;
    public event PipeDelegates.BrowserTypeResultDelegate? AnonymizeResultReceived;
    public event PipeDelegates.BrowserTypeResultDelegate? DeanonymizeResultReceived;
    public event PipeDelegates.AppSettingsDelegate? AppSettingsReceived;

    #endregion

    public NamedPipeServer(IAbLog? log, string pipeName, string secret)
    {
        _log = log;
        _pipeName = pipeName;
        _secret = secret;
    }

    public void Start()
    {
        // A fresh token also withdraws a Stop that the running server has not acted on yet.
        _cancellationTokenSource = new CancellationTokenSource();
        if (_pipeServer != null)
        {
            _log?.Debug($"Server '({_pipeName})' already started");
            return;
        }

        _log?.Debug($"Starting server '({_pipeName})'");

        StartServer();
    }

    public void Stop()
    {
        _log?.Debug($"Stopping server '({_pipeName})'");
        // This only signals the loop, which sees the token at its next check and then lets Restart
        // clear _pipeServer.
        _cancellationTokenSource!.Cancel();
    }

    #region Local methods

    private void StartServer()
    {
        Task.Run(() =>
        {
            var pipeSecurity = new PipeSecurity();
            // Built-in users may read and write data and attributes, create new instances and read
            // permissions, but are not given full control.
            pipeSecurity.AddAccessRule(new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), PipeAccessRights.ReadData | PipeAccessRights.WriteData | PipeAccessRights.ReadAttributes | PipeAccessRights.WriteAttributes | PipeAccessRights.ReadExtendedAttributes | PipeAccessRights.WriteExtendedAttributes | PipeAccessRights.CreateNewInstance | PipeAccessRights.ReadPermissions, AccessControlType.Allow));
            pipeSecurity.AddAccessRule(new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null), PipeAccessRights.FullControl, AccessControlType.Allow));

            // This allows up to 4 instances, uses byte mode and has 1024-byte in and out buffers.
            _pipeServer = NamedPipeServerStreamAcl.Create(_pipeName, PipeDirection.InOut, 4, PipeTransmissionMode.Byte, PipeOptions.Asynchronous, 1024, 1024, pipeSecurity);

            using (_pipeServer)
            {
                // wait til Client is connected
                while (true)
                {
                    if (_cancellationTokenSource!.IsCancellationRequested)
                        break;

                    // The connection wait is not awaited. The loop rechecks IsConnected after the
                    // one-second sleep below.
                    if (!_pipeServer.IsConnected)
                        _pipeServer.WaitForConnectionAsync(_cancellationTokenSource!.Token);
                    else
                    {
                        _log?.Debug("Client connected.");

                        try
                        {
                            var pss = new StreamString(_pipeServer);
                            // The secret goes out before anything is read, so the client receives
                            // it before it sends its command.
                            pss.WriteString(_secret); // Send the secret
                            var input = pss.ReadString();

                            _log?.Debug($"Reading command: {input}");

                            // For example, "ANONRESULT_x_true" gives ["ANONRESULT","x","true"] and
                            // raises AnonymizeResultReceived("x", true). A missing segment or a
                            // non-bool third part throws and is caught below.
                            var data = input.Split('_');

                            if (data[0].Equals("ANON"))
                            {
                                AnonymizeReceived!.Invoke(data[1]);
                            }
                            else if (data[0].Equals("DEANON"))
                            {
                                DeanonymizeReceived!.Invoke(data[1]);
                            }
                            else if (data[0].Equals("ANONRESULT"))
                            {
                                AnonymizeResultReceived!.Invoke(data[1], bool.Parse(data[2]));
                            }
                            else if (data[0].Equals("DEANONRESULT"))
                            {
                                DeanonymizeResultReceived!.Invoke(data[1], bool.Parse(data[2]));
                            }
                            else
                            {
                                // The whole input string is deserialized, not the split parts.
                                var settings = JsonSerializer.Deserialize<AppSettings>(input);
                                AppSettingsReceived?.Invoke(settings!);
                            }

                            // Only one command is handled per connection. Success and error both
                            // leave the loop.
                            break;
                        }
                        catch (Exception exception)
                        {
                            _log?.Debug($"Error: {exception.Message}");
                            break;
                        }
                    }

                    Thread.Sleep(1000);
                }

                // Each connection ends with a fresh pipe built through Restart, unless the token
                // is cancelled.
                Task.Run(() =>
                {
                    Restart();
                    return;
                });
            }
        });
    }

    private void Restart()
    {
        // When cancelled, clearing _pipeServer lets a later Start launch a new server.
        if (_cancellationTokenSource!.IsCancellationRequested)
        {
            _pipeServer = null;
            return;
        }

        StartServer();
    }

    #endregion
}
