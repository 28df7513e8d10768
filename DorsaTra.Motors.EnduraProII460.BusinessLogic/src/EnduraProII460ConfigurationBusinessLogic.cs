/*
 * The EnduraProII460 configuration logic: the shared configuration logic over the metadata the
 * module hands it (the EnsiteAir460 module registers the same base logic for its own metadata).
 */
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;

namespace DorsaTra.Motors.EnduraProII460.BusinessLogic
{
    public class EnduraProII460ConfigurationBusinessLogic : ConfigurationBusinessLogicBase, IConfigurationBusinessLogic
    {
        public EnduraProII460ConfigurationBusinessLogic(IMetadataRepository repository, ILicenseProvider licenseProvider, IAppLogger appLogger)
            : base(repository, licenseProvider, appLogger)
        {
        }
    }
}
