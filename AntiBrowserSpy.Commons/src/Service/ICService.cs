/*
 * Builds at most one named-pipe server and one named-pipe client from one or two pipe
 * configurations, choosing by each configuration's service mode. Start subscribes to the server's
 * four message events and raises them again as this service's own events; Stop detaches those
 * handlers and stops the server. The Send methods pass straight through to the client. Construct
 * the service, then call Start before expecting events. With no Server configuration, Start and
 * Stop only write a log entry.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TorroVia.Core.Enums;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Model.Pipe;

namespace AntiBrowserSpy.Commons.Service
{
    public class ICService
    {
        private readonly IAbLog _log;
        private readonly List<ICPipeConfiguration> _pipeConfigurations;
        private NamedPipeServer _namedPipeServer;
        private NamedPipeClient _namedPipeClient;

        public event PipeDelegates.BrowserTypeDelegate AnonymizeBrowserReceived;
        public event PipeDelegates.BrowserTypeDelegate DeanonymizeBrowserReceived;
        public event PipeDelegates.BrowserTypeResultDelegate AnonymizeBrowserResultReceived;
        public event PipeDelegates.BrowserTypeResultDelegate DeanonymizeBrowserResultReceived;

        /// <summary>
        /// IC Service constructor
        /// </summary>
        /// <param name="log"></param>
        /// <param name="pipeConfigurations"></param>
        /// <exception cref="ArgumentException"></exception>
        public ICService(IAbLog log, List<ICPipeConfiguration> pipeConfigurations)
        {
            _log = log;

            // A null list is rejected here; an empty list is accepted and leaves both server and
            // client null.
            _pipeConfigurations = pipeConfigurations ??
                              throw new ArgumentNullException(nameof(pipeConfigurations), "Missing IC Pipe configurations");

            // More than two configurations are refused, but two with the same mode are not; in
            // that case the later one wins in InitializePipeConfigurations.
            if (_pipeConfigurations.Count > 2)
            {
                throw new ArgumentException("Maximum of 2 IC Pipe configurations allowed", nameof(pipeConfigurations));
            }

            InitializePipeConfigurations();
        }

        /// <summary>
        /// IC Service constructor
        /// </summary>
        /// <param name="log"></param>
        /// <param name="serviceMode"></param>
        /// <param name="pipeName"></param>
        /// <param name="secret"></param>
        /// <returns></returns>
        public ICService(IAbLog log, ICServiceMode serviceMode, string pipeName, string secret)
        {
            _log = log;
            // ICPipeConfiguration throws on a blank name or secret, so bad input fails here before
            // any pipe object is created.
            _pipeConfigurations = new List<ICPipeConfiguration> { new ICPipeConfiguration(serviceMode, pipeName, secret) };

            InitializePipeConfigurations();
        }

        /// <summary>
        /// Each call adds the four handlers again, so call Start once per Stop, or each server
        /// message raises the public event more than once.
        /// </summary>
        public void Start()
        {
            if (_namedPipeServer != null)
            {
                _namedPipeServer.AnonymizeReceived += OnAnonymizeBrowserReceived;
                _namedPipeServer.AnonymizeResultReceived += OnAnonymizeResultReceived;
                _namedPipeServer.DeanonymizeReceived += OnDeanonymizeBrowserReceived;
                _namedPipeServer.DeanonymizeResultReceived += OnDeanonymizeResultReceived;
                _namedPipeServer.Start();
            }

            _log?.Info("ICService started");
        }

        public void Stop()
        {
            if (_namedPipeServer != null)
            {
                _namedPipeServer.AnonymizeReceived -= OnAnonymizeBrowserReceived;
                _namedPipeServer.AnonymizeResultReceived -= OnAnonymizeResultReceived;
                _namedPipeServer.DeanonymizeReceived -= OnDeanonymizeBrowserReceived;
                _namedPipeServer.DeanonymizeResultReceived -= OnDeanonymizeResultReceived;
                _namedPipeServer.Stop();
            }

            _log?.Info("ICService stopped");
        }

        /// <summary>
        /// The send methods need a Client configuration; without one _namedPipeClient is null and
        /// the call throws NullReferenceException.
        /// </summary>
        public async Task SendBrowserAction(BrowserType browserType, BrowserAction browserAction)
        {
            await _namedPipeClient.SendBrowserAction(browserType, browserAction);
        }

        public async Task SendBrowserActionResult(BrowserType browserType, BrowserAction browserAction, bool result)
        {
            await _namedPipeClient.SendBrowserActionResult(browserType, browserAction, result);
        }

        public async Task SendMessage(string message)
        {
            await _namedPipeClient.SendMessage(message);
        }

        /// <summary>
        /// Each configuration overwrites the field for its mode, so the last Server entry and the
        /// last Client entry are the ones used. Any mode other than Server or Client is skipped.
        /// </summary>
        private void InitializePipeConfigurations()
        {
            foreach (var pipeConfiguration in _pipeConfigurations)
            {
                switch (pipeConfiguration.ServiceMode)
                {
                    case ICServiceMode.Server:
                        _namedPipeServer = new NamedPipeServer(_log, pipeConfiguration.Name, pipeConfiguration.Secret);
                        break;
                    case ICServiceMode.Client:
                        _namedPipeClient = new NamedPipeClient(_log, pipeConfiguration.Name, pipeConfiguration.Secret);
                        break;
                    default:
                        continue;
                }
            }
        }

        /// <summary>
        /// These named handlers let Start and Stop attach and detach the same delegates. Each one
        /// raises its public event only when it has subscribers, and passes the browser type on as
        /// the string received from the server.
        /// </summary>
        private void OnAnonymizeBrowserReceived(string browserType)
        {
            AnonymizeBrowserReceived?.Invoke(browserType);
        }

        private void OnAnonymizeResultReceived(string browserType, bool result)
        {
            AnonymizeBrowserResultReceived?.Invoke(browserType, result);
        }

        private void OnDeanonymizeBrowserReceived(string browserType)
        {
            DeanonymizeBrowserReceived?.Invoke(browserType);
        }

        private void OnDeanonymizeResultReceived(string browserType, bool result)
        {
            DeanonymizeBrowserResultReceived?.Invoke(browserType, result);
        }
    }
}
