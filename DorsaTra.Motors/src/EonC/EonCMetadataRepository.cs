/*
 * Points the shared metadata repository base at this motor model's own metadata file name and
 * makes it create EonC metadata configuration objects.
 */
using DorsaTra.Modules.MotorProgram.DataAccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Motors.EonC.Infrastructure.Models;

namespace DorsaTra.Motors.EonC
{
     public class EonCMetadataRepository : MetadataRepositoryBase
     {
         public EonCMetadataRepository()
         {
             MetaDataFileName = "EonCMetadataConfiguration.bin1";
         }

         protected override IMetadataConfiguration InitiateMetadataConfigurationObject() => new EonCMetadataConfiguration();
    }
}
