/*
 * Contract for a programming log: entries go in one at a time through Write, come back as a list
 * from Get, and leave through Export to a file path.
 */
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog.Models;
using System.Collections.Generic;

namespace MELVAVELFactoryProgrammer.Modules.ProgrammingLog
{
    public interface IProgrammingLog
    {        
        bool Write(ProgrammingLogEntry entry);
        IList<ProgrammingLogEntry> Get(string filter);
        bool Export(IList<ProgrammingLogEntry> entries, string filePath);
        string SerialNumberFilter { get; }
        string ErrorCategoryFilter { get; }        
        string DateFilter { get; }
    }
}
