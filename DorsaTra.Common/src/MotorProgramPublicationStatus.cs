/*
 * Publication state of a motor program as written in the application file's publicationStatus
 * element. The file holds the member name, which each Description repeats (EnumUtils maps both).
 */
using System.ComponentModel;

namespace DorsaTra.Common
{
    public enum MotorProgramPublicationStatus
    {
        [Description("Unpublished")]
        Unpublished,
        [Description("Draft")]
        Draft,
        [Description("Saved")]
        Saved,
        [Description("Published")]
        Published,
        [Description("Public")]
        Public,
        [Description("Locked")]
        Locked,
        [Description("Archived")]
        Archived,
        [Description("ArchivedPublished")]
        ArchivedPublished,
        [Description("Deleted")]
        Deleted
    }
}
