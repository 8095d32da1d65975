namespace TorroVia.Core.Models
{
    /// <summary>
    /// A browser shortcut handed to the anonymize overloads that the Windows service calls: the
    /// path of its .lnk file.
    /// </summary>
    public class LinkInfo
    {
        public string LinkPath { get; set; }
    }
}
