namespace AntiBrowserSpy.Commons.Service
{
    /// <summary>
    /// Whether a pipe configuration receives (server) or sends (client).
    /// </summary>
    public enum ICServiceMode
    {
        Server,
        Client
    }
}
