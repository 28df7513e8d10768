/*
 * Outcome of the connectivity step's memory check (AssessMemoryValidity): whether the check ran,
 * whether the motor memory passed its checksums, whether the problem is fatal, and the comments.
 */
namespace DorsaTra.Modules.AdvancedDiagnostics.Presentation.Models
{
    public class MemoryTestModel
    {
        public bool MemoryValid { get; set; }

        public bool FatalIssue { get; set; }

        public bool TestSuccessful { get; set; }

        public string TestComments { get; set; }
    }
}
