/*
 * Gives one motor model its metadata store by inheriting the shared base storage and setting only
 * this model's file name.
 */
using DorsaTra.Modules.MotorProgram.DataAccess;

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
    }
}
