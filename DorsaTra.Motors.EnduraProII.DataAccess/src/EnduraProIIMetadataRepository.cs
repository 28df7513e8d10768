/*
 * Gives one motor model its metadata store by inheriting the shared base storage and setting only
 * this model's file name.
 */
using DorsaTra.Modules.MotorProgram.DataAccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Motors.Ensite.Infrastructure.Models;

namespace DorsaTra.Motors.EnduraProII.DataAccess
{
    public class EnduraProIIMetadataRepository : MetadataRepositoryBase
    {
        #region ctor/dtor

        public EnduraProIIMetadataRepository()
        {
            MetaDataFileName = "EnduraProIIMetadataConfiguration.bin1";
        }

        #endregion

        // The EnduraProII configuration logic reads the Ensite lists.
        protected override IMetadataConfiguration InitiateMetadataConfigurationObject()
        {
            return new EnsiteMetadataConfiguration();
        }
    }
}
