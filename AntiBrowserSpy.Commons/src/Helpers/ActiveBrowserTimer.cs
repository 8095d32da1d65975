using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TorroVia.Core.Interfaces;

namespace AntiBrowserSpy.Commons.Helpers
{
    /// <summary>
    /// Checks every second whether the browsers still run, and raises AllBrowserInactive once, on a
    /// thread-pool thread, when none does.
    /// </summary>
    public sealed class ActiveBrowserTimer : IDisposable
    {
        private const int _intervalMilliseconds = 1000;

        private readonly List<IBrowser> _browsers;
        private readonly Timer _timer;
        private bool _disposed;

        public event Action AllBrowserInactive;

        public ActiveBrowserTimer(List<IBrowser> browsers)
        {
            _browsers = browsers;
            _timer = new Timer(_ => Check(), null, _intervalMilliseconds, Timeout.Infinite);
        }

        public void Dispose()
        {
            lock (_browsers)
            {
                _disposed = true;
                _timer.Dispose();
            }
        }

        private void Check()
        {
            var anyActive = _browsers.Any(browser => browser.IsActive());
            lock (_browsers)
            {
                if (_disposed)
                {
                    return;
                }

                if (anyActive)
                {
                    _timer.Change(_intervalMilliseconds, Timeout.Infinite);
                    return;
                }
            }

            Dispose();
            AllBrowserInactive?.Invoke();
        }
    }
}
