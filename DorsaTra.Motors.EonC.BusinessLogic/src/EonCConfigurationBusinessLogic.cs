/*
 * Turns the stored metadata choices into an EonC configuration model. For each category (mode,
 * voltage, horsepower, rotation and regulation) it takes the first entry marked Selected. It
 * copies that entry's Id, cast to the matching enum, or for voltage its Text. The metadata is cast
 * with as to the EonC metadata type.
 */
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EonC.Infrastructure.Models;
using DorsaTra.Motors.EonC.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;

namespace DorsaTra.Motors.EonC.BusinessLogic
{
    public class EonCConfigurationBusinessLogic : ConfigurationBusinessLogicBase, IConfigurationBusinessLogic
    {
        public EonCConfigurationBusinessLogic(IMetadataRepository repository, ILicenseProvider licenseProvider, IAppLogger appLogger) : base(repository, licenseProvider, appLogger)
        {
        }

        public override ProgramConfigurationModel GetMetaDataAsConfigurationModel()
        {
            var metadata = GetMetadataConfiguration() as EonCMetadataConfiguration;
            var config = new EonCConfigurationModel()
            {
                OpMode = (OperatingMode)metadata.Modes.Where(mode => mode.Selected).FirstOrDefault().Id,
                Voltage = metadata.Voltages.Where(volt => volt.Selected).FirstOrDefault().Text,
                HP = (HorsePower)metadata.Horsepowers.Where(horsepower => horsepower.Selected).FirstOrDefault().Id,
                DirectionOfRotation = (RotationDirection)metadata.DirectionOfRotations.Where(rotation => rotation.Selected).FirstOrDefault().Id,
                RegMode = (RegulationMode)metadata.RegulationModes.Where(regulation => regulation.Selected).FirstOrDefault().Id,
            };

            return config;
        }
    }
}
