namespace AntiBrowserSpy.Properties
{
    internal sealed partial class Settings
    {
    }
}
