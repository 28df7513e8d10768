/*
 * Release record in table storage, keyed by the inherited partition and row keys, carrying the
 * released version.
 */
using Microsoft.WindowsAzure.Storage.Table;

namespace DorsaTra.Modules.SoftwareUpdater.Infrastructure.Models
{
	public class UpdatesEntity : TableEntity
	{
		/// <summary>
		/// Table storage needs this to rebuild entities when reading.
		/// </summary>
		public UpdatesEntity()
		{ }

		public UpdatesEntity(string partitionKey, string rowKey)
		{
			PartitionKey = partitionKey;
			RowKey = rowKey;
		}

		/// <summary>
		/// Version of the release the entity describes, as "Major.Minor.Build.Revision".
		/// </summary>
		public string Version { get; set; }
	}
}
