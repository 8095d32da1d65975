namespace AntiBrowserSpy.Services;

/// <summary>
/// Where a shutdown request comes from.
/// </summary>
public enum ApplicationShutdownReasons
{
    MainWindowClosing,
    TitlebarCloseDuringBlockingFlow,
    TrayContextMenuExit,
    StealthBrowserDeanonymized
}
