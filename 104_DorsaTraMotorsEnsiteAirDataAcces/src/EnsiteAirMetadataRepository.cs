/*
 * Binds the shared metadata repository logic to one binary file name, fixed at construction.
 */
using DorsaTra.Modules.MotorProgram.DataAccess;

namespace DorsaTra.Motors.EnsiteAir.DataAccess
{
    public class EnsiteAirMetadataRepository : MetadataRepositoryBase
    {
        public EnsiteAirMetadataRepository()
        {
            MetaDataFileName = "EnsiteAirMetadataConfiguration.bin1";
        }
    }
}
