namespace AntiBrowserSpy.Backup
{
    using Autofac;
    using TorroVia.Core.Endpoint;
    using AntiBrowserSpy.Commons.Model;

    internal static class Bootstrapper
    {
        private static IContainer? _container;

        /// <summary>
        /// Clearing the field after disposal makes a second call do nothing.
        /// </summary>
        internal static void DisposeContainer()
        {
            _container?.Dispose();
            _container = null;
        }
    }
}
