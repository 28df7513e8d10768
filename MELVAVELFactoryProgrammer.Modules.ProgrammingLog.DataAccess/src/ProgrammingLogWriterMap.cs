/*
 * Fixes the CSV column order for exported entries, from EntryId first to Message last, and formats
 * ErrorCategory through CsvHelperEnumConverter.
 */
using System;
using CsvHelper.Configuration;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog.Models;
using DorsaTra.Common;

namespace MELVAVELFactoryProgrammer.Modules.ProgrammingLog.DataAccess
{
	public class ProgrammingLogWriterMap : ClassMap<ProgrammingLogEntry>
	{
		public ProgrammingLogWriterMap()
		{
			Map(m => m.EntryId).Index(0);
			Map(m => m.LogDate).Index(1);
			Map(m => m.ErrorCategory).TypeConverter<CsvHelperEnumConverter<ErrorCategoryEnum>>().Index(2);
			Map(m => m.SerialNumber).Index(3);
			Map(m => m.MotorProgramName).Index(4);
			Map(m => m.Message).Index(5);
		}
	}
}
