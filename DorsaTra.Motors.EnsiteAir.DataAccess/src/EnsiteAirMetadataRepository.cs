/*
 * Binds the shared metadata repository logic to one binary file name, fixed at construction; the
 * file holds the Ensite choices, which the EnsiteAir configuration logic reads.
 */
using DorsaTra.Modules.MotorProgram.DataAccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Motors.Ensite.Infrastructure.Models;

namespace DorsaTra.Motors.EnsiteAir.DataAccess
{
    public class EnsiteAirMetadataRepository : MetadataRepositoryBase
    {
        public EnsiteAirMetadataRepository()
        {
            MetaDataFileName = "EnsiteAirMetadataConfiguration.bin1";
        }

        protected override IMetadataConfiguration InitiateMetadataConfigurationObject()
        {
            return new EnsiteMetadataConfiguration();
        }
    }
}
