namespace AntiBrowserSpy.Model
{
    /// <summary>
    /// What waits for a running browser to close.
    /// </summary>
    public enum MessageActionType
    {
        Backup,
        Restore,
        Optimize,
        ResetRecommendations
    }
}
