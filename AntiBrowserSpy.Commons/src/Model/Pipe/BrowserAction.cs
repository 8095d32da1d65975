namespace AntiBrowserSpy.Commons.Model.Pipe
{
    /// <summary>
    /// What one end of the pipe asks the other to do with a browser.
    /// </summary>
    public enum BrowserAction
    {
        Anonymize,
        Deanonymize
    }
}
