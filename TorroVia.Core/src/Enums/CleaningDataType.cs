namespace TorroVia.Core.Enums
{
    public enum CleaningDataType
    {
        Cache,
        Cookies,
        DomCookies,
        DownloadList,
        FormData,
        History,
        OfflineContent,
        Passwords,
        SiteData
    }
}
