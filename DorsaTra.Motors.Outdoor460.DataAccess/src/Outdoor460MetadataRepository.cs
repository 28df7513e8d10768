/*
 * Names the Outdoor460 settings file and builds its settings object for MetadataRepositoryBase:
 * the constructor fills in the inherited file name, and the override supplies the concrete
 * IMetadataConfiguration type.
 */
using DorsaTra.Modules.MotorProgram.DataAccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;

namespace DorsaTra.Motors.Outdoor460.DataAccess
{
    public class Outdoor460MetadataRepository : MetadataRepositoryBase, IMetadataRepository
    {
        public Outdoor460MetadataRepository()
        {
            // This is set in the constructor so the name is already in place before any inherited
            // member runs on this instance.
            this.MetaDataFileName = "Outdoor460MetadataConfiguration.bin1";
        }

        protected override IMetadataConfiguration InitiateMetadataConfigurationObject()
        {
            // Each call returns a new object, and nothing is cached here.
            return new Outdoor460MetadataConfiguration();
        }
    }
}
