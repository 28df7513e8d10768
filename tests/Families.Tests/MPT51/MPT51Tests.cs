/*
 * MPT51 family: the configuration logic the MPT51 program service uses (MPT51ConfigurationBusinessLogic
 * over MPT51MetadataRepository, built as the module registers it). The metadata file the repository
 * reads is written by the project's own Encryption from an MPT51MetadataConfiguration.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Motors.MPT51.BusinessLogic;
using DorsaTra.Motors.MPT51.DataAccess;
using DorsaTra.Motors.MPT51.Infrastructure.Models;
using DorsaTra.Utilities.Logging;
using Xunit;

namespace Families.Tests.MPT51
{
    public class MPT51Tests
    {
        private static void WriteMPT51Metadata()
        {
            var metadata = new MPT51MetadataConfiguration();
            metadata.Modes.Add(new IdValueText { Id = 1, Text = "Discrete Speeds" });
            metadata.Modes.Add(new IdValueText { Id = 2, Text = "PWM Variable Speed" });
            metadata.Modes.Add(new IdValueText { Id = 3, Text = "Digital Serial Interface" });
            metadata.RegulationModes.Add(new IdValueText { Id = 1, Text = "Airflow" });
            metadata.RegulationModes.Add(new IdValueText { Id = 2, Text = "Speed" });
            metadata.RegulationModes.Add(new IdValueText { Id = 3, Text = "Torque" });
            metadata.LowSpeedLimits.Add(new IdValueText { Id = 1, Text = "300 rpm" });
            metadata.LowSpeedLimits.Add(new IdValueText { Id = 2, Text = "250 rpm" });

            var folder = Path.GetDirectoryName(typeof(MPT51MetadataRepository).BaseType.Assembly.Location);
            var xml = Path.Combine(folder, "MPT51MetadataConfiguration.xml");
            using (var writer = new StreamWriter(xml))
            {
                new XmlSerializer(typeof(MPT51MetadataConfiguration)).Serialize(writer, metadata);
            }
            Encryption.EncryptTextFile(xml, Path.Combine(folder, "MPT51MetadataConfiguration.bin1"));
            File.Delete(xml);
        }

        private static MPT51MetadataConfiguration Read(MPT51License license)
        {
            WriteMPT51Metadata();
            var logic = new MPT51ConfigurationBusinessLogic(new MPT51MetadataRepository(), license, new AppLogger());
            return (MPT51MetadataConfiguration)logic.GetMetadataConfiguration();
        }

        [Fact]
        public void ConfigurationLogicRefusesTheChoicesTheLicenceDoesNotGrant()
        {
            // Airflow regulation goes only when neither airflow constant set is licensed.
            var trimmed = Read(new MPT51License(false, "VariableSpeed", "CCFM", "CCFM2", "LowerSpeed"));
            Assert.Equal(new[] { "Discrete Speeds", "Digital Serial Interface" }, trimmed.Modes.Select(m => m.Text));
            Assert.Equal(new[] { "Speed", "Torque" }, trimmed.RegulationModes.Select(m => m.Text));
            Assert.Equal(new[] { "300 rpm" }, trimmed.LowSpeedLimits.Select(m => m.Text));

            Assert.Equal(3, Read(new MPT51License(false, "CCFM")).RegulationModes.Count);
            var internalUse = Read(new MPT51License(true, "VariableSpeed", "CCFM", "CCFM2", "LowerSpeed"));
            Assert.Equal(3, internalUse.Modes.Count);
            Assert.Equal(3, internalUse.RegulationModes.Count);
        }
    }
}
