namespace TorroVia.Core.Models.Cookies
{
    /// <summary>
    /// The column names of a browser's cookie table.
    /// </summary>
    public sealed class ColumnNames
    {
        public string Host { get; set; }
    }
}
