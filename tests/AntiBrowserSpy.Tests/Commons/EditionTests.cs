using AbRegistration;
using AlbeLix.Models;
using AlbeLix.Models.Enums;
using AntiBrowserSpy.Commons.Composition;
using AntiBrowserSpy.Commons.Services;
using Autofac;
using Xunit;

namespace AntiBrowserSpy.Tests.Commons
{
    public class EditionTests
    {
        /// <summary>
        /// Registered as the programs' Bootstrappers do, from the registration state at start.
        /// </summary>
        private static IAppVariantInfoProvider Edition(bool isCoBrand = false)
        {
            var builder = new ContainerBuilder();
            builder.RegisterInstance(new AppInformation { Title = "AntiBrowserSpy" });
            builder.RegisterAppVariantInfoProvider(isCoBrand, AbRegistrationFacade.ApplicationType);
            return builder.Build().Resolve<IAppVariantInfoProvider>();
        }

        private static bool[] Limits(IAppVariantInfoProvider edition) => new[]
        {
            edition.IsUnpaid, edition.AreProBadgesVisible, edition.ShowBuyFullVersionButton, edition.HasAnyUnrestrictedExtensions,
            edition.Capabilities.CanUseMultipleBrowsers, edition.Capabilities.CanUseStealthBrowser,
            edition.Capabilities.CanScheduleBackupAndCleanup, edition.Capabilities.CanUseBackup
        };

        [Fact]
        public void TheEditionLimitsFollowTheRegistrationState()
        {
            Assert.Equal(new[] { true, true, true, false, false, false, false, true }, Limits(Edition()));
            try
            {
                AbRegistrationFacade.SetStateForTest(ApplicationType.Full, 365);
                Assert.Equal(new[] { false, false, false, true, true, true, true, true }, Limits(Edition()));
                Assert.Equal(new[] { false, false, false, false, true, false, true, false }, Limits(Edition(isCoBrand: true)));
            }
            finally
            {
                AbRegistrationFacade.SetStateForTest(ApplicationType.Free, 0);
            }
        }
    }
}
