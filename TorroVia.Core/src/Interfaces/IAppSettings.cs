namespace TorroVia.Core.Interfaces
{
    public interface IAppSettings
    {
        /// <summary>Comma-separated cookie domains that cookie clean-ups keep.</summary>
        string ProtectedCookieDomains { get; }
    }
}
