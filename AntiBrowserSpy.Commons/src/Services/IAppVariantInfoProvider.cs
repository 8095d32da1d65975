namespace AntiBrowserSpy.Commons.Services
{
    /// <summary>
    /// The edition the program runs as: its name and what it may do, from the registration state.
    /// </summary>
    public interface IAppVariantInfoProvider
    {
        string AppDisplayName { get; }

        /// <summary>
        /// Shown after the program's name; empty for none.
        /// </summary>
        string AppNameSuffix { get; }

        bool IsUnpaid { get; }

        bool AreProBadgesVisible { get; }

        bool ShowBuyFullVersionButton { get; }

        bool HasAnyUnrestrictedExtensions { get; }

        VariantCapabilities Capabilities { get; }
    }
}
