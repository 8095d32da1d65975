using Autofac;

namespace AntiBrowserSpy;

/// <summary>
///     The Bootstrapper of the application
/// </summary>
internal static class Bootstrapper
{
    private static IContainer? _container;

    internal static void DisposeContainer()
    {
        // Nulling the field makes any later call a no-op instead of a second Dispose.
        _container?.Dispose();
        _container = null;
    }
}
