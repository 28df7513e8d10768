/*
 * Plain mutable record for one programming log entry: an id, timestamp, error category, serial
 * number, motor program name and message.
 */
namespace MELVAVELFactoryProgrammer.Modules.ProgrammingLog.Models
{
    public class ProgrammingLogEntry
    {
        public int EntryId { get; set; }
        public System.DateTime LogDate { get; set; }
        public ErrorCategoryEnum ErrorCategory { get; set; }
        public string SerialNumber { get; set; }
        public string MotorProgramName { get; set; }
        public string Message { get; set; }
    }
}
