namespace TorroVia.Core.Enums
{
    public enum BackupDataType
    {
        Bookmark,
        Cookie,
        History,
        Password,
        Formdata,
        Cert,
        Extension,
        Setting
    }
}
