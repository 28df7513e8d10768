/*
 * Adapts the shared metadata repository base for one motor model: the constructor sets the
 * metadata file name, and the override supplies the model-specific configuration object.
 */
using DorsaTra.Modules.MotorProgram.DataAccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Models;

namespace DorsaTra.Motors.EnsiteAir460.DataAccess
{
	public class EnsiteAir460MetadataRepository : MetadataRepositoryBase, IMetadataRepository
	{
		#region Constructor

		public EnsiteAir460MetadataRepository()
		{
			MetaDataFileName = "EnsiteAir460MetadataConfiguration.bin1";
		}

		#endregion

		#region Method

		/// <summary>
		/// Returns a new instance on every call, and nothing is cached here.
		/// </summary>
		protected override IMetadataConfiguration InitiateMetadataConfigurationObject()
		{
			return new EnsiteAir460MetadataConfiguration();
		}

		#endregion
	}
}
