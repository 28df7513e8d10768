/*
 * Category of a programming log entry. The log stores the member's name and reads it back with
 * Enum.Parse.
 */
namespace MELVAVELFactoryProgrammer.Modules.ProgrammingLog.Models
{
    public enum ErrorCategoryEnum
    {
        Info,
        Dialog,
        ErrorMessage,
        ApplicationError
    }
}
