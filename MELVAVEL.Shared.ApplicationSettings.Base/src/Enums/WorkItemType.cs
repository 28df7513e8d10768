/*
 * Tells whether a copied work item is an application or a program.
 */
namespace MELVAVEL.Shared.ApplicationSettings.Base.Enums
{
    public enum WorkItemType
    {
        ApplicationType, ProgramType,
        MotorApplication = ApplicationType,
        Program = ProgramType,
        MotorProgramConfiguration = ProgramType
    }
}
