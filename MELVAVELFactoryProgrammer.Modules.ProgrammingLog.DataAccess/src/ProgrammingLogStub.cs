/*
 * Implements the log contract without storing anything: Write and Export report success without
 * doing work, Get returns a new empty list, and the interface's filter names are empty strings.
 * The private properties of the same names are separate from the explicit interface members.
 */
using System.Collections.Generic;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog.Models;

namespace MELVAVELFactoryProgrammer.Modules.ProgrammingLog.DataAccess
{
	public class ProgrammingLogStub : IProgrammingLog
	{
		public bool Write(ProgrammingLogEntry entry)
		{
			return true;
		}

		public IList<ProgrammingLogEntry> Get(string filter)
		{
			return new List<ProgrammingLogEntry>();
		}

		public bool Export(IList<ProgrammingLogEntry> entries, string filePath)
		{
			return true;
		}

		private string SerialNumberFilter { get; }
		private string ErrorCategoryFilter { get; }
		private string DateFilter { get; }

		string IProgrammingLog.SerialNumberFilter => string.Empty;

		string IProgrammingLog.ErrorCategoryFilter => string.Empty;

		string IProgrammingLog.DateFilter => string.Empty;
	}
}
