namespace TorroVia.Core.Enums
{
    public enum ExtensionType
    {
        StealthBrowser
    }
}
