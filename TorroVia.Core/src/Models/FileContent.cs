namespace TorroVia.Core.Models
{
    /// <summary>
    /// The text of a file; Content is empty and IsLoaded false when the file could not be read.
    /// </summary>
    public sealed class FileContent
    {
        public string Content { get; }
        public bool IsLoaded { get; }

        public FileContent(string content, bool isLoaded)
        {
            Content = content ?? string.Empty;
            IsLoaded = isLoaded;
        }
    }
}
