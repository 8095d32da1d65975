namespace TorroVia.Core.Enums
{
    /// <summary>
    /// Outcome of changing a setting.
    /// </summary>
    public enum Result
    {
        Success,
        Failure
    }
}
