/*
 * Ties the MPT51 motor model into the shared metadata repository. The constructor names the stored
 * file that holds this model's metadata, and the override returns an MPT51 configuration object.
 */
using DorsaTra.Modules.MotorProgram.DataAccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Motors.MPT51.Infrastructure.Models;

namespace DorsaTra.Motors.MPT51.DataAccess
{
    public class MPT51MetadataRepository : MetadataRepositoryBase, IMetadataRepository
    {
        public MPT51MetadataRepository()
        {
            MetaDataFileName = "MPT51MetadataConfiguration.bin1";
        }

        protected override IMetadataConfiguration InitiateMetadataConfigurationObject()
        {
            // Each call returns a new object, so two calls never hand back the same instance.
            return new MPT51MetadataConfiguration();
        }
    }
}
