namespace TorroVia.Core.Enums
{
    /// <summary>
    /// Whether a changed recommendation belongs to a setting or to a cleaning.
    /// </summary>
    public enum RecommendationChangeType
    {
        Settings,
        Cleaning
    }
}
