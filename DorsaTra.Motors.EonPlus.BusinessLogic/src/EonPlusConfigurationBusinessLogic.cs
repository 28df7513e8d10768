/*
 * Turns the metadata selections into an EonPlusConfigurationModel. The metadata configuration from
 * the base class is cast to this motor's type, and for each of five option lists the selected
 * item's Id or Text becomes a model field.
 */
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EonPlus.Infrastructure.Models;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;

namespace DorsaTra.Motors.EonPlus.BusinessLogic
{
    public class EonPlusConfigurationBusinessLogic : ConfigurationBusinessLogicBase, IConfigurationBusinessLogic
    {
        public EonPlusConfigurationBusinessLogic(IMetadataRepository repository, ILicenseProvider licenseProvider, IAppLogger appLogger) : base(repository, licenseProvider, appLogger)
        {
        }

        public override ProgramConfigurationModel GetMetaDataAsConfigurationModel()
        {
            var motorMetadata = GetMetadataConfiguration() as EonPlusMetadataConfiguration;

            var obj = new EonPlusConfigurationModel();
            // Each list must hold a selected item: FirstOrDefault returns null when none is, and
            // reading Id or Text from it then throws NullReferenceException. If several are
            // selected, the first in list order wins. Ids are cast straight to the enums, so an Id
            // with no matching member is kept as an unnamed enum value.
            obj.OpMode = (OperatingMode) motorMetadata.Modes.Where(mode => mode.Selected).FirstOrDefault().Id;
            obj.Voltage = motorMetadata.Voltages.Where(volt => volt.Selected).FirstOrDefault().Text;
            obj.HP = (HorsePower) motorMetadata.Horsepowers.Where(horsepower => horsepower.Selected).FirstOrDefault().Id;            
            obj.DirectionOfRotation = (RotationDirection) motorMetadata.DirectionOfRotations.Where(rotation => rotation.Selected).FirstOrDefault().Id;
            obj.RegulationMode = (RegulationMode)motorMetadata.RegulationModes.Where(regulation => regulation.Selected).FirstOrDefault().Id;

            return obj;
        }
    }
}
