/*
 * Delegate signatures for callbacks that carry a browser type string, a success flag, or app
 * settings.
 */
namespace AntiBrowserSpy.Commons.Model.Pipe;

public class PipeDelegates
{
    public delegate void BrowserTypeDelegate(string browserType);
    public delegate void BrowserTypeResultDelegate(string browserType, bool result);
    public delegate void AppSettingsDelegate(AppSettings settings);
}
