/*
 * Creates the browser observer on first request from the browsers installed at that moment, wires
 * its activity events, starts it and caches it. Browser activation and closing are forwarded to
 * the UI thread as BrowserActiveEvent with true or false. Each IsInstalledChangedEvent pushes the
 * current set of installed browsers into the observer. The finalizer detaches both handlers if an
 * observer was created.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Service;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.ViewModel.ViewModels;
using Caliburn.Micro;
using System.Collections.Generic;
using System.Linq;
using AntiBrowserSpy.Model.Events;

namespace AntiBrowserSpy.Service
{
    public class BrowserObserverServiceProvider : IHandle<IsInstalledChangedEvent>
    {
        private readonly IAbLog _log;
        private readonly IEventAggregator _eventAggregator;

        private readonly IBrowserManagementService _browserManagementService;

        private BrowserObserverService _browserObserverService;

        public BrowserObserverServiceProvider(IAbLog log, IEventAggregator eventAggregator, IBrowserManagementService browserManagementService)
        {
            this._log = log;
            this._eventAggregator = eventAggregator;
            this._eventAggregator.Subscribe(this);
            this._browserManagementService = browserManagementService;
        }

        public BrowserObserverService GetBrowserObserverService()
        {
            if (this._browserObserverService == null)
            {
                List<BrowserViewModel> installedBrowser =
                    this._browserManagementService.GetAllInstalledBrowsers();

                // GetBrowser unwraps each view model to the browser object the observer works on.
                // ToList fixes this set at creation time, and later changes arrive only through
                // Handle.
                this._browserObserverService = new BrowserObserverService(this._log,
                    installedBrowser.Select(x => x.GetBrowser()).ToList());

                this._browserObserverService.OnBrowserActive += this.OnBrowserActive;
                this._browserObserverService.BrowserClosed += this.OnBrowserClose;
                // Handlers are attached before Start, so activity reported right after starting is
                // already forwarded.
                this._browserObserverService.Start();
            }
            return this._browserObserverService;
        }

        ~BrowserObserverServiceProvider()
        {
            if (this._browserObserverService != null)
            {
                this._browserObserverService.OnBrowserActive -= this.OnBrowserActive;
                this._browserObserverService.BrowserClosed -= this.OnBrowserClose;
            }
        }

        private void OnBrowserActive(BrowserType browserType)
        {
            this._eventAggregator.PublishOnUIThread(new BrowserActiveEvent(browserType, true));
        }

        private void OnBrowserClose(BrowserType browserType)
        {
            this._eventAggregator.PublishOnUIThread(new BrowserActiveEvent(browserType, false));
        }

        public void Handle(IsInstalledChangedEvent message)
        {
            // Uses the cached observer directly rather than GetBrowserObserverService, so the
            // observer must have been requested before an installation change arrives.
            this._browserObserverService.UpdateBrowserList(
                _browserManagementService.GetAllInstalledBrowsers().Select(x => x.GetBrowser()));
        }
    }
}
