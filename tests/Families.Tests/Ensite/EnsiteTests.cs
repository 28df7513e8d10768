/*
 * Ensite family: the configuration logic the Ensite module registers (EnsiteConfigurationBusinessLogic
 * over EnsiteMetadataRepository) and the EnsiteAir development-unit descriptor. The metadata file
 * the repository reads is written by the project's own Encryption from an EnsiteMetadataConfiguration.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DorsaTra.Common;
using DorsaTra.Motors.Ensite.BusinessLogic;
using DorsaTra.Motors.Ensite.DataAccess;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Shared.DevelopmentUnitDescriptor;
using DorsaTra.Utilities.Logging;
using Xunit;

namespace Families.Tests.Ensite
{
    public class EnsiteTests
    {
        private static readonly string MetadataFile = WriteEnsiteMetadata();

        /// <summary>
        /// The Ensite choices beside the data-access assembly, where MetadataRepositoryBase looks for them.
        /// </summary>
        private static string WriteEnsiteMetadata()
        {
            var metadata = new EnsiteMetadataConfiguration();
            metadata.Voltages.Add(new IdValueText { Id = 1, Text = "115V" });
            metadata.Voltages.Add(new IdValueText { Id = 2, Text = "230V" });
            metadata.OffDelaysList.Add(new ControlledText { Text = "0", Controlled = false });
            metadata.OffDelaysList.Add(new ControlledText { Text = "90", Controlled = true });
            metadata.ConfigModes.Add(new IdValueText { Id = 1, Text = "Discrete Speeds" });
            metadata.ConfigModes.Add(new IdValueText { Id = 2, Text = "Variable Speed" });

            var folder = Path.GetDirectoryName(typeof(EnsiteMetadataRepository).BaseType.Assembly.Location);
            var xml = Path.Combine(folder, "EnsiteMetadataConfiguration.xml");
            using (var writer = new StreamWriter(xml))
            {
                new XmlSerializer(typeof(EnsiteMetadataConfiguration)).Serialize(writer, metadata);
            }
            var file = Path.Combine(folder, "EnsiteMetadataConfiguration.bin1");
            Encryption.EncryptTextFile(xml, file);
            File.Delete(xml);
            return file;
        }

        private static EnsiteMetadataConfiguration ReadEnsiteMetadata(EnsiteLicense license)
        {
            Assert.True(File.Exists(MetadataFile));
            var logic = new EnsiteConfigurationBusinessLogic(new EnsiteMetadataRepository(), license, new AppLogger());
            return (EnsiteMetadataConfiguration)logic.GetMetadataConfiguration();
        }

        [Fact]
        public void ConfigurationLogicRefusesTheSettingsTheLicenceDoesNotGrant()
        {
            var trimmed = ReadEnsiteMetadata(new EnsiteLicense(false, "115V", "ExtendedOffDelays"));

            Assert.Equal(new[] { "230V" }, trimmed.Voltages.Select(v => v.Text));
            Assert.Equal(new[] { "0" }, trimmed.OffDelaysList.Select(d => d.Text));
            Assert.Equal(2, trimmed.ConfigModes.Count);

            // The repository closes the file it read, so the choices can be written again.
            WriteEnsiteMetadata();
            var internalUse = ReadEnsiteMetadata(new EnsiteLicense(true, "115V", "ExtendedOffDelays"));
            Assert.Equal(2, internalUse.Voltages.Count);
            Assert.Equal(2, internalUse.OffDelaysList.Count);
        }

        [Fact]
        public void EnsiteAirDevUnitDoesNotReportTap4WhenTap5LightsItsLine()
        {
            var descriptor = new DorsaTra.Motors.EnsiteAir.BusinessLogic.DevUnitBusinessLogic();

            // Tap 5 on: its lines (0x880000) include tap 4's (0x080000).
            Assert.Equal(TapSignalStatus.NONE, descriptor.DecodeReceivedSignals(0x880000, false, false, false, false, true));
            // Tap 5 off: both lines lit read as two idle taps that are live.
            Assert.Equal(TapSignalStatus.T5Detected | TapSignalStatus.T4Detected, descriptor.DecodeReceivedSignals(0x880000, false, false, false, false, false));
            // Tap 1 on without its line is a failure.
            Assert.Equal(TapSignalStatus.T1Failed, descriptor.DecodeReceivedSignals(0, true, false, false, false, false));
        }
    }
}
