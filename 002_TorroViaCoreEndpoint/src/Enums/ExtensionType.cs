namespace TorroVia.Core.Enums
{
    public enum ExtensionType
    {
        AntiUrlSpy,
        StealthBrowser,
        StealthFox
    }
}
