/*
 * Release record in table storage, keyed only by the inherited partition and row keys.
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
	}
}
