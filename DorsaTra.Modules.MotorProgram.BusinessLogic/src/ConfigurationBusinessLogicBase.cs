/*
 * Base for configuration logic that fetches metadata from an injected repository and passes it
 * through a filtering hook before returning it. GetMetadataConfiguration is a template method: it
 * calls the repository, then the virtual GetLicensesMetadataConfiguration, which here returns its
 * input unchanged and can be overridden by subclasses. The license provider is only stored for
 * subclasses.
 */
using System;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging.Interfaces;


namespace DorsaTra.Modules.MotorProgram.BusinessLogic
{
    public class ConfigurationBusinessLogicBase : BusinessLogicBase, IConfigurationBusinessLogic
    {
        protected IMetadataRepository _repository;
        protected ILicenseProvider _licenseProvider;

        public ConfigurationBusinessLogicBase(IMetadataRepository repository, ILicenseProvider licenseProvider, IAppLogger appLogger)
            : base(appLogger)
        {
            if (repository == null)
            {
                throw new ArgumentNullException("repository");
            }
            if (licenseProvider == null)
            {
                throw new ArgumentNullException("licenseProvider");
            }

            _repository = repository;
            _licenseProvider = licenseProvider;
        }

        /// <summary>
        /// Whatever the repository returns, including null, goes straight into the hook, and no
        /// check is made here.
        /// </summary>
        public IMetadataConfiguration GetMetadataConfiguration()
        {
            IMetadataConfiguration metadataConfiguration = _repository.GetMetadata();
            return GetLicensesMetadataConfiguration(metadataConfiguration);
        }

        /// <summary>
        /// Returns null unless a subclass overrides it, so callers must handle a null result.
        /// </summary>
        public virtual ProgramConfigurationModel GetMetaDataAsConfigurationModel()
        {
            return null;
        }

        protected virtual IMetadataConfiguration GetLicensesMetadataConfiguration(IMetadataConfiguration metadataConfiguration)
        {
            return metadataConfiguration;
        }
    }
}
