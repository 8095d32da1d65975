namespace TorroVia.Core.Enums
{
    public enum RestoreResult
    {
        NotSet,
        Success,
        PasswordFailure,
        SaveSettingFailed,
        SaveFileFailed
    }
}
