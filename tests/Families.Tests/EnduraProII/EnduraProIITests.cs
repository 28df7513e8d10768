/*
 * EnduraProII family (137, 056, 109; module 084): its configuration logic over the shipped
 * EnduraProII metadata, built as the module registers it, refuses what the licence does not grant.
 */
using System.Linq;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnduraProII.BusinessLogic;
using DorsaTra.Motors.EnduraProII.DataAccess;
using DorsaTra.Utilities.Logging;
using Tests.Shared;
using Xunit;

namespace Families.Tests.EnduraProII
{
    public class EnduraProIITests
    {
        private static EnsiteMetadataConfiguration Metadata(TestLicense license) =>
            (EnsiteMetadataConfiguration)new EnduraProIIConfigurationBusinessLogic(new EnduraProIIMetadataRepository(), license, new AppLogger()).GetMetadataConfiguration();

        [Fact]
        public void ConfigurationLogicRefusesVariableSpeedAndTheLowestLowSpeedLimitUnlessLicensed()
        {
            var trimmed = Metadata(new TestLicense(false, "VariableSpeed", "LowerSpeed"));
            Assert.DoesNotContain("Variable Speed", trimmed.ConfigModes.Select(m => m.Text));
            Assert.Single(trimmed.LowSpeedLimits);

            Assert.Contains("Variable Speed", Metadata(new TestLicense()).ConfigModes.Select(m => m.Text));
        }
    }
}
