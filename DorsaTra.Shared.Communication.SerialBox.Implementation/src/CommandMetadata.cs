/*
 * A plain settable data holder with no validation, so unset text stays null and CommandType keeps
 * its enum default.
 */
using DorsaTra.Shared.Communication.SerialLog.Enums;

namespace DorsaTra.Shared.Communication.SerialBox.Implementation
{
    public class CommandMetadata
    {
        public string CommandText { get; set; }
        public string TextPlaceholder { get; set; }
        public SerialLogCommandType CommandType { get; set; }
    }
}
