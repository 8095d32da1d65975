/*
 * Names the two extension kinds with the explicit values 0 and 1.
 */
namespace AntiBrowserSpy.Model
{
    public enum ExtensionType
    {
        SocialNetworkBlock=0,
        TrackingBlocker=1
    }
}
