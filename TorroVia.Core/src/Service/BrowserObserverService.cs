using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AbLog.Commons.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;

namespace TorroVia.Core.Service
{
    /// <summary>
    /// Once started, checks every second which watched browsers run, and raises OnBrowserActive
    /// when one starts and BrowserClosed when one ends.
    /// </summary>
    public class BrowserObserverService
    {
        private const int _intervalMilliseconds = 1000;

        private readonly IAbLog _log;
        private readonly object _lock = new object();
        private Dictionary<IBrowser, bool> _states;
        private Timer _timer;

        public event Action<BrowserType> OnBrowserActive;
        public event Action<BrowserType> BrowserClosed;

        public BrowserObserverService(IAbLog log, IEnumerable<IBrowser> browsers)
        {
            _log = log;
            _states = (browsers ?? Enumerable.Empty<IBrowser>()).ToDictionary(browser => browser, _ => false);
        }

        /// <summary>
        /// Whether the observer is running.
        /// </summary>
        public bool IsActive() => _timer != null;

        /// <summary>
        /// Takes the browsers' current states and starts watching for changes.
        /// </summary>
        public void Start()
        {
            lock (_lock)
            {
                if (_timer != null)
                {
                    return;
                }

                _states = _states.Keys.ToDictionary(browser => browser, IsActive);
                _timer = new Timer(_ => CheckBrowsers(), null, _intervalMilliseconds, _intervalMilliseconds);
            }
        }

        /// <summary>
        /// Watches these browsers from now on; one already watched keeps its state.
        /// </summary>
        public void UpdateBrowserList(IEnumerable<IBrowser> browsers)
        {
            lock (_lock)
            {
                _states = browsers.ToDictionary(browser => browser, browser => _states.TryGetValue(browser, out var active) ? active : IsActive(browser));
            }
        }

        private void CheckBrowsers()
        {
            var changes = new List<(BrowserType BrowserType, bool Active)>();
            if (!Monitor.TryEnter(_lock))
            {
                return;
            }

            try
            {
                foreach (var browser in _states.Keys.ToList())
                {
                    var active = IsActive(browser);
                    if (active != _states[browser])
                    {
                        _states[browser] = active;
                        changes.Add((browser.BrowserType, active));
                    }
                }
            }
            finally
            {
                Monitor.Exit(_lock);
            }

            foreach (var (browserType, active) in changes)
            {
                (active ? OnBrowserActive : BrowserClosed)?.Invoke(browserType);
            }
        }

        private bool IsActive(IBrowser browser)
        {
            try
            {
                return browser.IsActive();
            }
            catch (Exception e)
            {
                _log?.Error($"Could not check whether {browser.BrowserType} runs", e);
                return false;
            }
        }
    }
}
