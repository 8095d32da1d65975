/*
 * Creates one ICService in HTTP mode on the first GetICService call and returns that same instance
 * on every later call; the log passed in may be null.
 */
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Service;
using JetBrains.Annotations;

namespace AntiBrowserSpy.Service
{
    public class ICServiceProvider
    {
        private readonly IAbLog _log;

        private ICService _icService;

        public ICServiceProvider([CanBeNull] IAbLog log)
        {
            _log = log;
        }

        public ICService GetICService()
        {
            if (_icService == null)
                _icService = new ICService(_log, ICServiceMode.HTTP);

            return _icService;
        }
    }
}
