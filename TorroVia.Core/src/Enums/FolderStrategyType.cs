namespace TorroVia.Core.Enums
{
    /// <summary>
    /// Delete removes the folder itself; DeleteContent empties it and keeps the folder.
    /// </summary>
    public enum FolderStrategyType
    {
        Delete,
        DeleteContent
    }
}
